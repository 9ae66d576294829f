/*
 * Contract for building byte packets that write a recipe or request one by its identifier.
 */
using Tone.Recipe.Models;

namespace Tone.Machine.New
{
    public interface IRecipePacketCreator
    {
        byte[] CreateWriteRequestPacket(ToneRecipe recipe);
        byte[] CreateReadRequestPacket(int identifier);
    }
}
