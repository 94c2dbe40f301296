/*
 * Inner node of a parameter-group tree read from XML files in the parameter library zip; it holds
 * child nodes and leaves of serial numbers. ReadAllGroupXml loads one tree per file under a folder
 * into project.AllGroupParas. The Init methods then rewrite each leaf holding a single entry into
 * the serial numbers that entry selects, and drop leaves that select nothing. FindParams flattens
 * the tree and resolves the names through ServoProject.BackgroundProject.AllParas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SFCModule.Utility;

namespace Servo.ServoPara
{
    public class ParmGroupChildNode : ParmGroupNode
    {
        [XmlArrayItem(typeof(ParmGroupNode))]
        public List<ParmGroupNode> Childs = new List<ParmGroupNode>();

        /// <summary>
        /// Sets only the name field for the current language; the other one stays null.
        /// </summary>
        public ParmGroupChildNode(string str)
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
        /// <summary>
        /// Parameterless constructor needed by XmlSerializer.
        /// </summary>
        public ParmGroupChildNode()
        {
        }

     
        readonly List<string> _allFileNames = new List<string>();

        /// <summary>
        /// 参数索引的重要接口
        /// 将原先参数组里的参数进行筛选
        /// </summary>
        /// <param name="allParams"></param>
        public void InitOverView(AllParameter allParams)
        {
            InitGroupParams(GroupParams.OverView, allParams);
        }

        public void InitFunctionalGroup(AllParameter allParams)
        {
            InitGroupParams(GroupParams.FunctionalGroup, allParams);
        }
        public void InitGainAdjustment(AllParameter allParams)
        {
            InitGroupParams(GroupParams.GainAdjustment, allParams);
        }

        /// <summary>
        /// 根据匹配模式进行初始化
        /// </summary>
        /// <param name="groupType"></param>
        /// <param name="allParams"></param>
        void InitGroupParams(GroupParams groupType, AllParameter allParams)
        {
            // Leaves are removed after the loop, because removing from Childs while indexing it
            // would skip entries.
            var removeChilds = new List<ParmGroupNode>();
            for (var i = 0; i < Childs.Count; i++)
            {
                var node = Childs[i] as ParmGroupChildNode;
                if (node != null)
                {
                    if(groupType == GroupParams.OverView)
                        node.InitOverView(allParams);
                    else if (groupType == GroupParams.FunctionalGroup)
                        node.InitFunctionalGroup(allParams);
                    else
                        node.InitGainAdjustment(allParams);
                }
                else
                {
                    if (((ParmGroupLeafNode)Childs[i]).Items.Count == 1)
                    {
                        var name = ((ParmGroupLeafNode)Childs[i]).Items[0];
                        // A leaf with one entry is a query. For FunctionalGroup it is parsed as a
                        // fit-mode number, for OverView it is matched as a substring of serial
                        // numbers, and for GainAdjustment it is kept unchanged. Leaves with zero
                        // or several entries are left alone, and child nodes that end up empty are
                        // not removed.
                        var result = groupType == GroupParams.FunctionalGroup ? allParams.SerNumber(int.Parse(name)) : groupType == GroupParams.OverView ? allParams.SerNumber(name) : ((ParmGroupLeafNode)Childs[i]).Items;
                        if (result.Count == 0)
                        {
                            removeChilds.Add(Childs[i]);
                        }
                        ((ParmGroupLeafNode)Childs[i]).Items = result;
                    }
                }
            }
            removeChilds.ForEach(obj => Childs.Remove(obj));
        }

        //读取所有组文件
        public void ReadAllGroupXml(Project project, string path)
        {
            ParmGroupChildNode temp;
            GetFileName(path);
            var allGroupxml = new List<ParmGroupChildNode>();            
            _allFileNames.ForEach(fileName =>
            {
                temp = ReadFromXml(fileName);
                allGroupxml.Add(temp);
            });
            project.AllGroupParas = allGroupxml;
        }

        /// <summary>
        /// Collects zip entries whose first path segment equals path and whose second segment is
        /// non-empty, which leaves out the folder entry path/ itself.
        /// </summary>
        void GetFileName(string path)
        {
            _allFileNames.Clear();
            for (int i = 0; i < ServoProject.ParaLibZip.EntryFileNames.Count; i++)
            {
                var para = ServoProject.ParaLibZip.EntryFileNames.ElementAt(i).Split('/');
                if (para[0] == path && para[1] != "")
                {
                    _allFileNames.Add(ServoProject.ParaLibZip.EntryFileNames.ElementAt(i));
                }
            }
        }

        static ParmGroupChildNode ReadFromXml(string fileName)
        {
            object node = new ParmGroupChildNode();
            Project.ReadLib(ref node, fileName);
            return node as ParmGroupChildNode;
        }

        /// <summary>
        /// Keeps only names that exist exactly in AllParas before resolving them, so derived names
        /// such as bit fields are dropped rather than thrown on.
        /// </summary>
        public override List<RealParaItem> FindParams()
        {
            return GetNodeAllSerialNumbers(this).ConvertAll(s => ServoProject.BackgroundProject.AllParas.FindParam(s));
        }

        static List<string> GetNodeAllSerialNumbers(ParmGroupChildNode node)
        {
            List<string> serialNumbers = new List<string>();
            node.Childs.ForEach(n =>
            {
                ParmGroupChildNode childNode = n as ParmGroupChildNode;
                serialNumbers.AddRange(childNode == null ? ((ParmGroupLeafNode)n).Items : GetNodeAllSerialNumbers(childNode));               
            });
            return serialNumbers.FindAll(s => ServoProject.BackgroundProject.AllParas.IsExist(s));
        }
    }
}
