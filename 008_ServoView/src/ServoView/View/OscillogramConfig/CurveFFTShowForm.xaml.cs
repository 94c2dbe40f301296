/*
 * Window that plots FFT results. Its title is the localized caption followed by " FFT". The chart
 * is filled only when fftdata holds exactly two series; with any other count it stays empty.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Servo.BaseTool;

namespace ServoView.View.OscillogramConfig
{
    /// <summary>
    /// CurveFFTShowForm.xaml 的交互逻辑
    /// </summary>
    public partial class CurveFFTShowForm : Window
    {

        public CurveFFTShowForm(string text, List<List<double>> fftdata)

        {
            InitializeComponent();
            this.Title = LanguageManager.Instance.GetResoucesString(text) + " FFT";
            _chart.Clear(false);
            if (fftdata.Count == 2)
            {
                // The first list and the second list are passed as the two data arguments. The
                // chart uses a white line, and its value tip is then switched on.
                _chart.HandlleLogData(fftdata[0], fftdata[1], this.Title, System.Drawing.Color.White, false);
                _chart.SetShowTip(true);
            }
        }

    }
}
