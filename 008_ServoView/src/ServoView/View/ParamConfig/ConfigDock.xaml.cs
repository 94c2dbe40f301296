/*
 * Layout document whose constructor stores the title, group, subtitle and document name it is
 * given on the BaseLayoutDoc base.
 */
using System.Windows;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// ConfigDock.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigDock : BaseLayoutDoc
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ConfigDock(string title,string group, string subTitle, string docName)
        {
            InitializeComponent();
            Title = title;
            Group = group;
            SubTitle = subTitle;
            DocName = docName;
        }
    }
}
