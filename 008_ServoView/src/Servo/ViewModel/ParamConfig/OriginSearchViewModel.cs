/*
 * Declares an empty view model derived from BaseViewModel; it holds no state and its constructor
 * does nothing.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Project.Utility;

using ServoView.ViewModel.Base;

namespace Servo.ViewModel.ParamConfig;

public class OriginSearchViewModel : BaseViewModel
{
    public OriginSearchViewModel()
    {

    }

}
