/*
 * Validates freestyle Touch03 input, turns its pulses into data points and wraps them in a
 * Touch03Recipe. Validation runs first, so input it rejects stops the call before any point is
 * built.
 */
using Tone.Recipe.Models.Touch03;
using Tone.Recipe.Values.Touch03;
using Tone.Recipe.Services;

namespace Tone.Recipe.Creation.Freestyle.Touch03
{
    public class FreestyleRecipeCreator
    {
        FreestyleRecipeInputValidator mInputValidator = new FreestyleRecipeInputValidator();

        FreestyleRecipeDatapointCreator mFreestyleRecipeDatapointCreator = new FreestyleRecipeDatapointCreator();

        public Touch03Recipe CreateRecipe(FreestyleRecipeInputModel input)
        {
            mInputValidator.ValidateInput(input);

            Touch03DataPoint[] dataPoints = mFreestyleRecipeDatapointCreator.CreateDatapoints(input);

            // The point count is passed alongside the points, and the target volume is truncated
            // to an int.
            Touch03Recipe freestyleRecipe = new Touch03Recipe(input.Name, 0, (int)input.TargetVolume, input.RecipeType, dataPoints.Length, Models.VesselTypes.none, input.BeverageType, dataPoints);

            return freestyleRecipe;
        }
    }
}
