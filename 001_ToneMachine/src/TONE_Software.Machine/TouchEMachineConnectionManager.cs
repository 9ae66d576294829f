/*
 * Keeps one connection per TouchE machine, keyed by MAC address and fed by the watcher's TouchE
 * discovery events. It uses the same create, refresh and ten-second timeout rules as the Touch04
 * manager. A TouchE connection reads the serial number and recipes in its constructor, so each
 * creation and each refresh re-reads them from the machine while this manager's lock is held. Only
 * recipe sends and live-value reads are offered here.
 */
using Tone.Machine.New;
using Tone.Machine.New.Parameters;
using Tone.Recipe.Models.TouchE;

namespace Tone.Machine.New
{
    /// <summary>
    /// Manages all TouchE machine connections.
    /// </summary>
    public class TouchEMachineConnectionManager
    {
        #region FIELDS

        /// <summary>
        /// Seconds without a discovery before cleanup removes an entry.
        /// </summary>
        private const int deviceLostTimeout = 10;

        /// <summary>
        /// Seconds past LifespanTime after which a discovery rebuilds the connection, re-reading
        /// all recipes.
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
        private readonly Dictionary<string, TouchEMachineConnection> mMachineConnections = [];

        #endregion FIELDS

        #region PROPERTIES

        /// <summary>
        /// Gets a list of all currently connected machines.
        /// </summary>
        public IReadOnlyCollection<TouchEMachineConnection> MachineConnections
        {
            get
            {
                // A copy taken under the lock. Connections added or removed later do not appear in
                // it.
                lock (mLock) return mMachineConnections.Values.ToList().AsReadOnly();
            }
        }

        #endregion PROPERTIES

        #region EVENTS

        public event Action<TouchEMachineConnection> NewConnectionEstablished = delegate { };

        public event Action<TouchEMachineConnection> ConnectionRefreshed = delegate { };

        /// <summary>
        /// Carries the MachineIdentifier of the removed connection.
        /// </summary>
        public event Action<string> ConnectionLost = delegate { };

        #endregion EVENTS

        #region CONSTRUCTORS

        public TouchEMachineConnectionManager(ToneMachineWatcher toneMachineWatcher)
        {
            mToneMachineWatcher = toneMachineWatcher;
            mToneMachineWatcher.TouchEMachineDiscovered += TouchEDiscovered;
            // Cleanup starts at construction and repeats for the life of the process.
            Task.Run(CleanupTimeouts);
        }

        #endregion CONSTRUCTORS

        #region METHODS

        public async Task SendAsync(string machineIdentifier, TouchERecipe recipe)
        {
            TouchEMachineConnection connection;
            // The lookup is by MAC address under the lock. The send itself runs outside the lock.
            lock (mLock) mMachineConnections.TryGetValue(machineIdentifier, out connection);
            // An unknown identifier completes the task without sending.
            if (connection != null)
            {
                await connection.SendRecipeAsync(recipe);
            }
        }

        public LiveValueParameter ReadLiveValue(string machineIdentifier)
        {
            TouchEMachineConnection connection;
            lock (mLock) mMachineConnections.TryGetValue(machineIdentifier, out connection);
            if (connection != null)
            {
                return connection.ReadLiveValues();
            }
            else
            {
                // Throwing here, unlike the silent send, lets callers detect a missing machine.
                throw new Exception("Machine is not available");
            }
        }


        #endregion METHODS

        #region EVENT_HANDLERS

        private void TouchEDiscovered(DiscoveredMachine discoveredMachine)
        {
            lock (mLock)
            {
                var machineId = discoveredMachine.MacAddress;

                if (!mMachineConnections.ContainsKey(machineId))
                {
                    // The connection constructor opens the machine, reads parameters and recipes,
                    // and closes it, all inside this lock, so cleanup and lookups wait for it.
                    CreateNewConnection(discoveredMachine);
                }
                else if (IsRefresehTimeReached(mMachineConnections[machineId].LifespanTime))
                {
                    RefreshConnection(discoveredMachine);
                }

                // A failed creation leaves no entry, so the next discovery retries. A failed
                // refresh keeps and stamps the old connection, whose LifespanTime stays old and
                // triggers another try.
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
                var connection = new TouchEMachineConnection(discoveredMachine.MacAddress, discoveredMachine.IpAddress);
                // Stored only after the constructor has read everything, so no partial connection
                // is ever visible.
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
                var connection = new TouchEMachineConnection(discoveredMachine.MacAddress, discoveredMachine.IpAddress);
                // Replacing the value drops the old connection object along with its recipe array.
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
            while (true)
            {
                lock (mLock)
                {
                    var threshold = (DateTime.UtcNow - TimeSpan.FromSeconds(deviceLostTimeout));
                    // The ToList snapshot allows removal inside ForEach. Each removal raises
                    // ConnectionLost while the lock is held.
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
            // Example: a connection with LifespanTime 08:30:00 is rebuilt by any discovery after
            // 08:30:10, because only then does the current time minus ten seconds pass it.
            return (DateTimeOffset)(DateTime.UtcNow - TimeSpan.FromSeconds(deviceRefreshTimeout)) > lifeSpanTime;
        }

        #endregion METHODS
    }
}
