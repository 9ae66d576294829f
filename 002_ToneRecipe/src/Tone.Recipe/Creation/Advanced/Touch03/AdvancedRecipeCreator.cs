/*
 * Validates advanced Touch03 input and then builds its data points, so input that fails any check
 * throws before a recipe is made.
 */
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;

namespace Tone.Recipe.Creation.Advanced.Touch03;

public class AdvancedRecipeCreator {

    private AdvancedRecipeInputValidator mInputValidator = new AdvancedRecipeInputValidator();
    private AdvancedRecipeDatapointCreator mAdvancedRecipeDatapointCreator = new AdvancedRecipeDatapointCreator();

    public Touch03Recipe CreateRecipe(AdvancedRecipeInputModel input) {

        mInputValidator.ValidateInput(input);

        Touch03DataPoint[] dataPoints = mAdvancedRecipeDatapointCreator.CreateDatapoints(input);

        // The int cast drops the fraction of TargetVolume, so 250.9 becomes 250. The point count
        // passed on is the length of the built array. The vessel type is fixed to none.
        var recipe = new Touch03Recipe(
                input.Name,
                0,
                (int)input.TargetVolume,
                input.RecipeType,
                dataPoints.Length,
                VesselTypes.none,
                input.BeverageType,
                dataPoints);

        return recipe;
    }
}
