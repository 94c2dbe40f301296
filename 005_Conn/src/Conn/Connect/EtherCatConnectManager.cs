/*
 * Implements the servo transport over EtherCAT by tunnelling word reads and writes through one SDO
 * object, 0x5C00, on the station given by the config's first StationNo. A word read writes the
 * start address to sub-index 1 and a read operate word to sub-index 2, then reads the whole object
 * back to get the status and the data. A write fills sub-indices from 5 upward before its operate
 * word, then checks the status. Requests longer than MaxDataLen words are cut into chunks under a
 * static lock, while PDO requests go through the IConnect link with retries.
 */
using Conn.Config;
using Servo.BaseTool;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Events;
using Servo.BaseTool.Tools;
using Servo.InterfaceLibs.Communication;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using USBConn;

namespace Conn.Connect
{
    internal class EtherCatConnectManager : IConnManager
    {
        #region define

        public BaseConfig ConnectionConfig { get; set; } = new EtherNetConfig();

        public IConnect Connection { get; set; } = new EthernetConnect();

        /// <summary>
        /// Upper bound on attempts in SendAsync for non-PDO traffic. It is public and static, so
        /// changing it affects every instance.
        /// </summary>
        public static int RetryNum = 3;   // ECM-Code是3次

        /// <summary>
        /// Highest data sub-index a full chunk reaches: WriteData uses sub-indices 5 to 5+31, so 32
        /// words end at 36.
        /// </summary>
        private const int SubIndexCount = 36; // 最大子索引，SDO-读数据区 子索引数量
        /// <summary>
        /// Chunk size in words for ReadWords and Write. Each chunk becomes one start-address and
        /// operate-word exchange.
        /// </summary>
        private const int MaxDataLen = 32;    // 最大数据长度，SDO-数据区 数据长度最大48，但试验发现运行产品规定长度则不受影响，运行大于规定值则错误

        private const ushort ServoDataAccessObject = 0x5C00;    // 伺服SDO接口

        /// <summary>
        /// Operate-word bases. WriteOperateWord adds the word count, so reading 32 words sends
        /// 0x0300 + 32 = 0x0320 and writing 6 words sends 0x1006.
        /// </summary>
        private enum OperateWordType
        {
            Read = 0x0300,
            Write = 0x1000
        }

        /// <summary>
        /// Sub-index layout of object 0x5C00. Data is the first of a run of consecutive data
        /// sub-indices.
        /// </summary>
        private enum ServoDataAccessSubIndex
        {
            StartAddr = 1,
            OperateWord = 2,
            ActState = 3,
            RemainLength = 4,
            Data = 5
        }

        #endregion

        #region method

        /// <summary>
        /// Static, so all instances share it. It keeps the multi-step SDO handshakes of ReadWords
        /// and Write from interleaving; otherwise another caller could overwrite the start address
        /// and operate word before this caller's status read.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// Separate static lock for SendAsync, so PDO traffic does not wait on the SDO chunk lock.
        /// </summary>
        private static readonly object _obj = new object();
        public bool ForceBreak
        {
            get;
            set;
        }

