/*
 * Load data passed between rotating part calculations. V starts at 1, the neutral speed ratio.
 */
namespace MotorSelection.Definition.Class;

public class RotatingData
{
    public double JL;
    public double TF;
    public double TU;
    public double TH;
    public double V;
    public double B;

    public RotatingData()
    {
        V = 1;
    }
}
