/*
 * Ties discovery together: it owns the network interface manager, the broadcaster and the
 * listener, and forwards the listener's three discovery events to its own subscribers. Start
 * builds one UDP socket per interface address and hands the same sockets to both the broadcaster
 * and the listener, so replies to a broadcast arrive on the socket that sent it. Stop cancels the
 * broadcaster and closes the sockets, which ends pending receives. Interface changes and listener
 * failures trigger a full stop and restart.
 */
using System.Net;
using System.Net.Sockets;

namespace Tone.Machine.New
{
    public class ToneMachineWatcher
    {
        #region FIELDS

        NetworkInterfaceManager mNetworkInterfaceManager;

        UdpClient[] mUdpClients;

        IPAddress[] mBroadcastAddresses;

        ToneMachineBroadcaster mBroadcaster;

        ToneMachineListener mListener;

        /// <summary>
        /// Serialises Start and Stop. Restart takes the lock twice rather than once, so another
        /// Start or Stop can run during its one-second pause.
        /// </summary>
        object mLock = new();

        #endregion FIELDS

        #region EVENTS

        public event Action<string> Touch03MachineDiscovered = delegate { };
        public event Action<DiscoveredMachine> Touch04MachineDiscovered = delegate { };
        public event Action<DiscoveredMachine> TouchEMachineDiscovered = delegate { };

        #endregion EVENTS

        #region CONSTRUCTORS

        public ToneMachineWatcher()
        {
            mNetworkInterfaceManager = new NetworkInterfaceManager();
            mNetworkInterfaceManager.NetworkInterfacesChanged += Restart;

            mBroadcaster = new ToneMachineBroadcaster(mNetworkInterfaceManager);

            mListener = new ToneMachineListener();
            mListener.Touch03MachineDiscovered += Touch03Discovered;
            mListener.Touch04MachineDiscovered += Touch04Discovered;
            mListener.TouchEMachineDiscovered += TouchEDiscovered;
            mListener.ExceptionOccured += Restart;
        }

        #endregion CONSTRUCTORS

        #region METHODS

        /// <summary>
        /// Starts broadcasting and waits for a machine's response packet.
        /// </summary>
        public void Start(int broadcastIntervalInMs = 1000)
        {
            lock (mLock)
            {
                // Each Start replaces the socket array, so Stop must already have closed the
                // sockets from the previous run.
                SetupUdpClients();
                SetupBroadcastAddresses();

                mBroadcaster.Start(mUdpClients, mBroadcastAddresses, broadcastIntervalInMs);
                mListener.Start(mUdpClients);
            }
        }

        public void Stop()
        {
            lock (mLock)
            {
                mBroadcaster.Stop();

                for (int i = 0; i < mUdpClients.Length; i++)
                {
                    mUdpClients[i].Close();
                }
            }
        }

        void Restart()
        {
            Stop();
            Thread.Sleep(1000);
            // Always restarts with a 1000 ms interval, whatever interval the caller passed to
            // Start.
            Start(1000);
        }

        void SetupUdpClients()
        {
            var networkInterfaceAddresses = mNetworkInterfaceManager.NetworkInterfaceAddresses;
            mUdpClients = new UdpClient[networkInterfaceAddresses.Length];

            for (int i = 0; i < mUdpClients.Length; i++)
            {
                // Port 0 lets the system pick a free port for each interface address.
                mUdpClients[i] = new UdpClient(new IPEndPoint(networkInterfaceAddresses[i], 0));
            }
        }

        void SetupBroadcastAddresses()
        {
            mBroadcastAddresses = mNetworkInterfaceManager.NetworkInterfaceBroadcastAddresses;
        }

        #endregion METHODS

        #region EVENT_HANDLERS

        void Touch03Discovered(string ipAddress)
        {
            Touch03MachineDiscovered(ipAddress);
        }

        void Touch04Discovered(DiscoveredMachine machine)
        {
            Touch04MachineDiscovered(machine);
        }

        void TouchEDiscovered(DiscoveredMachine machine)
        {
            TouchEMachineDiscovered(machine);
        }

        #endregion EVENT_HANDLERS
    }
}
