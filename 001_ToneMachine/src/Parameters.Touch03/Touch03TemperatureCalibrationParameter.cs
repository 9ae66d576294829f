/*
 * Temperature calibration for this model, limited to −5 to 5 and always tied to the first
 * temperature calibration identifier.
 */
using Tone.Machine.New.Parameters;

namespace Tone.Machine.New.Parameters.Touch03
{
    public class Touch03TemperatureCalibrationParameter : TemperatureCalibrationParameter
    {
        public override double MaxValue => 5.0d;
        public override double MinValue => -5.0d;

        public Touch03TemperatureCalibrationParameter(double calibrationValue) : base(ParameterIdentifiers.TemperatureCalibrationIdentifier1, calibrationValue) { }
    }
}
