/*
 * A thermal protection page that shows a picture, creates its own NewMotorMainViewModel as
 * DataContext and localizes its two buttons. InitEvents makes the view model read its page data.
 */
using Servo.BaseTool;
using Servo.ViewModel.ParamConfig;
using System;
using System.Windows.Media.Imaging;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// ThermalProtectionConfig.xaml 的交互逻辑
    /// </summary>
    public partial class ThermalProtectionConfig : BaseUserCtrl
    {
        /// <summary>
        /// Per-instance picture path; new Uri throws if it does not form an absolute URI.
        /// </summary>
        private string Image = string.Format("{0}\\ThermalProtection.png", ConstValue.PathPicture);
        public ThermalProtectionConfig()
        {
            InitializeComponent();
            _img.Source = new BitmapImage(new Uri(Image));
            // Set before InitText and before any InitEvents call, so the pattern match in
            // InitEvents finds this view model unless something replaces it.
            this.DataContext = new NewMotorMainViewModel();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        private void Instance_LanguageChanged(object? sender, EventArgs e)
        {
            this.InitText();
        }
        private void InitText()
        {
            btn1.Content = LanguageManager.Instance.GetResoucesString("功率保护参数写入");
            btn2.Content = LanguageManager.Instance.GetResoucesString("保护曲线生成");
        }
        public override void InitEvents()
        {
            if (this.DataContext is NewMotorMainViewModel viewModel)
            {
                viewModel.ReadAllPage3();
            }
        }
    }
}
