/*
 * Keeps one live connection per Touch04 machine, keyed by MAC address and built from the watcher's
 * discovery events. A new MAC gets a connection. A known MAC whose connection's LifespanTime is
 * more than ten seconds old gets a fresh connection in its place. Every discovery that leaves an
 * entry stamps its discovery time. A background loop started by the constructor drops entries not
 * rediscovered within ten seconds and reports them lost. The public send, firmware and live-value
 * methods look up a connection under the shared lock and then use it outside the lock.
 */
using Tone.Machine.New;
using Tone.Machine.New.Parameters;
using Tone.Machine.New.Parameters.Touch04;

using Tone.Recipe.Models.Touch04;


namespace Tone.Machine.New
{
    /// <summary>
    /// Manages all Touch04 machine connections.
    /// </summary>
    public class Touch04MachineConnectionManager
    {
        #region FIELDS

        /// <summary>
        /// Seconds without a discovery before an entry is removed. At one broadcast per second,
        /// that is about ten missed replies.
        /// </summary>
        private const int deviceLostTimeout = 10;

        /// <summary>
        /// Seconds after a connection's LifespanTime at which the next discovery replaces the
        /// connection.
        /// </summary>
        private const int deviceRefreshTimeout = 10;

        /// <summary>
        /// This object is used to provide thread-safe (i.e. mutually exclusive) access to methods
        /// that are called both externally (e.g. by API consumers) and internally by the
        /// ToneMachineConnection class.
        /// </summary>
        private readonly object mLock = new();

        private ToneMachineWatcher mToneMachineWatcher;

        /// <summary>
        /// Keys machine connections by machine ID.
        /// </summary>
        private readonly Dictionary<string, Touch04MachineConnection> mMachineConnections = [];

        #endregion FIELDS

        #region PROPERTIES

        /// <summary>
        /// Gets a list of all currently connected machines.
        /// </summary>
        public IReadOnlyCollection<Touch04MachineConnection> MachineConnections
        {
            get
            {
                // Returns a copy taken under the lock, so callers can enumerate it while discovery
                // and cleanup change the dictionary.
                lock (mLock) return mMachineConnections.Values.ToList().AsReadOnly();
            }
        }

        #endregion PROPERTIES

        #region EVENTS

        /// <summary>
        /// Raised while the lock is held, so handlers run inside discovery handling and block
        /// cleanup and lookups until they return.
        /// </summary>
        public event Action<Touch04MachineConnection> NewConnectionEstablished = delegate { };

        public event Action<Touch04MachineConnection> ConnectionRefreshed = delegate { };

        /// <summary>
        /// Carries the removed connection's MachineIdentifier rather than the dictionary key.
        /// </summary>
        public event Action<string> ConnectionLost = delegate { };

        #endregion EVENTS

        #region CONSTRUCTORS

        public Touch04MachineConnectionManager(ToneMachineWatcher toneMachineWatcher)
        {
            mToneMachineWatcher = toneMachineWatcher;
            mToneMachineWatcher.Touch04MachineDiscovered += Touch04Discovered;
            // The cleanup loop has no exit and no cancellation, so it runs for the life of the
            // process.
            Task.Run(CleanupTimeouts);
        }

        #endregion CONSTRUCTORS

        #region METHODS

        /// <summary>
        /// The identifier must be the MAC address the connection was stored under. An unknown
        /// identifier makes the call complete without sending anything.
        /// </summary>
        public async Task SendAsync(string machineIdentifier, Touch04Recipe recipe)
        {
            Touch04MachineConnection connection;
            // Only the lookup is locked. The await happens outside the lock, so slow machine I/O
            // does not hold up discovery or cleanup.
            lock (mLock) mMachineConnections.TryGetValue(machineIdentifier, out connection);
            if (connection != null)
            {
                await connection.SendRecipeAsync(recipe);
            }
        }

        public async Task SendAsync(string machineIdentifier, SerialNumberParameter serialNumber)
        {
            Touch04MachineConnection connection;
            lock (mLock) mMachineConnections.TryGetValue(machineIdentifier, out connection);
            if (connection != null)
            {
                await connection.SendParameterAsync(serialNumber);
            }
        }

        public async Task SendAsync(string machineIdentifier, NameParameter name)
        {
            Touch04MachineConnection connection;
            lock (mLock) mMachineConnections.TryGetValue(machineIdentifier, out connection);
            if (connection != null)
            {
                await connection.SendParameterAsync(name);
            }
        }

        public async Task SendAsync(string machineIdentifier, LocationParameter location)
        {
            Touch04MachineConnection connection;
            lock (mLock) mMachineConnections.TryGetValue(machineIdentifier, out connection);
            if (connection != null)
            {
                await connection.SendParameterAsync(location);
            }
        }

        public async Task SendAsync(string machineIdentifier, SetParameter set)
        {
            Touch04MachineConnection connection;
            lock (mLock) mMachineConnections.TryGetValue(machineIdentifier, out connection);
            if (connection != null)
            {
                await connection.SendParameterAsync(set);
            }
        }

        public async Task SendAsync(string machineIdentifier, FlowCalibrationParameter flowCalibration)
        {
            Touch04MachineConnection connection;
            lock (mLock) mMachineConnections.TryGetValue(machineIdentifier, out connection);
            if (connection != null)
            {
                await connection.SendParameterAsync(flowCalibration);
            }
        }

