/*
 * Turns a discovery reply packet into a DiscoveredMachine by reading fields in sequence through
 * one static cursor, mIndex. The steps must run in this order, since each starts where the
 * previous one stopped: identifier check, six MAC bytes, one type byte, then the remaining bytes
 * as firmware text.
 */
using System;
using System.Text;
using Tone.Machine.New;

namespace Tone.Machine
{
    public class ResponsePacketPacketParser
    {
        private static int mIndex;

        public static DiscoveredMachine CreateDiscoveredMachine(string ip, byte[] packet)
        {
            // Reset is required because the static cursor keeps its position from the previous
            // packet.
            mIndex = 0;

            ValidateResponseIdentifaction(packet);
            string macAddress = ParseMacAddress(packet);
            MachineTypes machineType = ParseMachineType(packet);
            string firmwareVersion = ParseFirmwareVersion(packet);

            return new DiscoveredMachine(machineType, macAddress, ip, firmwareVersion);
        }

        private static void ValidateResponseIdentifaction(byte[] packet)
        {
            for (int i = 0; i < ToneMachineDiscoverMessages.BroadcastMessage.Length; i++)
            {
                // Any mismatch throws, and a packet shorter than the identifier throws
                // IndexOutOfRangeException.
                if (packet[mIndex++] != ToneMachineDiscoverMessages.BroadcastMessage[i])
                {
                    throw new Exception("Invalid response identifier");
                }
            }
        }

        private static string ParseMacAddress(byte[] packet)
        {
            string macAddress = string.Empty;

            // Five bytes take a trailing colon and the sixth does not, so 0A 0B 0C 0D 0E 0F
            // becomes "0A:0B:0C:0D:0E:0F".
            for (int i = 0; i < 5; i++)
            {
                macAddress += packet[mIndex++].ToString("X2") + ":";
            }

            macAddress += packet[mIndex++].ToString("X2");

            return macAddress;
        }

        private static MachineTypes ParseMachineType(byte[] packet)
        {
            return (MachineTypes)packet[mIndex++];
        }

        private static string ParseFirmwareVersion(byte[] packet)
        {
            // Decodes everything after the type byte, giving an empty string if no bytes remain.
            return Encoding.Default.GetString(packet, mIndex, packet.Length - mIndex);
        }
    }
}
