/*
 * Leaf of the parameter-group tree, holding serial-number strings. FindParams resolves each one
 * through FindParam, which throws for a name it cannot resolve; the parent node's lookup filters
 * such names out instead.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SFCModule.Utility;

namespace Servo.ServoPara
{
    public class ParmGroupLeafNode : ParmGroupNode
    {
        [XmlArrayItem(typeof(string))]
        public List<string> Items = new List<string>();

        public ParmGroupLeafNode(string str)
        {
            if (Lang.Nation == "zh-CHS")
            {
                Name = str;
            }
            else
            {
                Name_En = str;
            }
        }
        public ParmGroupLeafNode()
        {
        }

        public override List<RealParaItem> FindParams()
        {
            return Items.ConvertAll(s => ServoProject.BackgroundProject.AllParas.FindParam(s));
        }
    }
}
