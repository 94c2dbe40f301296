/*
 * Program-wide notifications held as public delegate fields rather than events. Subscribers attach
 * with += and senders raise them with ?.Invoke. Because they are plain fields, any code may also
 * invoke them, and assigning with = replaces every handler already attached.
 */
using System;
using Servo.BaseTool.Events;

namespace Servo.BaseTool
{
    /// <summary>
    /// Program-wide notifications between the project, the connection and the views.
    /// </summary>
    public static class ServoEvents
    {
        public static EventHandler ParamsLoaded;
        public static EventHandler<IntEventArgs> ProcessChanged;
        public static EventHandler<SizeEventArgs> CenterSizeChanged;
        public static EventHandler<ListEventArgs> ParamsModified;
        public static EventHandler<ListEventArgs> ParamsChanged;
        public static EventHandler<PrjStatesEventArgs> PrjStatesChanged;
        public static EventHandler DeviceChanged;
        public static EventHandler<IntEventArgs> AxisChanged;
        public static EventHandler ParamMenuLoaded;
        public static EventHandler<BoolEventArgs> AuthorityLevelChanged;
        public static EventHandler<BoolEventArgs> PwdInputChanged;
        public static Action MotorChanged;
    }
}
