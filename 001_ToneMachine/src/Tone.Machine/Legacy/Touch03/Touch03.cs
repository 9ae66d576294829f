/*
 * Talks to a Touch03 machine through inherited recipe and parameter calls, turning byte payloads
 * into typed settings and back again. The constructor reads all four recipes and the temperature
 * control setting and caches them, and GetRecipe re-reads only the slots that came back null.
 * Assigning TemperatureControlSetting stores the value and sends it at once as parameter 12, while
 * ProgramData fetches parameter 21 again on every access. Numbers travel as 4-byte big-endian
 * integers scaled by a fixed factor, and a payload of the wrong size yields defaults or zeros
 * instead of being decoded.
 */
using System;
using System.Runtime.CompilerServices;

namespace Tone.Machine.Legacy.Touch03
{
    /// <summary>
    /// Gains travel as thousandths, so only three decimal places survive a send. The struct is
    /// returned by copy, so change a copy and assign the whole struct back to the property to send
    /// it.
    /// </summary>
    public struct TemperatureControlSetting
    {
        public double kp;
        public double ki;
        public double kd;
        public double ku;

        /// <summary>
        /// Fallback gains, applied when the machine returns a temperature setting that is not 16
        /// bytes long.
        /// </summary>
        public void setDefault()
        {
            kp = 2.5;
            ki = 0.1;
            kd = 0.5;
            ku = 1.0;
        }
    }

    /// <summary>
    /// Snapshot of live values decoded by ReceiveProgramData; every property stays 0 when the
    /// payload is not 40 bytes.
    /// </summary>
    public class ProgramData
    {
        public double ProgramTime { get; set; }
        public double TemperatureSetpoint { get; set; }
        public double TemperatureActualValueNtc { get; set; }
        public double EfastVoltage { get; set; }
        public double EfastVoltageCalibrated { get; set; }
        public double WaterHeatPowerSetpoint { get; set; }
        public double WaterHeatPowerActualValue { get; set; }
        public double FlowSetpoint { get; set; }
        public double FlowActualValue { get; set; }
        public double ValveSetpoint { get; set; }
    }

    public class Touch03 : ToneMachine
    {
        #region -------- constants -------------------------------------------------------------

        /// <summary>
        /// Sets the size of the recipe cache, and GetRecipe hard-codes the matching index range 0
        /// to 3.
        /// </summary>
        private const int nRecipes = 4;
        private const int nProgramDataValues = 10;

        #endregion

        #region -------- attributes -------------------------------------------------------------

        /// <summary>
        /// Recipe cache filled by the constructor; an entry is null when its read returned no data.
        /// </summary>
        private Touch03Recipe[] mRecipes;
        private TemperatureControlSetting mTemperatureControlSetting;
        private ProgramData mProgramData;

        #endregion

        #region -------- properties -------------------------------------------------------------

        public TemperatureControlSetting TemperatureControlSetting
        {
            get { return mTemperatureControlSetting; }

            // The field is updated before sending, so it holds the new value even if SetParameter
            // throws.
            set { mTemperatureControlSetting = value; SendTemperatureControlSetting(mTemperatureControlSetting); }
        }

        public ProgramData ProgramData
        {
            // Each access makes a fresh GetParameter round trip, and nothing is cached.
            get { return ReceiveProgramData(); }
        }

        #endregion

        #region -------- constructors -------------------------------------------------------------

        /// <summary>
        /// Construction makes five reads from the machine: the four recipes first, then the
        /// temperature control setting.
        /// </summary>
        public Touch03(string ip) : base(ip, ToneMachineTypes.Touch03)
        {
            mRecipes = new Touch03Recipe[nRecipes];

            // Fill all recipes by receiving recipe data
            for (int i = 0; i < nRecipes; i++)
            {
                // A failed read leaves null in this slot, and GetRecipe retries it later.
                mRecipes[i] = ReceiveRecipe(i);
            }

            // Receive temperature control setting
            mTemperatureControlSetting = ReceiveTemperatureControlSetting();
        }

        #endregion

        #region -------- public methods ----------------------------------------------------------

