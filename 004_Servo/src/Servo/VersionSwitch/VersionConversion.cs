/*
 * Converts an opened project from the firmware version it was saved with to the firmware of the
 * connected servo. VersionChange runs the steps: it asks the user and checks both versions against
 * VersionMapping.xml. It then collects, into the static Paras_Propertychange list, parameter
 * numbers whose meaning changed or whose values fall out of range, and shows VersionAttribute when
 * that list is not empty. Finally it rebuilds the group values on the background project's
 * parameters and sets up paths for the new version. Each mapping entry points to a BasedVer, and
 * GetAllPropertyChangedParas follows these links recursively.
 */
using System.Windows.Forms;
using CommonLib;
using SFCModule.Utility;
using Servo.ParameterConfiguration;

namespace Servo.VersionSwitch
{
    using System.Collections.Generic;
    using Servo.ServoPara;
    using Servo.ServoAndMotorInfo;

    class VersionConversion
    {
        /// <summary>
        /// Shared by the collecting helpers and the VersionAttribute dialog. Within this class it
        /// is cleared and replaced only in CheckVersion.
        /// </summary>
        public static List<Property_changes> Paras_Propertychange = new List<Property_changes>();

        /// <summary>
        /// 版本转变
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static bool VersionChange(ref Project project, ref string filepath)
        {
            // The same version needs no conversion, so this returns false and the caller keeps the
            // project as loaded.
            if (project.SData.FileVersion == ServoInformation.SerMotInfo.Firmversion)
            {
                return false;
            }

            DialogResult res = Utility.ShowAskMsg(Lang.Tr("文件工程的版本与当前伺服的版本不同，是否转换？"));
            if (res != DialogResult.OK)
            {
                return false;
            }

            //老版本的'SVO'文件做的兼容处理
            if (!IsConversion(project.SData.FileVersion) || !IsConversion(ServoInformation.SerMotInfo.Firmversion))
            {
                // Reached when either version has no mapping entry for the current servo type.
                // Conversion goes ahead only if ForcedConversion is "1" in config/setup.ini, and
                // on this path the list is not rebuilt from the mapping.
                string temp = ServoConfig.ReadString("General", "ForcedConversion", "", Application.StartupPath + "/config/setup.ini");
                if (temp != "1")
                {
                    Utility.ShowInfoMsg(Lang.Tr("文件工程版本与伺服版本不兼容。") + "\n" + Lang.Tr("不能进行转换。"));
                    return false;
                }
            }
            else
            {
                CheckVersion(project);
            }

            // Both collectors skip numbers that are already in the list, so neither adds a serial
            // number twice.
            GetSplitOrCombineSerialNum(project);//拆分， 合并，选择
            GetOutOfRangeParames(project);//超范围）

            if (Paras_Propertychange.Count != 0)
            {
                // The dialog works on this project, so it must be assigned before ShowDialog.
                VersionAttribute.Instance.Myproject = project;
                VersionAttribute.Instance.ShowDialog();
            }
            //(!)talk to professionals before revising
            project.SData.Group = VersionConversion_ParaVal(project.SData.Group);//细分版本兼容的参数值转换

            // PgroupInfo and SData.Group now point to the same rebuilt list.
            project.PgroupInfo = project.SData.Group;
            // FileVersion is updated before InitFilePath and InitParaXml because both of them take
            // the new version.
            project.SData.FileVersion = ServoInformation.SerMotInfo.Firmversion;
            project.InitFilePath(project.SData.ServoSerialNum, project.SData.SevroSerial, project.SData.FileVersion);
            project.InitParaXml(project.SData.FileVersion);
            DialogResult res1 = Utility.ShowAskMsg(Lang.Tr("是否保存转换版本后的文件工程？"));
            if (res1 == DialogResult.OK)
            {
                SaveCurrentPgroupdata(project.SData, ref filepath);
            }
            // Returns true even when the user declines to save; the converted project then exists
            // only in memory.
            return true;
        }

