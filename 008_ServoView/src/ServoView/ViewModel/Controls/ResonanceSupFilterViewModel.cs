/*
 * Drives five resonance suppression filter panels, each bound to one switch, frequency, bandwidth
 * and depth parameter taken at the same index from four parallel lists. InitForm reads all twenty
 * parameters, builds the panels and starts a 500 ms dispatcher timer. Each tick enables the panels
 * only while the project is running with its parameters loaded. After any period of being
 * disabled, the next enabled tick rereads all values once and passes them to every panel. Panels
 * can switch the timer off and on through their TimerAction callback.
 */
using Servo.BaseTool.Events;
using Servo.BaseTool.Tools;
using Servo.Project;
using Servo.Project.Utility;
using Servo.ViewModel;
using ServoView.View.ParamConfig;
using ServoView.ViewModel.HarmoniousConfig;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Servo.BaseTool;
using System.Windows.Threading;

namespace ServoView.ViewModel.Controls
{
    public class ResonanceSupFilterViewModel : BaseViewModel
    {
        public static ResonanceSupFilterViewModel Instance = new ResonanceSupFilterViewModel();

        /// <summary>
        /// Set while the panels are disabled, so the first tick after they become usable again
        /// reloads the values.
        /// </summary>
        bool _initReadDataFlag = false;
        private DispatcherTimer _timer = new DispatcherTimer();
        /// <summary>
        /// The four lists are read by index 0 to 4 in InitForm, so each needs at least five entries
        /// in matching filter order.
        /// </summary>
        internal readonly List<string> _resonanceFilter = new() { "P2-69.0", "P2-69.1", "P2-69.3", "P2-70.0", "P2-70.1" };
        internal readonly List<string> _resonanceFilterFre = new() { "P2-71", "P2-74", "P2-77", "P2-80", "P2-83" };
        internal readonly List<string> _resonanceBandwidth = new() { "P2-72", "P2-75", "P2-78", "P2-81", "P2-84" };
        internal readonly List<string> _resonanceDepth = new() { "P2-73", "P2-76", "P2-79", "P2-82", "P2-85" };



        /// <summary>
        /// Working list used by the timer; ListRes exposes the same panel objects to the view.
        /// </summary>
        private List<ResonanceSuppressionFilterModel> _listRes = new List<ResonanceSuppressionFilterModel>();

        public ObservableCollection<ResonanceSuppressionFilterModel> ListRes = new ObservableCollection<ResonanceSuppressionFilterModel>();
        public ResonanceSupFilterViewModel()
        {
            // The timer is only configured here; it starts in InitForm.
            _timer.Interval = TimeSpan.FromMilliseconds(500);
            _timer.Tick += _timer_Tick;
        }

        private void _timer_Tick(object? sender, EventArgs e)
        {
            var isEnable = ProjectManager.Instance.CurrentProject?.IsRunning == true
                    && ProjectManager.Instance.CurrentProject.ParamsLoaded;
            _listRes.ForEach(x =>
            {
                x.SetEnable(isEnable);
            });

            // While disabled, the flag is kept set so stale values are replaced on the next usable
            // tick.
            if (!isEnable)
            {
                _initReadDataFlag = true;
                return;
            }

            if (_initReadDataFlag)
            {
                _initReadDataFlag = false;
                var servoParas = GetAllParams();

                _listRes.ForEach(x =>
                {
                    x.InitReadData(servoParas);
                });
            }
        }

        public void InitForm()
        {
            var servoParas = GetAllParams();

            _listRes.Clear();

            var filterName = $"{LanguageManager.Instance.GetResoucesString("共振抑制滤波器")}";
            // Creates exactly five panels, titled with the localized name and numbers 1 to 5.
            for (int i = 0; i < 5; i++)
            {
                var res = new ResonanceSuppressionFilterModel();
                res.InitForm(
                        0x00
                        , _resonanceFilter[i]
                        , _resonanceFilterFre[i]
                        , _resonanceBandwidth[i]
                        , _resonanceDepth[i]
                        , $"{filterName}{i + 1}"
                        , servoParas);
                // Lets a panel pause the polling timer, for example during its own operations, and
                // resume it later.
                res.TimerAction = SetTimer;
                _listRes.Add(res);
            }

            ListRes.Clear();
            _listRes.ForEach(x =>
            {
                ListRes.Add(x);
            });

            RaisePropertyChanged(nameof(ListRes));

            // The values were just read above, so the first enabled tick does not read them again.
            _initReadDataFlag = false;

            _timer.Start();
        }

        /// <summary>
        /// Collects the twenty parameter numbers in the order switch, frequency, bandwidth, depth.
        /// Without a project, the unread entries are returned as they are.
        /// </summary>
        internal List<ServoParaVal> GetAllParams()
        {
            var servoParas = new List<ServoParaVal>();
            _resonanceFilter.ForEach(p =>
            {
                servoParas.Add(new ServoParaVal(p));
            });

            _resonanceFilterFre.ForEach(p =>
            {
                servoParas.Add(new ServoParaVal(p));
            });

            _resonanceBandwidth.ForEach(p =>
            {
                servoParas.Add(new ServoParaVal(p));
            });

            _resonanceDepth.ForEach(p =>
            {
                servoParas.Add(new ServoParaVal(p));
            });

            if (ProjectManager.Instance.CurrentProject != null)
            {
                servoParas = ProjectManager.Instance.CurrentProject.ReadParams(servoParas);
            }

            return servoParas;
        }

        /// <summary>
        /// Setting IsEnabled starts or stops the timer; the null check covers a call made before
        /// the timer exists.
        /// </summary>
        private void SetTimer(bool isEnable)
        {
            if (_timer == null)
            {
                return;
            }
            this._timer.IsEnabled = isEnable;
        }
    }
}
