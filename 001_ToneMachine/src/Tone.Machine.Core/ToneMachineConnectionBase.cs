/*
 * Base for machine connections whose packet format depends on the model: the constructor picks a
 * recipe packet parser and creator for the machine type and passes them, with the IP address, to a
 * CommunicationInterface. UpdateFirmware opens that interface and runs four stages in order:
 * waiting up to 20 seconds for the machine to accept an update request, sending every page,
 * sending a check request per page, and activating. Each stage after the wait fails as soon as the
 * ready status reads false, and the interface is closed whether or not the update succeeded. The
 * file also defines a temperature control setting with defaults and a container of program
 * measurements.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Tone.Machine.New
{
    public abstract class ToneMachineConnectionBase
    {
        #region generic members
        /// <summary>
        /// Built in the constructor, but opened only inside UpdateFirmware and closed again in its
        /// finally block.
        /// </summary>
        protected CommunicationInterface mComInterfaces;
        #endregion generic members

        #region public members
        public MachineTypes MachineType { get; private set; }
        public string MachineIdentifier { get; private set; }
        public string IpAddress { get; private set; }
        public DateTimeOffset LifespanTime { get; private set; }
        public DateTimeOffset LastDiscoveryTime { get; set; }
        #endregion public members

        #region construction
        public ToneMachineConnectionBase(MachineTypes machineType, string machineIdentifier, string ipAddress)
        {
            MachineType = machineType;
            MachineIdentifier = machineIdentifier;
            IpAddress = ipAddress;

            LifespanTime = new DateTimeOffset(DateTime.UtcNow);
            LastDiscoveryTime = new DateTimeOffset(DateTime.UtcNow);

            // An unsupported machine type makes the selector methods throw
            // NotImplementedException, so construction fails before the interface is created.
            mComInterfaces = new CommunicationInterface(IpAddress, GetPacketParser(MachineType), GetPacketCreator(MachineType));                                                                                        
        }

        #endregion construction

        #region public members
        public void UpdateFirmware(List<byte[]> firmwarePages)
        {
            try
            {
                mComInterfaces.Open();

                StartFirmwareUpdate();
                SendFirmware(firmwarePages);
                CheckFirmware(firmwarePages);
                FinishFirmwareUpdate();
            }
            catch(Exception e)
            {
                // Every failure, including the timeout in StartFirmwareUpdate, is rethrown with
                // the original message prefixed and without the original as inner exception.
                throw new Exception("Firmware update failed: " + e.Message);
            }
            finally
            {
                mComInterfaces.Close();
            }
        }
        #endregion public members

        #region firmware update
        private void StartFirmwareUpdate()
        {
            if (!SpinWait.SpinUntil(() => IsReadyForFirmwareUpgrade(), 20 * 1000))
                throw new Exception("Could not start firmware update");
        }

        /// <summary>
        /// Any exception during the request or the status read counts as not ready, so SpinUntil
        /// keeps retrying until the 20-second limit.
        /// </summary>
        private bool IsReadyForFirmwareUpgrade()
        {
            bool isReady;
            try
            {
                mComInterfaces.SendFirmwareUpdateRequest();
                isReady = mComInterfaces.ReadFirmwareUpdateReadyStatus();
            }
            catch(Exception e)
            {
                return false;
            }
            return isReady;
        }

        /// <summary>
        /// Each page has to be acknowledged with a true ready status before the next is sent; the
        /// first false status aborts the update.
        /// </summary>
        private void SendFirmware(List<byte[]> firmwarePages)
        {
            foreach(var page in firmwarePages)
            {
                mComInterfaces.SendFirmwarePage(page);
                if (!mComInterfaces.ReadFirmwareUpdateReadyStatus())
                    throw new Exception("Could not send firmware data");
            }
        }

        private void CheckFirmware(List<byte[]> firmwarePages)
        {
            foreach (var page in firmwarePages)
            {
                mComInterfaces.SendFirmwareCheckRequest(page);
                if (!mComInterfaces.ReadFirmwareUpdateReadyStatus())
                    throw new Exception("Firmware check was not successful");
            }
        }

        private void FinishFirmwareUpdate()
        {
            mComInterfaces.SendFirmwareActivation();
            if (!mComInterfaces.ReadFirmwareUpdateReadyStatus())
                throw new Exception("Firmware activation was not successful");
        }

        #endregion firmware update

        #region packet selection logic
        /// <summary>
        /// Touch03, Touch04 and TouchE each get their own parser, and GetPacketCreator uses the
        /// same mapping for creators.
        /// </summary>
        private IRecipePacketParser GetPacketParser(MachineTypes machineType)
        {
            switch (machineType)
            {
                case MachineTypes.Touch03:
                    return new Touch03RecipePacketParser();
                case MachineTypes.Touch04:
                    return new Touch04RecipePacketParser();
                case MachineTypes.TouchE:
                    return new TouchERecipePacketParser();
                default:
                    throw new NotImplementedException();
            }
        }

        private IRecipePacketCreator GetPacketCreator(MachineTypes machineType)
        {
            switch (machineType)
            {
                case MachineTypes.Touch03:
                    return new Touch03RecipePacketCreator();
                case MachineTypes.Touch04:
                    return new Touch04RecipePacketCreator();
                case MachineTypes.TouchE:
                    return new TouchERecipePacketCreator();
                default:
                    throw new NotImplementedException();
            }
        }
        #endregion packet selection logic
    }

    public struct TemperatureControlSetting
    {
        public double kp;
        public double ki;
        public double kd;
        public double ku;

        /// <summary>
        /// Sets kp 2.5, ki 0.1, kd 0.5 and ku 1; a default-constructed struct has all four at 0
        /// until this is called.
        /// </summary>
        public void setDefault()
        {
            kp = 2.5;
            ki = 0.1;
            kd = 0.5;
            ku = 1;
        }
    }

    public class ProgramData
    {
        public Double ProgramTime { get; set; }
        public Double TemperatureSetpoint { get; set; }
        public Double TemperatureActualValueNtc { get; set; }
        public Double TemperatureActualValueEfast { get; set; }
        public Double EfastVoltage { get; set; }
        public Double WaterHeatPowerSetpoint { get; set; }
        public Double WaterHeatPowerActualValue { get; set; }
        public Double FlowSetpoint { get; set; }
        public Double FlowActualValue { get; set; }
        public Double ValveSetpoint { get; set; }
    }
}
