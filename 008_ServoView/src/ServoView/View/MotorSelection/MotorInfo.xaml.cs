/*
 * Window showing details for the motor identified by name. The name and two chart controls are
 * passed to a MotorInfoViewModel, which is bound as DataContext. The title and the headers of
 * groups gop1 to gop3 and their columns are filled from language resources, and refilled whenever
 * the language changes.
 */
using Servo.BaseTool;
using ServoView.View.Controls;
using Servo.ViewModel.MotorSelection;
using System;
using System.Windows;

namespace ServoView.View.MotorSelection
{
    /// <summary>
    /// MotorInfo.xaml 的交互逻辑
    /// </summary>
    public partial class MotorInfo : Window
    {
        public MotorInfoViewModel Model;

        public MotorInfo(string name)
        {
            InitializeComponent();
            // The charts are passed after InitializeComponent, because the named chart fields are
            // still null before it runs.
            Model = new MotorInfoViewModel(name, new Chart[]
            {
                chart1,chart2
            });
            DataContext = Model;
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            Title = LanguageManager.Instance.GetResoucesString("电机详情");
            #region 规格
            gop1.Header = LanguageManager.Instance.GetResoucesString("规格详情");
            col1.Header = LanguageManager.Instance.GetResoucesString("项目");
            col2.Header = LanguageManager.Instance.GetResoucesString("规格");
            #endregion
            #region 运动模型
            gop2.Header = LanguageManager.Instance.GetResoucesString("运动模型");
            #endregion
            #region 判定
            gop3.Header = LanguageManager.Instance.GetResoucesString("判定详情");
            // Unlike its neighbours, this header comes from the static Name resource rather than
            // through LanguageManager.
            col3.Header = Servo.Resources.Properties.Resources.Name;
            col4.Header = LanguageManager.Instance.GetResoucesString("额定");
            col5.Header = LanguageManager.Instance.GetResoucesString("计算结果");
            col6.Header = LanguageManager.Instance.GetResoucesString("判断基准");
            col7.Header = LanguageManager.Instance.GetResoucesString("%（倍）");
            col8.Header = LanguageManager.Instance.GetResoucesString("判断结果");
            #endregion

        }
    }
}
