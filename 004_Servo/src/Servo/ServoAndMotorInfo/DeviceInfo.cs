/*
 * Holds the drive and motor identity read from a servo as plain string and integer fields, with
 * two gates that later code can test: one needs a non-empty drive type and a series number of at
 * least 51, and the second adds a firmware check on top. The enums list drive families, status
 * values and run modes in a fixed order. The motor table is filled from the parameter library file
 * and keeps its previous lists when that read fails.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Servo.ServoAndMotorInfo
{
    /// <summary>
    /// 伺服驱动器与电机信息
    /// </summary>
    public class DeviceInfo
    {
        public string Servotype; //驱伺类型
        public string Firmversion; //固件版本号
        public string Hardversion; //硬件版本号
        public string Runtime;
        public string Powfrequency;
        public string Motormodel;
        public string Motorcode;
        public string Ratedspeed;
        public string Maxspeed;
        public string Ratedcurrent;
        public string Peakcurrent;
        public string Ratedtorque;
        public string Feedprecision;
        public int Servoseries;
        public int NaturalFrequency;
        public int ZJNum;

        /// <summary>
        /// 已识别的DS5B及之后系列（系列号51以上）
        /// </summary>
        public bool Check()
        {
            // Both parts must hold: series 50 with a known type fails, and so does series 60 with
            // a null or empty type.
            return !string.IsNullOrEmpty(Servotype) && Servoseries >= 51;
        }

        /// <summary>
        /// 在Check基础上固件版本不低于3630
        /// </summary>
        public bool Check2()
        {
            // Firmversion is compared as text, character by character from the left, so "3700"
            // passes and "3620" fails. A null Firmversion sorts below any string and fails. Check
            // runs first, so a device that fails it never reaches the version comparison.
            return Check() && string.Compare(Firmversion, "3630", StringComparison.Ordinal) >= 0;
        }
    }

    /// <summary>
    /// 机型，DS5B之后的机型依次排在后面
    /// </summary>
    public enum ServoModel
    {
        DS3,
        DS5,
        DS5B,
        DS5C,
        DS5E
    }

    /// <summary>
    /// 0x1F0A中的伺服状态
    /// </summary>
    public enum ServoStatus
    {
        Init,
        Idle,
        Run,
        Error,
        Rse,
        Pot,
        Not,
        PowerOff,
        UnComm
    }

    /// <summary>
    /// 0x1F0E中的运行模式
    /// </summary>
    public enum OperatingMode
    {
        Normal,
        Madjust
    }

    /// <summary>
    /// 写入0x2100的点动模式值
    /// </summary>
    public static class NormalModeInfo
    {
        public const short Disable = 0;
        public const short Enable = 1;
    }

    /// <summary>
    /// 电机代码与电机型号对照表（参数库MotorType.xml）
    /// </summary>
    public class MotorInformation
    {
        [XmlArrayItem(typeof(MotorInfo))]
        public List<MotorInfo> DS3E = new List<MotorInfo>();

        [XmlArrayItem(typeof(MotorInfo))]
        public List<MotorInfo> DS3_5BCEL = new List<MotorInfo>();

        public void ReadMotorType()
        {
            object o = this;
            // This object goes in as o and the two lists are then taken from whatever object
            // ReadLib leaves there; when ReadLib returns false both lists keep what they held
            // before.
            if (!Project.ReadLib(ref o, "MotorType.xml")) return;
            DS3E = ((MotorInformation)o).DS3E;
            DS3_5BCEL = ((MotorInformation)o).DS3_5BCEL;
        }
    }
}
