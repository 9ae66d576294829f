/*
 * Drives a TouchE machine through inherited recipe and parameter calls, converting between byte
 * payloads and typed settings. The constructor reads four recipes, then the temperature control
 * grid (parameter 12), the pressure control setting (parameter 18) and the water heater power
 * (parameter 20), and caches each one. Assigning one of the three setting properties stores the
 * value and sends the matching parameter at once, while ProgramData reads parameter 21 on every
 * access. Numbers travel as 4-byte big-endian integers, mostly scaled decimals, and each reader
 * checks the payload size first, returning defaults or fresh objects when it does not match.
 */
using System;
using System.Runtime.CompilerServices;

namespace Tone.Machine.Legacy.TouchE
{
    public class TouchE : ToneMachine
    {
        #region -------- constants -------------------------------------------------------------

        /// <summary>
        /// Sets the size of the recipe cache, and GetRecipe checks the same range 0 to 3 by hand.
        /// </summary>
        private const int nRecipes = 4;
        /// <summary>
        /// These three counts fix the temperature payload size: 7 × 5 cells × (1 + 6) values × 4
        /// bytes = 980.
        /// </summary>
        private const int nFlowCompensationValues = 7;
        private const int nPressureCompensationValues = 5;
        private const int nPhaseValues = 6;

        private const double flowDiffGainValueMax = 2.0;
        private const double flowDiffGainValueMin = 0.5;

        private const int nProgramDataValues = 14;

        #endregion

        #region -------- attributes -------------------------------------------------------------

        /// <summary>
        /// Recipe cache; null marks a slot whose read returned no data, and GetRecipe retries such
        /// slots.
        /// </summary>
        private TouchERecipe[] mRecipes;
        /// <summary>
        /// A 7 × 5 grid indexed [flow, pressure], so the first index runs over
        /// nFlowCompensationValues.
        /// </summary>
        private TemperatureControlSetting[,] mTemperatureControlSetting;
        private PressureControlSetting mPressureControlSetting;
        private WaterHeaterPower mWaterHeaterPower;
        private ProgramData mProgramData;

        private readonly double[] phaseCompensationDefault = new double[nPhaseValues];
        private readonly double[] phaseCompensationMaxValue = new double[] { 5.0, 5.0, 15.0, 15.0, 5.0, 5.0 };

        #endregion

        #region -------- properties -------------------------------------------------------------

        /// <summary>
        /// The getter returns the cached array itself. Editing its cells in place changes the cache
        /// but sends nothing, so assign the array back to the property to send it.
        /// </summary>
        public TemperatureControlSetting[,] TemperatureControlSetting
        {
            get { return mTemperatureControlSetting; }

            // Sends the whole 980-byte grid, even when only one cell changed.
            set { mTemperatureControlSetting = value; SendTemperatureControlSetting(mTemperatureControlSetting); }
        }

        /// <summary>
        /// Assigning sends parameter 18 at once; the field is updated first, so it keeps the new
        /// value even if sending throws.
        /// </summary>
        public PressureControlSetting PressureControlSetting
        {
            get { return mPressureControlSetting; }

            set { mPressureControlSetting = value; SendPressureControlSetting(mPressureControlSetting); }
        }

        /// <summary>
        /// Assigning sends parameter 20 as two 4-byte levels.
        /// </summary>
        public WaterHeaterPower WaterHeaterPower
        {
            get { return mWaterHeaterPower; }

            set { mWaterHeaterPower = value; SendWaterHeaterPower(mWaterHeaterPower); }
        }

        public ProgramData ProgramData
        {
            // Reads parameter 21 afresh on each access.
            get { return ReceiveProgramData(); }
        }

        #endregion

        #region -------- constructors -------------------------------------------------------------

        /// <summary>
        /// Construction makes seven reads: four recipes, then parameters 12, 18 and 20, in that
        /// order.
        /// </summary>
        public TouchE(string ip) : base(ip, ToneMachineTypes.TouchE) {
            mRecipes = new TouchERecipe[nRecipes];

            // Fill all recipes by receiving recipe data
            for (int i = 0; i < nRecipes; i++) {
                // A null result stays in the cache until GetRecipe retries it.
                mRecipes[i] = ReceiveRecipe(i);
            }

            // Receive temperature control setting
            mTemperatureControlSetting = ReceiveTemperatureControlSetting();

            // Receive pressure control setting
            mPressureControlSetting = ReceivePressureControlSetting();

            // Receive water heater power
            mWaterHeaterPower = ReceiveWaterHeaterPower();
        }

        #endregion

        #region -------- public methods ----------------------------------------------------------

