/*
 * Runs the project lifecycle of the motor selection screen: new, open, save and the save prompt on
 * close. The three child view models share one MotorProject.CurProject and the
 * MotorProject.IsChange flag. New and Open first offer to save unsaved changes, then replace
 * CurProject and reload the children in the order MSelection, MSelect, Motion, and finally clear
 * the flag. Save works the other way round: it copies the children's current state into
 * CurProject, then writes it as XML.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CustomView;
using MotorSelection;
using MotorSelection.Definition.Class;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using ServoView.View.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Servo.ViewModel.MotorSelection
{
    public class MotorMainViewModel : BaseViewModel
    {
        public MotorSelectionViewModel MSelection { get; set; }
        public MotorSelectViewModel MSelect { get; set; }
        public MotionModelViewModel Motion { get; set; }
        /// <summary>
        /// Each read of a command property returns a new RelayCommand instance.
        /// </summary>
        public ICommand NewCommand
        {
            get
            {
                return new RelayCommand(New);
            }
        }
        public ICommand OpenCommand
        {
            get
            {
                return new RelayCommand(Open);
            }
        }
        public ICommand SaveCommand
        {
            get
            {
                return new RelayCommand(Save);
            }
        }
        private void New()
        {
            // If the user declines, or cancels the save dialog, New still goes ahead and the
            // unsaved changes are lost.
            if (MotorProject.IsChange)
            {
                if (MotorUtility.ShowAskMsg(LanguageManager.Instance.GetResoucesString("当前配置已修改，是否保存？")) == true)
                {
                    Save();
                }
            }
            // Default search settings are fixed here. PartInfos starts with the first entry of
            // DataInteraction.PartsInfoList, so that list must not be empty. The *Item selections
            // are copied from Motion so they carry over into the new project.
            MotorProject.CurProject = new global::MotorSelection.Definition.Class.Project()
            {
                PartInfos = new List<PartInfo>() { DataInteraction.PartsInfoList[0] },
                MotionInfos = new List<MotionInfo>(),
                MotorSearchInfo = new MotorSearch()
                {
                    OilSeal = 1,
                    MotorSerial = 0,
                    InertiaType = 0,
                    Brake = 0,
                    EncoderType = 4,
                    Flange = 0,
                    UseVoltage = 2,
                    CableInterfaceType = 0,
                },
                IsSpeedModel = true,
                IntervalItem = Motion.IntervalItem,
                SpeedRevoItem = Motion.SpeedRevoItem,
                SpeedItem = Motion.SpeedItem,
                LenDistanceItem = Motion.LenDistanceItem,
                AccelerateItem = Motion.AccelerateItem,
                ModerateItem = Motion.ModerateItem,
                AccelerationItem = Motion.AccelerationItem,
            };
            // CurProject is fully set up before the children reload from it.
            MotorProject.CurProject.InitLevelSet();
            MSelection.Init();
            MSelect.RefreshForm();
            Motion.Init();
            MotorProject.IsChange = false;
        }
        private void Open()
        {
            if (MotorProject.IsChange)
            {
                if (MotorUtility.ShowAskMsg(LanguageManager.Instance.GetResoucesString("当前配置已修改，是否保存？")) == true)
                {
                    Save();
                }
            }
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "XML|*.xml";
            // Cancelling the file dialog keeps the current project, even though the save prompt
            // has already been answered.
            if (openFileDialog.ShowDialog() != true)
            {
                return;
            }
            var project = XmlHelper.LoadXml<global::MotorSelection.Definition.Class.Project>(openFileDialog.FileName);
            // A null result means the file could not be loaded as a Project, and the current
            // project stays in place.
            if (project == null)
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("无法识别该文件，请重新选择文件"));
                return;
            }
            MotorProject.CurProject = project;
            MSelection.Init();
            MSelect.RefreshForm();
            Motion.Init();
            MotorProject.IsChange = false;
        }
        private void Save()
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = "XML|*.xml";
            // The suggested file name carries a timestamp down to the second.
            saveFileDialog.FileName = $"MotorConfig_{DateTime.Now:yyyyMMddhhmmss}";
            if (saveFileDialog.ShowDialog() != true) { return; }
            var filePath = saveFileDialog.FileName;
            // The XML is written to a temporary file first, and any existing file at that path is
            // only replaced once the write has finished.
            var tempPath = filePath + ".tmp";
            // Removes a temporary file left at that path by an earlier attempt, so the write
            // starts from an empty file.
            if (System.IO.File.Exists(tempPath)) { System.IO.File.Delete(tempPath); }
            // Collects the latest edits from all three child view models into CurProject before
            // anything is written.
            MSelection.SetPartInfos();
            MotorProject.CurProject.MotionInfos = Motion.MotionInfos.ToList();
            MotorProject.CurProject.IsSpeedModel = Motion.IsSpeedModel;
            MotorProject.CurProject.MotorSearchInfo = MSelect.GetSearch();
            MotorProject.CurProject.LevelSets = MSelect.LevelSets.ToList();
            MotorProject.CurProject.IntervalItem=Motion.IntervalItem;
            MotorProject.CurProject.SpeedRevoItem = Motion.SpeedRevoItem;
            MotorProject.CurProject.SpeedItem =Motion.SpeedItem;
            MotorProject.CurProject.LenDistanceItem = Motion.LenDistanceItem;
            MotorProject.CurProject.AccelerateItem =Motion.AccelerateItem;
            MotorProject.CurProject.ModerateItem = Motion.ModerateItem;
            MotorProject.CurProject.AccelerationItem = Motion.AccelerationItem;
            // A failed write leaves the existing file untouched and the change flag set.
            if (!XmlHelper.WriteXml(MotorProject.CurProject, tempPath)) { return; }
            // File.Replace with a null backup name swaps the new content in without keeping a
            // backup. When no file exists yet, Move is used instead, because Replace requires the
            // target to exist.
            if (System.IO.File.Exists(filePath)) { System.IO.File.Replace(tempPath, filePath, null); }
            else { System.IO.File.Move(tempPath, filePath); }
            // The flag is cleared only after the file is in place, so a cancelled or failed save
            // still triggers the prompt next time.
            MotorProject.IsChange = false;
            MotorUtility.ShowInfoMsg(LanguageManager.Instance.GetResoucesString("文件保存成功。"));
        }
        /// <summary>
        /// Called when closing: it only offers to save and does not reset or reload any view model.
        /// </summary>
        public void SaveForClose()
        {
            if (MotorProject.IsChange)
            {
                if (MotorUtility.ShowAskMsg(LanguageManager.Instance.GetResoucesString("当前配置已修改，是否保存？")) == true)
                {
                    Save();
                }
            }
        }
    }
}
