/*
 * Lets the user pick two recorded channels and plot them against each other. Each channel comes
 * from either the data the oscilloscope view currently shows or a loaded .svm file. The view
 * passes in three charts through InitData: two preview charts, each redrawn with one channel
 * whenever its line index is set, and a main chart. Source choices index into the shared samps
 * list, whose order matches the source lists, and picking the last source entry loads a file and
 * appends it. Start draws X against Y as one more overlaid curve, while Compare draws both
 * channels over sample number; switching between the two modes asks before clearing.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using Servo.BaseTool;
using Servo.BaseTool.Extended;
using Servo.BaseTool.Tools;
using Servo.Project.Config;
using Servo.Project.Utility;
using Servo.Resources.Properties;
using ServoView.View.Controls;
using ServoView.ViewModel.OscillogramConfig;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MessageBox = CustomView.Message;

namespace Servo.ViewModel.HarmoniousConfig
{
    public class CurveFittingViewModel : BaseViewModel
    {
        /// <summary>
        /// Entry 0 is the shown sample data and the last entry is the new-file prompt. Loaded file
        /// names sit between them in the same order as samps, so a source index is also an index
        /// into samps.
        /// </summary>
        public ObservableCollection<string> XSources { get; set; } = new ObservableCollection<string>();

        public ObservableCollection<string> YSources { get; set; } = new ObservableCollection<string>();

        /// <summary>
        /// Channel names of the selected X source, built by ConvertChannelName; XLineIndex indexes
        /// both this list and that source's SampData.
        /// </summary>
        public ObservableCollection<string> XLines { get; set; } = new ObservableCollection<string>();

        public ObservableCollection<string> YLines { get; set; } = new ObservableCollection<string>();

        private int _xLineIndex = 0;

        /// <summary>
        /// Every set, even to the same value, redraws the X preview chart through InitChart. So the
        /// line list and the source's SampData must already hold an entry at the new index.
        /// </summary>
        public int XLineIndex
        {
            get => _xLineIndex;
            set
            {
                _xLineIndex = value;
                RaisePropertyChanged("XLineIndex");
                this.InitChart(true);
            }
        }

        private int _yLineIndex = 0;

        public int YLineIndex
        {
            get => _yLineIndex;
            set
            {
                _yLineIndex = value;
                RaisePropertyChanged("YLineIndex");
                this.InitChart(false);
            }
        }

        private int _xSourceIndex = 0;

        public int XSourceIndex
        {
            get => _xSourceIndex;
            set
            {
                // Equal values are ignored, and so are writes made while UpdateSource is inserting
                // a file name into both lists.
                if (_xSourceIndex == value || _updating)
                {
                    return;
                }
                int old = _xSourceIndex;
                _xSourceIndex = value;
                RaisePropertyChanged("XSourceIndex");

                // The new index is raised first so the view shows it. If the index is out of range
                // or the dialog is cancelled or the load fails, the old index is restored and
                // raised again, so the selector returns to it.
                if(!UpdateSource(true, value))
                {
                    _xSourceIndex = old;
                    RaisePropertyChanged("XSourceIndex");
                }
            }
        }

        private int _ySourceIndex = 0;

        public int YSourceIndex
        {
            get => _ySourceIndex;
            set
            {
                if(_ySourceIndex == value || _updating)
                {
                    return;
                }
                int old = _ySourceIndex;
                _ySourceIndex = value;
                RaisePropertyChanged("YSourceIndex");

                if(!UpdateSource(false, value))
                {
                    _ySourceIndex = old;
                    RaisePropertyChanged("YSourceIndex");
                }
            }
        }

        private int _xStart = 0;

        public int XStart
        {
            get => _xStart;
            set
            {
                _xStart = value;
                RaisePropertyChanged("XStart");
            }
        }

        private int _yStart = 0;

        public int YStart
        {
            get => _yStart;
            set
            {
                _yStart = value;
                RaisePropertyChanged("YStart");
            }
        }

        private int _lengthPoint = 0;

        /// <summary>
        /// Number of points used by Start and Compare; RefreshSP trims it to the shorter of the two
        /// selected channel lengths.
        /// </summary>
        public int LengthPoint
        {
            get => _lengthPoint;
            set
            {
                _lengthPoint = value;
                RaisePropertyChanged("LengthPoint");
            }
        }

        /// <summary>
        /// Factor applied to every X sample before plotting; YRatio does the same for Y samples.
        /// </summary>
        private double _xRatio = 1;

        public double XRatio
        {
            get => _xRatio;
            set
            {
                _xRatio = value;
                RaisePropertyChanged("XRatio");
            }
        }

        private double _yRatio = 1;

        public double YRatio
        {
            get => _yRatio;
            set
            {
                _yRatio = value;
                RaisePropertyChanged("YRatio");
            }
        }


        /// <summary>
        /// Each read of this property builds a new command object.
        /// </summary>
        public ICommand StartCommand => new RelayCommand(Start);

        public ICommand CompareCommand => new RelayCommand(Compare);

        /// <summary>
        /// True only while UpdateSource inserts a file name into both source lists.
        /// </summary>
        private bool _updating = false;

        /// <summary>
        /// Loaded data sets, aligned with the source lists: index 0 is the oscilloscope data and
        /// later entries come from files in load order.
        /// </summary>
        private List<SampConfigAndData> samps = new List<SampConfigAndData>();

        /// <summary>
        /// Set by Compare and cleared by Start; a change of mode asks the user before the main
        /// chart is cleared.
        /// </summary>
        private bool _isCompare = false;

        private FittingChart _chart, _xChart, _yChart;

        /// <summary>
        /// Must run before any index setter fires, because InitChart uses the three charts stored
        /// here.
        /// </summary>
        internal void InitData(FittingChart chart, FittingChart xchart, FittingChart ychart)
        {
            _chart = chart;
            _xChart = xchart;
            _yChart = ychart;

            _chart.Clear(false);
            _chart.InitChart(true);
            _xChart.Clear(false);
            _xChart.InitChart(true);
            _yChart.Clear(false);
            _yChart.InitChart(true);
            _chart.SetXLabel("Point");
            _xChart.SetXLabel("X");
            _yChart.SetXLabel("Y");


            XSources.Clear();
            YSources.Clear();
            XSources.Add(Servo.Resources.Properties.Resources.SampleDataTip);
            XSources.Add(Servo.Resources.Properties.Resources.NewFileTip);
            YSources.Add(Servo.Resources.Properties.Resources.SampleDataTip);
            YSources.Add(Servo.Resources.Properties.Resources.NewFileTip);
            RefreshSources();
            // When the index is already 0 the setter returns at once, so UpdateSource is not
            // called here.
            XSourceIndex = 0;
            YSourceIndex = 0;

            // samps is rebuilt so that its index 0 holds the data behind the first source entry.
            var show = ConOscSingleViewModel.Instance.GetShowLines();
            samps.Clear();
            samps.Add(show);
            RefreshSP(0, true);
            RefreshSP(0, false);
           
        }

        /// <summary>
        /// Fills the X or Y line list from one data set's channel config, records that set's sample
        /// count for the axis and trims LengthPoint to match.
        /// </summary>
        private void RefreshSP(int index, bool isX)
        {
            if (index < 0 || index >= samps.Count)
                return;

            var channelConfig = samps[index]?.ChannelConfig;

            if (channelConfig == null)
                return;

            var list = isX ? XLines : YLines;

            list.Clear();
            var lines = ConvertChannelName(channelConfig);
            foreach (var line in lines)
            {
                list.Add(line);
            }

            if(samps[index].SampData.Count > 0)
            {
                // The first channel's sample count is taken as this axis's length.
                if (isX)
                    _xLen = samps[index].SampData[0].Count;
                else
                    _yLen = samps[index].SampData[0].Count;

                // Trace from InitData with N samples: the X call gives _xLen N, _yLen 0, so
                // LengthPoint becomes 0. The Y call then sees 0 again and sets Min(N, N) = N. Once
                // it is nonzero, later calls can only shrink it.
                if (LengthPoint == 0)
                    LengthPoint = Math.Min(_xLen, _yLen);
                else
                    LengthPoint = Math.Min(Math.Min(_xLen, _yLen), LengthPoint);
            }

            // Resetting the line index also redraws this axis's preview chart.
            if (isX)
                XLineIndex = 0;
            else
                YLineIndex = 0;

            RefreshLines();
        }

        /// <summary>
        /// Flattens the nested channel config and skips zero entries. Each channel is named from
        /// the register list at Serials[1] by matching its hex text. For example, 42 becomes "2A",
        /// which is used as is when no register has that value.
        /// </summary>
        private List<string> ConvertChannelName(List<List<int>> channels)
        {
            var items = RegConfig.Instance.Serials[1].Regs;
            var channel = channels.SelectMany(x => x).ToList();
            var channelStrs = new List<string>();

            channel.ForEach(x =>
            {
                if (x == 0)
                    return;

                var reg = items.FirstOrDefault(z => z.Value == x.ToString("X"));
                if (reg != null)
                    channelStrs.Add(LineConfigViewModel.GetLineName(reg.Name));
                else
                    channelStrs.Add(x.ToString("X"));
            });

            return channelStrs;
        }

        /// <summary>
        /// Returns false only for an out-of-range index or a cancelled or failed file load; any
        /// other index reloads the line list from samps.
        /// </summary>
        private bool UpdateSource(bool isX, int index)
        {
            var list = isX ? XSources : YSources;
            if (index < 0 || index > list.Count - 1)
                return false;

            // The last entry is the new-file prompt, so choosing it opens a file dialog instead of
            // using existing data.
            if (index == list.Count - 1)
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "SVM|*.svm";
                bool res = openFileDialog.ShowDialog() == true;
                if (!res)
                    return false;

                var filePath = openFileDialog.FileName.SafePath();
                var data = XmlHelper.LoadXml<SampConfigAndData>(filePath);
                if (data == null)
                    return false;

                // When CheckData returns true, the file is rejected and a localized message is
                // shown.
                if (data.CheckData())
                {
                    MessageBox.Show(LanguageManager.Instance.GetResoucesString("该图表数据格式不正确，请重新选择文件！"));
                    return false;
                }

                // Example: sources [Sample, New] and samps [show]; loading a.svm gives samps
                // [show, a] and sources [Sample, a.svm, New] in both lists.
                samps.Add(data);
                var name = new FileInfo(filePath).Name;
                // The flag makes both index setters ignore writes while the bound lists change, so
                // a selector moving its index during the insert cannot re-enter UpdateSource.
                _updating = true;
                XSources.Insert(XSources.Count - 1, name);
                YSources.Insert(YSources.Count - 1, name);
                _updating = false;
                RefreshSources();
            }

            // After an insert, index now names the new file, because the file went in at the
            // prompt's old position.
            RefreshSP(index, isX);

            return true;
        }

        /// <summary>
        /// Draws one channel of the selected source on that axis's preview chart.
        /// </summary>
        private void InitChart(bool isX)
        {
            int lineIndex = isX ? XLineIndex : YLineIndex;
            var chart = isX ? _xChart : _yChart;
            var data = isX ? samps[XSourceIndex] : samps[YSourceIndex];

            var name = isX ? XLines[XLineIndex] : YLines[YLineIndex];

            chart.Clear(false);
            chart.ViewModel.Clear();
            var list = data.SampData[lineIndex];

            // Each redraw starts from a cleared chart, so the preview holds only this white line,
            // plotted over sample number.
            int index = chart.NewLine(name, Color.White, 1f, xUnit: 1);
            List<ScottPlot.Coordinate> coordinates = new List<ScottPlot.Coordinate>();

            for (int i = 0; i < list.Count; i++)
            {
                coordinates.Add(new ScottPlot.Coordinate(i, list[i]));
            }
            // The X range runs from 0 to Count + 1 sample positions.
            chart.SetXLimits(0, 0, list.Count + 1);
            chart.SetDatas(index, coordinates);

            chart.ResetXAxis();
            chart.AutoSize();
            chart.ViewModel.AddLineLabel(Color.White, name, index);
        }

        private void RefreshSources()
        {
            RaisePropertyChanged("XSources");
            RaisePropertyChanged("YSources");
        }

        private void RefreshLines()
        {
            RaisePropertyChanged("XLines");
            RaisePropertyChanged("YLines");
        }

        /// <summary>
        /// Plots X samples against Y samples as a new curve on the main chart, keeping earlier
        /// curves unless leaving compare mode.
        /// </summary>
        private void Start()
        {
            if (_isCompare)
            {
                if (_chart?.Lines?.Count > 0)
                {
                    var cache = MessageBox.Show(Servo.Resources.Properties.Resources.ClearDataTip, Servo.Resources.Properties.Resources.WarnTip, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                    // Anything but OK leaves the compare plot in place and draws nothing.
                    if (cache != true)
                        return;
                    _chart.Clear(false);
                    _chart.ViewModel.Clear();
                }
            }
            // The mode switches even if a check below fails.
            _isCompare = false;
            // The line index is checked against the selected source's SampData, not against the
            // name list.
            if (XSourceIndex < 0 || XSourceIndex > samps.Count - 1 || samps[XSourceIndex] == null || XLineIndex < 0 || XLineIndex > samps[XSourceIndex].SampData.Count - 1 || samps[XSourceIndex].SampData[XLineIndex] == null)
            {
                MessageBox.Show(Servo.Resources.Properties.Resources.IllegalData + " : X");
                return;
            }

            if (YSourceIndex < 0 || YSourceIndex > samps.Count - 1 || samps[YSourceIndex] == null || YLineIndex < 0 || YLineIndex > samps[YSourceIndex].SampData.Count - 1 || samps[YSourceIndex].SampData[YLineIndex] == null)
            {
                MessageBox.Show(Servo.Resources.Properties.Resources.IllegalData + " : Y");
                return;
            }

            var xData = samps[XSourceIndex].SampData[XLineIndex];
            var yData = samps[YSourceIndex].SampData[YLineIndex];
            // A zero length is rejected because Min and Max below need at least one point. For
            // example, XStart 10 with LengthPoint 5 needs at least 15 X samples.
            if (LengthPoint <= 0 || XStart + LengthPoint > xData.Count || YStart + LengthPoint > yData.Count)
            {
                MessageBox.Show(string.Format(Servo.Resources.Properties.Resources.XYDataOutRangeTip, xData.Count, yData.Count));
                return;
            }
            // Names are numbered from the chart's current line count, so repeated Starts give
            // distinct names.
            var name = $"{Servo.Resources.Properties.Resources.Compare}{_chart.Lines.Count + 1}";

            int index = _chart.NewLine(name, xUnit: 1);
            List<ScottPlot.Coordinate> coordinates = new List<ScottPlot.Coordinate>();
            for (int i = 0; i < LengthPoint; i++)
            {
                // Each point pairs X and Y samples at the same offset from their starts. For
                // example, XStart 10, YStart 0 and XRatio 2 make point 0 equal to (2 × x[10], y[0]
                // × YRatio).
                coordinates.Add(new ScottPlot.Coordinate(xData[XStart + i] * XRatio, yData[YStart + i] * YRatio));
            }

            // The range spans the smallest to the largest scaled X value, since X here is data
            // rather than sample number.
            _chart.SetXLimits(0, coordinates.Min(x => x.X), coordinates.Max(x => x.X));

            _chart.SetDatas(index, coordinates);
            _chart.ResetXAxis();
            _chart.AutoSize();
            // Curve colour comes from DefaultColor, which may differ from the fixed colours used
            // in Compare.
            _chart.ViewModel.AddLineLabel(DefaultColor.CurrentColor(), name, index);
        }

        /// <summary>
        /// Clears the main chart and draws both channels over sample number: X in yellow and Y in
        /// white.
        /// </summary>
        private void Compare()
        {
            if (!_isCompare)
            {
                if (_chart?.Lines?.Count > 0)
                {
                    var cache = MessageBox.Show(Servo.Resources.Properties.Resources.ClearDataTip, Servo.Resources.Properties.Resources.WarnTip, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                    if (cache != true)
                        return;
                }
            }
            // The chart is cleared on every call, after the prompt when coming from plot mode.
            _isCompare = true;
            _chart.Clear(false);
            _chart.ViewModel.Clear();
            if (XSourceIndex < 0 || XSourceIndex > samps.Count - 1 || samps[XSourceIndex] == null || XLineIndex < 0 || XLineIndex > samps[XSourceIndex].SampData.Count - 1 || samps[XSourceIndex].SampData[XLineIndex] == null)
            {
                MessageBox.Show(Servo.Resources.Properties.Resources.IllegalData + " : X");
                return;
            }

            if (YSourceIndex < 0 || YSourceIndex > samps.Count - 1 || samps[YSourceIndex] == null || YLineIndex < 0 || YLineIndex > samps[YSourceIndex].SampData.Count - 1 || samps[YSourceIndex].SampData[YLineIndex] == null)
            {
                MessageBox.Show(Servo.Resources.Properties.Resources.IllegalData + " : Y");
                return;
            }

            var xData = samps[XSourceIndex].SampData[XLineIndex];
            var yData = samps[YSourceIndex].SampData[YLineIndex];
            // Unlike Start, a LengthPoint of 0 passes here and draws two empty lines.
            if(XStart + LengthPoint > xData.Count || YStart + LengthPoint > yData.Count)
            {
                MessageBox.Show(string.Format(Servo.Resources.Properties.Resources.XYDataOutRangeTip, xData.Count, yData.Count));
                return;
            }
            int xIndex = _chart.NewLine(XLines[XLineIndex], Color.Yellow, 1f, xUnit: 1);
            int yIndex = _chart.NewLine(YLines[YLineIndex], Color.White, 1f, xUnit: 1);
            List<ScottPlot.Coordinate> xCoordinates = new List<ScottPlot.Coordinate>(), yCoordinates = new List<ScottPlot.Coordinate> (); 
            for (int i = 0; i < LengthPoint; i++)
            {
                // Both curves use offset i as X, so they line up by position even when XStart and
                // YStart differ.
                xCoordinates.Add(new ScottPlot.Coordinate(i, xData[XStart + i] * XRatio));
                yCoordinates.Add(new ScottPlot.Coordinate(i, yData[YStart + i] * YRatio));    
            }

            _chart.SetXLimits(0, 0, LengthPoint + 1);
            _chart.SetDatas(xIndex, xCoordinates);
            _chart.SetDatas(yIndex, yCoordinates);

            _chart.ResetXAxis();
            _chart.AutoSize();
            _chart.ViewModel.AddLineLabel(Color.Yellow, XLines[XLineIndex], xIndex);
            _chart.ViewModel.AddLineLabel(Color.White, YLines[YLineIndex], yIndex);
        }

        /// <summary>
        /// Sample counts of the most recently loaded X and Y data sets, kept by RefreshSP to bound
        /// LengthPoint.
        /// </summary>
        private int _xLen = 0, _yLen = 0;
    }
}
