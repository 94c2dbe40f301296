/*
 * Provides named events that parts of the program raise and handle without referencing each other.
 * Each NotifyEvent event is paired with a method that invokes its handlers only when at least one
 * is subscribed. NotifyManager holds three shared static instances, so a publisher and a
 * subscriber must use the same instance for a handler to fire. ControlEnableState carries an
 * on/off flag as event data.
 */
using System;

namespace Servo.ServoPara
{
    internal class NotifyEvent
    {

        //定义委托

        public delegate void EventHandler(object sender, EventArgs e);

        //下面这一段才是重点，实现了Notify的监听

        //监听1

        public event EventHandler OnEvent;

        //这个是暴露出来给外界调用的方法，实现这个方法的发送然后被监听，你可以传参进去
        public void Notify(object sender = null, EventArgs e = null)
        {
            // The null check skips raising when nobody has subscribed; calling OnEvent directly
            // with no handlers would throw NullReferenceException.
            if (OnEvent != null)
            {
                OnEvent(sender, e);
            }
        }

        //监听2

        public event EventHandler MouseClick;

        public void Mouse_Click(object sender, EventArgs e)
        {
            if (MouseClick != null)
            {
                MouseClick(sender, e);
            }
        }

        //监听3

        public event EventHandler ChangeRTControlsState;

        public void Change_RTControlsState(object sender, EventArgs e)
        {
            if (ChangeRTControlsState != null)
            {
                ChangeRTControlsState(sender, e);
            }
        }

        public event EventHandler BlankeLabel;

        public void Blanking_Label(object sender, EventArgs e)
        {
            if (BlankeLabel != null)
            {
                BlankeLabel(sender, e);
            }
        }

        //监听4
        public event EventHandler CloseTimer;

        /// <summary>
        /// sender and e default to null, so handlers of CloseTimer and OpenTimer must cope with
        /// null arguments.
        /// </summary>
        public void Close_Timer(object sender = null, EventArgs e = null)
        {
            if (CloseTimer != null)
            {
                CloseTimer(sender, e);
            }
        }

        //监听5
        public event EventHandler OpenTimer;

        public void Open_Timer(object sender = null, EventArgs e = null)
        {
            if (OpenTimer != null)
            {
                OpenTimer(sender, e);
            }
        }

        /// <summary>
        /// Unlike the other events, this one passes only a path string, with no sender or
        /// EventArgs.
        /// </summary>
        public event Action<string> ShowFilePath;

        public void Show_FilePath(string filepath)
        {
            if (ShowFilePath != null)
            {
                ShowFilePath(filepath);
            }
        }

    }

    internal class NotifyManager
    {
        /// <summary>
        /// These are static and created once, so all code in the assembly shares each instance and
        /// its subscriber list.
        /// </summary>
        public static NotifyEvent ModbusRead = new NotifyEvent();
        public static NotifyEvent ChangeControlState = new NotifyEvent();
        public static NotifyEvent OpenFilEvent = new NotifyEvent();
    }


    /// <summary>
    /// Derives from EventArgs, so it can be passed as the e argument of any of the EventHandler
    /// events above.
    /// </summary>
    public class ControlEnableState: EventArgs
    {
        public bool EnableState { get; set; }
        public ControlEnableState(bool state)
        {
            EnableState = state;
        }
    }
}
