/*
 * A closed-loop configuration panel derived from BaseUserCtrl. The constructor only loads the
 * XAML, so the layout and any bindings live in the markup.
 */
using System.Windows;
using System.Windows.Controls;
using ServoView.ViewModel.ControlConfig;
using ScottPlot.Plottable;
using Servo.ViewModel;
using ScottPlot;
using ScottPlot.Drawing;
using Servo.Project;
using Servo.ViewModel.ControlConfig;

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
