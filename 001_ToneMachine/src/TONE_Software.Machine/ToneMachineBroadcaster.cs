/*
 * Repeatedly sends a fixed discovery datagram over several UDP sockets on a background task until
 * stopped. Start takes the sockets and one broadcast address per socket, matched by index, and
 * launches the loop. Stop cancels it. Every tenth cycle the loop also asks the network interface
 * manager to look for interface changes.
 */
using System.Net;
using System.Net.Sockets;


namespace Tone.Machine.New
{
    public class ToneMachineBroadcaster
    {
        #region FIELDS

        private readonly int udpPort = 60000;

        /// <summary>
        /// Number of send cycles between interface checks. With the default 1000 ms interval, that
        /// is one check about every 10 seconds.
        /// </summary>
        private readonly int checkNetworkInterfaceCountThreshold = 10;

        private Action mBroadcasterAction;

        private CancellationTokenSource mBroadcasterTokenSource;

        private CancellationToken mBroadcasterToken;

        private NetworkInterfaceManager mNetworkInterfaceManager;

        private UdpClient[] mUdpClients;

        private IPAddress[] mBroadcastAddresses;
        private int mBroadcastIntervalInMs = 1000;
        /// <summary>
        /// Counts cycles toward the threshold. Start does not reset it, so the count carries across
        /// restarts.
        /// </summary>
        private int mCheckNetworkInterfacesCount = 0;

        #endregion FIELDS

        #region EVENTS

        public event Action<string> ToneDeviceDiscovered = delegate { };

        #endregion EVENTS

        #region CONSTRUCTOR

        /// <summary>
        /// Creates an instance of <see cref="ToneMachineBroadcaster"/>.
        /// </summary>
        /// <param name="networkInterfaceManager">The manager that is asked to check for network interface changes.</param>
        public ToneMachineBroadcaster(NetworkInterfaceManager networkInterfaceManager)
        {
            mNetworkInterfaceManager = networkInterfaceManager;

            mBroadcasterAction = new Action(SendBroadcastMessage);
        }

        #endregion CONSTRUCTOR

        #region METHODS

        /// <summary>
        /// Precondition: broadcastAddresses must hold at least as many entries as udpClients,
        /// because the loop sends through client i to address i.
        /// </summary>
        public void Start(UdpClient[] udpClients, IPAddress[] broadcastAddresses, int broadcastIntervalInMs = 1000)
        {
            mUdpClients = udpClients;

            foreach (var client in mUdpClients)
            {
                client.EnableBroadcast = true;
            }

            mBroadcastAddresses = broadcastAddresses;

            mBroadcasterTokenSource = new CancellationTokenSource();
            mBroadcasterToken = mBroadcasterTokenSource.Token;
            mBroadcastIntervalInMs = broadcastIntervalInMs;

            // The loop runs on a pool thread, so Start returns at once. Stop must follow a Start,
            // because the token source is created here.
            Task.Run(mBroadcasterAction);
        }

        public void Stop()
        {
            mBroadcasterTokenSource.Cancel();
        }

        /// <summary>
        /// Sends a broadcast message to all devices in the network interface's network subnet
        /// based on the current subnet mask.
        /// </summary>
        private void SendBroadcastMessage()
        {
            try
            {
                while (!mBroadcasterToken.IsCancellationRequested)
                {
                    mCheckNetworkInterfacesCount++;

                    if (mCheckNetworkInterfacesCount == checkNetworkInterfaceCountThreshold)
                    {
                        mCheckNetworkInterfacesCount = 0;
                        // Not awaited, so the check runs alongside the loop and the next sends go
                        // out without waiting for it.
                        mNetworkInterfaceManager.CheckForNetworkInterfacesChangesAsync();
                    }

                    for (int i = 0; i < mUdpClients.Length; i++)
                    {
                        mUdpClients[i].SendAsync(ToneMachineDiscoverMessages.BroadcastMessage, ToneMachineDiscoverMessages.BroadcastMessage.Length, mBroadcastAddresses[i].ToString(), udpPort);
                    }

                    // After Stop, the loop exits at its next check of the token, up to one
                    // interval later.
                    Thread.Sleep(mBroadcastIntervalInMs);
                }
            }
            catch (ObjectDisposedException)
            {
                //normal exit on shutdown
            }
        }

        

        #endregion METHODS
    }
}
