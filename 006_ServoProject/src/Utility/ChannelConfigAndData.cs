/*
 * Decodes a raw sampling buffer into one list of values per configured channel. RawData is read as
 * consecutive records of SumLength bytes, each holding the channel fields in ChannelConfig order
 * with their ByteLength sizes. ChannelConfig and RawData must be set before CalcCurveData rebuilds
 * the lists, and the GetCurveDataList overloads read the results afterwards. GetOffset separately
 * tracks how many samples the device produced since the previous call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Tools;

namespace Servo.Project.Utility
{
    /// <summary>
    /// One channel: its type code, its byte width per record, TotalIndex for lookups by caller
    /// index, and PartIndex for the list read back.
    /// </summary>
    public class ChannelConfigInfo
    {
        public short ChannelConfig;
        public int ByteLength;
        public int TotalIndex;
        public int PartIndex;
    }
    public class ChannelConfigAndData
    {
        public ushort Address = 0x4000;
        public byte Axis;

        public int LastIndex;
        public int CurrentIndex;

        public List<ChannelConfigInfo> ChannelConfig = new List<ChannelConfigInfo>();
        public byte[] RawData;
        private List<List<double>> _curveDataList = new List<List<double>>();

        public int SumLength
        {
            get
            {
                if (ChannelConfig == null || ChannelConfig.Count == 0) { return 0; }
                return ChannelConfig.Sum(x => x.ByteLength);
            }
        }

        /// <summary>
        /// Copies every list, so callers cannot change the stored data.
        /// </summary>
        public List<List<double>> GetCurveDataList()
        {
            var vs = new List<List<double>>();
            foreach (var valuese in _curveDataList)
            {
                vs.Add(valuese.ToList());
            }
            return vs;
        }

        public bool IsExistChannel(int index)
        {
            return this.ChannelConfig.Exists(tmp => tmp.TotalIndex == index);
        }

        public void UpdateDataList(List<double> doubles)
        {
            _curveDataList.Add(doubles.ToList());
        }

        /// <summary>
        /// Finds the channel by TotalIndex and returns the list at its PartIndex. CalcCurveData
        /// fills lists by position in ChannelConfig, so PartIndex must equal that position. An
        /// unknown channel or an out-of-range PartIndex yields a single 0. A found list is returned
        /// as the stored object.
        /// </summary>
        public List<double> GetCurveDataList(int index)
        {
            int restructuredIndex = ChannelConfig.FindIndex(tmp => tmp.TotalIndex == index);
            if (restructuredIndex < 0 || restructuredIndex >= ChannelConfig.Count) { return new List<double> { 0 }; }
            int cIndex = ChannelConfig[restructuredIndex].PartIndex;
            if (cIndex < 0 || cIndex >= _curveDataList.Count) { return new List<double> { 0 }; }
            return _curveDataList[cIndex];
        }

        public void CalcCurveData()
        {
            // The lists are rebuilt even when there is no data, so earlier results do not survive
            // a recalculation.
            _curveDataList = new List<List<double>>();
            for (int i = 0; i < ChannelConfig.Count; i++)
            {
                _curveDataList.Add(new List<double>());
            }

            GetDataProcessParams(out var lengths);
            if (SumLength == 0 || RawData == null) { return; }
            // lengths holds end offsets: ByteLength values 2, 4, 2 give 2, 6, 8 and SumLength 8,
            // so in record i channel 1 spans bytes i*8+2 to i*8+5. Integer division drops a
            // trailing partial record.
            for (int i = 0; i < RawData.Length / SumLength; i++)
            {
                for (int ii = 0; ii < ChannelConfig.Count; ii++)
                {
                    if (i * SumLength + lengths[ii] <= RawData.Length)
                    {
                        int temp = i * SumLength + lengths[ii];
                        var buf = new byte[ChannelConfig[ii].ByteLength];
                        Array.Copy(RawData, temp - ChannelConfig[ii].ByteLength, buf, 0, buf.Length);

                        ConvertData(buf, ii);
                    }
                }
            }

            SecondaryProcessData();
        }

        /// <summary>
        /// 对数据进行二次处理
        /// </summary>
        void SecondaryProcessData()
        {
            int? maxSpped = ServoView.ProjectManager.Instance.CurrentProject?.ReadCurrentMaxSpeed((ServoAxis)Axis);
            // With no current project, or a max speed that is null or 0, values stay unscaled.
            if (maxSpped == null || maxSpped == 0) { return; }
            double _1KScaleVal = maxSpped.Value * 1.1;
            for (int k = 0; k < ChannelConfig.Count; k++)
            {
                // These channel types are scaled by 1.1 times the axis max speed, so a max speed
                // of 3000 gives a factor of 3300.
                if (ChannelConfig[k].ChannelConfig == 0x0301 || ChannelConfig[k].ChannelConfig == 0x302 ||
                    ChannelConfig[k].ChannelConfig == 0x0307 || ChannelConfig[k].ChannelConfig == 0x320 ||
                    ChannelConfig[k].ChannelConfig == 0x7301 || ChannelConfig[k].ChannelConfig == 0x7302 ||
                    ChannelConfig[k].ChannelConfig == 0x7320 || ChannelConfig[k].ChannelConfig == 0x0628)
                {
                    for (int iRow = 0; iRow < _curveDataList[k].Count; iRow++)
                    {
                        _curveDataList[k][iRow] *= _1KScaleVal;
                    }
                }
            }
        }

        /// <summary>
        /// 根据通道注册的类型进行处理
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="index"></param>
        private void ConvertData(byte[] buf, int index)
        {
            CurveData.ByteConvert(out var obj, buf, CurveData.GetDataTypeByChannelType(ChannelConfig[index].ChannelConfig));

            // The decoded value is round-tripped through its string form. Anything that does not
            // parse, and NaN, becomes 0, and each value is rounded to 6 decimal places.
            if (double.TryParse(obj.ToString(), out double d))
            {
                if (double.IsNaN(d)) { d = 0; }
            }
            else
            {
                d = 0;
            }

            _curveDataList[index].Add(Math.Round(d, 6));
        }

        private void GetDataProcessParams(out int[] lengthre)
        {
            int[] lengths = new int[ChannelConfig.Count];
            for (int i = 0; i < ChannelConfig.Count; i++)
            {
                lengths[i] = ChannelConfig[i].ByteLength;
            }

            lengthre = new int[lengths.Length];
            Array.Copy(lengths, 0, lengthre, 0, lengths.Length);
            for (int i = 1; i < lengthre.Length; i++)
            {
                lengthre[i] += lengthre[i - 1];
            }
        }

        /// <summary>
        /// Returns the number of new samples, treating the device counter as wrapping every times /
        /// maxCount samples. maxCount must not be 0 whenever that quotient is evaluated.
        /// </summary>
        public int GetOffset(int times, int maxCount)
        {
            CurrentIndex = ServoView.ProjectManager.Instance.CurrentProject.CurrentTime(Axis);//获取当前执行N时间内的采样点数
            // On the first call, a counter already past one wrap period is treated as starting
            // from 0.
            if (LastIndex == 0 && CurrentIndex > times / maxCount - 1)
            {
                CurrentIndex = 0;
            }
            int j;
            // Counter wrapped: times 1000 and maxCount 10 give a period of 100, so last 90 and
            // current 20 give 20 + 100 - 90 = 30.
            if (CurrentIndex < LastIndex)
            {
                int hop = times / maxCount;
                j = CurrentIndex + hop - LastIndex;
                while (j < 0)
                {
                    j += hop;
                }
            }
            else
            {
                j = CurrentIndex - LastIndex;
            }

            LastIndex = CurrentIndex;
            return j;
        }
    }
}
