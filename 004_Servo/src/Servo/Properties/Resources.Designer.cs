using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Servo.Properties
{
    /// <summary>
    /// 强类型资源类
    /// </summary>
    [DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// 返回此类使用的缓存的 ResourceManager 实例
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("Servo.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// 资源查找使用的区域性
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static Bitmap pimage
        {
            get { return (Bitmap)ResourceManager.GetObject("pimage", resourceCulture); }
        }

        internal static Bitmap rightArrow
        {
            get { return (Bitmap)ResourceManager.GetObject("rightArrow", resourceCulture); }
        }

        internal static Bitmap shrink
        {
            get { return (Bitmap)ResourceManager.GetObject("shrink", resourceCulture); }
        }

        internal static Bitmap unwind
        {
            get { return (Bitmap)ResourceManager.GetObject("unwind", resourceCulture); }
        }

        internal static Bitmap 一阶低通
        {
            get { return (Bitmap)ResourceManager.GetObject("一阶低通", resourceCulture); }
        }

        internal static Bitmap 一阶低通1
        {
            get { return (Bitmap)ResourceManager.GetObject("一阶低通1", resourceCulture); }
        }

        internal static Bitmap 伺服16
        {
            get { return (Bitmap)ResourceManager.GetObject("伺服16", resourceCulture); }
        }

        internal static Bitmap 伺服32
        {
            get { return (Bitmap)ResourceManager.GetObject("伺服32", resourceCulture); }
        }

        internal static Bitmap 伺服48
        {
            get { return (Bitmap)ResourceManager.GetObject("伺服48", resourceCulture); }
        }

        internal static Bitmap 伺服64
        {
            get { return (Bitmap)ResourceManager.GetObject("伺服64", resourceCulture); }
        }

        internal static Bitmap 平滑滤波
        {
            get { return (Bitmap)ResourceManager.GetObject("平滑滤波", resourceCulture); }
        }

        internal static Bitmap 自整定
        {
            get { return (Bitmap)ResourceManager.GetObject("自整定", resourceCulture); }
        }

        internal static Bitmap 高级监控
        {
            get { return (Bitmap)ResourceManager.GetObject("高级监控", resourceCulture); }
        }
    }
}
