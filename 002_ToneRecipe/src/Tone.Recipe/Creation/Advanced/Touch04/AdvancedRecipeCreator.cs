/*
 * Validates advanced Touch04 input, then builds the data points and packs both into a
 * Touch04Recipe, so invalid input throws before any recipe exists. Double inputs are narrowed to
 * int or float for the recipe. The vessel type is fixed to flat, and Category is not passed on.
 */
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch04;
using Tone.Recipe.Values;

namespace Tone.Recipe.Creation.Advanced.Touch04;

public class AdvancedRecipeCreator {

    private AdvancedRecipeInputValidator mInputValidator = new AdvancedRecipeInputValidator();
    private AdvancedRecipeDatapointCreator mAdvancedRecipeDatapointCreator = new AdvancedRecipeDatapointCreator();

    public Touch04Recipe CreateRecipe(AdvancedRecipeInputModel input) {

        mInputValidator.ValidateInput(input);

        Touch04DataPoint[] dataPoints = mAdvancedRecipeDatapointCreator.CreateDatapoints(input);

        // The int cast drops the fraction of BrewVolume, so 250.9 becomes 250. The float casts can
        // lose precision on large or finely fractional values.
        var recipe = new Touch04Recipe(
                input.Name,
                0,
                (int)input.BrewVolume,
                input.RecipeType,
                (float)input.DilutionVolume,
                (float)input.DilutionTemperature,
                input.DilutionMode,
                (float)input.BypassVolume,
                (float)input.BypassTemperature,
                input.BypassMode,
                DripTimeCalculator.GetDripTime(),
                input.AdditionalDripTime,
                (float)input.GroundCoffee,
                0,
                VesselTypes.flat,
                dataPoints);

        return recipe;
    }
}
