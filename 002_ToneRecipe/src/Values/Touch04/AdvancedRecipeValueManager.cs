/*
 * Supplies fixed advanced-recipe limits for this device family, always in millilitres, degrees
 * Celsius and millilitres per second. It overrides every base property with a larger volume range
 * (1000–4000 ml), a larger flow range (5–16 ml/s) and a 300 delay ceiling. It also adds dilution
 * bypass, drip time, ground coffee and minimum water limits. These extras are reachable only
 * through this concrete type or its Freestyle subclass.
 */
namespace Tone.Recipe.Values.Touch04
{
    public class AdvancedRecipeValueManager : AdvancedRecipeValueManagerBase
    {
        /// <summary>
        /// Has no initializer, so MinDilutionBypassVolume always returns 0.
        /// </summary>
        private readonly double minDilutionBypassVolume;

        /// <summary>
        /// Has no initializer, so MinDripTime always returns 0.
        /// </summary>
        private readonly int minDriptime;

        public override double MaxVolume => maxRecipeVolumeInMl;

        public override double MinVolume => minRecipeVolumeInMl;

        /// <summary>
        /// Separate from MinVolume: 50 ml here against 1000 ml for the whole recipe.
        /// </summary>
        public double MinWaterVolume => minWaterVolumeInMl;

        public override double MaxTemperature => maxRecipeTemperatureInCelcius;

        public override double MinTemperature => minRecipeTemperatureInCelcius;

        public override double MaxFlow => maxRecipeFlowInMlPerSecond;

        public override double MinFlow => minRecipeFlowInMlPerSecond;

        public override int MaxPulses => maxAmountOfPulses;

        public override int MinPulses => minAmountOfPulses;

        public override int MaxDelayTime => maxDelayTime;

        public override int MinDelayTime => minDelayTime;

        public override double MinPulseTime => minPulseTime;

        public double MaxDilutionBypassVolume => maxDilutionBypassVolume;

        public double MinDilutionBypassVolume => minDilutionBypassVolume;

        /// <summary>
        /// The bypass is also bounded as a share of the recipe, 5 to 100 percent, next to its
        /// absolute 2000 ml maximum, which is half of MaxVolume.
        /// </summary>
        public double MaxDilutionBypassVolumeInPercentage => maxDilutionBypassVolumeInPercentage;

        public double MinDilutionBypassVolumeInPercentage => minDilutionBypassVolumeInPercentage;

        public double MaxDilutionBypassTemperature => maxDilutionBypassTemperature;

        public double MinDilutionBypassTemperature => minDilutionBypassTemperature;

        /// <summary>
        /// A single fixed value with no range, equal to MaxFlow (16).
        /// </summary>
        public double BypassFlow => bypassFlow;

        public int MaxDripTime => maxDripTime;

        public int MinDripTime => minDriptime;

        /// <summary>
        /// Same 50–70 bounds as the basic manager of this family.
        /// </summary>
        public double MaxGroundCoffee => maxGroundCoffee;

        public double MinGroundCoffee => minGroundCoffee;

        private readonly double maxRecipeVolumeInMl = 4000;

        private readonly double minRecipeVolumeInMl = 1000;

        private readonly double minWaterVolumeInMl = 50;

        private readonly double maxRecipeTemperatureInCelcius = 99;

        private readonly double minRecipeTemperatureInCelcius = 20;

        private readonly double maxRecipeFlowInMlPerSecond = 16;

        private readonly double minRecipeFlowInMlPerSecond = 5;

        private readonly int maxAmountOfPulses = 20;

        private readonly int minAmountOfPulses = 1;

        /// <summary>
        /// 300, the same value as maxDripTime.
        /// </summary>
        private readonly int maxDelayTime = 300;

        private readonly int minDelayTime = 3;

        /// <summary>
        /// Stored as an int and returned as a double, so 3 becomes 3.0.
        /// </summary>
        private readonly int minPulseTime = 3;

        private readonly double maxDilutionBypassVolume = 2000;

        private readonly double maxDilutionBypassVolumeInPercentage = 100;

        private readonly double minDilutionBypassVolumeInPercentage = 5;

        private readonly double maxDilutionBypassTemperature = 99;

        private readonly double minDilutionBypassTemperature = 20;

        /// <summary>
        /// Also serves as MinDilutionBypassTemperature's partner flow; only one flow value exists
        /// for the bypass.
        /// </summary>
        private readonly double bypassFlow = 16;

        private readonly int maxDripTime = 300;

        private readonly double maxGroundCoffee = 70;

        private readonly double minGroundCoffee = 50;
    }
}
