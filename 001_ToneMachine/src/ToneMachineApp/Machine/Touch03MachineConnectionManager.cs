/*
 * Keeps one Touch03MachineConnection per IP address, driven by discovery broadcasts from a
 * ToneMachineWatcher. Each broadcast creates a connection, rebuilds a stale one, or only stamps
 * its BroadcastTime. A background loop drops entries that have gone unstamped for
 * deviceLostTimeout seconds. The dictionary is only touched, and events are only raised, under
 * mLock. The send methods look up a connection under the lock and then talk to it outside the
 * lock.
 */
using System.Net;
using Tone.Machine.New.Parameters;
using Tone.Machine.New.Parameters.Touch03;
using Tone.Recipe.Models.Touch03;

namespace Tone.Machine.New;
 
public class Touch03MachineConnectionManager
{
    /// <summary>
    /// A machine is dropped once no broadcast has arrived for 10 s. On a broadcast, a connection is
    /// rebuilt once its LifespanTime is more than 10 s old.
    /// </summary>
    const int deviceLostTimeout = 10; // s
    const int deviceRefreshTimeout = 10; // s

    ToneMachineWatcher mToneMachineWatcher;

    readonly object mLock = new object();
    readonly Dictionary<string, Touch03MachineConnection> mMachineConnections= new Dictionary<string, Touch03MachineConnection>();
    /// <summary>
    /// Returns a copy taken under the lock, so callers can enumerate it while discovery keeps
    /// changing the dictionary.
    /// </summary>
    public IReadOnlyCollection<Touch03MachineConnection> MachineConnections
    {
        get
        {
            lock (mLock)
                return mMachineConnections.Values.ToList().AsReadOnly();
        }
    }

    /// <summary>
    /// Each event starts with an empty delegate, so the manager raises it without checking for
    /// null.
    /// </summary>
    public event Action<Touch03MachineConnection> NewConnectionEstablished = delegate { };
    public event Action<Touch03MachineConnection> ConnectionRefreshed = delegate { };
    public event Action<string> ConnectionLost = delegate { };

    public Touch03MachineConnectionManager(ToneMachineWatcher toneMachineWatcher)
    {
        mToneMachineWatcher = toneMachineWatcher;
        mToneMachineWatcher.Touch03MachineDiscovered += Touch03MachineFound;

        // Started without being awaited; CleanupTimeouts loops forever, so this task does not
        // complete on its own.
        Task.Run(CleanupTimeouts);
    }

    public void Send(string ipAddress, SerialNumberParameter serialNumber)
    {
        Touch03MachineConnection connection;
        lock (mLock)
            mMachineConnections.TryGetValue(ipAddress, out connection);
        if (connection != null)
        {
            try
            {
                connection.SendParameter(serialNumber);

                // After a successful serial write, the entry is dropped and rediscovered at once.
                // ConnectionLost fires, then Touch03MachineFound builds a new connection that
                // reads the new serial and raises NewConnectionEstablished if that serial is
                // accepted. The nested lock there works because C# locks are reentrant on the same
                // thread.
                lock (mLock)
                {
                    mMachineConnections.Remove(ipAddress);

                    ConnectionLost(ipAddress);
                    Touch03MachineFound(ipAddress);
                }
            }
            catch (Exception) { }
        }
    }


    public async Task SendAsync(string ipAddress, NameParameter name)
    {
        Touch03MachineConnection connection;
        lock (mLock)
            mMachineConnections.TryGetValue(ipAddress, out connection);
        if (connection != null)
            await connection.SendParameterAsync(name);
    }
    
    public async Task SendAsync(string ipAddress, LocationParameter locationCalibration)
    {
        Touch03MachineConnection connection;
        lock (mLock)
            mMachineConnections.TryGetValue(ipAddress, out connection);
        if (connection != null)
            await connection.SendParameterAsync(locationCalibration);
    }

    public async Task SendAsync(string ipAddress, FlowCalibrationParameter flowCalibration)
    {
        Touch03MachineConnection connection;
        lock (mLock)
            mMachineConnections.TryGetValue(ipAddress, out connection);
        if (connection != null)
            await connection.SendParameterAsync(flowCalibration);
    }

    public async Task SendAsync(string ipAddress, Touch03TemperatureCalibrationParameter temperatureCalibration)
    {
        Touch03MachineConnection connection;
        lock (mLock)
            mMachineConnections.TryGetValue(ipAddress, out connection);
        if (connection != null)
            await connection.SendParameterAsync(temperatureCalibration);
    }

