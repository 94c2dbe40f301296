/*
 * Converts values between the units offered for each quantity and one standard unit per quantity.
 * InitNuit supplies the unit names for a UnitType. GetStandardVal turns an entered value into the
 * standard unit, and DataConversion turns a standard value into a chosen display unit. RefreshVal
 * rewrites a PartMember's Val and Unit in place when its unit changes. Each quantity has three
 * private helpers for these three jobs. All of them match units by exact string and leave any
 * unrecognised unit string unscaled.
 */
namespace MotorSelection.Definition.Enum
{
    using MotorSelection.Definition.Class;
    using Servo.BaseTool;
    using System.Collections.Generic;

    /// <summary>
    /// 单位处理
    /// </summary>
    public class UnitProcess
    {
        /// <summary>
        /// UI显示小数点的精度
        /// </summary>
        public static readonly int FractionalPrecision = 4;

        /// <summary>
        /// 单位
        /// </summary>
        [System.Serializable]
        public enum UnitType
        {
            LengthDistance, // 长度
            Time, // 时间
            Force, // 力
            Vector, // 质量
            AmountRotation, // 角度
            Torque, // 转矩
            Speed, // 速度
            Inertia, // 转动惯量
            SpeedRevolutions,
            Density, // 密度
            Acceleration, // 直线运动加速度
            AngularAcceleration,
            /// <summary>
            /// Count values are never scaled. GetStandardVal returns them as given, and
            /// DataConversion and RefreshVal have no case for them.
            /// </summary>
            Count,
            None,
            /// <summary>
            /// ForceDomain and ForceRange come after None, so their values follow it. Neither has a
            /// unit list or a conversion, so values of these types pass through unchanged.
            /// </summary>
            ForceDomain, // 计算出来的力 牛顿 N
            ForceRange, // 作用范围（全部/区间）
            /// <summary>
            /// The names from here down are aliases that share a value with an earlier member.
            /// Switches and comparisons therefore treat T exactly like Time, and Unitless and 说明
            /// like None. Enum.ToString on such a value may return either name.
            /// </summary>
            T = Time,
            S = SpeedRevolutions,
            v = Speed,
            L = LengthDistance,
            n = AmountRotation,
            a = Acceleration,
            alpha = AngularAcceleration,
            Unitless = None,
            说明 = None,
            角度区 = ForceRange,
        }

        /// <summary>
        /// 初始化所有单位
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<Unit> InitNuit(UnitType type)
        {
            // Types without a branch below, such as None, ForceDomain, ForceRange and their
            // aliases, get this empty list.
            var data = new List<Unit>();

            // Only some lists start with their standard unit. Density, inertia, force and speed
            // do. Length (standard cm), mass (kg), angle (degrees), revolution speed (r/min), time
            // (s) and torque (N·m) do not.
            if (type == UnitType.Density)
            {
                data = new ()
                {
                    new Unit ("g/cm^3", type),
                    new Unit ("kg/m^3", type)
                };
            }
            else if (type == UnitType.LengthDistance)
            {
                data = new ()
                {
                    new Unit ("mm", type),
                    new Unit ("cm", type),
                    new Unit ("m", type)
                };
            }
            else if (type == UnitType.Vector)
            {
                data = new ()
                {
                    new Unit ("g", type),
                    new Unit ("kg", type)
                };
            }
            else if (type == UnitType.Inertia)
            {
                data = new ()
                {
                    new Unit ("kg·cm^2", type),
                    new Unit ("kg·m^2", type)
                };
            }
            else if (type == UnitType.Count)
            {
                data = new ()
                {
                    new Unit ("个", type)
                };
            }
            else if (type == UnitType.Acceleration)
            {
                data = new ()
                {
                    new Unit ("m/s^2", type),
                    new Unit ("cm/s^2", type),
                    new Unit ("mm/s^2", type)
                };
            }
            else if (type == UnitType.AngularAcceleration)
            {
                data = new List<Unit>()
                {
                    new Unit ("rad/s^2", type),
                };
            }
            else if (type == UnitType.AmountRotation)
            {
                // The turn and degree names are looked up through LanguageManager. The converters
                // recognise only the literal 转 and rad, and treat any other name, including the
                // degree entry, as degrees.
                data = new List<Unit>()
                {
                    new Unit (LanguageManager.Instance.GetResoucesString("转"), type),
                    new Unit (LanguageManager.Instance.GetResoucesString("度"), type),
                    new Unit ("rad", type)
                };
            }
            else if (type == UnitType.Force)
            {
                data = new List<Unit>()
                {
                    new Unit ("N", type),
                    new Unit ("mN", type),
                    new Unit ("kgf", type),
                    new Unit ("gf", type),
                };
            }
            else if (type == UnitType.Speed)
            {
                data = new List<Unit>()
                {
                    new Unit ("mm/s", type),
                    new Unit ("cm/s", type),
                    new Unit ("m/s", type),
                    new Unit ("m/min", type)
                };
            }
            else if (type == UnitType.SpeedRevolutions)
            {
                // This is the only list with a Chinese character inside a literal unit name. The
                // SpeedRevolutions converters compare against the same literal 度/s.
                data = new List<Unit>()
                {
                    new Unit ("r/s", type),
                    new Unit ("rad/s", type),
                    new Unit ("r/min", type),
                    new Unit ("度/s", type)
                };
            }
            else if (type == UnitType.Time)
            {
                data = new List<Unit>()
                {
                    new Unit ("ms", type),
                    new Unit ("s", type),
                    new Unit ("min", type)
                };
            }
            else if (type == UnitType.Torque)
            {
                data = new List<Unit>()
                {
                    new Unit ("N·mm", type),
                    new Unit ("N·m", type),
                    new Unit ("kgf·cm", type),
                    new Unit ("kgf·m", type),
                    new Unit ("gf·cm^2", type)
                };
            }

            return data;
        }

