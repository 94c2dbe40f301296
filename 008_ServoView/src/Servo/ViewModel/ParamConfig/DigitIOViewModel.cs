/*
 * Keeps two bindable lists of the drive's digital input and output parameters and writes edited
 * ones back to the current project. InitData rebuilds both lists; it runs on Init and, on the UI
 * thread, whenever parameters load or the language changes, and InitFlag picks a short or a full
 * set of names. Edits are written only between InitParams and DisposeParams or DisposeData, while
 * UpdateParams is subscribed to ParamsModified, and each edited name is looked up in both lists.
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
    /// 数字输入输出视图逻辑层
    /// </summary>
    public class DigitIOViewModel : BaseViewModel
    {
        /// <summary>
        /// 输入参数
        /// </summary>
        public ObservableCollection<RealParaItem> ParametersIn { get; set; } = new ObservableCollection<RealParaItem>();

        /// <summary>
        /// 输出参数
        /// </summary>
        public ObservableCollection<RealParaItem> ParametersOut { get; set; } = new ObservableCollection<RealParaItem>();

        /// <summary>
        /// 初始化
        /// </summary>
        public DigitIOViewModel()
        {
            // Rebuilding goes through Dispatcher.Invoke, so the bound collections change only on
            // the UI thread and the raising thread waits until it is done; with no current
            // Application the event rebuilds nothing.
            ServoEvents.ParamsLoaded += (s, e) =>
            {
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    InitData();
                });
            };
            LanguageManager.Instance.LanguageChanged += (s, e) =>
            {
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    InitData();
                });
            };
        }

        /// <summary>
        /// Handles ParamsModified: e.Values holds the serial numbers of changed parameters, and
        /// only the items of this view whose SerialNumber is among them are written, with inputs
        /// and outputs in separate WriteParams calls. For example, a list naming just one output's
        /// serial number gives one WriteParams call and no input call; an empty list returns at
        /// once.
        /// </summary>
        private void UpdateParams(object sender, ListEventArgs e)
        {
            if (e?.Values?.Count <= 0)
            {
                return;
            }
            var pars = ParametersIn.Where(x => e.Values.Contains(x.SerialNumber)).ToList();
            if (pars.Count > 0)
            {
                ProjectManager.Instance.CurrentProject!.WriteParams(pars);
            }

            var list = ParametersOut.Where(x => e.Values.Contains(x.SerialNumber)).ToList();
            if (list.Count > 0)
            {
                ProjectManager.Instance.CurrentProject!.WriteParams(list);
            }
        }

        /// <summary>
        /// 注册参数修改事件
        /// </summary>
        public void InitParams()
        {
            // Adding the handler twice makes each edit write twice, and one -= removes only one
            // copy, so calls should stay paired with DisposeParams or DisposeData.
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
        /// 初始化
        /// </summary>
        public void Init()
        {
            InitData();
        }

        /// <summary>
        /// When true, InitData loads five chosen inputs and five chosen outputs; when false, it
        /// loads inputs P5-20 to P5-36 (17 names) and outputs P5-37 to P5-54 (18 names).
        /// </summary>
        public bool InitFlag;

        private void InitData()
        {
            // Without a project the lists keep whatever they held before.
            if (ProjectManager.Instance.CurrentProject == null)
            {
                return;
            }
            var addresses = new List<string>();
            List<RealParaItem>? paramsIn = null;
            List<RealParaItem>? paramsOut = null;
            if (InitFlag)
            {
                //驱动器输入
                addresses.Add("P5-20.0～1");
                addresses.Add("P5-22.0～1");
                addresses.Add("P5-23.0～1");
                addresses.Add("P5-24.0～1");
                addresses.Add("P5-34.0～1");
                paramsIn = ProjectManager.Instance.CurrentProject?.GetParamsByName(addresses, false);

                //驱动器输出
                addresses.Clear();
                addresses.Add("P5-38");
                addresses.Add("P5-41");
                addresses.Add("P5-44");
                addresses.Add("P5-45");
                addresses.Add("P5-54");
                paramsOut = ProjectManager.Instance.CurrentProject?.GetParamsByName(addresses, false);
            }
            else
            {
                //驱动器输入
                for (int i = 20; i < 37; i++)
                {
                    addresses.Add($"P5-{i}.0～1");
                }
                paramsIn = ProjectManager.Instance.CurrentProject?.GetParamsByName(addresses, false);

                //驱动器输出
                addresses.Clear();
                for (int i = 37; i < 55; i++)
                {
                    addresses.Add($"P5-{i}");
                }
                paramsOut = ProjectManager.Instance.CurrentProject?.GetParamsByName(addresses, false);
            }

            // Both lists are emptied first, so a null lookup result leaves that list empty rather
            // than stale.
            ParametersIn.Clear();
            ParametersOut.Clear();
            paramsIn?.ForEach((x) =>
            {
                ParametersIn.Add(x);
            });
            paramsOut?.ForEach((x) =>
            {
                ParametersOut.Add(x);
            });

            RaisePropertyChanged(nameof(ParametersIn));
            RaisePropertyChanged(nameof(ParametersOut));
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
