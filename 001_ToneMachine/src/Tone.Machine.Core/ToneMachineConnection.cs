/*
 * Holds a network connection to one machine and mirrors its settings in the m-prefixed fields. The
 * constructor opens a ComInterface to the given IP address and reads each parameter once, in a
 * fixed order, through the Receive methods. Public properties return the cached values. Settable
 * ones first store the new value, then encode it and pass it to SetParameter. Each parameter
 * travels as an identifier byte, a size and a byte array: numbers are big-endian, strings are
 * ASCII, and fractional values are scaled by 1000 into unsigned integers. Reads that fail or
 * return an unexpected size fall back to fixed defaults, and UpgradeFirmware drives the firmware
 * transfer over the same interface.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace Tone.Machine.New
{
    public abstract class ToneMachineConnection
    {
        #region members
        private static object acctLock = new object();
        private const string broadcastMessage = "Tone03";

        private const string touch03DeviceTypeMessage = "Tone03";
        private const string touchEDeviceTypeMessage = "TouchE";

        private string mName;
        private string mSoftwareVersion;
        private string mCommunicationVersion;
        private string mSerialNumber;
        private Set mSet;
        private Location mLocation;
        private Descaling mDescaling;
        private FlowControlSetting mFlowControlSetting;
        private double mEFastCalibrationValue;
        private int mDrinkCounter;
        private int mVolumeCounter;
        private int mTemperatureCorrection;
        private double mFlowCorrection;
        private string mBootloaderVersion;
        private bool mBootloaderRequest;
        private PhaseConfiguration mPhaseConfiguration;

        private static Boolean debugPrint = true;
        #endregion

        #region enums
        /// <summary>
        /// Numeric codes sent as the parameter identifier byte. They are not contiguous. Code 9
        /// (drinkCounter) carries both the drink count and the volume count in one 8-byte value, so
        /// the volume counter has no code of its own.
        /// </summary>
        public enum ParameterIndentifiers
        {
            softwareVersion = 0,
            comsVersion = 1,
            name = 2, location = 3,
            set = 4,
            serialNumber = 5,
            eFastCalibrationValue = 10,
            flowControlSetting = 11,
            descaling = 15,
            drinkCounter = 9,
            temperatureCorrection = 13,
            flowCorrection = 14,
            bootloaderVersion = 16,
            bootloaderRequest = 17,
            phaseConfigruation = 22
        }
        #endregion

        #region structs
        /// <summary>
        /// One parameter as exchanged with ComInterface: identifier is a ParameterIndentifiers
        /// code, value holds the encoded bytes and size is expected to equal their count. A size of
        /// 0 with a null value is what GetParameter returns when both of its read attempts lose the
        /// connection.
        /// </summary>
        public struct Parameter
        {
            public Byte identifier;
            public Int32 size;
            public Byte[] value;
        }
        #endregion

        #region protected members
        /// <summary>
        /// Created and opened in the constructor and used by every Send and Receive method; being
        /// protected, derived classes reach the same connection.
        /// </summary>
        protected ComInterface comInterface;
        #endregion

        #region public members

        /// <summary>
        /// Get-only, so it is assigned once by the constructor and cannot change afterwards.
        /// </summary>
        public ToneMachineTypes MachineType { get; }
        public string IpAddress { get; set; }
        /// <summary>
        /// UTC time at which this object was constructed; only this class can reassign it.
        /// </summary>
        public DateTimeOffset LifespanTime { get; private set; }
        /// <summary>
        /// Starts at construction time in UTC; the public setter lets callers move it forward.
        /// </summary>
        public DateTimeOffset BroadcastTime { get; set; }
        /// <summary>
        /// Stores and sends only when the new value differs by ordinal string comparison, so
        /// assigning the current name causes no traffic. SendName assigns mName again after
        /// sending.
        /// </summary>
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                if (value != mName)
                {
                    mName = value;
                    SendName(mName);
                }
            }
        }
        public string SoftwareVersion
        {
            get
            {
                return mSoftwareVersion;
            }
        }
        public string CommunicationVersion
        {
            get
            {
                return mCommunicationVersion;
            }
        }
        /// <summary>
        /// Sent only on change. The cache is updated before SendSerialNumber runs, so it holds the
        /// new value even when that method sends nothing because the value is longer than 6
        /// characters.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return mSerialNumber;
            }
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
        /// Two sets count as equal when both name and timeStamp match; only a change in either one
        /// is cached and passed to SendSet.
        /// </summary>
        public Set Set
        {
            get
            {
                return mSet;
            }
            set
            {    
                if(value.name != mSet.name 
                   || value.timeStamp != mSet.timeStamp)
                {
                    mSet = value;
                    SendSet(mSet);
                }
            }
        }
        /// <summary>
        /// Two locations count as equal when both site and place match; only a change in either one
        /// is cached and passed to SendLocation.
        /// </summary>
        public Location Location
        {
            get
            {
                return mLocation;
            }
            set
            {
                if(value.site != mLocation.site
                    || value.place != mLocation.place) 
                {
                    mLocation = value;
                    SendLocation(mLocation);
                }
            }
        }

        public Descaling Descaling {
            get
            {
                return mDescaling;
            }
        }

        /// <summary>
        /// Unlike the change-checking setters, this one caches and sends on every assignment, even
        /// when the value is the same.
        /// </summary>
        public FlowControlSetting FlowControlSetting
        { 
            get
            {
                return mFlowControlSetting;
            }
            set
            {
                mFlowControlSetting = value;
                SendFlowControlSetting(mFlowControlSetting);
            }
        }

        public double EFastCalibrationValue
        {
            get
            {
                return mEFastCalibrationValue;
            }
        }

        public int DrinkCounter
        {
            get
            {
                return mDrinkCounter;
            }
        }

        public int VolumeCounter
        {
            get
            {
                return mVolumeCounter;
            }
        }

        /// <summary>
        /// Sent only on change. SendTemperatureCorrection transmits nothing for values outside
        /// -5..5, while the cache keeps whatever was assigned.
        /// </summary>
        public int TemperatureCorrection
        {
            get
            {
                return mTemperatureCorrection;
            }
            set
            {
                if(value != mTemperatureCorrection)
                {
                    mTemperatureCorrection = value;
                    SendTemperatureCorrection(mTemperatureCorrection);
                }
            }
        }

        /// <summary>
        /// Compared with exact double equality. SendFlowCorrection transmits only values within
        /// 0.8..1.2, while the cache keeps whatever was assigned.
        /// </summary>
        public double FlowCorrection
        {
            get
            {
                return mFlowCorrection;
            }
            set
            {
                if(value != mFlowCorrection)
                {
                    mFlowCorrection = value;
                    SendFlowCorrection(mFlowCorrection);
                }
            }
        }

        public string BootloaderVersion
        {
            get
            {
                return mBootloaderVersion; 
            }
        }

        /// <summary>
        /// Sends on every assignment; SendBootloaderRequest encodes true as byte 1 and false as
        /// byte 0.
        /// </summary>
        public bool BootloaderRequest
        {
            get
            {
                return mBootloaderRequest;
            }
            set
            {
                mBootloaderRequest = value;
                SendBootloaderRequest(mBootloaderRequest);
            }
        }

        public PhaseConfiguration PhaseConfiguration
        {
            get
            {
                return mPhaseConfiguration;
            }
        }


        #endregion public members

        #region constructore
        /// <summary>
        /// Fills every cached field synchronously, so construction blocks on up to two read
        /// attempts per parameter. The serial number and bootloader request are read before the
        /// name because ReceiveName builds its default from mSerialNumber and appends a suffix when
        /// mBootloaderRequest is true. Reading them later would give a default name without the
        /// serial number and without the suffix.
        /// </summary>
        public ToneMachineConnection(string ipAddress, ToneMachineTypes machineType)
        {
            IpAddress = ipAddress;
            MachineType = machineType;

            LifespanTime = new DateTimeOffset(DateTime.UtcNow);
            BroadcastTime = new DateTimeOffset(DateTime.UtcNow);

            // The interface has to be open before the first GetParameter call below.
            comInterface = new ComInterface(IpAddress);
            comInterface.Open();
            
            mSerialNumber = ReceiveSerialNumber();
            mBootloaderRequest = ReceiveBootloaderRequest();
            mName = ReceiveName();
            mSoftwareVersion = ReceiveSoftwareVersion();
            mCommunicationVersion = ReceiveCommunicationVersion();

            mSet = ReceiveSet();
            mLocation = ReceiveLocation();

            mDescaling = ReceiveDescaling();
            mFlowControlSetting = ReceiveFlowControlSetting();
            mEFastCalibrationValue = ReceiveEFastCalibrationValue();

            // Both counters come from the same drinkCounter parameter, which is read twice: its
            // first word is the drink count and its second the volume count.
            mDrinkCounter = ReceiveDrinkCounter();
            mVolumeCounter = ReceiveVolumeCounter();

            mTemperatureCorrection = ReceiveTemperatureCorrection();
            mFlowCorrection = ReceiveFlowCorrection();

            mBootloaderVersion = ReceiveBootloaderVersion();
            mPhaseConfiguration = ReceivePhaseConfiguration();
        }
        #endregion constructor

        #region public methods
        /// <summary>
        /// Polls IsReadyForFirmwareUpgrade for up to 20 seconds (20 * 1000 ms), then writes,
        /// verifies and activates the given pages in that order. A ConnectionLostException in any
        /// of those three steps is rethrown as a plain Exception without the original as inner
        /// exception. Other exception types pass through unchanged.
        /// </summary>
        public void UpgradeFirmware(List<byte[]> firmwarePages)
        {
            // SpinUntil re-evaluates the condition until it returns true or the timeout elapses,
            // so RequestFirmwareUpgrade may be sent many times.
            if (!SpinWait.SpinUntil(() => IsReadyForFirmwareUpgrade(), 20 * 1000))
                throw new Exception("Not ready for firmware update");
            Console.WriteLine("Ready for firmware upgrade");

            try
            {
                comInterface.UpgradeFirmware(firmwarePages);
                comInterface.CheckFirmware(firmwarePages);
                comInterface.ActivateFirmware();
            }
            catch (ConnectionLostException e)
            {
                throw new Exception("Firmware update failed, lost connection");
            }
            Console.WriteLine("Successfully written new firmware");
        }
        #endregion public methods

        #region communication flow methods

        /// <summary>
        /// Reports ready as soon as RequestFirmwareUpgrade completes without a
        /// ConnectionLostException. Other exception types propagate out of SpinUntil and
        /// UpgradeFirmware.
        /// </summary>
        private bool IsReadyForFirmwareUpgrade()
        {
            try
            {
                comInterface.RequestFirmwareUpgrade();
                return true;
            }
            catch (ConnectionLostException e)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends a single parameter and swallows ConnectionLostException. Callers get no sign that
        /// a write was lost, and the fields they already cached are not rolled back.
        /// </summary>
        protected void SetParameter(Parameter parameter)
        {
            try
            {
                comInterface.SendParameter(new[] {parameter});
            }
            catch (ConnectionLostException exeption)
            {
                return;
            }
        }

        /// <summary>
        /// Reads a parameter with one retry: the first ConnectionLostException is ignored and the
        /// read is repeated. If the second attempt also loses the connection, it returns a
        /// parameter with the requested identifier, size 0 and a null value. Every Receive method
        /// checks size before reading value, so this result becomes that method's default. Other
        /// exception types are not caught.
        /// </summary>
        protected Parameter GetParameter(int identifier)
        {
            Parameter parameter;
            try
            {
                parameter = comInterface.ReadParameter(identifier);
                return parameter;
            }
            catch (ConnectionLostException exeption)
            {

            }
            // Try again.
            try
            {
                parameter = comInterface.ReadParameter(identifier);
                return parameter;
            }
            catch (ConnectionLostException exeption)
            {

            }

            // Reached only when both attempts failed; the struct local is filled field by field to
            // form the empty result.
            parameter.identifier = (byte)identifier;
            parameter.size = 0;
            parameter.value = null;
            return parameter;
        }
        #endregion communication flow methods

        #region parameter
        /// <summary>
        /// Encodes the set as two length-prefixed ASCII strings: name length, name bytes, timestamp
        /// length, timestamp bytes. For name "A1" and timestamp "T", the size is 2 + 1 + 2 = 5 and
        /// the value is 02 'A' '1' 01 'T'. Names over 255 characters return without sending, since
        /// their length would not fit the one-byte prefix.
        /// </summary>
        private void SendSet(Set set)
        {
            int offset = 0;
            Parameter setParameter = new Parameter();
            setParameter.identifier = (byte)ParameterIndentifiers.set;

            if (set.name.Length > 255)
                return;

            // The total is cast to byte, so for size to match the bytes written below, name,
            // timestamp and the two prefixes together must stay within 255 bytes.
            setParameter.size = (byte)(set.name.Length + set.timeStamp.Length + 2);
            setParameter.value = new byte[setParameter.size];

            // For ASCII text, the byte count equals the string length used when computing size
            // above.
            var temp = Encoding.ASCII.GetBytes(set.name);

            setParameter.value[offset++] = (byte)temp.Length;
            for (var i = 0; i < temp.Length; i++)
            {
                setParameter.value[offset++] = temp[i];
            }

            temp = Encoding.ASCII.GetBytes(set.timeStamp);

            setParameter.value[offset++] = (byte)temp.Length;
            for (var i = 0; i < temp.Length; i++)
            {
                setParameter.value[offset++] = temp[i];
            }

            SetParameter(setParameter);
        }

        /// <summary>
        /// Parses the layout SendSet writes: a length byte and that many name bytes, then a length
        /// byte and the timestamp bytes. An empty parameter (size 0) yields "none" for both fields.
        /// </summary>
        private Set ReceiveSet()
        {
            int offset = 0;
            Set set = new Set();

            Parameter setParameter = GetParameter((int)ParameterIndentifiers.set);

            if (setParameter.size == 0)
            {
                set.name = "none";
                set.timeStamp = "none";
            }
            else
            {
                // The first byte sizes the buffer. For 02 'A' '1' 01 'T', it creates a 2-byte
                // buffer and copies 'A' '1', which leaves offset at 3, on the timestamp length
                // byte.
                byte[] temp = new byte[setParameter.value[offset++]];
                for (var i = 0; i < temp.Length; i++)
                {
                    temp[i] = setParameter.value[offset++];
                }
                set.name = Encoding.ASCII.GetString(temp);

                temp = new byte[setParameter.value[offset++]];
                for (var i = 0; i < temp.Length; i++)
                {
                    temp[i] = setParameter.value[offset++];
                }
                set.timeStamp = Encoding.ASCII.GetString(temp);
            }

            return set;
        }

        /// <summary>
        /// Sends the name as raw ASCII bytes with no length prefix, with size equal to the
        /// character count. Names over 255 characters return without sending.
        /// </summary>
        private void SendName(string name)
        {
            Parameter nameParameter = new Parameter();
            nameParameter.identifier = (byte)ParameterIndentifiers.name;

            if (name.Length > 255)
                return;

            nameParameter.size = (byte)name.Length;
            nameParameter.value = Encoding.ASCII.GetBytes(name);
            SetParameter(nameParameter);
            mName = name;
        }

        /// <summary>
        /// An empty parameter yields "Touch03_" followed by the cached serial number. A pending
        /// bootloader request appends "_NoFW" to whichever name was chosen. With serial "12345", no
        /// stored name and a request pending, the result is "Touch03_12345_NoFW".
        /// </summary>
        private string ReceiveName()
        {
            string name;

            Parameter nameParameter = GetParameter((int)ParameterIndentifiers.name);
            if (nameParameter.size == 0)
            {
                name = "Touch03_" + mSerialNumber;
            }
            else
            {
                name = Encoding.ASCII.GetString(nameParameter.value);
            }
            if (mBootloaderRequest)
            {
                name = name + "_NoFW";
            }
            return name;
        }

        /// <summary>
        /// Same encoding as SendName: raw ASCII bytes, size equal to the length, and nothing sent
        /// above 255 characters.
        /// </summary>
        private void SendSoftwareVersion(string softwareVersion)
        {                                 
            Parameter softwareVersionParameter = new Parameter();
            softwareVersionParameter.identifier = (byte)ParameterIndentifiers.softwareVersion;

            if (softwareVersion.Length > 255)
                return;

            softwareVersionParameter.size = (byte)softwareVersion.Length;
            softwareVersionParameter.value = Encoding.ASCII.GetBytes(softwareVersion);

            SetParameter(softwareVersionParameter);
        }

        /// <summary>
        /// Returns "Undefined" for an empty parameter; otherwise decodes the whole value as ASCII.
        /// </summary>
        private string ReceiveSoftwareVersion()
        {
            Parameter softwareVersionParameter = GetParameter((int)ParameterIndentifiers.softwareVersion);

            if (softwareVersionParameter.size == 0)
            {
                return "Undefined";
            }
            return Encoding.ASCII.GetString(softwareVersionParameter.value);
        }

        /// <summary>
        /// Same raw ASCII encoding and 255-character limit as SendName, under the comsVersion
        /// identifier.
        /// </summary>
        private void SendCommunicationVersion(string comVersion)
        {
            Parameter comVersionParameter = new Parameter();
            comVersionParameter.identifier = (byte)ParameterIndentifiers.comsVersion;

            if (comVersion.Length > 255)
                return;

            comVersionParameter.size = (byte)comVersion.Length;
            comVersionParameter.value = Encoding.ASCII.GetBytes(comVersion);

            SetParameter(comVersionParameter);
        }

        /// <summary>
        /// Returns "Undefined" for an empty parameter; otherwise decodes the whole value as ASCII.
        /// </summary>
        private string ReceiveCommunicationVersion()
        {
            Parameter comVersionParameter = GetParameter((int)ParameterIndentifiers.comsVersion);
            if (comVersionParameter.size == 0)
            {
                return "Undefined";
            }
            return Encoding.ASCII.GetString(comVersionParameter.value);
        }

        /// <summary>
        /// Same raw ASCII encoding, but limited to 6 characters; longer values return without
        /// sending.
        /// </summary>
        private void SendSerialNumber(string serialNumber)
        {
            Parameter serialNumberParameter = new Parameter();
            serialNumberParameter.identifier = (byte)ParameterIndentifiers.serialNumber;
            
            if (serialNumber.Length > 6)
                return;

            serialNumberParameter.size = (byte)serialNumber.Length;
            serialNumberParameter.value = Encoding.ASCII.GetBytes(serialNumber);

            SetParameter(serialNumberParameter);
        }
        
        /// <summary>
        /// Falls back to "00000" for an empty parameter; ReceiveName uses this result in its
        /// default name.
        /// </summary>
        private string ReceiveSerialNumber()
        {
            Parameter serialNumberParameter = GetParameter((int)ParameterIndentifiers.serialNumber);
            if (serialNumberParameter.size == 0)
            {
                return "00000";
            }
            return Encoding.ASCII.GetString(serialNumberParameter.value);
        }

        /// <summary>
        /// Same two length-prefixed ASCII strings as SendSet, with site first and place second;
        /// either string over 255 characters stops the send.
        /// </summary>
        private void SendLocation(Location location)
        {
            int offset = 0;
            Parameter locationParameter = new Parameter();
            locationParameter.identifier = (byte)ParameterIndentifiers.location;

            if (location.site.Length > 255 || location.place.Length > 255)
                return;

            locationParameter.size = (byte)(location.site.Length + location.place.Length + 2);
            locationParameter.value = new byte[locationParameter.size];

            var temp = Encoding.ASCII.GetBytes(location.site);

            locationParameter.value[offset++] = (byte)temp.Length;
            for (var i = 0; i < temp.Length; i++)
            {
                locationParameter.value[offset++] = temp[i];
            }

            temp = Encoding.ASCII.GetBytes(location.place);

            locationParameter.value[offset++] = (byte)temp.Length;
            for (var i = 0; i < temp.Length; i++)
            {
                locationParameter.value[offset++] = temp[i];
            }

            SetParameter(locationParameter);
        }

        /// <summary>
        /// Mirrors ReceiveSet: a length byte and the site bytes, then a length byte and the place
        /// bytes. An empty parameter gives "none" for both fields.
        /// </summary>
        private Location ReceiveLocation()
        {
            int offset = 0;
            Location location = new Location();

            Parameter locationParameter = GetParameter((int)ParameterIndentifiers.location);

            if (locationParameter.size == 0)
            {
                location.site = "none";
                location.place = "none";
            }
            else
            {
                byte[] temp = new byte[locationParameter.value[offset++]];
                for (var i = 0; i < temp.Length; i++)
                {
                    temp[i] = locationParameter.value[offset++];
                }
                location.site = Encoding.ASCII.GetString(temp);

                temp = new byte[locationParameter.value[offset++]];
                for (var i = 0; i < temp.Length; i++)
                {
                    temp[i] = locationParameter.value[offset++];
                }
                location.place = Encoding.ASCII.GetString(temp);
            }

            return location;
        }

        /// <summary>
        /// Packs maxVolume, currentVolume and count as three 4-byte big-endian words (3 * 4 = 12
        /// bytes). Each int is reinterpreted as uint, so negative values keep their
        /// two's-complement bits. For example, 3,000,000 becomes 00 2D C6 C0.
        /// </summary>
        private void SendDescaling(Descaling descaling)
        {
            int offset = 0;
            uint value;

            Parameter descallingParameter = new Parameter();
            descallingParameter.identifier = (byte)ParameterIndentifiers.descaling;

            descallingParameter.size = 3 * 4;
            descallingParameter.value = new byte[descallingParameter.size];

            value = (uint)descaling.maxVolume;
            // Shifting by 24, 16, 8 and 0 and truncating to byte emits the most significant byte
            // first.
            descallingParameter.value[offset++] = (byte)(value >> 24);
            descallingParameter.value[offset++] = (byte)(value >> 16);
            descallingParameter.value[offset++] = (byte)(value >> 8);
            descallingParameter.value[offset++] = (byte)(value >> 0);

            value = (uint)descaling.currentVolume;
            descallingParameter.value[offset++] = (byte)(value >> 24);
            descallingParameter.value[offset++] = (byte)(value >> 16);
            descallingParameter.value[offset++] = (byte)(value >> 8);
            descallingParameter.value[offset++] = (byte)(value >> 0);

            value = (uint)descaling.count;
            descallingParameter.value[offset++] = (byte)(value >> 24);
            descallingParameter.value[offset++] = (byte)(value >> 16);
            descallingParameter.value[offset++] = (byte)(value >> 8);
            descallingParameter.value[offset++] = (byte)(value >> 0);

            SetParameter(descallingParameter);
        }

        /// <summary>
        /// Any size other than 12 produces the default: maxVolume 3,000,000 with current volume and
        /// count at 0. Otherwise each word is rebuilt by OR-ing its bytes back into place, and the
        /// uint-to-int cast restores negative values.
        /// </summary>
        private Descaling ReceiveDescaling()
        {
            int offset = 0;
            uint value;
            Descaling descaling = new Descaling();

            Parameter descallingParameter = GetParameter((int)ParameterIndentifiers.descaling);
            if (descallingParameter.size != (3 * 4))
            {
                descaling.maxVolume = 3000 * 1000;
                descaling.currentVolume = 0;
                descaling.count = 0;
            }
            else
            {
                value = 0;
                value |= (uint)(descallingParameter.value[offset++] << 24);
                value |= (uint)(descallingParameter.value[offset++] << 16);
                value |= (uint)(descallingParameter.value[offset++] << 8);
                value |= (uint)(descallingParameter.value[offset++] << 0);
                descaling.maxVolume = (int)value;

                value = 0;
                value |= (uint)(descallingParameter.value[offset++] << 24);
                value |= (uint)(descallingParameter.value[offset++] << 16);
                value |= (uint)(descallingParameter.value[offset++] << 8);
                value |= (uint)(descallingParameter.value[offset++] << 0);
                descaling.currentVolume = (int)value;

                value = 0;
                value |= (uint)(descallingParameter.value[offset++] << 24);
                value |= (uint)(descallingParameter.value[offset++] << 16);
                value |= (uint)(descallingParameter.value[offset++] << 8);
                value |= (uint)(descallingParameter.value[offset++] << 0);
                descaling.count = (int)value;
            }

            return descaling;
        }

        /// <summary>
        /// Uses a fixed 22-byte layout: Kp, Ki and Kd each multiplied by 1000 and written as 4-byte
        /// big-endian words (12 bytes), then one byte per OffsetArr entry in the remaining 10
        /// bytes. Kp 2.5 becomes 2500 = 00 00 09 C4. The cast to uint truncates, so digits beyond
        /// the third decimal are dropped.
        /// </summary>
        private void SendFlowControlSetting(FlowControlSetting flowControlSetting)
        {
            int offset = 0;
            uint value;

            Parameter flowControlSettingParameter = new Parameter();
            flowControlSettingParameter.identifier = (byte)ParameterIndentifiers.flowControlSetting;

            flowControlSettingParameter.size = 22;
            flowControlSettingParameter.value = new byte[22];

            value = (uint)(flowControlSetting.Kp * 1000);
            flowControlSettingParameter.value[offset++] = (byte)(value >> 24);
            flowControlSettingParameter.value[offset++] = (byte)(value >> 16);
            flowControlSettingParameter.value[offset++] = (byte)(value >> 8);
            flowControlSettingParameter.value[offset++] = (byte)(value >> 0);

            value = (uint)(flowControlSetting.Ki * 1000);
            flowControlSettingParameter.value[offset++] = (byte)(value >> 24);
            flowControlSettingParameter.value[offset++] = (byte)(value >> 16);
            flowControlSettingParameter.value[offset++] = (byte)(value >> 8);
            flowControlSettingParameter.value[offset++] = (byte)(value >> 0);

            value = (uint)(flowControlSetting.Kd * 1000);
            flowControlSettingParameter.value[offset++] = (byte)(value >> 24);
            flowControlSettingParameter.value[offset++] = (byte)(value >> 16);
            flowControlSettingParameter.value[offset++] = (byte)(value >> 8);
            flowControlSettingParameter.value[offset++] = (byte)(value >> 0);

            for (int i = 0; i < flowControlSetting.OffsetArr.Length; i++)
            {
                flowControlSettingParameter.value[offset++] = (byte)(flowControlSetting.OffsetArr[i]);
            }

            SetParameter(flowControlSettingParameter);
        }

        /// <summary>
        /// Returns a default-constructed FlowControlSetting when size is not 22. Otherwise it
        /// divides each word by 1000.0, so 00 00 09 C4 gives 2500 / 1000.0 = 2.5. It then copies
        /// OffsetArr.Length bytes starting at offset 12.
        /// </summary>
        private FlowControlSetting ReceiveFlowControlSetting()
        {
            int offset = 0;
            uint value;
            FlowControlSetting cSetting = new FlowControlSetting();

            Parameter flowControlSettingParameter = GetParameter((int)ParameterIndentifiers.flowControlSetting);
            if (flowControlSettingParameter.size != 22)
            {
                return cSetting;
            }

            value = 0;
            value |= (uint)(flowControlSettingParameter.value[offset++] << 24);
            value |= (uint)(flowControlSettingParameter.value[offset++] << 16);
            value |= (uint)(flowControlSettingParameter.value[offset++] << 8);
            value |= (uint)(flowControlSettingParameter.value[offset++] << 0);
            cSetting.Kp = value / 1000.0;

            value = 0;
            value |= (uint)(flowControlSettingParameter.value[offset++] << 24);
            value |= (uint)(flowControlSettingParameter.value[offset++] << 16);
            value |= (uint)(flowControlSettingParameter.value[offset++] << 8);
            value |= (uint)(flowControlSettingParameter.value[offset++] << 0);
            cSetting.Ki = value / 1000.0;

            value = 0;
            value |= (uint)(flowControlSettingParameter.value[offset++] << 24);
            value |= (uint)(flowControlSettingParameter.value[offset++] << 16);
            value |= (uint)(flowControlSettingParameter.value[offset++] << 8);
            value |= (uint)(flowControlSettingParameter.value[offset++] << 0);
            cSetting.Kd = value / 1000.0;

            for (int i = 0; i < cSetting.OffsetArr.Length; i++)
            {
                cSetting.OffsetArr[i] = flowControlSettingParameter.value[offset++];
            }
            return cSetting;
        }

        /// <summary>
        /// Values outside (0, 10] return without sending. The 45-byte value (11 * 4 + 1) starts
        /// with a zero byte, then holds ten copies of the value times 1000 as big-endian words.
        /// That fills bytes 0..40, and bytes 41..44 stay zero from array initialisation. For
        /// example, 1.5 is written ten times as 1500 = 00 00 05 DC.
        /// </summary>
        private void SendEFastCalibrationValue(double eFastCalibrationValue)
        {
            int offset = 0;
            uint value;

            Parameter calibrationValueParameter = new Parameter();
            calibrationValueParameter.identifier = (byte)ParameterIndentifiers.eFastCalibrationValue;
            calibrationValueParameter.size = 11*4+1;
            calibrationValueParameter.value = new byte[calibrationValueParameter.size];

            if(eFastCalibrationValue > 10 || eFastCalibrationValue <= 0)
                return;

            calibrationValueParameter.value[offset++] = 0;
            for(int i=0; i<10; i++)
            {
                value = (uint)(eFastCalibrationValue * 1000);
                calibrationValueParameter.value[offset++] = (byte)(value >> 24);
                calibrationValueParameter.value[offset++] = (byte)(value >> 16);
                calibrationValueParameter.value[offset++] = (byte)(value >> 8);
                calibrationValueParameter.value[offset++] = (byte)(value >> 0);
            }
            SetParameter(calibrationValueParameter);
        }

        /// <summary>
        /// Returns -1 unless size is 45. Skips the leading byte, divides each of the ten words by
        /// 1000 and averages them: ten words of 1500 give 15.0 / 10 = 1.5. The last four bytes are
        /// not read.
        /// </summary>
        private double ReceiveEFastCalibrationValue()
        {
            int offset = 0;
            uint value;
            double eFastCalibrationValue = 0.0;

            Parameter calibrationValueParameter = GetParameter((int)ParameterIndentifiers.eFastCalibrationValue);
            if (calibrationValueParameter.size != 11*4+1)
            {
                return -1;
            }

            offset += 1;
            for (int i = 0; i < 10; i++)
            {
                value = 0;
                value |= (uint)(calibrationValueParameter.value[offset++] << 24);
                value |= (uint)(calibrationValueParameter.value[offset++] << 16);
                value |= (uint)(calibrationValueParameter.value[offset++] << 8);
                value |= (uint)(calibrationValueParameter.value[offset++] << 0);
                eFastCalibrationValue += ((double)value) / 1000;
            }
            eFastCalibrationValue /= 10;
            return eFastCalibrationValue;
        }

        /// <summary>
        /// Both counters share the drinkCounter identifier. The new drink count goes in the first
        /// big-endian word and the cached VolumeCounter in the second, so the volume count sent is
        /// whatever is currently cached.
        /// </summary>
        private void SendDrinkCounter(int drinkCounter)
        {
            int offset = 0;
            uint value;

            Parameter drinkCounterParameter = new Parameter();
            drinkCounterParameter.identifier = (byte)ParameterIndentifiers.drinkCounter;
            drinkCounterParameter.size = 2 * 4;
            drinkCounterParameter.value = new byte[drinkCounterParameter.size];

            value = (uint)drinkCounter;
            drinkCounterParameter.value[offset++] = (byte)(value >> 24);
            drinkCounterParameter.value[offset++] = (byte)(value >> 16);
            drinkCounterParameter.value[offset++] = (byte)(value >> 8);
            drinkCounterParameter.value[offset++] = (byte)(value >> 0);

            value = (uint)(VolumeCounter);
            drinkCounterParameter.value[offset++] = (byte)(value >> 24);
            drinkCounterParameter.value[offset++] = (byte)(value >> 16);
            drinkCounterParameter.value[offset++] = (byte)(value >> 8);
            drinkCounterParameter.value[offset++] = (byte)(value >> 0);

            SetParameter(drinkCounterParameter);
        }

        /// <summary>
        /// Reads only the first word of the 8-byte parameter; any other size gives 0. The byte
        /// shifted by 24 lands in the sign bit, so a first byte of 0x80 or more yields a negative
        /// count.
        /// </summary>
        private int ReceiveDrinkCounter()
        {
            int offset = 0;
            int counter;

            Parameter drinkCounterParameter = GetParameter((int)ParameterIndentifiers.drinkCounter);
            if (drinkCounterParameter.size != 8)
            {
                counter = 0;
            }
            else
            {
                counter = 0;
                counter |= drinkCounterParameter.value[offset++] << 24;
                counter |= drinkCounterParameter.value[offset++] << 16;
                counter |= drinkCounterParameter.value[offset++] << 8;
                counter |= drinkCounterParameter.value[offset++] << 0;
            }

            return counter;
        }

        /// <summary>
        /// Mirror of SendDrinkCounter, with the same identifier and layout: the cached DrinkCounter
        /// goes first and the new volume count second.
        /// </summary>
        private void SendVolumeCounter(int volumeCounter)
        {
            int offset = 0;
            uint value;

            Parameter volumeCounterParameter = new Parameter();
            volumeCounterParameter.identifier = (byte)ParameterIndentifiers.drinkCounter;
            volumeCounterParameter.size = 2 * 4;
            volumeCounterParameter.value = new byte[volumeCounterParameter.size];

            value = (uint)DrinkCounter;
            volumeCounterParameter.value[offset++] = (byte)(value >> 24);
            volumeCounterParameter.value[offset++] = (byte)(value >> 16);
            volumeCounterParameter.value[offset++] = (byte)(value >> 8);
            volumeCounterParameter.value[offset++] = (byte)(value >> 0);

            value = (uint)(volumeCounter);
            volumeCounterParameter.value[offset++] = (byte)(value >> 24);
            volumeCounterParameter.value[offset++] = (byte)(value >> 16);
            volumeCounterParameter.value[offset++] = (byte)(value >> 8);
            volumeCounterParameter.value[offset++] = (byte)(value >> 0);

            SetParameter(volumeCounterParameter);
        }

        /// <summary>
        /// Starts at offset 4 (1 * 4) to read the second word of the same parameter
        /// ReceiveDrinkCounter reads, which costs a separate round trip.
        /// </summary>
        private int ReceiveVolumeCounter()
        {
            int offset = 1 * 4;
            int counter;

            Parameter volumeCounterParameter = GetParameter((int)ParameterIndentifiers.drinkCounter);
            if (volumeCounterParameter.size != 8)
            {
                counter = 0;
            }
            else
            {
                counter = 0;
                counter |= volumeCounterParameter.value[offset++] << 24;
                counter |= volumeCounterParameter.value[offset++] << 16;
                counter |= volumeCounterParameter.value[offset++] << 8;
                counter |= volumeCounterParameter.value[offset++] << 0;
            }

            return counter;
        }

        /// <summary>
        /// Accepts -5..5 only; values outside return without sending. Encodes the value as 16-bit
        /// two's-complement big-endian, so -3 becomes FF FD and 3 becomes 00 03.
        /// </summary>
        private void SendTemperatureCorrection(int temperatureCorrection)
        {
            int offset = 0;
            short value;

            Parameter temperatureCorrectionParameter = new Parameter();
            temperatureCorrectionParameter.identifier = (byte)ParameterIndentifiers.temperatureCorrection;
            temperatureCorrectionParameter.size = 2;
            temperatureCorrectionParameter.value = new byte[2];

            if(temperatureCorrection > 5 || temperatureCorrection < -5)
                return;

            value = (short)temperatureCorrection;
            temperatureCorrectionParameter.value[offset++] = (byte)(value >> 8);
            temperatureCorrectionParameter.value[offset++] = (byte)(value >> 0);

            SetParameter(temperatureCorrectionParameter);
        }

        /// <summary>
        /// Any size other than 2 gives 0. The high byte is shifted and cast to short, so its sign
        /// extends into the int. For FF FD, (short)0xFF00 is -256, and OR-ing 253 yields -3.
        /// </summary>
        private int ReceiveTemperatureCorrection()
        {
            int offset = 0;
            int temperatureCorrection;

            Parameter temperatureCorrectionParameter = GetParameter((int)ParameterIndentifiers.temperatureCorrection);
            if (temperatureCorrectionParameter.size != (2))
            {
                return 0;
            }

            temperatureCorrection = 0;
            temperatureCorrection |= (short)(temperatureCorrectionParameter.value[offset++] << 8);
            temperatureCorrection |= (short)(temperatureCorrectionParameter.value[offset++] << 0);
            return temperatureCorrection;
        }

        /// <summary>
        /// Accepts 0.8..1.2 only, returning without sending otherwise. The value is multiplied by
        /// 1000 and truncated to a 4-byte big-endian uint, so 1.125 becomes 1125 = 00 00 04 65.
        /// </summary>
        private void SendFlowCorrection(double flowCorrection)
        {
            int offset = 0;
            uint value;

            Parameter flowCorrectionParameter = new Parameter();
            flowCorrectionParameter.identifier = (byte)ParameterIndentifiers.flowCorrection;
            flowCorrectionParameter.size = 4;
            flowCorrectionParameter.value = new byte[4];

            if(flowCorrection > 1.2 || flowCorrection < 0.8)
                return;

            value = (uint)(flowCorrection*1000);
            flowCorrectionParameter.value[offset++] = (byte)(value >> 24);
            flowCorrectionParameter.value[offset++] = (byte)(value >> 16);
            flowCorrectionParameter.value[offset++] = (byte)(value >> 8);
            flowCorrectionParameter.value[offset++] = (byte)(value >> 0);

            SetParameter(flowCorrectionParameter);
        }

        /// <summary>
        /// Any size other than 4 gives 1.0; otherwise 00 00 04 65 decodes to 1125 / 1000.0 = 1.125.
        /// </summary>
        private double ReceiveFlowCorrection()
        {
            int offset = 0;
            uint value;
            double flowCorrection;

            Parameter flowCorrectionParameter = GetParameter((int)ParameterIndentifiers.flowCorrection);
            if (flowCorrectionParameter.size != 4)
            {
                return 1.0;
            }

            value = (uint)(
                    (flowCorrectionParameter.value[offset++] << 24)
                    | (flowCorrectionParameter.value[offset++] << 16)
                    | (flowCorrectionParameter.value[offset++] << 8)
                    | (flowCorrectionParameter.value[offset++] << 0));
            flowCorrection = (double)value / 1000.0;

            return flowCorrection;
        }

        /// <summary>
        /// Same raw ASCII encoding and 255-character limit as SendName, under the bootloaderVersion
        /// identifier.
        /// </summary>
        private void SendBootloaderVersion(string bootloaderVersion)
        {
            Parameter bootloaderVersionParameter = new Parameter();
            bootloaderVersionParameter.identifier = (byte)ParameterIndentifiers.bootloaderVersion;

            if (bootloaderVersion.Length > 255)
                return;

            bootloaderVersionParameter.size = (byte)bootloaderVersion.Length;
            bootloaderVersionParameter.value = Encoding.ASCII.GetBytes(bootloaderVersion);

            SetParameter(bootloaderVersionParameter);
        }

        /// <summary>
        /// Returns "Undefined" for an empty parameter; otherwise decodes the whole value as ASCII.
        /// </summary>
        private string ReceiveBootloaderVersion()
        {
            Parameter bootloaderVersionParameter = GetParameter((int)ParameterIndentifiers.bootloaderVersion);

            if (bootloaderVersionParameter.size == 0)
            {
                return "Undefined";
            }
            return Encoding.ASCII.GetString(bootloaderVersionParameter.value);
        }

        private void SendBootloaderRequest(bool bootloaderRequest)
        {
            Parameter bootloaderRequestParameter = new Parameter();
            bootloaderRequestParameter.identifier = (byte)ParameterIndentifiers.bootloaderRequest;
            bootloaderRequestParameter.size = 1;
            bootloaderRequestParameter.value = new byte[1];

            if (bootloaderRequest)
            {
                bootloaderRequestParameter.value[0] = 1;
            }
            else
            {
                bootloaderRequestParameter.value[0] = 0;
            }

            SetParameter(bootloaderRequestParameter);
        }

        /// <summary>
        /// An empty parameter gives false; otherwise only a first byte of exactly 1 counts as true.
        /// </summary>
        private bool ReceiveBootloaderRequest()
        {
            Parameter bootloaderRequestParameter = GetParameter((int)ParameterIndentifiers.bootloaderRequest);

            if (bootloaderRequestParameter.size == 0)
            {
                return false;
            }

            if (bootloaderRequestParameter.value[0] == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts only a one-byte value, which is cast directly to PhaseConfiguration. Any other
        /// size, including the empty result of a failed read, yields PhaseConfiguration.unknown.
        /// </summary>
        private PhaseConfiguration ReceivePhaseConfiguration()
        {
            int offset = 0;
			PhaseConfiguration phaseConfiguration = PhaseConfiguration.unknown;

			Parameter phaseConfigruationParameter = GetParameter((int)ParameterIndentifiers.phaseConfigruation);

			if(phaseConfigruationParameter.size == 1)
			{
				phaseConfiguration = (PhaseConfiguration)phaseConfigruationParameter.value[offset++];
			}

            return phaseConfiguration;
        }

        #endregion parameter
    }
}
