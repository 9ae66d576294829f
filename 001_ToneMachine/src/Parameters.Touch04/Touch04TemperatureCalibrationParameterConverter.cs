/*
 * Converts a temperature calibration to and from an 8-byte raw parameter holding the double in
 * machine byte order. Encoding clamps the value to 0.7 to 1.3 first. Decoding keeps the raw
 * identifier and returns 1.0 unless the size is exactly 8.
 */
using System;
using Tone.Machine.New.Parameters;

namespace Tone.Machine.New.Parameters.Touch04
{
    internal class Touch04TemperatureCalibrationParameterConverter
    {
        private static readonly double defaultValue = 1.0;
        private static readonly int size = 8; // Double

        public static Parameter GetRaw(Touch04TemperatureCalibrationParameter temperatureCalibration)
        {
            if (temperatureCalibration.Value > temperatureCalibration.MaxValue)
            {
                temperatureCalibration.Value = temperatureCalibration.MaxValue;
            }
            else if (temperatureCalibration.Value < temperatureCalibration.MinValue)
            {
                temperatureCalibration.Value = temperatureCalibration.MinValue;
            }

            // The clamped value is written as an 8-byte double, so 1.3 is stored as the double 1.3
            // itself, not scaled.
            byte[] value = BitConverter.GetBytes(temperatureCalibration.Value);

            return new Parameter(temperatureCalibration.Identifier, size, value);
        }

        public static Touch04TemperatureCalibrationParameter GetParameter(Parameter parameter)
        {
            var tCal = defaultValue;

            // Any size other than 8, including 0, keeps the 1.0 default.
            if (parameter.Size == size)
            {
                tCal = BitConverter.ToDouble(parameter.Value);
            }

            // The raw identifier is passed through, so the result stays tied to the same
            // calibration slot.
            return new Touch04TemperatureCalibrationParameter(parameter.Identifier, tCal);
        }
    }
}
