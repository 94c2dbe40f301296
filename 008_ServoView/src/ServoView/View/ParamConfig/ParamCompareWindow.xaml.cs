/*
 * A window that loads its XAML layout and then sets its title to the localized "参数比较" resource
 * string from LanguageManager.
 */
using Servo.BaseTool;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// ParamCompareWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ParamCompareWindow : Window
    {
        public ParamCompareWindow()
        {
            InitializeComponent();
            this.Title = LanguageManager.Instance.GetResoucesString("参数比较");
        }
    }
}
