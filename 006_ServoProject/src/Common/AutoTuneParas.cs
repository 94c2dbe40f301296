/*
 * Loads status-register definitions and a list of related parameter serial numbers from the
 * NewStatusRegister.xml entry of the parameter library archive, then fits that list to the open
 * project. ReadStatusRegisterTypeXml copies both lists onto the instance from a freshly
 * deserialized copy. ServoStatusRegister and StatusValue are the XML shapes: a register's serial
 * number and texts, and its value entries, each with plain and _En text variants.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Servo.BaseTool;
using System.Xml.Serialization;
using Servo.BaseTool.Tools;

namespace Servo.Project.Common
{
    public class AutoTuneParas
    {
        [XmlArrayItem(typeof(ServoStatusRegister))]
        public List<ServoStatusRegister> AllRegisterTypes = new List<ServoStatusRegister>();
        public List<string> RelatedParas = new List<string>();

        public void ReadStatusRegisterTypeXml()
        {
            var result = GetAutoTuneParas("NewStatusRegister.xml");
            AllRegisterTypes = result.AllRegisterTypes;
            RelatedParas = result.RelatedParas;
        }

        private   AutoTuneParas GetAutoTuneParas(string fileName1)
        {
            // 要做屏蔽关闭电池的参数
            List<string> sNs = new List<string> { "P2-47", "P2-60", "P2-68", "P2-69", "P2-70" };
            var stream = ServoProject.ParaLibZip.GetEntry(fileName1);
            // A missing or zero-length archive entry yields null rather than an empty result.
            if (stream == null || stream.Length == 0) return null;

            AutoTuneParas results;
            using (Stream stream1 = stream.Open())
            {
                results = XmlHelper.LoadXml<AutoTuneParas>(stream1);
            }

            var barriers = results.RelatedParas;
            // For each listed serial number the current project lacks, its entry in RelatedParas
            // is swapped in place for the serial numbers SearchParams returns for it: with matches
            // X and Y, [A, P2-60, B] becomes [A, X, Y, B]. With no current project, or when the
            // project has the parameter, the list is left as is.
            sNs.ForEach(item =>
            {
                if (ServoView.ProjectManager.Instance.CurrentProject == null) return;
                if (ServoView.ProjectManager.Instance.CurrentProject.IsExistParam(item)) return; //该轴存在此参数
                int index = barriers.IndexOf(item);
                barriers.Remove(item);
                barriers.InsertRange(index, ServoView.ProjectManager.Instance.CurrentProject.SearchParams(item).Select(x => x.SerialNumber));
            });

            return new AutoTuneParas
            {
                AllRegisterTypes = results.AllRegisterTypes,
                RelatedParas = barriers,
            };
        }
    }


    public class ServoStatusRegister
    {
        public string SerialNumber { get; set; }
        public string NumberInfo { get; set; }

        public string NumberInfo_En { get; set; }

        [XmlArrayItem(typeof(StatusValue))]
        public List<StatusValue> StatusValue = new List<StatusValue>();
    }

    public class StatusValue
    {
        public int Value { get; set; }
        public string Commentate { get; set; }
        public string Commentate_En { get; set; }
        public string Classified { get; set; }

        public string Classified_En { get; set; }
    }
}
