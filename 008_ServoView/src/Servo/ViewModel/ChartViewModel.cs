/*
 * Holds the chart panel's bindable state: a list of curve labels keyed by curve index, the cursor
 * readout rows, and the H, V and lock check boxes. Label changes are marshalled onto the
 * application dispatcher. Each label's LblItemChanged is subscribed while it sits in Labels and is
 * forwarded through this class's own LblItemChanged. ChartCursorShow is one readout row with the A
 * and B cursor values and statistics.
 */
using CommunityToolkit.Mvvm.Input;
using ScottPlot;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Servo.BaseTool.Tools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Servo.ViewModel
{
    public class ChartViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised with the label's sender and the label itself whenever a label's IsChecked setter
        /// runs.
        /// </summary>
        public EventHandler<LblItem> LblItemChanged;

        string _tip;
        public string TipInfo
        {
            get { return _tip; }
            set
            {
                _tip = value;
                RaisePropertyChanged("TipInfo");
            }
        }

        /// <summary>
        /// Raised with true when CheckH is set and with false when CheckV is set, whatever value
        /// was assigned, and always with a null sender.
        /// </summary>
        public EventHandler<BoolEventArgs> IsSelHLine;
        public EventHandler ABChanged;
  
        public ObservableCollection<LblItem> Labels { get; set; } = new ObservableCollection<LblItem>();

        bool _checkH = true;

        bool _checkV;

        bool _checkLock;

        public ObservableCollection<ChartCursorShow> CursorInfos { get; set; } = new ObservableCollection<ChartCursorShow>();

        /// <summary>
        /// 添加用于波形索引的标签
        /// </summary>
        /// <param name="color">颜色</param>
        /// <param name="text">曲线名称</param>
        /// <param name="lineIndex">曲线的索引</param>
        /// <param name="isDisPlay">是否显示</param>
        public void AddLineLabel(System.Drawing.Color color, string text, int lineIndex, bool isDisPlay = true)
        {
            // Empty or null text adds nothing and updates nothing.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            // A curve index already present is not added twice. Calling again with index 2
            // recolors and renames the existing label and keeps its checked state; isDisPlay is
            // then ignored.
            var item = Labels.FirstOrDefault(x => x.Index == lineIndex);
            if (item != null)
            {
                UpdateLineColor(color, lineIndex);

                UpdateLineText(text, lineIndex);
                return;
            }

            var brush = new SolidColorBrush(ColorConvertor.MediaColor(color));
            AddLineLabel(new LblItem(brush, text, lineIndex, isDisPlay));
        }

        /// <summary>
        /// 添加用于波形索引的标签
        /// </summary>
        /// <param name="val">标签</param>
        private void AddLineLabel(LblItem val)
        {
            // This subscription is what lets checkbox clicks on this label reach LblItemChanged.
            // Clear and UpdateLineColor undo it before dropping a label.
            val.LblItemChanged += LabelUpdateProperty;
            Labels.Add(val);
            RaisePropertyChanged("Labels");
        }

        void LabelUpdateProperty(object sender, LblItem e)
        {
            LblItemChanged?.Invoke(sender, e);
        }

        public void Clear()
        {
            // Handlers are detached first, so labels that outlive the list no longer forward to
            // this view model.
            foreach (var item in Labels)
            {
                item.LblItemChanged -= LabelUpdateProperty;
            }
            Labels.Clear();
            RaisePropertyChanged("Labels");
        }

        public void UpdateLineColor(System.Drawing.Color color, int lineIndex)
        {
            // The label is found by its curve index; index is its position in Labels.
            int index = Labels.IndexOf(Labels.FirstOrDefault(x => x.Index == lineIndex));
            if (index < 0 || index >= Labels.Count)
            {
                return;
            }

            var brush = new SolidColorBrush(ColorConvertor.MediaColor(color));
            // Brush has no change notification, so it is not changed in place. Instead, a new
            // label with the same text, curve index and checked state replaces the old one at the
            // same position, which the collection reports as a remove and an insert.
            var lblItem = new LblItem(brush, Labels[index].Text, Labels[index].Index, Labels[index].IsChecked);
            // The swap runs on the UI thread through the dispatcher; without an Application
            // nothing changes.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                Labels[index].LblItemChanged -= LabelUpdateProperty;
                Labels.RemoveAt(index);
                lblItem.LblItemChanged += LabelUpdateProperty;
                Labels.Insert(index, lblItem);
                RaisePropertyChanged("Labels");
            });

        }

        /// <summary>
        /// Unlike its neighbours, index here is a position in Labels, not a curve index.
        /// UpdateChecked changes the state without raising LblItemChanged, so no event is
        /// forwarded.
        /// </summary>
        public void UpdateLineDisplay(bool isDisplay, int index)
        {
            if (index < 0 || index >= Labels.Count)
            {
                return;
            }

            Labels[index].UpdateChecked(isDisplay);
        }

        public void UpdateLineText(string text, int lineIndex)
        {
            int index = Labels.IndexOf(Labels.FirstOrDefault(x => x.Index == lineIndex));
            if (index < 0 || index >= Labels.Count)
            {
                return;
            }

            // Text raises no notification of its own; only a change of Labels is reported.
            Application.Current?.Dispatcher.Invoke(()=>
            {
                Labels[index].Text = text;
                RaisePropertyChanged("Labels");
            });
        }

        public bool CheckH
        {
            get { return _checkH; }
            set
            {
                _checkH = value;
                RaisePropertyChanged("CheckH");
                IsSelHLine?.Invoke(null, new BoolEventArgs(true));
            }
        }


        public bool CheckV
        {
            get { return _checkV; }
            set
            {
                _checkV = value;
                RaisePropertyChanged("CheckV");
                IsSelHLine?.Invoke(null, new BoolEventArgs(false));
            }
        }

        public bool CheckLock
        {
            get
            {
                return _checkLock;
            }
            set
            {
                _checkLock = value;
                RaisePropertyChanged("CheckLock");
            }
        }


        public System.Windows.Input.ICommand PreACommand {
            get {
                // Each read builds a new RelayCommand.
                return new RelayCommand(PreA);
            }
        }


        public System.Windows.Input.ICommand NextACommand
        {
            get
            {
                return new RelayCommand(NextA);
            }
        }

        public System.Windows.Input.ICommand PreBCommand
        {
            get
            {
                return new RelayCommand(PreB);
            }
        }

        public System.Windows.Input.ICommand NextBCommand
        {
            get
            {
                return new RelayCommand(NextB);
            }
        }

        void PreA()
        {
            
        }

        void NextA()
        {
            
        }

        void PreB()
        {
            
        }

        void NextB()
        {
            
        }


        public void SetLines(List<ChartCursorShow> lines)
        {
            Application.Current?.Dispatcher.Invoke(() =>
            {
                // Existing rows are cleared first, so a null or empty list leaves CursorInfos
                // empty and skips the CursorInfos notification.
                CursorInfos.Clear();
                if (lines == null || lines.Count <= 0)
                {
                    return;
                }
                lines.ForEach(x=>
                {
                    CursorInfos.Add(x);
                });
                RaisePropertyChanged("CursorInfos");
            });
        }
    }

    public class ChartCursorShow
    {
        string _name;
        public string Name {
            get
            {
                // A missing name is logged on every read and shown as an empty string.
                if (_name == null)
                {
                    LogHelper.Info("ChartCursorShow name is null ***********");
                }
                return _name??string.Empty;
            }
            set
            {
                _name = value;
            }
        }
        public double A { get; set; }

        public double B { get; set; }

        public double B_A { get; set; }

        public double RMS { get; set; }

        public double MIN { get; set;}

        public double MAX { get; set; }

        public double AVG { get; set; }
    }
}