        /// <summary>
        /// 数据转换,将数据从标准单位显示为选择的单位
        /// </summary>
        /// <param name="val">标准数值</param>
        /// <param name="unit">要显示的单位</param>
        /// <param name="type">单位类型</param>
        /// <returns>要显示的结果</returns>
        public static double DataConversion(double val,string unit, UnitType type)
        {
            // tmp starts as val, so types with no case, such as Count, AngularAcceleration and
            // None, come back unchanged.
            var tmp = val;
            switch (type)
            {
                case UnitType.Density: tmp = DensityConversion(val, unit); break;
                case UnitType.LengthDistance: tmp = LengthDistanceConversion(val, unit); break;
                case UnitType.Vector: tmp = VectorConversion(val, unit); break;
                case UnitType.Inertia: tmp = InertiaConversion(val, unit); break;
                case UnitType.AmountRotation: tmp = AmountRotationConversion(val, unit); break;
                case UnitType.Force: tmp = ForceConversion(val, unit); break;
                case UnitType.Speed: tmp = SpeedConversion(val, unit); break;
                case UnitType.SpeedRevolutions: tmp = SpeedRevolutionsConversion(val, unit); break;
                case UnitType.Time: tmp = TimeConversion(val, unit); break;
                case UnitType.Torque: tmp = TorqueConversion(val, unit); break;
                case UnitType.Acceleration: tmp = AccelerationConversion(val, unit); break;
                default: break;
            }

            return tmp;
        }

        /// <summary>
        /// 刷新val
        /// </summary>
        /// <param name="p"></param>
        /// <param name="newUnit"></param>
        public static void RefreshVal(PartMember p, string newUnit)
        {
            // A null member is ignored and nothing is reported.
            if (p == null)
            {
                return;
            }

            var type = p.UnitType;
            // Each helper receives Val and Unit by ref, so it rewrites both fields of p directly.
            // For types without a case, Val and Unit stay as they were and newUnit is ignored.
            switch (type)
            {
                    case UnitType.Density: DensityConversion(ref p.Val, ref p.Unit,newUnit); break;
                    case UnitType.LengthDistance: LengthDistanceConversion(ref p.Val, ref p.Unit, newUnit); break;
                    case UnitType.Vector: VectorConversion(ref p.Val, ref p.Unit, newUnit); break;
                    case UnitType.Inertia: InertiaConversion(ref p.Val, ref p.Unit, newUnit); break;
                    case UnitType.AmountRotation: AmountRotationConversion(ref p.Val, ref p.Unit, newUnit); break;
                    case UnitType.Force: ForceConversion(ref p.Val, ref p.Unit, newUnit); break;
                    case UnitType.Speed: SpeedConversion(ref p.Val, ref p.Unit, newUnit); break;
                    case UnitType.SpeedRevolutions: SpeedRevolutionsConversion(ref p.Val, ref p.Unit, newUnit); break;
                    case UnitType.Time: TimeConversion(ref p.Val, ref p.Unit, newUnit); break;
                    case UnitType.Torque: TorqueConversion(ref p.Val, ref p.Unit, newUnit); break;
                    case UnitType.Acceleration: AccelerationConversion(ref p.Val, ref p.Unit, newUnit); break;
                    default: break;
            }
        }

