/*
 * Presents a fixed set of servo parameter codes as an editable list and sends parameter edits to
 * the drive while the project is running. One shared instance holds the code list, which the
 * private constructor builds. InitData resolves those codes through the current project into
 * Parameters. Search either replaces that collection with the project's search results or restores
 * the fixed list. InitEvents hooks UpdateParams to the parameter-modified event, and DisposeEvents
 * or DisposeData removes that hook.
 */
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.Project.Utility;
using Servo.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ServoView.ViewModel.HarmoniousConfig
{
    public class ExpertModeViewModel : BaseViewModel
    {
        /// <summary>
        /// The constructor is private, so every caller uses this same object and its code list.
        /// </summary>
        public static ExpertModeViewModel Instance = new();

        public ObservableCollection<RealParaItem> Parameters { get; set; } = new();

        /// <summary>
        /// Parameter codes in display order; the constructor fills it with 38 codes, and the shown
        /// code only reads it after that.
        /// </summary>
        private List<string> _paras = new();

        private ExpertModeViewModel()
        {
            _paras.Add("P0-04");
            _paras.Add("P0-07");
            _paras.Add("P0-63");
            _paras.Add("P0-76");

            // 增益参数
            for (int i = 0; i <= 3; i++)
            {
                // Single-digit indices get a literal zero, giving P1-00 to P1-03 in the same
                // two-digit form as the other codes.
                _paras.Add($"P1-0{i}");
            }

            for (int i = 10; i <= 21; i++)
            {
                // P1-13 is left out, so this loop adds 11 codes: P1-10 to P1-12 and P1-14 to
                // P1-21.
                if (i == 13) continue;
                _paras.Add($"P1-{i}");
            }

            _paras.Add("P1-26");
            _paras.Add("P1-27");
            _paras.Add("P1-31");

            for (int i = 53; i <= 56; i++)
            {
                _paras.Add($"P1-{i}");
            }

            _paras.Add("P2-04");
            for (int i = 29; i <= 31; i++)
            {
                _paras.Add($"P2-{i}");
            }

            _paras.Add("P2-35");
            _paras.Add("P3-05");
            _paras.Add("P3-09");
            _paras.Add("P3-10");
            _paras.Add("P3-11");
            _paras.Add("P6-00");
            _paras.Add("P6-01");
            _paras.Add("P6-02");
        }

        public void InitData()
        {
            // With no current project, pams is null and the list below is only cleared.
            var pams = ProjectManager.Instance.CurrentProject?.GetParamsByName(_paras, true);

            Parameters.Clear();

            if (pams?.Count > 0)
            {
                pams.ForEach(x => Parameters.Add(x));
            }

            RaisePropertyChanged("Parameters");
        }

        public void DisposeData()
        {
            ServoEvents.ParamsModified -= UpdateParams;
        }

        public void InitEvents()
        {
            ServoEvents.ParamsModified += UpdateParams;
        }

        public void DisposeEvents()
        {
            ServoEvents.ParamsModified -= UpdateParams;
        }

        public void Search(string txt)
        {
            // Null or empty text restores the fixed code list instead of searching.
            if (string.IsNullOrEmpty(txt))
            {
                InitData();
            }
            else
            {
                var pams = ProjectManager.Instance.CurrentProject?.SearchParams(txt);

                Parameters.Clear();
                if (pams != null && pams.Count > 0)
                {
                    pams.ForEach(p => Parameters.Add(p));
                }
            }

            RaisePropertyChanged("Parameters");
        }

        private void UpdateParams(object sender, ListEventArgs e)
        {
            // Returns early when there are no modified names to send.
            if (e == null || e.Values?.Count <= 0) return;

            // Writes happen only while the project reports running; edits made at other times are
            // not sent from here.
            if (ProjectManager.Instance.CurrentProject?.IsRunning == true)
            {
                var list = ProjectManager.Instance.CurrentProject.GetParamsByName(e.Values, false);
                // Only codes the project resolves are written, and an empty result skips the write
                // call.
                if (list.Count > 0) ProjectManager.Instance.CurrentProject.WriteParams(list);
            }
        }
    }
}
