/*
 * A dialog for chart display settings. The caller passes the current background color and grid
 * flags, then reads BackColor, MajorGrid and MinorGrid after it closes. The grid flags are copied
 * from the check boxes only on OK. BackColor changes as soon as a color is picked, even if the
 * dialog is later cancelled, so callers should check DialogResult.
 */
using Servo.BaseTool.Events;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Resources;

namespace ServoView.View.Controls
{
    /// <summary>
    /// PlotSettings.xaml 的交互逻辑
    /// </summary>
    public partial class PlotSettings : Window
    {
        /// <summary>
        /// This is a WPF media color, shown as the brush on the picker button.
        /// </summary>
        public Color BackColor { get; set; }

        /// <summary>
        /// 是否显示Grid
        /// </summary>
        public bool MajorGrid { get; set; } = true;

        /// <summary>
        /// 是否显示子网格线
        /// </summary>
        public bool MinorGrid { get; set; } = true;

        public PlotSettings(Color color, bool chkM, bool chkS)
        {
            InitializeComponent();
            Title = Servo.Resources.Properties.Resources.Plot_Settings;
            lbl1.Content = Servo.BaseTool.LanguageManager.Instance.GetResoucesString("数据背景色");
            _chkM.Content = Servo.BaseTool.LanguageManager.Instance.GetResoucesString("主网格线");
            _chkS.Content = Servo.BaseTool.LanguageManager.Instance.GetResoucesString("子网格线");
            btn1.Content = Servo.Resources.Properties.Resources.TxtOK;
            btn2.Content = Servo.Resources.Properties.Resources.TxtCancl;

            BackColor = color;
            _colorPicker.Background = new SolidColorBrush(color);
            _chkM.IsChecked = chkM;
            _chkS.IsChecked = chkS;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            // An IsChecked of null counts as unchecked.
            MajorGrid = _chkM.IsChecked == true;
            MinorGrid = _chkS.IsChecked == true;
            this.Close();
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void ColorPicker_Click(object sender, RoutedEventArgs e)
        {
            // Each click assigns a new handler, replacing the previous one. Null arguments or a
            // null color are ignored.
            cg.ColorChanged = (s, args) =>
            {
                if (args == null || args.Value == null)
                {
                    return;
                }

                _colorPicker.Background = new SolidColorBrush(args.Value.Value);
                BackColor = args.Value.Value;
            };
            // The picker starts from the color currently shown on the button.
            cg.Color = (_colorPicker.Background as SolidColorBrush).Color;
            myPopup.IsOpen = true;
        }
    }
}
