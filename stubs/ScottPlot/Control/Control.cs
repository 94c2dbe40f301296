// Stand-in for ScottPlot.Control (package ScottPlot 4, not served): the mouse/keyboard state a plot
// control hands to the plot, the interaction switches, and the back end's cursor.
using System;

namespace ScottPlot.Control
{
    public class InputState
    {
        public float X { get; set; }
        public float Y { get; set; }
        public bool LeftWasJustPressed { get; set; }
        public bool RightWasJustPressed { get; set; }
        public bool MiddleWasJustPressed { get; set; }
        public bool ShiftDown { get; set; }
        public bool CtrlDown { get; set; }
        public bool AltDown { get; set; }
        public bool WheelScrolledUp { get; set; }
        public bool WheelScrolledDown { get; set; }
    }

    public class Configuration
    {
        /// <summary>Device pixels per WPF unit.</summary>
        public float DpiStretchRatio { get; set; } = 1;
        public bool LeftClickDragPan { get; set; } = true;
        /// <summary>Left drag draws a rectangle and zooms to it (instead of panning).</summary>
        public bool LeftClickZoom { get; set; }
    }

    public class ControlBackEnd
    {
        public event EventHandler CursorChanged;

        /// <summary>Asks the control to show the cursor; Arrow is the only one the product sets.</summary>
        public void UpdateCursor(Cursor cursor) => CursorChanged?.Invoke(this, EventArgs.Empty);
    }
}