        /// <summary>
        /// Returns the cached recipe and fetches it again only if the earlier read produced null. A
        /// successful read is kept, so later calls do not see changes made on the machine.
        /// </summary>
        public Touch03Recipe GetRecipe(int number)
        {
            // Out-of-range numbers, negatives included, return null instead of throwing.
            if (number >= 0 && number <= 3)
            {
                // Update recipe from touch machine
                if (mRecipes[number] == null) mRecipes[number] = ReceiveRecipe(number);

                // Return requested recipe
                return mRecipes[number];
            }

            return null;
        }

        /// <summary>
        /// A null payload from comInterface.readRecipe becomes a null recipe; otherwise the
        /// Touch03Recipe constructor parses the bytes.
        /// </summary>
        private Touch03Recipe ReceiveRecipe(int number)
        {
            byte[] data = comInterface.readRecipe(number);

            if (data == null) return null;

            return new Touch03Recipe(data);
        }

        /// <summary>
        /// Send temperature control setting of this machine
        /// </summary>
        /// <param name="temperatureControlSetting">Temperature control setting to send</param>
        private void SendTemperatureControlSetting(TemperatureControlSetting temperatureControlSetting)
        {
            // Packs kp, ki, kd and ku, in that order, into 16 bytes. Each gain is multiplied by
            // 1000, truncated to a uint and written most significant byte first. For example, kp
            // 2.5 gives 2500, which is the bytes 00 00 09 C4; 2.5004 also gives 2500.
            int index = 0;
            uint value;

            // Create parameter to send
            Parameter parameter = new Parameter
            {
                identifier = 12,
                size = 16,
                value = new byte[16]
            };

            // Convert temperatureControlSetting to byte[]
            value = (uint)(temperatureControlSetting.kp * 1000D);
            parameter.value[index++] = (byte)(value >> 24);
            parameter.value[index++] = (byte)(value >> 16);
            parameter.value[index++] = (byte)(value >> 8);
            parameter.value[index++] = (byte)value;

            value = (uint)(temperatureControlSetting.ki * 1000D);
            parameter.value[index++] = (byte)(value >> 24);
            parameter.value[index++] = (byte)(value >> 16);
            parameter.value[index++] = (byte)(value >> 8);
            parameter.value[index++] = (byte)value;

            value = (uint)(temperatureControlSetting.kd * 1000D);
            parameter.value[index++] = (byte)(value >> 24);
            parameter.value[index++] = (byte)(value >> 16);
            parameter.value[index++] = (byte)(value >> 8);
            parameter.value[index++] = (byte)value;

            value = (uint)(temperatureControlSetting.ku * 1000D);
            parameter.value[index++] = (byte)(value >> 24);
            parameter.value[index++] = (byte)(value >> 16);
            parameter.value[index++] = (byte)(value >> 8);
            parameter.value[index++] = (byte)value;

            // Sends parameter 12, the same identifier that ReceiveTemperatureControlSetting reads.
            SetParameter(parameter);
        }

        /// <summary>
        /// Returns the temperature control setting
        /// </summary>
        /// <remarks>Returns a struct with default values if the setting couldn't be returned</remarks>
        /// <returns>Temperature control setting</returns>
        private TemperatureControlSetting ReceiveTemperatureControlSetting()
        {
            // Reverses SendTemperatureControlSetting by rebuilding four big-endian uints and
            // dividing each by 1000. For example, the bytes 00 00 00 64 decode to 100, which gives
            // ki = 0.1.
            int index = 0;
            uint value;
            TemperatureControlSetting temperatureControlSetting = new TemperatureControlSetting();

            // Get parameter
            Parameter parameter = GetParameter(12);

            // Verify size of parameter
            if (parameter.size != 16)
            {
                // Any size other than 16, an empty reply included, falls back to setDefault
                // instead of reading partial data.
                temperatureControlSetting.setDefault();
                return temperatureControlSetting;
            }

            // Convert byte[] intro temperatureControlSetting
            value = 0;
            value |= (uint)parameter.value[index++] << 24;
            value |= (uint)parameter.value[index++] << 16;
            value |= (uint)parameter.value[index++] << 8;
            value |= parameter.value[index++];
            temperatureControlSetting.kp = (double)value / 1000D;

            value = 0;
            value |= (uint)parameter.value[index++] << 24;
            value |= (uint)parameter.value[index++] << 16;
            value |= (uint)parameter.value[index++] << 8;
            value |= parameter.value[index++];
            temperatureControlSetting.ki = (double)value / 1000D;

            value = 0;
            value |= (uint)parameter.value[index++] << 24;
            value |= (uint)parameter.value[index++] << 16;
            value |= (uint)parameter.value[index++] << 8;
            value |= parameter.value[index++];
            temperatureControlSetting.kd = (double)value / 1000D;

            value = 0;
            value |= (uint)parameter.value[index++] << 24;
            value |= (uint)parameter.value[index++] << 16;
            value |= (uint)parameter.value[index++] << 8;
            value |= parameter.value[index++];
            temperatureControlSetting.ku = (double)value / 1000D;

            return temperatureControlSetting;
        }

