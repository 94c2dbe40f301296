/*
 * Holds one PDO's configuration: the mapping-count entry, a list of mapping slots and the
 * communication entries. A slot with a null Tag is empty. Slots are reordered or removed by moving
 * Tag and Value between slots, so the list length stays the same. GetParaVal flattens the
 * configuration into parameter values in write order.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using Servo.InterfaceLibs;
using Servo.Resources.Properties;

namespace Servo.Project.Utility
{
    public class PdoConfig
    {
        public string Index;
        public string PdoName;
        public PdoType Type;
        public PdoParameter PdoMapCount;
        public List<PdoParameter> PdoMap;
        public PdoParameter TakeEffect;
        public PdoParameter TransmissionType;
        public PdoParameter ProhibitedTime;
        public PdoParameter EventTime;

        /// <summary>
        /// Only the slots whose Tag is set.
        /// </summary>
        internal List<PdoParameter> ConfigPdoMap() => PdoMap.FindAll((p) => p.Tag != null);

        /// <summary>
        /// Order: mapping count, every slot including empty ones, transmission type, prohibited
        /// time, event time. TakeEffect is not included.
        /// </summary>
        internal List<ServoParaVal> GetParaVal(byte slaveAdd)
        {
            var func = (PdoParameter pdo) => new ServoParaVal { SerialNumber = pdo.Entry.ShowIndex, ShortsValue = pdo.Value };
            var tmpList = new List<ServoParaVal>();
            tmpList.Add(func(PdoMapCount));
            PdoMap.ForEach(p => tmpList.Add(p.GetParaVal(slaveAdd)));
            tmpList.Add(func(TransmissionType));
            tmpList.Add(func(ProhibitedTime));
            tmpList.Add(func(EventTime));
            return tmpList;
        }

        /// <summary>
        /// Swaps Value and Tag with the slot above or below. Returns false without changes when
        /// either index is out of range.
        /// </summary>
        internal bool MovePosition(int index, bool isUp)
        {
            if (index < 0 || index >= this.PdoMap.Count) { return false; }

            short[] tmpVal = PdoMap[index].Value;
            PdoObject tmpTag = (PdoObject)PdoMap[index].Tag;

            int targetIndex = isUp ? index - 1 : index + 1;
            if (targetIndex < 0 || targetIndex >= this.PdoMap.Count) { return false; }

            short[] tmpTargetVal = PdoMap[targetIndex].Value;
            PdoObject tmpTargetTag = (PdoObject)PdoMap[targetIndex].Tag;
            PdoMap[index].Value = tmpTargetVal;
            PdoMap[index].Tag = tmpTargetTag;
            PdoMap[targetIndex].Value = tmpVal;
            PdoMap[targetIndex].Tag = tmpTag;
            return true;
        }

        internal void Add(List<PdoObject> tmp)
        {
        }

        internal void Edit(int index, List<PdoObject> tmp)
        {
        }

        /// <summary>
        /// Shifts each later slot's Tag and Value up by one, so the last slot becomes empty with a
        /// null Tag and a zero-length value. An index at or past the end changes nothing.
        /// </summary>
        internal void Del(int index)
        {
            for (int i = index; i < this.PdoMap.Count; i++)
            {
                PdoObject tmpTag = i < this.PdoMap.Count - 1 ? (PdoObject)PdoMap[i + 1].Tag : null as PdoObject;
                short[] tmpVal = i < this.PdoMap.Count - 1 ? (short[])PdoMap[i + 1].Value : new short[0];
                PdoMap[i].Tag = tmpTag;
                PdoMap[i].Value = tmpVal;
            }
        }

        /// <summary>
        /// Sums the data sizes of the occupied slots and rejects any total above 8.
        /// </summary>
        internal bool CheckPdoMap()
        {
            int size = 0;
            this.PdoMap.ForEach(
                m =>
                    {
                        if (m.Tag != null)
                        {
                            PdoObject tmp = (PdoObject)m.Tag;
                            size += PdoInfo.GetDataSize(tmp.DType);
                        }
                    });
            if (size > 8) { return false; }
            return true;
        }
    }
}
