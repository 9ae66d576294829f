/*
 * Supplies fixed advanced-recipe limits for this device family in millilitres, degrees Celsius and
 * millilitres per second. Volume runs from 10 to 1000 and flow from 2 to 9. It adds bounds for
 * preinfusion, turbulence and development pressure, transition time and phase time. Only the
 * volume, temperature and flow base properties are overridden, so pulses, delay times and minimum
 * pulse time come from the base class and return 0.
 */
namespace Tone.Recipe.Values.TouchE
{
    public class AdvancedRecipeValueManager : AdvancedRecipeValueManagerBase
    {
        public override double MaxVolume => maxRecipeVolumeInMl;

        public override double MinVolume => minRecipeVolumeInMl;

        public override double MaxTemperature => maxRecipeTemperatureInCelcius;

        public override double MinTemperature => minRecipeTemperatureInCelcius;

        public override double MaxFlow => maxRecipeFlowInMlPerSecond;

        public override double MinFlow => minRecipeFlowInMlPerSecond;

        /// <summary>
        /// The pressure pairs give each phase its own range; units are not stated in the code.
        /// </summary>
        public double MaxPreinfusionPressure => maxPreinfusionPressure;

        public double MinPreinfusionPressure => minPreinfusionPressure;

        public double MaxTurbulencePressure => maxTurbulencePressure;

        public double MinTurbulencePressure => minTurbulencePressure;

        public double MaxDevelopmentPressure => maxDevelopmentPressure;

        public double MinDevelopmentPressure => minDevelopmentPressure;

        /// <summary>
        /// The backing field names mark these bounds as seconds, from 2 to 20.
        /// </summary>
        public double MaxTransitionTime => maxTransitionTimeInS;

        public double MinTransitionTime => minTransitionTimeInS;

        /// <summary>
        /// Bounds run from 3 to 20; no unit appears in the names.
        /// </summary>
        public double MaxPhaseTime => maxPhaseTime;

        public double MinPhaseTime => minPhaseTime;

        private readonly double maxRecipeVolumeInMl = 1000;

        private readonly double minRecipeVolumeInMl = 10;

        private readonly double maxRecipeTemperatureInCelcius = 99;

        private readonly double minRecipeTemperatureInCelcius = 20;

        private readonly double maxRecipeFlowInMlPerSecond = 9;

        private readonly double minRecipeFlowInMlPerSecond = 2;

        /// <summary>
        /// The preinfusion maximum of 3 is below the turbulence minimum of 5, so these two ranges
        /// do not overlap.
        /// </summary>
        private readonly double maxPreinfusionPressure = 3;

        private readonly double minPreinfusionPressure = 1;

        private readonly double maxTurbulencePressure = 12;

        private readonly double minTurbulencePressure = 5;

        private readonly double maxDevelopmentPressure = 12;

        /// <summary>
        /// The development minimum of 4 is lower than the turbulence minimum of 5, while both share
        /// the maximum of 12.
        /// </summary>
        private readonly double minDevelopmentPressure = 4;

        private readonly double maxTransitionTimeInS = 20;

        private readonly double minTransitionTimeInS = 2;

        private readonly double maxPhaseTime = 20;

        private readonly double minPhaseTime = 3;
    }
}
