/*
 * Turns a total volume into a flow rate: 11.2 at or below 1000, 16 at or above 4000, and 0.0016 ×
 * volume + 9.6 in between. That line meets both limits exactly, so the result has no jumps.
 */
namespace Tone.Recipe.Creation.Basic.Touch04.Tea.Service
{
    internal class FlowCalulationService
    {
        private static readonly double volumeMin = 1000;
        private static readonly double volumeMax = 4000;
        private static readonly double flowMin = 11.2;
        private static readonly double flowMax = 16;
        private static readonly double a = 0.0016;
        private static readonly double b = 9.6;

        public static double CalculateFlow(double volume)
        {
            double flow;

            // Example: 2500 gives 0.0016 × 2500 + 9.6 = 13.6.
            if (volume <= volumeMin)
                flow = flowMin;

            else if (volume >= volumeMax)
                flow = flowMax;

            else
                flow = (a * volume) + b;

            return flow;
        }
    }
}
