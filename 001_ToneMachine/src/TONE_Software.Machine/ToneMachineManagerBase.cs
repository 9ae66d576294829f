/*
 * Abstract contract for a machine manager. It offers a read-only view of known machines, one
 * synchronous serial-number send, asynchronous sends for each parameter kind, a firmware update
 * that takes a list of page buffers, and events for machines being added, refreshed and removed.
 */
using Tone.Machine.New.Parameters;

namespace Tone.Machine.New
{
    public abstract class ToneMachineManagerBase
    {
        #region PROPERTIES

        public abstract IReadOnlyCollection<ToneMachineModel> Machines { get; }

        #endregion PROPERTIES

        #region METHODS

        public abstract void Send(string serialNumber, SerialNumberParameter newSerialNumber);

        public abstract Task SendAsync(string machineIdentifier, SerialNumberParameter serialNumber);

        public abstract Task SendAsync(string machineIdentifier, NameParameter name);

        public abstract Task SendAsync(string machineIdentifier, LocationParameter location);

        public abstract Task SendAsync(string machineIdentifier, FlowCalibrationParameter flowCalibration);

        public abstract Task SendAsync(string machineIdentifier, TemperatureCalibrationParameter temperatureCalibration);

        public abstract Task SendAsync(string machineIdentifier, SetParameter set);

        public abstract Task SendAsync(string serialNumber, DecalcifyTrackingParameter decalcifyInfo);

        public abstract void UpdateFirmware(string machineIdentifier, List<byte[]> firmwarePages);

        #endregion METHODS

        #region EVENTS

        /// <summary>
        /// These virtual events have no empty-delegate initializer, so raising them needs a null
        /// check when no handler is attached.
        /// </summary>
        public virtual event Action<ToneMachineModel> MachineAdded;
        public virtual event Action<ToneMachineModel> MachineRefreshed;
        public virtual event Action<string> MachineRemoved;

        #endregion EVENTS
    }
}