    public async Task SendAsync(string ipAddress, SetParameter set)
    {
        Touch03MachineConnection connection;
        lock (mLock)
            mMachineConnections.TryGetValue(ipAddress, out connection);
        if (connection != null)
        {
            // With SkipRefresh set, the next due refresh in Touch03MachineFound leaves this
            // connection in place and clears the flag instead of reconnecting.
            lock (mLock)
            {
                connection.SkipRefresh = true;
            }

            await connection.SendSetAsync(set);
        }
    }

    public async Task SendAsync(string ipAddress, DecalcifyTrackingParameter decalcifyInfo)
    {
        Touch03MachineConnection connection;
        lock (mLock)
            mMachineConnections.TryGetValue(ipAddress, out connection);
        if (connection != null)
            await connection.SendParameterAsync(decalcifyInfo);
    }

    public async Task SendRecipeAsync(string ipAddress, Touch03Recipe recipe)
    {        
        Touch03MachineConnection connection;
        lock (mLock)
            mMachineConnections.TryGetValue(ipAddress, out connection);
        if (connection != null)
            await connection.SendRecipeAsync(recipe);
    }

    public void UpdateFirmware(string ipAddress, List<byte[]> firmwarePages)
    {
        Touch03MachineConnection connection;
        lock (mLock)
            mMachineConnections.TryGetValue(ipAddress, out connection);
        if (connection != null)
            connection.UpgradeFirmware(firmwarePages);
    }

    /// <summary>
    /// Runs under the lock for every broadcast, so building a connection here blocks all other
    /// manager calls until the machine has answered.
    /// </summary>
    void Touch03MachineFound(string ipAddress)
    {
        lock (mLock)
        {
            if (!mMachineConnections.ContainsKey(ipAddress))
            {
                Touch03MachineConnection touch03 = new Touch03MachineConnection(ipAddress);

                // If the machine reports serial "00000" and has "NoFW" in its name, it gets a
                // serial built from its IP. Any other connection whose serial is still "00000" is
                // not stored and raises no event.
                if(HasNoFirmware(touch03))
                {
                    touch03.SerialNumber = CreatePseudeSerialNumber(touch03);
                }

                if(touch03.SerialNumber != "00000")
                {
                    mMachineConnections[ipAddress] = touch03;
                    NewConnectionEstablished(mMachineConnections[ipAddress]);
                }
            }
            else if ((DateTimeOffset.UtcNow - TimeSpan.FromSeconds(deviceRefreshTimeout)) > mMachineConnections[ipAddress].LifespanTime)
            {
                // Reached only when the IP is already known and its LifespanTime is older than
                // deviceRefreshTimeout. A replacement connection is read from the machine and
                // swapped in under the same key.
                if (!mMachineConnections[ipAddress].SkipRefresh)
                {
                    Touch03MachineConnection touch03 = new Touch03MachineConnection(ipAddress);

                    if(HasNoFirmware(touch03))
                    {
                        touch03.SerialNumber = CreatePseudeSerialNumber(touch03);
                    }

                    if(touch03.SerialNumber != "00000")
                    {
                        mMachineConnections[ipAddress] = touch03;
                        ConnectionRefreshed(mMachineConnections[ipAddress]);
                    }
                }
                else
                    mMachineConnections[ipAddress].SkipRefresh = false;
            }

            // Stamps every stored entry, including one just created or refreshed, so that
            // CleanupTimeouts keeps it. A rejected new machine is not stored and gets no stamp.
            if(mMachineConnections.ContainsKey(ipAddress))
                mMachineConnections[ipAddress].BroadcastTime = new DateTimeOffset(DateTime.UtcNow);
        }
    }

    void CleanupTimeouts()
    {
        while (true)
        {
            lock (mLock)
            {
                // Entries last stamped more than 10 s ago are removed. ToList copies the matches
                // first, so removing from the dictionary does not disturb the enumeration.
                DateTime threshold = DateTime.UtcNow - TimeSpan.FromSeconds(deviceLostTimeout);

                mMachineConnections.Where(f => f.Value.BroadcastTime < threshold).ToList().ForEach(machine =>
                {
                    mMachineConnections.Remove(machine.Key);
                    ConnectionLost(machine.Value.IpAddress);
                });                
            }

            // The loop checks once a second, so a silent machine is reported about 10 to 11 s
            // after its last broadcast.
            Thread.Sleep(1000);
        }
    } 

    bool HasNoFirmware(Touch03MachineConnection touch03)
    {
        if(touch03.SerialNumber == "00000" && touch03.Name.Contains("NoFW"))
        {
            return true;
        }

        return false;
    }

    string CreatePseudeSerialNumber(Touch03MachineConnection touch03)
    {
        IPAddress ip = IPAddress.Parse(touch03.IpAddress);
        return $"{ip.GetAddressBytes()[3]}NoFW";
    }
}
