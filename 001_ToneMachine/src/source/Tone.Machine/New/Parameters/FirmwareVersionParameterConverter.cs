using System.Text;

namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// A specialized converter utility that can convert a firmware version parameter
    /// </summary>
    public class FirmwareVersionParameterConverter
    {
        /// <summary>
        /// The default value of this parameter
        /// </summary>
        private static readonly string defaultValue = "0.0.0";

        /// <summary>
        /// Given a raw parameter value, return a firmware version parameter instance
        /// </summary>
        /// <param name="parameter">
        /// The raw value
        /// </param>
        /// <returns>
        /// A <see cref="FirmwareVersionParameter"/> instance representing the parameter
        /// </returns>
        public static FirmwareVersionParameter GetParameter(Parameter parameter)
        {
            string version = defaultValue;
            // An empty payload keeps "0.0.0". Otherwise all bytes are decoded as ASCII, padding
            // included, and bytes above 0x7F become '?'.
            if (parameter.Size != 0)
            {
                version = Encoding.ASCII.GetString(parameter.Value);
            }

            return new FirmwareVersionParameter(version);
        }
    }
}
