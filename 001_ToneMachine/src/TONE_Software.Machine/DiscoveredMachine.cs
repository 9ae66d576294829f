/*
 * Read-only record of one machine found on the network, holding its type, MAC address, IP address
 * and firmware version; connection managers key their connections by its MacAddress.
 */
namespace Tone.Machine.New
{
    public class DiscoveredMachine
    {
        public MachineTypes MachineType { get; private set; }

        public string MacAddress { get; private set; }
        public string IpAddress { get; private set; }

        public string FirmwareVersion { get; private set; }

        public DiscoveredMachine(MachineTypes machineType, string macAddress, string ipAddress, string firmwareVersion)
        {
            MachineType = machineType;
            MacAddress = macAddress;
            IpAddress = ipAddress;
            FirmwareVersion = firmwareVersion;
        }
    }
}
