/*
 * Shows an About dialog with a title image, localized version and build labels, and a checkbox
 * that switches the global debug logging mode. The constructor loads the image and then fills the
 * labels. Version text comes from the setup INI file when its AboutForm flag is "1"; otherwise it
 * is built from constants in the code. Checking or unchecking the box writes LogHelper.DebugMode
 * directly, so the change takes effect at once, without closing the window.
 */
namespace ServoView.View
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;

    using Servo.Resources.Properties;
    using Servo.BaseTool;
    using Servo.BaseTool.Tools;
    /// <summary>
    /// AboutWin.xaml 的交互逻辑
    /// </summary>
    public partial class AboutWin : Window
    {
        static string SImage = string.Format("{0}\\ServoTotle.png", ConstValue.PathPicture);

        public AboutWin()
        {
            InitializeComponent();

            Title = Servo.Resources.Properties.Resources.VersionInfo;
            _img.Source = new BitmapImage(new Uri(SImage));

            LoadInfo();
        }


        private void LoadInfo()
        {
            var verInfo = string.Empty;
            var productInfo = string.Empty;

            // Only an exact "1" uses the INI values; any other value falls through to the computed
            // version, including a missing key, which reads as the empty default.
            if (InIHelper.ReadString("AboutForm", "flag", "", ConstValue.SetupIniFile) == "1")
            {
                verInfo = InIHelper.ReadString("AboutForm", "ver", "", ConstValue.SetupIniFile);
                productInfo = InIHelper.ReadString("AboutForm", "date", "", ConstValue.SetupIniFile);
            }
            else
            {
                var d = "2025-11-07";
                var h = "10:42:04";

                DateTime Date, Hour;
                DateTime.TryParse(d, out Date);
                DateTime.TryParse(h, out Hour);
                // The version becomes 1.0.days.halfSeconds: the days from the base date to the
                // built-in date, then the seconds past midnight halved. For example, a time of
                // 01:00:00 gives 3600 / 2 = 1800.
                var dd = (Date - new DateTime(2000, 1, 1)).Days;
                var hh = (Hour.Hour * 3600 + Hour.Minute * 60 + Hour.Second) / 2;

                verInfo = $"1.0.{dd}.{hh}";
                productInfo = "2025-11-07";

            }

            var isCn = LanguageManager.Instance.IsCn;
            lbl1.Content = isCn ? String.Format("版本信息:{0}", verInfo) : String.Format("Version Information:v{0}", verInfo);
            lbl2.Content = isCn ? String.Format("生成时间:{0}", productInfo) : String.Format("Production date:{0}", productInfo);
            lbl3.Content = String.Format("Copyright(C) 2017-2024");
            lbl4.Content = isCn ? String.Format("演示科技公司") : String.Format("Demo Tech Corp.");

            // Starts the checkbox in step with the current global debug state.
            debugMode.IsChecked = LogHelper.DebugMode == 1;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CheckUpgrade(object sender, RoutedEventArgs e)
        {
        }

        private void Debug_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox)
            {
                LogHelper.DebugMode = 1;
            }
        }

        private void Debug_UnChecked(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox)
            {
                LogHelper.DebugMode = 0;
            }
        }
    }
}
