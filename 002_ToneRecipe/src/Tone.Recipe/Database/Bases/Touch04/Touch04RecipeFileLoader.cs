/*
 * Rebuilds a Touch04 recipe from its JSON file by reading each value under the model property's
 * name. The keys do not always match the constructor argument names. DilutionVolumeInMl feeds
 * dilutionVolume, BypassVolumeInMl feeds bypassVolume and AdditionalDripTimeInS feeds
 * additionalDripTime.
 */
using System.Text.Json;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch04;

namespace Tone.Recipe.Database.Bases.Touch04
{
    public class Touch04RecipeFileLoader : RecipeFileLoaderBase
    {
        protected override ToneRecipe ReadRecipe(JsonElement recipe)
        {
            // Volumes, temperatures in kelvin and ground coffee are read as float, while drip
            // times and counts are read as int. A JSON number with a fraction under an int key
            // makes Deserialize throw. A missing key makes GetProperty throw.
            return new Touch04Recipe(
                name: Read<string>(recipe, nameof(Touch04Recipe.Name)),
                number: Read<int>(recipe, nameof(Touch04Recipe.Number)),
                totalVolumeInMl: Read<int>(recipe, nameof(Touch04Recipe.VolumeInMl)),
                recipeType: Read<RecipeTypes>(recipe, nameof(Touch04Recipe.RecipeType)),
                dilutionVolume: Read<float>(recipe, nameof(Touch04Recipe.DilutionVolumeInMl)),
                dilutionTemperatureInK: Read<float>(recipe, nameof(Touch04Recipe.DilutionTemperatureInK)),
                dilutionMode: Read<DilutionModes>(recipe, nameof(Touch04Recipe.DilutionMode)),
                bypassVolume: Read<float>(recipe, nameof(Touch04Recipe.BypassVolumeInMl)),
                bypassTemperatureInK: Read<float>(recipe, nameof(Touch04Recipe.BypassTemperatureInK)),
                bypassMode: Read<DilutionModes>(recipe, nameof(Touch04Recipe.BypassMode)),
                baseDripTimeInS: Read<int>(recipe, nameof(Touch04Recipe.BaseDripTimeInS)),
                additionalDripTime: Read<int>(recipe, nameof(Touch04Recipe.AdditionalDripTimeInS)),
                groundCoffee: Read<float>(recipe, nameof(Touch04Recipe.GroundCoffee)),
                brewBasketNumber: Read<int>(recipe, nameof(Touch04Recipe.BrewBasketNumber)),
                vesselType: Read<VesselTypes>(recipe, nameof(Touch04Recipe.VesselType)),
                dataPoints: Read<Touch04DataPoint[]>(recipe, nameof(Touch04Recipe.DataPoints)));
        }
    }
}
