using Servo.BaseTool;
using Servo.ViewModel.HarmoniousConfig;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.HarmoniousConfig
{
    /// <summary>
    /// AutoGainAdjust.xaml 的交互逻辑
    /// </summary>
    public partial class AutoGainAdjust : Window
    {
        /// <summary>
        /// Standalone auto-tuning window. It owns its view model for its whole lifetime.
        /// </summary>
        public AutoGainAdjust()
        {
            InitializeComponent();

            this.Title = LanguageManager.Instance.GetResoucesString("自整定");

            var model = new AutoInertiaViewModel(false);
            _config.DataContext = model;

            // The data context is assigned before InitData runs, so bindings see the model as it
            // starts.
            model.InitData();

            // Releases the page and its model's data when the window closes.
            this.Closed += (s, e) =>
            {
                _config.DisposeDatas();
            };
        }
    }
}
