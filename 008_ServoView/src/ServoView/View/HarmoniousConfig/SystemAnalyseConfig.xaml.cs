/*
 * Loads the XAML-defined content of this frequency response analysis control; the constructor does
 * nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// 手动频率响应分析
    /// </summary>
    public partial class SystemAnalyseConfig : BaseUserCtrl
    {
        public SystemAnalyseConfig()
        {
            InitializeComponent();
        }
    }
}
