/*
 * Builds the packets of the firmware update exchange. The request packet is a fixed two bytes and
 * the activation packet a fixed five bytes. The data and check packets both put a command byte and
 * a 16-bit big-endian page length in front of the page bytes.
 */
namespace Tone.Machine.New
{
    public class FirmwareUpdatePacketCreator
    {
        public byte[] CreateFirmwareUpdateRequestPacket()
        {
            return new byte[] {0x04, 0x01};
        }

        public byte[] CreateFirmwareDataPacket(byte[] firmwarePage)
        {
            //write the header
            int index = 0;
            // Three header bytes come before the page, with the length high byte first; a 512-byte
            // page gives 0x02 0x00. Lengths above 65535 lose their upper bits in the header.
            byte[] transmitPacket = new byte[firmwarePage.Length + 3];
            transmitPacket[index++] = 0x05;
            transmitPacket[index++] = (byte)((firmwarePage.Length >> 8) & 0xff);
            transmitPacket[index++] = (byte)((firmwarePage.Length) & 0xff);

            //write the content
            for (int i = 0; i < firmwarePage.Length; i++)
            {
                transmitPacket[index++] = firmwarePage[i];
            }

            return transmitPacket;
        }

        public byte[] CreateFirmwareCheckPacket(byte[] firmwarePage)
        {
            //write the header
            int index = 0;
            // Same layout as the data packet; only the command byte differs.
            byte[] transmitPacket = new byte[firmwarePage.Length + 3];
            transmitPacket[index++] = 0x06;
            transmitPacket[index++] = (byte)((firmwarePage.Length >> 8) & 0xff);
            transmitPacket[index++] = (byte)((firmwarePage.Length) & 0xff);

            //write the content
            for (int i = 0; i < firmwarePage.Length; i++)
            {
                transmitPacket[index++] = firmwarePage[i];
            }

            return transmitPacket;
        }

        public byte[] CreateFirmwareActivationPacket()
        {
            return new byte[] { 0x07, 0xAB, 0xCD, 0x77, 0x56 };
        }
    }
}
