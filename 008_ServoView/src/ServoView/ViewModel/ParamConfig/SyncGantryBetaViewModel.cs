/*
 * Shows and writes a fixed set of gantry sync parameters of the current project. InitData resolves
 * the serial numbers in _gantryItems to RealParaItem objects on the UI dispatcher and replaces the
 * contents of GantryParams. Init loads the list once and subscribes InitData to
 * ServoEvents.ParamsLoaded so the list reloads whenever parameters are loaded; Dispose removes
 * that handler. WriteParams sends each item to the drive and reports the serial numbers that
 * failed.
 */
using CommunityToolkit.Mvvm.Input;
using CustomView;
using Servo.BaseTool;
using Servo.Project.Utility;
using Servo.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ServoView.ViewModel.ParamConfig
{
    public class SyncGantryBetaViewModel : BaseViewModel
    {
        /// <summary>
        /// The order here sets the display order, and each entry is looked up by its serial number.
        /// </summary>
        private List<string> _gantryItems = new List<string>() { "P9-50.0", "P9-50.1", "P9-51.0", "P9-51.1", "P9-51.2", "P9-52", "P9-54", "P9-55", "P9-56", "P9-57", "P9-59～P9-60" };

        public ObservableCollection<RealParaItem> GantryParams { get; set; } = new ObservableCollection<RealParaItem>();

        #region Command

        public ICommand WriteCommand
        {
            get
            {
                return new RelayCommand(WriteParams);
            }
        }

        #endregion

        public void Init()
        {
            InitData(null, null);

            ServoEvents.ParamsLoaded += InitData;
        }

        public void InitDatas()
        {
            InitData(null, null);
        }

        private void InitData(object s, EventArgs e)
        {
            // Invoke runs the reload on the dispatcher's thread, whichever thread raised the
            // event.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Without a project, the current list is left as it is.
                if (ProjectManager.Instance.CurrentProject != null)
                {
                    GantryParams.Clear();
                    foreach (string item in _gantryItems)
                    {
                        var param = ProjectManager.Instance.CurrentProject.LoadParamBySerialNumber(item);
                        GantryParams.Add(param);
                    }

                    RaisePropertyChanged("GantryParams");
                }
            });

        }

        private void WriteParams()
        {
            // Offline, or with an empty list, nothing is written and no message is shown.
            if (GantryParams?.Count == 0 || !(ProjectManager.Instance.CurrentProject?.IsRunning ?? false))
            {
                return;
            }

            List<string> failedParams = new List<string>();
            foreach (var item in GantryParams)
            {
                // A failure does not stop the loop, so every item is attempted.
                var result = ProjectManager.Instance.CurrentProject.WriteSingleWithErrCode(item, true);

                if (result != Servo.BaseTool.Enum.ErrorCode.Success)
                {
                    failedParams.Add(item.SerialNumber);
                }
            }

            if (failedParams.Count > 0)
            {
                // Failed serial numbers are joined with commas into a single message.
                Message.Show(string.Join(",", failedParams).TrimEnd(',') + " write failed");
            }
            else
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("参数写入成功！"));
            }
        }

        public void Dispose()
        {
            ServoEvents.ParamsLoaded -= InitData;
        }

    }
}
