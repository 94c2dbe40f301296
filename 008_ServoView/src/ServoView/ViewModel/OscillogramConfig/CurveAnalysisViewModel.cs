/*
 * Lets a user set up a multi-segment test signal (mode, unit, period, segment count and
 * per-segment values), send it to the current servo project, start or stop it, and preview its
 * shape on a chart. Choosing a mode or segment count calls GenerateCount, which resizes
 * ConfigItems to SignCount times 3 or 4 entries per segment. Every assignment to IsStarted runs
 * CheckEvent, which writes the whole configuration and a start sequence, or a stop sequence plus a
 * restore of two backed-up parameters. Simulate needs the Chart passed to Init and reads
 * ConfigItems in the same per-segment layout that GenerateCount builds.
 * ServoEvents.PrjStatesChanged stops a started signal once the project state no longer reports
 * running.
 */
using CommunityToolkit.Mvvm.Input;
using ScottPlot;
using Servo.BaseTool;
using Servo.Project;
using Servo.Project.Utility;
using Servo.ViewModel;
using ServoView.View.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ServoView.ViewModel.OscillogramConfig
{
    public class CurveAnalysisViewModel : BaseViewModel
    {
        /// <summary>
        /// Number of periods; on start it is cast to short and written to 2818, so values above
        /// 32767 wrap in the default unchecked context.
        /// </summary>
        private int _signCircle = 1;
        /// <summary>
        ///信号周期(周期数)
        /// </summary>
        public int SignCircle
        {
            get { return _signCircle; }
            set { _signCircle = value; RaisePropertyChanged(nameof(SignCircle)); }
        }

        /// <summary>
        /// Length of one segment in ms. Simulate places segment i at time*i, and the chart x range
        /// is SignCount*SignTime. On start it is cast to short and written to 2817.
        /// </summary>
        private int _signTime = 1;
        /// <summary>
        /// 信号时长(单个周期包含的时间)(MS)
        /// </summary>
        public int SignTime
        {
            get { return _signTime; }
            set { _signTime = value; RaisePropertyChanged(nameof(SignTime)); }
        }

        /// <summary>
        /// Set only by the SignModeItem setter. It is true for mode values of 6 or more, which
        /// among the listed modes means only the position-ramp mode 8, and it then forces SignCount
        /// to 1.
        /// </summary>
        public bool ReadOnlyCount { get; set; }

        private ItemStruct _signModeItem;

        /// <summary>
        /// 信号模式
        /// </summary>
        public ItemStruct SignModeItem
        {
            get { return _signModeItem; }
            set
            {
                _signModeItem = value;
                RaisePropertyChanged(nameof(SignModeItem));
                ReadOnlyCount = (short)value.Value >= 6;
                RaisePropertyChanged(nameof(ReadOnlyCount));
                // Writes the backing field so that the SignCount setter's GenerateCount(false)
                // does not run here; the GenerateCount(true) call below rebuilds the list anyway.
                if (ReadOnlyCount) { _signCount = 1; RaisePropertyChanged(nameof(SignCount)); }
                // clear is true because the previous mode's items have other labels and may have a
                // different number of entries per segment.
                GenerateCount(true);
            }
        }

        private ItemStruct _signUnitItem;
        /// <summary>
        /// 信号单位
        /// </summary>
        public ItemStruct SignUnitItem
        {
            get { return _signUnitItem; }
            set
            {
                _signUnitItem = value;
                RaisePropertyChanged(nameof(SignUnitItem));
            }
        }

        private int _signCount = 1;
        /// <summary>
        /// 信号段数
        /// </summary>
        public int SignCount
        {
            get { return _signCount; }
            // GenerateCount(false) keeps existing entries, so values typed for earlier segments
            // survive; entries are only trimmed from or appended at the end.
            set { _signCount = value; RaisePropertyChanged(nameof(SignCount)); GenerateCount(false); }
        }


        private bool _genWay0 = true;
        /// <summary>
        /// 多段信号生成模式——相对值（指令段偏置叠加当前段偏置）
        /// </summary>
        public bool GenWay_0
        {
            get { return _genWay0; }
            // Each setter of this pair writes the other flag's field as the opposite value, so the
            // two radio-bound properties stay exclusive without re-entering each other's setters.
            // True means relative (0 is written to 2819), false means absolute (1 is written).
            set { _genWay0 = value; RaisePropertyChanged(nameof(GenWay_0)); _genWay1 = !value; RaisePropertyChanged(nameof(GenWay_1)); }
        }
        private bool _genWay1 = false;

        /// <summary>
        /// 多段信号生成模式——绝对值（指令段偏置）
        /// </summary>
        public bool GenWay_1
        {
            get { return _genWay1; }
            set { _genWay1 = value; RaisePropertyChanged(nameof(GenWay_1)); _genWay0 = !value; RaisePropertyChanged(nameof(GenWay_0)); }
        }


        /// <summary>
        /// Same complementary pair pattern as GenWay: assigning either flag sets the other to its
        /// opposite.
        /// </summary>
        private bool _linkMode0 = true;
        /// <summary>
        /// 信号联动模式/软件模式
        /// </summary>
        public bool LinkMode_0
        {
            get { return _linkMode0; }
            set { _linkMode0 = value; RaisePropertyChanged(nameof(LinkMode_0)); _linkMode1 = !value; RaisePropertyChanged(nameof(LinkMode_1)); }
        }
        private bool _linkMode1 = false;

        /// <summary>
        /// 点动模式/硬件模式
        /// </summary>
        public bool LinkMode_1
        {
            get { return _linkMode1; }
            set { _linkMode1 = value; RaisePropertyChanged(nameof(LinkMode_1)); _linkMode0 = !value; RaisePropertyChanged(nameof(LinkMode_0)); }
        }
        private bool _triggerMode0 = true;
        /// <summary>
        /// 信号触发模式——启动触发
        /// </summary>
        public bool TriggerMode_0
        {
            get { return _triggerMode0; }
            set { _triggerMode0 = value; RaisePropertyChanged(nameof(TriggerMode_0)); _triggerMode1 = !value; RaisePropertyChanged(nameof(TriggerMode_1)); }
        }
        private bool _triggerMode1 = false;
        /// <summary>
        /// 信号触发模式——输入口触发
        /// </summary>
        public bool TriggerMode_1
        {
            get { return _triggerMode1; }
            set { _triggerMode1 = value; RaisePropertyChanged(nameof(TriggerMode_1)); _triggerMode0 = !value; RaisePropertyChanged(nameof(TriggerMode_0)); }
        }

        /// <summary>
        /// True only when no signal is started and the current project reports IsRunning. It is
        /// recomputed by the IsStarted setter, by Init and on project state changes.
        /// </summary>
        public bool CanModify { get; set; }

        private bool _isStarted = false;
        /// <summary>
        /// 是否开始
        /// </summary>
        public bool IsStarted
        {
            get { return _isStarted; }
            set
            {
                _isStarted = value;
                RaisePropertyChanged(nameof(IsStarted));
                CanModify = !value && (ProjectManager.Instance.CurrentProject?.IsRunning ?? false);
                RaisePropertyChanged(nameof(CanModify));
                // Runs on every assignment, even of an unchanged value, so each set writes the
                // full start or stop sequence to the device.
                CheckEvent();
            }
        }

        private string _btnName;
        public string BtnName
        {
            get { return _btnName; }
            set { _btnName = value; RaisePropertyChanged(nameof(BtnName)); }
        }

        /// <summary>
        /// 信号模式选项
        /// </summary>
        public ObservableCollection<ItemStruct> SignModes { get; set; } = new ObservableCollection<ItemStruct>();

        /// <summary>
        /// 信号单位选项
        /// </summary>
        public ObservableCollection<ItemStruct> SignUnits { get; set; } = new ObservableCollection<ItemStruct>();

        /// <summary>
        /// 信号配置
        /// </summary>
        public ObservableCollection<DisplayItem> ConfigItems { get; set; } = new ObservableCollection<DisplayItem>();

        /// <summary>
        /// Holds the two values read from 777 when the signal starts; they are written back into
        /// P3-09 and P3-10 on stop. It stays empty until the first start, so a stop before any
        /// start skips the restore.
        /// </summary>
        private short[] _bakItems = new short[0];

        /// <summary>
        /// 绘制框内数量
        /// </summary>
        public int MaxRange
        {
            get { return _maxRange; }
            set { _maxRange = value; RaisePropertyChanged(nameof(MaxRange)); }
        }
        private int _maxRange;


        /// <summary>
        /// The getter builds a new RelayCommand on each read.
        /// </summary>
        public ICommand SimulateCommand => new RelayCommand(Simulate);

        public CurveAnalysisViewModel()
        {
            // 切换项目处理
            ServoEvents.PrjStatesChanged += (s, e) =>
            {
                // Invoke runs the update synchronously on the UI thread; if Application.Current is
                // null, nothing runs.
                Application.Current?.Dispatcher.Invoke(() =>
                 {
                     if (ProjectManager.Instance.States.Current?.IsRun != true && IsStarted)
                     {
                         // The setter already runs CheckEvent, so the call below writes the stop
                         // sequence a second time.
                         IsStarted = false;
                         CheckEvent();
                     }
                     CanModify = (ProjectManager.Instance.CurrentProject?.IsRunning ?? false) && !IsStarted;
                     RaisePropertyChanged(nameof(CanModify));
                 });
            };


            // These values are the mode codes written to 2816 and tested in GenerateCount and
            // Simulate. They are powers of two except 0, which means no signal.
            SignModes.Add(new ItemStruct("无", (short)0));
            SignModes.Add(new ItemStruct("阶跃信号", (short)1));
            SignModes.Add(new ItemStruct("斜坡信号", (short)2));
            SignModes.Add(new ItemStruct("正弦波信号", (short)4));
            SignModes.Add(new ItemStruct("位置斜坡信号", (short)8));
            RaisePropertyChanged(nameof(SignModes));
            // Runs the setter: ReadOnlyCount becomes false, MaxRange becomes 24/3 = 8, and
            // GenerateCount(true) clears the list and returns early because the mode is 0.
            SignModeItem = SignModes.First();

            // Unit codes 1 to 5 choose which of 11784, 11783 or 11782 CheckEvent sets on start and
            // clears on stop; code 0 touches none of them.
            SignUnits.Add(new ItemStruct("无", (short)0));
            SignUnits.Add(new ItemStruct("位置指令，单位[pul]", (short)1));
            SignUnits.Add(new ItemStruct("位置指令，单位圈", (short)2));
            SignUnits.Add(new ItemStruct("速度指令，单位[rpm]", (short)3));
            SignUnits.Add(new ItemStruct("转矩指令，单位[%]", (short)4));
            SignUnits.Add(new ItemStruct("电流指令，单位[%]", (short)5));
            RaisePropertyChanged(nameof(SignUnits));
            SignUnitItem = SignUnits.First();


            // Runs GenerateCount(false), which returns early while the mode is still 0.
            SignCount = 1;
            GenWay_0 = true;
            LinkMode_0 = true;
            TriggerMode_0 = true;

            ResetName();
        }

        private void ResetName()
        {
            BtnName = _isStarted ? Servo.Resources.Properties.Resources.Stop : Servo.Resources.Properties.Resources.Start;
        }

        /// <summary>
        /// Null until Init is called; Simulate dereferences it without a check.
        /// </summary>
        private Chart _chart = null;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="chart"></param>
        public void Init(Chart chart)
        {
            _chart = chart;

            CanModify = (ProjectManager.Instance.CurrentProject?.IsRunning ?? false) && !IsStarted;
            RaisePropertyChanged(nameof(CanModify));
        }

        /// <summary>
        /// 事件 
        /// </summary>
        private void CheckEvent()
        {
            if (_isStarted)
            {
                // The backup must be read before the reset below overwrites P3-09 and P3-10.
                _bakItems = ProjectManager.Instance.CurrentProject.ReadVals(777, 2);
                // 重置
                var bakVals = new List<ServoParaVal>() { new ServoParaVal("P3-09", 0), new ServoParaVal("P3-10", 0) };
                ProjectManager.Instance.CurrentProject.WriteParams(bakVals);


                var unint = (short)SignUnitItem.Value;
                var mode = (short)SignModeItem.Value;
                // int-to-short casts wrap values outside -32768..32767.
                var count = (short)SignCount;
                var time = (short)SignTime;
                var circle = (short)SignCircle;

                ProjectManager.Instance.CurrentProject.WriteSingle(2816, mode);
                ProjectManager.Instance.CurrentProject.WriteSingle(2817, time);
                ProjectManager.Instance.CurrentProject.WriteSingle(2818, circle);
                ProjectManager.Instance.CurrentProject.WriteSingle(2819, (short)(GenWay_0 ? 0 : 1));



                ProjectManager.Instance.CurrentProject.WriteSingle(2821, count);
                ProjectManager.Instance.CurrentProject.WriteSingle(2822, unint);

                for (int i = 0; i < ConfigItems.Count; i++)
                {
                    // Item i goes to 2824+i. For example, step mode with 2 segments fills
                    // 2824-2829. Each float is truncated toward zero when cast to short, so 12.7
                    // becomes 12.
                    ProjectManager.Instance.CurrentProject.WriteSingle((ushort)(2824 + i), (short)ConfigItems[i].Value);
                }
                ProjectManager.Instance.CurrentProject.WriteSingle(11779, 0);
                // Only one of the three addresses is set, chosen by unit code; unit 0 sets none.
                switch (unint)
                {

                    case 1:
                    case 2:
                        ProjectManager.Instance.CurrentProject.WriteSingle(11784, (short)1);
                        break;
                    case 3:
                        ProjectManager.Instance.CurrentProject.WriteSingle(11783, (short)1);
                        break;
                    case 4:
                    case 5:
                        ProjectManager.Instance.CurrentProject.WriteSingle(11782, (short)1);
                        break;
                }
                ProjectManager.Instance.CurrentProject.WriteSingle(8453, (short)1);
                // Blocks the calling thread for 50 ms between the two writes. When the change
                // comes from a binding or from the dispatcher handler, that thread is the UI
                // thread.
                System.Threading.Thread.Sleep(50);
                ProjectManager.Instance.CurrentProject.WriteSingle(11779, 1);
            }
            else
            {
                ProjectManager.Instance.CurrentProject.WriteSingle(8453, (short)0);
                System.Threading.Thread.Sleep(50);
                ProjectManager.Instance.CurrentProject.WriteSingle(11779, 0);

                // Uses the unit selected now. If the unit was changed while the signal ran, the
                // address set at start is not the one cleared here.
                switch ((short)SignUnitItem.Value)
                {
                    case 1:
                    case 2:
                        ProjectManager.Instance.CurrentProject.WriteSingle(11784, 0);
                        break;
                    case 3:
                        ProjectManager.Instance.CurrentProject.WriteSingle(11783, 0);
                        break;
                    case 4:
                    case 5:
                        ProjectManager.Instance.CurrentProject.WriteSingle(11782, 0);
                        break;
                }

                // 还原数据
                if (this._bakItems.Length >= 2)
                {
                    var bakVals1 = new List<ServoParaVal>() { new ServoParaVal("P3-09", this._bakItems[0]), new ServoParaVal("P3-10", this._bakItems[1]) };
                    ProjectManager.Instance.CurrentProject.WriteParams(bakVals1);
                }
            }
            ResetName();

        }


        /// <summary>
        /// 生成配置项
        /// </summary>
        /// <param name="clear"></param>
        private void GenerateCount(bool clear)
        {
            // Entries per segment: 4 for ramp (2) and position ramp (8), otherwise 3.
            int sub = (short)SignModeItem.Value == 2 || (short)SignModeItem.Value == 8 ? 4 : 3;
            MaxRange = 24 / sub;

            if (clear) ConfigItems.Clear();

            // With mode 0 the list stays empty after a clear, but MaxRange has already been
            // updated.
            if ((short)SignModeItem.Value == 0)
                return;

            // The target length is SignCount*sub. For example, step mode with 3 segments has 9
            // entries; lowering the count to 2 removes the last 3.
            while (ConfigItems.Count > SignCount * sub)
            {
                ConfigItems.RemoveAt(ConfigItems.Count - 1);
            }
            while (ConfigItems.Count < SignCount * sub)
            {
                // One-based segment number taken from the current length. For example, with sub 3
                // and 6 entries, the next label starts with "3 - ".
                string head = $"{ConfigItems.Count / sub + 1} - ";
                // For each listed mode, one pass adds exactly sub entries, so the loop stops at
                // the target length. New entries have Value 0, and labels are localized through
                // LanguageManager.
                if ((short)SignModeItem.Value == 1)
                {
                    ConfigItems.Add(new DisplayItem() { Name = head + LanguageManager.Instance.GetResoucesString("阶跃信号的起始幅值") });
                    ConfigItems.Add(new DisplayItem() { Name = head + LanguageManager.Instance.GetResoucesString("阶跃信号的终止幅值") });
                    ConfigItems.Add(new DisplayItem() { Name = head + LanguageManager.Instance.GetResoucesString("阶跃时间"), Unit = "ms" });
                }
                else if ((short)SignModeItem.Value == 2)
                {
                    ConfigItems.Add(new DisplayItem() { Name = head + LanguageManager.Instance.GetResoucesString("斜坡信号的起始幅值") });
                    ConfigItems.Add(new DisplayItem() { Name = head + LanguageManager.Instance.GetResoucesString("斜坡信号的终止幅值") });
                    ConfigItems.Add(new DisplayItem() { Name = head + LanguageManager.Instance.GetResoucesString("斜坡信号的起始时间"), Unit = "ms" });
                    ConfigItems.Add(new DisplayItem() { Name = head + LanguageManager.Instance.GetResoucesString("斜坡信号的终止时间"), Unit = "ms" });
                }
                else if ((short)SignModeItem.Value == 4)
                {
                    ConfigItems.Add(new DisplayItem() { Name = head + LanguageManager.Instance.GetResoucesString("正弦波信号的相位偏置"), Unit = "0.1°" });
                    ConfigItems.Add(new DisplayItem() { Name = head + LanguageManager.Instance.GetResoucesString("正弦波信号的波峰幅值") });
                    ConfigItems.Add(new DisplayItem() { Name = head + LanguageManager.Instance.GetResoucesString("正弦波信号的频率"), Unit = "Hz" });
                }
                else if ((short)SignModeItem.Value == 8)
                {
                    ConfigItems.Add(new DisplayItem() { Name = head + LanguageManager.Instance.GetResoucesString("位置斜坡信号的位置指令低位值"), Unit = "Pul" });
                    ConfigItems.Add(new DisplayItem() { Name = head + LanguageManager.Instance.GetResoucesString("位置斜坡信号的位置指令高位值"), Unit = "Pul" });
                    ConfigItems.Add(new DisplayItem() { Name = head + LanguageManager.Instance.GetResoucesString("位置斜坡信号的速度指令值"), Unit = "rpm" });
                    ConfigItems.Add(new DisplayItem() { Name = head + LanguageManager.Instance.GetResoucesString("位置斜坡信号的速度的梯形加减速时间"), Unit = "ms" });
                }
            }

            RaisePropertyChanged(nameof(ConfigItems));
        }

        /// <summary>
        /// Builds one white line with x in ms. Init must have been called first, and ConfigItems
        /// must hold at least count segments for the selected mode.
        /// </summary>
        private void Simulate()
        {
            var mode = (short)SignModeItem.Value;
            var count = (short)SignCount;
            var time = (short)SignTime;


            // Clears the old curve before adding a new line; the returned index is used for
            // SetDatas below.
            _chart.Clear(false);
            int lineIndex = _chart.NewLine("", DefaultColor.WhiteColor);
            List<Coordinate> datas = new List<Coordinate>();

            switch (mode)
            {
                // Each step segment adds four points: the start amplitude at the segment start,
                // held until the step time, a jump to the end amplitude, then held to the segment
                // end. Example: time 100, start 0, end 50, step 20 gives
                // (0,0),(20,0),(20,50),(100,50); in relative mode the next identical segment is
                // raised by 50.
                case 1:
                    {
                        int b = 0;
                        for (int i = 0; i < count; i++)
                        {
                            // 起始时刻
                            datas.Add(new Coordinate(time * i, (int)ConfigItems[i * 3].Value + b));
                            // 顶部
                            datas.Add(new Coordinate(time * i + (int)ConfigItems[i * 3 + 2].Value, (int)ConfigItems[i * 3].Value + b));

                            datas.Add(new Coordinate(time * i + (int)ConfigItems[i * 3 + 2].Value, (int)ConfigItems[i * 3 + 1].Value + b));

                            // 中间结束
                            datas.Add(new Coordinate(time * (i + 1), (int)ConfigItems[i * 3 + 1].Value + b));
                            // Absolute mode resets the offset after each segment. Relative mode
                            // adds this segment's end amplitude to the offset for the next one.
                            if (!GenWay_0)
                            {
                                b = 0;
                            }
                            else
                            {
                                b = (int)ConfigItems[i * 3 + 1].Value + b;
                            }
                        }

                    }
                    break;
                // Each ramp segment uses entries start amplitude, end amplitude, ramp start time
                // and ramp end time. Example: time 100 with values 0, 40, 10, 60 gives
                // (0,0),(10,0),(60,40),(100,40). The offset b then works as in the step case.
                case 2:
                    {
                        int b = 0;
                        for (int i = 0; i < count; i++)
                        {
                            datas.Add(new Coordinate(time * i, (int)ConfigItems[i * 4].Value + b));

                            datas.Add(new Coordinate(time * i + (int)ConfigItems[i * 4 + 2].Value, (int)ConfigItems[i * 4].Value + b));

                            datas.Add(new Coordinate(time * i + (int)ConfigItems[i * 4 + 3].Value, (int)ConfigItems[i * 4 + 1].Value + b));
                            // 中间结束
                            datas.Add(new Coordinate(time * (i + 1), (int)ConfigItems[i * 4 + 1].Value + b));

                            if (!GenWay_0)
                            {
                                b = 0;
                            }
                            else
                            {
                                b = (int)ConfigItems[i * 4 + 1].Value + b;
                            }
                        }
                    }
                    break;
                // Each segment draws one full period of 100 samples from its peak amplitude and
                // frequency; the phase entry is not read. Segment i starts at i periods
                // (subTime*i), not at time*i. Example: 50 Hz gives subTime 20 ms, with samples 0.2
                // ms apart.
                case 4: // 正弦波模式
                    {
                        for (int i = 0; i < count; i++)
                        {
                            int bias = (int)ConfigItems[i * 3 + 1].Value;
                            int freq = (int)ConfigItems[i * 3 + 2].Value;
                            double subTime = 1000d / freq;
                            double abc = subTime * i;
                            for (int j = 0; j < 100; j++)
                            {
                                double a = j * subTime * 0.01 + abc;
                                double value = bias * Math.Sin(2 * Math.PI * freq * (a / 1000));
                                datas.Add(new Coordinate(a, value));
                            }
                        }
                    }
                    break;
                // Pulse count is entry 1 times 10000 plus entry 0, turned into revolutions by
                // dividing by the value of P0-11～P0-12. Run time in ms is revolutions / rpm *
                // 60000. Example: 20000 pulses over 10000 gives 2 revolutions; at 60 rpm that is
                // 2000 ms. The value in speed is used as the ramp duration on the x axis.
                case 8: // 位置斜梯信号
                    {
                        var txItem = ProjectManager.Instance.CurrentProject.GetFormVal("P0-11～P0-12");
                        for (int i = 0; i < count; i++)
                        {
                            var pos = ConfigItems[i * 3 + 1].Value * 10000 + ConfigItems[i * 3].Value;
                            // 脉冲数 
                            var circles = pos * 1f / txItem.Value;
                            var Rspeed = ConfigItems[i * 3 + 2].Value;
                            var speed = (int)ConfigItems[i * 3 + 3].Value;
                            var time0 = circles / Rspeed * 60 * 1000;
                            datas.Add(new Coordinate(time * i, 0));
                            datas.Add(new Coordinate(time * i + speed, (int)Rspeed));
                            datas.Add(new Coordinate(time * i + time0, (int)Rspeed));
                            datas.Add(new Coordinate(time * i + time0 + speed, 0));
                        }
                    }
                    break;
            }
            // The x range is fixed to the configured total length, count*time, before the data is
            // set and the chart is auto-sized.
            _chart.SetXLimits(0, 0, count * time);
            _chart.SetDatas(lineIndex, datas);
            _chart.AutoSize();
            _chart.RefreshUI();
        }
    }

    /// <summary>
    /// One editable row of the signal table: a localized label, a numeric value (truncated to short
    /// when written to the device) and an optional unit text.
    /// </summary>
    public class DisplayItem
    {
        public string Name { get; set; }
        public float Value { get; set; }
        public string Unit { get; set; }
    }
}
