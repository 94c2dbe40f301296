/*
 * Static helpers for sampled curves: they decode trigger thresholds, scale sample values by
 * channel type, size the sample count to the device buffer, and send sampling settings to the
 * current project. The setting writers return without writing unless the current project reports
 * IsRunning. Each of them sends one P8 parameter for a single axis through ParaWriteUpData, while
 * TrigManualMode and SampleReset act on several axes.
 */
using System;
using System.Collections.Generic;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Tools;
using Servo.Resources.Properties;
using ServoView;

namespace Servo.Project.Utility
{
    public class CurveUtility
    {
        /// <summary>
        /// Places lowVal in bytes 0–1 and highVal in bytes 2–3 of a zeroed 8-byte buffer in
        /// BitConverter's byte order, then decodes the buffer as the trigger channel's sample type.
        /// Each case unboxes to one exact type, so ByteConvert must produce that type for the
        /// channel.
        /// </summary>
        public static string GetTriggerThreshold(short triggerChannel, short lowVal, short highVal)
        {
            byte[] arr = new byte[8];
            Array.Copy(BitConverter.GetBytes(lowVal), 0, arr, 0, 2);
            Array.Copy(BitConverter.GetBytes(highVal), 0, arr, 2, 2);
            CurveData.ByteConvert(out object value, arr, CurveData.GetDataTypeByChannelType(triggerChannel));
            switch (CurveData.GetDataTypeByChannelType(triggerChannel))
            {
                case SampleDataType.Int16:
                case SampleDataType.Single:
                case SampleDataType.float16:
                case SampleDataType.float32:
                    return ((float)value).ToString();
                case SampleDataType.Int32:
                    return ((int)value).ToString();
                case SampleDataType.Uint32:
                    return ((uint)value).ToString();
                case SampleDataType.Double:
                    return ((double)value).ToString();
                case SampleDataType.Int64:
                    return ((long)value).ToString();
                case SampleDataType.Uint64:
                    return ((ulong)value).ToString();
                default:
                    return value.ToString();
            }
        }

        public static float ConvertSampleData(float val, short channelVal, bool isWrite)
        {
            // Reads the max speed of the current axis. Reading multiplies by the scale and writing
            // divides, so a round trip returns the input.
            double  _1KScaleVal = ServoView.ProjectManager.Instance.CurrentProject.ReadCurrentMaxSpeed(ServoView.ProjectManager.Instance.CurrentProject.CurrentAxis) * 1.1;
            // Channel types scaled by the max-speed factor. With a max speed of 3000 the factor is
            // 3300, so reading 0.5 gives 1650 and writing 1650 gives 0.5.
            if (channelVal == 0x0301 ||
                channelVal == 0x302 ||
                channelVal == 0x320 ||
                channelVal == 0x7301 ||
                channelVal == 0x7302 ||
                channelVal == 0x7320 ||
                channelVal == 0x628)
            {
                return (float)(!isWrite ? (val * _1KScaleVal) : (val / _1KScaleVal));
            }
            else if (channelVal == 0x502 || channelVal == 0x7502)
            {
                // These two channel types use a fixed factor of 10 instead.
                return !isWrite ? (val * 10) : (val / 10);
            }

            return val;
        }

        
        /// <summary>
        /// Buffer capacities that MaxTimesByChannel divides by the record width.
        /// </summary>
        static readonly  int Ds5AftMaxBuf = 32768; 
        static readonly  int DL6MaxBuf = 65536;

        /// <summary>
        /// Returns how many samples fit the buffer for the widest sampling setup among the given
        /// slaves. sum is the largest channel count times 4, not a total: 3 channels give 12, so
        /// 32768 / 12 = 2730, or 65536 / 12 = 5461 when isDL6 is set. Any exception returns numval
        /// unchanged.
        /// </summary>
        public static int MaxTimesByChannel(List<byte> slaveAdds,  int numval)
        {
            try
            {
                var deviceInfo = ServoView.ProjectManager.Instance.CurrentProject.DeviceInfo;
                int sum = 0;
                slaveAdds.ForEach(
                  slaveAdd =>
                  {
                      int currentVal = ServoView.ProjectManager.Instance.CurrentProject.GetSampleChannel(slaveAdd) * 4;
                      if (currentVal > sum) { sum = currentVal; }
                  });
                bool isDL6 = deviceInfo.IsDS5C2OfTheSameKind;
                if (sum == 0)
                {
                    // With no channel count, the result is 16384 only when isDL6 is set and numval
                    // exceeds 16384; every other case returns 8192.
                    if (isDL6 && numval > DL6MaxBuf / 4)
                    {
                        return DL6MaxBuf / 4;
                    }
                    else
                    {
                        return Ds5AftMaxBuf / 4;
                    }
                }

                return isDL6 ? DL6MaxBuf / sum : Ds5AftMaxBuf / sum;
            }
            catch
            {
                return numval;
            }
        }



