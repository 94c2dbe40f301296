/*
 * Evaluates one catalogue motor, looked up by name, against the current project's load and motion
 * data, and fills the tables and charts that show the result. The constructor runs four steps in a
 * fixed order. InitData first computes the torque-over-time profile, the peak torque and the ratio
 * results. InitJudgmentDetails and InitZedGraph then read those values from the shared fields.
 * InitSpecificationDetails lists the motor's own catalogue data. The charts passed in are used by
 * index: index 0 gets the speed curve and index 1 the torque curve, so at least two are needed.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MotorSelection;
using MotorSelection.Definition.Class;
using MotorSelection.Definition.Enum;
using ScottPlot;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using ServoView.View.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Servo.ViewModel.MotorSelection
{
    /// <summary>
    /// Each instance is built for one motor and one snapshot of the current project; nothing
    /// recomputes after construction.
    /// </summary>
    public class MotorInfoViewModel : BaseViewModel
    {
        private readonly MotorInfo _motorInfo;
        private List<TimeTorque> _timeTorques;
        private RotatingData _accept;
        private JudgementResult _result;
        private double _maxTorque;
        private Chart[] _charts;
        /// <summary>
        /// Every visible label is passed through this lookup, so rows and axis titles follow the
        /// active language.
        /// </summary>
        private Func<string, string> trans = LanguageManager.Instance.GetResoucesString;

        /// <summary>
        /// Rows comparing the project's demand against this motor's ratings, filled by
        /// InitJudgmentDetails.
        /// </summary>
        public ObservableCollection<MotorInfoDisplay> MotorInfoDisplays { get; set; } = new ObservableCollection<MotorInfoDisplay>();
        /// <summary>
        /// Rows listing this motor's catalogue specification, filled by InitSpecificationDetails.
        /// </summary>
        public ObservableCollection<MotorInfoDisplay> MotorDetails { get; set; } = new ObservableCollection<MotorInfoDisplay>();


        public MotorInfoViewModel(string name, params Chart[] charts)
        {
            // The name must match a MotorName in the catalogue, because every later step
            // dereferences _motorInfo.
            _motorInfo= MotorInformation.MotorInfos.Motors.Find(item => item.MotorName == name);
            _charts = charts;
            // InitData must run first, since the two following steps read _timeTorques, _maxTorque
            // and _result.
            InitData();
            InitJudgmentDetails();
            InitZedGraph();
            InitSpecificationDetails();
        }
        private void InitData()
        {
            _accept = MotorProject.CurProject.MotorShaftData;
            // RotorInertia is scaled by 10^-3 before use, for example 2.5 becomes 0.0025. The same
            // scaled value is used for the inertia ratio and the first display row, so the three
            // stay consistent.
            _timeTorques = Calculation.GetIntervalTorque(_motorInfo.RotorInertia * Math.Pow(10, -3), _accept, MotorProject.CurProject.MotionInfos);
            // Starting from 0 means an empty torque profile, or one with only negative values,
            // leaves the peak at 0.
            double maxTorque = 0;
            _timeTorques.ForEach(
               item =>
               {
                   if (item.Torque > maxTorque)
                       maxTorque = item.Torque;
               });
            _maxTorque = maxTorque;
            // Each field except Speed is demand divided by the motor's rating. For example, an
            // average load of 1.2 Nm on a 2.4 Nm rated motor gives 0.5, and JL 0.01 against
            // RotorInertia 2 (scaled to 0.002) gives an inertia ratio of 5.
            _result = new JudgementResult()
            {
                MotorName = _motorInfo.MotorName,
                Power = _motorInfo.Power,
                InertiaRatio = _accept.JL / (_motorInfo.RotorInertia * Math.Pow(10, -3)),
                Speed = MotorProject.CurProject.GetMaxSpped(),
                AverageLoad = Calculation.GetAverageLoad(_timeTorques) / _motorInfo.RatedTorque,
                FrictionTorque = _accept.TF / _motorInfo.RatedTorque,
                MaximumTorque = _maxTorque / _motorInfo.MaximumTorque,
            };
        }
        /// <summary>
        /// Builds six rows. Column1 is the motor rating, Column2 the project's demand, Column3 the
        /// reference limit and Column4 the achieved ratio. Image is picked by a GetImage extension
        /// that compares the ratio with its limit.
        /// </summary>
        private void InitJudgmentDetails()
        {
            MotorInfoDisplays.Clear();
            MotorInfoDisplays.Add(new MotorInfoDisplay()
            {
                Name = trans("转子惯量比"),
                Column1 = $"{Math.Round(_motorInfo.RotorInertia * Math.Pow(10, -3), UnitProcess.FractionalPrecision)}kg/cm^2",
                Column2 = $"{Math.Round(_accept.JL, UnitProcess.FractionalPrecision)}kg/cm^2",
                Column3 = $"{_motorInfo.InertiaMultiple}{trans("倍")}",
                Column4 = $"{Math.Round(_result.InertiaRatio, UnitProcess.FractionalPrecision)}{trans("倍")}",
                Image = _result.InertiaRatio.GetImage(_motorInfo.InertiaMultiple),
                ToolTip = MotorUtility.ImageDescription1,
            });
            // Column4 is the demanded speed as a percentage of the rated speed, for example 1500
            // of 3000 r/min gives 50%. Unlike the torque rows, the image choice also receives the
            // maximum speed.
            MotorInfoDisplays.Add(new MotorInfoDisplay()
            {
                Name = trans("转速"),
                Column1 = $"{Math.Round(_motorInfo.RatedSpeed, UnitProcess.FractionalPrecision)}r/min",
                Column2 = $"{Math.Round(_result.Speed, UnitProcess.FractionalPrecision)}r/min",
                Column3 = $"{Math.Round(_motorInfo.RatedSpeed, UnitProcess.FractionalPrecision)}r/min",
                Column4 = $"{Math.Round(_result.Speed * 100 / _motorInfo.RatedSpeed, UnitProcess.FractionalPrecision)}%",
                Image = _result.Speed.GetImage(_motorInfo.RatedSpeed, _motorInfo.MaximumSpeed),
                ToolTip = MotorUtility.ImageDescription2,
            }); 
            // Column2 recalculates the average load in Nm, while Column4 uses the stored ratio
            // times 100, for example 0.5 gives 50%.
            MotorInfoDisplays.Add(new MotorInfoDisplay()
            {
                Name = trans("平均负载"),
                Column1 = $"{Math.Round(_motorInfo.RatedTorque, UnitProcess.FractionalPrecision)}Nm",
                Column2 = $"{Math.Round(Calculation.GetAverageLoad(_timeTorques), UnitProcess.FractionalPrecision)}Nm",
                Column3 = $"{80 }%",
                Column4 = $"{Math.Round(_result.AverageLoad * 100, UnitProcess.FractionalPrecision)}%",
                Image = _result.AverageLoad.GetImage(MotorSelectionToolType.RotationalModel),
                ToolTip = MotorUtility.ImageDescription3,
            }); 
            MotorInfoDisplays.Add(new MotorInfoDisplay()
            {
                Name = trans("摩擦转矩"),
                Column1 = $"{Math.Round(_motorInfo.RatedTorque, UnitProcess.FractionalPrecision)}Nm",
                Column2 = $"{Math.Round(_accept.TF, UnitProcess.FractionalPrecision)}Nm",
                Column3 = $"{80 }%",
                Column4 = $"{Math.Round(_result.FrictionTorque*100, UnitProcess.FractionalPrecision)}%",
                Image = _result.FrictionTorque.GetImage(MotorSelectionToolType.RotationalModel),
                ToolTip = MotorUtility.ImageDescription4,
            });
            MotorInfoDisplays.Add(new MotorInfoDisplay()
            { 
                Name = trans("最大转矩"),
                Column1 = $"{Math.Round(_motorInfo.MaximumTorque, UnitProcess.FractionalPrecision)}Nm",
                Column2 = $"{Math.Round(_maxTorque, UnitProcess.FractionalPrecision)}Nm",
                Column3 = $"{80 }%",
                Column4 = $"{Math.Round(_result.MaximumTorque * 100, UnitProcess.FractionalPrecision)}%",
                Image = _result.MaximumTorque.GetImage(MotorSelectionToolType.RotationalModel),
                ToolTip = MotorUtility.ImageDescription5,
            });
            // The holding torque ratio is not stored in _result, so it is computed here from
            // _accept.TH and RatedTorque both for Column4 and for the image.
            MotorInfoDisplays.Add(new MotorInfoDisplay()
            {
                Name = trans("停止保持转矩"),
                Column1 = $"{Math.Round(_motorInfo.RatedTorque, UnitProcess.FractionalPrecision)}Nm",
                Column2 = $"{Math.Round(_accept.TH, UnitProcess.FractionalPrecision)}Nm",
                Column3 = $"{80 }%",
                Column4 = $"{Math.Round(_accept.TH * 100 / _motorInfo.RatedTorque, UnitProcess.FractionalPrecision)}%",
                Image = (_accept.TH / _motorInfo.RatedTorque).GetImage(MotorSelectionToolType.RotationalModel),
                ToolTip = MotorUtility.ImageDescription6,
            });
            // Tells bindings that the property changed after the rows were rebuilt.
            RaisePropertyChanged("MotorInfoDisplays");
        }
        /// <summary>
        /// Both charts are cleared and given a new line before any data is added. The speed axis
        /// title depends on whether the project uses linear or rotary motion.
        /// </summary>
        private void InitZedGraph()
        {
            _charts[0].Clear();
            _charts[1].Clear();
            string speedaxis = MotorProject.CurProject.IsLinearMotion ? trans("负载速度(mm/s)") : trans("负载角速度(r/min)");
            string torqueaxis = (trans("转矩(Nm)"));
            _charts[0].NewLine(speedaxis, System.Drawing.Color.Yellow);
            _charts[1].NewLine(torqueaxis, System.Drawing.Color.Yellow);
            _charts[0].SetAxisLabel(speedaxis);
            _charts[1].SetAxisLabel(torqueaxis);
            InitSpeed();
            InitTorque();

        }
        private void InitSpeed()
        {
            // The speed curve comes straight from the project's motion segments, independent of
            // the selected motor.
            var speedDatas = Calculation.GetSpeedList(MotorProject.CurProject.MotionInfos);
            for (int i = 0; i < speedDatas.Count; i++)
            {
                _charts[0].AddData(0, speedDatas[i].Item1, speedDatas[i].Item2);
                _charts[0].AddDataWithNoSet(0, speedDatas[i].Item1, speedDatas[i].Item2);
            }
            // The x-axis runs from 0 to the last speed sample. Last() throws
            // InvalidOperationException when the list is empty, so the motion data must yield at
            // least one point.
            _charts[0].SetAxisLimits(0,speedDatas.Xs.Last(), true);
            _charts[0].ResetPadding();  
            _charts[0].AutoSize();
        }
        private void InitTorque()
        {
            // Uses the same profile that produced the peak and average torque, so the chart
            // matches the table figures.
            var torqueDatas = Calculation.GetTorqueList(_timeTorques);
            for (int i = 0; i < torqueDatas.Count; i++)
            {
                _charts[1].AddDataWithNoSet(0, torqueDatas[i].Item1, torqueDatas[i].Item2);
            }
            // As with the speed chart, an empty torque list makes Last() throw.
            _charts[1].SetAxisLimits(0, torqueDatas.Xs.Last(), true);
            _charts[1].ResetPadding();
            _charts[1].AutoSize();
        }

        /// <summary>
        /// These rows fill only Name and Column1. Coded fields such as voltage, encoder and brake
        /// are turned into text by MotorInformation, and numeric ratings use ToString with the
        /// current culture.
        /// </summary>
        private void InitSpecificationDetails()
        {
            MotorDetails.Clear();
            MotorDetails.Add(new MotorInfoDisplay()
            {
                Name = trans("电机机型"),
                Column1 = _motorInfo.MotorName,
            });
            MotorDetails.Add(new MotorInfoDisplay()
            {
                Name = trans("功率(KW)"),
                Column1 = _motorInfo.Power.ToString(),
            });
            MotorDetails.Add(new MotorInfoDisplay()
            {
                Name = trans("电压(V)"),
                Column1 = MotorInformation.GetUseVoltage(_motorInfo.UseVoltage),
            });
            MotorDetails.Add(new MotorInfoDisplay()
            {
                Name = trans("编码器"),
                Column1 = MotorInformation.GetEncoderType(_motorInfo.EncoderType),
            });
            MotorDetails.Add(new MotorInfoDisplay()
            {
                Name = trans("惯量类型"),
                Column1 = MotorInformation.GetInertiaType(_motorInfo.InertiaType),
            });
            MotorDetails.Add(new MotorInfoDisplay()
            {
                Name = trans("抱闸"),
                Column1 = MotorInformation.GetBrake(_motorInfo.Brake),
            });
            MotorDetails.Add(new MotorInfoDisplay()
            {
                Name = trans("油封"),
                Column1 = MotorInformation.GetOilSeal(_motorInfo.OilSeal),
            });
            MotorDetails.Add(new MotorInfoDisplay()
            {
                Name = trans("电机侧线缆接口类型"),
                Column1 = MotorInformation.GetCableInterfaceType(_motorInfo.CableInterfaceType),
            });
            MotorDetails.Add(new MotorInfoDisplay()
            {
                Name = trans("额定转速(RPM)"),
                Column1 = _motorInfo.RatedSpeed.ToString(),
            });
            MotorDetails.Add(new MotorInfoDisplay()
            {
                Name = trans("最高转速(RPM)"),
                Column1 = _motorInfo.MaximumSpeed.ToString(),
            });
            MotorDetails.Add(new MotorInfoDisplay()
            {
                Name = trans("额定转矩(Nm)"),
                Column1 = _motorInfo.RatedTorque.ToString(),
            });
            MotorDetails.Add(new MotorInfoDisplay()
            {
                Name = trans("最大转矩(Nm)"),
                Column1 = _motorInfo.MaximumTorque.ToString(),
            });
            MotorDetails.Add(new MotorInfoDisplay()
            {
                Name = trans("额定电流(mA)"),
                Column1 = _motorInfo.RatedCurrent.ToString(),
            });
            MotorDetails.Add(new MotorInfoDisplay()
            {
                Name = trans("最大电流(mA)"),
                Column1 = _motorInfo.MaximumCurrent.ToString(),
            });
            // Tells bindings that the property changed after the specification rows were rebuilt.
            RaisePropertyChanged("MotorDetails");
        }
    }
    /// <summary>
    /// A single table row shared by both collections; the specification table leaves
    /// Column2–Column4, Image and ToolTip null.
    /// </summary>
    public class MotorInfoDisplay
    {
        public string Name { get; set; }
        public string Column1 { get; set; }
        public string Column2 { get; set; }
        public string Column3 { get; set; }
        public string Column4 { get; set; }
        public string Image { get; set; }
        public string ToolTip { get; set; }

    }

}