        /// <summary>
        /// 判断版本是否兼容
        /// </summary>
        /// <param name="version">文件版本</param>
        /// <returns>是否进行版本兼容处理</returns>
        static bool IsConversion(string version)
        {
            // VersionMapping.xml is read again on every call. A version counts as convertible only
            // if it is listed and has an adjustment entry for the current servo type.
            VersionDifferernceXML allVersions = new VersionDifferernceXML();
            allVersions.ReadVersionDifferernce();
            if (allVersions.Versions.Exists(item => item.Firmversion == version)
            && allVersions.Versions.Find(item => item.Firmversion == version).AdjustmentParas.Exists(model => model.ServoSerial == ServoInformation.SerMotInfo.Servotype))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取文件版本与当前伺服版本的修改参数
        /// </summary>
        /// <param name="project"></param>
        static void CheckVersion(Project project)
        {
            if (project.SData.FileVersion == ServoInformation.SerMotInfo.Firmversion)
            {
                return;
            }
            VersionDifferernceXML allVersions = new VersionDifferernceXML();
            allVersions.ReadVersionDifferernce();
            // Nothing is collected when either version is missing from the mapping.
            if (allVersions.Versions.FindIndex(item => item.Firmversion == ServoInformation.SerMotInfo.Firmversion) == -1 || allVersions.Versions.FindIndex(item => item.Firmversion == project.SData.FileVersion) == -1)
            {
                return;
            }
            Paras_Propertychange.Clear();
            // The cleared list is replaced by the newly built one, which SortList then orders by
            // serial name.
            Paras_Propertychange = GetAllPropertyChangedParas(allVersions, ServoInformation.SerMotInfo.Firmversion, project.SData.FileVersion);

            SortList();
        }

        /// <summary>
        /// 范围内的细分型号序号
        /// </summary>
        /// <param name="project">不适配的工程文件</param>
        static void GetSplitOrCombineSerialNum(Project project)
        {
            // Adds each serial number in Compare.ProPara.Group for which the project's
            // AllParas.ContainsParamName is true, marked as a meaning change.
            Compare.ProPara.Group.ForEach(item =>
            {
                if (!project.AllParas.ContainsParamName(item.SerialNumber))
                {
                    return;
                }
                if (Paras_Propertychange.Exists(p => p.SerialName == item.SerialNumber))
                {
                    return;
                }
                Paras_Propertychange.Add(new Property_changes(item.SerialNumber, true));

            });
        }

        /// <summary>
        /// 超出范围的细分型号序号
        /// </summary>
        /// <param name="project">不适配的工程文件</param>
        static void GetOutOfRangeParames(Project project)
        {
            // Checks each project value against the background project's limits. A number is added
            // only when the background's ContainsParamName is false, IsExist is true and the value
            // lies outside [Min, Max]. Example: with Min 0 and Max 100, a value of 150 is added
            // and a value of 100 is not.
            project.PgroupInfo.ForEach(item =>
            {
                if (ServoProject.BackgroundProject.AllParas.ContainsParamName(item.SerialNumber))
                {
                    return;
                }
                if (!ServoProject.BackgroundProject.AllParas.IsExist(item.SerialNumber))
                {
                    return;
                }
                if (Paras_Propertychange.Exists(p => p.SerialName == item.SerialNumber))
                {
                    return;
                }
                RealParaItem param = ServoProject.BackgroundProject.AllParas.FindParam(item.SerialNumber);
                if (item.Value <= param.Max && item.Value >= param.Min)
                {
                    return;
                }
                Paras_Propertychange.Add(new Property_changes(item.SerialNumber, true));
            });
        }

        /// <summary>
        /// 获取两个版本之间的修改的参数
        /// </summary>
        /// <param name="data"></param>
        /// <param name="startver">起始版本</param>
        /// <param name="endver">目标版本</param>
        /// <returns></returns>
        static List<Property_changes> GetAllPropertyChangedParas(VersionDifferernceXML data, string startver, string endver)
        {
            // Swaps the pair when CompareNameDelegate ranks startver before endver, so the walk
            // always starts at startver and follows the BasedVer links.
            if (CommonLib.Utility.CompareNameDelegate(startver, endver) < 0)
            {
                string temp = startver;
                startver = endver;
                endver = temp;
            }

            List<Property_changes> paras = new List<Property_changes>();
            // Example, assuming V1 ranks before V3, with V3 based on V2 and V2 based on V1. V3's
            // entry recurses to V2, and V2's entry recurses to V1, which equals endver and returns
            // empty. V2's changes are then appended, then V3's. Duplicates across versions are
            // kept.
            foreach (var item in data.Versions)
            {
                // The recursion stops once the walk reaches the target version.
                if (startver == endver)
                {
                    return paras;
                }
                if (item.Firmversion != startver)
                {
                    continue;
                }
                foreach (var item1 in item.AdjustmentParas)
                {
                    if (item1.ServoSerial != ServoInformation.SerMotInfo.Servotype)
                    {
                        continue;
                    }
                    paras.AddRange(GetAllPropertyChangedParas(data, item1.BasedVer, endver));
                    item1.Property_changesParas.ForEach(member => paras.Add(member));
                }
            }
            return paras;
        }

        /// <summary>
        /// 对细分的参数序号排序
        /// </summary>
        static void SortList()
        {
            // Insertion sort by SerialName using CompareNameDelegate. Entries with equal names
            // keep their relative order.
            for (int i = 1; i < Paras_Propertychange.Count; i++)
            {
                Property_changes key = Paras_Propertychange[i];
                int j = i - 1;
                while (j >= 0 && CommonLib.Utility.CompareNameDelegate(Paras_Propertychange[j].SerialName, key.SerialName) > 0)
                {
                    Paras_Propertychange[j + 1] = Paras_Propertychange[j];
                    j--;
                }
                Paras_Propertychange[j + 1] = key;
            }
        }
        /// <summary>
        /// 当前版本默认值替换修改的默认值
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        static List<ServoParaVal> VersionConversion_ParaVal(List<ServoParaVal> project)
        {
            // Builds the result from the background project's parameter list. Each entry takes the
            // project's value for the same serial number, or keeps the background value if there
            // is none. Parameters that exist only in the project are dropped, and if the project
            // lists a number twice, the later value wins. Example: background P1=0, P2=5 with
            // project P1=3, P9=7 gives P1=3, P2=5.
            List<ServoParaVal> data = new List<ServoParaVal>();
            ServoProject.BackgroundProject.PgroupInfo.ForEach(item => data.Add(new ServoParaVal(item.SerialNumber, item.Value)));
            data.ForEach(num => project.ForEach(member =>
                {
                    if (num.SerialNumber != member.SerialNumber || num.Value == member.Value)
                    {
                        return;
                    }
                    num.Value = member.Value;
                }));
            return data;
        }

        /// <summary>
        /// 将转换版本后的工程文件暂存
        /// </summary>
        /// <param name="project"></param>
        static void SaveCurrentPgroupdata(SaveSevroPgroupData project, ref string filepath)
        {
            // filepath changes only when the user confirms a file name. Cancelling leaves it as it
            // was and writes nothing.
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.Filter = "SVO|*.svo";
            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                filepath = saveFile.FileName;
                XMLFile.Write(project, saveFile.FileName);
            }
        }

    }

