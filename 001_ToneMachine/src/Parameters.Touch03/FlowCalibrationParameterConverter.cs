/*
 * Converts a flow calibration factor to and from a 4-byte raw parameter. The factor is clamped to
 * the class's range, scaled by 1000, rounded and stored big-endian as an unsigned integer.
 * Decoding reverses the scaling and falls back to 1.0 when the raw value is empty.
 */
using Tone.Machine.New.Parameters;

namespace Tone.Machine.New.Parameters.Touch03
{
    public class FlowCalibrationParameterConverter
    {
        #region Fields

        private static readonly double defaultValue = 1.0;

        #endregion

        #region Methods

        #region Public

        public static Parameter GetRaw(FlowCalibrationParameter flowCalibration)
        {
            int ii = 0;
            int temp_size = 4; //uint32_t
            byte[] value = new byte[temp_size];
            // Out-of-range values are clamped by writing back to flowCalibration.Value before
            // encoding.
            if (flowCalibration.Value > FlowCalibrationParameter.MaxValue)
            {
                flowCalibration.Value = FlowCalibrationParameter.MaxValue;
            }
            else if (flowCalibration.Value < FlowCalibrationParameter.MinValue)
            {
                flowCalibration.Value = FlowCalibrationParameter.MinValue;
            }
            // The factor is stored in thousandths: 1.25 becomes 1250, sent as 0x00, 0x00, 0x04,
            // 0xE2.
            uint temp = (uint)Math.Round(flowCalibration.Value * 1000.0d);

            value[ii++] = (byte)(temp >> 24);
            value[ii++] = (byte)(temp >> 16);
            value[ii++] = (byte)(temp >> 8);
            value[ii++] = (byte)temp;

            return new Parameter(flowCalibration.Identifier, temp_size, value);
        }

        public static FlowCalibrationParameter GetParameter(Parameter parameter)
        {
            var fCal = defaultValue;

            // A size of 0 keeps the 1.0 default. Any other size reads the first four bytes.
            if (parameter.Size != 0)
            {
                int ii = 0;
                // Big-endian reassembly matching GetRaw: 0x000004E2 gives 1250, which becomes
                // 1.25.
                uint iCal = (uint)((parameter.Value[ii++] << 24) | (parameter.Value[ii++] << 16) | (parameter.Value[ii++] << 8) | parameter.Value[ii++]);
                fCal = iCal / 1000.0d;
            }

            return new FlowCalibrationParameter(parameter.Identifier, fCal);
        }

        #endregion
        #endregion
    }
}
