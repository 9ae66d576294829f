namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// A container class for the firmware version parameter
    /// </summary>
    public class FirmwareVersionParameter
    {
        /// <summary>
        /// The parameter identifier for the firmware version property
        /// </summary>
        public ParameterIdentifiers Identifier => ParameterIdentifiers.FirmwareVersionIdentifier;

        /// <summary>
        /// The running firmware version of the machine, for user consumption
        /// </summary>
        public string FirmwareVersion { get; private set; }

        /// <summary>
        /// The constructor for the firmware version parameter class
        /// </summary>
        /// <param name="firmwareVersion">
        /// Borrowed value, held until requested by caller.
        /// </param>
        public FirmwareVersionParameter(string firmwareVersion)
        {
            // Stored as passed. The converter supplies "0.0.0" for an empty payload, so a missing
            // version still has the three-part dotted form.
            this.FirmwareVersion = firmwareVersion;
        }
    }
}
