/*
 * Binds the bottom status bar to the shared status model and keeps its button caption in the
 * current language, re-reading the resource string whenever the language changes.
 */
namespace ServoView.View
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using Servo.BaseTool;
    using Servo.Resources.Properties;
    using Servo.ViewModel;

    using ServoView.View.CustomDefines;
    /// <summary>
    /// BottomPanel.xaml 的交互逻辑
    /// </summary>
    public partial class BottomPanel : UserControl
    {
        public BottomPanel()
        {
            InitializeComponent();

            DataContext = MainWindowModel.Instance.Status;

            InitText();

            // Subscribing after InitText sets the caption once now and again on each later
            // language change.
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            btn1.Content = Servo.Resources.Properties.Resources.EnableConfig;
        }

    }
}
