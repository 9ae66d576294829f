using System.Net.NetworkInformation;

namespace Tone.Machine.New
{
    /// <summary>
    /// Class for checking if NetworkInterfaceType is valid.
    /// </summary>
    internal class NetworkInterfaceTypeValidator
    {
        /// <summary>
        /// Checks the NetworkInterfaceType and verifies that we 
        /// should be able to connect to Android devices.
        /// </summary>
        /// <param name="niType">
        /// The interface type to check.
        /// </param>
        /// <returns>
        /// A boolean indicating if the interface is set correctly.
        /// </returns>
        public static bool IsValid(NetworkInterfaceType niType)
        {
            // Only Wi-Fi, Ethernet and Unknown pass. Interfaces the platform cannot classify are
            // accepted. Loopback, tunnel and every other type return false.
            if (niType == NetworkInterfaceType.Wireless80211 ||
                niType == NetworkInterfaceType.Ethernet ||
                niType == NetworkInterfaceType.Unknown
                )
            {
                return true;
            }

            return false;
        }
    }
}
