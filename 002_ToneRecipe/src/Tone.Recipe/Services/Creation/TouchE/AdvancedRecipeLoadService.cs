/*
 * Copies a stored TouchE recipe into the advanced-editor input model, flattening the three stage
 * objects into single arguments in the order the model's constructor expects. No values are
 * derived or checked. Only the preinfusion stage supplies a temperature and a flow; from the
 * turbulence and development stages only pressures and times are copied.
 */
using Tone.Recipe.Creation.Advanced.TouchE;
using Tone.Recipe.Models.TouchE;

namespace Tone.Recipe.Services.TouchE
{
    public class AdvancedRecipeLoadService
    {
        public static AdvancedRecipeInputModel LoadRecipeInput(TouchERecipe recipe)
        {
            return new AdvancedRecipeInputModel(recipe.Name,
                                                recipe.RecipeType,
                                                recipe.VolumeInMl,
                                                recipe.PreinfusionValues.Temperature,
                                                recipe.PreinfusionValues.Flow,
                                                recipe.PreinfusionValues.Pressure,
                                                recipe.TurbulenceValues.Pressure,
                                                recipe.TurbulenceValues.TransitionTime,
                                                recipe.TurbulenceValues.PhaseTime,
                                                recipe.DevelopmentValues.Pressure,
                                                recipe.DevelopmentValues.TransitionTime);
        }
    }
}
