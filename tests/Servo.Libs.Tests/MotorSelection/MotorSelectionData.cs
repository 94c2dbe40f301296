using System;
using System.Collections.Generic;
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

        /// <summary>
        /// Makes the current project motor -> reducer 1:2 -> timing belt -> horizontal ball screw,
        /// moved at 250 mm/s with 0.1 s ramps in a 1 s step; returns that step.
        /// </summary>
        public static MotionInfo ScrewBeltReducerProject()
        {
            var reducer = Part(10, "Reducer");
            reducer.Component.SetMembersVal("减速比", 2);
            MotorProject.CurProject = new global::MotorSelection.Definition.Class.Project
            {
                PartInfos = new List<PartInfo> { Part(0, null), reducer, Part(12, "SynchronousToothedBelt"), Part(1, "ScrewLevel") },
                MotionInfos = new List<MotionInfo>(),
                IsSpeedModel = false
            };
            MotorProject.CurProject.InitLevelSet();
            var step = new MotionInfo { TimeInterval = 1, AccelerationTime = 0.1, DecelerationTime = 0.1 };
            step.ChangeLoadSpeed(250, MotorProject.CurProject.MotorShaftData.V);
            MotorProject.CurProject.MotionInfos.Add(step);
            return step;
        }
    }
}
