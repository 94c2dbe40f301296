/*
 * Declares P/Invoke entry points into soem.dll for adapter discovery, master init and close, slave
 * identity, EEPROM writes and SDO transfers. The raw SDO imports are private and are reached only
 * through SdoRead and SdoWrite, which retry a failed transfer.
 */
using Servo.InterfaceLibs.Communication;
using System;
using System.Runtime.InteropServices;

namespace Conn
{
    public class SoemDllFunc
    {
        [DllImport(dllName, EntryPoint = "ec_find_adapters", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ec_find_adapters();
        [DllImport(dllName, EntryPoint = "ec_close", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ec_close();
        [DllImport(dllName, EntryPoint = "ec_init", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ec_init(IntPtr p);
        [DllImport(dllName, EntryPoint = "ec_config_init", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ec_config_init(byte usetable);

        /// <summary>
        /// Private, so callers go through the retrying wrappers. pSize is passed by reference, so
        /// the native call may update it.
        /// </summary>
        [DllImport(dllName, EntryPoint = "ec_SDOread", CallingConvention = CallingConvention.Cdecl)]
        private static extern int ec_SDOread(ushort slave, ushort index, byte subIndex, bool ca, ref int pSize, IntPtr p, int timeout);
        [DllImport(dllName, EntryPoint = "ec_SDOwrite", CallingConvention = CallingConvention.Cdecl)]
        private static extern int ec_SDOwrite(ushort slave, ushort index, byte subIndex, bool ca, int pSize, IntPtr p, int timeout);
        [DllImport(dllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint EctGetSlaveVendID(ushort slave); // 读取厂商ID
        [DllImport(dllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint EctGetSlaveProductCode(ushort slave); // 读取产品代码
        [DllImport(dllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint EctGetSlaveRevisionNum(ushort slave); // 读取版本号
        [DllImport(dllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ec_writeeeprom(ushort slave, ushort eeproma, ushort data, int timeout); // 写EEPROM

        private const string dllName = "soem.dll";
        /// <summary>
        /// Attempts per SDO transfer in SdoRead and SdoWrite.
        /// </summary>
        static int RetryTime = 3;


        #region native function repeat

        /// <summary>
        /// 读取，重读
        /// </summary>
        public static int SdoRead(ushort slave, ushort index, byte subIndex, bool ca, ref int pSize, IntPtr p, int timeout)
        {
            // A work counter above zero ends the loop at once. After three non-positive results
            // the last one is returned, and callers map it to an error code. Example: results 0,
            // -1, -1 return -1.
            int wkc = 0;
            for (int i = 0; i < RetryTime; i++)
            {
                wkc = ec_SDOread(slave, index, subIndex, ca, ref pSize, p, timeout);
                if (wkc > 0)
                    return wkc;
            }
            return wkc;
        }

        /// <summary>
        /// 写入，重写
        /// </summary>
        public static int SdoWrite(ushort slave, ushort index, byte subIndex, bool ca, int pSize, IntPtr p, int timeout)
        {
            // Same retry rule as SdoRead. The same unmanaged buffer p is sent on each attempt, so
            // the caller must keep it allocated until this returns.
            int wkc = 0;
            for (int i = 0; i < RetryTime; i++)
            {
                wkc = ec_SDOwrite(slave, index, subIndex, ca, pSize, p, timeout);
                if (wkc > 0)
                    return wkc;
            }
            return wkc;
        }

        #endregion

    }

}
