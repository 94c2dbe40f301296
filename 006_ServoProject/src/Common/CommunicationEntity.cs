/*
 * Packs register accesses into Modbus frames. Gouping sorts read items by address and cuts them
 * into frames spanning at most 127 addresses, recording each item's offset inside its frame.
 * GroupWrite sorts pending writes by address and merges writes to the same address into one
 * WriteFraming. Convert seeds each new write frame, starting from the value the current project
 * reads for the register when only some of its bits change.
 */
using Servo.BaseTool;
using Servo.BaseTool.Tools;
using Servo.Project.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Servo.Project.Common
{
    static class GroupAddrs
    {
        /// <summary>
        /// A new frame starts when the next item would end more than 127 addresses past the frame's
        /// first address. Example: A at 100 (length 2), B at 150 (length 4) and C at 230 (length 2)
        /// give frame [A, B] with B at offset 50 and TotalLength 54, then [C], since 230 - 100 + 2
        /// = 132. Serial numbers must be unique within a frame, because Items.Add throws on a
        /// repeat.
        /// </summary>
        internal static List<FramingItem> Gouping(List<GroupItem> data)
        {
            int maxAddress = 127;
            var sorted = data.OrderBy(x => x.Address);

            var result = new List<FramingItem>();
            FramingItem cacheFraming = null;
            foreach(var item in sorted)
            {
                if(cacheFraming == null)
                {
                    cacheFraming = new FramingItem(item.Address, item.Length);
                }
                // 超过最大传输数量
                else if(item.Address - cacheFraming.FirstAddress + item.Length > maxAddress)
                {
                    result.Add(cacheFraming);
                    cacheFraming = new FramingItem(item.Address, item.Length);
                }
                cacheFraming.Items.Add(item.SerialNumber, new Tuple<int, int>(item.Address - cacheFraming.FirstAddress, item.Length));
                // TotalLength is the end of the furthest item measured from FirstAddress, so a
                // shorter or overlapping later item never shrinks it.
                cacheFraming.TotalLength = Math.Max(cacheFraming.TotalLength, item.Address - cacheFraming.FirstAddress + item.Length);
            }
            if (cacheFraming != null)
            {
                result.Add(cacheFraming);
            }
            return result;
        }

        /// <summary>
        /// Sorts the caller's list in place. Only writes with equal ModbusAddress are merged. For a
        /// single-value write to a bit field (StartBit &gt;= 0, BitLength &lt; 16), the new bits
        /// are folded into the frame's current value, so two fields in one register go out as one
        /// write. Otherwise the later value replaces the earlier one. In the merge branch, writes
        /// whose serial number is not in paramsDic change nothing.
        /// </summary>
        internal static List<WriteFraming> GroupWrite(List<CompareWirteEntity> writes, Dictionary<string, RealParaItem> paramsDic)
        {
            var list = new List<WriteFraming>();
            writes.Sort((x1, x2) => x1.ModbusAddress.CompareTo(x2.ModbusAddress));

            WriteFraming cache = null;
            foreach (var item in writes)
            {
                if (cache == null)
                {
                    cache = Convert(item, paramsDic);
                }
                else if (cache.Address != item.ModbusAddress)
                {
                    list.Add(cache);
                    cache = Convert(item, paramsDic);
                }
                else
                {
                    if (paramsDic.TryGetValue(item.SerialNumber, out var para))
                    {
                        if (item.ModifiedValue.Length == 1 && para.StartBit >= 0 && para.BitLength < 16)
                        {
                            short result = cache.Value[0].BitWrite(item.ModifiedValue[0], para.StartBit, para.BitLength, true);
                            cache.SetValue(new short[] { result });
                        }
                        else
                        {
                            cache.SetValue(item.ModifiedValue);
                        }
                    }
                }
            }
            if (cache != null)
            {
                list.Add(cache);
            }

            return list;
        }

        /// <summary>
        /// Returns null when the serial number has no entry in paramsDic. For a bit field it starts
        /// from the register value read through ReadVals on the current project before BitWrite
        /// applies the new bits, so this path needs an open project.
        /// </summary>
        private static WriteFraming Convert(CompareWirteEntity comp, Dictionary<string, RealParaItem> paramsDic)
        {
            var write = new WriteFraming
            {
                Address = comp.ModbusAddress,
                SerialNumber = comp.SerialNumber,
            };
            if (paramsDic.TryGetValue(comp.SerialNumber, out var item))
            {
                write.Items.Add(item.StartBit, item.BitLength);
                write.SetValue(item.Shorts);

                if (comp.ModifiedValue.Length == 1 && item.StartBit >= 0 && item.BitLength < 16)
                {
                    short temp = ServoView.ProjectManager.Instance.CurrentProject.ReadVals(write.Address, 1)[0].BitWrite(comp.ModifiedValue[0], item.StartBit, item.BitLength, true);
                    write.SetValue(new short[] { temp });
                }
                else
                {
                    write.SetValue(comp.ModifiedValue);
                }
                return write;
            }

            return null;
        }
    }

    class GroupItem
    {
        internal string SerialNumber { get; set; }
        internal ushort Address { get; set; }
        internal int Length { get; set; }

        internal GroupItem(string serialNumber, ushort address, int length)
        {
            SerialNumber = serialNumber;
            Address = address;
            Length = length;
        }
    }

    class FramingItem
    {
        internal ushort FirstAddress { get; set; }
        internal int TotalLength { get; set; }
        /// <summary>
        /// Maps a serial number to its (offset from FirstAddress, length) in address units.
        /// </summary>
        internal Dictionary<string, Tuple<int, int>> Items { get; set; } = new Dictionary<string, Tuple<int, int>>();
        internal FramingItem(ushort firstAddr, int len)
        {
            FirstAddress = firstAddr;
            TotalLength = len;
        }
    }

    class WriteFraming
    {
        internal string SerialNumber { get; set; }
        internal ushort Address { get; set; }

        /// <summary>
        /// Copies vals element by element into Value and allocates a new array only when the length
        /// differs, so Value never shares the caller's array.
        /// </summary>
        internal void SetValue(short[] vals)
        {
            if (Value.Length != vals.Length)
            {
                Value = new short[vals.Length];
            }

            for (int i = 0; i < Value.Length; i++)
            {
                Value[i] = vals[i];
            }
        }
        internal short[] Value { get; set; } = new short[0];
        /// <summary>
        /// Maps the start bit of the parameter that seeded the frame to its bit length.
        /// </summary>
        internal Dictionary<int, int> Items { get; set; } = new Dictionary<int, int>();
    }
}
