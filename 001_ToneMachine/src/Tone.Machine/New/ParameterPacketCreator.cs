/*
 * Builds parameter write and read request packets for CommunicationInterface. Both start with
 * command byte 2, then a byte that is 1 for a write and 0 for a read, then 1, then the identifier
 * byte. A write then adds a one-byte value size and the value bytes.
 */
using Tone.Machine.New.Parameters;

namespace Tone.Machine.New
{
    class ParameterPacketCreator
    {
        /// <summary>
        /// Command byte, read/write flag and the constant 1 that come before the identifier.
        /// </summary>
        private readonly int headerPacketSize = 3;

        /// <summary>
        /// Identifier byte and value-size byte.
        /// </summary>
        private readonly int parameterHeaderSize = 2;

        public byte[] CreateWriteRequestPacket(Parameter parameter)
        {
            int index = 0;
            // A parameter with a 4-byte value gives 3 + 2 + 4 = 9 bytes. Value must hold at least
            // Size bytes, and Size must fit the single size byte.
            byte[] transmitPacket = new byte[CalculatePacketSize(parameter)];
            transmitPacket[index++] = 2;
            transmitPacket[index++] = 1;
            transmitPacket[index++] = 1;
            transmitPacket[index++] = (byte)parameter.Identifier;
            transmitPacket[index++] = (byte)parameter.Size;

            for (int i = 0; i < parameter.Size; i++)
            {
                transmitPacket[index++] = parameter.Value[i];
            }

            return transmitPacket;
        }
        private readonly int readRequestPacketSize = 4;

        public byte[] CreateReadRequestPacket(ParameterIdentifiers identifier)
        {
            int index = 0;
            byte[] packet = new byte[readRequestPacketSize];
            packet[index++] = 2;
            packet[index++] = 0;
            packet[index++] = 1;
            packet[index++] = (byte)identifier;

            return packet;
        }

        private int CalculatePacketSize(Parameter parameter)
        {
            return headerPacketSize + parameterHeaderSize + parameter.Size;
        }
    }
}
