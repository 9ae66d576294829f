/*
 * Builds a TouchERecipe directly from checked input, with no data point list. The recipe type is
 * fixed to coffeeAdvanced. BrewTemperature is passed in three argument positions, and BrewVolume
 * is truncated to int.
 */
using Tone.Recipe.Models;
using Tone.Recipe.Models.TouchE;

namespace Tone.Recipe.Creation.Advanced.TouchE;

public class AdvancedRecipeCreator
{
    private AdvancedRecipeInputValidator mInputValidator = new AdvancedRecipeInputValidator();

    public TouchERecipe CreateRecipe(AdvancedRecipeInputModel input)
    {
        mInputValidator.ValidateInput(input);

        var recipe = new TouchERecipe(input.Name,
            0,
            (int)input.BrewVolume,
            RecipeTypes.coffeeAdvanced,
            input.PreinfusionFlow,
            input.PreinfusionPressure,
            input.BrewTemperature,
            input.TurbulencePressure,
            input.TurbulenceTransitionTime,
            input.TurbulencePhaseTime,
            input.BrewTemperature,
            input.DevelopmentPressure,
            0,
            input.DevelopmentTransitionTime,
            input.BrewTemperature);

        return recipe;
    }
}
