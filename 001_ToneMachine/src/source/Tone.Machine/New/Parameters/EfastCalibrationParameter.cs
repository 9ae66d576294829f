namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// The Efast sensor calibration parameter
    /// </summary>
    public class EfastCalibrationParameter
    {
        /// <summary>
        /// The efast calibration parameter identifier
        /// </summary>
        public ParameterIdentifiers Identifier { get; private set; }

        /// <summary>
        /// The value of the parameter
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// The constructor for the efast calibration parameter class
        /// </summary>
        /// <param name="efastCalibrationIdentifier">The efast calibration parameter identifier</param>
        /// <param name="calibrationValue">The calibration values for the efast sensor</param>
        public EfastCalibrationParameter(ParameterIdentifiers efastCalibrationIdentifier, double calibrationValue)
        {
            // The identifier comes from the caller rather than being fixed, so one class serves
            // several calibration identifiers. The converter passes -1.0 when the payload size is
            // wrong.
            Identifier = efastCalibrationIdentifier;
            Value = calibrationValue;
        }
    }
}
