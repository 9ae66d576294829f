/*
 * Maps the total volume to the development flow in ml/s, using the same limits and line as the
 * bloom flow. It is 8.4 up to 1000 ml and 12 from 4000 ml, linear between, so 2000 ml gives 9.6.
 */
namespace Tone.Recipe.Creation.Basic.Touch04.Coffee.Service;

internal class DevelopmentFlowCalulationService
{
    private static readonly double volumeMin = 1000; //ml
    private static readonly double volumeMax = 4000; //ml

    private static readonly double flowMin = 8.4; //ml/s
    private static readonly double flowMax = 12; //ml/s

    private static readonly double a = 0.0012;
    private static readonly double b = 7.2;
    
    public static double CalculateDevelopmentFlow(double volume)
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
