/*
 * A ScottPlot WpfPlot subclass that paints a dark gray figure and a black data area, and replaces
 * the library's right-click behavior with its own context menu. The menu offers settings, save or
 * copy image, Excel export, restore limits, auto size and open in a new viewer. SetXLimits and
 * SetYLimits apply axis ranges and also record them in dictionaries keyed by axis index. Zoom
 * later reapplies those recorded ranges, and Clear forgets them. ExportExcel turns the
 * owner-supplied Lines into a spreadsheet, and OpenSettings edits the background and grid
 * visibility through a dialog.
 */
using ScottPlot;
using Servo.BaseTool;
using Servo.BaseTool.Extended;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using ScottPlot.Plottable;
using ScottPlot.Renderable;
using System.Windows;
using ServoView.View.Controls;
using System.Drawing;
using System.Windows.Input;
using Path = System.IO.Path;
using System.Windows.Controls;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using Servo.BaseTool.Tools;
using CustomView;
using Button = System.Windows.Controls.Button;

namespace ServoView.View.Controls
{
    public class DefaultPlot : WpfPlot
    {
        #region Property
        /// <summary>
        /// Axis index mapped to the (min, max) last passed to SetXLimits; read back by Zoom and
        /// GetXLimits.
        /// </summary>
        private Dictionary<int, (double, double)> XLimits { get; set; } = new Dictionary<int, (double, double)>();
        private Dictionary<int, (double, double)> YLimits { get; set; } = new Dictionary<int, (double, double)>();


        /// <summary>
        /// Not initialized here; ExportExcel reads Lines.Count first, so the owner must assign the
        /// list before an export.
        /// </summary>
        public List<DataLogger> Lines;
        /// <summary>
        /// Only switches the time column header in the export; the X values themselves are written
        /// unchanged.
        /// </summary>
        public bool ShowTimeMs;
        /// <summary>
        /// MajorGrid and MinorGrid mirror the last choices made in the settings dialog or through
        /// ResetMinorGrid.
        /// </summary>
        public bool MajorGrid;
        public bool MinorGrid;
        #endregion

        public DefaultPlot() : base()
        {
            Plot.GetSettings(true).FigureBackground.Color = Color.DarkGray;
            Plot.GetSettings(true).DataBackground.Color = Color.Black;
            // The library's default right-click handler is detached first so that only the custom
            // menu opens.
            RightClicked -= DefaultRightClickEvent;
            RightClicked += ScottPlot_RightClicked;
            InitMenu();
        }
        public ContextMenu RightClickMenu;
        private void InitMenu()
        {
            RightClickMenu = new ContextMenu();
            MenuItem item_settings = new MenuItem() { Header = Servo.Resources.Properties.Resources.Plot_Settings };
            item_settings.Click += new RoutedEventHandler((o, e) => { OpenSettings(); });
            RightClickMenu.Items.Add(item_settings);
            RightClickMenu.Items.Add(new Separator());
            MenuItem item = new MenuItem() { Header = Servo.Resources.Properties.Resources.ClickSaveImage };
            item.Click += new RoutedEventHandler((o, e) => { SaveAsImage(); });
            RightClickMenu.Items.Add(item);
            item = new MenuItem() { Header = Servo.Resources.Properties.Resources.ClickCopyImage };
            // The current plot is rendered to a bitmap, converted to a WPF image and placed on the
            // clipboard.
            item.Click += new RoutedEventHandler((o, e) => { Clipboard.SetImage(BmpImageFromBmp(Plot.Render())); });
            RightClickMenu.Items.Add(item);
            RightClickMenu.Items.Add(new Separator());
            item = new MenuItem() { Header = Servo.Resources.Properties.Resources.ClickExportExcel };
            item.Click += new RoutedEventHandler((o, e) => { ExportExcel(); });
            RightClickMenu.Items.Add(item);
            RightClickMenu.Items.Add(new Separator());
            item = new MenuItem() { Header = Servo.Resources.Properties.Resources.ClickZoom };
            item.Click += new RoutedEventHandler((o, e) => { Zoom(); });
            RightClickMenu.Items.Add(item);
            item = new MenuItem() { Header = Servo.Resources.Properties.Resources.ClickAutoSize };
            item.Click += new RoutedEventHandler((o, e) => { AutoSize(); });
            RightClickMenu.Items.Add(item);
            RightClickMenu.Items.Add(new Separator());
            item = new MenuItem() { Header = Servo.Resources.Properties.Resources.ClickOpenNew };
            item.Click += new RoutedEventHandler((o, e) =>
            {
                new WpfPlotViewer(Plot, 600, 400, "ScottPlot Viewer").Show();
            });
            RightClickMenu.Items.Add(item);
        }
        /// <summary>
        /// Grid colors applied by OpenSettings: dark for major lines, lig for minor lines.
        /// </summary>
        public static Color dark = Color.FromArgb(0, 0x88, 0x00);
        public static Color lig = Color.FromArgb(0, 0x55, 0x00);
        public void ResetMinorGrid(bool flag)
        {
            // Only the bottom and left axes change here, and the flag is kept in step for later
            // settings dialogs.
            MinorGrid = flag;
            Plot.BottomAxis.MinorGrid(flag);
            Plot.LeftAxis.MinorGrid(flag);
        }
        private void ScottPlot_RightClicked(object sender, RoutedEventArgs e)
        {
            RightClickMenu.IsOpen = true;
        }

        protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Builds ScottPlot input from the WPF mouse event. Positions are multiplied by
        /// DpiStretchRatio to reach the plot's pixel space, and the button flags report whether
        /// each button is currently held. With a null delta, both wheel comparisons are false.
        /// </summary>
        protected override ScottPlot.Control.InputState GetInputState(System.Windows.Input.MouseEventArgs e, double? delta = null)
        {
            var input = new ScottPlot.Control.InputState()
            {
                X = (float)e.GetPosition(this).X * Configuration.DpiStretchRatio,
                Y = (float)e.GetPosition(this).Y * Configuration.DpiStretchRatio,
                LeftWasJustPressed = e.LeftButton == System.Windows.Input.MouseButtonState.Pressed,
                RightWasJustPressed = e.RightButton == System.Windows.Input.MouseButtonState.Pressed,
                MiddleWasJustPressed = e.MiddleButton == System.Windows.Input.MouseButtonState.Pressed,

                ShiftDown = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift),
                CtrlDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl),
                AltDown = Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt),
                WheelScrolledUp = delta > 0,
                WheelScrolledDown = delta < 0,
            };
            return input;
        }


        /// <summary>
        /// 恢复所有坐标轴
        /// </summary>
        public void Zoom()
        {
            // An index whose axis no longer exists (GetXAxis returns null) is skipped. Axes never
            // passed to SetXLimits keep their current range.
            foreach (var item in XLimits)
            {
                Axis axis = Plot.GetSettings(true).GetXAxis(item.Key);
                if (axis != null)
                {
                    axis.Dims.SetAxis(item.Value.Item1, item.Value.Item2);
                }
            }
            foreach (var item in YLimits)
            {
                Axis axis = Plot.GetSettings(true).GetYAxis(item.Key);
                if (axis != null)
                {
                    axis.Dims.SetAxis(item.Value.Item1, item.Value.Item2);
                }
            }
            // A single redraw after every recorded axis has been reset.
            Refresh(true);
        }

        public void AutoSize()
        {
            foreach (var item in YLimits)
            {
                // Each Y axis with recorded limits is auto-scaled with a 0.1 margin; Y axes
                // without recorded limits are left as they are.
                Plot.AxisAutoY(0.1, item.Key);
            }
            Plot.AxisAutoX();
            Refresh(true);
        }

        public void SetXLimits(int xAxisIndex, double min, double max)
        {
            // The range is recorded even when the axis does not exist yet, so a later Zoom applies
            // it once the axis is present.
            if (!XLimits.ContainsKey(xAxisIndex)) XLimits.Add(xAxisIndex, new(min, max));
            else XLimits[xAxisIndex] = new(min, max);
            Axis axis = Plot.GetSettings(true).GetXAxis(xAxisIndex);
            if (axis != null)
            {
                axis.Dims.SetAxis(min, max);
            }
        }

        public (double, double) GetXLimits(int xAxisIndex = 0)
        {
            // An index that was never set returns (0, 0).
            if (!XLimits.ContainsKey(xAxisIndex)) return new();
            return XLimits[xAxisIndex];
        }

        public void SetYLimits(int yAxisIndex, double min, double max)
        {
            // Non-finite bounds are replaced, e.g. SetYLimits(1, NaN, 5) records and applies (-10,
            // 5). Min is not compared with max.
            if (double.IsInfinity(min) || double.IsNaN(min)) min = -10;
            if (double.IsInfinity(max) || double.IsNaN(max)) max = 10;
            if (!YLimits.ContainsKey(yAxisIndex)) YLimits.Add(yAxisIndex, new(min, max));
            else YLimits[yAxisIndex] = new(min, max);
            Axis axis = Plot.GetSettings(true).GetYAxis(yAxisIndex);
            if (axis != null)
            {
                axis.Dims.SetAxis(min, max);
            }
        }

        public (double, double) GetYLimits(int yAxisIndex)
        {
            if (!YLimits.ContainsKey(yAxisIndex)) return new();
            return YLimits[yAxisIndex];
        }


        /// <summary>
        /// 导出excel
        /// </summary>
        public void ExportExcel()
        {
            if (Lines.Count == 0)
            {
                return;
            }

            try
            {
                //excel 的默认格式是xls
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = "Excel|*.xls;*.xlsx;*.xlsm";//设置excel文件的过滤器是*.xlsm or *.xls
                dlg.AddExtension = true; //设置文件对话框是否自动将扩展添加到文件名中
                dlg.DefaultExt = "xls";
                dlg.ValidateNames = true;
                dlg.RestoreDirectory = true;//设置文件对话框是否恢复对话框打开前的当前目录。
                // The default file name comes from the current project, otherwise from the
                // software version plus a timestamp.
                dlg.FileName = ProjectManager.Instance.CurrentProject?.GetSaveFileName() ?? $"Export_{Global.SoftVersion}_{DateTime.Now:yyyyMMddhhmmss}";
                if (dlg.ShowDialog() != true)
                {
                    return;
                }
                //给表格添加列名
                System.Data.DataTable dataTable = new System.Data.DataTable();
                // Column order is Count, time, then one column per line label. Two lines with the
                // same label make Columns.Add throw, which the catch below reports as a failed
                // export.
                dataTable.Columns.Add("Count", typeof(string));
                dataTable.Columns.Add(ShowTimeMs ? "Time (/ms)" : "Time (/s)", typeof(string));
                Lines.ForEach(x => { dataTable.Columns.Add(x.Label, typeof(string)); });

                //给数据表添加数据
                var maxNumer = Lines.Max(x => x.Data.Count);
                for (int i = 0; i < maxNumer; i++)//循环行数
                {
                    var row = dataTable.NewRow();
                    row[0] = i;
                    for (int j = 0; j < Lines.Count; j++)//循环数列数
                    {
                        if (i < Lines[j].Data.Count)
                        {
                            // Y keeps up to seven decimals and X up to four, with trailing zeros
                            // dropped, e.g. 1.50000000 becomes "1.5".
                            row[2 + j] = Lines[j].Data[i].Y.ToString("0.#######");
                            // The time cell is rewritten for every line that has a point at row i,
                            // so the last such line decides it.
                            row[1] = Lines[j].Data[i].X.ToString("0.####");
                        }
                        else
                        {
                            row[2 + j] = "";
                        }
                    }
                    dataTable.Rows.Add(row);
                }

                //使用辅助类将数据导出为excel
                Servo.BaseTool.Tools.ExcelHelper.Export(dataTable, dlg.FileName, true);
                Message.Show(Servo.Resources.Properties.Resources.ExportSuccess);
            }
            catch (Exception ex)
            {
                // Any failure in the dialog, table building or file write is logged and shown with
                // the exception message.
                LogHelper.Error(ex);
                Message.Show(Servo.Resources.Properties.Resources.ExportFailed + ex.Message);
            }
        }

        public void Clear()
        {
            // Only the recorded limits are dropped; the plotted data and the current axis ranges
            // stay as they are.
            XLimits.Clear();
            YLimits.Clear();
        }

        protected void OpenSettings()
        {
            // The dialog starts from the current data background and the bottom axis grid
            // visibility.
            var curr = Plot.GetSettings(true).DataBackground.Color;
            var major = Plot.BottomAxis.AxisTicks.MajorGridVisible;
            var minor = Plot.BottomAxis.AxisTicks.MinorGridVisible;
            PlotSettings settings = new PlotSettings(curr.MediaColor(), major, minor);
            if (settings.ShowDialogWithOwner() == true)
            {
                var color = settings.BackColor.DrawingColor();
                MajorGrid = settings.MajorGrid;
                MinorGrid = settings.MinorGrid;
                Plot.GetSettings(true).DataBackground.Color = color;

                var yAxis = Plot.YAxis;
                // If the primary Y axis is hidden, grids go to the first visible vertical axis.
                // First throws when no vertical axis is visible.
                if (!yAxis.IsVisible) yAxis = Plot.GetSettings().VerticalAxes.First(x => x.IsVisible);
                yAxis.MajorGrid(MajorGrid, dark);
                Plot.BottomAxis.MajorGrid(MajorGrid, dark);
                yAxis.MinorGrid(MinorGrid, lig);
                Plot.BottomAxis.MinorGrid(MinorGrid, lig);
            }
        }
    }
}
