/*
 * Turns a basic recipe model into one ordered array of Touch03 data points, covering bloom, then
 * turbulence, then development. Within each phase, pulse points carry duration, flow and
 * temperature. They alternate with pause points whose flow and temperature are zero.
 */
using Tone.Recipe.Creation.Basic.Models;
using Tone.Recipe.Models.Touch03;
using Tone.Recipe.Models.Touch04;

namespace Tone.Recipe.Creation.Basic.Touch03;

public class BasicRecipeConverter
{
    public Touch03DataPoint[] GetRecipeData(BasicRecipeModel basic)
    {
        int index = 0;

        // The array size must equal the number of writes below. Bloom and turbulence each give one
        // pulse and one pause per pulse, and their last pause is the phase delay. Development ends
        // on a pulse with no pause after it. Each phase is expected to have at least one pulse.
        // Example: 1, 6 and 1 pulses give 2 + 12 + 1 = 15 points.
        int bloomCount = basic.Bloom.NumberOfPulses*2;
        int turbulenceCount = basic.Turbulence.NumberOfPulses*2;
        int developmentCount = basic.Development.NumberOfPulses*2-1;

        Touch03DataPoint[] dataPoints = new Touch03DataPoint[bloomCount + turbulenceCount + developmentCount];
        
        //Bloom
        for (int i = 0; i < bloomCount-1; i++)
        {
            // Even steps are pulses and odd steps are pauses. Stopping one short of bloomCount
            // leaves the last slot for the phase delay, so with one pulse the loop writes only
            // that pulse.
            if(i%2 == 0)
            {
                dataPoints[index++] = Touch03DataPointCreator.CreateDataPoint(basic.Bloom.PulseDuration, basic.Bloom.Flow, basic.Bloom.Temperature, "bloom");
            }
            else
            {
                dataPoints[index++] = Touch03DataPointCreator.CreateDataPoint(basic.Bloom.PulseDelay, 0, 0, "bloom");
            }
        }
        // The pause before turbulence uses the phase delay rather than the pulse delay.
        dataPoints[index++] = Touch03DataPointCreator.CreateDataPoint(basic.Bloom.PhaseDelay, 0, 0, "bloom");
        
        //Turbulence
        for (int i = 0; i < turbulenceCount-1; i++)
        {
            if(i%2 == 0)
            {
                dataPoints[index++] = Touch03DataPointCreator.CreateDataPoint(basic.Turbulence.PulseDuration, basic.Turbulence.Flow, basic.Turbulence.Temperature, "turbulence");
            }
            else
            {
                dataPoints[index++] = Touch03DataPointCreator.CreateDataPoint(basic.Turbulence.PulseDelay, 0, 0, "turbulence");
            }
        }
        dataPoints[index++] = Touch03DataPointCreator.CreateDataPoint(basic.Turbulence.PhaseDelay, 0, 0, "turbulence");
        
        //Development
        for (int i = 0; i < developmentCount; i++)
        {
            // The loop runs the full developmentCount, which is odd, so it starts and ends on a
            // pulse.
            if(i%2 == 0)
            {
                dataPoints[index++] = Touch03DataPointCreator.CreateDataPoint(basic.Development.PulseDuration, basic.Development.Flow, basic.Development.Temperature, "extraction");
            }
            else
            {
                dataPoints[index++] = Touch03DataPointCreator.CreateDataPoint(basic.Development.PulseDelay, 0, 0, "extraction");
            }
        }
        
        return dataPoints;
    }
}
