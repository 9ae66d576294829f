/*
 * Lists the host's IPv4 unicast addresses that a socket can actually bind to, and builds a
 * readable log of all non-loopback interfaces. NetworkInterfaceManager uses the first method as
 * its source of local and broadcast addresses.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;


namespace Tone.Machine.New
{
    public class NetworkInterfaceInformation
    {
        /// <summary>
        /// An address is kept only if its interface type passes NetworkInterfaceTypeValidator, it
        /// is IPv4, and a UDP socket binds to it on a system-chosen port (port 0). The result keeps
        /// the order of the interfaces and their address lists.
        /// </summary>
        public static List<UnicastIPAddressInformation> GetIpInfoOfAvailableNetworkInterfaces()
        {
            List<UnicastIPAddressInformation> addresses = new List<UnicastIPAddressInformation>();
            foreach (NetworkInterface nw in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (!NetworkInterfaceTypeValidator.IsValid(nw.NetworkInterfaceType))
                {
                    continue;
                }

                foreach (var ip in nw.GetIPProperties().UnicastAddresses)
                {
                    if (ip.Address.AddressFamily != AddressFamily.InterNetwork)
                    {
                        continue;
                    }

                    // The socket serves only as a bind probe and is closed straight after.
                    UdpClient thisUdpClient = new UdpClient();
                    try
                    {
                        thisUdpClient.Client.Bind(new IPEndPoint(ip.Address, 0));
                    }
                    catch
                    {
                        // The finally block still runs after this continue, so the probe socket is
                        // closed on both paths.
                        continue;
                    }
                    finally
                    {
                        thisUdpClient.Close();
                    }

                    addresses.Add(ip);
                }
            }
            return addresses;
        }

        /// <summary>
        /// Lists every non-loopback interface with all its unicast addresses, IPv6 included, each
        /// address on indented lines below its interface.
        /// </summary>
        public static string GetNetworkInterfaceInfoLog()
        {
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            string log = "";
            foreach (NetworkInterface nic in nics)
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }

                log += $"Name: {nic.Name}    Type: {nic.NetworkInterfaceType}";
                foreach (var ip in nic.GetIPProperties().UnicastAddresses)
                {
                    log += Environment.NewLine;
                    log += $"\tAddress Family: {ip.Address.AddressFamily}";
                    log += Environment.NewLine;
                    log += $"\tIP Address: {ip.Address}";
                }
                log += Environment.NewLine;
            }

            return log;
        }
    }
}
