/*
 * Holds one parameter's device value and edited value, both raw and as display text, with its
 * Modbus address, change state and a selection flag.
 */
namespace Servo.Project.Utility
{
    public class CompareWirteEntity
    {
        public string SerialNumber { get; set; }
        public short[] RealValue { get; set; }
        public short[] ModifiedValue { get; set; }
        public ushort ModbusAddress { get; set; }

        private string _real;
        /// <summary>
        /// Both display strings return empty instead of null.
        /// </summary>
        public string RealValueShow
        {
            get
            {
                return _real ?? string.Empty;
            }
            set { _real = value; }
        }

        private string? _modify;
        public string ModifiedValueShow
        {
            get
            {
                return _modify ?? string.Empty;
            }
            set { _modify = value; }
        }

        public int ChangeStates { get; set; }
        public bool IsChecked { get; set; }
    }
}
