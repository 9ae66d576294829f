/*
 * Discovers devices on the local network by sending a fixed UDP broadcast about once a second from
 * every bindable IPv4 wireless or Ethernet address, and tracks the replies in a dictionary keyed
 * by sender IP. Start builds one UdpClient per address, runs the broadcast loop on a pool task and
 * starts a self re-arming receive on each client. Replies that match one of two device type
 * strings create or refresh a device and stamp its BroadcastTime. Devices silent for ten seconds
 * are removed with DeviceLost. When the interface addresses change, the loop ends and Start runs
 * again, and one lock guards the dictionary across the callbacks, the loop and ToneDevices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Tone.Machine.Legacy
{
    public class DeviceManager
    {
        /// <summary>
        /// Compared with the text of each received datagram after its first two bytes, to pick the
        /// device class to construct.
        /// </summary>
        private const string touch03DeviceTypeMessage = "Tone03";
        private const string touchEDeviceTypeMessage = "TouchE";

        private const int udpPort = 60000;

        private const int broadcastDelay = 1; // seconds
        /// <summary>
        /// Seconds of silence, measured from BroadcastTime, after which CleanupTimeouts removes a
        /// device.
        /// </summary>
        private const int deviceLostTimeout = 10; // seconds
        /// <summary>
        /// A known device is rebuilt when a reply arrives and its LifespanTime is older than this
        /// many seconds.
        /// </summary>
        private const int deviceRefreshTimeout = 10; // seconds

        private bool mDebugPrint;

        private readonly byte[] broadcastMessage = new byte[] { 0xFF, 0xFF, 0x54, 0x6F, 0x6E, 0x65, 0x30, 0x33 }; // 255, 255, 84, 111, 110, 101, 48, 51

        private readonly byte[] touch03IdentifierMessage = new byte[] { 0xFF, 0xFF, 0x54, 0x6F, 0x6E, 0x65, 0x30, 0x33 }; // 255, 255, 84, 111, 110, 101, 48, 51
        private readonly byte[] touchEIdentifierMessage = new byte[] { 0xFF, 0xFF, 0x54, 0x6F, 0x75, 0x63, 0x68, 0x45 }; // 255, 255, 84, 111, 117, 99, 104, 69

        /// <summary>
        /// Returns a snapshot copy made after stale entries are purged, so DeviceLost may fire on
        /// the caller's thread first.
        /// </summary>
        public IReadOnlyCollection<ToneMachine> ToneDevices
        {
            get
            {
                CleanupTimeouts();
                lock (mLock)
                {
                    return mToneDevices.Values.ToList().AsReadOnly();
                }
            }
        }

        /// <summary>
        /// The empty initial handlers let these events be invoked without a null check.
        /// </summary>
        public event Action<ToneMachine> NewDeviceFound = (ToneMachine device) => { };
        public event Action<ToneMachine> DeviceLost = (ToneMachine device) => { };
        public event Action NetworkInterfaceChanged = () => { };

        /// <summary>
        /// One entry per sender address, whichever interface the reply came in on.
        /// </summary>
        private readonly Dictionary<string, ToneMachine> mToneDevices = new Dictionary<string, ToneMachine>();

        /// <summary>
        /// Parallel arrays: index i of each refers to the same interface address.
        /// </summary>
        private IPAddress[] mNetworkInterfaceAddress;
        private IPAddress[] mNetworkInterfaceBroadcastAddress;
        private UdpClient[] mUdpClients;

        private Action mBroadcasterAction;

        private bool mRestart;

        private readonly object mLock = new object();

        private CancellationTokenSource mBroadcasterTokenSource;
        private CancellationToken mBroadcasterToken;

        public DeviceManager()
        {
            mBroadcasterAction = new Action(SendBroadcastMessage);
        }

        public void Start()
        {
            // Clearing raises no DeviceLost, so after a restart every device that answers is
            // announced again.
            mToneDevices.Clear();

            SetupUdpClients();

            mBroadcasterTokenSource = new CancellationTokenSource();
            mBroadcasterToken = mBroadcasterTokenSource.Token;
            // Runs once SendBroadcastMessage returns, whether by cancellation, interface change or
            // ObjectDisposedException. When mRestart is set, it clears the flag and calls Start to
            // rebuild the clients.
            Task.Run(mBroadcasterAction).GetAwaiter().OnCompleted(() =>
            {
                mBroadcasterTokenSource.Dispose();

                if (mRestart)
                {
                    mRestart = false;
                    Start();
                }
                else
                {
                    Console.WriteLine("Broadcaster stopped");
                }
            });

            for (int i = 0; i < mUdpClients.Length; i++)
            {
                mUdpClients[i].BeginReceive(new AsyncCallback(ReceiveCallback), mUdpClients[i]);
            }

            Console.WriteLine("Started device manager");
        }

        public void Stop()
        {
            // The loop sees cancellation only at the top of a round, possibly after its one-second
            // sleep. Closing the clients ends the receive chains through ObjectDisposedException.
            mBroadcasterTokenSource.Cancel();
            for (int i = 0; i < mUdpClients.Length; i++)
            {
                mUdpClients[i].Close();
            }
        }

        /// <summary>
        /// Creates a UDP client for each IPV4 wlan and ethernet interface found on the system
        /// </summary>
        private void SetupUdpClients()
        {
            List<UnicastIPAddressInformation> interfaceAddressInformation = GetNetworkInterfaceAddressInformation();

            mNetworkInterfaceAddress = new IPAddress[interfaceAddressInformation.Count];
            mNetworkInterfaceBroadcastAddress = new IPAddress[interfaceAddressInformation.Count];

            for (int i = 0; i < interfaceAddressInformation.Count; i++)
            {
                mNetworkInterfaceAddress[i] = interfaceAddressInformation[i].Address;
                mNetworkInterfaceBroadcastAddress[i] = GetBroadcastAddress(interfaceAddressInformation[i].Address, interfaceAddressInformation[i].IPv4Mask);
            }

            mUdpClients = new UdpClient[mNetworkInterfaceAddress.Length];

            for (int i = 0; i < mUdpClients.Length; i++)
            {
                // Binding to the interface address makes broadcasts leave from it. Port 0 lets the
                // system choose the local port, and EnableBroadcast is needed to send to a
                // broadcast address.
                mUdpClients[i] = new UdpClient(new IPEndPoint(mNetworkInterfaceAddress[i], 0));
                mUdpClients[i].EnableBroadcast = true;
            }
        }

        /// <summary>
        /// Handles receiving broadcast messages from Touch03 and TouchE devices
        /// </summary>
        /// <param name="ar"></param>
        private void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                UdpClient udpClient = (UdpClient)ar.AsyncState;
                IPEndPoint ip = null;
                byte[] receivedData = udpClient.EndReceive(ar, ref ip);

                string ipAddress = ip.Address.ToString();
                // After the two skipped bytes, the remainder must equal a type string exactly as
                // UTF-8, and any extra byte makes the datagram unknown.
                string message = Encoding.UTF8.GetString(receivedData, 2, receivedData.Length - 2);

                if (message == touch03DeviceTypeMessage || message == touchEDeviceTypeMessage)
                {
                    lock (mLock)
                    {
                        // A new device is kept and announced only when its SerialNumber differs
                        // from the rejection literal. Construction and NewDeviceFound both run
                        // inside the lock.
                        if (!mToneDevices.ContainsKey(ipAddress))
                        {
                            if (message == touch03DeviceTypeMessage)
                            {
                                var device = new Touch03.Touch03(ipAddress);
                                if (device.SerialNumber != "00000")
                                {
                                    mToneDevices[ipAddress] = device;
                                    NewDeviceFound(mToneDevices[ipAddress]);
                                }
                            }
                            else if (message == touchEDeviceTypeMessage)
                            {
                                var device = new TouchE.TouchE(ipAddress);
                                if (device.SerialNumber != "00000")
                                {
                                    mToneDevices[ipAddress] = new TouchE.TouchE(ipAddress);
                                    NewDeviceFound(mToneDevices[ipAddress]);
                                }
                            }
                        }
                        else if (DateTime.UtcNow - TimeSpan.FromSeconds(deviceRefreshTimeout) > mToneDevices[ipAddress].LifespanTime)
                        {
                            if (message == touch03DeviceTypeMessage)
                            {
                                var device = new Touch03.Touch03(ipAddress);
                                if (device.SerialNumber != "00000")
                                {
                                    mToneDevices[ipAddress] = device;
                                }
                            }
                            else if (message == touchEDeviceTypeMessage)
                            {
                                var device = new TouchE.TouchE(ipAddress);
                                if (device.SerialNumber != "00000")
                                {
                                    mToneDevices[ipAddress] = new TouchE.TouchE(ipAddress);
                                }
                            }
                        }

                        // Every matching reply refreshes BroadcastTime for CleanupTimeouts,
                        // including on a newly replaced object.
                        if (mToneDevices.ContainsKey(ipAddress))
                        {
                            mToneDevices[ipAddress].BroadcastTime = new DateTimeOffset(DateTime.UtcNow);
                        }
                    }
                }

                // Re-arming last keeps one pending receive per client. After Close,
                // ObjectDisposedException ends the chain quietly.
                udpClient.BeginReceive(new AsyncCallback(ReceiveCallback), udpClient);
            }
            catch (ObjectDisposedException)
            {
                // Do nothing here
            }
        }

        /// <summary>
        /// Handles sending broadcast messages to discover devices
        /// </summary>
        private void SendBroadcastMessage()
        {
            try
            {
                while (!mBroadcasterToken.IsCancellationRequested)
                {
                    // On a change it raises NetworkInterfaceChanged on this pool thread, sets
                    // mRestart and returns, leaving the rebuild to the continuation in Start.
                    if (HaveNetworkInterfacesChanged())
                    {
                        NetworkInterfaceChanged();
                        mRestart = true;
                        return;
                    }

                    for (int i = 0; i < mUdpClients.Length; i++)
                    {
                        mUdpClients[i].SendAsync(broadcastMessage, broadcastMessage.Length, mNetworkInterfaceBroadcastAddress[i].ToString(), udpPort);
                    }

                    // Purging each round makes DeviceLost fire close to the ten-second limit, even
                    // when nobody reads ToneDevices.
                    CleanupTimeouts();
                    Thread.Sleep(broadcastDelay * 1000);
                }
            }
            catch (ObjectDisposedException)
            {
                // Do nothing here
            }
        }

        /// <summary>
        /// Returns a list of UnicastIPAddressInformation for all wlan and ethernet interfaces
        /// </summary>
        /// <returns></returns>
        private List<UnicastIPAddressInformation> GetNetworkInterfaceAddressInformation()
        {
            List<UnicastIPAddressInformation> retVal = new List<UnicastIPAddressInformation>();

            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (var networkInterface in networkInterfaces)
            {
                if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Wireless80211 && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Ethernet)
                    continue;

                var properties = networkInterface.GetIPProperties();

                foreach (var address in properties.UnicastAddresses)
                {
                    if (address.Address.AddressFamily != AddressFamily.InterNetwork)
                    {
                        continue;
                    }

                    using UdpClient udpClient = new UdpClient();

                    try
                    {
                        udpClient.Client.Bind(new IPEndPoint(address.Address, 0));
                    }
                    catch
                    {
                        if (mDebugPrint == true) Console.WriteLine("could not bind: {0}", address.Address.ToString());
                        continue;
                    }
                    retVal.Add(address);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Compares addresses position by position as text, so the same addresses in a new order
        /// count as a change. It runs, with its test binds, every round.
        /// </summary>
        private bool HaveNetworkInterfacesChanged()
        {
            List<UnicastIPAddressInformation> interfaceAddresses = GetNetworkInterfaceAddressInformation();

            if (mNetworkInterfaceAddress.Length != interfaceAddresses.Count)
            {
                return true;
            }

            for (int i = 0; i < interfaceAddresses.Count; i++)
            {
                if (mNetworkInterfaceAddress[i].ToString() != interfaceAddresses[i].Address.ToString())
                {
                    return true;
                }
            }

            return false;
        }

        private IPAddress GetBroadcastAddress(IPAddress ip, IPAddress subnetMask)
        {
            byte[] ipAdressBytes = ip.GetAddressBytes();
            byte[] subnetMaskBytes = subnetMask.GetAddressBytes();

            byte[] broadcastAddress = new byte[ipAdressBytes.Length];

            for (int i = 0; i < broadcastAddress.Length; i++)
            {
                broadcastAddress[i] = (byte)(ipAdressBytes[i] | (~subnetMaskBytes[i]));
            }
            return new IPAddress(broadcastAddress);
        }

        /// <summary>
        /// ToList copies the matches before removal because the dictionary cannot change while it
        /// is enumerated. A BroadcastTime of 12:00:00 checked at 12:00:10.5 is before the
        /// 12:00:00.5 threshold, so that device is removed.
        /// </summary>
        private void CleanupTimeouts()
        {
            lock (mLock)
            {
                DateTime threshold = DateTime.UtcNow - TimeSpan.FromSeconds(deviceLostTimeout);

                var timeout = mToneDevices.Where(f => f.Value.BroadcastTime < threshold).ToList();
                timeout.ForEach(device =>
                {
                    mToneDevices.Remove(device.Key);
                    DeviceLost(device.Value);
                });
            }
        }
    }
}
