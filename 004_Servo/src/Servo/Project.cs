/*
 * Holds one drive's parameter data: definitions from the parameter library, a group tree from the
 * group files, and value lists keyed by serial number. InitFilePath must set AllParaFileName
 * before InitParaXml reads it. InitCurrentAndDefault derives the interface and default lists from
 * PgroupInfo, so PgroupInfo must already be filled. ReadLib deserializes any library entry into
 * the runtime type of the object it is given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Servo.ParameterConfiguration;
using Servo.ServoPara;
using SFCModule.Utility;

namespace Servo
{
    /// <summary>
    /// 单个驱动器的工程：参数库中的参数定义、参数组与参数值
    /// </summary>
    public class Project
    {
        /// <summary>
        /// 参数组文件所在的参数库目录
        /// </summary>
        public const string GroupFolder = "ParaGroup";

        public SaveSevroPgroupData SData = new SaveSevroPgroupData();
        public AllParameter AllParas = new AllParameter();
        public List<ServoParaVal> PgroupInfo = new List<ServoParaVal>();
        public List<ServoParaVal> ModifiedParas = new List<ServoParaVal>();
        public List<ServoParaVal> DefaultParmsData = new List<ServoParaVal>();
        public List<ServoParaVal> CurrentFormData = new List<ServoParaVal>();
        public List<ParmGroupChildNode> AllGroupParas = new List<ParmGroupChildNode>();
        public string AllParaFileName;

        public bool IsDs5C()
        {
            return SData.ServoSerialNum == 54;
        }

        /// <summary>
        /// 根据系列、型号和固件版本确定参数文件；系列30、31使用DS3、DS3E目录，其余使用型号目录
        /// </summary>
        public void InitFilePath(int series, string type, string firmVersion)
        {
            // Series 30 and 31 map to fixed folders and any other series uses type. Example: type
            // X with firmware V1 gives X/V1/AllPara.xml.
            var folder = series == 30 ? "DS3" : (series == 31 ? "DS3E" : type);
            var fileName = string.Format("{0}/{1}/AllPara.xml", folder, firmVersion);
            // An empty folder or firmware, or an entry absent from the library, throws before
            // AllParaFileName changes, so the previous path is kept.
            if (string.IsNullOrEmpty(folder) || string.IsNullOrEmpty(firmVersion) || !ServoProject.ParaLibZip.ContainsEntry(fileName))
            {
                throw new Exception(Lang.Tr("没有找到该机型的配置文件！"));
            }
            AllParaFileName = fileName;
        }

        /// <summary>
        /// 读取参数定义和参数组
        /// </summary>
        public void InitParaXml(string firmVersion)
        {
            AllParas.ReadAllParaXml(AllParaFileName);
            new ParmGroupChildNode().ReadAllGroupXml(this, GroupFolder);
            // 组文件依次为：总览、功能分组、增益调整
            for (var i = 0; i < AllGroupParas.Count; i++)
            {
                // Position alone decides the setup, so every group after index 1 is set up as gain
                // adjustment.
                if (i == 0) AllGroupParas[i].InitOverView(AllParas);
                else if (i == 1) AllGroupParas[i].InitFunctionalGroup(AllParas);
                else AllGroupParas[i].InitGainAdjustment(AllParas);
            }
        }

        /// <summary>
        /// 界面值取当前参数值，预设值取参数定义中的默认值
        /// </summary>
        public void InitCurrentAndDefault()
        {
            CurrentFormData = PgroupInfo.ConvertAll(item => new ServoParaVal(item.SerialNumber, item.Value));
            // Defaults are built only for parameters that have a definition, so DefaultParmsData
            // can be shorter than CurrentFormData.
            DefaultParmsData = PgroupInfo.FindAll(item => AllParas.IsExist(item.SerialNumber))
                .ConvertAll(item => new ServoParaVal(item.SerialNumber, AllParas.FindParam(item.SerialNumber).DefaultValue));
        }

        /// <summary>
        /// 从参数库中反序列化一个文件，o的运行时类型决定反序列化的类型
        /// </summary>
        public static bool ReadLib(ref object o, string entryName)
        {
            // Returns false without touching o when no library is loaded or the entry is missing.
            if (ServoProject.ParaLibZip == null || !ServoProject.ParaLibZip.ContainsEntry(entryName)) return false;
            using (var ms = new MemoryStream())
            {
                ServoProject.ParaLibZip[entryName].Extract(ms);
                // Extraction leaves the stream at its end, so it is rewound for the serializer.
                ms.Seek(0, SeekOrigin.Begin);
                try
                {
                    o = new XmlSerializer(o.GetType()).Deserialize(ms);
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
