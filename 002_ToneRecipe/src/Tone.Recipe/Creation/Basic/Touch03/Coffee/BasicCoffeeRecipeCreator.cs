/*
 * Builds a coffee brewing recipe as an array of Touch03DataPoint values from a requested volume
 * and vessel type. Create fills a fresh BasicRecipeModel and lets the subclass preset each phase's
 * ratios, flows, temperatures and pulse counts for the vessel. It then runs three private passes
 * in a fixed order: volumes from the ratios, delays from those volumes through subclass formulas,
 * and pulse durations from the volumes and flows. The finished model goes to BasicRecipeConverter,
 * which produces the output array. The creators in this folder differ only in the presets and
 * delay formulas they plug in.
 */
using Tone.Recipe.Creation.Basic.Models;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;

namespace Tone.Recipe.Creation.Basic.Touch03.Coffee
{
    public abstract class BasicCoffeeRecipeCreator
    {
        private BasicRecipeConverter mConverter = new BasicRecipeConverter();
        /// <summary>
        /// Holds the model for the current Create call. The private passes read and write it
        /// through this field rather than through parameters, so they work only after Create has
        /// assigned it.
        /// </summary>
        private BasicRecipeModel mBasicRecipeDefinition;
        
        public Touch03DataPoint[] Create(int volume, VesselTypes vesselType)
        {
            mBasicRecipeDefinition = new BasicRecipeModel();
            mBasicRecipeDefinition.RecipeProductPerLiter = 60;
            mBasicRecipeDefinition.TotalVolume = volume;
            mBasicRecipeDefinition.VesselType = vesselType;

            // Only flat and v vessels have presets. Any other VesselTypes value throws
            // NotImplementedException before any calculation runs.
            switch (mBasicRecipeDefinition.VesselType)
            {
                case VesselTypes.flat:
                    SetFlatRecipeValues(mBasicRecipeDefinition);
                    break;
                case VesselTypes.v:
                    SetVRecipeValues(mBasicRecipeDefinition);
                    break;
                default:
                    throw new System.NotImplementedException();
            }

            // Order matters: the delays need the phase volumes, and the durations need those
            // volumes plus the flows and pulse counts preset above.
            CalculateVolumes();
            CalculateDelays();
            CalculatePulseDurations();
            
            return mConverter.GetRecipeData(mBasicRecipeDefinition);
        }

        protected abstract void SetFlatRecipeValues(BasicRecipeModel mBasicRecipeDefinition);
        protected abstract void SetVRecipeValues(BasicRecipeModel mBasicRecipeDefinition);

        private void CalculateVolumes()
        {
            // Bloom and turbulence take fixed fractions of the total, and development gets
            // whatever is left, so the three volumes add up to TotalVolume. With 500 and ratios
            // 0.18 and 0.53, that gives 90, 265 and 145.
            mBasicRecipeDefinition.Bloom.Volume = mBasicRecipeDefinition.Bloom.WaterRatio * mBasicRecipeDefinition.TotalVolume;
            mBasicRecipeDefinition.Turbulence.Volume = mBasicRecipeDefinition.Turbulence.WaterRatio * mBasicRecipeDefinition.TotalVolume;
            mBasicRecipeDefinition.Development.Volume = mBasicRecipeDefinition.TotalVolume - mBasicRecipeDefinition.Bloom.Volume - mBasicRecipeDefinition.Turbulence.Volume;
        }

        private void CalculateDelays()
        {
            if(mBasicRecipeDefinition.VesselType == VesselTypes.flat)
            {
                // The turbulence pulse delay comes from the volume of one pulse, the phase volume
                // divided by NumberOfPulses (265 / 4 = 66.25). The phase delay then comes from
                // that pulse delay, so these lines must stay in this order.
                mBasicRecipeDefinition.Bloom.PhaseDelay = CalculateFlatBloomDelay(mBasicRecipeDefinition.Bloom.Volume);
                mBasicRecipeDefinition.Turbulence.PulseDelay = CalculateFlatTurbulencePulseDelay(mBasicRecipeDefinition.Turbulence.Volume / mBasicRecipeDefinition.Turbulence.NumberOfPulses);
                mBasicRecipeDefinition.Turbulence.PhaseDelay = CalculateFlatTurbulencePhaseDelay(mBasicRecipeDefinition.Turbulence.PulseDelay);
            }
            else
            {
                mBasicRecipeDefinition.Bloom.PhaseDelay = CalculateVBloomDelay(mBasicRecipeDefinition.Bloom.Volume);
                mBasicRecipeDefinition.Turbulence.PulseDelay = CalculateVTurbulencePulseDelay(mBasicRecipeDefinition.Turbulence.Volume / mBasicRecipeDefinition.Turbulence.NumberOfPulses);
                mBasicRecipeDefinition.Turbulence.PhaseDelay = CalculateVTurbulencePhaseDelay(mBasicRecipeDefinition.Turbulence.PulseDelay);
            }
        }

        protected abstract double CalculateFlatBloomDelay(double bloomVolume);
        protected abstract double CalculateVBloomDelay(double bloomVolume);
        protected abstract double CalculateFlatTurbulencePulseDelay(double bloomVolume);
        protected abstract double CalculateVTurbulencePulseDelay(double pulseVolume);
        protected abstract double CalculateFlatTurbulencePhaseDelay(double pulseDelay);
        protected abstract double CalculateVTurbulencePhaseDelay(double pulseDelay);

        private void CalculatePulseDurations()
        {
            // Each duration is the phase volume divided by its flow and split evenly across its
            // pulses, e.g. 265 / 8 / 4 = 8.28125 per turbulence pulse. Flow and NumberOfPulses
            // must be nonzero.
            mBasicRecipeDefinition.Bloom.PulseDuration = mBasicRecipeDefinition.Bloom.Volume / mBasicRecipeDefinition.Bloom.Flow / mBasicRecipeDefinition.Bloom.NumberOfPulses;
            mBasicRecipeDefinition.Turbulence.PulseDuration = mBasicRecipeDefinition.Turbulence.Volume / mBasicRecipeDefinition.Turbulence.Flow / mBasicRecipeDefinition.Turbulence.NumberOfPulses;
            mBasicRecipeDefinition.Development.PulseDuration = mBasicRecipeDefinition.Development.Volume / mBasicRecipeDefinition.Development.Flow / mBasicRecipeDefinition.Development.NumberOfPulses;
        }
    }

    /// <summary>
    /// Plain holder for the inputs of one coffee recipe request; the constructor copies each
    /// argument into the matching property.
    /// </summary>
    public class BasicCoffeeRecipeInputModel
    {
        public string FileName { get; set; }
        public RecipeTypes RecipeType { get; set; }
        public string Category { get; set; }
        public int Volume { get; set; }
        public VesselTypes VesselType { get; set; }

        public BasicCoffeeRecipeInputModel(string fileName, RecipeTypes recipeType, string category, int volume, VesselTypes vesselType)
        {
            FileName = fileName;
            RecipeType = recipeType;
            Category = category;
            Volume = volume;
            VesselType = vesselType;
        }
    }
}
