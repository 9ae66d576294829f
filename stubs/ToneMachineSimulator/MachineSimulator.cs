// Stands in for the Tone machines (a device): answers the discovery broadcast ("\xFF\xFFTone03" on UDP port 60000)
// for each simulated machine, from that machine's own loopback address.
using System.Net;
using System.Net.Sockets;
using Tone.Machine.New;

namespace Tone.Machine.Simulator
{
    public class MachineSimulator : IDisposable
    {
        public const int DiscoveryPort = 60000;

        private static readonly byte[] mBroadcastMessage = { 0xFF, 0xFF, 0x54, 0x6F, 0x6E, 0x65, 0x30, 0x33 };

        private readonly UdpClient mDiscoveryClient = new UdpClient();
        private readonly List<SimulatedMachine> mMachines = new List<SimulatedMachine>();
        private int mNextHost;
        private bool mDisposed;

        /// <summary>
        /// Listens for the discovery broadcast on 0.0.0.0:60000; machines get the addresses 127.0.0.firstHost and on.
        /// </summary>
        public MachineSimulator(int firstHost = 2)
        {
            mNextHost = firstHost;
            mDiscoveryClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            // One socket here hears the broadcast for all the simulated machines, and each machine
            // then replies; real machines each hear it themselves.
            mDiscoveryClient.Client.Bind(new IPEndPoint(IPAddress.Any, DiscoveryPort));
            Task.Run(ListenAsync);
        }

        public IReadOnlyList<SimulatedMachine> Machines
        {
            get
            {
                lock (mMachines)
                {
                    return mMachines.ToList();
                }
            }
        }

        public SimulatedMachine Start(MachineTypes machineType, bool legacyFirmware = false)
        {
            lock (mMachines)
            {
                int number = mMachines.Count(m => m.MachineType == machineType) + 1;
                // Machines get loopback addresses from 127.0.0.firstHost upward instead of network
                // addresses. The number counts per type, so the second Touch04 is named Touch04 2.
                var machine = new SimulatedMachine(machineType, IPAddress.Parse($"127.0.0.{mNextHost++}"), number, legacyFirmware);
                mMachines.Add(machine);
                return machine;
            }
        }

        /// <summary>
        /// The machine stops answering: no discovery replies, no TCP connections.
        /// </summary>
        public void Stop(SimulatedMachine machine)
        {
            lock (mMachines)
            {
                mMachines.Remove(machine);
            }
            machine.Stop();
        }

        public void Dispose()
        {
            mDisposed = true;
            mDiscoveryClient.Dispose();
            foreach (var machine in Machines)
            {
                Stop(machine);
            }
        }

        private async Task ListenAsync()
        {
            while (true)
            {
                UdpReceiveResult received;
                try
                {
                    received = await mDiscoveryClient.ReceiveAsync();
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException) when (!mDisposed)
                {
                    continue;
                }
                catch (SocketException)
                {
                    return;
                }

                if (received.Buffer.SequenceEqual(mBroadcastMessage))
                {
                    foreach (var machine in Machines)
                    {
                        machine.AnswerDiscovery(received.RemoteEndPoint);
                    }
                }
            }
        }
    }
}
