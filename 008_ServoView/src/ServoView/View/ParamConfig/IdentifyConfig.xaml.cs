/*
 * A window that loads its XAML layout and sets its title from the language resources once, at
 * construction; the title is not refreshed when the language changes later.
 */
using Servo.BaseTool;
using Servo.Project.Utility;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// IdentifyConfig.xaml 的交互逻辑
    /// </summary>
    public partial class IdentifyConfig : Window
    {
        public IdentifyConfig(List<RealParaItem> paraItems)
        {
            InitializeComponent();
            this.Title = LanguageManager.Instance.GetResoucesString("相序辨识");
        }
    }
}
