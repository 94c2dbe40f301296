using Servo.BaseTool;
using Servo.ViewModel.ErrConfig;

namespace ServoView.View.ErrConfig
{
    /// <summary>
    /// 报警信息: current and past alarms and warnings of the drive, with cause and remedy.
    /// </summary>
    public partial class ErrAlarmConfig : BaseUserCtrl
    {
        public ErrAlarmConfig()
        {
            InitializeComponent();
            InitText();
            LanguageManager.Instance.LanguageChanged += (s, e) => InitText();
        }

        private void InitText()
        {
            gp1.Header = LanguageManager.Instance.GetResoucesString("当前报警");
            gp2.Header = LanguageManager.Instance.GetResoucesString("历史报警");
            gp3.Header = LanguageManager.Instance.GetResoucesString("当前警告");
            gp4.Header = LanguageManager.Instance.GetResoucesString("历史警告");
            lblReason.Content = LanguageManager.Instance.GetResoucesString("原因");
            lblSolution.Content = LanguageManager.Instance.GetResoucesString("处理方法");
            btnClear.Content = LanguageManager.Instance.GetResoucesString("清除报警");
        }

        public override void InitEvents()
        {
            (DataContext as ErrAlarmViewModel)?.InitData();
        }

        public override void DisposeEvents()
        {
            (DataContext as ErrAlarmViewModel)?.DisposeData();
        }

        public override void DisposeDatas()
        {
            DisposeEvents();
        }
    }
}
