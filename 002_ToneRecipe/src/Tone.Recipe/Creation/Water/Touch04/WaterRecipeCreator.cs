/*
 * Turns validated water input into a Touch04 recipe made of one water pulse. First the input is
 * checked against the Touch04 value manager's limits, and the first rule that fails throws. Then
 * the pulse is built from the volume at the highest flow. The pulse is wrapped in a recipe with no
 * dilution, no bypass and no ground coffee, on brew basket 1 with a flat vessel. The base drip
 * time comes from DripTimeCalculator.
 */
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch04;
using Tone.Recipe.Services;
using Tone.Recipe.Values.Touch04;

namespace Tone.Recipe.Creation.Water.Touch04
{
    /// <summary>
    /// A water recipe: one water pulse of the whole volume at the highest flow (the time the water menu shows, volume / MaxFlow).
    /// </summary>
    public class WaterRecipeCreator
    {
        /// <summary>
        /// The source of every limit and of the flow used for the pulse, so the checks and the
        /// pulse agree.
        /// </summary>
        AdvancedRecipeValueManager mValueManager = new AdvancedRecipeValueManager();

        public Touch04Recipe CreateRecipe(WaterRecipeInputModel input)
        {
            ValidateInput(input);
            // The pulse time is volume divided by MaxFlow. With a MaxFlow of 5, a 300 ml volume
            // gives 60.
            Touch04DataPoint pulse = Touch04DataPointCreator.CreateDataPoint(
                input.VolumeMl / mValueManager.MaxFlow,
                mValueManager.MaxFlow,
                input.TemperatureC,
                RecipePhases.water);

            // The volume is truncated to an int, so 250.7 ml is stored as 250.
            return new Touch04Recipe
                (
                    name: input.Name,
                    number: 0,
                    totalVolumeInMl: (int)input.VolumeMl,
                    recipeType: RecipeTypes.water,
                    dilutionVolume: 0,
                    dilutionTemperatureInK: 0,
                    dilutionMode: DilutionModes.none,
                    bypassVolume: 0,
                    bypassTemperatureInK: 0,
                    bypassMode: DilutionModes.none,
                    baseDripTimeInS: DripTimeCalculator.GetDripTime(),
                    additionalDripTime: 0,
                    groundCoffee: 0,
                    brewBasketNumber: 1,
                    vesselType: VesselTypes.flat,
                    dataPoints: new[] { pulse }
                );
        }

        /// <summary>
        /// The checks run in a fixed order: the name, then the upper volume limit, then the lower
        /// one, then the temperature range. Each failure throws a plain Exception whose message
        /// names the limit, so only the first broken rule is reported.
        /// </summary>
        private void ValidateInput(WaterRecipeInputModel input)
        {
            NameInputValidationService.ValidateNameInput(input.Name);

            if (input.VolumeMl > mValueManager.MaxVolume)
                throw new System.Exception($"Volume can not be more than {mValueManager.MaxVolume}ml");

            if (input.VolumeMl < mValueManager.MinWaterVolume)
                throw new System.Exception($"Volume can not be less than {mValueManager.MinWaterVolume}ml");

            // Both bounds are inclusive, so exactly MinTemperature or MaxTemperature passes.
            if (input.TemperatureC > mValueManager.MaxTemperature || input.TemperatureC < mValueManager.MinTemperature)
                throw new System.Exception($"Temperature must be between {mValueManager.MinTemperature} and {mValueManager.MaxTemperature}°C");
        }
    }
}
