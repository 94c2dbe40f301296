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
