/*
 * Two ConnManager checks: that ForceStopAuto, called from a ServoEvents.ProcessChanged handler at
 * progress 10, ends AutoConnect with no port chosen and no information read; and that a
 * SerialPortConfig survives a write and read through XmlHelper and clones its station list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading;
using Conn;
using Conn.Config;
using Servo.BaseTool;
using Servo.BaseTool.Events;
using Xunit;

namespace Servo.Libs.Tests.Conn
{
    public class ConnManagerTests
    {
        [Fact]
        public void ForceStopAuto_StopsTheScanBeforeTheNextPort()
        {
            var conn = new ConnManager();
            var config = (SerialPortConfig)conn.ConnectionConfig;
            var finished = new ManualResetEventSlim();
            var gotInfo = false;
            // Progress 10 is reported once the ports are listed, before the first port is tried.
            EventHandler<IntEventArgs> stop = (s, e) => { if (e.Value == 10) conn.ForceStopAuto(); };
            // ProcessChanged is static, so the handler is removed in finally; otherwise it would
            // stay subscribed during later tests.
            ServoEvents.ProcessChanged += stop;
            try
            {
                conn.AutoConnect(0, () => gotInfo = true, done => { if (done) finished.Set(); });
                // A forced stop must still call the done callback with true, or this wait fails
                // after 10 seconds.
                Assert.True(finished.Wait(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                ServoEvents.ProcessChanged -= stop;
            }
            Assert.False(gotInfo);
            Assert.Null(config.PortName);
        }

        [Fact]
        public void SerialConfig_RoundTripsThroughXml_AndClonesKeepTheirOwnStations()
        {
            // A Guid in the name keeps parallel runs from sharing the file.
            var path = Path.Combine(Path.GetTempPath(), $"serial-{Guid.NewGuid():N}.xml");
            var config = new SerialPortConfig { PortName = "/dev/ttyUSB3", BaudRate = 57600, Parity = Parity.None, StopBits = StopBits.One };
            Assert.True(Servo.BaseTool.Tools.XmlHelper.WriteXml(config, path));
            try
            {
                var read = SerialPortConfig.ReadXml(path);
                Assert.Equal("/dev/ttyUSB3", read.PortName);
                Assert.Equal(57600, read.BaudRate);
                Assert.Equal(StopBits.One, read.StopBits);
                // No station in the file means station 1.
                Assert.Equal(new List<int> { 1 }, read.StationNo);

                var clone = read.Clone();
                // Changing the clone's first station leaves the original at 1, so the two do not
                // share one list.
                clone.StationNo[0] = 2;
                Assert.Equal(1, read.StationNo[0]);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
