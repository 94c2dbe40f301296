/*
 * Plain holder of two integers and a list of doubles, with no behavior.
 */
using System.Collections.Generic;


namespace Servo.Project.Utility
{
    public class VCInfo
    {
        public int vcVal;
        public int Axis;
        public List<double> vcData;
    }
}
