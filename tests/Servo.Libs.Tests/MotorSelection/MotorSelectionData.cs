using System;
using System.IO;
using System.IO.Compression;
using MotorSelection;
using MotorSelection.ComponentCalculation;
using MotorSelection.Definition.Class;
using MotorSelection.Definition.Enum;
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using Servo.Project;

namespace Servo.Libs.Tests.MotorSelection
{
    /// <summary>
    /// Puts data/MotorSelection's two catalogues into the parameter library zip, as the build does,
    /// and reads them through 002.
    /// </summary>
    internal static class MotorSelectionData
    {
        private static readonly object Locker = new object();
        private static bool _loaded;

        public static void Load()
        {
            lock (Locker)
            {
                if (_loaded) return;
                var dir = AppContext.BaseDirectory;
                while (!Directory.Exists(Path.Combine(dir, "data", "MotorSelection")))
                    dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
                dir = Path.Combine(dir, "data", "MotorSelection");
                var ms = new MemoryStream();
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                {
                    zip.CreateEntryFromFile(Path.Combine(dir, "InstitutionalComponent.xml"), ConstValue.InstitutionalComponentXml);
                    zip.CreateEntryFromFile(Path.Combine(dir, "MotorInfos.xml"), ConstValue.MotorInfosXml);
                }
                ms.Position = 0;
                ServoProject.ParaLibZip = new ZipArchive(ms, ZipArchiveMode.Read);
                DataInteraction.PartInfo.ReadInfoFormXml();
                MotorInformation.MotorInfos.ReadFromXml(MotorSelectionToolType.Standard);
                _loaded = true;
            }
        }

        /// <summary>
        /// A copy of catalogue part num with the calculator DataInteraction.InitPartsInfoList gives it
        /// (InitPartsInfoList also loads the part pictures, which needs WPF).
        /// </summary>
        public static PartInfo Part(int num, string calculator)
        {
            Load();
            var type = calculator == null ? null : typeof(IDataProcess).Assembly.GetType("MotorSelection.ComponentCalculation." + calculator, true);
            return new PartInfo
            {
                Component = Clone.SerialClone(DataInteraction.PartInfo.Parts.Find(p => p.Num == num)),
                Calculation = type == null ? null : (IDataProcess)Activator.CreateInstance(type)
            };
        }
    }
}
