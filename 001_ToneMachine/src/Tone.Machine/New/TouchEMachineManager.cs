/*
 * Keeps a locked map of Touch E machines keyed by machine identifier, driven by events from a
 * TouchEMachineConnectionManager. A new connection adds a model built from that connection, a
 * refresh replaces the model, and a lost connection removes it; each change raises the matching
 * event. Recipe sends are passed on to the connection manager only for known machines. Every
 * parameter, serial-number and firmware operation inherited from the base class throws
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tone.Machine.New.Parameters;
using Tone.Recipe.Models.TouchE;
namespace Tone.Machine.New
{
    public class TouchEMachineManager : ToneMachineManagerBase
    {
        /// <summary>
        /// Guards mMachines, which connection events and callers of Machines can reach from
        /// different threads.
        /// </summary>
        private readonly object mLock = new object();

        private TouchEMachineConnectionManager mTouchEMachineConnectionManager;

        private readonly Dictionary<string, TouchEMachineModel> mMachines = new Dictionary<string, TouchEMachineModel>();

        public override event  Action<ToneMachineModel> MachineAdded = delegate { };

        public override event Action<ToneMachineModel> MachineRefreshed = delegate { };

        public override event Action<string> MachineRemoved = delegate { };

        /// <summary>
        /// Builds a name-sorted copy under the lock, so callers can enumerate it while the map
        /// keeps changing.
        /// </summary>
        public override IReadOnlyCollection<TouchEMachineModel> Machines 
        { 
            get
            {
                lock (mLock)
                {
                    return mMachines.Values
                        .ToList()
                        .OrderBy(x => x.Name)
                        .ToList()
                        .AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Machines only appear through connection events raised after these handlers are attached.
        /// </summary>
        public TouchEMachineManager(TouchEMachineConnectionManager touchEMachineConnectionManager)
        {
            mTouchEMachineConnectionManager = touchEMachineConnectionManager;
            mTouchEMachineConnectionManager.NewConnectionEstablished += AddNewMachine;
            mTouchEMachineConnectionManager.ConnectionRefreshed += UpdateMachine;
            mTouchEMachineConnectionManager.ConnectionLost += TouchEConnectionLost;
        }

        public async Task SendAsync(string machineIdentifier, TouchERecipe recipe)
        {
            // An identifier not in the map is ignored with no error.
            if (mMachines.ContainsKey(machineIdentifier))
            {
                await mTouchEMachineConnectionManager.SendAsync(machineIdentifier, recipe);
            }
        }

        public override void Send(string machineIdentifier, SerialNumberParameter newSerialNumber)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// An async method that only throws puts the exception on the returned Task, so it surfaces
        /// when awaited rather than at the call.
        /// </summary>
        public override async Task SendAsync(string machineIdentifier, SerialNumberParameter serialNumber)
        {
            throw new NotSupportedException();
        }

        public override async Task SendAsync(string machineIdentifier, NameParameter name)
        {
            throw new NotSupportedException();
        }

        public override async Task SendAsync(string machineIdentifier, LocationParameter location)
        {
            throw new NotSupportedException();
        }

        public override async Task SendAsync(string machineIdentifier, FlowCalibrationParameter flowCalibration)
        {
            throw new NotSupportedException();
        }

        public override async Task SendAsync(string machineIdentifier, TemperatureCalibrationParameter temperatureCalibration)
        {
            throw new NotSupportedException();
        }

        public override async Task SendAsync(string machineIdentifier, SetParameter set)
        {
            throw new NotSupportedException();
        }

        public override async Task SendAsync(string serialNumber, DecalcifyTrackingParameter decalcifyInfo)
        {
            throw new NotSupportedException();
        }

        public override void UpdateFirmware(string machineIdentifier, List<byte[]> firmwarePages)
        {
            throw new NotSupportedException();
        }

        private void AddNewMachine(TouchEMachineConnection connection)
        {
            bool couldGetModel = false;

            int nTries = 0;
            // Up to six attempts (nTries 0 through 5) while GetModel raises
            // ConnectionLostException; any other exception escapes, and after six failures the
            // machine is not added and nothing is raised.
            while (nTries <= 5 && !couldGetModel)
            {
                try
                {
                    TouchEMachineModel model = GetModel(connection);
                    lock (mLock)
                    {
                        // The indexer replaces an existing entry with the same identifier instead
                        // of throwing.
                        mMachines[model.MachineIdentifier] = model;
                    }

                    // Raised after the lock is released, so handlers do not run while holding it.
                    MachineAdded(model);

                    couldGetModel = true;
                }
                catch (ConnectionLostException exception)
                {
                    Console.WriteLine(exception.Message);
                    nTries++;
                }
            }
        }

        /// <summary>
        /// Single attempt; a lost connection is only logged and the previous model stays in the
        /// map.
        /// </summary>
        private void UpdateMachine(TouchEMachineConnection connection)
        {
            try
            {
                TouchEMachineModel model = GetModel(connection);
                lock (mLock)
                {
                    mMachines[model.MachineIdentifier] = model;
                }

                MachineRefreshed(model);
            }
            catch (ConnectionLostException exception)
            {
                Console.WriteLine(exception.Message);
            }
        }

        /// <summary>
        /// Removal and MachineRemoved both happen inside the lock, so handlers run while it is
        /// held; an unknown identifier raises nothing.
        /// </summary>
        private void TouchEConnectionLost(string machineIdentifier)
        {
            lock (mLock)
            {
                if (mMachines.ContainsKey(machineIdentifier))
                {
                    mMachines.Remove(machineIdentifier);
                    MachineRemoved(machineIdentifier);
                }
            }
        }

        private TouchEMachineModel GetModel(TouchEMachineConnection connection)
        {
            // The model takes everything from the connection except two arguments fixed to "N/A".
            return new TouchEMachineModel(connection.MacAddress, connection.IpAddress, connection.SerialNumber, connection.Name, "N/A", "N/A", connection.Recipes);
        }
    }
}
