/*
 * Hosts a picture control that loads an EtherCAT image file from the shared picture folder when it
 * is constructed.
 */
namespace ServoView
{
    using System;
    using System.Linq.Expressions;
    using Servo.BaseTool;
    using System.Windows.Media.Imaging;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// EtherCatImg.xaml 的交互逻辑
    /// </summary>
    public partial class EtherCatImg : UserControl
    {
        static string PathPicture = ConstValue.PathPicture;
        static string EImage = string.Format("{0}\\ETherCAT.png", PathPicture);

        public EtherCatImg()
        {
            InitializeComponent();

            // new Uri needs an absolute path here, so PathPicture must be rooted or the
            // constructor throws.
            _img.Source = new BitmapImage(new Uri(EImage));
        }
    }

}
