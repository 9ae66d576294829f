using System.Text;

namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// A specialized converter utility that can convert a bootloader version parameter
    /// </summary>
    public class BootloaderVersionParameterConverter
    {
        /// <summary>
        /// The default value for this property.
        /// </summary>
        private static readonly string defaultValue = "N/A";

        /// <summary>
        /// Given a raw parameter value, return a bootloader version parameter instance
        /// </summary>
        /// <param name="parameter">
        /// The raw value
        /// </param>
        /// <returns>
        /// A <see cref="BootloaderVersionParameter"/> instance representing the parameter
        /// </returns>
        public static BootloaderVersionParameter GetParameter(Parameter parameter)
        {
            string version = defaultValue;

            // An empty payload keeps "N/A". Otherwise every byte is decoded as ASCII, including
            // any trailing padding. Bytes above 0x7F become '?'.
            if (parameter.Size != 0)
            {
                version = Encoding.ASCII.GetString(parameter.Value);
            }

            return new BootloaderVersionParameter(version);
        }
    }
}
