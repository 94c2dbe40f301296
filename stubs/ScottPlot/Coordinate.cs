// Stand-in for ScottPlot 4 (package ScottPlot 4, not served): a point in axis units and the small
// enums the product names.
using System;

namespace ScottPlot
{
    public struct Coordinate
    {
        public double X;
        public double Y;

        public Coordinate(double x, double y)
        {
            X = x;
            Y = y;
        }

        public bool IsFinite() => !double.IsNaN(X) && !double.IsNaN(Y) && !double.IsInfinity(X) && !double.IsInfinity(Y);
    }

    public enum MarkerShape
    {
        none,
        filledCircle,
    }

    public enum LineStyle
    {
        Solid,
        Dash,
    }

    public enum Cursor
    {
        Arrow,
    }
}
