/*
 * A page that creates its own IdentifyConfigViewModel as its DataContext and localises three
 * button captions. initDatas calls InitValues and then InitData, InitEvents calls CheckType, and
 * DisposeDatas calls DisposeData. Each override checks the DataContext type first, so it works on
 * whatever model a host assigns in place of the original. The toggle handler and SetCmbEnable
 * change only the visibility of the list view and the type combo box.
 */
using Servo.BaseTool;
using Servo.BaseTool.Extended;
using Servo.Resources.Properties;
using ServoView.ViewModel.ParamConfig;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// IdentifyPage2.xaml 的交互逻辑
    /// </summary>
    public partial class IdentifyPage2 : BaseUserCtrl
    {
        public IdentifyPage2()
        {
            InitializeComponent();
            // A host can replace this, as InductanceIdentify does so that one model is shared
            // between two pages.
            this.DataContext = new IdentifyConfigViewModel();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            btn1.Content = Servo.Resources.Properties.Resources.Read;
            btn2.Content = Servo.Resources.Properties.Resources.Write;
            btn3.Content = LanguageManager.Instance.GetResoucesString("相序识别");
        }

        public override void initDatas()
        {
            if (DataContext is IdentifyConfigViewModel viewModel)
            {
                viewModel.InitValues();
                viewModel.InitData();
            }
        }

        public override void InitEvents()
        {
            if (DataContext is IdentifyConfigViewModel viewModel)
            {
                viewModel.CheckType();
            }
        }


        public override void DisposeDatas()
        {
            if (DataContext is IdentifyConfigViewModel viewModel)
            {
                viewModel.DisposeData();
            }
        }

        private void tg1_Click(object sender, RoutedEventArgs e)
        {
            if (sender is ToggleButton toggleButton)
            {
                if (DataContext is IdentifyConfigViewModel identifyConfigViewModel)
                {
                    // The list is shown only when the toggle is checked and the encoder item's
                    // value, cast to int, is 1. IsChecked is nullable, so an indeterminate toggle
                    // counts as unchecked. For example, checked with a value of 2 collapses the
                    // list.
                    listView.Visibility = toggleButton.IsChecked == true && (int)identifyConfigViewModel.EncoderItem.Value == 1 ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        public void SetCmbEnable(bool enable)
        {
            // Collapsed rather than Hidden, so the combo box also gives up its layout space; the
            // control's IsEnabled is left unchanged.
            cmbType.Visibility = enable ? Visibility.Visible : Visibility.Collapsed;
        }

    }

    

}
