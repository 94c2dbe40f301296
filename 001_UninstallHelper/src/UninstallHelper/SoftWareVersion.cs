/*
 * Holds the version list that XMLFile loads from and saves to an XML file, with each SetUpVersion
 * entry serialized through its public properties.
 */
using System;
using System.Collections.Generic;
using Login;
using System.Xml.Serialization;

namespace UninstallHelper
{
    public class SetUpVersion
    {
        public string DateValue //包文件夹的名称
        {
            get; set;
        }

        public string Version    //显示的版本号
        {
            get; set;
        }

        public string UpdateMessage //更新日志
        {
            get; set;
        }

        //更新日志英文版

        public string UpdateMessage_en
        {
            get; set;

        }

        public string UpdateTime //每一个版本的更新时间
        {
            get; set;
        }

        public string Mode
        {
            get; set;
        }
    }


    public class SoftWareVersion
    {
        public List<SetUpVersion> setupVersion = new List<SetUpVersion>();

        public void ReadVersionDate(string filepath)
        {
            // XMLFile.Read builds the serializer from this object's type and swaps in the
            // deserialized instance. If reading fails, the reference still points here, so the
            // list is unchanged.
            object sotfDate = this;
            XMLFile.Read(ref sotfDate, filepath);
            setupVersion = (sotfDate as SoftWareVersion).setupVersion;
        }

        public void AddVersionDate(SetUpVersion version, string filepath)
        {
            setupVersion.Add(version);
            // Rewrites the whole object to the file, including every earlier entry.
            XMLFile.Write(this, filepath);
        }
    }
}
