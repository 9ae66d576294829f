/*
 * Reads a parameter reply by skipping three header bytes, taking the identifier byte and a
 * one-byte value length, then copying that many value bytes into a new Parameter. The reply [h, h,
 * h, 7, 2, a, b] gives identifier 7, size 2 and value [a, b]. A packet shorter than its stated
 * length throws IndexOutOfRangeException.
 */
using Tone.Machine.New.Parameters;

namespace Tone.Machine.New
{
    public class ParameterPacketParser
    {
        private readonly int startIndex = 3;

        public Parameter CreateParameter(byte[] packet)
        {
            int index = startIndex;

            ParameterIdentifiers identifier = (ParameterIdentifiers)packet[index++];

            int valueSize = (int)packet[index++];

            byte[] value = new byte[valueSize];
            for (int i = 0; i < valueSize; i++)
            {
                value[i] = packet[index++];
            }

            return new Parameter(identifier, valueSize, value);
        }
    }
}
