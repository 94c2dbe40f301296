/*
 * Wraps MessageBox.Show so a box can be moved onto its owner window's center or to a given screen
 * point, and offers a variant that closes itself after a delay. Each Show overload first calls
 * Lock, which installs a CBT hook on the calling thread. When the next window on that thread is
 * about to be activated, CBTHookCallback reads the shared ShowPosition and popPos values, moves
 * that window and removes the hook. ShowPosition must be set before Show and stays in effect for
 * later calls, while DockShow picks a mode and point from a DockState.
 */
using System;
using System.Drawing;
using System.Reflection.Emit;
using WeifenLuo.WinFormsUI.Docking;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;

namespace Servo
{
    /// <summary>
    /// hookHandle, showPosition and popPos are static and shared by every call, so only one pending
    /// hook is tracked at a time.
    /// </summary>
    class MessageBoxEx
    {
        //注意：此类并非是完全的线程安全 

        //声明钩子处理函数中要使用到API函数和常量 
        [DllImport("user32.dll")]
        private static extern IntPtr SetWindowsHookEx(int hookid, HookProc pfnhook, IntPtr hinst, int threadid);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhook, int code, IntPtr wparam, IntPtr lparam);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetModuleHandle(string modName);

        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();

        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr hhook);

        [DllImport("User32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, ref RECT rect);

        [DllImport("User32.dll")]
        private static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

        [DllImport("User32.dll")]
        private static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        //锁定消息框的位置 
        public static MessageBoxShowPosition ShowPosition
        {
            // The mode is read by CBTHookCallback when the box activates, not when Show is called,
            // and nothing resets it, so a later plain Show still uses the last mode set.
            get { return MessageBoxEx.showPosition; }
            set { MessageBoxEx.showPosition = value; }
        }
        
        [DllImport("User32.dll",SetLastError = true)]// winapi the relatives of FindWindow method
        static extern System.IntPtr FindWindow(System.String lpClassName, System.String lpWindowName);
        [DllImport("User32.dll")]//win API
        static extern bool EndDialog(System.IntPtr hDlg, out System.IntPtr nResult);//对话框结束

        //得到对话框主窗口的坐标 
        private static RECT GetOwnerRect(IntPtr hwnd)
        {
            // Returns the screen rectangle of the box's owner; if GetWindowRect fails, for example
            // when GetWindow finds no owner, ret keeps its zeroed fields.
            RECT ret = new RECT();

            IntPtr hwndOwner = GetWindow(hwnd, GW_OWNER);//拿到hwnd 对话框主窗口
            GetWindowRect(hwndOwner, ref ret);//得到对话框主窗口的坐标 

            return ret;
        }

        //对话框锁定的窗体位置 
        private static MessageBoxShowPosition showPosition = MessageBoxShowPosition.MBSP_DEFAULT;
        //枚举对话框锁定可以使用的位置 
        public enum MessageBoxShowPosition
        {
            //系统默认 
            MBSP_DEFAULT = 0x00,
            //主窗口的中心 
            MBSP_CENTER_PARENT = 0x01,
            //鼠标的当前位置 
            MBSP_MOUSE_POSITION = 0x02
        }

        //记录鼠标的位置 
        private static Point popPos = Point.Empty;

        //钩子句柄 
        private static IntPtr hookHandle = IntPtr.Zero;
        //保持钩子委托的引用，防止被垃圾回收
        private static HookProc hookProc = new HookProc(CBTHookCallback);
        /// <summary>
        /// Win32 values: WH_CBT selects the computer-based-training hook, and for that hook
        /// HCBT_ACTIVATE is the code sent just before a window is activated.
        /// </summary>
        private const int WH_CBT = 5;
        private const int HCBT_ACTIVATE = 5;
        /// <summary>
        /// GW_OWNER asks GetWindow for a window's owner.
        /// </summary>
        private const int GW_OWNER = 4;

        //用来安装钩子方法的委托传的参数方法类型 
        public delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);


        //钩子回调函数为存在消息框 
        //消息框真正显示的位置 
        private static IntPtr CBTHookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // Runs on the thread that called Lock; for HCBT_ACTIVATE, wParam is the handle of the
            // window about to be activated, which is taken to be the box just created by
            // MessageBox.Show.
            switch (nCode)
            {
                case HCBT_ACTIVATE://CBT激活前 调用
                    if (ShowPosition != MessageBoxShowPosition.MBSP_DEFAULT)
                    {
                        RECT msgBox = new RECT();//1.消息窗体
                        RECT owner = GetOwnerRect(wParam);//2.窗口

                        GetWindowRect(wParam, ref msgBox);

                        int width = msgBox.right - msgBox.left;
                        int height = msgBox.bottom - msgBox.top;
                        int ownerwidth = owner.right - owner.left;
                        int ownerheight = owner.bottom - owner.top;

                        // Centered position, for example owner at left 100, top 50, size 800x600
                        // and a 200x100 box: x = max(100 + 300, 0) = 400 and y = max(50 + 250, 0)
                        // = 300. Here top holds the x value and left the y value, matching
                        // MoveWindow's X, Y order, and Math.Max keeps both at 0 or more when the
                        // box is larger than its owner.
                        int top = Math.Max(owner.left + (ownerwidth - width) / 2, 0);
                        int left = Math.Max(owner.top + (ownerheight - height) / 2, 0);

                        // In mouse mode the centered values are replaced. A point stored by a
                        // Point overload wins, and if popPos is empty the cursor position is used;
                        // Point(0, 0) equals Point.Empty, so passing it also falls back to the
                        // cursor.
                        if (showPosition == MessageBoxShowPosition.MBSP_MOUSE_POSITION)
                        {
                            if (popPos == Point.Empty)
                                popPos = System.Windows.Forms.Control.MousePosition;

                            top = popPos.X;
                            left = popPos.Y;
                            // Clearing popPos makes the next mouse-mode box use the cursor unless
                            // another point is passed.
                            popPos = Point.Empty;
                        }
                        // The box's own width and height are passed back, so only its position
                        // changes.
                        MoveWindow(wParam, top, left, width, height, false);
                    }
                    // The hook is removed at the first activation whether or not the window was
                    // moved, so each Lock affects a single window.
                    UnhookWindowsHookEx(hookHandle);     //消息弹出后就释放钩子回调
                    break;
            }
            //注意：If the hook procedure allocated a resource, it is the application's responsibility to release that resource 
            //      within the UnhookWindowsHookEx function.（需要自己释放钩子，CallNextHookEx是让如果有其他安装钩子的程序继续执行） 
            return CallNextHookEx(hookHandle, nCode, wParam, lParam);
        }

        //锁定消息框窗口方法 
        private static void Lock()
        {
            //为CBTHookCallback钩子函数创建句柄 
            IntPtr hinst = GetModuleHandle(null);
            //安委托参数安钩子,为CBTHookCallback钩子函数创建 消息提示框句柄，如果线程一直存在p/invokes安装程序钩子方法 
            hookHandle = SetWindowsHookEx(WH_CBT,            //CBT:作用是接收对窗口的操作，如创建、移动等。
                                          hookProc,//(WH_CBT) 钩子类型   监听对窗口操作的钩子
                                          hinst,                                          //实例句柄>>hinst
                                          GetCurrentThreadId());             //监控当前线程
            // Lock must run before MessageBox.Show on the same thread, since the hook only sees
            // windows that thread creates afterwards. If installation fails, hookHandle stays
            // zero, no callback runs and the box appears where Windows places it.
            if (hookHandle == IntPtr.Zero)
                Marshal.GetLastWin32Error();
        }

        //下面就是 MessageBox.Show的类似重载方法，（加了显示方式） 

        //1.在指定位置弹出的对话框
        public static DialogResult Show(string text, Point pt)
        {
            // Lock and popPos both take effect only once MessageBox.Show creates the box. The
            // point is used only in MBSP_MOUSE_POSITION mode; otherwise it stays stored until a
            // later mouse-mode box consumes it.
            Lock();
            popPos = pt;
            return MessageBox.Show(text);
        }
        //2.一个弹出对话框，按钮永远是"OK"
        public static DialogResult Show(string text)
        {
            // Without a point, mouse mode uses any stored popPos, or the cursor position if none
            // is stored.
            Lock();
            return MessageBox.Show(text);
        }

        /// <summary>
        /// 工具栏打开消息框时位置
        /// </summary>
        /// <param name="text">提示内容</param>
        /// <param name="dockstate">显示位置</param>
        /// <param name="formsize">打开窗体的大小</param>
        public static void DockShow(string text, DockState dockstate, Size formsize)
        {
            // The working area excludes the taskbar; only its width and height are used here, not
            // its origin.
            int width, height;//屏幕宽高
            width = SystemInformation.WorkingArea.Width;//屏幕工作区域的大小，不包含任务栏 
            height = SystemInformation.WorkingArea.Height;
            // Each branch sets ShowPosition permanently, so Show calls made later inherit the mode
            // chosen here.
            switch (dockstate)
            {
                case DockState.Float: ShowPosition = MessageBoxEx.MessageBoxShowPosition.MBSP_CENTER_PARENT; Show(text); break;   //打开界面为普通窗体窗体中央对话框
                case DockState.DockBottomAutoHide:
                // Example: working area width 1920 and formsize 400x300 give (1920 - 200, 150) =
                // (1720, 150), because division binds before subtraction. In mouse mode this point
                // becomes the box's top-left corner.
                case DockState.DockTopAutoHide: ShowPosition = MessageBoxEx.MessageBoxShowPosition.MBSP_MOUSE_POSITION; Show(text, new Point(width - formsize.Width / 2, formsize.Height / 2)); break;  //打开界面为左上角隐藏  显示在右上角
                // MBSP_DEFAULT still installs the hook, but the callback leaves the box where
                // Windows puts it.
                case DockState.DockBottom: ShowPosition = MessageBoxEx.MessageBoxShowPosition.MBSP_DEFAULT; Show(text); break;  //底部对话框
                case DockState.DockLeftAutoHide:
                // With working area height 1040 and formsize 400x300, the point is (200, 1040 -
                // 150) = (200, 890).
                case DockState.DockRightAutoHide: ShowPosition = MessageBoxEx.MessageBoxShowPosition.MBSP_MOUSE_POSITION; Show(text, new Point(formsize.Width / 2, height - formsize.Height / 2)); break;//打开界面左右隐藏  显示左下侧
                default:
                    // Every other state uses half the form size measured from the screen origin,
                    // for example (200, 150) for a 400x300 form.
                    ShowPosition = MessageBoxEx.MessageBoxShowPosition.MBSP_MOUSE_POSITION;
                    Show(text, new Point(formsize.Width / 2, formsize.Height / 2));
                    break;
            }
        }

        //4.其他重载
        public static DialogResult Show(IWin32Window owner, string text)
        {
            // Passing an owner gives the hook a real owner rectangle to center on in
            // MBSP_CENTER_PARENT mode.
            Lock();
            return MessageBox.Show(owner, text);
        }

        public static DialogResult Show(string text, string caption)
        {
            Lock();
            return MessageBox.Show(text, caption);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption)
        {
            Lock();
            return MessageBox.Show(owner, text, caption);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, Point pt)
        {
            Lock();
            // As in the text-and-point overload, the point only matters in mouse mode.
            popPos = pt;
            return MessageBox.Show(text, caption, buttons);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            Lock();
            return MessageBox.Show(text, caption, buttons);
        }

        /// <summary>
        /// 工具栏打开消息框时位置
        /// </summary>
        /// <param name="text">提示内容</param>
        /// <param name="caption">标题</param>
        /// <param name="buttons">按钮</param>
        /// <param name="dockstate">打开窗体的界面位置样式</param>
        /// <param name="formsize">打开窗体的大小</param>
        public static DialogResult DockShow(string text, string caption, MessageBoxButtons buttons, DockState dockstate, Size formsize)
        {
            // Uses the same mapping as the void DockShow, but each branch returns the DialogResult
            // of the Show it calls.
            int width, height;                                                      //屏幕宽高
            width = SystemInformation.WorkingArea.Width;//屏幕工作区域的大小，不包含任务栏 
            height = SystemInformation.WorkingArea.Height;
            switch (dockstate)
            {
                case DockState.Float: ShowPosition = MessageBoxEx.MessageBoxShowPosition.MBSP_CENTER_PARENT; return Show(text, caption, buttons);   //打开界面为普通窗体窗体中央对话框
                case DockState.DockBottomAutoHide:
                case DockState.DockTopAutoHide: ShowPosition = MessageBoxEx.MessageBoxShowPosition.MBSP_MOUSE_POSITION; return Show(text, caption, buttons, new Point(width - formsize.Width / 2, formsize.Height / 2));  //打开界面为左上角隐藏  显示在右上角
                case DockState.DockBottom: ShowPosition = MessageBoxEx.MessageBoxShowPosition.MBSP_DEFAULT; return Show(text, caption, buttons);  //底部对话框
                case DockState.DockLeftAutoHide:
                case DockState.DockRightAutoHide: ShowPosition = MessageBoxEx.MessageBoxShowPosition.MBSP_MOUSE_POSITION; return Show(text, caption, buttons, new Point(formsize.Width / 2, height - formsize.Height / 2));//打开界面左右隐藏  显示左下侧
                default:
                    ShowPosition = MessageBoxEx.MessageBoxShowPosition.MBSP_MOUSE_POSITION;
                    return Show(text, caption, buttons, new Point(formsize.Width / 2, formsize.Height / 2));
            }
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
        {
            Lock();
            return MessageBox.Show(owner, text, caption, buttons);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons,
                                        MessageBoxIcon icon)
        {
            Lock();
            return MessageBox.Show(text, caption, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Lock();
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            Lock();
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }

        //主要实现方法（显示一个 有超时效果的消息框）
        public static void ShowMessageBoxTimeout(string text, string caption, MessageBoxButtons buttons, int timeout)
        {
            // The close job is queued before the box is shown because MessageBox.Show blocks until
            // the box closes. Lock is not called, so this box is never repositioned, and its
            // result is discarded.
            ThreadPool.QueueUserWorkItem(new WaitCallback(CloseMessageBox), new CloseState(caption, timeout));//将方法排入队列以便执行。此方法在有线程池线程变得可用时执行   
            MessageBox.Show(text, caption, buttons);
        }

        //线程要执行的方法（执行 该方法来结束对话框）
        private static void CloseMessageBox(object state)
        {
            CloseState closeState = state as CloseState;
            // Thread.Sleep takes milliseconds, so timeout 3000 keeps the pool thread waiting three
            // seconds before the lookup.
            Thread.Sleep(closeState.Timeout);
            // The lookup uses the title only, with no class name. If the box was already closed
            // and no window has that title, the handle is zero and nothing more happens.
            IntPtr hWnd = FindWindow(null, closeState.Caption);//使用系统调用方法确保消息框存在，如果存在则返回一个句柄  
            if (hWnd != IntPtr.Zero)
            {
                IntPtr iResult;
                EndDialog(hWnd, out iResult);//如果存在来调用系统方法EndDialog结束对话框
            }
        }
    }

    /// <summary>
    /// Carries the caption and timeout into the thread-pool job through its single object state
    /// argument; both values are set at construction and only readable afterwards.
    /// </summary>
    public class CloseState
    {
        private int _Timeout;
        private string _Caption;

        public int Timeout
        {
            get { return _Timeout; }
        }

        public string Caption
        {
            get { return _Caption; }
        }

        /// <summary>
        /// Parameter order is caption then timeout, matching the call in ShowMessageBoxTimeout.
        /// </summary>
        public CloseState(string caption, int timeout)
        {
            this._Timeout = timeout;
            this._Caption = caption;
        }
    }
}
