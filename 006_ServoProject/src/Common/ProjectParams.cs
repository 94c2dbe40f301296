/*
 * Keeps one axis's parameter values in two stores: RealParas holds values read from the drive (or
 * defaults from InitParams), and ModifiedParas holds edits not yet written, keyed by word number
 * so a bit field such as "P5-20.0～1" is stored under "P5-20". Reads group the parameters that have
 * Modbus addresses into frames, read each frame in one request, split it into words and pass every
 * value through UpdateRealParas, which raises ParamsChanged. Edits enter through ModifyParam or
 * Update; LoadModifiedParams lists them, and UpdateModifiedParams moves written values into
 * RealParas and drops the edits. The Load and Search methods prefer a pending edit over the read
 * value.
 */
using Conn;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Events;
using Servo.BaseTool.Tools;
using Servo.Project.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Servo.Project.Common
{
    public class ProjectParams
    {
        public ServoAxis CurrentAxis { get; private set; }

        /// <summary>
        /// Keys come from KeyOf, so an edit to a bit field is stored under its whole word; an entry
        /// is removed once its value matches RealParas again or after a write or read.
        /// </summary>
        public Dictionary<string, ServoParaVal> ModifiedParas = new Dictionary<string, ServoParaVal>(); //修改但是还没写到驱动器中的参数

        public Dictionary<string, ServoParaVal> RealParas = new Dictionary<string, ServoParaVal>(); //读取到的驱动器当前轴实际的参数

        public Dictionary<string, ServoParaVal> DefaultParms = new Dictionary<string, ServoParaVal>(); //默认参数

        /// <summary>
        /// The axis cast to a byte is also the station address of every drive request and the axis
        /// byte of every event raised here.
        /// </summary>
        public ProjectParams(ServoAxis axis)
        {
            CurrentAxis = axis;
        }

        private bool Contains(Dictionary<string, int> lst, string sp)
        {
            return lst.ContainsKey(sp);
        }

        /// <summary>
        /// Refills RealParas with each parameter's default value in sorted key order; ModifiedParas
        /// is left as it is, so pending edits survive the reset.
        /// </summary>
        public void InitParams(AllParameter allParas)
        {
            RealParas.Clear();
            foreach (string item in allParas.GetParamsDic().Keys.OrderBy(x => x))
            {
                int dv = allParas.FindParam(item).DefaultValue;
                if (!RealParas.ContainsKey(item))
                {
                    RealParas.Add(item, new ServoParaVal(item, dv));
                }
                else
                {
                    RealParas[item] = new ServoParaVal(item, dv);
                }
            }
        }

        public List<ServoParaVal> ReadParas(Dictionary<string, RealParaItem> items, ConnManager conn, List<ServoParaVal> list, bool onlyRead = false)
        {
            // Without a live connection nothing is read: the stored values come back through
            // LoadFormParams with prefix matching, so a short number such as "P5-2" returns every
            // parameter starting with it.
            if (conn == null || conn.Connection?.IsConnected != true)
            {
                var ls = list.Select(x => x.SerialNumber).ToList();
                return LoadFormParams(ls);
            }
            else
            {
                var ls1 = new Dictionary<string, ServoParaVal>();
                // Duplicate serial numbers keep only the first object; the caller's own objects
                // receive the read values.
                list.ForEach(x =>
                {
                    if (!ls1.ContainsKey(x.SerialNumber))
                    {
                        ls1.Add(x.SerialNumber, x);
                    }
                });
                // onlyRead is passed on so that a partial read can keep pending edits.
                ReadAllParams(items, conn, ref ls1, false, onlyRead);

                return ls1.Values.ToList();
            }
        }

        /// <summary>
        /// Reads every known parameter into RealParas with progress events, then drops all pending
        /// edits, so after a full read only drive values remain.
        /// </summary>
        public void ReadAll(Dictionary<string, RealParaItem> items, ConnManager conn)
        {
            ReadAllParams(items, conn, ref RealParas, true);
            ClearModifiedParas();
        }

        public void ClearModifiedParas()
        {
            ModifiedParas.Clear();
        }

        /// <summary>
        /// Builds read frames from the parameters that have a Modbus address in items; unknown keys
        /// are skipped, a bit field is read as its word. Each frame is read in one request and then
        /// split back into its parameters.
        /// </summary>
        private void ReadAllParams(Dictionary<string, RealParaItem> items, ConnManager conn,
            ref Dictionary<string, ServoParaVal> dic, bool showProcess = false, bool onlyRead = false)
        {
            var gi = new List<GroupItem>();
            foreach (var item in dic)
            {
                try
                {
                    if (!items.ContainsKey(KeyOf(item.Key))) continue;
                    var pitem = items[KeyOf(item.Key)];
                    var vl = pitem.ValueLength;

                    gi.Add(new GroupItem(item.Key, pitem.ModbusAddress, vl));
                }
                catch (Exception)
                {
                    continue;
                }
            }
            // Each frame has a first address, a total word count and, per key, a pair used below
            // as (word offset inside the frame, word count).
            var framing = GroupAddrs.Gouping(gi);

            // Counts finished frames for the progress percentage.
            int i = 0;
            foreach (var frame in framing)
            {
                short[] vals = new short[frame.TotalLength];
                try
                {
                    conn.ReadWords((byte)CurrentAxis, frame.FirstAddress, vals);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (UnauthorizedAccessException)
                {
                    continue;
                }
                catch (Exception)
                {
                    continue;
                }
                finally
                {
                    // Offset 3 with count 2 takes vals[3] and vals[4] and needs vals.Length of at
                    // least 5; counts other than 1, 2 or 4 leave the value unchanged.
                    foreach (var item in frame.Items)
                    {
                        if (item.Value.Item1 + item.Value.Item2 > vals.Length)
                        {
                            LogHelper.Error("ReadAllParams err 1");
                            continue;
                        }
                        RealParaItem pitem = items[KeyOf(item.Key)];
                        if (item.Value.Item2 == 1)
                        {
                            // For a count of 1 the index Item1 + 1 - 1 is simply Item1.
                            dic[item.Key].SetValue(new[] { vals[item.Value.Item1 + item.Value.Item2 - 1]});
                        }
                        else if (item.Value.Item2 == 2)
                        {
                            dic[item.Key].SetValue(new[] { vals[item.Value.Item1], vals[item.Value.Item1 + 1] });
                        }
                        else if (item.Value.Item2 == 4)
                        {
                            dic[item.Key].SetValue(new[] { vals[item.Value.Item1], vals[item.Value.Item1 + 1]
                                , vals[item.Value.Item1 + 2], vals[item.Value.Item1 + 3] });
                        }
                    }
                    // Progress is reported only for reads of more than one frame with showProcess
                    // set; with 4 frames it reports 25, 50, 75 and 100.
                    if (framing.Count > 1 & showProcess)
                        ServoEvents.ProcessChanged?.Invoke(null, new IntEventArgs((++i) * 100 / framing.Count));
                    Thread.Sleep(5);
                }
            }
            // Every entry of dic goes through UpdateRealParas, which copies it into RealParas,
            // raises ParamsChanged on a change and, unless onlyRead, drops its pending edit.
            foreach (var sp in dic.Values)
            {
                UpdateRealParas(sp, onlyRead);
            }
        }

        /// <summary>
        /// Failed serial numbers gather in failedkeys, followed by one " write failed" marker if
        /// any failed; CANopen check or write messages are appended after that.
        /// </summary>
        public void Write(ConnManager conn, IEnumerable<CompareWirteEntity> items
            , Dictionary<string, RealParaItem> paramsDic, ref List<string> failedkeys)
        {
            byte axis = (byte)CurrentAxis;
            var compares = GroupAddrs.GroupWrite(items.ToList(), paramsDic);

            var ignores = new List<WriteFraming>();
            var canOpens = new List<ServoParaVal>();
            var compares1 = new List<WriteFraming>();
            foreach (var c in compares)
            {
                // P7-10 and P7-11 frames set the station number and serial format, so they go out
                // after all other frames, which still travel over the current link settings;
                // entries containing "#x" are handed to CanOpenConfigInfo instead of Modbus
                // writes.
                if (c.SerialNumber.Contains("P7-10") || c.SerialNumber.Contains("P7-11"))
                    ignores.Add(c);
                else if (c.SerialNumber.Contains("#x"))
                {
                    canOpens.Add(new ServoParaVal(c.SerialNumber, c.Value));
                    continue;
                }
                else
                    compares1.Add(c);
            }

            WriteItems(conn, axis, compares1, ref failedkeys);
            WriteItems(conn, axis, ignores, ref failedkeys);

            // The port is reopened only when communication settings were among the written frames.
            if (ignores.Count > 0)
                RefreshPort(conn, items.ToList());

            if (failedkeys.Count > 0)
                failedkeys.Add(" write failed");

            if (canOpens.Count != 0)
            {
                string msg;
                var canOpen = new CanOpenConfigInfo();
                canOpen.Init(axis, ServoProject.CanOpenParams, canOpens);
                // If the CANopen check fails, nothing is written over CANopen and its message ends
                // the list.
                if (!canOpen.Check(out msg))
                {
                    failedkeys.Add(msg);
                    return;
                }
                else
                {
                    canOpen.Write(axis, out msg);
                    if (!string.IsNullOrEmpty(msg))
                        failedkeys.Add(msg);
                }
            }
        }

        /// <summary>
        /// Copies written communication values into the serial port configuration, reconnects with
        /// it and saves it; any other kind of connection is left alone.
        /// </summary>
        internal void RefreshPort(ConnManager conn, List<CompareWirteEntity> items)
        {
            if (items == null || items.Count == 0) return;
            if (conn.ConnectionConfig is Conn.Config.SerialPortConfig sp)
            {
                byte axis = (byte)CurrentAxis;
                var idx = items.FindIndex(item => item.SerialNumber == "P7-10");
                if (idx != -1)
                {
                    // A byte is never negative, so the check only keeps the axis inside the
                    // StationNo list.
                    if (axis >= 0 && axis <= sp.StationNo.Count - 1)
                        sp.StationNo[axis] = items[idx].ModifiedValue[0];
                }
                idx = items.FindIndex(item => item.SerialNumber == "P7-11.0～1");
                if (idx != -1)
                {
                    // With ModifiedValue[0] = 0x1203 the baud index is the low byte 0x03, the
                    // stop-bit code (0x1203 >> 8) & 0xF is 2 and the parity code (0x1203 >> 12) &
                    // 0xF is 1.
                    int val = items[idx].ModifiedValue[0] & 0xff;
                    // A baud index missing from the table falls back to 115200.
                    sp.BaudRate = ConstValue.ServoBaudRates.ContainsKey(val)
                        ? ConstValue.ServoBaudRates[val] : 115200;
                }
                idx = items.FindIndex(item => item.SerialNumber == "P7-11.2");
                if (idx != -1)
                {
                    int val = (items[idx].ModifiedValue[0] >> 8) & 0xf;
                    sp.UpdateStopBits(val);
                }
                idx = items.FindIndex(item => item.SerialNumber == "P7-11.3");
                if (idx != -1)
                {
                    int val = (items[idx].ModifiedValue[0] >> 12) & 0xf;
                    sp.UpdateParity(val);
                }
                // Disconnecting first lets Connect open the port with the updated station, baud,
                // stop bits and parity before the configuration is saved.
                conn.DisConnect();
                conn.Connect();
                sp.WriteXml();
            }
        }

        /// <summary>
        /// Frames are written in list order; a failing frame is logged, its serial number recorded
        /// once and the next frame still written, while an Err_06 reply for address 1803 ends the
        /// loop at once without recording a failure.
        /// </summary>
        private void WriteItems(ConnManager conn, byte axis, List<WriteFraming> compares, ref List<string> failedkeys)
        {
            foreach (var item in compares)
            {
                ErrorCode err = conn.Write(axis, item.Address, item.Value);
                if (err == ErrorCode.Err_06 && item.Address == 1803)
                    return;
                if (err != ErrorCode.Ok)
                {
                    LogHelper.Error($"params: {item.SerialNumber} write failed , err:{err}");
                    if (!failedkeys.Contains(item.SerialNumber))
                        failedkeys.Add(item.SerialNumber);
                    continue;
                }
            }
        }

        /// <summary>
        /// A null value is ignored; otherwise it goes through ModifyParam's comparison with the
        /// read value.
        /// </summary>
        public void Update(ServoParaVal sp)
        {
            if (sp == null) return;
            ModifyParam(sp.SerialNumber, sp.ShortsValue);
        }

        /// <summary>
        /// Returns copies, never the stored objects: isContain matches by prefix and keeps each
        /// match's own number, otherwise only an exact number matches, with a bit-field name
        /// falling back to its word.
        /// </summary>
        public List<ServoParaVal> LoadFormParams(List<string> names, bool isContain = true)
        {
            var ls = new List<ServoParaVal>();
            foreach (var name in names)
            {
                var fits = RealParas.Values.Where(x => isContain ? x.SerialNumber.StartsWith(name) : x.SerialNumber == name);
                // A bit field ("P5-20.0～1") takes its whole word's value.
                if (!isContain && !fits.Any() && name.Length > 5 && name[5] == '.')
                    fits = RealParas.Values.Where(x => x.SerialNumber == name[..5]);
                if (fits.Any())
                {
                    fits = fits.ToList();
                    foreach (var f in fits)
                    {
                        var fit = new ServoParaVal();
                        fit.SerialNumber = f.SerialNumber;
                        if (ModifiedParas.ContainsKey(fit.SerialNumber))
                        {
                            fit.SetValue(ModifiedParas[fit.SerialNumber].ShortsValue);
                        }
                        else
                        {
                            fit.SetValue(f.ShortsValue);
                        }
                        // An exact request keeps the requested name, so "P5-20.0～1" comes back
                        // under that name carrying the "P5-20" word value.
                        if (!isContain) fit.SerialNumber = name;
                        ls.Add(fit);
                    }
                }
            }
            return ls;
        }

        public ServoParaVal LoadFormParam(string name)
        {
            // Takes the first prefix match in RealParas order and returns that stored object
            // itself, not a copy.
            ServoParaVal fit = RealParas.Values.FirstOrDefault(x => x.SerialNumber.StartsWith(name));
            if (fit == null)
            {
                return null;
            }
            if (ModifiedParas.ContainsKey(fit.SerialNumber))
            {
                var sp = ModifiedParas[fit.SerialNumber];
                if (sp != null)
                {
                    // A pending edit is assigned to the stored object's ShortsValue, so later
                    // reads of RealParas see the edited value.
                    fit.ShortsValue = sp.ShortsValue;
                }
            }
            return fit;
        }

        public ServoParaVal LoadParamByNo(string serialNumber)
        {
            // Exact key only; the result is a new object, and if the edit entry is null its value
            // stays unset.
            if (!RealParas.ContainsKey(serialNumber) || RealParas[serialNumber] == null) return null;
            var fit = new ServoParaVal(serialNumber);
            if (ModifiedParas.ContainsKey(serialNumber))
            {
                var sp = ModifiedParas[fit.SerialNumber];
                if (sp != null)
                {
                    fit.SetValue(sp.ShortsValue);
                }
            }
            else
            {
                fit.SetValue(RealParas[serialNumber].ShortsValue);
            }
            return fit;
        }

        /// <summary>
        /// "P5-20.0～1" maps to "P5-20" unless the full name is itself a key; the index 5 check
        /// relies on numbers shaped like "P5-20".
        /// </summary>
        internal string KeyOf(string serialNumber) => !RealParas.ContainsKey(serialNumber) && serialNumber.Length > 5 && serialNumber[5] == '.' ? serialNumber[..5] : serialNumber;

        public void ModifyParam(string serialNumber, short[] value)
        {
            // A bit field ("P5-20.0～1") is kept under its whole word; the events name the field.
            var name = serialNumber;
            serialNumber = KeyOf(serialNumber);
            if (!RealParas.ContainsKey(serialNumber))
                return;
            // ok is true only when the new value differs from the read value, as CompareParam
            // reports it.
            bool ok = CompareParam(value, RealParas[serialNumber].ShortsValue);
            // A value equal to the read one withdraws any pending edit and raises ParamsChanged
            // only if an edit existed.
            if (!ok)
            {
                if (ModifiedParas.ContainsKey(serialNumber))
                {
                    ModifiedParas.Remove(serialNumber);
                    ServoEvents.ParamsChanged?.Invoke(null, new ListEventArgs(name, (byte)CurrentAxis));
                }
                return;
            }
            if (!ModifiedParas.ContainsKey(serialNumber))
            {
                ModifiedParas.Add(serialNumber, new ServoParaVal(serialNumber));
            }
            else if (name != serialNumber && !CompareParam(value, ModifiedParas[serialNumber].ShortsValue))
            {
                // The field's own write-back (Project.WriteSingle) brings the same word again.
                return;
            }
            ModifiedParas[serialNumber].SetValue(value);
            // The event carries the name as given, so listeners see the bit field rather than its
            // word.
            ServoEvents.ParamsModified?.Invoke(null, new ListEventArgs(new List<string>() { name }, (byte)CurrentAxis));
        }

        /// <summary>
        /// 读取修改过的参数
        /// </summary>
        /// <returns></returns>
        public List<CompareWirteEntity> LoadModifiedParams()
        {
            // One entry per pending edit; RealValue stays unset when the word has no read value.
            var ls = new List<CompareWirteEntity>();
            foreach (var item in ModifiedParas)
            {
                var compare = new CompareWirteEntity();
                compare.SerialNumber = item.Value.SerialNumber;
                compare.ModifiedValue = item.Value.ShortsValue;
                if (RealParas.TryGetValue(item.Key, value: out ServoParaVal real))
                {
                    compare.RealValue = real.ShortsValue;
                }
                ls.Add(compare);
            }
            return ls;
        }

        /// <summary>
        /// Treats the entities as written: copies each ModifiedValue into RealParas, drops its
        /// pending edit and raises one ParamsChanged listing every entity whose value changed or
        /// had an edit; unknown keys are skipped.
        /// </summary>
        public void UpdateModifiedParams(List<CompareWirteEntity> entities)
        {
            var changeKeys = new List<string>();
            foreach (var entity in entities)
            {
                var key = KeyOf(entity.SerialNumber);
                if (RealParas.ContainsKey(key))
                {
                    bool bp = CompareParam(RealParas[key].ShortsValue, entity.ModifiedValue);
                    RealParas[key].SetValue(entity.ModifiedValue);
                    if (ModifiedParas.ContainsKey(key))
                    {
                        ModifiedParas.Remove(key);
                        // Even an unchanged value is reported when an edit is cleared, so views
                        // stop showing it as modified.
                        bp = true;
                    }
                    if (bp)
                    {
                        changeKeys.Add(entity.SerialNumber);
                    }
                }
            }
            if (changeKeys.Count > 0)
            {
                ServoEvents.ParamsChanged?.Invoke(null, new ListEventArgs(changeKeys, (byte)CurrentAxis));
            }
        }

        /// <summary>
        /// Unknown keys are added by reference. Known keys have their value copied into the
        /// existing object; a bit field ("P4-03.0") updates its whole word.
        /// </summary>
        public void UpdateRealParas(ServoParaVal sp, bool onlyRead = false)
        {
            // flag is set for a new key, a changed value or a dropped pending edit, and decides
            // whether listeners are told.
            bool flag = false;
            var key = KeyOf(sp.SerialNumber);
            if (!RealParas.ContainsKey(key))
            {
                RealParas.Add(key, sp);
                flag = true;
            }
            else
            {
                flag = CompareParam(RealParas[key].ShortsValue, sp.ShortsValue);
                RealParas[key].SetValue(sp.ShortsValue);
            }
            // With onlyRead, pending edits are kept, so a partial read through ReadParas does not
            // discard what the user changed.
            if (!onlyRead)
            {
                if (ModifiedParas.ContainsKey(key))
                {
                    flag = true;
                    ModifiedParas.Remove(key);
                }
            }
            if (flag)
            {
                // The event names sp.SerialNumber, which is the bit-field name when a field was
                // updated.
                ServoEvents.ParamsChanged?.Invoke(null, new ListEventArgs(sp.SerialNumber, (byte)CurrentAxis));
            }
        }

        /// <summary>
        /// True only when both arrays exist, have the same length and differ at some index: {1,2}
        /// against {1,3} gives true, while {1} against {1,0} or a null gives false.
        /// </summary>
        private bool CompareParam(short[] val1, short[] val2)
        {
            if (val1 == null || val2 == null) return false;
            if (val1.Length != val2.Length)
            {
                return false;
            }
            for (int i = 0; i < val1.Length; i++)
            {
                if (val1[i] != val2[i])
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasModified()
        {
            return ModifiedParas.Count > 0;
        }

        /// <summary>
        /// Only parameters with an entry in dic under their exact number are searched, by serial
        /// number, raw name or localized name; matches are copies preferring pending edits.
        /// </summary>
        public List<ServoParaVal> SearchFormParams(string search, Dictionary<string, RealParaItem> dic)
        {
            var ls = new List<ServoParaVal>();
            foreach (var item in RealParas.Values)
            {
                if (dic.ContainsKey(item.SerialNumber))
                {
                    var pitem = dic[item.SerialNumber];
                    if (item.SerialNumber.CheckContains(search) || pitem.Name.CheckContains(search) || 
                        LanguageManager.Instance.GetResoucesString(pitem.Name).CheckContains(search))
                    {
                        var fit = new ServoParaVal();
                        fit.SerialNumber = item.SerialNumber;
                        if (ModifiedParas.ContainsKey(fit.SerialNumber))
                        {
                            fit.SetValue(ModifiedParas[fit.SerialNumber].ShortsValue);
                        }
                        else
                        {
                            fit.SetValue(item.ShortsValue);
                        }
                        ls.Add(fit);
                    }
                }
            }
            return ls;
        }

        /// <summary>
        /// Matches on serial number only and returns a copy of the first hit in RealParas order, or
        /// null.
        /// </summary>
        public ServoParaVal SearchFirstParam(string search)
        {
            foreach (var item in RealParas.Values)
            {
                if (item.SerialNumber.CheckContains(search))
                {
                    var fit = new ServoParaVal();
                    fit.SerialNumber = item.SerialNumber;
                    if (ModifiedParas.ContainsKey(fit.SerialNumber))
                    {
                        fit.SetValue(ModifiedParas[fit.SerialNumber].ShortsValue);
                    }
                    else
                    {
                        fit.SetValue(item.ShortsValue);
                    }
                    return fit;
                }
            }
            return null;
        }
    }
}
