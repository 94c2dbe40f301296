/*
 * Window that asks which logged curve to analyse. It adds one radio button per DataLogger, tagged
 * with its list index. Checking a button runs an FFT on that logger's Y values at the given
 * frequency, closes this window and opens a CurveFFTShowForm with the result.
 */
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using ScottPlot.Plottable;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ServoView.View.OscillogramConfig
{
    /// <summary>
    /// SelectivityCurveForm.xaml 的交互逻辑
    /// </summary>
    public partial class SelectivityCurveForm : Window
    {
        public SelectivityCurveForm(List<DataLogger> fftCurve,double freq)
        {
            InitializeComponent();
            _freq = freq;
            _fft = fftCurve;
            int index = 0;
            foreach (DataLogger item in fftCurve)
            {
                RadioButton r = new RadioButton();
                // The tag is the position in fftCurve, which R_Checked uses to find the logger
                // again; an empty list yields no buttons.
                r.Tag = index++;
                r.Content = item.Label;
                r.Checked += R_Checked;
                panel.Children.Add(r);
            }
            this.Title = LanguageManager.Instance.GetResoucesString("选择曲线");
        }

        private void R_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton? r = sender as RadioButton;
            if (r != null && r.Tag is int index)
            {
                if (index >= 0 && index < _fft.Count)
                {
                    DataLogger log = _fft[index];
                    var curve = FFT.AmplitudeFrequencyGraphProcessing(log.Data.Select(x => x.Y).ToArray(), _freq);
                    // The chooser closes before the result dialog opens, so the two windows are
                    // never shown together.
                    this.Close();
                    new CurveFFTShowForm(log.Label, curve).ShowDialogWithOwner();
                }
            }
        }

        double _freq;
        List<DataLogger> _fft;
    }
}
