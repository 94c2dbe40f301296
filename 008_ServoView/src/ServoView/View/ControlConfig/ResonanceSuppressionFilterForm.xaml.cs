/*
 * Window whose only setup beyond its XAML is taking its title from the language resources when it
 * is built.
 */
using Servo.BaseTool;

using System.Windows;

namespace ServoView.View.ControlConfig
{
    public partial class ResonanceSuppressionFilterForm : Window
    {
        public ResonanceSuppressionFilterForm()
        {
            InitializeComponent();
            Title = LanguageManager.Instance.GetResoucesString("共振抑制滤波器");
        }
    }
}
