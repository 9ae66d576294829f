namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// A container class for the bootloader version parameter
    /// </summary>
    public class BootloaderVersionParameter
    {
        /// <summary>
        /// The parameter identifier for the bootloader version property
        /// </summary>
        public ParameterIdentifiers Identifier => ParameterIdentifiers.BootloaderVersionIdentifier;

        /// <summary>
        /// The bootloading version of the machine, for user consumption
        /// </summary>
        public string BootloaderVersion { get; private set; }

        /// <summary>
        /// The constructor for the bootloader version parameter class
        /// </summary>
        /// <param name="bootloaderVersion">
        /// Borrowed value, held until requested by caller.
        /// </param>
        public BootloaderVersionParameter(string bootloaderVersion)
        {
            // Stored as passed. The converter supplies "N/A" for an empty payload, so a missing
            // version still yields displayable text.
            this.BootloaderVersion = bootloaderVersion;
        }
    }
}
