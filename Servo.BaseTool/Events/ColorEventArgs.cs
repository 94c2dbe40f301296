/*
 * Carries an optional WPF colour with an event; the value may be null.
 */
using System;
using System.Windows.Media;

namespace Servo.BaseTool.Events
{
    public class ColorEventArgs : EventArgs
    {
        public Color? Value { get; }

        public ColorEventArgs(Color? value)
        {
            Value = value;
        }
    }
}
