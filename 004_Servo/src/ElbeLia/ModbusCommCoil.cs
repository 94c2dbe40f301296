/*
 * Builds and parses Modbus RTU frames for coils. BitsReader makes function 1 (read coils) requests
 * and unpacks their replies, and BitsWriter makes function 15 (write multiple coils) requests and
 * checks the echo. ModbusComm calls Request_Buffer, passes CalcNumToReceive's length to its
 * send-and-receive routine, and hands the reply to Response_Buffer. It also uses CalcFitLength to
 * size its chunks. Each request starts with ModbusComm.ZH and ends with a CRC, low byte first.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.IO;
using CommonLib;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;

namespace ElbeLia
{
    #region 线圈
    /// <summary>
    /// 读线圈
    /// </summary>
    class BitsReader
    {
        /// <summary>
        /// The frame is station, 0x01, address, count, CRC low and CRC high, 8 bytes in all; the
        /// CRC covers the first 6.
        /// </summary>
        public static byte[] Request_Buffer(ushort addresss, ushort count)
        {
            MemoryStream memorystream = new MemoryStream(8);
            memorystream.WriteByte(ModbusComm.ZH);
            memorystream.WriteByte(0x01);
            memorystream.Write(Utility.UshortToByteArray(addresss), 0, 2);
            memorystream.Write(Utility.UshortToByteArray(count), 0, 2);
            byte crc_H, crc_L;
            Utility.CalcCrc(memorystream.ToArray(), 6, out crc_L, out crc_H);
            memorystream.WriteByte(crc_L);
            memorystream.WriteByte(crc_H);
            byte[] result = memorystream.ToArray();
            memorystream.Close();
            return result;
        }

        public static ModbusComm.ErrorCode Response_Buffer(byte[] buf, bool[] result)
        {
            ModbusComm.ErrorCode errorCode = ModbusComm.CheckData(buf, 0x1);
            if (errorCode != ModbusComm.ErrorCode.Success)
            {
                return errorCode;
            }
            // The byte count at buf[2] gives how many data bytes follow from buf[3]; only
            // result.Length bits of them are unpacked.
            int num = (int)buf[2];//数据字节数
            byte[] buf2 = new byte[num];
            Array.Copy(buf, 3, buf2, 0, num);
            BitsArrayToBools(buf2, result);
            return ModbusComm.ErrorCode.Success;
        }
        //转换线圈
        private static void BitsArrayToBools(byte[] buf, bool[] result)
        {
            // Coils are packed least significant bit first: coil i is bit i % 8 of byte i / 8, so
            // coil 10 is bit 2 of byte 1.
            for (int i = 0; i < result.Length; i++)
            {
                int p = i / 8;
                int wei = i % 8;
                if ((buf[p] & (1 << wei)) != 0)
                {
                    result[i] = true;
                }
                else
                {
                    result[i] = false;
                }
            }
        }
        /// <summary>
        /// 设置接收数据长度
        /// </summary>
        /// <param name="buf"></param>
        /// <returns></returns>
        public static int CalcNumToReceive(byte[] buf)
        {
            //接收线圈读取要接收的长度
            return ((BitConverter.ToInt16(new byte[2] { buf[5], buf[4] }, 0) - 1) / 8 + 6);
        }

        /// <summary>
        /// 读取线圈数量
        /// </summary>
        /// <returns></returns>
        public static int CalcFitLength()
        {
            //读线圈每个寄存器存8个线圈
            if (((ModbusComm.FitLength - 5) * 8) > 2000) { return 2000; }//最大读取数量 2000
            // Each reply spends 5 bytes on framing (station, function, byte count and 2 CRC), so
            // FitLength 100 leaves 95 data bytes, 760 coils; 2000 is the Modbus limit for one coil
            // read. CalcNumToReceive reverses this with the count read big-endian from request
            // bytes 4 and 5: 760 coils give (760 - 1) / 8 + 6 = 100 bytes, i.e. 5 plus ceil(count
            // / 8).
            return (ModbusComm.FitLength - 5) * 8;
        }
    }

    /// <summary>
    /// 写线圈
    /// </summary>
    class BitsWriter
    {
        /// <summary>
        /// The frame is station, 15, address, coil count, data byte count, the data bytes, CRC low
        /// and CRC high.
        /// </summary>
        public static byte[] Request_Buffer(ushort addresss, ushort num, bool[] val)
        {
            // Coils are packed 32 per int. BitConverter.GetBytes follows machine byte order, and
            // on a little-endian machine data byte k holds coils 8k to 8k+7. The byte count is
            // ceil(num/8), so 10 coils send 2 data bytes.
            int[] WriteValues = new int[(num - 1) / 32 + 1];
            int i; int index;
            for (i = 0; i < val.Length; i++)
            {
                index = i / 32;
                if (val[i] == true)
                {
                    WriteValues[index] = Utility.SetBit(WriteValues[index], i % 32, 1);
                }
                else
                {
                    WriteValues[index] = Utility.SetBit(WriteValues[index], i % 32, 0);
                }
            }

            //4个字节代表32个线圈
            byte[] WriteBytesArray = new byte[WriteValues.Length * 4];
            for (i = 0; i < WriteValues.Length; i++)
            {
                byte[] bytes = BitConverter.GetBytes(WriteValues[i]);
                WriteBytesArray[i * 4] = bytes[0];
                WriteBytesArray[i * 4 + 1] = bytes[1];
                WriteBytesArray[i * 4 + 2] = bytes[2];
                WriteBytesArray[i * 4 + 3] = bytes[3];
            }

            // Drops the padding past ceil(num / 8) bytes; 40 coils fill 2 ints, 8 bytes, cut to
            // (40 + 7) / 8 = 5.
            Array.Resize(ref WriteBytesArray, (num + 7) / 8);

            MemoryStream memorystream = new MemoryStream(7 + WriteBytesArray.Length);
            memorystream.WriteByte(ModbusComm.ZH);
            memorystream.WriteByte(15);
            memorystream.Write(Utility.UshortToByteArray(addresss), 0, 2);
            memorystream.Write(Utility.UshortToByteArray(num), 0, 2);
            // The count must fit one byte. 1968 coils pack into 246 bytes.
            memorystream.WriteByte((byte)WriteBytesArray.Length);
            memorystream.Write(WriteBytesArray, 0, WriteBytesArray.Length);
            byte crc_H, crc_L;

            byte[] CalcCrcBuffer = memorystream.ToArray();
            // The CRC covers every byte written so far, header and data.
            Utility.CalcCrc(CalcCrcBuffer, CalcCrcBuffer.Length, out crc_L, out crc_H);
            memorystream.WriteByte(crc_L);
            memorystream.WriteByte(crc_H);
            byte[] result = memorystream.ToArray();
            memorystream.Close();
            return result;
        }

        /// <summary>
        /// Only the reply's function code and CRC are checked here, not the echoed address or
        /// count.
        /// </summary>
        public static ModbusComm.ErrorCode Response_Buffer(byte[] buf)
        {
            return ModbusComm.CheckData(buf, 0x0f);
        }

        /// <summary>
        /// 设置接收数据长度
        /// </summary>
        /// <param name="buf"></param>
        /// <returns></returns>
        public static int CalcNumToReceive(byte[] buf)
        {
            //接收8个字节
            return 8;
        }
        /// <summary>
        /// 设置写线圈数量
        /// </summary>
        /// <returns></returns>
        public static int CalcFitLength()
        {
            // The Modbus limit for one function 15 request, used by ModbusComm.WriteBits as its
            // chunk size. The reply to this request is station, function, address, count and CRC,
            // which is why CalcNumToReceive returns 8.
            return 1968;//1984理论
        }
    }
    #endregion
}
