/*
 * Computes Touch04 coffee pulse data from basic input using a template method. Create fills a
 * fresh BasicRecipeModel with the total volume and a bloom water ratio derived from the ground
 * coffee. The subclass then sets the fixed temperatures, pulse counts and turbulence ratio.
 * Volumes, flows, delays and pulse durations are derived next, and the model goes to the
 * converter. These steps share the model field and must run in this order, since delays read
 * volumes and durations read both volumes and flows.
 */
using Tone.Recipe.Creation.Basic.Models;
using Tone.Recipe.Creation.Basic.Touch04.Coffee.Service;
using Tone.Recipe.Models.Touch04;

namespace Tone.Recipe.Creation.Basic.Touch04.Coffee;

public abstract class BasicCoffeeRecipeCreator
{
    private BasicRecipeConverter mConverter = new();
    /// <summary>
    /// Rebuilt on every Create call, so no values carry over between recipes.
    /// </summary>
    private BasicRecipeModel mBasicRecipeDefinition;

    /// <summary>
    /// Subclasses must give every phase a non-zero NumberOfPulses, because the delay and duration
    /// steps divide by it.
    /// </summary>
    protected abstract void SetRecipeValues(BasicRecipeModel mBasicRecipeDefinition);
    protected abstract double CalculateBloomDelay(double totalVolume, double bloomVolume);
    protected abstract double CalculateTurbulencePulseDelay(double totalVolume, double pulseVolume);
    protected abstract double CalculateTurbulencePhaseDelay(double pulseDelay);
    
    public Touch04DataPoint[] Create(BasicCoffeeRecipeInputModel input)
    {
        mBasicRecipeDefinition = new BasicRecipeModel();
        mBasicRecipeDefinition.TotalVolume = input.Volume;
        mBasicRecipeDefinition.Bloom.WaterRatio = BloomWaterRatioCalulationService.CalculateBloomWaterRatio(input.GroundCoffee);
        SetRecipeValues(mBasicRecipeDefinition);

        // Worked example, mild, 2000 ml, 55 g: the bloom ratio 0.165 gives 330 ml bloom, 800 ml
        // turbulence and the remaining 870 ml development. Flows are 9.6, 12.8 and 9.6 ml/s. The
        // bloom delay is 37.63 s, the turbulence pulse delay about 14.52 s and the phase delay
        // 10.17 s. Durations are 34.375, 15.625 and 90.625 s.
        CalculateVolumes();
        CalculateFlows();
        CalculateDelays();
        CalculatePulseDurations();
            
        return mConverter.GetRecipeData(mBasicRecipeDefinition);
    }
    
    private void CalculateVolumes()
    {
        mBasicRecipeDefinition.Bloom.Volume = mBasicRecipeDefinition.Bloom.WaterRatio * mBasicRecipeDefinition.TotalVolume;
        mBasicRecipeDefinition.Turbulence.Volume =
            mBasicRecipeDefinition.Turbulence.WaterRatio * mBasicRecipeDefinition.TotalVolume;
        // Development takes whatever the other two phases leave. With bloom ratios up to 0.195 and
        // turbulence ratios up to 0.7 in the shown subclasses, it stays positive.
        mBasicRecipeDefinition.Development.Volume = mBasicRecipeDefinition.TotalVolume - mBasicRecipeDefinition.Bloom.Volume - mBasicRecipeDefinition.Turbulence.Volume;
    }

    private void CalculateFlows()
    {
        // All three flows depend only on the total volume, not on the phase volume.
        mBasicRecipeDefinition.Bloom.Flow = BloomFlowCalulationService.CalculateBloomFlow(mBasicRecipeDefinition.TotalVolume);
        mBasicRecipeDefinition.Turbulence.Flow = TurbulenceFlowCalulationService.CalculateTurbulenceFlow(mBasicRecipeDefinition.TotalVolume);
        mBasicRecipeDefinition.Development.Flow = DevelopmentFlowCalulationService.CalculateDevelopmentFlow(mBasicRecipeDefinition.TotalVolume);
    }
    
    private void CalculateDelays()
    {
        mBasicRecipeDefinition.Bloom.PhaseDelay = CalculateBloomDelay(mBasicRecipeDefinition.TotalVolume, mBasicRecipeDefinition.Bloom.Volume);
        mBasicRecipeDefinition.Turbulence.PulseDelay = CalculateTurbulencePulseDelay(mBasicRecipeDefinition.TotalVolume, mBasicRecipeDefinition.Turbulence.Volume/mBasicRecipeDefinition.Turbulence.NumberOfPulses);   //Volume is the total for all pulses, not a single one
        mBasicRecipeDefinition.Turbulence.PhaseDelay = CalculateTurbulencePhaseDelay(mBasicRecipeDefinition.Turbulence.PulseDelay);
    }

    private void CalculatePulseDurations()
    {
        // Each pulse lasts the phase volume divided by the flow, split evenly over the pulses;
        // with ml and ml/s this is in seconds.
        mBasicRecipeDefinition.Bloom.PulseDuration = mBasicRecipeDefinition.Bloom.Volume / mBasicRecipeDefinition.Bloom.Flow / mBasicRecipeDefinition.Bloom.NumberOfPulses;
        mBasicRecipeDefinition.Turbulence.PulseDuration = (mBasicRecipeDefinition.Turbulence.Volume / mBasicRecipeDefinition.Turbulence.Flow / mBasicRecipeDefinition.Turbulence.NumberOfPulses);
        mBasicRecipeDefinition.Development.PulseDuration = mBasicRecipeDefinition.Development.Volume / mBasicRecipeDefinition.Development.Flow / mBasicRecipeDefinition.Development.NumberOfPulses;
    }
}
