/*
 * Validates freestyle Touch04 input, turns its pulses into data points and wraps them in a
 * Touch04Recipe. Validation runs first, so rejected input stops the call before any point is
 * built.
 */
using Tone.Recipe.Models.Touch04;
using Tone.Recipe.Values.Touch04;
using Tone.Recipe.Services;

namespace Tone.Recipe.Creation.Freestyle.Touch04
{
    public class FreestyleRecipeCreator
    {
        FreestyleRecipeInputValidator mInputValidator = new FreestyleRecipeInputValidator();
        FreestyleRecipeDatapointCreator mFreestyleRecipeDatapointCreator = new FreestyleRecipeDatapointCreator();

        public Touch04Recipe CreateRecipe(FreestyleRecipeInputModel input)
        {
            mInputValidator.ValidateInput(input);
            Touch04DataPoint[] dataPoints = mFreestyleRecipeDatapointCreator.CreateDatapoints(input);

            // Freestyle recipes use no dilution or bypass and use brew basket 1. Drip time is a
            // computed base plus the input's extra time. TotalVolume is truncated to an int as
            // given, not recomputed from the pulses.
            Touch04Recipe advancedRecipe = new Touch04Recipe
                (
                    name: input.Name,
                    number: 0,
                    totalVolumeInMl: (int)input.TotalVolume,
                    recipeType: input.RecipeType,
                    dilutionVolume: 0,
                    dilutionTemperatureInK: 0,
                    dilutionMode: DilutionModes.none,
                    bypassVolume: 0,
                    bypassTemperatureInK: 0,
                    bypassMode: DilutionModes.none,
                    baseDripTimeInS: DripTimeCalculator.GetDripTime(),
                    additionalDripTime: input.AdditionalDripTime,
                    groundCoffee: (float)input.GroundCoffee,
                    brewBasketNumber: 1,
                    vesselType: Tone.Recipe.Models.VesselTypes.flat,
                    dataPoints: dataPoints
                );

            return advancedRecipe;
        }
    }
}
