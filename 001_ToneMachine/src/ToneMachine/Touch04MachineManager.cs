/*
 * Tracks Touch04 machines reported by a connection manager and forwards parameter, recipe and
 * firmware requests to them, addressing each one by machine identifier rather than IP address.
 * Connection events keep the dictionary current: a new or refreshed connection is turned into a
 * model and stored under its MachineIdentifier, and a lost connection removes that key and raises
 * MachineRemoved. Each send first awaits the connection manager and only then copies the new value
 * into the cached model, so a send that throws leaves the cache unchanged. Decalcify tracking is
 * rejected for this machine type.
 */
using Tone.Machine.New.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;
using Tone.Machine.New.Parameters.Touch04;
using System.Threading.Tasks;
using Tone.Recipe.Models.Touch04;

namespace Tone.Machine.New;

public class Touch04MachineManager : ToneMachineManagerBase
{
    /// <summary>
    /// Empty default handlers let the events be raised without a null check.
    /// </summary>
    public override event Action<ToneMachineModel> MachineAdded = model => { };
    public override event Action<ToneMachineModel> MachineRefreshed = model => { };
    public override event Action<string> MachineRemoved = machineIdentifier => { };

    private Touch04MachineConnectionManager mTouch04MachineConnectionManager;
    private readonly object mLock = new object();
    /// <summary>
    /// Keyed by MachineIdentifier, the same value that is passed to the connection manager when
    /// sending.
    /// </summary>
    private readonly Dictionary<string, Touch04MachineModel> mMachines = new Dictionary<string, Touch04MachineModel>();
    public override IReadOnlyCollection<Touch04MachineModel> Machines
    {
        get
        {
            lock (mLock)
            {
                // The snapshot is copied under the lock and sorted by Name, so callers can
                // enumerate it freely.
                return mMachines.Values.ToList().OrderBy(x => x.Name).ToList().AsReadOnly();
            }
        }
    }

    public Touch04MachineManager(Touch04MachineConnectionManager touch04MachineConnectionManager)
    {
        mTouch04MachineConnectionManager = touch04MachineConnectionManager;
        mTouch04MachineConnectionManager.NewConnectionEstablished +=
            AddNewMachine;
        mTouch04MachineConnectionManager.ConnectionRefreshed +=
            UpdateMachine;
        mTouch04MachineConnectionManager.ConnectionLost +=
            Touch04ConnectionLost;
    }

    #region Send

    public async Task SendAsync(
        string machineIdentifier,
        Touch04Recipe recipe)
    {
        if (mMachines.ContainsKey(machineIdentifier))
        {
            // Recipes are sent but not stored in the cached model.
            await mTouch04MachineConnectionManager
                .SendAsync(
                    machineIdentifier,
                    recipe);
        }
    }

    public override void Send(
        string machineIdentifier,
        SerialNumberParameter serialNumber)
    {
        // Blocks the calling thread until the async send finishes; a failure surfaces wrapped in
        // an AggregateException.
        SendAsync(machineIdentifier, serialNumber).Wait();
    }

    public override async Task SendAsync(
        string machineIdentifier,
        SerialNumberParameter serialNumber)
    {
        if (mMachines.ContainsKey(machineIdentifier))
        {
            await mTouch04MachineConnectionManager
                .SendAsync(
                    machineIdentifier,
                    serialNumber);
            // Only the cached SerialNumber changes; the dictionary key stays the machine
            // identifier, so later calls still find this machine.
            mMachines[machineIdentifier].SerialNumber = serialNumber.SerialNumber;
        }
    }

    public override async Task SendAsync(
        string machineIdentifier,
        NameParameter name)
    {
        if (mMachines.ContainsKey(machineIdentifier))
        {
            await mTouch04MachineConnectionManager.SendAsync(
                machineIdentifier,
                name);
            mMachines[machineIdentifier].Name = name.Name;
        }
    }

    public override async Task SendAsync(
        string machineIdentifier,
        LocationParameter location)
    {
        if (mMachines.ContainsKey(machineIdentifier))
        {
            await mTouch04MachineConnectionManager.SendAsync(
                machineIdentifier,
                location);
            mMachines[machineIdentifier].Location = location.Location;
            mMachines[machineIdentifier].Address = location.Address;
        }
    }

    public override async Task SendAsync(
        string machineIdentifier,
        FlowCalibrationParameter flowCalibration)
    {
        if (mMachines.ContainsKey(machineIdentifier))
        {
            await mTouch04MachineConnectionManager.SendAsync(
                machineIdentifier,
                flowCalibration);
            // Any identifier other than FlowCalibrationIdentifier1 updates the second value.
            if (flowCalibration.Identifier == ParameterIdentifiers.FlowCalibrationIdentifier1)
            {
                mMachines[machineIdentifier].FlowCalibrationValue1 =
                    flowCalibration.Value;
            }
            else
            {
                mMachines[machineIdentifier].FlowCalibrationValue2 =
                    flowCalibration.Value;
            }
        }
    }

