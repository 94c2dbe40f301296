/*
 * A window hosting a motor selection tool whose state sits in the static MotorProject.CurProject.
 * The constructor loads part and motor data from XML. It creates a project holding the first part
 * entry and then builds the UI. The window's view model receives the models owned by the child
 * controls mm, ms and mSel. A tab change copies the motion rows into the project, validates them
 * and pushes part and search data onward. Closing the window calls SaveForClose.
 */
using Servo.BaseTool;
using Servo.ViewModel.MotorSelection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ServoView.View.MotorSelection
{
    /// <summary>
    /// MotorMain.xaml 的交互逻辑
    /// </summary>
    public partial class MotorMain : Window
    {
        /// <summary>
        /// Assigned once in the constructor and used by both the tab and the closing handlers.
        /// </summary>
        private MotorMainViewModel _model;

        public MotorMain()
        {
            // The static data and the project are set up before InitializeComponent, so they
            // already exist when the child controls are constructed.
            global::MotorSelection.DataInteraction.PartInfo.ReadInfoFormXml();
            global::MotorSelection.MotorInformation.Init();
            global::MotorSelection.MotorInformation.MotorInfos.ReadFromXml(global::MotorSelection.Definition.Enum.MotorSelectionToolType.Standard);
            global::MotorSelection.DataInteraction.InitPartsInfoList();
            global::MotorSelection.MotorProject.CurProject = new global::MotorSelection.Definition.Class.Project()
            {
                // A new project starts with only the first entry of PartsInfoList; an empty list
                // throws here.
                PartInfos = new List<global::MotorSelection.Definition.Class.PartInfo>() { global::MotorSelection.DataInteraction.PartsInfoList[0] },
                MotorSearchInfo = new global::MotorSelection.Definition.Class.MotorSearch(),
            };
            global::MotorSelection.MotorProject.CurProject.InitLevelSet();
            InitializeComponent();
            this.Title = LanguageManager.Instance.GetResoucesString("电机选型工具");
            // The change flag is cleared after all setup, so the project starts out unchanged.
            global::MotorSelection.MotorProject.IsChange = false;

            _model = new MotorMainViewModel();
            DataContext = _model;
            // These are the same model objects the child controls own, not copies, so edits in a
            // child control show up in the window's view model.
            _model.Motion = this.mm.Model;
            _model.MSelection = this.ms.Model;
            _model.MSelect = this.mSel.Model;

            InitText();
            LanguageManager.Instance.LanguageChanged += Instance_LanguageChanged;
            // The handlers are attached only after _model and its child models are assigned,
            // because both handlers use them.
            this.tab.SelectionChanged += TabControl_SelectionChanged;
            this.Closing += MotorMain_Closing;
        }

        private void MotorMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // e.Cancel is never set, so the window always closes after saving.
            this._model.SaveForClose();
        }

        private void Instance_LanguageChanged(object sender, EventArgs e)
        {
            InitText();
        }

        private void InitText()
        {
            this.Title = LanguageManager.Instance.GetResoucesString("电机选型工具");
            this.btn1.Content = Servo.Resources.Properties.Resources.New;
            this.btn2.Content = Servo.Resources.Properties.Resources.Open;
            this.btn3.Content = Servo.Resources.Properties.Resources.Save;
            this.ti1.Header = LanguageManager.Instance.GetResoucesString("部位选择");
            this.ti2.Header = LanguageManager.Instance.GetResoucesString("运动模型");
            this.ti3.Header = LanguageManager.Instance.GetResoucesString("电机选择");
        }

        /// <summary>
        /// Any tab other than the motion tab stays locked until the motion configuration passes its
        /// check. The motion rows are copied into the project first, so the check sees the current
        /// edits; on a failed check the selection is forced back to index 1 and the rest is not
        /// copied.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from lists, grids and combo boxes inside the tab pages.
            // Only events whose original source is a TabControl go further.
            TabControl tbControl = (e?.OriginalSource as TabControl);
            if (tbControl == null)
                return;
            global::MotorSelection.MotorProject.CurProject.MotionInfos = this.mm.Model.MotionInfos.ToList();
            global::MotorSelection.MotorProject.CurProject.IsSpeedModel = this.mm.Model.IsSpeedModel;
            // Example: selecting index 2 with an invalid motion config forces index 1. That raises
            // SelectionChanged again, and on that pass index 1 skips the check, so the copy and
            // refresh below run then.
            if (tbControl.SelectedIndex != 1 && !global::MotorSelection.MotorProject.CurProject.CheckMotionConfig())
            {
                e.Handled = true;
                tbControl.SelectedIndex = 1;
                return;
            }
            // Runs only after the check passes. Part infos are pushed, the search criteria are
            // read from mSel into the project, and the motion model is refreshed.
            _model.MSelection.SetPartInfos();
            global::MotorSelection.MotorProject.CurProject.MotorSearchInfo = this.mSel.Model.GetSearch();
            this.mm.Model.RefreshByInstitutional();
        }
    }
}
