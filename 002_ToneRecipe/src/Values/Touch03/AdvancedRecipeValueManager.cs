/*
 * Supplies fixed advanced-recipe limits for this device family. It overrides every base property.
 * Values are always in millilitres, degrees Celsius and millilitres per second, whatever
 * UnitManager currently selects.
 */
namespace Tone.Recipe.Values.Touch03
{
    public class AdvancedRecipeValueManager : AdvancedRecipeValueManagerBase
    {
        public override double MaxVolume => maxRecipeVolumeInMl;

        public override double MinVolume => minRecipeVolumeInMl;

        /// <summary>
        /// Temperature bounds run from 20 to 99, wider than the 70–99 °C basic recipe range of this
        /// family.
        /// </summary>
        public override double MaxTemperature => maxRecipeTemperatureInCelcius;

        public override double MinTemperature => minRecipeTemperatureInCelcius;

        public override double MaxFlow => maxRecipeFlowInMlPerSecond;

        public override double MinFlow => minRecipeFlowInMlPerSecond;

        public override int MaxPulses => maxAmountOfPulses;

        public override int MinPulses => minAmountOfPulses;

        public override int MaxDelayTime => maxDelayTime;

        public override int MinDelayTime => minDelayTime;

        public override double MinPulseTime => minPulseTime;

        /// <summary>
        /// Volume bounds run from 100 to 2000 ml, the same as the basic recipe in millilitres.
        /// </summary>
        private readonly double maxRecipeVolumeInMl = 2000;

        private readonly double minRecipeVolumeInMl = 100;

        private readonly double maxRecipeTemperatureInCelcius = 99;

        private readonly double minRecipeTemperatureInCelcius = 20;

        private readonly double maxRecipeFlowInMlPerSecond = 8;

        private readonly double minRecipeFlowInMlPerSecond = 1;

        private readonly int maxAmountOfPulses = 20;

        private readonly int minAmountOfPulses = 1;

        /// <summary>
        /// Delay bounds run from 3 to 60.
        /// </summary>
        private readonly int maxDelayTime = 60;

        private readonly int minDelayTime = 3;

        /// <summary>
        /// Stored as an int and widened to double by MinPulseTime, so 3 is returned as 3.0.
        /// </summary>
        private readonly int minPulseTime = 3;
    }
}
