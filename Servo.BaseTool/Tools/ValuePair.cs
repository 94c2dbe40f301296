using System.Collections.Generic;
using System.Linq;

namespace Servo.BaseTool.Tools
{
    /// <summary>
    /// Chart points as (x, y) pairs; Xs and Ys give the two columns.
    /// </summary>
    public class ValuePair : List<(double, double)>
    {
        public List<double> Xs => this.Select(item => item.Item1).ToList();

        public List<double> Ys => this.Select(item => item.Item2).ToList();

        public void Add(double x, double y)
        {
            Add((x, y));
        }
    }
}
