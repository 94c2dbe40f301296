/*
 * Wizard variant of MechanicalPropertieConfig. It moves the cursor button, subscribes its events
 * while loaded and drops them when unloaded. On load it sizes itself from the centre dock's render
 * size by feeding that size into its overridden Dock_SizeChanged, which lays out the grid, the
 * scroll viewer and both charts.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Extended;

using ServoView.View.HarmoniousConfig;

using System;
using System.Windows;

namespace ServoView.View.WizardViews
{
    public class WizardMechanicalConfig : MechanicalPropertieConfig
    {
        public WizardMechanicalConfig()
        {
            btnCursor.Margin = new System.Windows.Thickness(3, 6, 75, 3);
            Loaded += WizardMechanicalConfig_Loaded;
            Unloaded += WizardMechanicalConfig_Unloaded;
        }

        private void WizardMechanicalConfig_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            DisposeEvents();
        }

        private void WizardMechanicalConfig_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            InitEvents();
            ReSize();
        }

        public void ReSize()
        {
            var size = ViewHelper.CenterDoc.RenderSize;
            // Passes the dock size, with the height reduced by 35, as if it were a dock resize
            // event, with a null sender.
            Dock_SizeChanged(null, new SizeEventArgs(0, 0, size.Width, size.Height - 35));
        }

        protected override void Dock_SizeChanged(object sender, SizeEventArgs e)
        {
            // BeginInvoke queues the layout on the application dispatcher rather than running it
            // inside the caller.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // With width 1200, height 800 and zero margins, each chart is 1200-346 = 854 wide
                // and (800-90)*0.5-5 = 350 tall, and this control becomes 740 tall.
                double width = e.WidthValue - mainGrid.Margin.Left - mainGrid.Margin.Right - 346;
                double height = ((e.HeightValue - 90) - mainGrid.Margin.Top - mainGrid.Margin.Bottom) * 0.5 - 5;
                this.Height = Math.Max(e.HeightValue - 60, 0);
                // Max keeps the grid and scroll heights at least 1, and this control's height at
                // least 0, when the dock is very small.
                mainGrid.SafeHeight(Math.Max(e.HeightValue - 100, 1));
                chart2.SetSize((float)width, (float)height);
                chart1.SetSize((float)width, (float)height);

                sv.SafeHeight(Math.Max(e.HeightValue - mainGrid.Margin.Top - mainGrid.Margin.Bottom - 110, 1));
            });
        }
    }
}
