/*
 * Encodes a temperature calibration as a 2-byte big-endian signed integer after clamping it to −5
 * to 5.
 */
using Tone.Machine.New.Parameters;

namespace Tone.Machine.New.Parameters.Touch03
{
    internal class Touch03TemperatureCalibrationParameterConverter
    {
        public static Parameter GetRaw(Touch03TemperatureCalibrationParameter temperatureCalibration)
        {
            int ii = 0;
            int temp_size = 2; //int16_t
            byte[] value = new byte[temp_size];
            if (temperatureCalibration.Value > temperatureCalibration.MaxValue)
            {
                temperatureCalibration.Value = temperatureCalibration.MaxValue;
            }
            else if (temperatureCalibration.Value < temperatureCalibration.MinValue)
            {
                temperatureCalibration.Value = temperatureCalibration.MinValue;
            }

            // The cast drops the fraction toward zero: 2.7 becomes 2 and −3.9 becomes −3, which is
            // sent as 0xFF, 0xFD.
            short temp = (short)temperatureCalibration.Value;

            value[ii++] = (byte)(temp >> 8);
            value[ii++] = (byte)temp;

            return new Parameter(temperatureCalibration.Identifier, temp_size, value);
        }
    }
}
