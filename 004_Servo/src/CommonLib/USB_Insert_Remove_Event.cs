/*
 * Watches Windows device-change messages for serial ports being plugged in or removed, and reports
 * each one to a callback on the UI thread. Do is meant to receive every message a form's window
 * procedure gets. For an arrival or removal-complete message whose broadcast header names a port,
 * it queues act(true) or act(false) and returns true. Any other message or device type returns
 * false.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CommonLib
{
    class USB_Insert_Remove_Event
    {
        /// <summary>
        /// Values match the Windows device-change message, its arrival and removal-complete event
        /// codes, and the port device type.
        /// </summary>
        public const Int32 WM_DEVICE_CHANGE = 0x0219;
        public const Int32 DBT_DEVICEARRIVAL = 0x8000;
        public const Int32 DBT_DEVICE_REMOVE_COMPLETE = 0x8004;
        public const UInt32 DBT_DEVTYP_PORT = 3;

        //*--- 構造体 ---*//
        private struct DEV_BROADCAST_HDR
        {
            /// <summary>
            /// Mirrors the first three 32-bit fields of the native broadcast header; only
            /// dbch_devicetype is read by Do.
            /// </summary>
            public UInt32 dbch_size;
            public UInt32 dbch_devicetype;
            public UInt32 dbch_reserved;
        }

        /// <summary>ポート名 ／シリアルポートを表す</summary>
        protected struct DEV_BROADCAST_PORT_Fixed
        {
            public UInt32 dbcp_size;
            public UInt32 dbcp_devicetype;
            public UInt32 dbcp_reserved;
        }

        //*--- publicメソッド ---*//
        public static bool Do(Message m, Action<bool> act)
        {
            DEV_BROADCAST_HDR devType;
            if (m.Msg == WM_DEVICE_CHANGE)
            {
                switch (m.WParam.ToInt32())
                {
                    //デバイスを抜いた時のイベント
                    case DBT_DEVICE_REMOVE_COMPLETE:
                        // LParam points to a broadcast header only for these event codes, so it is
                        // read after the wParam check rather than for every message.
                        devType = (DEV_BROADCAST_HDR)Marshal.PtrToStructure(m.LParam, typeof(DEV_BROADCAST_HDR));

                        switch (devType.dbch_devicetype)
                        {
                            case DBT_DEVTYP_PORT:
                                // Needs at least one open form. BeginInvoke queues act on that
                                // form's thread and returns at once, so the callback runs after Do
                                // has returned.
                                Form mf = Application.OpenForms[0];
                                mf.BeginInvoke((EventHandler)delegate
                                {
                                    act(false);
                                });
                                return true;
                        }
                        break;
                    //デバイスを挿した時のイベント
                    case DBT_DEVICEARRIVAL:
                        devType = (DEV_BROADCAST_HDR)Marshal.PtrToStructure(m.LParam, typeof(DEV_BROADCAST_HDR));

                        switch (devType.dbch_devicetype)
                        {
                            case DBT_DEVTYP_PORT:
                                Form mf = Application.OpenForms[0];
                                mf.BeginInvoke((EventHandler)delegate
                                {
                                    act(true);
                                });
                                return true;
                        }
                        break;
                }
            }
            return false;
        }
    }
}