        /// <summary>
        /// Sends a 2-temperature calibration value
        /// </summary>
        /// <param name="machineIdentifier">The serial number of the target machine.</param>
        /// <param name="temperatureCalibration">The calibration values to send.</param>
        public async Task SendAsync(string machineIdentifier, Touch04TemperatureCalibrationParameter temperatureCalibration)
        {
            Touch04MachineConnection connection;
            lock (mLock) mMachineConnections.TryGetValue(machineIdentifier, out connection);
            if (connection != null)
            {
                await connection.SendParameterAsync(temperatureCalibration);
            }
        }

        public async Task SendAsync(string machineIdentifier, BasketLockingParameter basketLocking)
        {
            Touch04MachineConnection connection;
            lock (mLock) mMachineConnections.TryGetValue(machineIdentifier, out connection);
            if (connection != null)
            {
                await connection.SendParameterAsync(basketLocking);
            }
        }

        /// <summary>
        /// Runs synchronously on the caller's thread and, like the sends, does nothing for an
        /// unknown identifier.
        /// </summary>
        public void UpdateFirmware(string machineIdentifier, List<byte[]> firmwarePages)
        {
            Touch04MachineConnection connection;
            lock (mLock) mMachineConnections.TryGetValue(machineIdentifier, out connection);
            if (connection != null)
            {
                connection.UpdateFirmware(firmwarePages);
            }
        }

        public LiveValueParameter ReadLiveValue(string machineIdentifier)
        {
            Touch04MachineConnection connection;
            lock (mLock) mMachineConnections.TryGetValue(machineIdentifier, out connection);
            if (connection != null)
            {
                return connection.ReadLiveValues();
            }
            else
            {
                // Unlike the send methods, this one reports a missing machine by throwing.
                throw new Exception("Machine is not available");
            }
        }


        #endregion METHODS

        #region EVENT_HANDLERS

        private void Touch04Discovered(DiscoveredMachine discoveredMachine)
        {
            lock (mLock)
            {
                var machineId = discoveredMachine.MacAddress;

                // A first sighting builds the connection while the lock is held, so any work in
                // the connection's constructor delays cleanup and other lookups.
                if (!mMachineConnections.ContainsKey(machineId))
                {
                    CreateNewConnection(discoveredMachine);
                }
                else if (IsRefresehTimeReached(mMachineConnections[machineId].LifespanTime))
                {
                    // The replaced connection is simply dropped from the dictionary. Handlers
                    // learn of the new one through ConnectionRefreshed.
                    RefreshConnection(discoveredMachine);
                }

                // Checked again because creation may have failed and left no entry, in which case
                // the next discovery tries again. If a refresh failed, the old connection stays
                // and is stamped here, so the refresh is retried on the next discovery.
                if (mMachineConnections.ContainsKey(machineId))
                {
                    mMachineConnections[machineId].LastDiscoveryTime = DateTimeOffset.UtcNow;
                }
            }
        }

        #endregion EVENT_HANDLERS

        #region METHODS

        private void CreateNewConnection(DiscoveredMachine discoveredMachine)
        {
            try
            {
                var connection = new Touch04MachineConnection(discoveredMachine.MacAddress, discoveredMachine.IpAddress);
                // The dictionary is written only after the constructor succeeds, so a failing
                // machine never appears as a half-built entry.
                mMachineConnections[discoveredMachine.MacAddress] = connection;
                NewConnectionEstablished(mMachineConnections[discoveredMachine.MacAddress]);
            }
            catch (Exception)
            {
            }
        }

        private void RefreshConnection(DiscoveredMachine discoveredMachine)
        {
            try
            {
                var connection = new Touch04MachineConnection(discoveredMachine.MacAddress, discoveredMachine.IpAddress);
                mMachineConnections[discoveredMachine.MacAddress] = connection;
                ConnectionRefreshed(mMachineConnections[discoveredMachine.MacAddress]);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Continuously checks for lost connections and removes timed-out
        /// connections from the internal list.
        /// </summary>
        private void CleanupTimeouts()
        {
            // Each pass locks, removes stale entries and raises ConnectionLost for each one, then
            // sleeps one second outside the lock.
            while (true)
            {
                lock (mLock)
                {
                    var threshold = (DateTime.UtcNow - TimeSpan.FromSeconds(deviceLostTimeout));
                    // ToList snapshots the matches first, because removing from the dictionary
                    // while enumerating it would throw.
                    mMachineConnections.Where(f => f.Value.LastDiscoveryTime < threshold).ToList().ForEach(machine =>
                            {
                                mMachineConnections.Remove(machine.Key);
                                ConnectionLost(machine.Value.MachineIdentifier);
                            });
                }

                Thread.Sleep(1000);
            }
        }

        private bool IsRefresehTimeReached(DateTimeOffset lifeSpanTime)
        {
            // The cast gives the UTC time a zero offset before comparing. Example: with
            // LifespanTime 12:00:00 and the clock at 12:00:11, the threshold is 12:00:01, which is
            // later, so this returns true. At 12:00:09 the threshold is 11:59:59, which is
            // earlier, so it returns false.
            return (DateTimeOffset)(DateTime.UtcNow - TimeSpan.FromSeconds(deviceRefreshTimeout)) > lifeSpanTime;
        }

        #endregion METHODS
    }
}