        /// <summary>
        /// Writes 0x01 to 0x2E01 on each axis from GetAxisBytes, but only while the project is
        /// running.
        /// </summary>
        public static void TrigManualMode()
        {
            if (ServoView.ProjectManager.Instance.CurrentProject?.IsRunning != true) { return; }


            List<byte> tempList = ServoView.ProjectManager.Instance.CurrentProject.GetAxisBytes();
            foreach (var item in tempList)
            {
                ServoView.ProjectManager.Instance.CurrentProject.WriteSingle(item, 0x2E01, new ushort[] { 0x01 });
            }
        }

        /// <summary>
        /// Resets each other slave first and the active slave last. The active address is reset
        /// even if slaveAdds does not contain it.
        /// </summary>
        public static void SampleReset(List<byte> slaveAdds, int actSlaveAdds)
        {
            slaveAdds.ForEach(
                slaveAdd =>
                {
                    if (slaveAdd != actSlaveAdds)
                    {
                        ServoView.ProjectManager.Instance.CurrentProject.SampleReset(slaveAdd);
                    }
                });

            ServoView.ProjectManager.Instance.CurrentProject.SampleReset((byte)actSlaveAdds);
        }

        /// <summary>
        /// 设置采样触发方式
        /// </summary>
        /// <param name="val"></param>
        public static void SamplingMode(int val, byte axis)
        {
            if (ServoView.ProjectManager.Instance.CurrentProject?.IsRunning != true) { return; }
            ParaWriteUpData(axis, new ServoParaVal("P8-16", val));
        }

        private static void ParaWriteUpData(byte slaveAdd, ServoParaVal data)
        {
            ServoView.ProjectManager.Instance.CurrentProject.WriteSingle(data, (ServoAxis)slaveAdd, true);
        }
        //设置采样比率
        public static void SamplingRatio(int num)
        {
            if (ServoView.ProjectManager.Instance.CurrentProject?.IsRunning != true) { return; }
            ParaWriteUpData(((byte)ServoView.ProjectManager.Instance.CurrentProject.CurrentAxis), new ServoParaVal("P8-23", num));
        }

        public static RealParaItem ChannelParaData(int index)
        {
            // Builds a two-digit P8 serial number: 3 gives "P8-03" and 12 gives "P8-12".
            string serNumber = $"P8-{index.ToString().PadLeft(2, '0')}";
            return ServoView.ProjectManager.Instance.CurrentProject.LoadParamBySerialNumber(serNumber);
        }

        //设置采样点数
        public static void SamplingNumber(int num)
        {
            if (ServoView.ProjectManager.Instance.CurrentProject?.IsRunning != true) { return; }
            ParaWriteUpData(((byte)ServoView.ProjectManager.Instance.CurrentProject.CurrentAxis), new ServoParaVal("P8-18", num));
        }

        /// <summary>
        /// 设置采样间隔
        /// </summary>
        /// <param name="s"></param>
        public static void SamplingFrequency(int s)
        {
            if (ServoView.ProjectManager.Instance.CurrentProject?.IsRunning != true) { return; }
            // Turns a frequency into an interval by integer division of the device's natural
            // frequency, so 8000 / 1000 writes 8. s must not be 0.
            int tmpSpan = ServoView.ProjectManager.Instance.CurrentProject.DeviceInfo.NaturalFrequency / s;
            ParaWriteUpData(((byte)ServoView.ProjectManager.Instance.CurrentProject.CurrentAxis), new ServoParaVal("P8-17", tmpSpan));
        }

        public static VCInfo AddVirtualData(short slaveAdd, short channel, List<double> virtualData, double k)
        {
            // Packages a first-order difference of virtualData, computed with k, as a virtual
            // channel for the given slave and channel.
            return new VCInfo
            {
                vcVal = channel,
                vcData = DataAlgorithm.First_Order_Difference(virtualData, k),
                Axis = slaveAdd
            };
        }
    }
}
