/*
 * Holds a flow-difference gain that starts at 1 and six phase compensation values that start at
 * zero.
 */
namespace Tone.Machine.Legacy.TouchE
{
    public class TemperatureControlSetting
    {
        public double FlowDiffGainValue { get; set; } = 1;
        public double[] PhaseCompensationValues { get; set; } = new double[6];
    }
}
