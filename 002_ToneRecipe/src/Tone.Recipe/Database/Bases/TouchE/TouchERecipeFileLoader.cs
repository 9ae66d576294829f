/*
 * Rebuilds a TouchE recipe whose phase values sit in three nested JSON objects, one each for
 * preinfusion, turbulence and development.
 */
using System.Text.Json;
using Tone.Recipe.Models;
using Tone.Recipe.Models.TouchE;

namespace Tone.Recipe.Database.Bases.TouchE
{
    public class TouchERecipeFileLoader : RecipeFileLoaderBase
    {
        protected override ToneRecipe ReadRecipe(JsonElement recipe)
        {
            // The nested objects are read whole first, then taken apart.
            var preinfusion = Read<PreinfusionValues>(recipe, nameof(TouchERecipe.PreinfusionValues));
            var turbulence = Read<TurbulenceValues>(recipe, nameof(TouchERecipe.TurbulenceValues));
            var development = Read<DevelopmentValues>(recipe, nameof(TouchERecipe.DevelopmentValues));

            // The arguments are positional, so their order has to follow the constructor's
            // parameter list: flow, pressure and temperature for preinfusion; then pressure,
            // transition time, phase time and temperature for turbulence; then pressure, flow,
            // transition time and temperature for development.
            return new TouchERecipe(
                Read<string>(recipe, nameof(TouchERecipe.Name)),
                Read<int>(recipe, nameof(TouchERecipe.Number)),
                Read<int>(recipe, nameof(TouchERecipe.VolumeInMl)),
                Read<RecipeTypes>(recipe, nameof(TouchERecipe.RecipeType)),
                preinfusion.Flow, preinfusion.Pressure, preinfusion.Temperature,
                turbulence.Pressure, turbulence.TransitionTime, turbulence.PhaseTime, turbulence.Temperature,
                development.Pressure, development.Flow, development.TransitionTime, development.Temperature);
        }
    }
}