    public class Property_changes
    {
        public string SerialName { get; set; }
        public bool IsChangeMeaning { get; set; }
        /// <summary>
        /// The parameterless constructor lets XmlSerializer create instances when it reads the
        /// mapping file.
        /// </summary>
        public Property_changes() { }
        public Property_changes(string serialname, bool changemeaning)
        {
            SerialName = serialname;
            IsChangeMeaning = changemeaning;
        }
    }

    public class ParaChanges
    {
        /// <summary>
        /// The version this adjustment is based on; GetAllPropertyChangedParas recurses into it.
        /// </summary>
        public string BasedVer { get; set; }
        public string ServoSerial { get; set; }
        [System.Xml.Serialization.XmlArrayItem(typeof(string))]
        public List<string> IncreaseParas = new List<string>();
        [System.Xml.Serialization.XmlArrayItem(typeof(string))]
        public List<string> DecreaseParas = new List<string>();
        [System.Xml.Serialization.XmlArrayItem(typeof(Property_changes))]
        public List<Property_changes> Property_changesParas = new List<Property_changes>();
    }

    public class VersionDifferernce
    {
        public string Firmversion { get; set; }
        [System.Xml.Serialization.XmlArrayItem(typeof(ParaChanges))]
        public List<ParaChanges> AdjustmentParas = new List<ParaChanges>();
    }

    public class VersionDifferernceXML
    {
        [System.Xml.Serialization.XmlArrayItem(typeof(VersionDifferernce))]
        public List<VersionDifferernce> Versions = new List<VersionDifferernce>();
        public void ReadVersionDifferernce()
        {
            object o = this;
            Project.ReadLib(ref o, "VersionMapping.xml");
            // Only Versions is copied from the object that ReadLib fills.
            Versions = (o as VersionDifferernceXML).Versions;
        }
    }
}