        /// <summary>
        /// 数据转换,将数据从其他转为标准单位
        /// </summary>
        /// <param name="val">标准数值</param>
        /// <param name="unit">要转换的单位</param>
        /// <param name="type">单位类型</param>
        /// <returns>要显示的结果</returns>
        public static double GetStandardVal(double val, string unit, UnitType type)
        {
            // Count and AngularAcceleration are listed explicitly but return val just as the
            // default does. AngularAcceleration offers only rad/s^2, so no scaling is needed.
            switch (type)
            {
                case UnitType.Density: return DensityStandardConversion(val, unit);
                case UnitType.LengthDistance: return LengthDistanceStandardConversion(val, unit);
                case UnitType.Vector: return VectorStandardConversion(val, unit);
                case UnitType.Inertia: return InertiaStandardConversion(val, unit);
                case UnitType.AmountRotation: return AmountRotationStandardConversion(val, unit);
                case UnitType.Force:  return ForceStandardConversion(val, unit);
                case UnitType.Speed:  return SpeedStandardConversion(val, unit);
                case UnitType.SpeedRevolutions:  return SpeedRevolutionsStandardConversion(val, unit);
                case UnitType.Time:  return TimeStandardConversion(val, unit);
                case UnitType.Torque:  return TorqueStandardConversion(val, unit);
                case UnitType.Count:  return val;
                case UnitType.AngularAcceleration: return val;
                case UnitType.Acceleration: return AccelerationStandardConversion(val, unit);
                default: return val;
            }
        }

        #region 具体单位转换

        #region 密度

        /// <summary>
        /// Like every in-place helper below, this returns at once when the units match. val then
        /// keeps its exact value, with no rounding from scaling there and back.
        /// </summary>
        private static void DensityConversion(ref double val,ref string oldUnit, string newUnit)
        {
            if (oldUnit == newUnit)
            {
                return;
            }

            // The old value is first brought to the standard g/cm^3, for example 7850 kg/m^3
            // becomes 7.85. The next check then scales it to newUnit. This two-step form lets any
            // pair of listed units convert through the standard one.
            if (oldUnit == "kg/m^3")
            {
                val /= System.Math.Pow(10, 3);
            }

            if (newUnit == "kg/m^3")
            {
                val *= System.Math.Pow(10, 3);
            }

            // Through RefreshVal, oldUnit is the member's own Unit field, so the recorded unit
            // changes together with the value.
            oldUnit = newUnit;
        }

        /// <summary>
        /// Entered kg/m^3 values are divided by 1000 to reach g/cm^3. g/cm^3 and unknown strings
        /// pass through unchanged.
        /// </summary>
        private static double DensityStandardConversion(double val, string unit)
        {
            if (unit == "kg/m^3")
            {
                val /= System.Math.Pow(10, 3);
            }
            
            return val;
        }
        
        /// <summary>
        /// Inverse of the method above: a standard 7.85 shown in kg/m^3 is 7850.
        /// </summary>
        private static double DensityConversion(double val, string unit)
        {
            if (unit == "kg/m^3")
            {
                val *= System.Math.Pow(10, 3);
            }
            return val;
        }

        #endregion 密度

        #region 长度

        /// <summary>
        /// mm/cm/m
        /// </summary>
        /// <param name="val"></param>
        /// <param name="oldUnit"></param>
        /// <param name="newUnit"></param>
        private static void LengthDistanceConversion(ref double val, ref string oldUnit, string newUnit)
        {
            if (oldUnit == newUnit)
            {
                return;
            }

            // The standard is cm. m is multiplied by 100 and mm divided by 10 before the new unit
            // is applied. For example, 2 m becomes 200 cm, then 2000 if newUnit is mm.
            if (oldUnit == "m")
            {
                val *= 100;
            }

            if (oldUnit == "mm")
            {
                val /= 10;
            }

            if (newUnit == "m")
            {
                val /= 100;
            }

            if (newUnit == "mm")
            {
                val *= 10;
            }

            oldUnit = newUnit;
        }

