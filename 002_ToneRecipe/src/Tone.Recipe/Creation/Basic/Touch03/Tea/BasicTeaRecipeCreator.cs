/*
 * Builds a tea brewing recipe as Touch03DataPoint values from a volume and a brewing temperature.
 * Create fills a fresh BasicRecipeModel and lets the subclass set every phase's values using the
 * given temperature. It then computes the phase volumes, followed by the pulse durations, and
 * hands the model to BasicRecipeConverter. Unlike the coffee path, there is no vessel choice and
 * no delay calculation, so the delays stay as the subclass presets them.
 */
using Tone.Recipe.Creation.Basic.Models;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;

namespace Tone.Recipe.Creation.Basic.Touch03.Tea
{
    public abstract class BasicTeaRecipeCreator
    {
        private BasicRecipeConverter mConverter = new BasicRecipeConverter();
        private BasicRecipeModel mBasicRecipeDefinition;

        public Touch03DataPoint[] Create(int volume, double temperature)
        {
            mBasicRecipeDefinition = new BasicRecipeModel();
            mBasicRecipeDefinition.RecipeProductPerLiter = 15;
            mBasicRecipeDefinition.TotalVolume = volume;

            SetRecipeValues(mBasicRecipeDefinition, temperature);

            CalculateVolumes();
            CalculatePulseDurations();

            return mConverter.GetRecipeData(mBasicRecipeDefinition);
        }

        protected abstract void SetRecipeValues(BasicRecipeModel mBasicRecipeDefinition, double temperature);

        private void CalculateVolumes()
        {
            // Bloom volume scales with the product amount rather than being a fraction of the
            // total: WaterRatio times 15 per liter, divided by 1000, times the volume, so 10 and
            // 500 give 75. Turbulence takes its ratio of what remains, (500 - 75) * 0.5 = 212.5,
            // and development gets the rest, also 212.5.
            mBasicRecipeDefinition.Bloom.Volume = mBasicRecipeDefinition.Bloom.WaterRatio * mBasicRecipeDefinition.RecipeProductPerLiter / 1000.0 * mBasicRecipeDefinition.TotalVolume;
            mBasicRecipeDefinition.Turbulence.Volume = (mBasicRecipeDefinition.TotalVolume - mBasicRecipeDefinition.Bloom.Volume) * mBasicRecipeDefinition.Turbulence.WaterRatio;
            mBasicRecipeDefinition.Development.Volume = mBasicRecipeDefinition.TotalVolume - mBasicRecipeDefinition.Bloom.Volume - mBasicRecipeDefinition.Turbulence.Volume;
        }

        private void CalculatePulseDurations()
        {
            // Each duration is volume over flow over pulses, e.g. bloom 75 / 8 / 1 = 9.375. Flow
            // and NumberOfPulses must be nonzero.
            mBasicRecipeDefinition.Bloom.PulseDuration = mBasicRecipeDefinition.Bloom.Volume / mBasicRecipeDefinition.Bloom.Flow / mBasicRecipeDefinition.Bloom.NumberOfPulses;
            mBasicRecipeDefinition.Turbulence.PulseDuration = mBasicRecipeDefinition.Turbulence.Volume / mBasicRecipeDefinition.Turbulence.Flow / mBasicRecipeDefinition.Turbulence.NumberOfPulses;
            mBasicRecipeDefinition.Development.PulseDuration = mBasicRecipeDefinition.Development.Volume / mBasicRecipeDefinition.Development.Flow / mBasicRecipeDefinition.Development.NumberOfPulses;
        }

    }

    /// <summary>
    /// Holds one tea recipe request. Temperature is an int here, while Create takes a double.
    /// </summary>
    public class BasicTeaRecipeInputModel
    {
        public string FileName { get; set; }
        public RecipeTypes RecipeType { get; set; }
        public string Category { get; set; }
        public int Volume { get; set; }
        public int Temperature { get; set; }

        public BasicTeaRecipeInputModel(string fileName, RecipeTypes recipeType, string category, int volume, int temperature)
        {
            FileName = fileName;
            RecipeType = recipeType;
            Category = category;
            Volume = volume;
            Temperature = temperature;
        }
    }
}
