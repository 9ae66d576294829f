/*
 * Tracks the host's usable IPv4 addresses and reports when they change. The constructor takes a
 * snapshot of the address list. Each CheckForNetworkInterfacesChangesAsync call rescans on a
 * thread-pool task, raises NetworkInterfacesChanged when the new list differs from the snapshot,
 * and then replaces the snapshot. The two public properties rescan on every read rather than
 * return the snapshot; the broadcast one derives each address's broadcast address from its IPv4
 * mask.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Tone.Machine.New
{
    public class NetworkInterfaceManager
    {
        /// <summary>
        /// Starts with an empty handler so the event can be raised without a null check.
        /// </summary>
        public event Action NetworkInterfacesChanged = delegate { };

        /// <summary>
        /// Snapshot that the next change check compares against; written only by the constructor
        /// and the background task.
        /// </summary>
        private IPAddress[] mNetworkInterfaceAddresses;
        public IPAddress[] NetworkInterfaceAddresses 
        { 
            get
            {
                return GetNetworkInterfaceAddresses();
            }
        }

        public IPAddress[] NetworkInterfaceBroadcastAddresses
        {
            get
            {
                return GetNetworkInterfaceBroadcastAddresses();
            }
        }

        public NetworkInterfaceManager()
        {
            mNetworkInterfaceAddresses = GetNetworkInterfaceAddresses();
        }

        /// <summary>
        /// Returns at once with no Task to await, and the event is raised on the thread-pool
        /// thread. Two overlapping calls can both compare against the same old snapshot.
        /// </summary>
        public void CheckForNetworkInterfacesChangesAsync()
        {
            Task.Run(() =>
            {
                IPAddress[] newNetworkInterfaceAddresses = GetNetworkInterfaceAddresses();
                if (!AreAddressesEqual(mNetworkInterfaceAddresses, newNetworkInterfaceAddresses))
                {
                    NetworkInterfacesChanged();
                }

                mNetworkInterfaceAddresses = newNetworkInterfaceAddresses;
            });
        }

        private IPAddress[] GetNetworkInterfaceAddresses()
        {
            List<UnicastIPAddressInformation> unicastAddresses = NetworkInterfaceInformation.GetIpInfoOfAvailableNetworkInterfaces();
            IPAddress[] addresses = new IPAddress[unicastAddresses.Count];
            for (int i = 0; i < addresses.Length; i++)
            {
                addresses[i] = unicastAddresses[i].Address;
            }
            return addresses;
        }

        private IPAddress[] GetNetworkInterfaceBroadcastAddresses()
        {
            List<UnicastIPAddressInformation> unicastAddresses = NetworkInterfaceInformation.GetIpInfoOfAvailableNetworkInterfaces();
            IPAddress[] addresses = new IPAddress[unicastAddresses.Count];
            for (int i = 0; i < unicastAddresses.Count; i++)
            {
                addresses[i] = GetBroadcastAddress(unicastAddresses[i].Address, unicastAddresses[i].IPv4Mask);
            }

            return addresses;
        }

        /// <summary>
        /// Compares position by position using string forms, so the same addresses in a different
        /// order count as a change; [A, B] against [B, A] returns false.
        /// </summary>
        private bool AreAddressesEqual(IPAddress[] addresses1, IPAddress[] addresses2)
        {
            bool areEqual = true;
            if (addresses1.Length != addresses2.Length)
            {
                areEqual = false;
            }
            else
            {
                for (int i = 0; i < addresses1.Length; i++)
                {
                    if (addresses1[i].ToString() != addresses2[i].ToString())
                    {
                        areEqual = false;
                    }
                }
            }
            return areEqual;
        }

        private IPAddress GetBroadcastAddress(IPAddress ip, IPAddress subnetMask)
        {
            byte[] ipBytes = ip.GetAddressBytes();
            byte[] subnetMaskBytes = subnetMask.GetAddressBytes();
            byte[] broadcastAddress = new byte[ipBytes.Length];

            for (int i = 0; i < broadcastAddress.Length; i++)
            {
                broadcastAddress[i] = (byte)(ipBytes[i] | ~subnetMaskBytes[i]);
            }

            return new IPAddress(broadcastAddress);
        }
    }
}
