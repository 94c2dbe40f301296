/*
 * Starts the drive through DriveScript at /dev/ttyUSB0, in a run folder named by the process id,
 * and checks that AutoConnect finds it there at station 1 and stays connected. The finally block
 * disconnects before stopping the drive and deleting the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using Conn;
using Conn.Config;
using Xunit;

namespace Servo.Libs.Tests.Conn
{
    public class AutoConnectTests
    {
        /// <summary>
        /// Auto-connect lists the serial devices, so the drive stand-in is linked where a USB
        /// adapter appears.
        /// </summary>
        const string Port = "/dev/ttyUSB0";

        static string Drive(string command, string run) => Servo.Libs.Tests.Drive.DriveScript.Run(command, Port, run);

        [Fact]
        public void AutoConnect_FindsTheDriveOnItsPortAndStation()
        {
            var run = Path.Combine(Path.GetTempPath(), "servodrive-auto-" + Environment.ProcessId);
            Directory.CreateDirectory(run);
            // On start the script prints the port it linked, which must be the one auto-connect
            // will list.
            Assert.Equal(Port, Drive("start", run));
            var conn = new ConnManager();
            try
            {
                // A pseudo-terminal cannot carry parity.
                var config = new SerialPortConfig { Parity = Parity.None, ReadTimeout = 300 };
                conn.ConnectionConfig = config;
                var finished = new ManualResetEventSlim();
                var gotInfo = false;
                // Only a done flag of true sets the event; the wait is bounded at 60 seconds so a
                // scan that never ends fails the test instead of hanging.
                conn.AutoConnect(0, () => gotInfo = true, done => { if (done) finished.Set(); });
                Assert.True(finished.Wait(TimeSpan.FromSeconds(60)));
                Assert.True(gotInfo);
                Assert.Equal(Port, config.PortName);
                Assert.Equal(1, config.StationNo[0]);
                Assert.True(conn.Connection.IsConnected);
            }
            finally
            {
                conn.DisConnect();
                Drive("stop", run);
                Directory.Delete(run, true);
            }
        }
    }
}
