/*
 * Small event payload classes: each one stores its constructor arguments in get-only properties,
 * so a handler reads exactly what the sender passed. ServoEvents declares several of its events
 * with these types.
 */
using System;
using System.Collections.Generic;
using Servo.BaseTool.Enum;

namespace Servo.BaseTool.Events
{
    /// <summary>
    /// Carries one whole number. The double overload casts toward zero, so 99.9 becomes 99 and -0.5
    /// becomes 0.
    /// </summary>
    public class IntEventArgs : EventArgs
    {
        public int Value { get; }

        public IntEventArgs(int value)
        {
            Value = value;
        }

        /// <summary>
        /// Progress callers pass fractional percentages; the fraction is dropped.
        /// </summary>
        public IntEventArgs(double value) : this((int)value)
        {
        }
    }

    public class DoubleEventArgs : EventArgs
    {
        public double Value { get; }

        public DoubleEventArgs(double value)
        {
            Value = value;
        }
    }

    public class BoolEventArgs : EventArgs
    {
        public bool Value { get; }

        public BoolEventArgs(bool value)
        {
            Value = value;
        }
    }

    public class NameBoolEventArgs : EventArgs
    {
        public string Name { get; }
        public bool Value { get; }

        /// <summary>
        /// The constructor takes the value before the name, the reverse of the property order.
        /// </summary>
        public NameBoolEventArgs(bool value, string name)
        {
            Value = value;
            Name = name;
        }
    }

    /// <summary>
    /// Area of the centre document: position and size.
    /// </summary>
    public class SizeEventArgs : EventArgs
    {
        public double X { get; }
        public double Y { get; }
        public double WidthValue { get; }
        public double HeightValue { get; }

        /// <summary>
        /// Width and height are stored as WidthValue and HeightValue.
        /// </summary>
        public SizeEventArgs(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            WidthValue = width;
            HeightValue = height;
        }
    }

    /// <summary>
    /// Serial numbers of parameters that changed on one axis.
    /// </summary>
    public class ListEventArgs : EventArgs
    {
        public List<string> Values { get; }
        public byte Axis { get; }

        /// <summary>
        /// The list reference is stored as passed, not copied, so later changes the caller makes to
        /// it show up in the event.
        /// </summary>
        public ListEventArgs(List<string> values, byte axis)
        {
            Values = values;
            Axis = axis;
        }

        /// <summary>
        /// Wraps a single serial number in a one-item list, so handlers read Values in both cases.
        /// </summary>
        public ListEventArgs(string value, byte axis) : this(new List<string> { value }, axis)
        {
        }
    }

    public class PrjStatesEventArgs : EventArgs
    {
        public byte StationNo { get; }
        public ServoAxis ServoAxis { get; }

        public PrjStatesEventArgs(byte stationNo, ServoAxis axis)
        {
            StationNo = stationNo;
            ServoAxis = axis;
        }
    }
}
