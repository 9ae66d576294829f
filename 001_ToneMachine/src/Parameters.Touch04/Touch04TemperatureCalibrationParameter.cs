/*
 * Temperature calibration for this model, limited to 0.7 to 1.3; the caller chooses which
 * identifier it belongs to.
 */
using Tone.Machine.New.Parameters;

namespace Tone.Machine.New.Parameters.Touch04
{
    public class Touch04TemperatureCalibrationParameter : TemperatureCalibrationParameter
    {
        public override double MaxValue => 1.3;
        public override double MinValue => 0.7;

        /// <summary>
        /// Taking the identifier as an argument lets one class serve several temperature
        /// calibration slots.
        /// </summary>
        public Touch04TemperatureCalibrationParameter(ParameterIdentifiers temperatureCalibrationIdentifier, double calibrationValue) : base(temperatureCalibrationIdentifier, calibrationValue) { }
    }
}
