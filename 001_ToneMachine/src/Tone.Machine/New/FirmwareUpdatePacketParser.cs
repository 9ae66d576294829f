/*
 * Treats a firmware-update reply as ready when its bytes, read as ASCII, equal exactly one of two
 * fixed words; any other content, and null, counts as not ready.
 */
using System.Text;

namespace Tone.Machine.New
{
    public class FirmwareUpdatePacketParser
    {
        private readonly string messageReady = "ready";

        private readonly string messageSucceeded = "succeeded";

        public bool GetReadyStatus(byte[] packet)
        {
            bool ready = false;

            if (packet != null)
            {
                // The whole packet is decoded, so any extra byte such as a terminator or line
                // break makes both comparisons fail.
                string message = Encoding.ASCII.GetString(packet, 0, packet.Length);

                if (message == messageReady || message == messageSucceeded)
                {
                    ready = true;
                }
            }
            return ready;
        }
    }
}
