namespace Servo.Resources
{
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// 软件图标等共用资源
    /// </summary>
    public static class ResourcesManager
    {
        /// <summary>
        /// 窗口图标（空白占位图）
        /// </summary>
        public static ImageSource SoftIcon { get; } = BitmapSource.Create(16, 16, 96, 96, PixelFormats.Bgra32, null, new byte[16 * 16 * 4], 16 * 4);
    }
}
