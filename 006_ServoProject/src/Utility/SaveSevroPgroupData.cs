/*
 * Describes what a saved servo project file contains, and reads and writes it as a zip archive.
 * SaveSevroPgroupData and CompareSevroData carry servo and motor identity plus parameter value
 * lists. ServoDatas bundles a parameter group, the waveform sampling setup,
 * mechanical-characteristic data, a recorded dataset and the titles of opened pages. SaveFile
 * serialises each part to its own XML file in a new temporary directory and zips that directory to
 * the target path; OpenFile reads the same entry names back.
 */
using CustomView;

using Servo.BaseTool;
using Servo.BaseTool.Tools;

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using ServoView;


namespace Servo.Project.Utility;

[Serializable]
public class SaveSevroPgroupData {
    /// <summary>
    /// 名称
    /// </summary>
    public string SevroSerial;

    /// <summary>
    /// 序列号
    /// </summary>
    public int ServoSerialNum;

    public int ServoSerialNo;

    /// <summary>
    /// 电机编号
    /// </summary>
    public string MotorCode;

    /// <summary>
    /// 电机名称
    /// </summary>
    public string MotorType;

    /// <summary>
    /// 文件版本
    /// </summary>
    public string FileVersion;

    /// <summary>
    /// 版本
    /// </summary>
    public int Ver;

    /// <summary>
    /// 显示全部参数
    /// </summary>
    public bool EnableAllParameters;

    /// <summary>
    /// 权限等级
    /// </summary>
    public int AdminType;

    /// <summary>
    /// 伺服型号
    /// </summary>
    public int LineMode;

    /// <summary>
    /// 普通P参数组
    /// </summary>
    [XmlArrayItem(typeof(ServoParaVal))]
    public List<ServoParaVal> Group = new List<ServoParaVal>();

    /// <summary>
    /// UIO参数
    /// </summary>
    public List<ServoParaVal> UParaVals = new List<ServoParaVal>();

    /// <summary>
    /// CanOpen参数条目
    /// </summary>
    public List<ServoParaVal> CanOpenConfig = new List<ServoParaVal>();
}

/// <summary>
/// Has the same identity and parameter-group fields as SaveSevroPgroupData, without AdminType,
/// LineMode, UParaVals and CanOpenConfig.
/// </summary>
public class CompareSevroData {
    /// <summary>
    /// 名称
    /// </summary>
    public string SevroSerial;

    /// <summary>
    /// 序列号
    /// </summary>
    public int ServoSerialNum;

    public int ServoSerialNo;

    /// <summary>
    /// 电机编号
    /// </summary>
    public string MotorCode;

    /// <summary>
    /// 电机名称
    /// </summary>
    public string MotorType;

    /// <summary>
    /// 文件版本
    /// </summary>
    public string FileVersion;

    /// <summary>
    /// 版本
    /// </summary>
    public int Ver;

    /// <summary>
    /// 显示全部参数
    /// </summary>
    public bool EnableAllParameters;

    /// <summary>
    /// 普通P参数组
    /// </summary>
    [XmlArrayItem(typeof(ServoParaVal))]
    public List<ServoParaVal> Group = new List<ServoParaVal>();
}

/// <summary>
/// 打包存储的结构
/// </summary>
public class ServoDatas {
    /// <summary>
    /// 当前伺服的类型
    /// </summary>
    public int Ver;

    /// <summary>
    /// 普通参数组存储结构
    /// </summary>
    public SaveSevroPgroupData PgroupData;

    /// <summary>
    /// 实时波形存储结构
    /// </summary>
    public SampConfigAndData SampData;

    /// <summary>
    /// 机械特性存储结构
    /// </summary>
    public SampData MechanicalSampData;

    /// <summary>
    /// 细节参数
    /// </summary>
    public RealTimeDatas RealTimeData;

    /// <summary>
    /// 已打开的页面
    /// </summary>
    public OpenedTitles Titles;

    /// <summary>
    /// 已打开的页面
    /// </summary>
    public class OpenedTitles {
        public List<string> CenterTitles;
        public List<string> RightTitles;
    }

