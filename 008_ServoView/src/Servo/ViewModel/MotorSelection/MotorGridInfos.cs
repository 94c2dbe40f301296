using System.Globalization;
using MotorSelection.Definition.Class;
using MotorSelection.Definition.Enum;

namespace Servo.ViewModel.MotorSelection
{
    /// <summary>
    /// One row of the part grid: a member's name, value and unit. An edited value or unit goes
    /// back into the member and raises ValueChanged (unless SetEvent is off while the grid is
    /// rebuilt).
    /// </summary>
    public class MotorGridInfos : BaseViewModel
    {
        /// <summary>
        /// Off while a grid is being filled, so its rows raise no ValueChanged.
        /// </summary>
        public static bool SetEvent = true;

        public static event EventHandler ValueChanged;

        private string _value;
        private string _unit;
        private ItemStruct _selValue;
        private Unit _selUnit;

        public string Name { get; set; }

        public string Value
        {
            get => _value;
            set
            {
                _value = value;
                RaisePropertyChanged(nameof(Value));
                if (Member != null && Member.UnitType != UnitProcess.UnitType.ForceRange
                    && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var val))
                {
                    Member.Val = val;
                }
                OnValueChanged();
            }
        }

        public string Unit
        {
            get => _unit;
            set
            {
                _unit = value;
                RaisePropertyChanged(nameof(Unit));
            }
        }

        public bool UnitReadOnly { get; set; }

        public bool ValueReadOnly { get; set; }

        public bool IsValueDropDown { get; set; }

        public bool IsUnitDropDown { get; set; }

        public UnitProcess.UnitType UnitType { get; set; }

        public PartMember Member { get; set; }

        /// <summary>
        /// Choices of a drop-down value (density, force range).
        /// </summary>
        public List<ItemStruct> Values { get; private set; } = new List<ItemStruct>();

        public List<Unit> Units { get; private set; } = new List<Unit>();

        public void SetValues(List<ItemStruct> values)
        {
            Values = values ?? new List<ItemStruct>();
            RaisePropertyChanged(nameof(Values));
        }

        public void SetUnits(List<Unit> units)
        {
            Units = units ?? new List<Unit>();
            RaisePropertyChanged(nameof(Units));
        }

        /// <summary>
        /// The chosen drop-down value: a force range stores its index, a density its number.
        /// </summary>
        public ItemStruct SelValue
        {
            get => _selValue;
            set
            {
                _selValue = value;
                RaisePropertyChanged(nameof(SelValue));
                if (value.Value == null)
                    return;
                if (Member != null)
                {
                    if (Member.UnitType == UnitProcess.UnitType.ForceRange)
                        Member.Val = value.IntValue;
                    else if (double.TryParse(value.Value?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var val))
                        Member.Val = val;
                }
                _value = value.StrValue;
                RaisePropertyChanged(nameof(Value));
                OnValueChanged();
            }
        }

        /// <summary>
        /// The chosen unit: the member's value is converted into it.
        /// </summary>
        public Unit SelUnit
        {
            get => _selUnit;
            set
            {
                _selUnit = value;
                RaisePropertyChanged(nameof(SelUnit));
                if (value == null || Member == null || value.Name == Member.Unit)
                    return;
                UnitProcess.RefreshVal(Member, value.Name);
                Unit = Member.Unit;
                _value = Math.Round(Member.Val, UnitProcess.FractionalPrecision).ToString(CultureInfo.InvariantCulture);
                RaisePropertyChanged(nameof(Value));
                OnValueChanged();
            }
        }

        private void OnValueChanged()
        {
            if (SetEvent)
                ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
