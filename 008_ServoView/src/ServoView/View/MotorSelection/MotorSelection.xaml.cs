/*
 * A user control that creates a MotorSelectionViewModel, makes it the DataContext and exposes it
 * through Model. MotorMain calls SetPartInfos on it during a tab change. It sets the context menu
 * and column texts and refills them on a language change. A mouse release on the border triggers
 * CheckSelected.
 */
using Servo.BaseTool;
using Servo.ViewModel.MotorSelection;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ServoView.View.MotorSelection
{
    /// <summary>
    /// MotorSelection.xaml 的交互逻辑
    /// </summary>
    public partial class MotorSelection : BaseUserCtrl
    {
        /// <summary>
        /// Created in the constructor and read by MotorMain right after construction.
        /// </summary>
        public MotorSelectionViewModel Model;
        public MotorSelection()
        {
            InitializeComponent();
            Model = new MotorSelectionViewModel();
            DataContext = Model;

            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            this.mi1.Header = LanguageManager.Instance.GetResoucesString("添加");
            this.mi2.Header = LanguageManager.Instance.GetResoucesString("删除");
            this.mi3.Header = LanguageManager.Instance.GetResoucesString("剪切");
            this.mi4.Header = LanguageManager.Instance.GetResoucesString("复制");
            this.mi5.Header = LanguageManager.Instance.GetResoucesString("插入");
            this.col1.Header = LanguageManager.Instance.GetResoucesString("项目名");
            this.col2.Header = LanguageManager.Instance.GetResoucesString("项目值");
            // The unit header comes from the static resource class, while the other headers use
            // key lookups.
            this.col3.Header = Servo.Resources.Properties.Resources.Unit;
        }

        private void border_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // This runs on every mouse release over the border, whatever was clicked.
            Model.CheckSelected();
        }
    }
}
