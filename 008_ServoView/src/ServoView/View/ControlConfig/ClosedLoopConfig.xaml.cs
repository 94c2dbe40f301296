using System.Windows;
using System.Windows.Controls;
using ServoView.ViewModel.ControlConfig;
using ServoView.View.Source;
using ServoView.Model.ControlConfig;
using ScottPlot.Plottable;
using ServoMotionLibrary.Data.Model;
using Servo.ViewModel;
using ScottPlot;
using ScottPlot.Drawing;
using Servo.BaseTool.Extend.String;
using ServoMotionLibrary.SubCtrl.Common;
using ServoMotionLibrary.Data.Model.Var;
using ServoMotionLibrary.Data;
using Servo.Project;
using Servo.Project.Motor;
using Servo.Resources.Language;
using ServoMotionLibrary.Utils;
using Servo.ViewModel.ControlConfig;
using Token = ServoMotionLibrary.ParseLib.Token;

namespace ServoView.View.ControlConfig
{
    /// <summary>
    /// 闭环控制配置
    /// </summary>
    public partial class ClosedLoopConfig : BaseUserCtrl
    {
        public ClosedLoopConfig()
        {
            InitializeComponent();
        }
    }
}