        /// <summary>
        /// Example: 25 mm entered becomes 2.5 in standard cm. cm and unrecognised strings are
        /// returned as given.
        /// </summary>
        private static double LengthDistanceStandardConversion(double val,string unit)
        {
            if (unit == "m")
            {
                val *= 100;
                return val;
            }

            if (unit == "mm")
            {
                val /= 10;
                return val;
            }

            return val;
        }

        /// <summary>
        /// Inverse of the standard conversion: 2.5 cm shown in mm is 25, and in m is 0.025.
        /// </summary>
        private static double LengthDistanceConversion(double val, string unit)
        {
            if (unit == "m")
            {
                val /= 100;
                return val;
            }

            if (unit == "mm")
            {
                val *= 10;
                return val;
            }

            return val;
        }

        #endregion 长度
        
        #region 质量

        private static void VectorConversion(ref double val, ref string oldUnit, string newUnit)
        {
            if (oldUnit == newUnit)
            {
                return;
            }

            // The standard is kg, so grams are divided by 1000 first. For example, 1500 g becomes
            // 1.5 before any new unit is applied.
            if (oldUnit == "g")
            {
                val /= System.Math.Pow(10, 3);
            }

            if (newUnit == "g")
            {
                val *= System.Math.Pow(10, 3);
            }

            oldUnit = newUnit;
        }

        /// <summary>
        /// g is the only unit scaled here. kg and unknown strings pass through unchanged.
        /// </summary>
        private static double VectorStandardConversion(double val, string unit)
        {
            if (unit == "g")
            {
                val /= System.Math.Pow(10, 3);
            }

            return val;
        }

        private static double VectorConversion(double val, string unit)
        {
            if (unit == "g")
            {
                val *= System.Math.Pow(10, 3);
            }

            return val;
        }

        #endregion 质量

        #region  转动惯量

        /// <summary>
        /// 转动惯量,kg·cm^2,kg·m^2
        /// </summary>
        /// <param name="val"></param>
        /// <param name="oldUnit"></param>
        /// <param name="newUnit"></param>
        private static void InertiaConversion(ref double val, ref string oldUnit, string newUnit)
        {
            if (oldUnit == newUnit)
            {
                return;
            }

            // The standard is kg·cm^2, and 1 kg·m^2 equals 10^4 kg·cm^2. So 0.0002 kg·m^2 becomes
            // 2, and dividing by 10^4 below reverses it.
            if (oldUnit == "kg·m^2")
            {
                val *= System.Math.Pow(10, 4);
            }

            if (newUnit == "kg·m^2")
            {
                val /= System.Math.Pow(10, 4);
            }

            oldUnit = newUnit;
        }

        private static double InertiaStandardConversion(double val,string unit)
        {
            if (unit == "kg·m^2")
            {
                val *= System.Math.Pow(10, 4);
                return val;
            }

            return val;
        }

        /// <summary>
        /// The middle dot in kg·m^2 must match the InitNuit string character for character, because
        /// string == compares ordinally.
        /// </summary>
        private static double InertiaConversion(double val, string unit)
        {
            if (unit == "kg·m^2")
            {
                val /= System.Math.Pow(10, 4);
                return val;
            }

            return val;
        }

        #endregion 转动惯量

        #region 角度

        /// <summary>
        /// 角度,转,度，rad
        /// </summary>
        /// <param name="val"></param>
        /// <param name="oldUnit"></param>
        /// <param name="newUnit"></param>
        private static void AmountRotationConversion(ref double val, ref string oldUnit, string newUnit)
        {
            if (oldUnit == newUnit)
            {
                return;
            }

            // Degrees are the standard. 转 is multiplied by 360 and rad by 180/π, so 0.5 转 becomes
            // 180 before the new unit is applied.
            if (oldUnit == "转")
            {
                val *= 360;
            }

            if (oldUnit == "rad")
            {
                val = val * 180 /System.Math.PI;
            }

            // For example, 720 degrees converted to 转 is 2.
            if (newUnit == "转")
            {
                val /= 360;
            }

            if (newUnit == "rad")
            {
                val /= 57.29577951308232;
            }

            oldUnit = newUnit;
        }

        private static double AmountRotationStandardConversion(double val, string unit)
        {
            if (unit == "转")
            {
                val *= 360;
            }

            if (unit == "rad")
            {
                val = val * 180 /System.Math.PI;
            }

            return val;
        }

