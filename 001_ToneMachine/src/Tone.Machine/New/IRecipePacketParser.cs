/*
 * Contract for turning a received byte packet back into a recipe object.
 */
using Tone.Recipe.Models;

namespace Tone.Machine.New
{
    public interface IRecipePacketParser
    {
        ToneRecipe CreateRecipe(byte[] packet);
    }
}
