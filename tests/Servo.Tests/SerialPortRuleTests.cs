/*
 * Checks that every stop-bits choice the settings dialog offers can be applied to a port. It fills
 * the private combStopBits list through InitStopBits by reflection, then hands each item's value
 * to InitSerialPort on a new SerialPort, where any exception fails the test.
 */
using System.IO.Ports;
using System.Reflection;
using System.Windows.Forms;
using CommonLib;
using Servo.SerialCommunication;
using Xunit;

namespace ServoTests
{
    /// <summary>
    /// The serial port settings dialog offers only stop bits that a port takes.
    /// </summary>
    public class SerialPortRuleTests
    {
        [Fact]
        public void EveryOfferedStopBitsSetsUpAPort()
        {
            var form = new SerialPortConfigForm(new SerialPortsConfig());
            typeof(SerialPortConfigForm).GetMethod("InitStopBits", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
            var stopBits = (ComboBox)typeof(SerialPortConfigForm).GetField("combStopBits", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

            // Without this, an empty list would pass the loop unchecked.
            Assert.NotEmpty(stopBits.Items);
            foreach (ItemStruct item in stopBits.Items)
            {
                new SerialPortsConfig { PortName = "COM1", BaudRate = 9600, DataBits = 8, StopBits = (int)item.Value }.InitSerialPort(new SerialPort(), 100);
            }
        }
    }
}