        /// <summary>
        /// The rad branch divides by (180 / Math.PI), the exact inverse of the rad branch in the
        /// standard conversion.
        /// </summary>
        private static double AmountRotationConversion(double val, string unit)
        {
            if (unit == "转")
            {
                val /= 360;
            }

            if (unit == "rad")
            {
                val /= (180 /System.Math.PI);
            }

            return val;
        }

        #endregion 角度

        #region 力量

        /// <summary>
        /// 力量,N，mN, kgf，gf
        /// </summary>
        /// <param name="val"></param>
        /// <param name="oldUnit"></param>
        /// <param name="newUnit"></param>
        private static void ForceConversion(ref double val, ref string oldUnit, string newUnit)
        {
            if (oldUnit == newUnit)
            {
                return;
            }

            // N is the standard. mN is divided by 1000, kgf is multiplied by DataInteraction.G,
            // and gf is multiplied by G and divided by 1000. For example, 500 mN becomes 0.5 N.
            if (oldUnit == "mN")
            {
                val /= 1000;
            }

            if (oldUnit == "kgf")
            {
                val *= DataInteraction.G;
            }

            if (oldUnit == "gf")
            {
                val = val * DataInteraction.G / 1000;
            }

            if (newUnit == "mN")
            {
                val *= 1000;
            }

            if (newUnit == "kgf")
            {
                val /= DataInteraction.G;
            }

            if (newUnit == "gf")
            {
                // The parentheses make this a division by G/1000, which undoes the gf step above.
                val /= (DataInteraction.G / 1000);
            }

            oldUnit = newUnit;
        }

        private static double ForceStandardConversion(double val, string unit)
        {
            if (unit == "mN")
            {
                val /= 1000;
                return val;
            }

            if (unit == "kgf")
            {
                val *= DataInteraction.G;
                return val;
            }

            if (unit == "gf")
            {
                val = val * DataInteraction.G / 1000;
                return val;
            }

            return val;
        }

        /// <summary>
        /// Reverse of ForceStandardConversion: 0.5 N shown in mN is 500. N and unknown strings are
        /// returned unchanged.
        /// </summary>
        private static double ForceConversion(double val, string unit)
        {
            if (unit == "mN")
            {
                val *= 1000;
                return val;
            }

            if (unit == "kgf")
            {
                val /= DataInteraction.G;
                return val;
            }

            if (unit == "gf")
            {
                val /= (DataInteraction.G / 1000);
                return val;
            }

            return val;
        }

        #endregion 力量

        #region 速度

        /// <summary>
        /// 速度:m/s, cm/s,m/min
        /// </summary>
        /// <param name="val"></param>
        /// <param name="oldUnit"></param>
        /// <param name="newUnit"></param>
        private static void SpeedConversion(ref double val, ref string oldUnit, string newUnit)
        {
            if (oldUnit == newUnit)
            {
                return;
            }

            // mm/s is the standard. m/s is multiplied by 1000, cm/s by 10, and m/min by 1000/60.
            // For example, 6 m/min becomes 100 mm/s.
            if (oldUnit == "m/s")
            {
                val *= 1000;
            }

            if (oldUnit == "cm/s")
            {
                val *= 10;
            }

            if (oldUnit == "m/min")
            {
                val = val * 1000 / 60;
            }

            if (newUnit == "m/s")
            {
                val /= 1000;
            }

            if (newUnit == "cm/s")
            {
                val /= 10;
            }

            if (newUnit == "m/min")
            {
                // Reverse of the m/min step above: 100 mm/s becomes 6 m/min.
                val = val * 60 / 1000;
            }

            oldUnit = newUnit;
        }

        private static double SpeedStandardConversion(double val, string unit)
        {
            if (unit == "m/s")
            {
                val *= 1000;
                return val;
            }

            if (unit == "cm/s")
            {
                val *= 10;
                return val;
            }

            if (unit == "m/min")
            {
                val = val * 1000 / 60;
                return val;
            }

            return val;
        }

        /// <summary>
        /// Each branch returns at once, so exactly one factor is applied per call. mm/s and unknown
        /// strings are left as given.
        /// </summary>
        private static double SpeedConversion(double val, string unit)
        {
            if (unit == "m/s")
            {
                val /= 1000;
                return val;
            }

            if (unit == "cm/s")
            {
                val /= 10;
                return val;
            }

            if (unit == "m/min")
            {
                val = val * 60 / 1000;
                return val;
            }

            return val;
        }
        
