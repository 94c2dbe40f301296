/*
 * User control that creates its own ConfigSerialViewModel as its data context, so each instance
 * has a separate view model.
 */
using ServoView.ViewModel.SerialConnConfig;
using System.Windows.Controls;

namespace ServoView.View.SerialConnConfig
{
   public partial class ConfigSerialControl : UserControl
    {
        public ConfigSerialControl()
        {
            InitializeComponent();
            this.DataContext=new ConfigSerialViewModel();
        }
    }
}
