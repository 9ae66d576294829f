using System.Text;
using Tone.Machine.New.Parameters;

namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// Handles the conversion to/from a raw <see cref="Parameter"/> object and its 
    /// respective stronly typed object.
    /// </summary>
    public class NameParameterConverter
    {
        private static readonly string defaultValue = "";

        /// <summary>
        /// The value is the ASCII bytes with no length prefix, so size equals the character count.
        /// </summary>
        public static Parameter GetRaw(NameParameter name)
        {
            int size = name.Name.Length;
            byte[] value = Encoding.ASCII.GetBytes(name.Name);
            return new Parameter(name.Identifier, size, value);
        }


        public static NameParameter GetParameter(Parameter parameter)
        {
            string value = defaultValue;
            // An empty payload gives an empty name.
            if (parameter.Size != 0)
            {
                value = Encoding.ASCII.GetString(parameter.Value);
            }

            return new NameParameter(value);
        }
    }
}
