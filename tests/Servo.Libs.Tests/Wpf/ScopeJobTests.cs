using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Servo.BaseTool.Tools;
using Servo.Project.Utility;
using Xunit;

namespace Servo.Libs.Tests.Wpf
{
    /// <summary>
    /// The scope pages' files and tools below the views: .rsvm (real-time recording), .svm
    /// (triggered capture), the chart's Excel export and the FFT window's spectrum.
    /// </summary>
    public class ScopeJobTests
    {
        static string TempFile(string ext) => Path.Combine(Path.GetTempPath(), $"jobs2-{Guid.NewGuid():N}{ext}");

        /// <summary>
        /// ConOscillogramViewModel.StopRecord saves with RealTimeDataSave; OpenFile and
        /// MainWindowModel's open read it back and accept it only when CheckData holds.
        /// </summary>
        [Fact]
        public void Recording_SavedAsRsvm_OpensAgain()
        {
            var rec = new RealTimeDatas { sampFreq = 100, times = 200, today = "2026-12-13", hour = 17 };
            rec.ChannelSet.AddRange(new[] { "1595", "0", "0", "0" });
            rec.AxisSet.AddRange(new[] { 0, 0, 0, 0 });
            rec.SampData.Add(new List<double> { 1.5, -2.25, 3 });
            rec.SampData.AddRange(Enumerable.Range(0, 3).Select(_ => new List<double>()));
            var file = TempFile(".rsvm");
            try
            {
                new RealTimeDataSave().SaveSampleData(rec, file);
                var read = new RealTimeDataSave();
                read.ReadSampleData(file);

                var back = Assert.Single(read.saveSampData);
                Assert.True(back.CheckData());
                Assert.Equal(100m, back.sampFreq);
                Assert.Equal(rec.ChannelSet, back.ChannelSet);
                Assert.Equal(new[] { 1.5, -2.25, 3 }, back.SampData[0]);
            }
            finally { File.Delete(file); }
        }

        /// <summary>
        /// A manual-trigger capture (mode 1, as ConOscSingleViewModel keeps it) saved as .svm is
        /// accepted when opened (CheckData false), and a capture without a mode is refused.
        /// </summary>
        [Fact]
        public void ManualCapture_SavedAsSvm_OpensAgain()
        {
            var capture = new SampConfigAndData
            {
                SampMode = 1, SampFreq = "1000", SampTimes = "200", SampRatio = "10", ReadedFreq = 1000,
                SampData = new List<List<double>> { new List<double> { 0.5, 1, -1 } },
            };
            capture.ChannelConfig.Add(new List<int> { 0x063B, 0, 0, 0 });
            var file = TempFile(".svm");
            try
            {
                XmlHelper.WriteXml(capture, file);
                var back = XmlHelper.LoadXml<SampConfigAndData>(file);
                Assert.False(back.CheckData());
                Assert.Equal(capture.SampData[0], back.SampData[0]);
                Assert.Equal(0x063B, back.ChannelConfig[0][0]);

                back.SampMode = 0;
                Assert.True(back.CheckData());
            }
            finally { File.Delete(file); }
        }

        /// <summary>
        /// The chart's "export Excel" (DefaultPlot.ExportExcel) table through ExcelHelper: an .xlsx
        /// NPOI reads back, header row first, numbers as numeric cells.
        /// </summary>
        [Fact]
        public void ChartExport_WritesReadableXlsx()
        {
            var table = new DataTable();
            table.Columns.Add("Count", typeof(string));
            table.Columns.Add("Time (/s)", typeof(string));
            table.Columns.Add("Speed", typeof(string));
            table.Rows.Add("0", "0", "12.5");
            table.Rows.Add("1", "0.01", "");
            var file = TempFile(".xlsx");
            try
            {
                ExcelHelper.Export(table, file, true);
                using var fs = File.OpenRead(file);
                var sheet = new XSSFWorkbook(fs).GetSheetAt(0);
                Assert.Equal("Time (/s)", sheet.GetRow(0).GetCell(1).StringCellValue);
                Assert.Equal(CellType.Numeric, sheet.GetRow(1).GetCell(2).CellType);
                Assert.Equal(12.5, sheet.GetRow(1).GetCell(2).NumericCellValue);
                Assert.Equal(0.01, sheet.GetRow(2).GetCell(1).NumericCellValue);
                Assert.Equal(2, sheet.LastRowNum);
            }
            finally { File.Delete(file); }
        }

        /// <summary>
        /// SelectivityCurveForm's spectrum: a 50 Hz sine of amplitude 3 sampled at 1 kHz peaks at
        /// 50 Hz with about its amplitude.
        /// </summary>
        [Fact]
        public void CurveFft_FindsTheSineFrequency()
        {
            var data = Enumerable.Range(0, 1024).Select(i => 3 * Math.Sin(2 * Math.PI * 50 * i / 1000.0) + 7).ToArray();
            var curve = FFT.AmplitudeFrequencyGraphProcessing(data, 1000);

            int peak = curve[1].IndexOf(curve[1].Max());
            Assert.InRange(curve[0][peak], 48, 52);
            Assert.InRange(curve[1][peak], 2.0, 3.1);
        }
    }
}

namespace Servo.Libs.Tests.Wpf
{
    using global::Conn.Config;
    using Servo.Libs.Tests.Projects;
    using ServoView;

    [Collection("ProjectManager")]
    public class ScopeCaptureTests
    {
        readonly ProjectDrive _drive;

        public ScopeCaptureTests(ProjectDrive drive)
        {
            _drive = drive;
            _drive.Reset();
        }

        Servo.Project.Project Connect() => _drive.Online();

        /// <summary>
        /// Real-time scope, one float channel at 100 Hz: the rate written as CalcFreq does, the
        /// drive's sampling reset, then one pass of ReadCacheData through ChannelConfigAndData
        /// (new records since the last pass, read from the ring at 0x4000 and decoded).
        /// </summary>
        [Fact]
        public void RealTimeScope_ReadsNewRecordsFromTheRing()
        {
            var p = Connect();
            p.WriteParams(new List<ServoParaVal> { new("P8-00", 0x063B), new("P8-16", 1), new("P8-17", (short)(p.DeviceInfo.NaturalFrequency / 100)), new("P8-18", 100) }, true);
            var channel = new ChannelConfigAndData { Axis = 0 };
            channel.ChannelConfig.Add(new ChannelConfigInfo { ChannelConfig = 0x063B, ByteLength = 4, TotalIndex = 0, PartIndex = 0 });
            p.SampleReset();
            System.Threading.Thread.Sleep(300);

            var records = channel.GetOffset(100, 1);
            Assert.InRange(records, 10, 99);
            channel.RawData = p.ReadVals(0, channel.Address, (ushort)(records * channel.SumLength / 2)).ShortArrayToByteArray();
            channel.CalcCurveData();

            var curve = channel.GetCurveDataList(0);
            Assert.Equal(records, curve.Count);
            Assert.All(curve, y => Assert.InRange(y, -100.0, 100.0));
            Assert.Contains(curve, y => Math.Abs(y) > 10);

            p.WriteParams(new List<ServoParaVal> { new("P8-00", 0) }, true);
            ProjectManager.Instance.DisConnectCurrent();
        }
    }
}
