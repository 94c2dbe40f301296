/*
 * Declares a view model for power settings that holds no state; its constructor does nothing.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Project;
using Servo.Project.Utility;

using ServoView.ViewModel.Base;
using System.Windows;
using System.Windows.Controls;

namespace Servo.ViewModel.ParamConfig;
/// <summary>
/// 电源设置视图模型
/// </summary>
public class PowerViewModel : BaseViewModel
{
    public PowerViewModel()
    {

    }

}
