/*
 * Packs and unpacks servo parameter values to and from 16-bit Modbus register words. Bit-field
 * parameters are merged into a register read back from the drive with BitWrite and extracted with
 * BitRead. 32-bit parameters are split into two words, low word first, and recombined either in
 * base 10000 or as two 16-bit halves depending on the serial number. TarValue and WriteBit prepare
 * words for writing, while the two DataProcessing overloads turn words read from the drive into
 * ServoParaVal lists, stepping over the extra words that long parameters take.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Servo.Alarm;
using Servo.ServoPara;
using SFCModule.Utility;

namespace CommonLib
{
    internal static class ReadwriteOperation
    {
        //写一段数
        public static short BitWrite(short tarvalue,short stavalue, int bitStart, int bitLength)
        {
            var sourcevalue = tarvalue;
            if (bitStart + bitLength > 16)
            {
                throw new Exception(Lang.Tr("超出范围，确认起始位和位长度"));
            }
            short bitstage = 1;
            bitstage <<= bitStart;
            short origin = bitstage;
            // Each pass shifts the mask left and re-adds the lowest bit, so it ends up covering
            // bitLength bits from bitStart (bitStart 2, bitLength 3: 0x04, 0x0C, 0x1C).
            for (int i = 0; i < bitLength - 1; i++)
            {
                bitstage = (short)(bitstage << 1);
                bitstage = (short)(origin | bitstage);              
            }
            sourcevalue = (short)(sourcevalue << bitStart | (short)(stavalue & ~bitstage));
            return sourcevalue;
        }
        //读一段数据
        public static short BitRead(short stavalue, int bitStart, int bitLength)
        {
            var targetvalue = (ushort)stavalue;
            if (bitStart + bitLength > 16)
            {
                throw new Exception(Lang.Tr("超出范围，确认起始位和位长度"));
            }
            // The left shift drops every bit above the field, and the right shift by 16-bitLength
            // brings the field down to bit 0; the unsigned type keeps the sign bit out. Example:
            // 0x00EB with bitStart 2 and bitLength 3 becomes 0x5800, then 2.
            targetvalue = (ushort)(targetvalue << (16 - (bitStart + bitLength)));
            targetvalue = (ushort)(targetvalue >> (16 - bitLength));
            return (short)targetvalue;
        }

        //读一位数据，是则为真，否则为假
        public static bool BitsRead(short stavalue,int bitStart,int bitLength)
        {
            // True only when the field equals exactly 1, so a multi-bit field holding 2 gives
            // false.
            return BitRead(stavalue, bitStart, bitLength) == 1;
        }

        //对（保存的参数）地址 进行分组
        public static List<int> Gouping(List<int> data)
        {
            var réponse = new List<int>();
            var count = 1;
            for (var i=0;i<data.Count;i++)
            {
                if (i != data.Count - 1)
                {
                    if (data[i + 1] - data[i] == 1)
                    {
                        count += 1;
                    }
                    else
                    {
                        réponse.Add(count);
                        count = 1;
                    }
                }
                else
                {
                    réponse.Add(count);
                }
            }
            return réponse;
        }

        //利用位操作，对需要写操作的值进行修改
        public static void TarValue(List<RealParaItem> realparam,ref List<ServoParaVal> param)
        {
            var value = new short[1];//保存读取的数据
            ushort addr = 0;//动态保存目前操作寄存器的地址
            var temp = 0;//记录纪录连续操作同一地址的次数
            var j = 0;//记录连续相同的地址
            for (var i=0;i<realparam.Count;i++)
            {
                //当BitLength=0时，当作是寄存器赋值，不进行位操作
                //短参数的位操作
                if(realparam[i].BitLength!=0 && realparam[i].BitLength != 32)
                {
                    // && binds tighter than ||, so the register is read from the drive when
                    // nothing is cached yet (value 0 and address 0) or when the address differs
                    // from the last one. Fields on the same address then reuse the cached word,
                    // and temp counts the earlier entries that share it.
                    if(value[0]==0 && addr == 0 || addr != realparam[i].ModbusAddress)
                    {
                        temp = 0;
                        var val = new short[1];
                        addr = realparam[i].ModbusAddress;
                        ElbeLia.ModbusComm.ReadWords(addr, val);
                        value = val;

                        value[0] = BitWrite((short)param[j].Value, value[0], realparam[i].StartBit, realparam[i].BitLength);
                        param[j].Value = value[0];
                    }
                    else
                    {
                        // A later field on the same register merges into the cached word, and the
                        // loop copies the result back to the temp earlier entries. With three
                        // fields at one address, param[j-2], param[j-1] and param[j] all end up
                        // holding the same complete word.
                        temp += 1;
                        value[0] = BitWrite((short)param[j].Value, value[0], realparam[i].StartBit, realparam[i].BitLength);
                        param[j].Value = value[0];
                        //修改前面页参数的值保持相同
                        for (var k = 1; k <= temp; k++)
                        {
                            param[j - k].Value = param[j].Value;
                        }
                    }
                }
                //当BitLength=32时，param中新加一条数据，注意i++和j++
                if(realparam[i].BitLength == 32)
                {
                    // param[j] keeps the low word and a new entry holding the high word is
                    // inserted after it, so j is bumped once more to step past it.
                    var val = WritePulseParas(realparam[i].SerialNumber,param[j].Value);
                    var c = new ServoParaVal
                    {
                        Value = val[1]
                    };
                    param.Insert(j + 1, c);
                    param[j].Value = val[0];
                    j += 1;
                }
                j += 1;
            }    
        }

        //根据serialnumber，判断脉冲进行是哪一种双字读取方式
        //根据合值的不同方式，返回不同的参数
        public static int ReadPulseParas(string serialnum,int value,int data)
        {
            return JudgeParaMergWay(serialnum) ? data + value * 10000 : (data & 0xffff) | value << 16;
        }

        //脉冲合并参数特例
        private static bool JudgeParaMergWay(string serialNum)
        {
            return (serialNum != "P0-34～P0-35" && serialNum != "U4-17～U4-18" && serialNum != "U4-19～U4-20");
        }

        //专门处理脉冲参数的写入
        private static List<int> WritePulseParas(string serialnum,int value)
        {
            var val = new List<int>();
            if(JudgeParaMergWay(serialnum))
            {
                val.Add(value % 10000);
                val.Add(value / 10000);
            }
            else
            {
                val.Add(value & 0xffff);
                // Masking with 0xffff0000 widens the int to long, so a negative value still gives
                // a high word from 0 to 65535 (−1 gives 0xFFFF).
                val.Add((int)((value & 0xffff0000)>>16));
            }
            return val;
        }

        //利用位操作，修改最后的值，注意这里读取的数据都是32位有符号整数，转化需要处理
        public static int ReadBits(RealParaItem item, int stavalue)
        {
            if(item.BitLength == 0 || item.BitLength == 32 || item.BitLength == 64)
            {
                return stavalue;
            }
            var value = BitRead((short)stavalue, item.StartBit, item.BitLength);
            return value;
        }

        //将需要写入的参数存在对应的寄存器中
        public static short[] WriteBit(RealParaItem item,int arr)
        {
            var value = new short[1];
            if(item.BitLength == 0)
            {
                value[0] = (short)arr;
                return value;
            }
            if (item.BitLength != 32)
            {
                ElbeLia.ModbusComm.ReadWords(item.ModbusAddress, value);
                arr = BitWrite((short) arr, value[0], item.StartBit, item.BitLength);
                var val1 = new[] { (short)arr };
                return val1;
            }
            var vals = WritePulseParas(item.SerialNumber, arr);
            var val = new[] { (short)vals[0], (short)vals[1] };
            return val;      
        }
        //处理进行数据根据参数类型，转化为相应的数据类型
        public static List<ServoParaVal> DataProcessing(List<RealParaItem> paras,List<short> data, List<ServoParaVal> sparam)
        {
            var réponse = new List<ServoParaVal>();
            for (int i = 0, j = 0; i < data.Count && j < paras.Count; i++, j++)
            {
                //长参数的数据处理
                if (paras[j].BitLength == 32 || paras[j].BitLength == 64)
                {
                    if (paras[j].BitLength == 32)
                    {
                        //读取寄存器的长参数，小值在前
                        réponse.Add(new ServoParaVal(sparam[j].SerialNumber, ReadPulseParas(sparam[j].SerialNumber, TypeConversion(data[i + 1], paras[j].IsUnsigned),TypeConversion(data[i], paras[j].IsUnsigned))));
                        i += 1;
                    }
                    if (paras[j].BitLength == 64)
                    {
                        //矢量命令特殊处理，读取的指令
                        réponse.Add(new ServoParaVal(sparam[j].SerialNumber, data[i]));
                        réponse.Add(new ServoParaVal("", data[i + 1]));
                        réponse.Add(new ServoParaVal("", data[i + 2]));
                        réponse.Add(new ServoParaVal("", data[i + 3]));
                        //当指令为速度/位置时，读取反馈，注意i是ind的值
                        if ((j + 1) < sparam.Count)
                        {       
                            réponse.Add(new ServoParaVal(sparam[j+1].SerialNumber, data[i + 4]));
                            j += 1;
                        }
                        // This test sees j after the increment above, so i moves 5 in total only
                        // when yet another parameter follows. Otherwise it moves 3, which happens
                        // only when j is the last sparam entry or beyond.
                        i += (j + 1 < sparam.Count) ? 4 : 2;                                                
                    }
                }
                //短参数的数据处理
                else
                {
                    réponse.Add(new ServoParaVal(sparam[j].SerialNumber, ReadBits(paras[j], TypeConversion(data[i], paras[j].IsUnsigned))));
                }
            }
            return réponse;
        }

        //保存参数，集合迭代函数
        public static List<ServoParaVal> DataProcessing(List<RealParaItem> paras, short[] data,List<string> paramNames)
        {
            var réponse = new List<ServoParaVal>();
            for(var i=0;i<paras.Count;i++)
            {
                var ind = paramNames.FindIndex(p => paras[i].SerialNumber.Contains(p));
                //说明需要保存该参数
                if (ind != -1)
                {
                    if (paras[i].BitLength == 32 || paras[i].BitLength == 64)
                    {
                        if (paras[i].BitLength == 32)
                        {
                            réponse.Add(new ServoParaVal(paras[i].SerialNumber, ReadPulseParas(paras[i].SerialNumber,TypeConversion(data[ind + 1], paras[i].IsUnsigned), TypeConversion(data[ind], paras[i].IsUnsigned))));
                        }
                        if (paras[i].BitLength == 64)
                        {
                            réponse.Add(new ServoParaVal(paras[i].SerialNumber, data[ind]));
                            réponse.Add(new ServoParaVal("", data[ind + 1]));
                            réponse.Add(new ServoParaVal("", data[ind + 2]));
                            réponse.Add(new ServoParaVal("", data[ind + 3]));
                        }
                    }
                    else
                    {
                        réponse.Add(new ServoParaVal(paras[i].SerialNumber, ReadBits(paras[i],TypeConversion(data[ind], paras[i].IsUnsigned))));
                    }
                }
            }
            return réponse;
        }

        //读取转化函数
        public static int TypeConversion(short data, bool isUnsigned)
        {
            return isUnsigned ? (ushort)data : data;
        }
    }

}
