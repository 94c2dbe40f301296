/*
 * Plain user control for the enable settings. It binds itself to the EnablesViewModel singleton
 * when constructed, so no separate init step is needed. Its group header is localized, and the
 * header is refreshed on every language change.
 */
using Servo.BaseTool;
using ServoView.ViewModel.OscillogramConfig;
using System.Windows.Controls;

namespace ServoView.View.OscillogramConfig
{
    /// <summary>
    /// Enables.xaml 的交互逻辑
    /// </summary>
    public partial class Enables : UserControl
    {
        public Enables()
        {
            InitializeComponent();
            this.DataContext = ServoView.ViewModel.OscillogramConfig.EnablesViewModel.Instance;
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, System.EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            // The header comes from a typed resource property rather than a lookup by key.
            gop1.Header = Servo.Resources.Properties.Resources.EnableSetting;
        }
    }
}
