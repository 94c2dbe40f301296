/*
 * Base node of a parameter-group tree for XML serialization, with both derived node types
 * registered; the base FindParams throws a translated exception.
 */
namespace Servo.ServoPara
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using SFCModule.Utility;

    [XmlInclude(typeof (ParmGroupChildNode))]
    [XmlInclude(typeof (ParmGroupLeafNode))]
    public class ParmGroupNode
    {
        public string Name { get; set; }
        public string Name_En { get; set; }

        public virtual List<RealParaItem> FindParams ()
        {
            throw new Exception(Lang.Tr("未实现"));
        }
    }
}