        /// <summary>
        /// 角速度:r/s, rad/s, r/min
        /// </summary>
        /// <param name="val"></param>
        /// <param name="oldUnit"></param>
        /// <param name="newUnit"></param>
        private static void SpeedRevolutionsConversion(ref double val, ref string oldUnit, string newUnit)
        {
            if (oldUnit == newUnit)
            {
                return;
            }

            // r/min is the standard. r/s is multiplied by 60 and rad/s by 30/π. 度/s is divided by
            // 6, since one turn per minute is 360 degrees per 60 s. For example, 30 度/s becomes 5
            // r/min.
            if (oldUnit == "r/s")
            {
                val *= 60;
            }

            if (oldUnit == "rad/s")
            {
                val = val * 30 / System.Math.PI;
            }

            if (oldUnit == "度/s")
            {
                val /= 6;
            }

            if (newUnit == "r/s")
            {
                val /= 60;
            }

            if (newUnit == "rad/s")
            {
                // Multiplying by π/30 turns r/min into rad/s. For example, 60 r/min gives about
                // 6.283 rad/s.
                val = val * System.Math.PI / 30;
            }

            if (newUnit == "度/s")
            {
                val *= 6;
            }

            oldUnit = newUnit;
        }

        /// <summary>
        /// Example: 2 r/s entered becomes 120 r/min, and 12 度/s becomes 2 r/min.
        /// </summary>
        private static double SpeedRevolutionsStandardConversion(double val, string unit)
        {
            if (unit == "r/s")
            {
                val *= 60;
                return val;
            }

            if (unit == "rad/s")
            {
                val = val * 30 / System.Math.PI;
                return val;
            }

            if (unit == "度/s")
            {
                val /= 6;
                return val;
            }

            return val;
        }

        private static double SpeedRevolutionsConversion(double val, string unit)
        {
            if (unit == "r/s")
            {
                val /= 60;
                return val;
            }

            if (unit == "rad/s")
            {
                val = val * System.Math.PI / 30;
                return val;
            }

            if (unit == "度/s")
            {
                val *= 6;
                return val;
            }

            return val;
        }

        #endregion 速度

        #region 时间

        /// <summary>
        /// 时间:ms,s,min
        /// </summary>
        /// <param name="val"></param>
        /// <param name="oldUnit"></param>
        /// <param name="newUnit"></param>
        private static void TimeConversion(ref double val, ref string oldUnit, string newUnit)
        {
            if (oldUnit == newUnit)
            {
                return;
            }

            // Seconds are the standard. 1500 ms becomes 1.5 s and 2 min becomes 120 s before the
            // new unit is applied.
            if (oldUnit == "ms")
            {
                val /= 1000;
            }

            if (oldUnit == "min")
            {
                val *= 60;
            }

            if (newUnit == "ms")
            {
                val *= 1000;
            }

            if (newUnit == "min")
            {
                val /= 60;
            }

            oldUnit = newUnit;
        }

        /// <summary>
        /// ms and min are the only units scaled. s and unknown strings pass through unchanged.
        /// </summary>
        private static double TimeStandardConversion(double val, string unit)
        {
            if (unit == "ms")
            {
                val /= 1000;
                return val;
            }

            if (unit == "min")
            {
                val *= 60;
                return val;
            }

            return val;
        }

        /// <summary>
        /// Inverse of TimeStandardConversion: 1.5 s shown in ms is 1500, and in min is 0.025.
        /// </summary>
        private static double TimeConversion(double val, string unit)
        {
            if (unit == "ms")
            {
                val *= 1000;
                return val;
            }

            if (unit == "min")
            {
                val /= 60;
                return val;
            }

            return val;
        }

        #endregion 时间

        #region 力矩

