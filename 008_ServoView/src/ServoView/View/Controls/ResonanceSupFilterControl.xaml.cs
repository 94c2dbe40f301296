/*
 * A resonance-suppression filter panel. Once loaded, it initializes the shared
 * ResonanceSupFilterViewModel and binds each of five filter sub-controls to one entry of ListRes.
 * InitForm runs before the bindings, and ListRes needs at least five entries or the indexing
 * throws.
 */
using Servo.BaseTool.Events;
using Servo.Project;
using ServoView.ViewModel.ControlConfig;
using ServoView.ViewModel.Controls;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.Controls
{
    /// <summary>
    /// ResonanceSupFilterControl.xaml 的交互逻辑
    /// </summary>
    public partial class ResonanceSupFilterControl : BaseUserCtrl
    {
        public ResonanceSupFilterControl()
        {
            InitializeComponent();
            Loaded += ResonanceSupFilterControl_Loaded;
        }

        private void ResonanceSupFilterControl_Loaded(object sender, RoutedEventArgs e)
        {
            ResonanceSupFilterViewModel.Instance.InitForm();
            // Indices pair with control names, so entry 0 drives filter0 and entry 4 drives
            // filter4.
            filter0.DataContext = ResonanceSupFilterViewModel.Instance.ListRes[0];
            filter1.DataContext = ResonanceSupFilterViewModel.Instance.ListRes[1];
            filter2.DataContext = ResonanceSupFilterViewModel.Instance.ListRes[2];
            filter3.DataContext = ResonanceSupFilterViewModel.Instance.ListRes[3];
            filter4.DataContext = ResonanceSupFilterViewModel.Instance.ListRes[4];
        }
    }
}
