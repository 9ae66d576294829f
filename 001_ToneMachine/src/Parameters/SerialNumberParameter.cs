/*
 * Holds a serial number string under the fixed serial number identifier.
 */
namespace Tone.Machine.New.Parameters
{
    public class SerialNumberParameter
    {
        public ParameterIdentifiers Identifier => ParameterIdentifiers.SerialNumberIdentifier;
        public string SerialNumber { get; set; }

        #region Constructor

        public SerialNumberParameter(string serialNumber)
        {
            SerialNumber = serialNumber;
        }
        #endregion
    }
}
