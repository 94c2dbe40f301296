/*
 * Wraps one servo drive connection. ConnManager does the register reads and writes, DeviceInfo
 * holds identity and motor data decoded from fixed register blocks, and Params caches parameter
 * values and pending modifications per axis. The usual order is GetDeviceInfo, which identifies
 * the drive and sets the init flag that IsRunning needs, then InitCurrentParameter to load the
 * model's parameter table, then ReadAllParams to fill it. Edits go through UpdatePara into Params,
 * and LoadModifiedParams and WriteInfos push them to the drive; a successful write also re-reads
 * any associated parameters. When no drive is connected, files and offline mode fill DeviceInfo
 * and Params instead, and the two static locks serialize identification and full reads across
 * every Project instance.
 */
#nullable disable
using CustomView;
using Conn;
using Conn.Config;
using Microsoft.Win32;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Events;
using Servo.BaseTool.Tools;
using Servo.Project.Common;
using Servo.Project.Enums;
using Servo.Project.Utility;
using Servo.Resources.Properties;
using ServoView;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Servo.Project;

public partial class Project : IDisposable
{
    /// <summary>
    /// Model value used in two places: ReadDeviceInfo substitutes it for one series-59 model value
    /// before the catalog lookup, and GetRealName uses it as a lower bound.
    /// </summary>
    internal const int HighPowerModel = 1001100020;
    /// <summary>
    /// Hardware-version threshold that GetRealName compares against the hardware word (data[8])
    /// read by ReadDeviceInfo.
    /// </summary>
    internal const short DifHareWare = 12641;
    /// <summary>
    /// Backing field for ServoAxisType. Write it only through the property, so that Params is
    /// re-initialized for the new axis layout.
    /// </summary>
    private ServoAxis _axis;
    /// <summary>
    /// Set by GetDeviceInfo, and true only when a model name was resolved. IsRunning stays false
    /// without it, even while the connection is open.
    /// </summary>
    private bool _initFlag;
    private bool _isGateEnable;
    /// <summary>
    /// Axis that every overload without an explicit axis or slave uses. It is cast to byte and used
    /// directly as the slave address.
    /// </summary>
    public ServoAxis CurrentAxis;
    /// <summary>
    /// Static, so GetDeviceInfo calls on any Project instance run one at a time.
    /// </summary>
    private static readonly object _motorLock = new object();
    /// <summary>
    /// Static, so ReadAllParams calls on any Project instance run one at a time.
    /// </summary>
    private static readonly object _readParamsLock = new object();
    /// <summary>
    /// Maps a parameter serial number to the parameters that UpdateAssociations re-reads from the
    /// drive after that key has been written successfully. It is filled only in the constructor.
    /// </summary>
    private Dictionary<string, List<string>> Associations = new Dictionary<string, List<string>>();

    /// <summary>
    /// Highest axis index. Loops over axes run from 0 up to and including this value. For example,
    /// a value that casts to 2 covers slaves 0, 1 and 2.
    /// </summary>
    public ServoAxis ServoAxisType
    {
        get
        {
            return _axis;
        }
        set
        {
            _axis = value;
            // Runs on every assignment, even when the value does not change. That includes the
            // restore from a file in LoadParams.
            Params.InitAxis(value);
        }
    }

    public ProjectParameters Params { get; set; } = new ProjectParameters();


    public byte StaNo { get; set; }
    public DeviceInfo DeviceInfo = new DeviceInfo();

    public ConnManager ConnManager { get; set; } = new ConnManager();

