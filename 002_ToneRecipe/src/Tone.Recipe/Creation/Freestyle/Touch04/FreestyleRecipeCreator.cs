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

            Touch04Recipe advancedRecipe = new Touch04Recipe
                (
                    name: input.Name,
                    version: 0,
                    volume: (int)input.TotalVolume,
                    type: input.RecipeType,
                    dilutionVolume: 0,
                    dilutionTemperature: 0,
                    dilutionMode: DilutionModes.none,
                    postDilutionVolume: 0,
                    postDilutionTemperature: 0,
                    postDilutionMode: DilutionModes.none,
                    dripTime: DripTimeCalculator.GetDripTime(),
                    additionalDripTime: input.AdditionalDripTime,
                    groundCoffee: (float)input.GroundCoffee,
                    brewLevel: 1,
                    vesselType: Models.VesselTypes.flat,
                    dataPoints: dataPoints
                );

            return advancedRecipe;
        }
    }
}