    public override async Task SendAsync(
        string machineIdentifier,
        TemperatureCalibrationParameter temperatureCalibration)
    {
        if (mMachines.ContainsKey(machineIdentifier))
        {
            // The cast throws InvalidCastException if the argument is not a
            // Touch04TemperatureCalibrationParameter at run time.
            await mTouch04MachineConnectionManager.SendAsync(
                machineIdentifier,
                (Touch04TemperatureCalibrationParameter) temperatureCalibration);
            // Only TemperatureCalibrationIdentifier1 updates the first value; every other
            // identifier updates the second.
            if (temperatureCalibration.Identifier == ParameterIdentifiers.TemperatureCalibrationIdentifier1)
            {
                mMachines[machineIdentifier].TemperatureCalibrationValue1 =
                    temperatureCalibration.Value;
            }
            else
            {
                mMachines[machineIdentifier].TemperatureCalibrationValue2 =
                    temperatureCalibration.Value;
            }
        }
    }

    public override async Task SendAsync(
        string machineIdentifier,
        SetParameter set)
    {
        if (mMachines.ContainsKey(machineIdentifier))
        {
            await mTouch04MachineConnectionManager.SendAsync(
                machineIdentifier,
                set);
            mMachines[machineIdentifier].SetName = set.Name;
        }
    }

    public override Task SendAsync(
        string machineIdentifier,
        DecalcifyTrackingParameter decalcifyInfo)
    {
        // The method is not async, so the exception is thrown at the call itself rather than
        // stored in a returned task.
        throw new NotSupportedException();
    }

    public async Task SendAsync(
        string machineIdentifier,
        BasketLockingParameter basketLocking)
    {
        if (mMachines.ContainsKey(machineIdentifier))
        {
            await mTouch04MachineConnectionManager.SendAsync(
                machineIdentifier,
                basketLocking);
            // Cached only after the machine accepted the send without throwing.
            mMachines[machineIdentifier].BasketLocking =
                basketLocking.Enabled;
        }
    } 

    #endregion

    #region Update Firmware

    public override void UpdateFirmware(
        string machineIdentifier,
        List<byte[]> firmwarePages)
    {
        if (mMachines.ContainsKey(machineIdentifier))
        {
            mTouch04MachineConnectionManager.UpdateFirmware(
                machineIdentifier,
                firmwarePages);
        }
    }

    #endregion

    /// <summary>
    /// Handles NewConnectionEstablished with up to six attempts (nTries 0 to 5). Each
    /// ConnectionLostException is logged and retried, and after the sixth failure the machine is
    /// dropped without an event. Nothing is written to the machine while it is being added.
    /// </summary>
    private void AddNewMachine(
	    Touch04MachineConnection connection)
    {
        bool succeded = false;
        int nTries = 0;
        while (nTries <= 5 && !succeded)
        {
            try
            {
	            var model = GetModel(connection);
	            lock (mLock)
	            {
	                mMachines[model.MachineIdentifier] = model;
	            }
	            MachineAdded(model);
	            succeded = true;
            }
            catch (ConnectionLostException e)
            {
                Console.WriteLine(e.Message);
                nTries++;
            }
        }
    }

    /// <summary>
    /// Makes one attempt only; on a lost connection the previous model stays cached and no refresh
    /// event is raised.
    /// </summary>
    private void UpdateMachine(Touch04MachineConnection connection)
    {
        try
        {
            var model = GetModel(connection);
            lock (mLock)
            {
                mMachines[model.MachineIdentifier] = model;
            }
            MachineRefreshed(model);
        }
        catch (ConnectionLostException e)
        {
            Console.WriteLine(e.Message);
        }
    }

    /// <summary>
    /// The connection manager reports the identifier directly, so no scan is needed; an unknown
    /// identifier is ignored.
    /// </summary>
    private void Touch04ConnectionLost(
	    string machineIdentifier)
    {
        lock (mLock)
        {
            if (mMachines.ContainsKey(machineIdentifier))
            {
                mMachines.Remove(machineIdentifier);
                // Raised inside the lock, so handlers run before other threads can change
                // mMachines.
                MachineRemoved(machineIdentifier);
            }
        }
    }

    private Touch04MachineModel GetModel(
        Touch04MachineConnection connection)
    {
        // Copies the connection's reported values one to one. The order must match the
        // Touch04MachineModel constructor, whose many adjacent doubles would compile even if two
        // were swapped.
        return new Touch04MachineModel(
	        connection.MacAddress,
            connection.IpAddress,
	        connection.SerialNumber,
	        connection.Name,
	        connection.FirmwareVersion,
	        connection.BootloaderVersion,
	        connection.Location,
            connection.Address,
	        connection.SetName,
	        connection.BeverageCounter,
	        connection.TotalBeverageVolumeInMl,
	        connection.DecalcifyCount,
	        connection.VolumeSinceDecalcify,
	        connection.VolumeBetweenDecalcify,
	        connection.FlowCalibrationValue1,
	        connection.FlowCalibrationValue2,
	        connection.TemperatureCalibrationValue1,
	        connection.TemperatureCalibrationValue2,
	        connection.EfastCalibrationValue1,
	        connection.EfastCalibrationValue2,
	        connection.BasketLocking,
	        connection.Recipes);
    }
}
