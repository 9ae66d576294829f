/*
 * Base for temperature calibrations: it holds an identifier fixed at construction and a settable
 * value, and subclasses supply the allowed range.
 */
namespace Tone.Machine.New.Parameters
{
    public abstract class TemperatureCalibrationParameter
    {
        public ParameterIdentifiers Identifier { get; private set; }

        /// <summary>
        /// Without an override these read as 0. The converters clamp Value to these limits before
        /// encoding.
        /// </summary>
        public virtual double MaxValue { get; }
        public virtual double MinValue { get; }
        public double Value { get; set; }
        public TemperatureCalibrationParameter(ParameterIdentifiers temperatureCalibrationIdentifier, double calibrationValue)
        {
            Identifier = temperatureCalibrationIdentifier;
            Value = calibrationValue;
        }
    }
}
