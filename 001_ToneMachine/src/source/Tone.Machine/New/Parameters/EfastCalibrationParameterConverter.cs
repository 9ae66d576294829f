using System;

namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// A specialized converter utility that can convert this parameter for use
    /// </summary>
    public class EfastCalibrationParameterConverter
    {
        /// <summary>
        /// The default value of a parameter
        /// </summary>
        private static readonly double defaultValue = -1.0;

        /// <summary>
        /// The parameter size, in bytes, of the EfastCalibrationParameter.
        /// </summary>
        private static readonly double parameterSize = 41;

        /// <summary>
        /// Given a raw parameter value, return an efast calibration parameter
        /// instance
        /// </summary>
        /// <param name="parameter">
        /// The raw value
        /// </param>
        /// <returns>
        /// A <see cref="EfastCalibrationParameter"/> instance representing the parameter
        /// </returns>
        public static EfastCalibrationParameter GetParameter(Parameter parameter)
        {
            double value = 0.0;
            uint result;
            int i = 0;

            // Only a 41-byte payload is decoded: one leading byte, skipped below, then ten
            // big-endian 32-bit readings.
            if (parameter.Size != parameterSize)
            {
                return new EfastCalibrationParameter(parameter.Identifier, defaultValue);
            }

            // The first byte is not part of any reading.
            i++;
            for (int ii = 0; ii < 10; ii++)
            {
                result = 0;

                result |= (uint)(parameter.Value[i++] << 24);
                result |= (uint)(parameter.Value[i++] << 16);
                result |= (uint)(parameter.Value[i++] << 8);
                result |= (uint)(parameter.Value[i++]);

                // Readings are in thousandths, so 1250 adds 1.25. The ten-sample sum is divided by
                // 10 and rounded to three decimals.
                value += (double)result / 1000.0;
            }

            // Creates a calibration parameter value centered on 
            // the average value (less drift over time)
            return new EfastCalibrationParameter(parameter.Identifier, Math.Round(value / 10.0, 3));
        }
    }
}
