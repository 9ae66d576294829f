/*
 * Models one networked machine at an IP address, keeping a local copy of its settings and counters
 * and exchanging them with the device through ComInterface as Parameter records of identifier,
 * size and bytes. The constructor opens the ComInterface and then loads every cached value with a
 * Receive method that calls GetParameter, decodes the bytes and substitutes a default when the
 * reply is empty or has the wrong size. Writable properties store the new value and call a
 * matching Send method, which encodes it and hands it to SetParameter. Several setters skip
 * unchanged values, and several Send methods return without sending when a value is out of range.
 * Numbers travel big-endian, fractional values are scaled by 1000 into integers, and strings are
 * ASCII, with one-byte length prefixes when two strings share a parameter; recipe writing and a
 * staged firmware upgrade go straight to ComInterface.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Timers;
using Timer = System.Timers.Timer;
using Tone.Recipe;
using System.Threading;
using System;
using System.Collections.Generic;

namespace Tone.Machine.Legacy
{
    /// <summary>
    /// Abstract base: subclasses inherit comInterface and the protected SetParameter and
    /// GetParameter, which they can use to exchange further parameters in the same record format.
    /// </summary>
    public abstract class ToneMachine
    {
        static Dictionary<string, ToneMachine> deviceList = new Dictionary<string, ToneMachine>();
        private static Object acctLock = new Object();

        private const string broadcastMessage = "Tone03";
        private const string touch03DeviceTypeMessage = "Tone03";
        private const string touchEDeviceTypeMessage = "TouchE";
        private static bool debugPrint = true;
        /// <summary>
        /// Created in the constructor for IpAddress before any read; every Send and Receive call in
        /// this class goes through it.
        /// </summary>
        protected ComInterface comInterface;

        // User information
        private string mName;
        private string mSoftwareVersion;
        private string mCommunicationVersion;
        private string mSerialNumber;
        private Set mSet;
        private Location mLocation;
        private Descaling mDescaling;
        // Technical의 Control Setting 데이터
        private FlowControlSetting mFlowControlSetting;
        // technical의 value 데이터
        private double mEFastCalibrationValue;
        private int mDrinkCounter;
        private int mVolumeCounter;
        private int mTemperatureCorrection;
        private double mFlowCorrection;
        private string mBootloaderVersion;
        private bool mBootloaderRequest;
        private PhaseConfiguration mPhaseConfiguration;

        /// <summary>
        /// Unit exchanged with the device: identifier selects the setting, size is the payload
        /// length in bytes, and value holds the payload. Readers treat size 0 as no data and, for
        /// fixed-layout values, compare size with the matching Size constant before decoding.
        /// </summary>
        public struct Parameter
        {
            public Byte identifier;
            public int size;
            public Byte[] value;
        };

        public ToneMachineTypes MachineType { get; }
        public string IpAddress { get; set; }
        /// <summary>
        /// Stamped with the UTC time of construction; the private setter means only this class can
        /// change it.
        /// </summary>
        public DateTimeOffset LifespanTime { get; private set; }
        /// <summary>
        /// Also starts at construction time, but any caller may reassign it.
        /// </summary>
        public DateTimeOffset BroadcastTime { get; set; }
        /// <summary>
        /// The setter stores the new name before SendName runs, so the cached name changes even
        /// when SendName drops a name over 255 characters; assigning the current name sends
        /// nothing.
        /// </summary>
        public string Name
        {
            get { return mName; }
            set
            {
                if (value != this.mName)
                {
                    this.mName = value;
                    SendName(mName);
                }
            }
        }
        /// <summary>
        /// Read-only values like this one are filled once in the constructor and are not re-read
        /// from the device afterwards.
        /// </summary>
        public string SoftwareVersion
        {
            get { return mSoftwareVersion; }
        }
        public string CommunicationVersion
        {
            get { return mCommunicationVersion; }
        }
        /// <summary>
        /// Sends only when the value changes; SendSerialNumber drops serials longer than six
        /// characters after the cache has already been updated.
        /// </summary>
        public string SerialNumber
        {
            get { return mSerialNumber; }
            set
            {
                if (value != mSerialNumber)
                {
                    mSerialNumber = value;
                    SendSerialNumber(mSerialNumber);
                }
            }
        }
        /// <summary>
        /// A difference in either name or timeStamp triggers a send; when both are equal no traffic
        /// is generated.
        /// </summary>
        public Set Set
        {
            get { return mSet; }
            set
            {
                if ((value.name != mSet.name) || (value.timeStamp != mSet.timeStamp))
                {
                    mSet = value;
                    SendSet(mSet);
                }
            }
        }
        /// <summary>
        /// A difference in either site or place triggers a send; when both match nothing is sent.
        /// </summary>
        public Location Location
        {
            get { return mLocation; }
            set
            {
                if ((value.site != mLocation.site) || (value.place != mLocation.place))
                {
                    mLocation = value;
                    SendLocation(mLocation);
                }
            }
        }
        public Descaling Descaling { get { return mDescaling; } }
        /// <summary>
        /// Unlike most setters here, this one sends on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public FlowControlSetting FlowControlSetting
        {
            get { return mFlowControlSetting; }
            set { mFlowControlSetting = value; SendFlowControlSetting(mFlowControlSetting); }
        }
        public double EFastCalibrationValue { get { return mEFastCalibrationValue; } }
        public int DrinkCounter { get { return mDrinkCounter; } }
        public int VolumeCounter { get { return mVolumeCounter; } }
        /// <summary>
        /// Values outside -5 to 5 are cached but not sent, because SendTemperatureCorrection
        /// returns early for them.
        /// </summary>
        public int TemperatureCorrection
        {
            get { return mTemperatureCorrection; }
            set
            {
                if (value != mTemperatureCorrection)
                {
                    mTemperatureCorrection = value;
                    SendTemperatureCorrection(mTemperatureCorrection);
                }
            }
        }
        /// <summary>
        /// Values outside 0.8 to 1.2 are cached but not sent, because SendFlowCorrection returns
        /// early for them.
        /// </summary>
        public double FlowCorrection
        {
            get { return mFlowCorrection; }
            set
            {
                if (value != mFlowCorrection)
                {
                    mFlowCorrection = value;
                    SendFlowCorrection(mFlowCorrection);
                }
            }
        }
        public string BootloaderVersion { get { return mBootloaderVersion; } }
        /// <summary>
        /// Sends on every assignment. The value read at construction also decides whether
        /// ReceiveName appends the _NoFW suffix.
        /// </summary>
        public bool BootloaderRequest
        {
            get => mBootloaderRequest;
            set
            {
                mBootloaderRequest = value;
                SendBootloaderRequest(mBootloaderRequest);
            }
        }
        public PhaseConfiguration PhaseConfiguration { get { return mPhaseConfiguration; } }


        /// <summary>
        /// Opens the connection and then performs blocking reads, one per cached value, with the
        /// two counters each fetching the shared counter parameter separately. Every GetParameter
        /// may cost two round trips, and each Receive method substitutes a default when the reply
        /// is empty or the wrong size.
        /// </summary>
        public ToneMachine(string ipAddress, ToneMachineTypes machineType)
        {
            IpAddress = ipAddress;
            MachineType = machineType;
            LifespanTime = new DateTimeOffset(DateTime.UtcNow);
            BroadcastTime = new DateTimeOffset(DateTime.UtcNow);
            comInterface = new ComInterface(IpAddress);

            // Loaded first because ReceiveName builds its default name from mSerialNumber.
            mSerialNumber = ReceiveSerialNumber();
            // ReceiveName reads mBootloaderRequest to decide on the _NoFW suffix, so the flag has
            // to be loaded before the name.
            mBootloaderRequest = ReceiveBootloaderRequest();     // !! It must be in front of ReceiveName()
            mName = ReceiveName();
            mSoftwareVersion = ReceiveSoftwareVersion();
            mCommunicationVersion = ReceiveCommunicationVersion();
            mSet = ReceiveSet();
            mLocation = ReceiveLocation();
            mDescaling = ReceiveDescaling();
            mFlowControlSetting = ReceiveFlowControlSetting();
            mEFastCalibrationValue = ReceiveEFastCalibrationValue();
            // Drink and volume counters come from the same DrinkVolumeCounter parameter, which is
            // fetched once for each of them.
            mDrinkCounter = ReceiveDrinkCounter();
            mVolumeCounter = ReceiveVolumeCounter();
            mTemperatureCorrection = ReceiveTemperatureCorrection();
            mFlowCorrection = ReceiveFlowCorrection();
            mBootloaderVersion = ReceiveBootloaderVersion();
            mPhaseConfiguration = ReceivePhaseConfiguration();
        }

        /// <summary>
        /// Returns 0 without contacting the device when the recipe serializes to null; otherwise
        /// returns whatever writeRecipe reports.
        /// </summary>
        public int SetRecipe(Recipe recipe)
        {
            byte[] recipeData = recipe.ToRaw();

            if (recipeData == null)
            {
                return 0;
            }

            return comInterface.writeRecipe(recipeData);
        }

        /// <summary>
        /// Returns 0 on success and 1 on rejected input, timeout or a failed step. The steps run
        /// strictly in order (readiness request, write, check, activate), and a failure stops
        /// before any later step.
        /// </summary>
        public int UpgradeFirmware(Byte[] firmwareData)
        {
            // The image must be between one line of 512 bytes and 500 lines, 256,000 bytes,
            // inclusive; for example 600 bytes passes and 511 bytes is refused.
            int lineSize = 512;

            if ((firmwareData.Length < lineSize) || (firmwareData.Length > (500 * lineSize)))
            {
                return 1;
            }

            // Becomes true as soon as a byte other than 0xff appears in the first 512 bytes. A
            // first line made up entirely of 0xff bytes leaves it false, and the image is refused.
            bool isAlldataInvalid = false;

            for (int i = 0; i < lineSize; i++)
            {
                if (firmwareData[i] != 0xff)
                {
                    isAlldataInvalid = true;
                    break;
                }
            }

            if (!isAlldataInvalid)
            {
                return 1;
            }

            // Polls IsReadyForFirmwareUpgrade, each poll sending a fresh request, until it reports
            // Success or 20 seconds pass.
            if (!SpinWait.SpinUntil(() => { return IsReadyForFirmwareUpgrade(); }, 20_000))
            {
                return 1;
            }

            Console.WriteLine("Ready for firmware upgrade");

            // Writes the whole image; any result other than MachineState.Success ends the upgrade
            // with 1.
            if (comInterface.upgradeFirmware(firmwareData) != (int)MachineState.Success)
            {
                return 1;
            }

            // Step 4.2 - Checking firmware
            if (comInterface.checkFirmware(firmwareData) != (int)MachineState.Success)
            {
                return 1;
            }

            // Step 5: Activate firmware
            if (comInterface.activateFirmware() != (int)MachineState.Success)
            {
                return 1;
            }

            Console.WriteLine("Successfully written new firmware");

            return 0;
        }

        /// <summary>
        /// True only when requestFirmwareUpgrade returns MachineState.Success; any other code
        /// counts as not ready, so SpinUntil keeps polling.
        /// </summary>
        private Boolean IsReadyForFirmwareUpgrade()
        {
            if (this.comInterface.requestFirmwareUpgrade() == (int)MachineState.Success)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends a single parameter by wrapping it in a one-element array, because sendParameter
        /// takes a list.
        /// </summary>
        protected void SetParameter(Parameter parameter)
        {
            Parameter[] parameterList = { parameter };
            comInterface.sendParameter(parameterList);
        }

        /// <summary>
        /// Reads once and retries exactly once when the reply has size 0. A second empty reply is
        /// returned as is, and callers then fall back to their defaults.
        /// </summary>
        protected Parameter GetParameter(int identifier)
        {
            Parameter parameter = comInterface.readParameter(identifier);

            if (parameter.size == 0)
            {
                parameter = comInterface.readParameter(identifier);
            }

            return parameter;
        }

        /// <summary>
        /// Encodes two length-prefixed ASCII strings: name length, name bytes, timeStamp length,
        /// timeStamp bytes. For name "Cafe" and timeStamp "123456" the payload is 12 bytes: 4, the
        /// four letters, 6, then the six digits.
        /// </summary>
        private void SendSet(Set set)
        {
            int pos = 0;

            Parameter parameter = new Parameter();
            parameter.identifier = (int)ComIdentifier.Set;

            // Only the name length is checked here; a name over 255 characters sends nothing.
            if (set.name.Length > 255)
            {
                return;
            }

            // The two extra bytes hold the length prefixes. The buffer is sized from character
            // counts, which matches the encoded byte count when each character becomes one ASCII
            // byte.
            parameter.size = (byte)(set.name.Length + set.timeStamp.Length + 2);
            parameter.value = new byte[parameter.size];

            var nameByteArr = Encoding.ASCII.GetBytes(set.name);
            // The & 0xff keeps the low byte, so a length up to 255 passes through unchanged.
            parameter.value[pos++] = (byte)(nameByteArr.Length & 0xff);
            for (int i = 0; i < nameByteArr.Length; i++)
            {
                parameter.value[pos++] = nameByteArr[i];
            }

            nameByteArr = Encoding.ASCII.GetBytes(set.timeStamp);
            parameter.value[pos++] = (byte)(nameByteArr.Length & 0xff);
            for (int i = 0; i < nameByteArr.Length; i++)
            {
                parameter.value[pos++] = nameByteArr[i];
            }

            SetParameter(parameter);
        }

        /// <summary>
        /// Reverses SendSet's layout, reading a length byte and then that many bytes for each
        /// string. An empty reply yields "none" for both fields.
        /// </summary>
        private Set ReceiveSet()
        {
            int pos = 0;
            Set set = new Set();
            Parameter parameter = GetParameter((int)ComIdentifier.Set);

            if (parameter.size == 0)
            {
                set.name = "none";
                set.timeStamp = "none";
            }
            else
            {
                // The array size comes from the length byte, so a prefix of 0 gives an empty
                // string.
                byte[] nameByteArr = new byte[parameter.value[pos++]];
                for (int i = 0; i < nameByteArr.Length; i++)
                {
                    nameByteArr[i] = parameter.value[pos++];
                }
                set.name = Encoding.ASCII.GetString(nameByteArr);

                nameByteArr = new byte[parameter.value[pos++]];
                for (int i = 0; i < nameByteArr.Length; i++)
                {
                    nameByteArr[i] = parameter.value[pos++];
                }
                set.timeStamp = Encoding.ASCII.GetString(nameByteArr);
            }

            return set;
        }

        /// <summary>
        /// Sends the name as raw ASCII with no length prefix, using the character count as size.
        /// Names over 255 characters return without sending.
        /// </summary>
        private void SendName(string name)
        {
            Parameter parameter = new Parameter();
            parameter.identifier = (int)ComIdentifier.Name;

            if (name.Length > 255)
            {
                return;
            }

            parameter.size = (byte)name.Length;
            parameter.value = Encoding.ASCII.GetBytes(name);

            SetParameter(parameter);
            // Repeats the store done by the Name setter, so the cache matches what was just sent.
            this.mName = name;
        }

        /// <summary>
        /// Uses the device's name, or "Touch03_" plus the cached serial when the reply is empty;
        /// serial "12345" gives "Touch03_12345". It then appends "_NoFW" when mBootloaderRequest is
        /// set, giving "Touch03_12345_NoFW".
        /// </summary>
        private string ReceiveName()
        {
            string name;
            Parameter parameter = GetParameter((int)ComIdentifier.Name);

            if (parameter.size == 0)
            {
                name = "Touch03_" + this.mSerialNumber;
            }
            else
            {
                name = Encoding.ASCII.GetString(parameter.value);
            }

            if (this.mBootloaderRequest == true)
            {
                name += "_NoFW";
            }

            return name;
        }

        /// <summary>
        /// Same raw ASCII encoding as SendName, but it leaves mSoftwareVersion unchanged.
        /// </summary>
        private void SendSoftwareVersion(string softwareVersion)
        {
            Parameter parameter = new Parameter();
            parameter.identifier = (int)ComIdentifier.SoftwareVersion;

            if (softwareVersion.Length > 255)
            {
                return;
            }

            parameter.size = (byte)(softwareVersion.Length);
            parameter.value = Encoding.ASCII.GetBytes(softwareVersion);

            SetParameter(parameter);
        }

        /// <summary>
        /// Returns "Undefined" when the device supplies no bytes.
        /// </summary>
        private string ReceiveSoftwareVersion()
        {
            string softwareVersion;
            Parameter parameter = GetParameter((int)ComIdentifier.SoftwareVersion);

            if (parameter.size == 0)
            {
                softwareVersion = "Undefined";
            }
            else
            {
                softwareVersion = Encoding.ASCII.GetString(parameter.value);
            }

            return softwareVersion;
        }

        /// <summary>
        /// Same encoding as SendSoftwareVersion, applied to the communication version; the cached
        /// field is not updated.
        /// </summary>
        private void SendCommunicationVersion(string comVersion)
        {
            Parameter parameter = new Parameter();
            parameter.identifier = (int)ComIdentifier.CommunicationVersion;

            if (comVersion.Length > 255)
            {
                return;
            }

            parameter.size = (byte)(comVersion.Length);
            parameter.value = Encoding.ASCII.GetBytes(comVersion);

            SetParameter(parameter);
        }

        /// <summary>
        /// An empty reply yields "Undefined".
        /// </summary>
        private string ReceiveCommunicationVersion()
        {
            string comVersion;
            Parameter parameter = GetParameter((int)ComIdentifier.CommunicationVersion);

            if (parameter.size == 0)
            {
                comVersion = "Undefined";
            }
            else
            {
                comVersion = Encoding.ASCII.GetString(parameter.value);
            }

            return comVersion;
        }

        /// <summary>
        /// Raw ASCII of at most six characters; longer serials return without sending.
        /// </summary>
        private void SendSerialNumber(string serialNumber)
        {
            Parameter parameter = new Parameter();
            parameter.identifier = (int)ComIdentifier.SerialNumber;

            if (serialNumber.Length > 6)
            {
                return;
            }

            parameter.size = (byte)serialNumber.Length;
            parameter.value = Encoding.ASCII.GetBytes(serialNumber);

            SetParameter(parameter);
        }

        /// <summary>
        /// An empty reply becomes "00000", which ReceiveName then uses in its default name.
        /// </summary>
        private string ReceiveSerialNumber()
        {
            string strSerialNumber;

            Parameter parameter = GetParameter((int)ComIdentifier.SerialNumber);

            if (parameter.size == 0)
            {
                strSerialNumber = "00000";
            }
            else
            {
                strSerialNumber = Encoding.ASCII.GetString(parameter.value);
            }

            return strSerialNumber;
        }

        /// <summary>
        /// Same length-prefixed pair layout as SendSet, with site first and place second. Either
        /// string over 255 characters cancels the send.
        /// </summary>
        private void SendLocation(Location location)
        {
            int pos = 0;

            Parameter parameter = new Parameter();
            parameter.identifier = (int)ComIdentifier.Location;

            if ((location.site.Length > 255) || (location.place.Length > 255))
            {
                return;
            }

            parameter.size = (byte)(location.site.Length + location.place.Length + 2);
            parameter.value = new byte[parameter.size];

            var nameByteArr = Encoding.ASCII.GetBytes(location.site);
            parameter.value[pos++] = (byte)(nameByteArr.Length & 0xff);
            for (int i = 0; i < nameByteArr.Length; i++)
            {
                parameter.value[pos++] = nameByteArr[i];
            }

            nameByteArr = Encoding.ASCII.GetBytes(location.place);
            parameter.value[pos++] = (byte)(nameByteArr.Length & 0xff);
            for (int i = 0; i < nameByteArr.Length; i++)
            {
                parameter.value[pos++] = nameByteArr[i];
            }

            SetParameter(parameter);
        }

        /// <summary>
        /// Mirror of ReceiveSet for site and place, giving "none" for both on an empty reply.
        /// </summary>
        private Location ReceiveLocation()
        {
            int pos = 0;
            Location location = new Location();
            Parameter parameter = GetParameter((int)ComIdentifier.Location);

            if (parameter.size == 0)
            {
                location.site = "none";
                location.place = "none";
            }
            else
            {
                byte[] nameByteArr = new byte[parameter.value[pos++]];
                for (int i = 0; i < nameByteArr.Length; i++)
                {
                    nameByteArr[i] = parameter.value[pos++];
                }
                location.site = Encoding.ASCII.GetString(nameByteArr);

                nameByteArr = new byte[parameter.value[pos++]];
                for (int i = 0; i < nameByteArr.Length; i++)
                {
                    nameByteArr[i] = parameter.value[pos++];
                }
                location.place = Encoding.ASCII.GetString(nameByteArr);
            }

            return location;
        }

        /// <summary>
        /// Packs maxVolume, currentVolume and count as three unsigned 32-bit big-endian values,
        /// most significant byte first. For example, maxVolume 3,000,000 (0x002DC6C0) becomes 00 2D
        /// C6 C0.
        /// </summary>
        private void SendDescaling(Descaling descaling)
        {
            int pos = 0;
            UInt32 data;
            Parameter parameter = new Parameter();
            parameter.identifier = (int)ComIdentifier.Descaling;
            parameter.size = (int)Size.Descaling;
            parameter.value = new byte[parameter.size];

            // Casting a negative int to UInt32 keeps its bit pattern, so the receiver's (int) cast
            // restores the same value.
            data = (UInt32)descaling.maxVolume;
            parameter.value[pos++] = (byte)(data >> 24);
            parameter.value[pos++] = (byte)(data >> 16);
            parameter.value[pos++] = (byte)(data >> 8);
            parameter.value[pos++] = (byte)(data);

            data = (UInt32)descaling.currentVolume;
            parameter.value[pos++] = (byte)(data >> 24);
            parameter.value[pos++] = (byte)(data >> 16);
            parameter.value[pos++] = (byte)(data >> 8);
            parameter.value[pos++] = (byte)(data);

            data = (UInt32)descaling.count;
            parameter.value[pos++] = (byte)(data >> 24);
            parameter.value[pos++] = (byte)(data >> 16);
            parameter.value[pos++] = (byte)(data >> 8);
            parameter.value[pos++] = (byte)(data);

            SetParameter(parameter);
        }

        /// <summary>
        /// Decodes only when the reply has exactly Size.Descaling bytes. Otherwise maxVolume
        /// defaults to 3,000,000, with currentVolume and count at 0.
        /// </summary>
        private Descaling ReceiveDescaling()
        {
            int pos = 0;
            UInt32 data;
            Descaling descaling = new Descaling();
            Parameter parameter = GetParameter((int)ComIdentifier.Descaling);

            if (parameter.size != (int)Size.Descaling)
            {
                descaling.maxVolume = 3_000_000;
                descaling.currentVolume = 0;
                descaling.count = 0;
            }
            else
            {
                data = 0;
                // Each byte is shifted into place and ORed in, rebuilding the big-endian value
                // that SendDescaling wrote.
                data |= (UInt32)(parameter.value[pos++] << 24);
                data |= (UInt32)(parameter.value[pos++] << 16);
                data |= (UInt32)(parameter.value[pos++] << 8);
                data |= (UInt32)(parameter.value[pos++]);
                descaling.maxVolume = (int)data;

                data = 0;
                data |= (UInt32)(parameter.value[pos++] << 24);
                data |= (UInt32)(parameter.value[pos++] << 16);
                data |= (UInt32)(parameter.value[pos++] << 8);
                data |= (UInt32)(parameter.value[pos++]);
                descaling.currentVolume = (int)data;

                data = 0;
                data |= (UInt32)(parameter.value[pos++] << 24);
                data |= (UInt32)(parameter.value[pos++] << 16);
                data |= (UInt32)(parameter.value[pos++] << 8);
                data |= (UInt32)(parameter.value[pos++]);
                descaling.count = (int)data;
            }

            return descaling;
        }

        /// <summary>
        /// Writes Kp, Ki and Kd, each multiplied by 1000, as big-endian UInt32 values, then one
        /// byte per OffsetArr entry. For Kp 0.025 the scaled value is 25, sent as 00 00 00 19.
        /// </summary>
        private void SendFlowControlSetting(FlowControlSetting flowControlSetting)
        {
            int pos = 0;
            UInt32 data;
            Parameter parameter = new Parameter();
            parameter.identifier = (int)ComIdentifier.FlowControlSetting;
            parameter.size = (int)Size.FlowControlSetting;
            parameter.value = new byte[(int)Size.FlowControlSetting];

            // The cast drops any fraction left after scaling, so precision is limited to
            // thousandths.
            data = (UInt32)(flowControlSetting.Kp * 1000);
            parameter.value[pos++] = (byte)(data >> 24);
            parameter.value[pos++] = (byte)(data >> 16);
            parameter.value[pos++] = (byte)(data >> 8);
            parameter.value[pos++] = (byte)(data);

            data = (UInt32)(flowControlSetting.Ki * 1000);
            parameter.value[pos++] = (byte)(data >> 24);
            parameter.value[pos++] = (byte)(data >> 16);
            parameter.value[pos++] = (byte)(data >> 8);
            parameter.value[pos++] = (byte)(data);

            data = (UInt32)(flowControlSetting.Kd * 1000);
            parameter.value[pos++] = (byte)(data >> 24);
            parameter.value[pos++] = (byte)(data >> 16);
            parameter.value[pos++] = (byte)(data >> 8);
            parameter.value[pos++] = (byte)(data);

            // Each offset goes out as a single byte, so only values from 0 to 255 come back
            // unchanged.
            for (var i = 0; i < flowControlSetting.OffsetArr.Length; i++)
            {
                parameter.value[pos++] = (byte)flowControlSetting.OffsetArr[i];
            }

            SetParameter(parameter);
        }

        /// <summary>
        /// On a size mismatch, returns a freshly constructed FlowControlSetting without decoding.
        /// Otherwise it divides each gain by 1000, turning 25 back into 0.025.
        /// </summary>
        private FlowControlSetting ReceiveFlowControlSetting()
        {
            int pos = 0;
            UInt32 data;
            FlowControlSetting flowControlSetting = new FlowControlSetting();
            Parameter parameter = GetParameter((int)ComIdentifier.FlowControlSetting);

            if (parameter.size != (int)Size.FlowControlSetting)
            {
                return flowControlSetting;
            }

            data = 0;
            data |= (UInt32)(parameter.value[pos++] << 24);
            data |= (UInt32)(parameter.value[pos++] << 16);
            data |= (UInt32)(parameter.value[pos++] << 8);
            data |= (UInt32)(parameter.value[pos++]);
            flowControlSetting.Kp = ((double)data / 1000);

            data = 0;
            data |= (UInt32)(parameter.value[pos++] << 24);
            data |= (UInt32)(parameter.value[pos++] << 16);
            data |= (UInt32)(parameter.value[pos++] << 8);
            data |= (UInt32)(parameter.value[pos++]);
            flowControlSetting.Ki = ((double)data / 1000);

            data = 0;
            data |= (UInt32)(parameter.value[pos++] << 24);
            data |= (UInt32)(parameter.value[pos++] << 16);
            data |= (UInt32)(parameter.value[pos++] << 8);
            data |= (UInt32)(parameter.value[pos++]);
            flowControlSetting.Kd = ((double)data / 1000);

            // The loop length comes from the new object's OffsetArr, so that length has to fit
            // within the offset bytes counted in Size.FlowControlSetting.
            for (var i = 0; i < flowControlSetting.OffsetArr.Length; i++)
            {
                flowControlSetting.OffsetArr[i] = parameter.value[pos++];
            }

            return flowControlSetting;
        }

        /// <summary>
        /// Accepts values above 0 and at most 10. The payload is one leading zero byte followed by
        /// the same scaled value written ten times, four bytes each; for 2.5 each slot holds 2500,
        /// sent as 00 00 09 C4.
        /// </summary>
        private void SendEFastCalibrationValue(double eFastCalibrationValue)
        {
            int pos = 0;
            UInt32 data;
            Parameter parameter = new Parameter();
            parameter.identifier = (int)ComIdentifier.EFastCalibrationValue;
            parameter.size = (int)Size.EFastCalibrationValue;
            parameter.value = new byte[parameter.size];

            if ((eFastCalibrationValue > 10) || (eFastCalibrationValue <= 0))
            {
                return;
            }

            parameter.value[pos++] = 0;     // madeDirty
            for (int i = 0; i < 10; i++)
            {
                data = (UInt32)(eFastCalibrationValue * 1000);
                parameter.value[pos++] = (byte)(data >> 24);
                parameter.value[pos++] = (byte)(data >> 16);
                parameter.value[pos++] = (byte)(data >> 8);
                parameter.value[pos++] = (byte)(data);
            }

            SetParameter(parameter);
        }

        /// <summary>
        /// Returns -1 when the reply length differs from Size.EFastCalibrationValue. Otherwise it
        /// skips the first byte and returns the mean of the ten values, each divided by 1000, so
        /// ten slots of 2500 give 2.5.
        /// </summary>
        private double ReceiveEFastCalibrationValue()
        {
            int pos = 0;
            UInt32 data;
            double average = 0;
            Parameter parameter = GetParameter((int)ComIdentifier.EFastCalibrationValue);

            if (parameter.size != (int)Size.EFastCalibrationValue)
            {
                return -1;
            }

            pos++;  // madeDirty
            for (int i = 0; i < 10; i++)
            {
                data = 0;
                data |= (UInt32)(parameter.value[pos++] << 24);
                data |= (UInt32)(parameter.value[pos++] << 16);
                data |= (UInt32)(parameter.value[pos++] << 8);
                data |= (UInt32)(parameter.value[pos++]);
                average += (double)data / 1000;
            }
            average /= 10;

            return average;
        }

        /// <summary>
        /// Drink and volume counters share one parameter of two big-endian 32-bit values, drink
        /// count first. Sending a new drink count re-sends the cached VolumeCounter in the second
        /// half, so the full payload is always written.
        /// </summary>
        private void SendDrinkCounter(int drinkCounter)
        {
            int pos = 0;
            UInt32 data;
            Parameter parameter = new Parameter();
            parameter.identifier = (int)ComIdentifier.DrinkVolumeCounter;
            parameter.size = (int)Size.DrinkVolumeCounter;
            parameter.value = new byte[parameter.size];

            data = (UInt32)drinkCounter;
            parameter.value[pos++] = (byte)(data >> 24);
            parameter.value[pos++] = (byte)(data >> 16);
            parameter.value[pos++] = (byte)(data >> 8);
            parameter.value[pos++] = (byte)(data);

            data = (UInt32)VolumeCounter;
            parameter.value[pos++] = (byte)(data >> 24);
            parameter.value[pos++] = (byte)(data >> 16);
            parameter.value[pos++] = (byte)(data >> 8);
            parameter.value[pos++] = (byte)(data);

            SetParameter(parameter);
        }

        /// <summary>
        /// Reads the first four bytes of the shared parameter and returns 0 on a wrong-size reply.
        /// The top byte is shifted into an int, so a value of 0x80 or more there gives a negative
        /// count.
        /// </summary>
        private int ReceiveDrinkCounter()
        {
            int pos = 0;
            int drinkCounter;
            Parameter parameter = GetParameter((int)ComIdentifier.DrinkVolumeCounter);

            if (parameter.size != (int)Size.DrinkVolumeCounter)
            {
                drinkCounter = 0;
            }
            else
            {
                drinkCounter = 0;
                drinkCounter |= parameter.value[pos++] << 24;
                drinkCounter |= parameter.value[pos++] << 16;
                drinkCounter |= parameter.value[pos++] << 8;
                drinkCounter |= parameter.value[pos++];
            }

            return drinkCounter;
        }

        /// <summary>
        /// Mirror of SendDrinkCounter: the cached DrinkCounter fills the first four bytes and the
        /// new volume fills the last four.
        /// </summary>
        private void SendVolumeCounter(int volumeCounter)
        {
            int pos = 0;
            UInt32 data;
            Parameter parameter = new Parameter();
            parameter.identifier = (int)ComIdentifier.DrinkVolumeCounter;
            parameter.size = (int)Size.DrinkVolumeCounter;
            parameter.value = new byte[parameter.size];

            data = (UInt32)DrinkCounter;
            parameter.value[pos++] = (byte)(data >> 24);
            parameter.value[pos++] = (byte)(data >> 16);
            parameter.value[pos++] = (byte)(data >> 8);
            parameter.value[pos++] = (byte)(data);

            data = (UInt32)volumeCounter;
            parameter.value[pos++] = (byte)(data >> 24);
            parameter.value[pos++] = (byte)(data >> 16);
            parameter.value[pos++] = (byte)(data >> 8);
            parameter.value[pos++] = (byte)(data);

            SetParameter(parameter);
        }

        /// <summary>
        /// Starts at offset 4 to read the second value of the shared parameter, using its own
        /// GetParameter call.
        /// </summary>
        private int ReceiveVolumeCounter()
        {
            int pos = 4;
            int volumeCounter;
            Parameter parameter = GetParameter((int)ComIdentifier.DrinkVolumeCounter);

            if (parameter.size != (int)Size.DrinkVolumeCounter)
            {
                volumeCounter = 0;
            }
            else
            {
                volumeCounter = 0;
                volumeCounter |= parameter.value[pos++] << 24;
                volumeCounter |= parameter.value[pos++] << 16;
                volumeCounter |= parameter.value[pos++] << 8;
                volumeCounter |= parameter.value[pos++];
            }

            return volumeCounter;
        }

        /// <summary>
        /// Only -5 to 5 inclusive is sent, as a big-endian 16-bit two's-complement value; -3 is
        /// 0xFFFD, sent as FF FD.
        /// </summary>
        private void SendTemperatureCorrection(int temperatureCorrection)
        {
            int pos = 0;

            if ((temperatureCorrection > 5) || (temperatureCorrection < -5))
            {
                return;
            }

            Int16 data;
            Parameter parameter = new Parameter();
            parameter.identifier = (int)ComIdentifier.TemperatureCorrection;
            parameter.size = (int)Size.TemperatureCorrection;
            parameter.value = new byte[parameter.size];

            data = (Int16)temperatureCorrection;
            parameter.value[pos++] = (byte)(data >> 8);
            parameter.value[pos++] = (byte)(data);

            SetParameter(parameter);
        }

        private int ReceiveTemperatureCorrection()
        {
            int pos = 0;
            int temperatureCorrection;
            Parameter parameter = GetParameter((int)ComIdentifier.TemperatureCorrection);

            if (parameter.size != (int)Size.TemperatureCorrection)
            {
                return 0;
            }

            // The Int16 casts keep the sign: FF FD gives (Int16)0xFF00, which is -256, and ORing
            // in 0xFD yields -3.
            temperatureCorrection = (Int16)((Int16)(0 | (Int16)(parameter.value[pos++] << 8)) | parameter.value[pos++]);

            return temperatureCorrection;
        }

        /// <summary>
        /// Only 0.8 to 1.2 inclusive is sent, scaled by 1000 into a big-endian UInt32; 0.9 becomes
        /// 900, sent as 00 00 03 84.
        /// </summary>
        private void SendFlowCorrection(double flowCorrection)
        {
            int pos = 0;

            if ((flowCorrection > 1.2) || (flowCorrection < 0.8))
            {
                return;
            }

            UInt32 data;

            Parameter parameter = new Parameter();
            parameter.identifier = (int)ComIdentifier.FlowCorrection;
            parameter.size = (int)Size.FlowCorrection;
            parameter.value = new byte[parameter.size];

            data = (UInt32)(flowCorrection * 1000);
            parameter.value[pos++] = (byte)(data >> 24);
            parameter.value[pos++] = (byte)(data >> 16);
            parameter.value[pos++] = (byte)(data >> 8);
            parameter.value[pos++] = (byte)(data);

            SetParameter(parameter);
        }

        /// <summary>
        /// Defaults to 1.0 on a wrong-size reply; otherwise divides the 32-bit value by 1000, so
        /// 900 reads back as 0.9.
        /// </summary>
        private double ReceiveFlowCorrection()
        {
            int pos = 0;
            double temperatureCorrection;
            Parameter parameter = GetParameter((int)ComIdentifier.FlowCorrection);

            if (parameter.size != (int)Size.FlowCorrection)
            {
                return 1.0;
            }

            temperatureCorrection = (double)(0
                | (UInt32)(parameter.value[pos++] << 24)
                | (UInt32)(parameter.value[pos++] << 16)
                | (UInt32)(parameter.value[pos++] << 8)
                | (UInt32)(parameter.value[pos++])
            ) / 1000;

            return temperatureCorrection;
        }

        /// <summary>
        /// Raw ASCII like the other version strings; over 255 characters nothing is sent.
        /// </summary>
        private void SendBootloaderVersion(string bootloaderVersion)
        {
            Parameter parameter = new Parameter();
            parameter.identifier = (int)ComIdentifier.BootloaderVersion;

            if (bootloaderVersion.Length > 255)
            {
                return;
            }

            parameter.size = (byte)(bootloaderVersion.Length);
            parameter.value = Encoding.ASCII.GetBytes(bootloaderVersion);

            SetParameter(parameter);
        }

        /// <summary>
        /// An empty reply yields "Undefined".
        /// </summary>
        private string ReceiveBootloaderVersion()
        {
            string bootloaderVersion;
            Parameter parameter = GetParameter((int)ComIdentifier.BootloaderVersion);

            if (parameter.size == 0)
            {
                bootloaderVersion = "Undefined";
            }
            else
            {
                bootloaderVersion = Encoding.ASCII.GetString(parameter.value);
            }

            return bootloaderVersion;
        }

        /// <summary>
        /// Writes 1 for true and 0 for false into the first byte of a Size.BootloaderRequest
        /// buffer.
        /// </summary>
        private void SendBootloaderRequest(bool bootloaderRequest)
        {
            Parameter parameter = new Parameter();
            parameter.identifier = (int)ComIdentifier.BootloaderRequest;
            parameter.size = (int)Size.BootloaderRequest;
            parameter.value = new byte[parameter.size];

            if (bootloaderRequest == true)
            {
                parameter.value[0] = 1;
            }
            else
            {
                parameter.value[0] = 0;
            }

            SetParameter(parameter);
        }

        /// <summary>
        /// Only an empty reply short-circuits to false; the expected size is not checked. Otherwise
        /// the result is true only when the first byte is exactly 1, and any other byte reads as
        /// false.
        /// </summary>
        private bool ReceiveBootloaderRequest()
        {
            Parameter parameter = GetParameter((int)ComIdentifier.BootloaderRequest);

            if (parameter.size == 0)
            {
                return false;
            }

            if (parameter.value[0] == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Casts the single byte to PhaseConfiguration when the reply has the expected size,
        /// otherwise returns unknown. A byte with no matching enum member is still cast and yields
        /// an unnamed value.
        /// </summary>
        private PhaseConfiguration ReceivePhaseConfiguration()
        {
            int pos = 0;
            PhaseConfiguration phaseConfiguration = PhaseConfiguration.unknown;
            Parameter parameter = GetParameter((int)ComIdentifier.PhaseConfiguration);

            if (parameter.size == (int)Size.PhaseConfiguration)
            {
                phaseConfiguration = (PhaseConfiguration)parameter.value[pos++];
            }

            return phaseConfiguration;
        }

    }
}
