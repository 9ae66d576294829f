namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// Value object for the flow calibration parameter.
    /// </summary>
    public class FlowCalibrationParameter
    {
        /// <summary>
        /// Identifier of the parameter.
        /// </summary>
        public ParameterIdentifiers Identifier { get; set; }

        /// <summary>
        /// Max value of the flow calibration factor.
        /// </summary>
        public static double MaxValue => 1.2;

        /// <summary>
        /// Min value the flow calibration factor.
        /// </summary>
        public static double MinValue => 0.8;

        /// <summary>
        /// Current calibration value.
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Default flow calibration parameter constructor.
        /// </summary>
        /// <param name="flowCalibrationIdentifier">
        /// The identifier of the flow calibration parameter.
        /// </param>
        /// <param name="calibrationValue">
        /// The current calibration value.
        /// </param>
        public FlowCalibrationParameter(ParameterIdentifiers flowCalibrationIdentifier, double calibrationValue)
        {
            // The value is stored as given. MinValue and MaxValue are not applied here, so callers
            // that need the 0.8 to 1.2 range must check it themselves.
            Identifier = flowCalibrationIdentifier;
            Value = calibrationValue;
        }
    }
}
