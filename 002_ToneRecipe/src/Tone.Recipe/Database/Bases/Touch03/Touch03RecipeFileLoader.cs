/*
 * Rebuilds a Touch03 recipe from its JSON file. Each constructor argument is read from the key
 * named after the matching model property. Renaming a property therefore changes the key expected,
 * and a missing key makes GetProperty throw.
 */
using System.Text.Json;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;

namespace Tone.Recipe.Database.Bases.Touch03
{
    public class Touch03RecipeFileLoader : RecipeFileLoaderBase
    {
        protected override ToneRecipe ReadRecipe(JsonElement recipe)
        {
            // The total volume is read from the VolumeInMl key.
            return new Touch03Recipe(
                name: Read<string>(recipe, nameof(Touch03Recipe.Name)),
                number: Read<int>(recipe, nameof(Touch03Recipe.Number)),
                totalVolumeInMl: Read<int>(recipe, nameof(Touch03Recipe.VolumeInMl)),
                recipeType: Read<RecipeTypes>(recipe, nameof(Touch03Recipe.RecipeType)),
                length: Read<int>(recipe, nameof(Touch03Recipe.Length)),
                vesselType: Read<VesselTypes>(recipe, nameof(Touch03Recipe.VesselType)),
                beverageType: Read<BeverageTypes>(recipe, nameof(Touch03Recipe.BeverageType)),
                timeStamp: Read<string>(recipe, nameof(Touch03Recipe.TimeStamp)),
                dataPoints: Read<Touch03DataPoint[]>(recipe, nameof(Touch03Recipe.DataPoints)));
        }
    }
}