        /// <summary>
        /// 力矩:N·mm,N·m, kgf·cm, kgf·m,gf·cm^2
        /// </summary>
        /// <param name="val"></param>
        /// <param name="oldUnit"></param>
        /// <param name="newUnit"></param>
        private static void TorqueConversion(ref double val, ref string oldUnit, string newUnit)
        {
            if (oldUnit == newUnit)
            {
                return;
            }

            // N·m is the standard. N·mm is divided by 1000, kgf·cm is multiplied by G/100, and
            // kgf·m is multiplied by G, all using DataInteraction.G.
            if (oldUnit == "N·mm")
            {
                val /= 1000;
            }

            if (oldUnit == "kgf·cm")
            {
                val = val * DataInteraction.G / 100;
            }

            if (oldUnit == "kgf·m")
            {
                val *= DataInteraction.G;
            }

            // gf·cm^2 (gram-force centimetre) is scaled by G / 10^5; this factor must stay the exact inverse of the divide
            // below, and of the ones in the other two torque methods, so round trips keep the
            // value.
            if (oldUnit == "gf·cm^2")
            {
                val = val * DataInteraction.G / 100000;
            }

            if (newUnit == "N·mm")
            {
                val *= 1000;
            }

            if (newUnit == "kgf·cm")
            {
                // The parentheses make the divisor G/100, which undoes the kgf·cm step above.
                val /= (DataInteraction.G / 100);
            }

            if (newUnit == "kgf·m")
            {
                val /= DataInteraction.G;
            }

            if (newUnit == "gf·cm^2")
            {
                val /= (DataInteraction.G / 100000);
            }

            oldUnit = newUnit;
        }

        /// <summary>
        /// Example: 2500 N·mm entered becomes 2.5 N·m. N·m and unknown strings are returned
        /// unchanged.
        /// </summary>
        private static double TorqueStandardConversion(double val, string unit)
        {
            if (unit == "N·mm")
            {
                val /= 1000;
                return val;
            }

            if (unit == "kgf·cm")
            {
                val = val * DataInteraction.G / 100;
                return val;
            }

            if (unit == "kgf·m")
            {
                val *= DataInteraction.G;
                return val;
            }

            if (unit == "gf·cm^2")
            {
                val = val * DataInteraction.G / 100000;
                return val;
            }

            return val;
        }

        private static double TorqueConversion(double val, string unit)
        {
            if (unit == "N·mm")
            {
                val *= 1000;
                return val;
            }

            if (unit == "kgf·cm")
            {
                // A compound assignment evaluates its whole right side first, so this divides by
                // G/100, just like the parenthesised form in the in-place method.
                val /= DataInteraction.G / 100;
                return val;
            }

            if (unit == "kgf·m")
            {
                val /= DataInteraction.G;
                return val;
            }

            if (unit == "gf·cm^2")
            {
                // For the same reason this divides by G/100000 and reverses the gf·cm^2 branch of
                // TorqueStandardConversion.
                val /= DataInteraction.G / 100000;
                return val;
            }

            return val;
        }

        #endregion 力矩

        #region 直线运动加速度


        /// <summary>
        /// The standard acceleration unit is mm/s^2, even though m/s^2 is listed first. For
        /// example, 2 m/s^2 is scaled by 1000 and becomes 2000.
        /// </summary>
        private static void AccelerationConversion(ref double val, ref string oldUnit, string newUnit)
        {
            if (oldUnit == newUnit)
            {
                return;
            }

            if (oldUnit == "m/s^2")
            {
                val *= 1000;
            }

            // The cm/s^2 step multiplies by 10, which together with m/s^2 fixes the ratio between
            // the two.
            if (oldUnit == "cm/s^2")
            {
                val *= 10;
            }

            // The reverse steps run after both source checks. For example, 50 cm/s^2 becomes 500
            // mm/s^2 and then 0.5 m/s^2.
            if (newUnit == "m/s^2")
            {
                val /= 1000;
            }

            if (newUnit == "cm/s^2")
            {
                val /= 10;
            }

            oldUnit = newUnit;
        }

        /// <summary>
        /// Entered values reach mm/s^2 here: 50 cm/s^2 becomes 500. mm/s^2 and unknown strings are
        /// unchanged.
        /// </summary>
        private static double AccelerationStandardConversion(double val, string unit)
        {
            if (unit == "m/s^2")
            {
                val *= 1000;
                return val;
            }

            if (unit == "cm/s^2")
            {
                val *= 10;
                return val;
            }

            return val;
        }

        /// <summary>
        /// Inverse of the method above: 500 mm/s^2 shown in m/s^2 is 0.5, and in cm/s^2 is 50.
        /// </summary>
        private static double AccelerationConversion(double val, string unit)
        {
            if (unit == "m/s^2")
            {
                val /= 1000;
                return val;
            }

            if (unit == "cm/s^2")
            {
                val /= 10;
                return val;
            }

            return val;
        }

        #endregion
        #endregion 具体单位转换
    }
}