        /// <summary>
        /// Returns the cached recipe and re-reads only a slot left null; numbers outside 0 to 3
        /// return null.
        /// </summary>
        public TouchERecipe GetRecipe(int number)
        {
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
        /// A null payload from readRecipe gives a null recipe; otherwise the TouchERecipe
        /// constructor parses the bytes.
        /// </summary>
        private TouchERecipe ReceiveRecipe(int number)
        {
            byte[] data = comInterface.readRecipe(number);

            if (data == null) return null;

            return new TouchERecipe(data);
        }
        /// <summary>
        /// Returns the temperature control setting
        /// </summary>
        /// <remarks>Returns newly created settings if the setting couldn't be returned</remarks>
        /// <returns>Temperature control setting</returns>
        private TemperatureControlSetting[,] ReceiveTemperatureControlSetting() {

            // The payload is flow-major. Each [f, p] cell holds one FlowDiffGainValue followed by
            // six PhaseCompensationValues, each a 4-byte big-endian signed int in thousandths.
            // Cell [1, 2] therefore starts at byte (1 × 5 + 2) × 28 = 196.
            int index = 0;
            int value;

            // Initialize temperatureControlSetting
            var temperatureControlSetting = new TemperatureControlSetting[nFlowCompensationValues, nPressureCompensationValues];
            // The grid is filled with new objects before anything is read, and the caller gets
            // these whenever the reply is not exactly 980 bytes.
            for (int i = 0; i < nFlowCompensationValues; i++) {
                for (int j = 0; j < nPressureCompensationValues; j++) {
                    temperatureControlSetting[i, j] = new TemperatureControlSetting();
                }
            }

            // Get parameter
            Parameter parameter = GetParameter(12);

            // Verify size of parameter
            if (parameter.size != 980) return temperatureControlSetting;

            // Convert byte[] into temperatureControlSetting
            for (int f = 0; f < nFlowCompensationValues; f++) {
                for (int p = 0; p < nPressureCompensationValues; p++) {
                    value = 0;
                    // Bytes are promoted to int before the shift, so the values are signed. FF FF
                    // FE 0C decodes to -500, which is -0.5.
                    value |= parameter.value[index++] << 24;
                    value |= parameter.value[index++] << 16;
                    value |= parameter.value[index++] << 8;
                    value |= parameter.value[index++];
                    temperatureControlSetting[f,p].FlowDiffGainValue = (double)value / 1000D;

                    // The phase values follow their cell's gain directly, so the index moves 28
                    // bytes per cell.
                    for (int ph = 0; ph < nPhaseValues; ph++) {
                        value = 0;
                        value |= parameter.value[index++] << 24;
                        value |= parameter.value[index++] << 16;
                        value |= parameter.value[index++] << 8;
                        value |= parameter.value[index++];
                        temperatureControlSetting[f,p].PhaseCompensationValues[ph] = (double)value / 1000D;
                    }
                }
            }

            return temperatureControlSetting;
        }

        /// <summary>
        /// Send temperature control setting of this machine
        /// </summary>
        /// <param name="temperatureControlSetting">Temperature control setting to send</param>
        private void SendTemperatureControlSetting(TemperatureControlSetting[,] temperatureControlSetting) {

            // Writes the grid in the same flow-major order that the reader expects: for each cell,
            // the gain and then six phase values. Each value is multiplied by 1000, truncated to
            // int and stored most significant byte first, so -0.5 becomes FF FF FE 0C. The array
            // must be at least 7 × 5, and every cell must hold at least six phase values.
            int index = 0;
            int value;

            // Create parameter to send
            Parameter parameter = new Parameter
            {
                identifier = 12,
                size = nFlowCompensationValues * nPressureCompensationValues * 4 * (1 + nPhaseValues),
                value = new byte[nFlowCompensationValues * nPressureCompensationValues * 4 * (1 + nPhaseValues)]
            };

            // Convert temperatureControlSetting to byte[]
            for(int f = 0; f < nFlowCompensationValues; f++) {
                for(int p = 0; p < nPressureCompensationValues; p++) {
                    value = (int)(temperatureControlSetting[f,p].FlowDiffGainValue * 1000D);
                    parameter.value[index++] = (byte)(value >> 24);
                    parameter.value[index++] = (byte)(value >> 16);
                    parameter.value[index++] = (byte)(value >> 8);
                    parameter.value[index++] = (byte)value;

                    for(int ph = 0; ph < nPhaseValues; ph++) {
                        value = (int)(temperatureControlSetting[f,p].PhaseCompensationValues[ph] * 1000D);
                        parameter.value[index++] = (byte)(value >> 24);
                        parameter.value[index++] = (byte)(value >> 16);
                        parameter.value[index++] = (byte)(value >> 8);
                        parameter.value[index++] = (byte)value;
                    }
                }
            }

            // Sends parameter 12 with its 980-byte payload.
            SetParameter(parameter);
        }

        /// <summary>
        /// Send pressure control setting of this machine
        /// </summary>
        /// <param name="pressureControlSetting">Pressure control setting to send</param>
        private void SendPressureControlSetting(PressureControlSetting pressureControlSetting) {

            // The payload is 22 bytes: kp, ki and kd as big-endian uints in thousandths, then ten
            // one-byte offsets. For example, kd 0.25 becomes 250, which is the bytes 00 00 00 FA.
            int index = 0;
            uint value;

            // Create parameter to send
            Parameter parameter = new Parameter
            {
                identifier = 18,
                size = 3 * 4 + 10,
                value = new byte[3 * 4 + 10]
            };

            // Convert pressureControlSetting to byte[]
            value = (uint)(pressureControlSetting.kp * 1000D);
            parameter.value[index++] = (byte)(value >> 24);
            parameter.value[index++] = (byte)(value >> 16);
            parameter.value[index++] = (byte)(value >> 8);
            parameter.value[index++] = (byte)value;

            value = (uint)(pressureControlSetting.ki * 1000D);
            parameter.value[index++] = (byte)(value >> 24);
            parameter.value[index++] = (byte)(value >> 16);
            parameter.value[index++] = (byte)(value >> 8);
            parameter.value[index++] = (byte)value;

            value = (uint)(pressureControlSetting.kd * 1000D);
            parameter.value[index++] = (byte)(value >> 24);
            parameter.value[index++] = (byte)(value >> 16);
            parameter.value[index++] = (byte)(value >> 8);
            parameter.value[index++] = (byte)value;

            for (int i = 0; i < 10; i++) {
                // The cast narrows each offset to a single byte, and offsetArr must hold at least
                // ten entries.
                parameter.value[index++] = (byte)pressureControlSetting.offsetArr[i];
            }

            SetParameter(parameter);
        }

        /// <summary>
        /// Returns the pressure control setting of this machine
        /// </summary>
        /// <returns>Pressure control setting, a setting with default values if the setting couldn't be read</returns>
        private PressureControlSetting ReceivePressureControlSetting() {

            // Any size other than 22 falls back to setDefault. Otherwise the three gains are
            // rebuilt as big-endian uints divided by 1000, and the ten trailing bytes become
            // offsets from 0 to 255.
            int index = 0;
            uint value;
            PressureControlSetting pressureControlSetting = new PressureControlSetting();

            // Get parameter
            Parameter parameter = GetParameter(18);

            // Verify size of parameter
            if (parameter.size != 22) {
                pressureControlSetting.setDefault();
                return pressureControlSetting;
            }

            // Convert byte[] intro pressureControlSetting
            value = 0;
            value |= (uint)parameter.value[index++] << 24;
            value |= (uint)parameter.value[index++] << 16;
            value |= (uint)parameter.value[index++] << 8;
            value |= parameter.value[index++];
            pressureControlSetting.kp = (double)value / 1000D;

            value = 0;
            value |= (uint)parameter.value[index++] << 24;
            value |= (uint)parameter.value[index++] << 16;
            value |= (uint)parameter.value[index++] << 8;
            value |= parameter.value[index++];
            pressureControlSetting.ki = (double)value / 1000D;

            value = 0;
            value |= (uint)parameter.value[index++] << 24;
            value |= (uint)parameter.value[index++] << 16;
            value |= (uint)parameter.value[index++] << 8;
            value |= parameter.value[index++];
            pressureControlSetting.kd = (double)value / 1000D;

            for (int i = 0; i < 10; i++) {
                pressureControlSetting.offsetArr[i] = parameter.value[index++];
            }

            return pressureControlSetting;
        }

        /// <summary>
        /// Returns the water heater power of this machine
        /// </summary>
        /// <returns>Water heater power, a struct with 0 values if the water heater power couldn't be read</returns>
        private WaterHeaterPower ReceiveWaterHeaterPower() {

            // Reads parameter 20 as two 4-byte big-endian integers with no scaling, LowLevel
            // first. For example, the bytes 00 00 07 D0 give 2000. A reply other than 8 bytes
            // returns the object as newly created, without reading anything.
            int index = 0;
            uint value;
            WaterHeaterPower waterHeaterPower = new WaterHeaterPower();

            // Get parameter
            Parameter parameter = GetParameter(20);

            // Verify size of parameter
            if (parameter.size != 8) return waterHeaterPower;

            // Convert byte[] intro waterHeaterPower
            value = 0;
            value |= (uint)parameter.value[index++] << 24;
            value |= (uint)parameter.value[index++] << 16;
            value |= (uint)parameter.value[index++] << 8;
            value |= parameter.value[index++];
            waterHeaterPower.LowLevel = (int)value;

            value = 0;
            value |= (uint)parameter.value[index++] << 24;
            value |= (uint)parameter.value[index++] << 16;
            value |= (uint)parameter.value[index++] << 8;
            value |= parameter.value[index++];
            waterHeaterPower.HighLevel = (int)value;

            return waterHeaterPower;
        }

        /// <summary>
        /// Send water heater power of this machine
        /// </summary>
        /// <param name="waterHeaterPower">Water heater power to send</param>
        private void SendWaterHeaterPower(WaterHeaterPower waterHeaterPower) {

            // Mirrors ReceiveWaterHeaterPower: LowLevel and then HighLevel, each written as four
            // big-endian bytes without scaling.
            int index = 0;
            uint value;

            // Create parameter to send
            Parameter parameter = new Parameter
            {
                identifier = 20,
                size = 8,
                value = new byte[8]
            };

            // Convert waterHeaterPower to byte[]
            value = (uint)waterHeaterPower.LowLevel;
            parameter.value[index++] = (byte)(value >> 24);
            parameter.value[index++] = (byte)(value >> 16);
            parameter.value[index++] = (byte)(value >> 8);
            parameter.value[index++] = (byte)value;

            value = (uint)waterHeaterPower.HighLevel;
            parameter.value[index++] = (byte)(value >> 24);
            parameter.value[index++] = (byte)(value >> 16);
            parameter.value[index++] = (byte)(value >> 8);
            parameter.value[index++] = (byte)value;

            SetParameter(parameter);
        }

        /// <summary>
        /// Returns the program data of this machine.
        /// </summary>
        /// <returns>Program data, an empty object if the program data couldn't be read</returns>
        private ProgramData ReceiveProgramData() {

            // Decodes parameter 21 as fourteen 4-byte big-endian signed integers in a fixed order;
            // a payload other than 56 bytes returns the object as newly created. Time,
            // temperatures, heater power, flow setpoint and pump motor are in tenths; EfastVoltage
            // is in thousandths; actual flow, both pressures and both volumes are in hundredths.
            int index = 0;
            int value;
            ProgramData programData = new ProgramData();

            // Get parameter
            Parameter parameter = GetParameter(21);

            // Verify size of parameter
            if (parameter.size != 14*4) return programData;

            // Convert byte[] intro programData
            value = 0;
            // The bytes 00 00 01 F4 give 500, so ProgramTime is 50.0.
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
            // The fourth slot holds the Efast temperature, in tenths like the NTC reading before
            // it.
            programData.TemperatureActualValueEfast = (double)value / 10D;

            value = 0;
            value |= parameter.value[index++] << 24;
            value |= parameter.value[index++] << 16;
            value |= parameter.value[index++] << 8;
            value |= parameter.value[index++];
            // Thousandths, unlike the tenths on either side of it.
            programData.EfastVoltage = (double)value / 1000.0D;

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
            // From here on, flow, pressure and volume values are in hundredths, except
            // PumpMotorSetpoint, which is in tenths.
            programData.FlowActualValue = (double)value / 100D;

            value = 0;
            value |= parameter.value[index++] << 24;
            value |= parameter.value[index++] << 16;
            value |= parameter.value[index++] << 8;
            value |= parameter.value[index++];
            programData.PressureSetpoint = (double)value / 100D;

            value = 0;
            value |= parameter.value[index++] << 24;
            value |= parameter.value[index++] << 16;
            value |= parameter.value[index++] << 8;
            value |= parameter.value[index++];
            programData.PressureActualValue = (double)value / 100D;

            value = 0;
            value |= parameter.value[index++] << 24;
            value |= parameter.value[index++] << 16;
            value |= parameter.value[index++] << 8;
            value |= parameter.value[index++];
            programData.PumpMotorSetpoint = (double)value / 10D;

            value = 0;
            value |= parameter.value[index++] << 24;
            value |= parameter.value[index++] << 16;
            value |= parameter.value[index++] << 8;
            value |= parameter.value[index++];
            programData.VolumeTotalActualValue = (double)value / 100D;

            value = 0;
            value |= parameter.value[index++] << 24;
            value |= parameter.value[index++] << 16;
            value |= parameter.value[index++] << 8;
            value |= parameter.value[index++];
            programData.VolumeOutActualValue = (double)value / 100D;

            return programData;
        }

        #endregion
    }
}