        /// <summary>
        /// Returns the program data of this machine.
        /// </summary>
        /// <returns>Program data, an empty object if the program data couldn't be read</returns>
        private ProgramData ReceiveProgramData()
        {
            // Decodes parameter 21 as ten 4-byte big-endian signed integers in a fixed order, each
            // divided by its own scale. The scale is 10 for most values, 1000 for the two Efast
            // voltages and 100 for FlowActualValue.
            int index = 0;
            int value;
            ProgramData programData = new ProgramData();

            // Get parameter
            Parameter parameter = GetParameter(21);

            // Verify size of parameter
            if (parameter.size != 10 * 4)
            {
                // A payload other than 40 bytes returns an all-zero object, which looks the same
                // as genuine zero readings.
                return programData;
            }

            // Convert byte[] intro programData
            value = 0;
            // The byte is promoted to int before the shift, so a first byte of 0x80 or above makes
            // the value negative. The bytes 00 00 01 F4 give 500, so ProgramTime is 50.0, while FF
            // FF FF FF gives -1, so -0.1.
            value |= parameter.value[index++] << 24;
            value |= parameter.value[index++] << 16;
            value |= parameter.value[index++] << 8;
            value |= parameter.value[index++];
            programData.ProgramTime = (double)value / 10D;

            value = 0;
            value |= parameter.value[index++] << 24;
            value |= parameter.value[index++] << 16;
            value |= parameter.value[index++] << 8;
            value |= parameter.value[index++];
            programData.TemperatureSetpoint = (double)value / 10D;

            value = 0;
            value |= parameter.value[index++] << 24;
            value |= parameter.value[index++] << 16;
            value |= parameter.value[index++] << 8;
            value |= parameter.value[index++];
            programData.TemperatureActualValueNtc = (double)value / 10D;

            value = 0;
            value |= parameter.value[index++] << 24;
            value |= parameter.value[index++] << 16;
            value |= parameter.value[index++] << 8;
            value |= parameter.value[index++];
            // Voltages are in thousandths, unlike the tenths used on either side of them.
            programData.EfastVoltage = (double)value / 1000.0D;

            value = 0;
            value |= parameter.value[index++] << 24;
            value |= parameter.value[index++] << 16;
            value |= parameter.value[index++] << 8;
            value |= parameter.value[index++];
            programData.EfastVoltageCalibrated = (double)value / 1000.0D;

            value = 0;
            value |= parameter.value[index++] << 24;
            value |= parameter.value[index++] << 16;
            value |= parameter.value[index++] << 8;
            value |= parameter.value[index++];
            programData.WaterHeatPowerSetpoint = (double)value / 10D;

            value = 0;
            value |= parameter.value[index++] << 24;
            value |= parameter.value[index++] << 16;
            value |= parameter.value[index++] << 8;
            value |= parameter.value[index++];
            programData.WaterHeatPowerActualValue = (double)value / 10D;

            value = 0;
            value |= parameter.value[index++] << 24;
            value |= parameter.value[index++] << 16;
            value |= parameter.value[index++] << 8;
            value |= parameter.value[index++];
            programData.FlowSetpoint = (double)value / 10D;

            value = 0;
            value |= parameter.value[index++] << 24;
            value |= parameter.value[index++] << 16;
            value |= parameter.value[index++] << 8;
            value |= parameter.value[index++];
            // The actual flow value is in hundredths, while its setpoint above is in tenths.
            programData.FlowActualValue = (double)value / 100D;

            value = 0;
            value |= parameter.value[index++] << 24;
            value |= parameter.value[index++] << 16;
            value |= parameter.value[index++] << 8;
            value |= parameter.value[index++];
            programData.ValveSetpoint = (double)value / 10D;

            return programData;
        }

        #endregion
    }
}
