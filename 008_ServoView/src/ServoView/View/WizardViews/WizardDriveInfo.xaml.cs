/*
 * Wizard page that only loads its XAML layout. WizardDrive.InitEvents sets its data context to the
 * shared WizardConnectViewModel.
 */
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.WizardViews
{
    /// <summary>
    /// WizardDriveInfo.xaml 的交互逻辑
    /// </summary>
    public partial class WizardDriveInfo : BaseUserCtrl
    {
        public WizardDriveInfo()
        {
            InitializeComponent();
        }
    }
}
