using System.Linq;
using System.Runtime.InteropServices;
using Conn;
using Conn.Config;
using Servo.BaseTool.Enum;
using Xunit;

namespace Servo.Libs.Tests.Conn
{
    /// <summary>
    /// Runs against the EtherCAT stand-in (stubs/soem, built as soem.dll by Conn.csproj).
    /// </summary>
    public class EtherCatTests
    {
        [Fact]
        public void EtherCat_WritesAndReadsBackRegistersThroughTheSdoTunnel()
        {
            var name = Marshal.StringToHGlobalAnsi("standin0");
            Assert.Equal(1, SoemDllFunc.ec_init(name));
            Marshal.FreeHGlobal(name);
            Assert.Equal(1, SoemDllFunc.ec_config_init(0));
            Assert.Equal(1366u, SoemDllFunc.EctGetSlaveVendID(1));

            var conn = new ConnManager { ConnectionType = ConnectType.Ethernet };
            conn.ConnectionConfig = new EtherNetConfig { StationNo = { 1 } };
            Assert.True(conn.Connect());
            try
            {
                // 70 words go in blocks of 32, 32 and 6.
                var vals = Enumerable.Range(1, 70).Select(i => (short)(i * 7)).ToArray();
                Assert.Equal(ErrorCode.Success, conn.Write(0, 0x0300, vals));
                var back = new short[70];
                Assert.Equal(ErrorCode.Success, conn.ReadWords(0, 0x0300, back));
                Assert.Equal(vals, back);
            }
            finally
            {
                conn.CloseForm();
            }
        }
    }
}
