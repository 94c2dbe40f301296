/*
 * A gantry setup page whose only localized text is the write button. Its lifecycle overrides pass
 * to a SyncGantryBetaViewModel held in DataContext: InitEvents calls Init, and DisposeEvents calls
 * Dispose.
 */
using Servo.BaseTool;
using Servo.Resources.Properties;
using ServoView.ViewModel.ParamConfig;
using System;
using System.Windows;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// SyncGantryBetaConfig.xaml 的交互逻辑
    /// </summary>
    public partial class SyncGantryBetaConfig : BaseUserCtrl
    {
        public SyncGantryBetaConfig()
        {
            InitializeComponent();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }
        /// <summary>
        /// Replaces the base InitEvents without calling it, so only the view model's Init runs
        /// here.
        /// </summary>
        public override void InitEvents()
        {
            if (this.DataContext is SyncGantryBetaViewModel viewModel)
            {
                viewModel.Init();
            }
        }
        public override void DisposeEvents()
        {
            if (DataContext is SyncGantryBetaViewModel viewModel)
            {
                viewModel.Dispose();
            }
        }
        /// <summary>
        /// Data cleanup here is the same as event cleanup and disposes the view model.
        /// </summary>
        public override void DisposeDatas()
        {
            this.DisposeEvents();
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            this.InitText();
        }
        private void InitText()
        {
             this.btnWrite.Content= Servo.Resources.Properties.Resources.Write;
        }
    }
}
