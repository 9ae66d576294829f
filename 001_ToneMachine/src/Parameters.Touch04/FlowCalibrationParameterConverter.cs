/*
 * Converts a flow calibration factor to and from an 8-byte raw parameter holding the double
 * itself. Encoding clamps the value to the class's range first, and decoding accepts only exactly
 * 8 bytes, otherwise returning 1.0.
 */
using System;
using Tone.Machine.New.Parameters;

namespace Tone.Machine.New.Parameters.Touch04
{
    public class FlowCalibrationParameterConverter
    {
        private static readonly double defaultValue = 1.0;
        private static readonly int size = 8; // Double

        public static Parameter GetRaw(FlowCalibrationParameter flowCalibration)
        {
            if (flowCalibration.Value > FlowCalibrationParameter.MaxValue)
            {
                flowCalibration.Value = FlowCalibrationParameter.MaxValue;
            }
            else if (flowCalibration.Value < FlowCalibrationParameter.MinValue)
            {
                flowCalibration.Value = FlowCalibrationParameter.MinValue;
            }

            // BitConverter writes the double in the machine's byte order, little-endian on common
            // platforms, with no scaling.
            byte[] value = BitConverter.GetBytes(flowCalibration.Value);

            return new Parameter(flowCalibration.Identifier, size, value);
        }

        public static FlowCalibrationParameter GetParameter(Parameter parameter)
        {
            var fCal = defaultValue;

            // Any size other than 8, including 0, keeps the 1.0 default.
            if (parameter.Size == size)
            {
                fCal = BitConverter.ToDouble(parameter.Value);
            }

            return new FlowCalibrationParameter(parameter.Identifier, fCal);
        }
    }
}
