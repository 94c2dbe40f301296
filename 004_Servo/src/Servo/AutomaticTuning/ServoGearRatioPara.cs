/*
 * Holds a Modbus serial number together with an array of short values; the empty constructor lets
 * serializers create it, and the other one fills both fields.
 */
using Servo.ServoPara;
using System.Windows.Forms;
using CommonLib;
using System.Xml.Serialization;
using SFCModule;
using ZedGraph;

namespace Servo.AutomaticTuning
{
    public class ServoGearRatioPara 
    { 
        public ushort SerialNumberModbus;
        public short[] Value;  

        public ServoGearRatioPara()
        {
        }

        public ServoGearRatioPara(ushort serialNumber, short[] val)
        {
            SerialNumberModbus = serialNumber;
            Value = val;
        }
    }
}
