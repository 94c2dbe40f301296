/*
 * Third add-motor page, which shows the ThermalProtection.png picture from the shared picture
 * folder.
 */
using System;

using System.Windows.Media.Imaging;

namespace ServoView.View.ParamConfig
{
    /// <summary>
    /// AddMotorPage3.xaml 的交互逻辑
    /// </summary>
    public partial class AddMotorPage3 : BaseUserCtrl
    {
        private string Image = string.Format("{0}\\ThermalProtection.png", Servo.BaseTool.ConstValue.PathPicture);

        public AddMotorPage3()
        {
            InitializeComponent();
            // new Uri(string) needs an absolute path, so a relative PathPicture throws
            // UriFormatException here.
            _img.Source = new BitmapImage(new Uri(Image));
        }
    }
}
