/*
 * Maps the total volume to the turbulence flow in ml/s. It is 11.2 up to 1000 ml and 16 from 4000
 * ml, with 0.0016 per ml plus 9.6 in between, which meets both ends; 2000 ml gives 12.8.
 */
namespace Tone.Recipe.Creation.Basic.Touch04.Coffee.Service;

internal class TurbulenceFlowCalulationService
{
    private static readonly double volumeMin = 1000; //ml
    private static readonly double volumeMax = 4000; //ml

    private static readonly double flowMin = 11.2; //ml/s
    private static readonly double flowMax = 16; //ml/s

    private static readonly double a = 0.0016;
    private static readonly double b = 9.6;
    
    public static double CalculateTurbulenceFlow(double volume)
    {
        double flow;
        if (volume <= volumeMin)
        {
            flow = flowMin;
        }
        else if (volume >= volumeMax)
        {
            flow = flowMax;
        }
        else
        {
            flow = a * volume + b;
        }
        return flow;
    }
}
