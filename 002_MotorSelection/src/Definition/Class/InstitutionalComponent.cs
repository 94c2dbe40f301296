/*
 * Reads the mechanism parts from the ConstValue.InstitutionalComponentXml entry in
 * ServoProject.ParaLibZip. It deserializes a temporary instance and takes over its Parts list.
 */
namespace MotorSelection.Definition.Class
{
    using Servo.BaseTool;
    using Servo.BaseTool.Tools;
    using Servo.Project;
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// 机构部件
    /// </summary>
    [Serializable]
    public class InstitutionalComponent
    {
        public List<Part> Parts;

        /// <summary>
        /// 读数据
        /// </summary>
        public void ReadInfoFormXml()
        {
            var projectFileSource = ServoProject.ParaLibZip.GetEntry(ConstValue.InstitutionalComponentXml);
            // Parts is replaced only when the entry exists, has content and deserializes to a
            // non-null object. Otherwise it keeps its earlier value, which is null before the
            // first successful read.
            if (projectFileSource != null && projectFileSource.Length > 0)
            {
                using (var xmlStream = projectFileSource.Open())
                {
                    var info = XmlHelper.LoadXml<InstitutionalComponent>(xmlStream);
                    if (info != null)
                    {
                        Parts = info.Parts;
                    }
                }
            }
        }
    }
}
