/*
 * Code-behind for a return-to-zero view that sizes its list, grid and media element to the central
 * document area and loops the media playback. Sizing runs on every Loaded event through ResetUI
 * and on each CenterSizeChanged event, and both paths end in Dock_SizeChanged. Parameter setup and
 * teardown go to ReturnZeroViewModel when it is the DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;
using ServoView.ViewModel.MotionConfig;

namespace ServoView.View.MotionConfig
{
    /// <summary>
    /// ReturnZero.xaml 的交互逻辑
    /// </summary>
    public partial class ReturnZero : BaseUserCtrl
    {
        public ReturnZero()
        {
            InitializeComponent();
            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            this.Loaded += ReturnZero_Loaded;
            ServoEvents.CenterSizeChanged += Dock_SizeChanged;
        }

        private void ReturnZero_Loaded(object sender, RoutedEventArgs e)
        {
            ResetUI();
        }

        /// <summary>
        /// Builds the size arguments from the central document's current render size, taking 35 off
        /// the height, so the layout can be refreshed without waiting for a resize event.
        /// </summary>
        public override void ResetUI()
        {
            Size size = ViewHelper.CenterDoc.RenderSize;
            Dock_SizeChanged(null, new SizeEventArgs(0, 0, size.Width, size.Height - 35));
        }

        private void Dock_SizeChanged(object sender, SizeEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // Heights change only above 230. With HeightValue 500 the list gets 230, the grid
                // 390 and the control itself 410.
                if (e.HeightValue > 230)
                {
                    listView.SafeHeight(e.HeightValue - 270);
                    grid.SafeHeight(e.HeightValue - 110);
                    this.SafeHeight(e.HeightValue - 90);
                }
                // With WidthValue 800, both me1 and cb1 get a width of 800 / 2 - 20 = 380.
                if (e.WidthValue > 40)
                {
                    me1.SafeWidth(e.WidthValue / 2 - 20);
                    cb1.SafeWidth(e.WidthValue / 2 - 20);
                    // The height keeps a 16:9 ratio with the width read back from me1: 380 * 9 /
                    // 16 = 213.75, which the cast turns into 213.
                    me1.SafeHeight((int)(me1.Width * 9 / 16));
                    me1.RenderSize = new Size(me1.Width, me1.Height);
                }
            });
        }

        public override void DisposeDatas()
        {
            // Does nothing unless the DataContext is a ReturnZeroViewModel; initDatas below
            // follows the same rule.
            if (this.DataContext is ViewModel.MotionConfig.ReturnZeroViewModel vm)
            {
                vm.DisposeParams();
            }
        }
        public override void initDatas()
        {
            if (this.DataContext is ViewModel.MotionConfig.ReturnZeroViewModel vm)
            {
                vm.InitParams();
            }
        }
        private void Instance_LanguageChanged(object sender, System.EventArgs e)
        {
            InitText();
        }
        private void InitText()
        {
            // Each button's text joins two resource strings, for example Start followed by
            // ReturnZero, with nothing placed between them.
            ClockWise.Content = Servo.Resources.Properties.Resources.Start + Servo.Resources.Properties.Resources.ReturnZero;
            ClockWise2.Content = Servo.Resources.Properties.Resources.End + Servo.Resources.Properties.Resources.ReturnZero;
        }

        /// <summary>
        /// Loops playback by rewinding to zero and playing again when the media ends, unless there
        /// is no element or no source.
        /// </summary>
        private void me1_MediaEnded(object sender, RoutedEventArgs e)
        {
            if (me1 == null || me1.Source == null)
            {
                return;
            }
            me1.Position = new TimeSpan(0, 0, 0);
            me1.Play();
        }
    }
}
