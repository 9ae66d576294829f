/*
 * Base for recipe packet creators. The three-byte read request (command 1, read flag 0, recipe
 * number) is shared by all recipe formats, and each subclass supplies its own write packet layout.
 */
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;
using Tone.Recipe.Services.Touch03;

namespace Tone.Machine.New
{
    public abstract class ToneRecipePacketCreator : IRecipePacketCreator
    {
        private readonly int readRequestPacketSize = 3;

        public abstract byte[] CreateWriteRequestPacket(ToneRecipe recipe);
        public byte[] CreateReadRequestPacket(int number)
        {
            int index = 0;
            byte[] packet = new byte[readRequestPacketSize];
            packet[index++] = 1;
            packet[index++] = 0;
            // Only the low eight bits of the number are sent, so 256 goes out as 0.
            packet[index++] = (byte)number;

            return packet;
        }
    }
}
