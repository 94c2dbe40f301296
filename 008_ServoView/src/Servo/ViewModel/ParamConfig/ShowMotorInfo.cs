/*
 * Wraps one RealParaItem as a row for the motor information view, or stands as a text-only row
 * when none is given. The constructor records the parameter's raw unit. When unit conversion is
 * requested and that unit is in the Units table, it shows the larger display unit instead. Text
 * typed into ShowValue is scaled back to the raw unit before it is written to the parameter, while
 * ShowOwnValue reads the parameter and scales the other way. The static GetParaItem copies a
 * parameter into a RealParaItemSave.
 */
using ServoView;
using ServoView.ViewModel;
using ServoView.ViewModel.Base;

using Servo.Project.Utility;
using System.Windows;

namespace Servo.ViewModel.ParamConfig
{
    /// <summary>
    /// 选项类
    /// </summary>
    public class ShowMotorInfo : BaseViewModel
    {
        public RealParaItem RealPara { get; set; } = null;
        public string Name { get; set; }
        public string ShowValue
        {

            get
            {
                return _showValue;
            }
            set
            {
                _showValue = value;

                // Without a parameter or a serial number only the text changes, and nothing is
                // written.
                if ((RealPara != null) && !string.IsNullOrEmpty(RealPara.SerialNumber))
                {
                    if (RealPara.SerialNumber == "PA-52")
                    {
                        // For PA-52 on a DDR project the value picks a range flag. Above 65535 at
                        // 10^-7 scale, PA-23.0 is set to 1 and the value is sent at 10^-4 scale,
                        // capped at 65535. For example, 0.01 gives 100000, so the flag is 1 and
                        // 100 is sent, while 0.001 gives 10000, so the flag is 0 and 10000 is
                        // sent. Unparsable text counts as 0.
                        bool isDDR = ProjectManager.Instance.CurrentProject?.IsDDR ?? false;
                        if (isDDR)
                        {
                            double.TryParse(value, out double paraV);
                            if (paraV * Math.Pow(10, 7) > 65535)
                            {
                                ProjectManager.Instance.CurrentProject.UpdatePara("PA-23.0", [1]);
                                var vv = paraV * Math.Pow(10, 4);
                                RealPara.SetShowValue([(short)Math.Min(vv, 65535)], true);
                            }
                            else
                            {
                                ProjectManager.Instance.CurrentProject.UpdatePara("PA-23.0", [0]);
                                RealPara.SetShowValue([(short)(paraV * Math.Pow(10, 7))], true);

                            }
                            RaisePropertyChanged();
                            // Returning here skips the unit conversion and the plain ShowValue
                            // write below.
                            return;
                        }
                    }
                    var tmp = value;
                    // Scales display units back to raw units and rounds to a whole number; for
                    // example, 1.5 Arms times 1000 becomes 1500 mA.
                    if (IsFloat && (!string.IsNullOrEmpty(_oldUnit)) && Units.ContainsKey(_oldUnit))
                    {
                        double.TryParse(tmp, out double v);
                        var tm = v * Units[_oldUnit].Item2;
                        tmp = tm.ToString("F0");
                    }
                    RealPara.ShowValue = tmp;
                }
                RaisePropertyChanged();
            }
        }
        private string _showValue = string.Empty;
        public string Unit { get; set; }
        private string _oldUnit = string.Empty;
        public bool IsReadOnly { get; set; }
        public bool IsFloat { get; set; }//是否转换数值格式

        public string Desc { get; set; }//标注备注类型参数
        public Visibility HasItem
        {

            get
            {
                return RealPara == null ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        public Visibility TextItem
        {
            get { return RealPara != null ? Visibility.Collapsed : Visibility.Visible; }
        }
        //当前Unit单位与值映射关系表
        private static Dictionary<string, (string, int)> Units = new Dictionary<string, (string, int)>()
        {
          {"mA",("Arms",1000)},
          {"0.1N", ("N·m", 10)},
          {"mΩ",("Ω",1000)},
          {"0.01mH",("mH",100)},
          {"Kg10-3",("Kg",1000) },
          {"mVpeak/mm/s L-L",("Vpeak/m/s L-L",1)},
          {"0.01mm",("mm",100) }
        };
        public ShowMotorInfo(RealParaItem rpi, bool convertUnit = false)
        {
            // IsFloat must be set before ConvertUnit, which reads it and clears it when the raw
            // unit has no entry in Units.
            IsFloat = (rpi != null) && convertUnit;
            if (rpi != null)
            {
                RealPara = rpi;
                Name = rpi.Name;
                IsReadOnly = rpi.IsReadOnly;
                _oldUnit = rpi.Unit;
                Unit = ConvertUnit(rpi);
            }
            // HasItem and TextItem depend only on RealPara, so they are raised once here after it
            // is set.
            RaisePropertyChanged(nameof(HasItem));
            RaisePropertyChanged(nameof(TextItem));

        }

        /// <summary>
        /// Shows RealPara's own value in the unit column's unit; only the text is set, nothing is
        /// pushed into RealPara or the project.
        /// </summary>
        public void ShowOwnValue()
        {
            // Needs RealPara set. When IsFloat is still true, the constructor found _oldUnit in
            // Units, so 1500 mA reads back as 1.5; unparsable text is shown unchanged.
            _showValue = RealPara.ShowValue;
            if (IsFloat && double.TryParse(_showValue, out double v))
                _showValue = (v / Units[_oldUnit].Item2).ToString();
            RaisePropertyChanged(nameof(ShowValue));
        }

        private string ConvertUnit(RealParaItem rpi)
        {
            if (!IsFloat)
                return rpi.Unit;
            if (Units.ContainsKey(rpi.Unit))
            {
                return Units[rpi.Unit].Item1;
            }
            else
            {
                IsFloat = false;
                return rpi.Unit;
            }
        }

        /// <summary>
        /// Copies each listed property of the parameter into a new RealParaItemSave, and its shorts
        /// through SetShorts; a null parameter gives null.
        /// </summary>
        public static RealParaItemSave GetParaItem(RealParaItem rpi)
        {
            if (rpi == null)
                return null;
            var rpis = new RealParaItemSave()
            {
                SerialNumber = rpi.SerialNumber,
                Name = rpi.Name,
                Unit = rpi.Unit,
                DefaultValue = rpi.DefaultValue,
                Max = rpi.Max,
                Min = rpi.Min,
                ModbusAddress = rpi.ModbusAddress,
                AxisFitMode = rpi.AxisFitMode,
                FitMode = rpi.FitMode,
                BitLength = rpi.BitLength,
                ChangeState = rpi.ChangeState,
                Description = rpi.Description,
                Hide = rpi.Hide,
                IsHex = rpi.IsHex,
                IsReadOnly = rpi.IsReadOnly,
                IsUnsigned = rpi.IsUnsigned,
                StartBit = rpi.StartBit,
                Type = rpi.Type
            };
            rpis.SetShorts(rpi.Shorts);
            return rpis;
        }
    }
}
