/*
 * Code-behind for a monitoring panel with six grouped grids whose group and column headers are
 * localized. Its data comes from the shared MonitorPanelViewModel singleton. InitEvents starts
 * that data only while the current project is running, and DisposeEvents stops it unconditionally.
 * The file also declares UGroupParamMonitor, a control that only loads its layout.
 */
using Servo.BaseTool;
using Servo.ViewModel.MonitorConfig;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ServoView.View.MonitorConfig
{
    /// <summary>
    /// MonitorPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MonitorPanel : BaseUserCtrl
    {
        public MonitorPanel()
        {
            InitializeComponent();
            // Sets all headers once at construction; later language changes rerun the same method
            // through the LanguageChanged handler.
            InitText();

            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        void InitText()
        {
            this.gop1.Header = LanguageManager.Instance.GetResoucesString("输入信号");
            this.col1.Header = LanguageManager.Instance.GetResoucesString("信号");
            this.col2.Header = LanguageManager.Instance.GetResoucesString("物理输入");
            this.col3.Header = LanguageManager.Instance.GetResoucesString("逻辑输入");

            // Some headers come from typed resource properties rather than lookup keys; both kinds
            // are read again on each InitText call.
            this.gop2.Header = Servo.Resources.Properties.Resources.Pulse;
            this.col4.Header = Servo.Resources.Properties.Resources.Name;
            this.col5.Header = Servo.Resources.Properties.Resources.Numic;
            this.col6.Header = Servo.Resources.Properties.Resources.Unit;


            this.gop3.Header = LanguageManager.Instance.GetResoucesString("报警状态");
            this.col7.Header = Servo.Resources.Properties.Resources.Name;
            this.col8.Header = Servo.Resources.Properties.Resources.State;
            this.col9.Header = LanguageManager.Instance.GetResoucesString("状态说明");

            this.gop4.Header = LanguageManager.Instance.GetResoucesString("模拟量");
            this.col10.Header = Servo.Resources.Properties.Resources.Name;
            this.col11.Header = Servo.Resources.Properties.Resources.Numic;
            this.col12.Header = Servo.Resources.Properties.Resources.Unit;

            this.gop5.Header = LanguageManager.Instance.GetResoucesString("输出信号");
            this.col13.Header = LanguageManager.Instance.GetResoucesString("信号");
            this.col14.Header = LanguageManager.Instance.GetResoucesString("物理输出");
            this.col15.Header = LanguageManager.Instance.GetResoucesString("逻辑输出");

            this.gop6.Header = LanguageManager.Instance.GetResoucesString("伺服状态");
            this.col16.Header = Servo.Resources.Properties.Resources.Name;
            this.col17.Header = Servo.Resources.Properties.Resources.Numic;
            this.col18.Header = Servo.Resources.Properties.Resources.Unit;
        }

        public override void InitEvents()
        {
            // A missing project counts as not running, because a null result compared to true is
            // unequal, so the method returns without starting the model.
            if (ProjectManager.Instance.CurrentProject?.IsRunning != true)
                return;

            // The model is a process-wide singleton, so starting it here affects every user of
            // MonitorPanelViewModel.Instance.
            MonitorPanelViewModel.Instance.InitData();
        }


        public override void DisposeEvents()
        {
            // Stops the shared model whether or not InitEvents started it.
            MonitorPanelViewModel.Instance.DisposeData();
        }

        public override void DisposeDatas()
        {
            DisposeEvents();
        }

        private void Label_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
    }

    public partial class UGroupParamMonitor : BaseUserCtrl
    {
        public UGroupParamMonitor()
        {
            InitializeComponent();
        }
    }
}
