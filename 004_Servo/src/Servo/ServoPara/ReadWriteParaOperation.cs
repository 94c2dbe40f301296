/*
 * Carries serial-number and value pairs between the program and the drive over Modbus. ServoComm
 * looks each serial number up in ServoProject.BackgroundProject.AllParas for its address and bit
 * range, and refuses some writes while ServoProject.ServoState is true. It then lays items out as
 * register addresses, groups them with ReadwriteOperation.Gouping and issues one ReadWords or
 * WriteWords per group. Bit packing and word conversion are left to ReadwriteOperation.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using SFCModule.Utility;
using ElbeLia;

namespace Servo.ServoPara
{
    public class ServoParaVal
    {
        public string SerialNumber;
        public int Value;

        public ServoParaVal()
        {
        }

        public ServoParaVal(string serialNumber)
        {
            SerialNumber = serialNumber;
        }

        public ServoParaVal(string serialNumber, int val)
        {
            SerialNumber = serialNumber;
            Value = val;
        }

        /// <summary>
        /// 比较两个参数是否相同序列号，同时参数值不同
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool IsUnEqualValue(ServoParaVal param)
        {
            return SerialNumber == param.SerialNumber && Value != param.Value;
        }
    }

    /// <summary>
    /// 伺服和上位机底层通讯
    /// </summary>
    internal static class ServoComm
    {
        /// <summary>
        /// 写入一个参数
        /// </summary>
        /// <param name="para"></param>
        public static void Write(ServoParaVal para)
        {
            var valueRefresh = new short[1];
            valueRefresh[0] = (short)para.Value;
            var param = ServoProject.BackgroundProject.AllParas.FindParam(para.SerialNumber);
            //控制电机情况下不能写入对应参数
            if (param.SerialNumber != "F1-05")
            {
                // A write is refused only when all of these hold: the parameter is not F1-05, IsWR
                // is false, ChangeState is neither 1 nor 2, and ServoState is true.
                if (!param.IsWR)
                {
                    if (param.ChangeState != 2 && param.ChangeState != 1)
                    {
                        if (ServoProject.ServoState == true)
                        {
                            throw new Exception(Lang.Tr("不能写入参数： ") + para.SerialNumber);
                        }
                    }
                }
            }            
            // WriteBit produces the words for this item from the new value, and they are written
            // starting at its Modbus address.
            var fatole = ReadwriteOperation.WriteBit(param, para.Value);
            ModbusComm.WriteWords(param.ModbusAddress, fatole);
        }


        public static void Write(List<ServoParaVal> param)
        {            
            var paraItems = new List<RealParaItem>();
            var addressList = new List<int>();
            for (int i = 0; i < param.Count; i++)
            {
                paraItems.Add(ServoProject.BackgroundProject.AllParas.FindParam(param[i].SerialNumber));
                // Every item is checked before anything is sent, so one refused parameter aborts
                // the whole batch with no partial write.
                if (paraItems[i].SerialNumber != "F1-05")
                {
                    if (!paraItems[i].IsWR)
                    {
                        if (paraItems[i].ChangeState != 2 && paraItems[i].ChangeState != 1)
                        {
                            if (ServoProject.ServoState == true)
                            {
                                throw new Exception(Lang.Tr("不能写入参数： ") + paraItems[i].SerialNumber);
                            }
                        }
                    }
                }
            }
            // TarValue may replace param through ref. The send loop indexes param by register
            // position, so it relies on param holding one value per entry of addressList.
            ReadwriteOperation.TarValue(paraItems, ref param);
            for (int i = 0; i < paraItems.Count; i++)
            {
                addressList.Add(paraItems[i].ModbusAddress);
                // A 32-bit item occupies two consecutive registers.
                if (paraItems[i].BitLength == 32)
                {
                    addressList.Add((int)(paraItems[i].ModbusAddress + 1));
                }
            }
            // Each count from Gouping is used as the length of a run starting at
            // addressList[index], and one WriteWords is sent per run.
            List<int> groupPureParam = ReadwriteOperation.Gouping(addressList);
            int index = 0;
            foreach (var num in groupPureParam)
            {
                var temp = new short[num];
                for (int j = 0; j < num; j++)
                {
                    temp[j] = (short)param[index + j].Value;
                }
                ModbusComm.WriteWords((ushort)addressList[index], temp);
                index += num;
            }
        }

        /// <summary>
        /// 读取参数
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static ServoParaVal Read(ServoParaVal para)
        {
            var value = new short[1];
            var tempPara = para;
            var param = ServoProject.BackgroundProject.AllParas.FindParam(tempPara.SerialNumber);
            // Only 32-bit items read two registers. value[1] is passed as the high word and
            // value[0] as the low word, each through TypeConversion with IsUnsigned.
            if (param.BitLength == 32)
            {
                value = new short[2];
            }
            ModbusComm.ReadWords(param.ModbusAddress,value);
            var intValue = param.BitLength == 32
                ? ReadwriteOperation.ReadPulseParas(param.SerialNumber, ReadwriteOperation.TypeConversion(value[1], param.IsUnsigned),
                    ReadwriteOperation.TypeConversion(value[0], param.IsUnsigned))
                : ReadwriteOperation.ReadBits(param, value[0]);
            // The object passed in is updated and returned.
            tempPara.Value = intValue;
            return tempPara;
        }

        /// <summary>
        /// 通讯读取参数
        /// </summary>
        /// <param name="param"></param>
        /// <param name="processbarNotify">进度条委托</param>
        /// <param name="previous">进度条进度</param>
        /// <param name="denominator">进度条总进度</param>
        /// <returns></returns>
        public static List<ServoParaVal> Read(List<ServoParaVal> param, Action<int> processbarNotify = null, int previous = 0, int denominator = 0)
        {
            var paraArray = param;
            var addressList = new List<int>();
            var paraItems = new List<RealParaItem>();
            for (int i = 0; i < param.Count; i++)
            {               
                paraItems.Add(ServoProject.BackgroundProject.AllParas.FindParam(paraArray[i].SerialNumber));
                addressList.Add(paraItems[i].ModbusAddress);
                // A 32-bit item adds one more register and a 64-bit item three more, so
                // U0-57～U0-60 reads four registers.
                if (paraItems[i].BitLength == 32 || paraItems[i].BitLength == 64)
                {
                    addressList.Add((int)(paraItems[i].ModbusAddress + 1));                    
                }
                if (paraItems[i].BitLength == 64)
                {
                    addressList.Add((int)(paraItems[i].ModbusAddress + 2));
                    addressList.Add((int)(paraItems[i].ModbusAddress + 3));
                }
            }
            List<int> groupPureParam = ReadwriteOperation.Gouping(addressList);
            var parasValue = new List<short>();
            int index = 0,proCount = 0;
            foreach (var num in groupPureParam)
            {
                var temp = new short[num];
                ModbusComm.ReadWords((ushort)addressList[index], temp);
                // Words are appended in addressList order and handed to DataProcessing together
                // with paraItems.
                parasValue.AddRange(new List<short>(temp));
                index += num;

                if (processbarNotify != null)
                {
                    // Progress is computed before the counter increments. With previous 20,
                    // denominator 60 and four groups, the callback sees 20, 30, 40 and 50.
                    processbarNotify(previous + proCount++ * (denominator - previous) / groupPureParam.Count);
                }
            }          
            paraArray = ReadwriteOperation.DataProcessing(paraItems, parasValue, paraArray);
            return paraArray;
        }
    }
}
