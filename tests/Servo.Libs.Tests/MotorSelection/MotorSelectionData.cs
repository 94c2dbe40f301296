using System;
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
    /// Reads the parts and motor catalogues from the parameter library the build puts beside the
    /// tests (data/ParaLib zipped), as the motor selection view does.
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
                ServoProject.ParaLibZip = ZipFile.OpenRead(ConstValue.XLibFile);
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
