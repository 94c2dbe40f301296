/*
 * Keeps two bindable lists of limit parameters, one of speed-related names and one of
 * current-related names, and writes edited ones back to the current project. Init rebuilds both
 * lists; it runs through InitData on a tab switch and, on the UI thread, whenever parameters load
 * or the language changes. Edits are written only while UpdateParams is subscribed to
 * ParamsModified, between InitParams and DisposeParams or DisposeData.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Tools;
using Servo.Project.Utility;
using Servo.Resources;
using ServoView;

namespace Servo.ViewModel.ParamConfig
{
    /// <summary>
    /// 限制设置视图逻辑层
    /// </summary>
    public class LimitViewModel : BaseViewModel
    {
        /// <summary>
        /// 速度相关参数
        /// </summary>
        public ObservableCollection<RealParaItem> ParametersSpeed { get; set; } = new ObservableCollection<RealParaItem>();

        /// <summary>
        /// 电流相关参数
        /// </summary>
        public ObservableCollection<RealParaItem> ParametersCur { get; set; } = new ObservableCollection<RealParaItem>();

        /// <summary>
        /// 初始化
        /// </summary>
        public LimitViewModel()
        {
            // Init is invoked synchronously on the UI thread, so the bound collections change only
            // there; with no current Application the event does nothing.
            ServoEvents.ParamsLoaded += (s, e) =>
            {
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    Init();
                });
            };
            LanguageManager.Instance.LanguageChanged += (s, e) =>
            {
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    Init();
                });
            };
        }

        /// <summary>
        /// Writes only the items of each list whose SerialNumber is named in e.Values, with one
        /// WriteParams call per list that has matches; an empty list returns at once.
        /// </summary>
        private void UpdateParams(object sender, ListEventArgs e)
        {
            if (e?.Values?.Count <= 0)
            {
                return;
            }
            var listSpeed = ParametersSpeed.Where(x => e.Values.Contains(x.SerialNumber)).ToList();
            if (listSpeed.Count > 0)
            {
                ProjectManager.Instance.CurrentProject!.WriteParams(listSpeed);
            }

            var listCur = ParametersCur.Where(x => e.Values.Contains(x.SerialNumber)).ToList();
            if (listCur.Count > 0)
            {
                ProjectManager.Instance.CurrentProject!.WriteParams(listCur);
            }
        }

        /// <summary>
        /// 注册参数修改事件
        /// </summary>
        public void InitParams()
        {
            ServoEvents.ParamsModified += UpdateParams;
        }

        /// <summary>
        /// 注销参数修改事件
        /// </summary>
        public void DisposeParams()
        {
            ServoEvents.ParamsModified -= UpdateParams;
        }

        /// <summary>
        /// Tab页切换加载数据
        /// </summary>
        public void InitData()
        {
            Init();
        }

        private void Init()
        {
            if (ProjectManager.Instance.CurrentProject == null)
            {
                return;
            }
            var addresses = new List<string>();
            // The speed list takes P3-14 to P3-17 and P3-19 to P3-22, eight names, with P3-18 left
            // out.
            for (int i = 14; i <= 17; i++)
            {
                addresses.Add($"P3-{i}");
            }
            for (int i = 19; i <= 22; i++)
            {
                addresses.Add($"P3-{i}");
            }
            var list = ProjectManager.Instance.CurrentProject?.GetParamsByName(addresses, false);

            // The same list is reused for the current names: P3-28 to P3-31, P3-38, P3-39 and two
            // P5 sub-field ranges, eight names in all.
            addresses.Clear();
            for (int i = 28; i <= 31; i++)
            {
                addresses.Add($"P3-{i}");
            }
            addresses.Add("P3-38");
            addresses.Add("P3-39");
            addresses.Add("P5-25.0～1");
            addresses.Add("P5-26.0～1");
            var list2 = ProjectManager.Instance.CurrentProject?.GetParamsByName(addresses, false);

            // Both lists are cleared before they are refilled, so a repeat call replaces their
            // contents rather than appending to them.
            ParametersSpeed.Clear();
            ParametersCur.Clear();
            list!.ForEach((x) =>
            {
                ParametersSpeed.Add(x);
            });
            list2!.ForEach((x) =>
            {
                ParametersCur.Add(x);
            });

            RaisePropertyChanged(nameof(ParametersSpeed));
            RaisePropertyChanged(nameof(ParametersCur));
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void DisposeData()
        {
            ServoEvents.ParamsModified -= UpdateParams;
        }
    }
}