    /// <summary>
    /// True only when the connection reports connected and GetDeviceInfo has resolved a model name.
    /// Many read and write paths switch between drive access and cached or offline behaviour on
    /// this flag.
    /// </summary>
    public bool IsRunning
    {
        get
        {
            // A null ConnManager or Connection counts as not connected instead of throwing.
            var a = ConnManager?.Connection?.IsConnected == true;

            if (!a || !_initFlag)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Cleared at the start of ReadAllParams and by Dispose. Set after a full read, after
    /// StartOffLine and after OpenFile.
    /// </summary>
    public bool ParamsLoaded { get; private set; }

    [Obsolete]
    public bool IsSyncWrite
    {
        get
        {
            return ConnManager.IsSyncWrite;
        }

        set
        {
            ConnManager.IsSyncWrite = value;
        }
    }


    /// <summary>
    /// Forwards to ConnManager. It is refreshed from P9-50.0 (value 1 means open) in ReadAllParams
    /// and in the ParamsChanged handler. SoftEnable skips its P0-03 state check while this is true.
    /// </summary>
    public bool IsOpenGate { get { return ConnManager.IsOpenGate; } set { ConnManager.IsOpenGate = value; } }

    public bool IsDDR => DeviceInfo?.IsDDR == true;

    /// <summary>
    /// 0 when there is no DeviceInfo. It is refreshed from register 0xA00 on full reads and
    /// whenever any write path succeeds at address 0x0A00.
    /// </summary>
    public int PA_Value => DeviceInfo?.PA_Value ?? 0;

    public BaseConfig ConnectionConfig { get { return ConnManager.ConnectionConfig; } set { ConnManager.ConnectionConfig = value; } }

    public Project()
    {
        // Params must be initialized before anything else touches it.
        Params.Init();
        // P0-04 and P6-00 share this single list instance, so changing the list through one key
        // also changes it for the other.
        List<string> ls = new List<string>()
            {
            "P1-00",
            "P1-01",
            "P1-02",
            "P1-05",
            "P1-06",
            "P1-07",
            "P1-10",
            "P1-14.0",
             "P1-14.1",
            "P2-00.0",
            "P2-35",
            "P2-36",
            "P2-41",
            "P2-47.0",
            "P2-49"
            };
        Associations.Add("P0-04", ls);
        Associations.Add("P6-00", ls);
        // These two keys point at each other, so a write to either one re-reads the other.
        Associations.Add("P5-22.0～1", new List<string> { "P5-23.0～1" });
        Associations.Add("P5-23.0～1", new List<string> { "P5-22.0～1" });

        // ServoEvents is static, so the event keeps a reference to this instance for as long as
        // the handler stays subscribed.
        ServoEvents.ParamsChanged += ServoEvents_ParamsChanged;
    }

    #region Device

    /// <summary>
    /// 获取当前连接的所有Axis
    /// </summary>
    /// <returns></returns>
    public List<byte> GetAxisBytes()
    {
        List<byte> ls = new List<byte>();
        // Takes the axis count from ProjectManager.Instance.CurrentProject, not from this
        // instance. For example, if that project's ServoAxisType casts to 1, the result is {0, 1}.
        for (byte i = 0; i <= (byte)ProjectManager.Instance.CurrentProject.ServoAxisType; i++)
        {
            ls.Add(i);
        }

        return ls;
    }

    /// <summary>
    /// 获取设备信息
    /// </summary>
    public void GetDeviceInfo()
    {
        // Holds the lock for the whole identify-and-read sequence, so progress events from two
        // callers cannot interleave.
        lock (_motorLock)
        {
            try
            {
                // Checking is turned off while the registers are read, and the finally block turns
                // it back on even if a read throws.
                ProjectManager.Instance.SetCheckState(false);
                // Identity is always read from slave 0, whatever CurrentAxis is.
                ReadDeviceInfo(0);
                // Reports progress 55 after identification and 100 after the motor data.
                ServoEvents.ProcessChanged?.Invoke(this, new IntEventArgs(55));
                // Reads motor data for slaves 0 through the ServoAxisType that is current at this
                // point.
                ReadMotorInfo(ServoAxisType, (short)DeviceInfo.Servoseries, (short)DeviceInfo.SerialNo);
                ServoEvents.ProcessChanged?.Invoke(this, new IntEventArgs(100));
                // An empty model name means the series or the model was not found in the catalog.
                // The flag is then cleared, and IsRunning stays false.
                if (!string.IsNullOrWhiteSpace(DeviceInfo.Servotype))
                {
                    _initFlag = true;
                    ServoEvents.DeviceChanged?.Invoke(null, null);
                }
                else
                {
                    _initFlag = false;
                }
            }
            finally
            {
                ProjectManager.Instance.SetCheckState(true);
            }

        }

    }
    /// <summary>
    /// Replaces DeviceInfo with a fresh instance first, so no field from an earlier drive survives.
    /// The 12 words at 0x1200 are used as follows: word 0 power frequency, word 1 series code, word
    /// 7 firmware, word 8 hardware, and words 9 to 11 runtime. If every word is zero, the method
    /// stops with default values and raises no AxisChanged event.
    /// </summary>
    internal void ReadDeviceInfo(byte slaveAdd)
    {
        DeviceInfo = new DeviceInfo();
        //产品标识符
        var data = new short[12];
        ConnManager.ReadWords(slaveAdd, 0x1200, data);
        //ProductId
        if (!new List<short>(data).TrueForAll(o => o == 0))
        {
            // ReadSerialType always yields 49, 50 or 51, so the comparisons with 51 below see only
            // those values.
            var servotype = ReadSerialType(slaveAdd);
            var modelmsg = new short[2];
            // Two words at 0x1219 form the 32-bit model value used for the catalog lookup.
            ConnManager.ReadWords(slaveAdd, 0x1219, modelmsg);

            DeviceInfo.NaturalFrequency = GetNaturalFre(data[1], servotype, data[7]);

            // Firmware is four hex digits in upper case, and hardware is four hex digits in lower
            // case. For example, a firmware word of 14225 becomes "3791".
            DeviceInfo.Firmversion = string.Format("{0:x4}", data[7]).ToUpper();
            DeviceInfo.Hardversion = string.Format("{0:x4}", data[8]);
            // The three words are joined with colons and no zero padding. For example, 12, 5 and
            // 30 become "12:5:30".
            DeviceInfo.Runtime = string.Format("{0}:{1}:{2}", data[9], data[10], data[11]);
            // The word is cast to ushort so that values above 32767 print unsigned. For example,
            // -1 prints as "65535".
            DeviceInfo.Powfrequency = ((ushort)data[0]).ToString();

            // Low word plus high word shifted 16. Both are cast to ushort first so the low word
            // does not sign-extend. For example, {20, 1} gives 65536 + 20 = 65556.
            int modelVal = (ushort)modelmsg[0] + (Convert.ToInt32((ushort)modelmsg[1]) << 16);
            // For series 3 or 5 with type 51, slaves 0 to 8 are probed by reading one word at
            // address 1, and each success is counted. The event carries the count minus one. For
            // example, replies from slaves 0, 1 and 2 give 2, and no replies give -1.
            if ((data[1] == 3 || data[1] == 5) && servotype == 51)
            {
                var axiscount = 0;
                for (byte i = 0; i <= 8; i++)
                {
                    var er = ConnManager.ReadWords(i, (ushort)1, new short[] { 0 });
                    if (er == ErrorCode.Success)
                    {
                        axiscount++;
                    }
                }

                ServoEvents.AxisChanged?.Invoke(this, new IntEventArgs(axiscount - 1));
            }
            else if ((data[1] == 1 || data[1] == 2) && servotype == 51)
            {
                ServoEvents.AxisChanged?.Invoke(this, new IntEventArgs(1));
            }
            else
            {
                ServoEvents.AxisChanged?.Invoke(this, new IntEventArgs(0));
            }
            // The model is resolved only when some catalog entry matches both the raw series code
            // and the serial type.
            if (ServoProject.Serials.Exists(item => item.SerialVal == data[1] && item.SerialType == servotype))
            {
                short[] sp = new short[1];
                // A zero in this word selects the entry by series code. A non-zero value selects
                // it by SpecialNum, so the matched entry's SerialVal can differ from data[1].
                ConnManager.ReadWords(slaveAdd, 0x1212, sp);//直驱数读取 当值为0时 按之前的 否则按特殊驱动器读取
                //根据驱动器型号-编号-序列号判断确定设备型号
                var p = ServoProject.Serials.Find(item => (sp[0] == 0 ? item.SerialVal == data[1] : item.SpecialNum == sp[0]) && item.SerialType == servotype);
                // A special number that no series of this type has leaves the drive unidentified.
                if (p == null)
                {
                    DeviceInfo.Servoseries = data[1];
                    DeviceInfo.Servotype = "";
                    DeviceInfo.SerialNo = servotype;
                    DeviceInfo.ZJNum = 0;
                    return;
                }
                // The stored series comes from the catalog entry, not from the raw word.
                DeviceInfo.Servoseries = p.SerialVal;
                //兼容HFH00部分驱动器返回02 1-FE(92)机型
                if (p.SerialVal == 59 && modelVal == 1001501020)
                {
                    modelVal = 1001500020;
                }
                if (p.SerialVal == 59 && modelVal == 1001101020)
                {
                    modelVal = HighPowerModel;
                }
                // A model value missing from the entry's Types gives an empty name, and
                // GetDeviceInfo then leaves the init flag cleared.
                var i = p.Types.FindIndex(item => item.ModelVal == modelVal);
                DeviceInfo.Servotype = i != -1 ? p.Types[i].Name : "";
                // GetRealName gets the raw series code data[1] and the hardware word, not the
                // catalog SerialVal.
                DeviceInfo.Servotype = GetRealName(DeviceInfo.Servotype, data[1], modelVal, data[8]);
                DeviceInfo.SerialNo = p.SerialType;

                // ZJNum is left at its new-instance default when the word is zero.
                if (sp[0] != 0)
                {
                    DeviceInfo.ZJNum = sp[0];
                }
                // This read goes to CurrentAxis, not to slaveAdd.
                short[] pavalue = ReadVals(0xA00, 1);
                DeviceInfo.PA_Value = pavalue[0];

            }
            else
            {
                // Unmatched drive: the raw series is kept, the name is empty and the serial type
                // is stored in SerialNo. The init flag therefore stays cleared.
                DeviceInfo.Servoseries = data[1];
                DeviceInfo.Servotype = "";
                DeviceInfo.SerialNo = servotype;
                DeviceInfo.ZJNum = 0;
            }
        }

    }
    /// <summary>
    /// Refreshes only the fields derived from the 0x1200 block, for CurrentAxis. Model, motor and
    /// PA data are not touched. With no DeviceInfo at all, it falls back to a full ReadDeviceInfo,
    /// and an all-zero block keeps the old values.
    /// </summary>
    internal void UpdateDeviceInfo()
    {
        var slaveAdd = (byte)CurrentAxis;
        if (DeviceInfo == null)
        {
            ReadDeviceInfo(slaveAdd);
            return;
        }

        //产品标识符
        var data = new short[12];
        ConnManager.ReadWords(slaveAdd, 0x1200, data);
        if (new List<short>(data).TrueForAll(o => o == 0))
        {
            return;
        }

        var servotype = ReadSerialType(slaveAdd);

        DeviceInfo.NaturalFrequency = GetNaturalFre(data[1], servotype, data[7]);

        DeviceInfo.Firmversion = string.Format("{0:x4}", data[7]).ToUpper();
        DeviceInfo.Hardversion = string.Format("{0:x4}", data[8]);
        DeviceInfo.Runtime = string.Format("{0}:{1}:{2}", data[9], data[10], data[11]);
        DeviceInfo.Powfrequency = ((ushort)data[0]).ToString();
    }

    private static string GetRealName(string name, short serialNo, int modelVal, short hardVer)
    {
        // Null or empty names pass through unchanged.
        if (string.IsNullOrEmpty(name))
        {
            return name;
        }

        // Applies only to series 54 when both the model value and the hardware word are at or
        // above their constants. Example: a three-part name "AB-28-X" becomes "DS5C1-28-X".
        if (serialNo == 54 && modelVal >= HighPowerModel && hardVer >= DifHareWare) // DS5C1-28-IRH-D 和 DS5C1-45-IRH-D 没区分度， 特殊处理
        {
            // Empty pieces are removed, so a name like "A--B-C" still counts as three parts. Any
            // other part count returns the name unchanged.
            var splits = name.Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
            if (splits.Length != 3)
            {
                return name;
            }

            splits[0] = "DS5C1";
            return string.Join("-", splits);
        }

        return name;
    }
    private short ReadSerialType(byte slaveAddr)
    {
        // Reads one word at 0x121F. Any value other than 49, 50 or 51, and any exception, becomes
        // 49. A read that fails without throwing leaves the zeroed buffer, which also becomes 49.
        ushort read = 0x121F;
        short[] layerCodeArray = new short[1];
        try
        {
            ConnManager.ReadWords(slaveAddr, read, layerCodeArray);
            if (layerCodeArray[0] != 49 && layerCodeArray[0] != 50 && layerCodeArray[0] != 51)
            {
                layerCodeArray[0] = 49;
            }
        }
        catch (Exception)
        {
            layerCodeArray[0] = 49;
        }
        return layerCodeArray[0];
    }
    /// <summary>
    /// 刷新固有频率
    /// </summary>
    /// <param name="serialCode">机种代码</param>
    /// <param name="serialType">序列号</param>
    /// <param name="Firmversion">固件版本</param>
    /// <returns></returns>
    private int GetNaturalFre(short serialCode, short serialType, short Firmversion)
    {
        // The rules run in order, and a later match overrides an earlier one. Code 0x3D with type
        // 0x31 first gets 36000 and then 20000. Codes 62 and 64 with type 0x31 end at 30000, even
        // over the DS5C2 register value. A code below 0x33 with type 0x31 that no rule matches
        // returns 0.
        int result = 0;
        if (serialCode >= 0x33 || serialType > 0x31)
        {
            result = 36000;
        }

        if (serialCode == 0x3D && serialType == 0x31)
        {
            result = 20000;
        }

        if (DeviceInfo.IsDS5C2ofTheSameKind(serialCode))
        {
            // Reads register 0xE29 on CurrentAxis and doubles it. For example, 15000 gives 30000.
            result = ReadVals(0xE29, 1)[0] * 2;
        }

        if (serialCode == 64 && serialType == 0x31)
        {
            result = 30000;
        }

        if (serialCode == 62 && serialType == 0x31)
        {
            result = 30000;
        }

        return result;
    }
    internal void ReadMotorInfo(ServoAxis axisType, short typecode, short serialType)
    {
        // Rebuilds the dictionary. Slave i is read into the entry keyed (ServoAxis)i, so the keys
        // are unique.
        DeviceInfo.MotorBaiscInfos = new Dictionary<ServoAxis, MotorBasicInfo>();
        for (byte i = 0; i <= (byte)axisType; i++)
        {
            MotorBasicInfo info = new MotorBasicInfo();
            ushort start = 0x1300;
            short[] motormagData = new short[13];
            // Thirteen words at 0x1300 on each slave. Words 0, 5, 6, 7, 9, 10 and 12 are used.
            ConnManager.ReadWords(i, start, motormagData);
            info.Motorcode = string.Format("{0:x4}", motormagData[0]).ToUpper();
            info.Motormodel = ServoProject.MotorInfo.GetMotorName(info.Motorcode);
            info.Ratedspeed = motormagData[5].ToString();
            // Currents are stored in hundredths. For example, 250 gives 2.50, and torque is scaled
            // the same way.
            info.Ratedcurrent = (decimal)motormagData[9] / 100;
            info.Peakcurrent = (decimal)motormagData[10] / 100;
            info.Ratedtorque = (motormagData[12] / 100.0).ToString();
            // Values up to 30 are treated as a bit count. For example, 17 gives "131072". Larger
            // values are kept as they are. GetPulsePerRevolutionNum and GetGearRatio parse this
            // string later.
            info.Feedprecision = motormagData[7] <= 30 ? Math.Pow(2, motormagData[7]).ToString() : motormagData[7].ToString();
            // Linear motors take their maximum speed from 0xA2D on the same slave instead of word
            // 6.
            if (DeviceInfo.IsLinerMotor)
            {
                var readdata = new short[1];
                ConnManager.ReadWords(i, 0xA2D, readdata);
                info.Maxspeed = readdata[0].ToString();
            }
            else
            {
                info.Maxspeed = motormagData[6].ToString();
            }

            DeviceInfo.MotorBaiscInfos.Add((ServoAxis)i, info);

        }

    }
    public int ReadCurrentMaxSpeed(ServoAxis axis)
    {
        // While running, the value is read live from 0xA2D for linear motors, otherwise from
        // 0x1306 (word 6 of the motor block), and the cache is updated. Offline, the cached string
        // is parsed. With no cache entry, the result is 1.
        if (IsRunning)
        {
            var data = new short[1];
            var write_u16Addr = DeviceInfo?.IsLinerMotor == true ? (ushort)0xA2D : (ushort)0x1306;
            ConnManager.ReadWords((byte)axis, write_u16Addr, data);

            if (DeviceInfo?.MotorBaiscInfos?.Count > 0 && DeviceInfo.MotorBaiscInfos.ContainsKey(axis))
            {
                DeviceInfo.MotorBaiscInfos[axis].Maxspeed = data[0].ToString();
            }

            return data[0];
        }

        if (DeviceInfo?.MotorBaiscInfos?.Count > 0 && DeviceInfo.MotorBaiscInfos.ContainsKey(axis))
        {
            return int.Parse(DeviceInfo.MotorBaiscInfos[axis].Maxspeed);
        }

        return 1;
    }

    #endregion

    #region Parameters

    /// <summary>
    /// DeviceInfo must already hold the series, type, name and firmware, from GetDeviceInfo or from
    /// the offline branch of LoadParams. Otherwise the table is built from defaults.
    /// </summary>
    public void InitCurrentParameter()
    {
        //根据驱动器系列、序列号、驱动器类型加载该驱动器型号所支持的参数
        Params.InitServoParameter(DeviceInfo.Servoseries, DeviceInfo.SerialNo, DeviceInfo.Servotype, DeviceInfo.Firmversion,CurrentAxis);
    }

    /// <summary>
    /// 外部显示Params使用，使用前需要Open ServoPage才能读取参数
    /// </summary>
    public void ReadAllParams()
    {
        // ParamsLoaded is false for the whole read. If ReadGroupParams throws, the finally block
        // re-enables checking, the exception propagates and ParamsLoaded stays false.
        ParamsLoaded = false;
        ProjectManager.Instance.SetCheckState(false);
        lock (_readParamsLock)
        {
            // Checking is turned back on even when the read throws.
            try
            {
                Params.ReadGroupParams(ConnManager, CurrentAxis);
                // Clears the modification tags, so the freshly read values count as unmodified.
                Params.AllParas[CurrentAxis].ResetTag();
            }
            finally
            {
                ProjectManager.Instance.SetCheckState(true);
            }
            // A missing P9-50.0 gives null, which leaves the gate closed.
            var sp = GetParamVal("P9-50.0");
            ConnManager.IsOpenGate = sp?.Value == 1;
            short[] inertiaAuto = ReadVals(0xA00, 1);
            DeviceInfo.PA_Value = inertiaAuto[0];

        }
        // The event fires after the lock is released, so handlers may start another read without
        // waiting on this one.
        ParamsLoaded = true;
        ServoEvents.ParamsLoaded?.Invoke(null, null);
    }

    /// <summary>
    /// 离线模式下展示
    /// </summary>
    public void StartOffLine()
    {
        // No drive access. The table is loaded from whatever DeviceInfo currently holds, for
        // example after LoadParams.
        InitCurrentParameter();
        ParamsLoaded = true;
    }

    public bool IsExistParam(string p)
    {
        // Lookups are always against CurrentAxis.
        return Params.FindParam(p, CurrentAxis) != null;
    }

    public RealParaItem GetParamInfo(string p)
    {
        return Params.FindParam(p, CurrentAxis);
    }

    public short[] GetCurrentFormData(byte slaveAdd, string serialName)
    {
        // The slave address doubles as the axis key.
        var axis = (ServoAxis)slaveAdd;
        return Params.GetCurrentFormData(axis, serialName);
    }
    /// <summary>
    /// 从Exceltable取得模态数据
    /// </summary>
    /// <param name="name">列名</param>
    /// <returns></returns>
    public ServoParaVal GetFormVal(string name)
    {
        var data = Params.GetCurrentFormData(CurrentAxis, name);
        var result = new ServoParaVal(name, data);
        return result;
    }
    /// <summary>
    /// 将模态数据依次带入列名
    /// </summary>
    /// <param name="vals">列名实例集合</param>
    /// <returns></returns>
    public List<ServoParaVal> GetFormVals(List<ServoParaVal> vals)
    {
        var reslut = new List<ServoParaVal>();
        // Only each SerialNumber is used. The input values are ignored, and new instances are
        // returned in the same order.
        vals.ForEach(x => { var val = Params.GetCurrentFormData(CurrentAxis, x.SerialNumber); reslut.Add(new ServoParaVal(x.SerialNumber, val)); });
        return reslut;
    }

    /// <summary>
    /// 搞自定义量
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public ServoParaVal GetParamVal(string name)
    {
        return Params.GetRealData(CurrentAxis, name);
    }
    /// <summary>
    /// 取得某个驱动器的某个变量
    /// </summary>
    /// <param name="slaveAdd"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public ServoParaVal GetParamVal(byte slaveAdd, string name)
    {
        var axis = (ServoAxis)slaveAdd;
        return Params.GetRealData(axis, name);
    }

    internal void RefreshModifyParams(Dictionary<int, List<ServoParaVal>> selected)
    {
        foreach (var item in selected)
        {
            // The dictionary keys are slave addresses, narrowed to byte.
            RefreshModifyParams((byte)item.Key, item.Value);
        }
    }

    /// <summary>
    /// 读写后的值作为驱动器中的实际值（同时清除其修改标记）
    /// </summary>
    internal void RefreshModifyParams(byte slaveAdd, List<ServoParaVal> list)
    {
        // A null list is ignored. Each value is stored as the drive's actual value for that axis.
        list?.ForEach(x => Params.UpdateRealParas((ServoAxis)slaveAdd, x));
    }

    public List<RealParaItem> GetParamsByName(List<string> names, bool dowithoutput = true)
    {
        //通过名称查询当前参数
        return Params.LoadFormParams(names, CurrentAxis, dowithoutput);
    }

    public List<RealParaItem> GetParamsByFitMode(int fitMode)
    {
        return Params.LoadFormParamsByFitMode(fitMode,CurrentAxis);
    }


    public RealParaItem LoadParamBySerialNumber(string serialNo)
    {
        return Params.LoadParamBySerialNumber(CurrentAxis, serialNo);
    }

    public List<RealParaItem> SearchParams(string searchTxt)
    {
        return Params.SearchParams(searchTxt, CurrentAxis);
    }
    public RealParaItem SearchFirstParam(string searchTxt)
    {
        return Params.SearchFirstParam(searchTxt, CurrentAxis);
    }


    public List<ServoParaVal> GetAllFormParams(bool onlyP = true)
    {
        return Params.LoadAllFormParams(CurrentAxis, onlyP);
    }

    public List<ServoParaVal> GetAllRealParams()
    {
        return Params.GetAllRealParams(CurrentAxis);
    }

    /// <summary>
    /// 直接参数修改
    /// </summary>
    /// <param name="serialNumber"></param>
    /// <param name="value"></param>
    public void UpdatePara(string serialNumber, short[] value)
    {
        // Only records a modification in Params. Nothing is sent to the drive, and unknown serial
        // numbers are ignored silently.
        if (GetParamInfo(serialNumber) != null)
            Params[CurrentAxis].ModifyParam(serialNumber, value);
    }

    public void UpdatePara(ServoParaVal x)
    {
        UpdatePara(x.SerialNumber, x.ShortsValue);
    }

    public void UpdateParams(List<ServoParaVal> paramList)
    {
        paramList.ForEach(x => UpdatePara(x.SerialNumber, x.ShortsValue));

    }

    public bool CheckCurrentModified()
    {
        // Goes through LoadModifiedParams, so while running, pending U parameters do not count.
        return LoadModifiedParams().Count > 0;
    }
    #endregion
    #region Save && Load

    public void SaveFile(string filter)
    {
        // When the axis entry or its RealParas is null, the comparison is false and the save
        // continues.
        if (Params[CurrentAxis]?.RealParas?.Count == 0)
        {
            Message.Show(LanguageManager.Instance.GetResoucesString("暂无可保存文件！"));
            return;
        }
        if (DeviceInfo == null)
        {
            Message.Show(LanguageManager.Instance.GetResoucesString("无设备信息！"));
            return;
        }
        var saveFileDialog = new SaveFileDialog { Filter = filter };
        saveFileDialog.FileName = GetSaveFileName();
        // ShowDialog returns bool?, and only an explicit true continues.
        if (saveFileDialog.ShowDialog() != true)
        {
            return;
        }
        XmlHelper.WriteXml(GetSaveData(), saveFileDialog.FileName);
        Message.Show(Resources.Properties.Resources.SuccessSave);
    }


    /// <summary>
    /// 数据文件加载～
    /// 1 清空原有的数据
    /// 2 加载文件
    /// 3 写入驱动器
    /// </summary>
    /// <param name="file"></param>
    public void OpenFile(string file)
    {

        // A null or missing path returns without any message.
        if (file is null || !File.Exists(file))
        {
            return;
        }

        var para = XmlHelper.LoadXml<SaveSevroPgroupData>(file);
        if (para == null || para is null)
        {
            Message.Show(LanguageManager.Instance.GetResoucesString("文件加载失败!"));
            return;
        }
        // LoadParams decides by IsRunning whether the values become pending writes or cached
        // actual values.
        LoadParams(para);
        ParamsLoaded = true;
        ServoEvents.ParamsLoaded?.Invoke(null, null);

    }

    /// <summary>
    /// 当前轴参数的存储结构（LoadParams的逆过程）
    /// </summary>
    public SaveSevroPgroupData GetSaveData()
    {
        // Motors are ordered by axis key and joined with the full-width "；" that LoadParams splits
        // on. For example, codes "00A1" and "00B2" are stored as "00A1；00B2".
        var motors = DeviceInfo?.MotorBaiscInfos?.OrderBy(m => m.Key).Select(m => m.Value).ToList() ?? new List<MotorBasicInfo>();
        return new SaveSevroPgroupData
        {
            SevroSerial = DeviceInfo?.Servotype,
            ServoSerialNum = DeviceInfo?.Servoseries ?? 0,
            ServoSerialNo = DeviceInfo?.SerialNo ?? 0,
            FileVersion = DeviceInfo?.Firmversion,
            LineMode = DeviceInfo?.PA_Value ?? 0,
            Ver = (int)ServoAxisType,
            MotorCode = string.Join("；", motors.Select(m => m.Motorcode)),
            MotorType = string.Join("；", motors.Select(m => m.Motormodel)),
            AdminType = (int)ProjectManager.Instance.AuthorityLevel,
            Group = Params.LoadAllFormParams(CurrentAxis),
            UParaVals = Params[CurrentAxis]?.LoadFormParams(new List<string> { "U" }) ?? new List<ServoParaVal>()
        };
    }

    /// <summary>
    /// Offline, the file also restores device identity, axis count and motor names, and rebuilds
    /// the parameter table. Modifications and tags for CurrentAxis are then cleared. Values go
    /// through UpdatePara, so they become pending writes, when request is set or the drive is
    /// running. Otherwise they are stored as actual values.
    /// </summary>
    public void LoadParams(SaveSevroPgroupData p, bool request = false)
    {
        if (p == null)
        {
            return;
        }
        if (!IsRunning)
        {
            // DeviceInfo must not be null here. The property starts with an instance, and
            // ReadDeviceInfo always assigns a new one.
            DeviceInfo.Servotype = p.SevroSerial;
            DeviceInfo.Servoseries = p.ServoSerialNum;
            DeviceInfo.SerialNo = p.ServoSerialNo;
            DeviceInfo.Firmversion = p.FileVersion;
            DeviceInfo.PA_Value = p.LineMode;
            // A file without a stored PA value falls back to 1 for names starting with "DL6".
            if (DeviceInfo.PA_Value == 0)
            {
                if (p.SevroSerial?.StartsWith("DL6") == true)
                {
                    DeviceInfo.PA_Value = 1;
                }
            }

            ServoAxisType = (ServoAxis)(byte)p.Ver;

            //电机信息
            var motorcode = p.MotorCode.Split("；", StringSplitOptions.None);
            var motorname = p.MotorType.Split("；", StringSplitOptions.None);

            DeviceInfo.MotorBaiscInfos = new Dictionary<ServoAxis, MotorBasicInfo>();

            if (motorcode.Length > 0)
            {
                // An axis gets an entry only if both lists reach that index. For example, Ver 2
                // with codes "A；B" fills axes 0 and 1 only.
                for (var i = 0; i <= p.Ver; i++)
                {
                    if (i < motorcode.Length && i < motorname.Length)
                    {
                        var m = new MotorBasicInfo();
                        m.Motorcode = motorcode[i];
                        m.Motormodel = motorname[i];
                        DeviceInfo.MotorBaiscInfos.Add((ServoAxis)i, m);
                    }
                }
            }
            // Rebuilds the parameter table from the identity restored just above, before any
            // values are applied to it.
            InitCurrentParameter();
        }
        Params.ClearModifiedParas(CurrentAxis);
        Params.AllParas[CurrentAxis].ResetTag();
        var loadVals = new Action<List<ServoParaVal>>(vals =>
        {
            if (vals == null || vals.Count == 0)
            {
                return;
            }

            for (var index = 0; index < vals.Count; index++) //p.Group是多轴参数集合
            {
                var v = vals[index];
                var param = ProjectManager.Instance.CurrentProject.GetParamInfo(v.SerialNumber);
                if (param == null)
                {
                    continue;
                }

                // A stored length that differs from the table's ValueLength is rebuilt from Value.
                // A 4-word parameter followed by an entry with an empty SerialNumber is built from
                // both Values, two words each, as [a0, a1, b0, b1]. Any other length is converted
                // from this entry's Value alone.
                if (v.ShortsValue.Length != param.ValueLength)
                {
                    if (param.ValueLength == 4 && index < vals.Count - 1 &&
                        string.IsNullOrEmpty(vals[index + 1].SerialNumber))
                    {
                        var shorts1 = new short[2];
                        var shorts2 = new short[2];
                        WordsHelper.Int2Shorts(v.SerialNumber, v.Value, ref shorts1);
                        // Consumes the continuation entry, so it is not processed as a parameter
                        // of its own.
                        index++;
                        var v1 = vals[index];
                        WordsHelper.Int2Shorts(v.SerialNumber, v1.Value, ref shorts2);
                        v.ShortsValue = new short[param.ValueLength];
                        v.ShortsValue[0] = shorts1[0];
                        v.ShortsValue[1] = shorts1[1];
                        v.ShortsValue[2] = shorts2[0];
                        v.ShortsValue[3] = shorts2[1];
                    }
                    else
                    {
                        var shorts = new short[param.ValueLength];
                        WordsHelper.Int2Shorts(v.SerialNumber, v.Value, ref shorts);
                        v.ShortsValue = shorts;
                    }
                }

                if (request || IsRunning) //软件界面打开的时候 并且处于连接状态时 将参数写进驱动器ram
                {
                    UpdatePara(v);
                }
                else
                {
                    Params.UpdateRealParas(CurrentAxis, v);
                }
            }
        });

        loadVals(p.Group);
        // U parameters from the file are applied only offline. LoadModifiedParams also drops U
        // parameters while running.
        if (!IsRunning)
        {
            loadVals(p.UParaVals);
        }
        if (DeviceInfo != null)
        {
            SupportCanOpen();

        }
    }

    /// <summary>
    /// Firmware counts as supported when its hex value is above 0x3790, or when the setup ini flag
    /// is "1". Convert.ToInt16 with base 16 gives "3791" = 14225 &gt; 14224. Strings of "8000" and
    /// above parse as negative and so do not qualify. Supported only for series 1 with type 50, or
    /// for series 60.
    /// </summary>
    private bool SupportCanOpen()
    {
        var b = false;
        if (DeviceInfo != null)
        {
            var canOpenFirmVersion = InIHelper.ReadString("General", "IsSupportCanOpen", "", ConstValue.SetupIniFile);
            var isSupportFirmVersion = Convert.ToInt16(DeviceInfo.Firmversion, 16) > Convert.ToInt16("3790", 16) || canOpenFirmVersion == "1";
            b = (DeviceInfo.Servoseries == 1 && DeviceInfo.SerialNo == 50 && isSupportFirmVersion) || (DeviceInfo.Servoseries == 60 && isSupportFirmVersion)
                ;
        }

        return b;
    }

    private void ServoEvents_ParamsChanged(object s, ListEventArgs e)
    {
        if (e == null || e.Values?.Count <= 0)
        {
            return;
        }

        // A change to PE-41 re-reads the identity block of CurrentAxis and recomputes only the
        // natural frequency.
        if (e.Values.Contains("PE-41"))
        {
            short[] layerCodeArray2 = new short[12];
            ConnManager.ReadWords((byte)CurrentAxis, 0x1200, layerCodeArray2);
            var servotype = ReadSerialType((byte)CurrentAxis);
            DeviceInfo.NaturalFrequency = GetNaturalFre(layerCodeArray2[1], servotype, layerCodeArray2[7]);
        }

        // Keeps the gate flag in step with P9-50.0 in the same way ReadAllParams does.
        if (e.Values.Contains("P9-50.0"))
        {
            var data = GetParamVal("P9-50.0");
            ConnManager.IsOpenGate = data.Value == 1;
        }
    }

    public List<ServoParaVal> ReadCanOpen(byte slaveAdd, List<ServoParaVal> param, out string errMsg, Action<int> processbarNotify = null)
    {
        errMsg = "";
        var paramList = new List<ServoParaVal>();
        var items = new List<EntryInfo>();
        // Entries with no CanOpen definition are dropped, so the result can be shorter than param.
        // Results line up with items, not with the input list.
        for (var m = 0; m < param.Count; m++)
        {
            if (ServoProject.CanOpenParams.GetEntryInfo(param[m].SerialNumber, out var entry))
            {
                items.Add(entry);
                paramList.Add(new ServoParaVal { SerialNumber = param[m].SerialNumber });
            }
        }
        // Each entry fails on its own. Its error text is appended as "index：message" plus CRLF,
        // and its value stays an empty array.
        for (var index = 0; index < items.Count; index++)
        {
            var item = items[index];
            var realData = Array.Empty<short>();
            try
            {
                ConnManager.ReadPdo(slaveAdd, item.Address, PdoInfo.GetDataSize(item.Type), out realData);
            }
            catch (TimeoutException)
            {
                errMsg += $"{item.ShowIndex}：{Resources.Properties.Resources.CommTimeOut}\r\n";
            }
            catch (UnauthorizedAccessException)
            {
                errMsg += $"{item.ShowIndex}：{Resources.Properties.Resources.CommClosed}\r\n";
            }
            catch (Exception e)
            {
                errMsg += $"{item.ShowIndex}：{e.Message}\r\n";
            }
            finally
            {
                // Progress advances by 1 for every entry, including failed ones, so a bar sized to
                // items.Count always completes.
                processbarNotify?.Invoke(1);
                paramList[index].ShortsValue = realData;
            }
        }

        return paramList;
    }
    /// <summary>
    /// 读参数 
    /// 如果轴参数为only read 则不会将only read 参数写入；但是会更新 ProjectParameters.BaseValues 数据
    /// </summary>
    /// <param name="paras"></param>
    /// <param name="axis"></param>
    /// <returns></returns>
    public List<ServoParaVal> ReadParams(ServoAxis axis, List<ServoParaVal> paras)
    {
        return Params.ReadParams(ConnManager, axis, paras);
    }
    /// <summary>
    /// 读参数 
    /// 如果轴参数为only read 则不会将only read 参数写入；但是会更新 ProjectParameters.BaseValues 数据
    /// </summary>
    /// <param name="paras"></param>
    /// <returns></returns>
    public List<ServoParaVal> ReadParams(List<ServoParaVal> paras)
    {
        // Same as the axis overload, for CurrentAxis.
        return Params.ReadParams(ConnManager, CurrentAxis, paras);
    }
    /// <summary>
    /// 此方法只能 直接读取单个参数（专用方法）
    /// </summary>
    /// <param name="realParas">要读取的参数集合</param>
    /// <param name="onlyRead">只读读取标记true 表示读取</param>
    public void ReadParams(ref List<RealParaItem> realParas, bool onlyRead = false)
    {
        // Only serial numbers are sent. Read-only parameters are included when onlyRead is true.
        // First throws if the read result lacks any requested number.
        var cmpList = realParas.Select(x => new ServoParaVal(x.SerialNumber)).ToList();
        var reads = Params.ReadParams(ConnManager, CurrentAxis, cmpList, onlyRead);
        realParas.ForEach(x =>
        {
            var item = reads.First(y => y.SerialNumber == x.SerialNumber);
            x.SetShowValue(item.ShortsValue);
        });
    }

    public ServoParaVal ReadParam(ServoParaVal para)
    {
        return Params.ReadParam(ConnManager, CurrentAxis, para);
    }

    /// <summary>
    /// 实时采样
    /// </summary>
    public int CurrentTime(byte slave)
    {
        // Reads one signed word at 0x1F13. Parsing its text gives the same signed value.
        var readvals = ReadVals(slave, 0x1F13, 1);
        return int.Parse(readvals[0].ToString());
    }

    public int GetSampleChannel(byte slaveAdd)
    {
        var data = ReadVals(slaveAdd, 0x1F17, 1);
        return data[0];
    }

    /// <summary>
    /// 读取单个地址的值
    /// </summary>
    /// <param name="startAddress"></param>
    /// <param name="numberOfPoints"></param>
    /// <returns></returns>
    public short[] ReadVals(byte slave, ushort startAddress, ushort numberOfPoints)
    {
        // The ErrorCode is discarded. On failure the caller gets the zeroed buffer, or whatever
        // ReadWords left in it. Use the ref overloads to see the code.
        var inputs = new short[numberOfPoints];
        ConnManager.ReadWords(slave, startAddress, inputs);
        return inputs;
    }

    public short[] ReadVals(ushort startAddress, ushort numberOfPoints, ref ErrorCode code)
    {
        return ReadVals((byte)CurrentAxis, startAddress, numberOfPoints, ref code);
    }
    public short[] ReadVals(byte slave, ushort startAddress, ushort numberOfPoints, ref ErrorCode code)
    {
        var inputs = new short[numberOfPoints];
        code = ConnManager.ReadWords(slave, startAddress, inputs);
        return inputs;
    }

    public short[] ReadVals(ushort startAddress, ushort numberOfPoints)
    {
        return ReadVals((byte)CurrentAxis, startAddress, numberOfPoints);
    }

    public RealParaItem Read(byte slave, ServoParaVal para)
    {
        // Connected reads go to the given slave. The offline fallback looks in the cache of
        // CurrentAxis, whatever slave is.
        if (ConnManager?.Connection?.IsConnected == true)
        {
            return Params.ReadSingle(ConnManager, slave, para);
        }
        else
        {
            var p = LoadParamBySerialNumber(para.SerialNumber);
            return p;
        }
    }

    public RealParaItem Read(ServoParaVal para)
    {
        return Read((byte)CurrentAxis, para);
    }

    public void ReadId(byte axis, out string id, out ErrorCode errCode)
    {
        errCode = ErrorCode.Success;
        id = string.Empty;
    }

    public ErrorCode AchServoCurrentStatus(byte axis, out ServoStatus status)
    {
        // Returns NotInitialized with UnComm when not running. A failed status read returns its
        // code, with status left at Init.
        status = ServoStatus.Init;
        if (!IsRunning)
        {
            status = ServoStatus.UnComm;
            return ErrorCode.NotInitialized;
        }
        var code = ServoStatusWord(axis, out var data);
        if (code != ErrorCode.Success) return code;

        // Bit 4 of word 0 marks an alarm. While it is set, the RSE, POT and NOT bits (6, 7 and 8)
        // are not reported.
        var noAlarm = !WordsHelper.BitsRead(data[0], 4, 1);
        if (!noAlarm)
        {
            status |= ServoStatus.Error;
        }
        if (WordsHelper.BitsRead(data[0], 6, 1) && noAlarm)
        {
            status |= ServoStatus.Rse;
        }
        if (WordsHelper.BitsRead(data[0], 7, 1) && noAlarm)
        {
            status |= ServoStatus.Pot;
        }
        if (WordsHelper.BitsRead(data[0], 8, 1) && noAlarm)
        {
            status |= ServoStatus.Not;
        }

        // The 3-bit sub-state n maps to the flag 2^(n-1). Example: n = 3 gives flag 4. n = 0 is
        // Init, which has no flag.
        var subState = WordsHelper.BitRead(data[10], 1, 3);
        if (subState > 0)
            status = status | (ServoStatus)Enum.Parse(typeof(ServoStatus), Math.Pow(2, subState - 1).ToString());

        return code;
    }

    private ErrorCode ServoStatusWord(byte axis, out short[] val)
    {
        // On an exception the buffer stays empty and Unknown is returned, so callers must check
        // the code before indexing.
        val = Array.Empty<short>();
        try
        {
            //ServoStatusWord 为只读参数
            short[] data2 = new short[11];
            // Eleven words from 0x1F00. Word 0 carries the flag bits, and word 10 carries the
            // sub-state.
            var r = ConnManager.ReadWords(axis, 0x1F00, data2);
            val = data2;
            return r;
        }
        catch (Exception e)
        {
            LogHelper.Info("ServoStatusWord error" + e.Message);
            return ErrorCode.Unknown;
        }
    }
    /// <summary>
    /// 获取伺服当前状态字
    /// 0:伺服主状态 1:子状态 2-5:主状态标志位 6:RSE/EEPROM So
    /// 7:POT/LSP So 8:NOT/LSN So 9:保留
    /// </summary>
    /// <param name="slaveAdd"></param>
    /// <returns></returns>
    public short GetServoStatusWord(byte slaveAdd)
    {
        // Only the first status word is read, and the read error is ignored.
        var data = new short[1];
        ConnManager.ReadWords(slaveAdd, 0x1F00, data);
        return data[0];
    }
    /// <summary>
    /// 获取伺服当前状态字
    /// 0:伺服主状态 1:子状态 2-5:主状态标志位 6:RSE/EEPROM So
    /// 7:POT/LSP So 8:NOT/LSN So 9:保留
    /// </summary>
    /// <returns></returns>

    public short GetServoStatusWord()
    {
        return GetServoStatusWord((byte)CurrentAxis);
    }

    #endregion
    #region Write
    public List<CompareWirteEntity> LoadModifiedParams()
    {
        var arr = Params.LoadModifiedParams(CurrentAxis);
        // Offline, every modification is returned. While running, serial numbers starting with "U"
        // are left out.
        if (!IsRunning)
        {
            return arr;
        }
        return arr.Where(x => !x.SerialNumber.StartsWith("U")).ToList();
    }
    /// <summary>
    /// 真实写入参数
    /// </summary>
    /// <param name="items"></param>
    /// <returns></returns>
    public bool WriteInfos(IEnumerable<CompareWirteEntity> items)
    {
        // Nothing is written and false is returned when IsRunning is false, including while
        // connected but not identified.
        if (!IsRunning)
        {
            Message.Show("请检查网络连接", "Error");
            return false;
        }
        return InternalWriteInfos(items);
    }

    private bool InternalWriteInfos(IEnumerable<CompareWirteEntity> items)
    {
        var failedkeys = new List<string>();
        // WriteParams collects the serial numbers that failed. They are shown joined by commas,
        // and only the items that succeeded are marked as written and have their associations
        // refreshed.
        Params.WriteParams(CurrentAxis, ConnManager, items, ref failedkeys);
        if (failedkeys.Count > 0)
        {
            Message.Show(string.Join(",", failedkeys).TrimEnd(','));
        }

        items = failedkeys.Count <= 0 ? items : items.Where(x => !failedkeys.Contains(x.SerialNumber));

        Params.UpdateModifiedParams(CurrentAxis, items.ToList());
        UpdateAssociations(items);
        // True only if no item failed.
        return failedkeys.Count == 0;
    }

    private void UpdateAssociations(IEnumerable<CompareWirteEntity> items)
    {
        foreach (var item in items)
        {
            // Dependents are re-read from the drive with read-only parameters included.
            if (Associations.ContainsKey(item.SerialNumber))
            {
                var cmps = Associations[item.SerialNumber].Select(x => new ServoParaVal(x)).ToList();
                var vals = Params.ReadParams(ConnManager, CurrentAxis, cmps, true);
            }

            var param = LoadParamBySerialNumber(item.SerialNumber);
            if (param != null)
            {
                // The flag is reset on every written item, whether or not it has associations.
                param.ResetFlag();
            }
        }
    }

    /// <summary>
    /// 写入参数，上层需控制安全写入
    /// </summary>
    /// <param name="data"></param>
    public void WriteParams(List<ServoParaVal> data, ServoAxis axis, bool fixstaVale = true)
    {
        // Items are written one at a time. Failures are only logged by WriteSingle and are not
        // reported to the caller.
        foreach (var paraVal in data)
        {
            WriteSingle(paraVal, axis, fixstaVale);
        }
    }

    public void WriteSingle(ServoParaVal data, bool fixstaVale = true)
    {
        WriteSingle(data, CurrentAxis, fixstaVale);
    }

    public void WriteSingle(ServoParaVal data, ServoAxis axis, bool fixstaVale = true)
    {
        // Parameters missing from the CurrentAxis table are skipped silently, even when another
        // axis is targeted.
        var single = GetParamInfo(data.SerialNumber);
        if (single == null)
        {
            return;
        }

        // Fields narrower than a full word are merged into the register's current value before
        // writing. This is a read and then a write, so another writer can change the register in
        // between. data is overwritten with the merged word.
        if (single.ValueLength == 1 && single.StartBit >= 0 && single.BitLength < 16)
        {
            var temp = ReadVals((byte)axis, single.ModbusAddress, 1)[0];
            var val = WordsHelper.BitWrite(temp, data.ShortsValue[0], single.StartBit, single.BitLength, fixstaVale);
            data.SetValue(new[] { val });
        }

        var errCode = ConnManager.Write((byte)(short)axis, single.ModbusAddress, data.ShortsValue);
        if (errCode != ErrorCode.Success)
        {
            LogHelper.Error($"params: {data.SerialNumber} write failed , err:{errCode}");
            return;
        }
        var modifiys = new List<CompareWirteEntity>()
        {
            new CompareWirteEntity()
            {
                SerialNumber = data.SerialNumber,
                ModifiedValue = data.ShortsValue
            }
        };
        // Only after a successful write: the value is marked written, stored as actual, associated
        // parameters are re-read, and the PA value follows any write to 0x0A00.
        Params.UpdateModifiedParams(axis, modifiys);
        Params.UpdateRealParas(axis, data);
        UpdateAssociations(modifiys);
        if (single.ModbusAddress == 0x0A00)
        {
            DeviceInfo.PA_Value = data.ShortsValue[0];
        }
    }

    public ErrorCode WriteSingleWithErrCode(RealParaItem item, bool fixstaVale = true)
    {
        // Always targets CurrentAxis. It works on a new ServoParaVal, so item itself is not
        // changed, and it returns the write result instead of only logging it.
        var axis = CurrentAxis;
        var data = new ServoParaVal(item.SerialNumber);
        if (item.ValueLength == 1 && item.StartBit >= 0 && item.BitLength < 16)
        {
            var temp = ReadVals((byte)axis, item.ModbusAddress, 1)[0];
            var val = WordsHelper.BitWrite(temp, item.Shorts[0], item.StartBit, item.BitLength, fixstaVale);
            data.SetValue(new[] { val });
        }
        else
        {
            data.SetValue(item.Shorts);
        }

        var errCode = ConnManager.Write((byte)(short)axis, item.ModbusAddress, data.ShortsValue);
        if (errCode != ErrorCode.Success)
        {
            LogHelper.Error($"params: {data.SerialNumber} write failed , err:{errCode}");
        }
        else
        {
            var modifiys = new List<CompareWirteEntity>()
        {
            new CompareWirteEntity()
            {
                SerialNumber = data.SerialNumber,
                ModifiedValue = data.ShortsValue
            }
        };
            Params.UpdateModifiedParams(axis, modifiys);
            Params.UpdateRealParas(axis, data);
            UpdateAssociations(modifiys);
            if (item.ModbusAddress == 0x0A00)
            {
                DeviceInfo.PA_Value = data.ShortsValue[0];
            }
        }
        return errCode;
    }

    public void WriteSingle(byte axis, ushort address, ushort[] val)
    {
        // Unchecked narrowing keeps the bit pattern. For example, 65535 is sent as -1.
        WriteSingle(axis, address, Array.ConvertAll<ushort, short>(val, o => (short)o));
    }

    public void WriteSingle(ushort address, ushort val)
    {

        WriteSingle((byte)CurrentAxis, address, new[] { (short)val });
    }

    public void WriteSingle(ushort address, short val)
    {

        WriteSingle((byte)CurrentAxis, address, new[] { (short)val });
    }

    public void WriteSingle(ushort address, short[] val)
    {

        WriteSingle((byte)CurrentAxis, address, val);
    }

    public void WriteSingle(byte axis, ushort address, ushort val)
    {
        WriteSingle(axis, address, new[] { (short)val });
    }

    public void WriteSingle(byte axis, ushort address, short val)
    {
        WriteSingle(axis, address, new[] { val });
    }

    public void WriteSingle(ushort address, ushort[] val)
    {
        WriteSingle((byte)CurrentAxis, address, val);
    }

    public void WriteSingle(byte axis, ushort address, short[] val)
    {
        // Skipped silently when disconnected. Raw writes do not update Params.
        if (ConnManager?.Connection?.IsConnected != true)
        {
            return;
        }

        var code = ConnManager.Write(axis, address, val);
        if (code != ErrorCode.Success)
        {
            LogHelper.Error($"address: 0x{address:X},short val:{string.Join(",", val)} write failed , err:{code}");
        }
        else
        {
            // A successful write to 0x2105 makes ProjectManager re-check states. TestRunStop
            // relies on this.
            if (address == 0x2105)
            {
                ProjectManager.Instance.CheckStates();
            }

            if (address == 0x0A00)
            {
                DeviceInfo.PA_Value = val[0];
            }
        }
    }

    public ErrorCode WriteSingleWithErrCode(ushort address, short[] val)
    {
        var axis = (byte)CurrentAxis;
        // Unlike the void overload, this one returns Closed when disconnected and does not trigger
        // CheckStates for 0x2105.
        if (ConnManager?.Connection?.IsConnected != true)
        {
            return ErrorCode.Closed;
        }

        var code = ConnManager.Write(axis, address, val);
        if (code != ErrorCode.Success)
        {
            LogHelper.Error($"write single err address: 0x{address:X},short val:{string.Join(",", val)} write failed , err:{code}");
        }
        else
        {
            if (address == 0x0A00)
            {
                DeviceInfo.PA_Value = val[0];
            }
        }
        return code;
    }

    public void WriteParams(List<ServoParaVal> data, bool fixstaVale = true)
    {
        WriteParams(data, CurrentAxis, fixstaVale);
    }

    public void WriteParams(IEnumerable<RealParaItem> items)
    {
        WriteParams(items, CurrentAxis);
    }

    public void WriteSingle(RealParaItem item)
    {
        WriteSingle(item, CurrentAxis);
    }

    public void WriteParams(IEnumerable<RealParaItem> items, ServoAxis axis)
    {
        foreach (var p in items)
        {
            WriteSingle(p, axis);
        }
    }

    public void WriteSingle(RealParaItem item, ServoAxis axis)
    {

        // Always merges with fixstaVale true, and stores the merged word back into item. Unlike
        // the ServoParaVal overload, it does not call UpdateRealParas.
        if (item.ValueLength == 1 && item.StartBit >= 0 && item.BitLength < 16)
        {
            var temp = ReadVals((byte)axis, item.ModbusAddress, 1)[0];
            var val = WordsHelper.BitWrite(temp, item.Shorts[0], item.StartBit, item.BitLength, true);
            item.SetShowValue(new[] { val });
        }

        var errCode = ConnManager.Write((byte)axis, item.ModbusAddress, item.Shorts);
        if (errCode != ErrorCode.Success)
        {
            LogHelper.Error($"params: {item.SerialNumber} write failed , err:{errCode}");
            return;
        }
        var modifiys = new List<CompareWirteEntity>()
        {
            new CompareWirteEntity()
            {
                SerialNumber = item.SerialNumber,
                ModifiedValue = item.Shorts
            }
        };
        Params.UpdateModifiedParams(axis, modifiys);
        UpdateAssociations(modifiys);
        if (item.ModbusAddress == 0x0A00)
        {
            DeviceInfo.PA_Value = item.Shorts[0];
        }
    }
    #endregion

    #region OPer
    public void SampleReset()
    {
        SampleReset((byte)CurrentAxis);
    }

    public void SampleReset(byte axis)
    {
        // Writes 0 and then 1 to 0x2E02, with pauses of 100 ms and 200 ms, so the calling thread
        // blocks for about 300 ms. Write errors are ignored.
        ConnManager.Write(axis, 0x2E02, new[] { (short)0 });
        System.Threading.Thread.Sleep(100);
        ConnManager.Write(axis, 0x2E02, new[] { (short)1 });
        System.Threading.Thread.Sleep(200);
    }


    internal void SoftEnable(byte slave, bool isEnable)
    {
        LogHelper.Info($"SoftEnable => slave：{slave} ； isEnable：{isEnable}");
        //读系统状态
        var single = Read(slave, new ServoParaVal("P0-03"));

        // Unless the gate is open, the drive is enabled or disabled only when P0-03 is a single
        // word equal to 2. Otherwise the reason is logged and nothing is written.
        if (!IsOpenGate && ((single.ValueLength != 1) || (single.ValueLength == 1 && single.Shorts[0] != 2)))
        {
            var msg = single.Shorts.Length > 0 ? single.Shorts[0].ToString() : "";
            LogHelper.Info($"SoftEnable => single.Shorts Len：{single.ValueLength} ; val:{msg}");
            return;
        }

        var ctlvalue = isEnable ? (short)1 : (short)0;
        LogHelper.Info($"SoftEnable => isEnable：{ctlvalue}");
        // Writes straight through ConnManager, so the CheckStates call in WriteSingle does not run
        // here.
        ConnManager.Write(slave, 0x2105, new[] { ctlvalue });
    }

    public void SoftEnable(bool isEnable)
    {
        SoftEnable((byte)CurrentAxis, isEnable);
    }

    public void OldInchModel(short val)
    {
        // Same register that TestRunStop sets to 0, written on CurrentAxis.
        WriteSingle(0x2100, (ushort)val);
    }

    public SampleStat GetStat(byte slaveAdd)
    {
        short[] numberArray;
        // The register choice depends on the DS5C2 flag of the current project's device, not on
        // slaveAdd. Those drives keep the state at 0x1F14, and others at 0x1F15.
        if (ProjectManager.Instance.CurrentProject.DeviceInfo.IsDS5C2OfTheSameKind)
        {
            numberArray = ReadVals(slaveAdd, 0x1F14, 1);
        }
        else
        {
            numberArray = ReadVals(slaveAdd, 0x1F15, 1);
        }

        return (SampleStat)numberArray[0];
    }

    public int GetByteNum(byte slaveAdd)
    {
        if (ProjectManager.Instance.CurrentProject.DeviceInfo.IsDS5C2OfTheSameKind)
        {
            // DS5C2-like drives return two words starting at 0x1F15, converted to one 32-bit count
            // through a byte array. Other drives use one word at 0x1F16, read as unsigned, so -1
            // gives 65535.
            short[] numberArray = ReadVals(slaveAdd, 0x1F15, 2);
            return BitConverter.ToInt32(DataAlgorithm.ShortArrayToByteArray(numberArray), 0);
        }
        else
        {
            short[] numberArray = ReadVals(slaveAdd, 0x1F16, 1);
            return (ushort)numberArray[0];
        }
    }

    public double GetPulsePerRevolutionNum(byte slaveAdd)
    {
        var temp = new short[4];
        var retVal = 0.0;
        // Four words from 0x000B: words 0 and 1 hold a direct count in units and ten-thousands,
        // and words 2 and 3 hold a ratio.
        ConnManager.ReadWords(slaveAdd, 0x000B, temp);
        var cmps = new List<ServoParaVal>()
        {
            new ServoParaVal("P0-92～P0-93",0),
            new ServoParaVal("P0-94～P0-95",0)
        };
        // The P0-92 and P0-94 pair is read only if both exist in the table. Otherwise it plays no
        // part.
        if (cmps.TrueForAll(item => IsExistParam(item.SerialNumber)))
        {
            ReadParams((ServoAxis)slaveAdd, cmps);
        }
        else
        {
            cmps.Clear();
        }
        // Parsed before any branch, so missing motor data for this slave throws even when the
        // direct count would be used.
        var encoderPulseNum = double.Parse(DeviceInfo.MotorBaiscInfos[(ServoAxis)slaveAdd].Feedprecision);
        // Priority order. First the direct count: 5000 + 2 × 10000 = 25000. Then the encoder
        // divided by words 2/3: 131072 / (4/1) = 32768. Then the encoder divided by the
        // P0-92/P0-94 pair if both are non-zero. Otherwise the result is 0.
        if ((temp[0] + temp[1] * 10000) != 0)
        {
            retVal = temp[0] + temp[1] * 10000;
        }
        else if ((temp[2] != 0) && (temp[3] != 0))
        {
            retVal = encoderPulseNum / ((double)temp[2] / temp[3]);
        }
        else if (cmps.Count != 0)
        {
            if (cmps.TrueForAll(item => WordsHelper.Short2Int(item.ShortsValue) != 0))
            {
                retVal = encoderPulseNum / ((double)WordsHelper.Short2Int(cmps[0].ShortsValue) / WordsHelper.Short2Int(cmps[1].ShortsValue));
            }
        }
        return retVal;
    }

    public double GetGearRatio(byte slaveAdd)
    {
        // Encoder resolution divided by pulses per revolution. For example, 131072 / 32768 = 4. A
        // result of 0 from GetPulsePerRevolutionNum gives Infinity, because this is double
        // division.
        return double.Parse(DeviceInfo.MotorBaiscInfos[(ServoAxis)slaveAdd].Feedprecision) / GetPulsePerRevolutionNum(slaveAdd);
    }

    /// <summary>
    /// 获取伺服操作模式 ：正常/angang/pot/NOT/保留
    /// </summary>
    private OperatingMode GetServoOperatingMode(byte slaveAdd)
    {
        // Reads two words at 0x1F0E but decodes only the low 3 bits of the first. Enum.Parse
        // accepts a number with no named member, so values 0 to 7 always parse.
        var operatemodel = ReadVals(slaveAdd, 0x1F0E, 2)[0];
        var result = WordsHelper.BitRead(operatemodel, 0, 3);
        var operatingMode = (OperatingMode)Enum.Parse(typeof(OperatingMode), result.ToString());
        return operatingMode;
    }

    public bool IsManualAdjust(byte slaveAdd)
    {
        // Shows a message as well as returning false, so only call it where the user should see
        // why.
        if (GetServoOperatingMode(slaveAdd) != OperatingMode.Interactive)
        {
            Message.Show(LanguageManager.Instance.GetResoucesString("当前处于非手动调整状态！"));
            return false;
        }
        return true;
    }

    private bool IsNormal(byte slaveAdd)
    {
        if (GetServoOperatingMode(slaveAdd) != OperatingMode.Normal)
        {
            Message.Show(LanguageManager.Instance.GetResoucesString("当前处于非正常状态！"));
            return false;
        }
        return true;
    }
    /// <summary>
    /// 是否允许命令设置
    /// </summary>
    public bool IsAllowCommandSetting(byte slaveAdd)
    {
        // Requires Normal mode. An alarm (bit 4), POT (bit 7) or NOT (bit 8) in the status word
        // then blocks, with a message.
        if (!IsNormal(slaveAdd))
        {
            return false;
        }
        var mainStatusWord = GetServoStatusWord(slaveAdd); //pot/not
        while (true)
        {
            if (WordsHelper.BitsRead(mainStatusWord, 4, 1) ||
                WordsHelper.BitsRead(mainStatusWord, 7, 1) ||
                WordsHelper.BitsRead(mainStatusWord, 8, 1))
            {
                Message.Show(LanguageManager.Instance.GetResoucesString("处于报警或POT/NOT状态，无法开始整定"));
            }
            else
            {
                return true;
            }
            break;
        }
        return false;
    }

    public bool IsAllowOperating()
    {
        return IsAllowOperating((byte)CurrentAxis);
    }

    public bool IsAllowOperating(byte slaveAdd)
    {
        // The && short-circuits, so the mode register is read, and its message can appear, only
        // when the IsBb state flag is set.
        return ProjectManager.Instance.States.Current.IsBb && IsNormal(slaveAdd);
    }
    /// <summary>
    /// 操作模式(0V1)
    /// </summary>
    public void StopEnable()
    {
        // Acts only in Interactive mode and only after the user confirms.
        if (GetServoOperatingMode((byte)CurrentAxis) != OperatingMode.Interactive)
        {
            return;
        }

        var ret = Message.Show(LanguageManager.Instance.GetResoucesString("是否退出手动调整状态？"));
        if (ret != true)
        {
            return;
        }

        // Stops every axis from 0 through ServoAxisType. MotorStop sleeps one second per axis, so
        // three axes take about three seconds before the mode write to CurrentAxis.
        GetAxisBytes().ForEach(x => { TestRunStop(x); MotorStop(x); });
        System.Threading.Thread.Sleep(10);
        //操作方式0V1
        WriteSingle(0x2112, (short)0X02);

    }

    /// <summary>
    /// 点动停止
    /// </summary>

    public void TestRunStop(byte slaveAdd)
    {
        // Does nothing unless IsRunning. The 0x2105 write goes through WriteSingle, so a
        // successful write triggers CheckStates.
        if (!IsRunning)
        {
            return;
        }

        WriteSingle(slaveAdd, 0x2105, new[] { (short)0 });
        //点动速度设定
        WriteSingle(slaveAdd, 0x2100, new[] { (short)0 });
        //点动方向
        WriteSingle(slaveAdd, 0x2101, new[] { (short)0 });
    }

    /// <summary>
    /// 急停止
    /// </summary>
    public void MotorStop(byte slaveAdd)
    {
        // Waits one second before writing 0x0A00 to 0x2107. The write is skipped silently if
        // disconnected.
        System.Threading.Thread.Sleep(1000);
        WriteSingle(slaveAdd, 0x2107, new[] { (short)0x0A00 });
    }

    #endregion

    #region Utility 工具类 快捷方法

    public string GetSaveFileName()
    {
        if (DeviceInfo != null)
        {
            // Placeholder order differs from argument order: {0} name, {1} firmware, {3} the fixed
            // version string, then {2} the current time.
            return string.Format(
                "{0}_{1}_{3}_{2:yyyyMMddhhmmss}",
                DeviceInfo.Servotype,
                DeviceInfo.Firmversion,
                DateTime.Now,
                "1.0.0.0"
                );
        }

        return string.Format("Export_{1}_{0:yyyyMMddhhmmss}", DateTime.Now, "1.0.0.0");
    }
    #endregion

    #region Dispose

    public void Dispose()
    {
        // Closes the connection, but ConnManager is kept, so later reads go to a disconnected
        // manager rather than to null.
        ConnManager?.DisConnect();
        ParamsLoaded = false;
    }
    #endregion

    public void ResetInitFlag()
    {

    }
}
