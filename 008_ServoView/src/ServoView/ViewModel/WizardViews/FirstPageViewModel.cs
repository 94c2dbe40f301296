/*
 * Backs the start page, which offers three choices: a new project, opening a project file, or
 * reopening a file from a history list. The history is read from SavedHistory.txt at construction
 * and written again whenever a newly opened path is added. Each successful action closes the
 * screen named FirstPage.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using Servo.BaseTool.Extended;
using Servo.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CustomView;
using Servo.BaseTool;
using ServoView.View.SerialConnConfig;

namespace ServoView.ViewModel.WizardViews
{
    public  class FirstPageViewModel:BaseViewModel
    { 
        public ObservableCollection<string> HistoryRecords { get; set; } = new ObservableCollection<string>();
        /// <summary>
        /// A relative path, so the file lives in the process's current directory.
        /// </summary>
        private string _hisPath = "SavedHistory.txt";
        public System.Windows.Input.ICommand NewPrjCommand
        {
            get
            {
                return new RelayCommand(NewPrj);
            }
        }
        public System.Windows.Input.ICommand OpenPrjCommand
        {
            get
            {
                return new RelayCommand(OpenPrj);
            }
        }
        public System.Windows.Input.ICommand SelectHisCommand
        {
            get
            {
                return new RelayCommand<string>(o=>
                {
                    SelectHistory(o);
                });
            }
        }
        public FirstPageViewModel()
        {
            if (File.Exists(_hisPath))
            {
                foreach (var s in File.ReadAllLines(_hisPath))
                {
                    HistoryRecords.Add(s);
                }
            }
        }
        /// <summary>
        /// Closes the start page only when the connect dialog returns true and the project is
        /// running afterwards. Enable is stopped and the states are checked again before the page
        /// closes.
        /// </summary>
        private void NewPrj()
        {
            if (new MainConnectView().ShowDialogWithOwner() == true)
            {
                if (ProjectManager.Instance.CurrentProject?.IsRunning??false)
                {
                    ProjectManager.Instance.CurrentProject.StopEnable();
                    ProjectManager.Instance.CheckStates();
                    ViewHelper.CenterDoc.CloseScreen("FirstPage");
                }
            }
        }
        private void OpenPrj()
        {
            var v=MainWindowModel.Instance.OpenProject();
            // A path that is already in the history is not written again and does not close the
            // start page.
            if (!string.IsNullOrWhiteSpace(v)&&!this.HistoryRecords.Contains(v))
            {
                HistoryRecords.Add(v);
                // Keeps at most ten entries by dropping the oldest; for example, an eleventh path
                // removes the first line.
                if (HistoryRecords.Count > 10)
                {
                    HistoryRecords.RemoveAt(0);
                }
                File.WriteAllLines(_hisPath,HistoryRecords.ToList(),Encoding.UTF8);
                ViewHelper.CenterDoc.CloseScreen("FirstPage");
            }
        }

        private void SelectHistory(string path)
        {
            if (!string.IsNullOrWhiteSpace(path) && File.Exists(path))
            {
                // SafePath is applied only after the existence check on the raw path.
                path= path.SafePath();
                MainWindowModel.Instance.OpenFile(path);
                ViewHelper.CenterDoc.CloseScreen("FirstPage");
            }
            else
            {
                Message.Show(Servo.BaseTool.LanguageManager.Instance.GetResoucesString("文件错误，请重新选择文件"));
            }
        }
    }
}
