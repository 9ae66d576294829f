/*
 * Converts a serial number to and from raw bytes: ASCII bytes with no length prefix on the way
 * out, and an ASCII decode of the whole value, or "000000" when empty, on the way back.
 */
using System.Text;
using Tone.Machine.New.Parameters;

namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// Handles the conversion to/from a raw <see cref="Parameter"/> object and its 
    /// respective stronly typed object.
    /// </summary>
    internal class SerialNumberParameterConverter
    {
        private static readonly string defaultValue = "000000";

        public static Parameter GetRaw(SerialNumberParameter serialNumber)
        {
            // The size is the character count, which equals the ASCII byte count because ASCII
            // encoding gives one byte per character.
            int size = serialNumber.SerialNumber.Length;
            byte[] value = Encoding.ASCII.GetBytes(serialNumber.SerialNumber);
            return new Parameter(serialNumber.Identifier, size, value);
        }


        public static SerialNumberParameter GetParameter(Parameter parameter)
        {
            string value = defaultValue;
            // A size of 0 yields the "000000" default; otherwise the whole Value array is decoded.
            if (parameter.Size != 0)
            {
                value = Encoding.ASCII.GetString(parameter.Value);
            }

            return new SerialNumberParameter(value);
        }
    }
}
