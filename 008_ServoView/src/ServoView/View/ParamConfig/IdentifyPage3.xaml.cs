/*
 * A user control that creates an InductanceIdentifyViewModel as its DataContext and localises two
 * button captions now and on every language change. InitEvents starts the model through InitData.
 * DisposeEvents and DisposeDatas both release it through DisposeData, so either teardown path has
 * the same effect.
 */
using Servo.BaseTool;
using Servo.BaseTool.Extended;
using Servo.Resources.Properties;
using ServoView.ViewModel.ParamConfig;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// IdentifyPage3.xaml 的交互逻辑
    /// </summary>
    public partial class IdentifyPage3 : BaseUserCtrl
    {
        public IdentifyPage3()
        {
            InitializeComponent();
            // InductanceIdentify's tab handler also recognises this type and calls its InitData
            // and DisposeData.
            this.DataContext = new InductanceIdentifyViewModel();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            btn3.Content = LanguageManager.Instance.GetResoucesString("电感电阻辨识");
            btn4.Content = Servo.Resources.Properties.Resources.Stop;
        }

        public override void InitEvents()
        {
            if (DataContext is InductanceIdentifyViewModel viewModel)
            {
                viewModel.InitData();
            }
        }

        public override void DisposeEvents()
        {
            if (DataContext is InductanceIdentifyViewModel viewModel)
            {
                viewModel.DisposeData();
            }
        }

        public override void DisposeDatas()
        {
            DisposeEvents();
        }
    }
}
