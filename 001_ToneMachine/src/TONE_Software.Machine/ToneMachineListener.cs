/*
 * Listens on a set of UDP sockets and sorts each reply by its content. Each socket keeps one
 * pending asynchronous receive, which the callback re-arms after handling a packet. A reply with
 * the same length as the legacy identifier is compared against it and reported by sender IP.
 * Replies of any other length go to the packet parser, and Touch04 and TouchE results are raised
 * with the parsed machine.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

using Tone.Machine.New;

namespace Tone.Machine.New
{
    /// <summary>
    /// Receives the machines' response packets and raises an event
    /// for each discovered machine.
    /// </summary>
    public class ToneMachineListener
    {
        UdpClient[] mUdpClients;

        public event Action<string> Touch03MachineDiscovered = delegate { };
        public event Action<DiscoveredMachine> Touch04MachineDiscovered = delegate { };
        public event Action<DiscoveredMachine> TouchEMachineDiscovered = delegate { };

        /// <summary>
        /// Raised for any receive or dispatch failure other than disposal. After it, the failed
        /// socket no longer receives.
        /// </summary>
        public event Action ExceptionOccured = delegate { };

        public void Start(UdpClient[] udpClients)
        {
            mUdpClients = udpClients;

            for (int i = 0; i < mUdpClients.Length; i++)
            {
                // The socket is passed as the async state, so the shared callback knows which
                // socket completed.
                mUdpClients[i].BeginReceive(ReceiveCallback, mUdpClients[i]);
            }
        }

        void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                var client = (UdpClient)ar.AsyncState;
                IPEndPoint ipEndPoint = null;

                Byte[] responsePacket = client.EndReceive(ar, ref ipEndPoint);

                ResponsePacketReceived(ipEndPoint.Address.ToString(), responsePacket);

                // Re-arming comes after dispatch, so each socket handles its packets one at a
                // time.
                client.BeginReceive(ReceiveCallback, client);
            }
            catch (ObjectDisposedException)
            {
                //normal exit on shutdown
            }
            catch (Exception)
            {
                ExceptionOccured();
            }
        }

        void ResponsePacketReceived(string ip, Byte[] packet)
        {
            // Only the length decides the route. A reply of the identifier's length that does not
            // match it is dropped rather than parsed.
            if (packet.Length == ToneMachineDiscoverMessages.Touch03IdentifierMessage.Length)
            {
                LegacyResponsePacketReceived(ip, packet);
            }
            else
            {
                NewResponsePacketReceived(ip, packet);
            }
        }

        void LegacyResponsePacketReceived(string ip, Byte[] packet)
        {
            var responseMessage = Encoding.Default.GetString(packet);

            if (responseMessage == ToneMachineDiscoverMessages.Touch03IdentifierMessage)
            {
                Touch03MachineDiscovered(ip);
            }
        }

        void NewResponsePacketReceived(string ip, Byte[] packet)
        {
            try
            {
                // Parse failures are swallowed, and machine types other than Touch04 and TouchE
                // raise nothing, so such replies vanish without notice.
                var machine = ResponsePacketPacketParser.CreateDiscoveredMachine(ip, packet);

                if (machine.MachineType == MachineTypes.Touch04)
                {
                    Touch04MachineDiscovered(machine);
                }
                else if (machine.MachineType == MachineTypes.TouchE)
                {
                    TouchEMachineDiscovered(machine);
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