    /// <summary>
    /// Each part is loaded only when its entry exists and is not empty; a missing or empty entry
    /// leaves that field as it was. Returns true whenever the archive opens, and exceptions from
    /// ZipFile.OpenRead reach the caller.
    /// </summary>
    public bool OpenFile(string filepath) {
        // The using declaration keeps the archive open until the method returns, which every entry
        // stream needs while it is read.
        using var zipFile = System.IO.Compression.ZipFile.OpenRead(filepath);

        //打开Ver
        var entry = ReadZips(zipFile, "Ver.xml");
        if(null != entry && entry.Length > 0L) {
            using var stream = entry.Open();
            // Ver.xml holds a bare integer, which SaveFile takes from the project's ServoAxisType.
            Ver = XmlHelper.LoadXml<int>(stream);
        }

        //打开参数组
        entry = ReadZips(zipFile, "PGroupData.xml");
        if(null != entry && entry.Length > 0L) {
            using var stream = entry.Open();
            PgroupData = XmlHelper.LoadXml<SaveSevroPgroupData>(stream);
        }

        //打开采样管理
        entry = ReadZips(zipFile, "SampData.xml");
        if(null != entry && entry.Length > 0L) {
            using var stream = entry.Open();
            SampData = XmlHelper.LoadXml<SampConfigAndData>(stream);
        }
        //机械特性
        entry = ReadZips(zipFile, "MachData.xml");
        if(null != entry && entry.Length > 0L) {
            using var stream = entry.Open();
            MechanicalSampData = XmlHelper.LoadXml<SampData>(stream);
        }

        //细节参数
        entry = ReadZips(zipFile, "RecordData.xml");
        if(null != entry && entry.Length > 0L) {
            using var stream = entry.Open();
            RealTimeData = XmlHelper.LoadXml<RealTimeDatas>(stream);
        }
        //界面
        entry = ReadZips(zipFile, "Title.xml");
        if(null != entry && entry.Length > 0L) {
            using var stream = entry.Open();
            Titles = XmlHelper.LoadXml<OpenedTitles>(stream);
        }

        return true;
    }

    /// <summary>
    /// ZipArchive.GetEntry returns null when no entry has exactly this name, which the null checks
    /// in OpenFile rely on.
    /// </summary>
    System.IO.Compression.ZipArchiveEntry ReadZips(System.IO.Compression.ZipArchive zip, string fileName) {
        return zip.GetEntry(fileName);
    }

    /// <summary>
    /// Nothing is written when no project is open; otherwise all six parts are written, whatever
    /// their content.
    /// </summary>
    public void SaveFile(string filepath) {
        if(null == ProjectManager.Instance.CurrentProject) {
            return;
        }
        //保存axismode
        var axisMode = (int)ProjectManager.Instance.CurrentProject.ServoAxisType;

        //存储目录
        var temppath = DirectoryHelper.CreateTempRadomDir();
        var path = Path.Combine(temppath, "Ver.xml");
        // This stores the current project's ServoAxisType as an int, not this object's Ver field.
        XmlHelper.WriteXml<int>(axisMode, path);

        //参数组数据存储
        path = Path.Combine(temppath, "PGroupData.xml");
        XmlHelper.WriteXml<SaveSevroPgroupData>(PgroupData, path);

        //波形采样数据
        path = Path.Combine(temppath, "SampData.xml");
        XmlHelper.WriteXml<SampConfigAndData>(SampData, path);

        //机械特性数据
        path = Path.Combine(temppath, "MachData.xml");
        XmlHelper.WriteXml<SampData>(MechanicalSampData, path);

        //细节参数
        path = Path.Combine(temppath, "RecordData.xml");
        XmlHelper.WriteXml<RealTimeDatas>(RealTimeData, path);

        //界面
        path = Path.Combine(temppath, "Title.xml");
        XmlHelper.WriteXml<OpenedTitles>(Titles, path);

        // ZipFile.CreateFromDirectory fails on an existing destination file, so any previous file
        // is removed first. A failed delete is logged and reported, and creation is still
        // attempted.
        if(File.Exists(filepath)) {
            try {
                File.Delete(filepath);
            }
            catch(Exception ex) {
                LogHelper.Error(ex);
                Message.Show(LanguageManager.Instance.GetResoucesString("文件覆盖失败!"));
            }
        }

        // Files are placed at the archive root without the temporary directory name, matching the
        // entry names OpenFile reads.
        System.IO.Compression.ZipFile.CreateFromDirectory(temppath, filepath);
    }
}
