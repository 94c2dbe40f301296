/*
 * Code-behind for the preference settings control; its constructor only builds the XAML-defined
 * visual tree through InitializeComponent and adds no logic.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using Servo.ViewModel;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.CommonConfig
{
    /// <summary>
    /// PreferenceConfig.xaml 的交互逻辑
    /// </summary>
    public partial class PreferenceConfig : BaseUserCtrl
    {
        public PreferenceConfig()
        {
            InitializeComponent();
        }
    }
}
