/*
 * Template for the basic tea recipes. Create fills a fresh BasicRecipeModel with the total volume
 * and 12 as product per litre, then lets the subclass set ratios, temperatures and pulse counts.
 * It then derives volumes, flows, delays and pulse durations before handing the model to
 * BasicRecipeConverter. The steps must keep this order because each reads fields the earlier ones
 * wrote: delays need volumes and pulse counts, and durations need volumes and flows.
 */
using Tone.Recipe.Creation.Basic.Models;
using Tone.Recipe.Models.Touch04;

namespace Tone.Recipe.Creation.Basic.Touch04.Tea
{
    public abstract class BasicTeaRecipeCreator
    {
        /// <summary>
        /// Rebuilt on every Create call and shared by the private calculation steps, so those steps
        /// only make sense inside Create.
        /// </summary>
        BasicRecipeModel mBasicRecipeDefinition;
        BasicRecipeConverter mConverter = new BasicRecipeConverter();

        /// <summary>
        /// Subclasses set the bloom and turbulence water ratios and every phase's temperature and
        /// pulse count. The later steps divide by these counts.
        /// </summary>
        protected abstract void SetRecipeValues(BasicRecipeModel mBasicRecipeDefinition, double temperature);
        protected abstract double CalculateBloomDelay(double totalVolume, double bloomVolume);
        protected abstract double CalculateTurbulencePulseDelay(double totalVolume, double pulseVolume);
        protected abstract double CalculateTurbulencePhaseDelay(double pulseDelay);

        public Touch04DataPoint[] Create(BasicTeaRecipeInputModel input)
        {
            mBasicRecipeDefinition = new BasicRecipeModel();
            mBasicRecipeDefinition.TotalVolume = input.Volume;
            mBasicRecipeDefinition.RecipeProductPerLiter = 12;

            SetRecipeValues(mBasicRecipeDefinition, input.Temperature);
            CalculateVolumes();
            CalculateFlows();
            CalculateDelays();
            CalculatePulseDurations();

            return mConverter.GetRecipeData(mBasicRecipeDefinition);
        }

        void CalculateVolumes()
        {
            // Bloom volume scales with the product amount, turbulence takes a fraction of the
            // total, and development gets the rest, so the three add up to TotalVolume. Example
            // with total 2000 and ratios 3 and 0.5: bloom is 3 × 12 / 1000 × 2000 = 72, turbulence
            // is 1000 and development is 928.
            mBasicRecipeDefinition.Bloom.Volume = mBasicRecipeDefinition.Bloom.WaterRatio * mBasicRecipeDefinition.RecipeProductPerLiter / 1000 * mBasicRecipeDefinition.TotalVolume;
            mBasicRecipeDefinition.Turbulence.Volume = mBasicRecipeDefinition.Turbulence.WaterRatio * mBasicRecipeDefinition.TotalVolume;
            mBasicRecipeDefinition.Development.Volume = mBasicRecipeDefinition.TotalVolume - mBasicRecipeDefinition.Bloom.Volume - mBasicRecipeDefinition.Turbulence.Volume;
        }

        void CalculateFlows()
        {
            // All three phases share one flow derived from the total volume, e.g. 2000 gives
            // 0.0016 × 2000 + 9.6 = 12.8.
            mBasicRecipeDefinition.Bloom.Flow = Service.FlowCalulationService.CalculateFlow(mBasicRecipeDefinition.TotalVolume);
            mBasicRecipeDefinition.Turbulence.Flow = Service.FlowCalulationService.CalculateFlow(mBasicRecipeDefinition.TotalVolume);
            mBasicRecipeDefinition.Development.Flow = Service.FlowCalulationService.CalculateFlow(mBasicRecipeDefinition.TotalVolume);
        }

        void CalculateDelays()
        {
            mBasicRecipeDefinition.Bloom.PhaseDelay = CalculateBloomDelay(mBasicRecipeDefinition.TotalVolume, mBasicRecipeDefinition.Bloom.Volume);
            // The turbulence pulse delay is based on the volume of one pulse (1000 / 5 = 200 in
            // the example). The phase delay is then derived from that pulse delay, so these two
            // lines must stay in this order.
            mBasicRecipeDefinition.Turbulence.PulseDelay = CalculateTurbulencePulseDelay(mBasicRecipeDefinition.TotalVolume, mBasicRecipeDefinition.Turbulence.Volume / mBasicRecipeDefinition.Turbulence.NumberOfPulses);
            mBasicRecipeDefinition.Turbulence.PhaseDelay = CalculateTurbulencePhaseDelay(mBasicRecipeDefinition.Turbulence.PulseDelay);
        }

        void CalculatePulseDurations()
        {
            // One pour lasts phase volume / flow / pulses: turbulence gives 1000 / 12.8 / 5 =
            // 15.625 and development gives 928 / 12.8 = 72.5.
            mBasicRecipeDefinition.Bloom.PulseDuration = mBasicRecipeDefinition.Bloom.Volume / mBasicRecipeDefinition.Bloom.Flow / mBasicRecipeDefinition.Bloom.NumberOfPulses;
            mBasicRecipeDefinition.Turbulence.PulseDuration = mBasicRecipeDefinition.Turbulence.Volume / mBasicRecipeDefinition.Turbulence.Flow / mBasicRecipeDefinition.Turbulence.NumberOfPulses;
            mBasicRecipeDefinition.Development.PulseDuration = mBasicRecipeDefinition.Development.Volume / mBasicRecipeDefinition.Development.Flow / mBasicRecipeDefinition.Development.NumberOfPulses;
        }
    }
}
