/*
 * Holds a snapshot of servo parameter values plus the drive and motor identity, laid out for
 * XmlSerializer: public fields, a parameterless constructor, and Group items typed as
 * ServoParaVal. Clone copies each entry into new ServoParaVal objects by serial number and value,
 * then calls Init to fill the identity fields from the shared
 * ServoAndMotorInfo.ServoInformation.SerMotInfo.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Servo.ServoPara;

namespace Servo.ParameterConfiguration
{
    /// <summary>
    /// 保存Text内容
    /// </summary>
    public class SaveSevroPgroupData
    {
        /// <summary>
        /// 伺服驱动器的型号
        /// </summary>
        public string SevroSerial;

        /// <summary>
        /// 伺服驱动器系列的编号
        /// </summary>
        public int ServoSerialNum;

        /// <summary>
        /// 电机编号
        /// </summary>
        public string MotorCode;

        /// <summary>
        /// 电机型号
        /// </summary>
        public string MotorType;

        /// <summary>
        /// 文件版本
        /// </summary>
        public string FileVersion;

        /// <summary>
        /// 存储窗体上参数
        /// </summary>
        [XmlArrayItem(typeof(ServoParaVal))]
        public List<ServoParaVal> Group = new List<ServoParaVal>();

        /// <summary>
        /// 序列化函数
        /// </summary>
        public SaveSevroPgroupData()
        {
        }

        /// <summary>
        /// 克隆一份
        /// </summary>
        /// <param name="data"></param>
        public void Clone(List<ServoParaVal> data)
        {
            // Entries are appended without clearing Group first, so calling Clone twice on one
            // instance duplicates every parameter.
            data.ForEach(item =>
            {

                Group.Add(new ServoParaVal(item.SerialNumber, item.Value));
            });
            // Identity is read after the copy, so it reflects whatever SerMotInfo holds at the
            // moment of cloning.
            Init();
        }

        /// <summary>
        /// Init can be called on its own to refresh the identity fields without touching Group.
        /// </summary>
        public void Init()
        {
            SevroSerial = ServoAndMotorInfo.ServoInformation.SerMotInfo.Servotype;
            ServoSerialNum = ServoAndMotorInfo.ServoInformation.SerMotInfo.Servoseries;
            MotorCode = ServoAndMotorInfo.ServoInformation.SerMotInfo.Motorcode;
            MotorType = ServoAndMotorInfo.ServoInformation.SerMotInfo.Motormodel;
            FileVersion = ServoAndMotorInfo.ServoInformation.SerMotInfo.Firmversion;
        }

    }
}
