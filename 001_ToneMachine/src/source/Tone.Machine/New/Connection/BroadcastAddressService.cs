using System.Net;

namespace Tone.Machine.New
{
    /// <summary>
    /// Class for calculating the broadcast IP.
    /// </summary>
    internal class BroadcastAddressService
    {
        /// <summary>
        /// Calculates the broadcast IP based on IP and subnet mask.
        /// </summary>
        /// <param name="ip">
        /// The IP.
        /// </param>
        /// <param name="subnetMask">
        /// The subnet mask.
        /// </param>
        /// <returns>
        /// The broadcast IP.
        /// </returns>
        public static IPAddress GetBroadcastAddress(IPAddress ip, IPAddress subnetMask)
        {
            // Both arrays must be the same length: an IPv4 address with an IPv4 mask, or IPv6 with
            // IPv6. A shorter mask throws IndexOutOfRangeException in the loop.
            byte[] ipBytes = ip.GetAddressBytes();
            byte[] subnetBytes = subnetMask.GetAddressBytes();

            byte[] broadcastBytes = new byte[ipBytes.Length];

            for (int i = 0; i < broadcastBytes.Length; i++)
            {
                broadcastBytes[i] = (byte)(ipBytes[i] | (~subnetBytes[i]));
            }

            return new IPAddress(broadcastBytes);
        }
    }
}
