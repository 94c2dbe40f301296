/*
 * A window that hosts the motor identification tabs. One IdentifyConfigViewModel is shared by
 * identify1 and identify2, while identify3 keeps its own model. The third tab is shown only when
 * the shared model's encoder item is 1. Switching tabs releases and starts view models through the
 * selection handler, and closing the window runs the shared model's closing check and then
 * releases identify3's model.
 */
using System.Windows;
using System.Windows.Controls;
using ServoView.ViewModel.ParamConfig;
using Servo.BaseTool;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// InductanceIdentify.xaml 的交互逻辑
    /// </summary>
    public partial class InductanceIdentify : Window
    {
        /// <summary>
        /// Lives as long as the window, and both pages bound to it read and write the same values.
        /// </summary>
        readonly IdentifyConfigViewModel _model;

        public InductanceIdentify()
        {
            InitializeComponent();
            _model = new IdentifyConfigViewModel();
            identify1.DataContext = _model;
            identify2.DataContext = _model;
            identify2.SetCmbEnable(false);
            // This runs before EncoderItem.Value is read below, which sets the third tab's
            // visibility once at construction: for example, 1 shows the tab and 0 collapses it.
            _model.InitValues();
            ti3.Visibility = (int)_model.EncoderItem.Value == 1 ? Visibility.Visible : Visibility.Collapsed;

            this.Title = LanguageManager.Instance.GetResoucesString("电机辨识");
            ti1.Header = LanguageManager.Instance.GetResoucesString("电感电阻辨识");
            ti2.Header = LanguageManager.Instance.GetResoucesString("动力线相序辨识");
            ti3.Header = LanguageManager.Instance.GetResoucesString("反馈配置及寻相");
            // On close, ClosingCheckData runs first and then identify3 releases its inductance
            // model, whichever tab was selected at the time.
            this.Closed += (s, e) =>
            {
                _model.ClosingCheckData();
                identify3.DisposeEvents();
            };
        }

        /// <summary>
        /// Releases the view model of the tab being left, then initialises that of the newly
        /// selected tab; in this order, as two tabs share one view model. Tab content must be a
        /// FrameworkElement, or the cast throws.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // TabControl allows only one selected tab, so handling the first removed item and the
            // first added item covers a tab switch.
            if (e.RemovedItems.Count > 0)
            {
                // SelectionChanged is a routed event, so selection changes bubbling up from
                // selectors inside the tabs, such as a combo box, also arrive here; the TabItem
                // checks skip them.
                if (e.RemovedItems[0] is TabItem tabItem)
                {
                    var context = ((FrameworkElement)(tabItem.Content)).DataContext;
                    if (context is IdentifyConfigViewModel idConfig)
                    {
                        idConfig.DisposeData();
                    }
                    else if (context is InductanceIdentifyViewModel inditfyConfig)
                    {
                        inditfyConfig.DisposeData();
                    }
                }
            }
            if (e.AddedItems.Count > 0)
            {
                if (e.AddedItems[0] is TabItem tabItem)
                {
                    var context = ((FrameworkElement)(tabItem.Content)).DataContext;
                    if (context is IdentifyConfigViewModel idConfig)
                    {
                        idConfig.InitData();
                    }
                    else if (context is InductanceIdentifyViewModel inditfyConfig)
                    {
                        inditfyConfig.InitData();
                    }

                }
            }
        }
    }
}