        /// <summary>
        /// Exceptions from the link are logged and reported as false rather than thrown.
        /// </summary>
        public bool Connect()
        {
            try
            {
                return Connection.Connect(ConnectionConfig);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
        }

        public void AutoConnect(byte axisType, Action getInfo, Action<bool> setFlag)
        {
            // 自动连接不支持网络通信
        }

        public void DisConnect()
        {
            Connection.Disconnect();
            // Reports progress 100 through the shared event after the link is closed.
            ServoEvents.ProcessChanged?.Invoke(this, new IntEventArgs(100));
        }

        /// <summary>
        /// 读取多个字
        /// </summary>
        public ErrorCode ReadWords(byte slaveAdd, ushort address, short[] result)
        {
            //#address 站地址不变
            lock (_lock)
            {
                List<short> listValue = new List<short>();
                // Example: 70 words give loopCount 2 and remainCount 6, so chunks of 32, 32 and 6
                // words start at address, address+32 and address+64. With 64 words the final pass
                // has 0 words and is skipped.
                int loopCount = result.Length / EtherCatConnectManager.MaxDataLen;
                int remainCount = result.Length % EtherCatConnectManager.MaxDataLen;

                // 分包，循环读，之后打包
                for (int i = 0; i <= loopCount; i++)
                {
                    int temp_dataCount = i == loopCount ? remainCount : EtherCatConnectManager.MaxDataLen;
                    if (temp_dataCount == 0) continue;
                    short[] temp_Data = new short[temp_dataCount];
                    // Returns as soon as any chunk fails, leaving result untouched and discarding
                    // the words already read from earlier chunks.
                    ErrorCode result1 = ReadData((ushort)(address + (i * EtherCatConnectManager.MaxDataLen)), temp_dataCount, out temp_Data);
                    if (result1 == ErrorCode.OperateWordError || result1 == ErrorCode.InterruptedData)         // 连接中断，退出
                    {
                        return result1;
                    }
                    if (result1 != ErrorCode.Success)       // 不是成功且不是连接中断，依旧退出
                    {
                        return result1;
                    }
                    listValue.AddRange(temp_Data);
                }
                // Copies exactly result.Length words, so the caller's array is filled only when
                // every chunk succeeded.
                Array.Copy(listValue.ToArray(), result, result.Length);
                return ErrorCode.Success;
            }
        }

        /// <summary>
        /// 异步发送命令
        /// </summary>
        private byte[] SendAsync(CommProtocol protocol, byte[] sbuf, int s, bool isPDO, out ErrorCode errCode)
        {
            // Attempt counter. A failed check adds 1 for normal frames but RetryNum for PDO
            // frames, so PDO frames get a single attempt while others get up to RetryNum.
            int num = 0;
            byte[] rbuf = new byte[s];
            // Stays ConnError when the very first Send returns false, because the loop body never
            // runs.
            errCode = ErrorCode.ConnError;

            try
            {
                lock (_obj)// 防止线程竞争
                {
                    while (num < RetryNum && Connection.Send(sbuf, 0, sbuf.Length))
                    {
                        Connection.Receive(ref rbuf);
                        // 需要接收方对收到的信息进行校验
                        // 6轴没有SOF、CRC，sbuf[1]为站地址输入没问题
                        errCode = WordsHelper.CheckData(protocol, rbuf, sbuf[1]);

                        if (errCode == ErrorCode.Success)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(10);
                            num += isPDO ? RetryNum : 1;
                        }
                    }
                    // Short pause while still holding _obj, spacing consecutive exchanges.
                    Thread.Sleep(2);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                errCode = ErrorCode.ConnError;
                // After an exception the returned buffer is empty, so callers must check errCode
                // before parsing it.
                Array.Resize<byte>(ref rbuf, 0);
            }
            return rbuf;
        }

        public ErrorCode ReadPdo(byte slaveAdd, uint address, byte type, out short[] result)
        {
            //#address 站地址不变
            byte[] sbuf = WordsHelper.RequestPdoBuffer(slaveAdd, address, type);
            // 13 is the size of the receive buffer handed to Receive.
            byte[] sbuf2 = SendAsync(CommProtocol.PDO, sbuf, 13, true, out ErrorCode errCode);
            if (errCode != ErrorCode.Success)
            {
                result = Array.Empty<short>();
                return errCode;
            }

            return WordsHelper.ResponsePdoBuffer(sbuf2, type, out result);
        }

        public ErrorCode WritePdo(byte slaveAdd, uint address, byte type, uint value)
        {

            byte[] array = PdoWriter.Request_Buffer(slaveAdd, address, type, value);
            byte[] array2 = SendAsync(CommProtocol.PDO, array, 13, true, out ErrorCode errCode);
            if (errCode != ErrorCode.Success)
            {
                return errCode;
            }

            // Parsing is left to PdoWriter, which validates the reply against station 0.
            return PdoWriter.Response_Buffer(array2);
        }

        /// <summary>
        /// 写入报文
        /// </summary>
        public ErrorCode Write(byte slaveAdd, ushort address, short[] vals)
        {
            lock (_lock)
            {
                // Same chunking as ReadWords: 40 words give chunks of 32 and 8, written at address
                // and address+32. An empty vals writes nothing and returns Success.
                int loopCount = vals.Length / EtherCatConnectManager.MaxDataLen;
                int remainCount = vals.Length % EtherCatConnectManager.MaxDataLen;
                ErrorCode result = ErrorCode.Success;
                // 分包，循环写入
                for (int i = 0; i <= loopCount; i++)
                {
                    ushort temp_Addr = (ushort)(address + (i * EtherCatConnectManager.MaxDataLen));
                    int temp_dataCount = i == loopCount ? remainCount : EtherCatConnectManager.MaxDataLen;
                    if (temp_dataCount == 0) continue;
                    short[] temp_Data = new short[temp_dataCount];
                    Array.Copy(vals, i * EtherCatConnectManager.MaxDataLen, temp_Data, 0, temp_dataCount);
                    // A failed chunk stops the loop, so the chunks before it stay written on the
                    // device.
                    result = WriteData(temp_Addr, temp_dataCount, temp_Data);
                    if (result != ErrorCode.Success)
                        return result;
                }
                return result;
            }
        }

        private ErrorCode ReadData(ushort address, int count, out short[] value)
        {
            // The station comes from the first entry of the config's StationNo, which requires
            // ConnectionConfig to be an EtherNetConfig.
            ushort slaveNo = (ushort)(ConnectionConfig as EtherNetConfig).StationNo[0];
            value = new short[count];
            ErrorCode wkc = WriteStartAddress(slaveNo, address);
            if (wkc != ErrorCode.Success)
            {
                return wkc;
            }

            // Order matters: the start address is set before the read operate word, and only then
            // is the object read back.
            wkc = WriteOperateWord(slaveNo, (ushort)OperateWordType.Read, count);
            if (wkc != ErrorCode.Success)
            {
                return wkc;
            }

            short state;
            wkc = ReadActStateAndData(slaveNo, count, out state, out value);
            if (wkc != ErrorCode.Success)
            {
                return wkc;
            }
            return ErrorCode.Success;
        }

        private ErrorCode WriteData(ushort address, int count, short[] value)
        {
            ushort slaveNo = (ushort)(ConnectionConfig as EtherNetConfig).StationNo[0];
            ErrorCode wkc = WriteStartAddress(slaveNo, address);
            if (wkc != ErrorCode.Success)
            {
                return wkc;
            }

            // Data words go in before the write operate word, and then ActState is read back to
            // report the device's verdict. Any failing step returns at once and skips the rest.
            wkc = WriteData(slaveNo, value);

            if (wkc != ErrorCode.Success)
            {
                return wkc;
            }

            wkc = WriteOperateWord(slaveNo, (ushort)OperateWordType.Write, count);
            if (wkc != ErrorCode.Success)
            {
                return wkc;
            }
            short state;
            wkc = ReadActState(slaveNo, out state);
            return wkc;
        }

        private ErrorCode ReadActState(ushort slaveNo, out short state)
        {
            state = 0;
            IntPtr ptr = Marshal.AllocHGlobal(sizeof(short));
            int size = sizeof(short);
            // SdoRead already retries up to three times. A result of -1 maps to WriteError and 0
            // maps to InterruptedData, and the buffer is freed on every path.
            int value = SoemDllFunc.SdoRead(slaveNo, ServoDataAccessObject, (byte)ServoDataAccessSubIndex.ActState, false, ref size, ptr, ConnectionConfig.ReadTimeout);
            if (value == -1)
            {
                Marshal.FreeHGlobal(ptr);
                return ErrorCode.WriteError;
            }
            if (value == 0)
            {
                Marshal.FreeHGlobal(ptr);
                return ErrorCode.InterruptedData;
            }
            byte[] byteArray = new byte[sizeof(short)];
            Marshal.Copy(ptr, byteArray, 0, sizeof(short));
            state = BitConverter.ToInt16(byteArray, 0);
            Marshal.FreeHGlobal(ptr);
            // Status values -1, -2 and -3 map to error codes. Any other value, including other
            // negatives, counts as Success.
            if (state == -1)
            {
                return ErrorCode.MemoryAddressError;
            }
            if (state == -2)
            {
                return ErrorCode.OperateWordError;
            }
            if (state == -3)
            {
                return ErrorCode.RemainLengthError;
            }
            else
            {
                return ErrorCode.Success;
            }
        }


        /// <summary>
        /// 读取操作字和数据
        /// </summary>
        private ErrorCode ReadActStateAndData(ushort slaveNo, int count, out short state, out short[] data)
        {
            data = new short[count];
            state = 0;
            // Reads the object with complete access into 36 words. The status comes from byte
            // offset 4 and the data words from byte offset 8, so a full 32-word chunk ends at byte
            // 72, the buffer size.
            IntPtr ptr = Marshal.AllocHGlobal(sizeof(ushort) * 36);
            int size = sizeof(ushort) * 36;
            int value = SoemDllFunc.SdoRead(
                slaveNo,
                ServoDataAccessObject,
                (byte)ServoDataAccessSubIndex.StartAddr,//读取子索引1（数据）
                true,
                ref size,
                ptr,
                ConnectionConfig.ReadTimeout
                );

            if (value == -1)
            {
                Marshal.FreeHGlobal(ptr);
                return ErrorCode.WriteError;
            }
            if (value == 0)
            {
                Marshal.FreeHGlobal(ptr);
                return ErrorCode.InterruptedData;
            }

            byte[] byteArray = new byte[sizeof(ushort) * 36];
            Marshal.Copy(ptr, byteArray, 0, sizeof(ushort) * 36);
            state = BitConverter.ToInt16(byteArray, 2 * sizeof(Int16));
            Marshal.FreeHGlobal(ptr);
            if (state == -1)
            {
                return ErrorCode.MemoryAddressError;
            }
            if (state == -2)
            {
                return ErrorCode.OperateWordError;
            }
            if (state == -3)
            {
                return ErrorCode.RemainLengthError;
            }
            else
            {
                // Only the first count words are copied, and the rest of the buffer is ignored.
                for (int i = 0; i < count; i++)
                {
                    //读子索引1（数据）的多个值
                    data[i] = BitConverter.ToInt16(byteArray, 4 * sizeof(Int16) + i * (sizeof(Int16)));
                }

                return ErrorCode.Success;
            }
        }


        /// <summary>
        /// 写入SDO-读数据区的 子索引1-2
        /// </summary>
        private ErrorCode WriteStartAddressAndOperateWord(ushort slaveNo, ushort address, ushort operateWord, int count)
        {
            // Sends both sub-indices in one complete-access SDO: 2 bytes of address, then 2 bytes
            // of operate word plus count, both in BitConverter's native byte order.
            ushort value =
                (ushort)(operateWord + count);
            List<byte> bytes = new List<byte>();
            bytes.AddRange(BitConverter.GetBytes(address));
            bytes.AddRange(BitConverter.GetBytes(value));
            IntPtr ptr = BytesToIntPtr(bytes.ToArray());
            int size = sizeof(ushort) * 2;
            int wkc = SoemDllFunc.SdoWrite(
                slaveNo,
                ServoDataAccessObject,
                (byte)ServoDataAccessSubIndex.StartAddr,
                true,
                size,
                ptr,
                ConnectionConfig.WriteTimeout
                );
            Marshal.FreeHGlobal(ptr);
            if (wkc == -1)
            {
                return ErrorCode.ConnError;
            }
            if (wkc == 0)
            {
                return ErrorCode.InterruptedData;
            }

            return ErrorCode.Success;
        }

        /// <summary>
        /// 写入SDO-读数据区的子索引1 
        /// </summary>
        private ErrorCode WriteStartAddress(ushort slaveNo, ushort address)
        {
            // The address is sent as 2 bytes in BitConverter's native byte order. A -1 result maps
            // to ConnError here, unlike the other writers.
            IntPtr ptr = BytesToIntPtr(BitConverter.GetBytes(address));
            int size = 2;
            int wkc = SoemDllFunc.SdoWrite(
                slaveNo,
                ServoDataAccessObject,
                (byte)ServoDataAccessSubIndex.StartAddr,
                false,
                size,
                ptr,
                ConnectionConfig.WriteTimeout
                );
            Marshal.FreeHGlobal(ptr);//释放内存
            if (wkc == -1)
            {
                return ErrorCode.ConnError;
            }
            if (wkc == 0)
            {
                return ErrorCode.InterruptedData;
            }
            return ErrorCode.Success;
        }

        /// <summary>
        /// 写入SDO-读数据区的子索引2 
        /// </summary>
        private ErrorCode WriteOperateWord(ushort slaveNo, ushort operateWord, int count)
        {
            ushort value = (ushort)(operateWord + count);
            IntPtr ptr = BytesToIntPtr(BitConverter.GetBytes(value));
            int size = 2;
            int wkc = SoemDllFunc.SdoWrite(
                slaveNo,
                ServoDataAccessObject,
                (byte)ServoDataAccessSubIndex.OperateWord,
                false,
                size,
                ptr,
                ConnectionConfig.WriteTimeout
                );
            Marshal.FreeHGlobal(ptr);
            if (wkc == -1)
            {
                // A -1 result maps to WriteOperateWordError, so callers can tell which step
                // failed.
                return ErrorCode.WriteOperateWordError;
            }
            if (wkc == 0)
            {
                return ErrorCode.InterruptedData;
            }
            return ErrorCode.Success;
        }

        /// <summary>
        /// 写入SDO-读数据区子索引5 
        /// </summary>
        private ErrorCode WriteData(ushort slaveNo, short[] value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                // Each word goes to its own sub-index, one SDO write per word: word 0 to 5, word
                // 31 to 36.
                byte subIndex = (byte)(ServoDataAccessSubIndex.Data + i);
                IntPtr ptr = BytesToIntPtr(BitConverter.GetBytes(value[i]));
                int size = 2;
                int wkc = SoemDllFunc.SdoWrite(
                    slaveNo,
                    ServoDataAccessObject,
                    subIndex,
                    false,
                    size,
                    ptr,
                    ConnectionConfig.WriteTimeout
                    );
                Marshal.FreeHGlobal(ptr);
                if (wkc == -1)
                {
                    return ErrorCode.WriteDataError;
                }
                if (wkc == 0)
                {
                    return ErrorCode.InterruptedData;
                }
            }
            return ErrorCode.Success;
        }

        /// <summary>
        /// Allocates unmanaged memory and copies the bytes into it. The caller owns the pointer and
        /// must release it with Marshal.FreeHGlobal, as each writer above does after SdoWrite.
        /// </summary>
        private IntPtr BytesToIntPtr(byte[] bytes)
        {
            int size = bytes.Length;
            IntPtr buffer = Marshal.AllocHGlobal(size);
            Marshal.Copy(bytes, 0, buffer, size);
            return buffer;
        }


        public void CloseForm()
        {
            // Closes the native EtherCAT master through ec_close; the IConnect link is not
            // touched.
            SoemDllFunc.ec_close();   // 网口关闭
        }

        #endregion
    }
}
