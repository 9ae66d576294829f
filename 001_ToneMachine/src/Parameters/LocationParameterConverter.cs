/*
 * Converts a location parameter to and from raw bytes. Each string is stored as an ASCII length
 * byte followed by its bytes, address first and location second, and decoding reads them back in
 * the same order.
 */
using System.Text;
using Tone.Machine.New.Parameters;

namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// Handles the conversion to/from a raw <see cref="Parameter"/> object and its 
    /// respective stronly typed object.
    /// </summary>
    internal class LocationParameterConverter
    {
        private static readonly string defaultLocation = "";
        private static readonly string defaultAddress = "";

        public static Parameter GetRaw(LocationParameter location)
        {
            int ii = 0;
            // The size is both string lengths plus one length byte each. For example, address "A1"
            // and location "Hall" give 2 + 4 + 2 = 8 bytes: 2, 'A', '1', 4, 'H', 'a', 'l', 'l'.
            int size = location.Location.Length + location.Address.Length + 2;
            byte[] value = new byte[size];
            byte[] buf = Encoding.ASCII.GetBytes(location.Address);
            // The length fits one byte, so each string must stay at or below 255 characters.
            value[ii++] = (byte)buf.Length;
            for (int jj = 0; jj < buf.Length; jj++)
            {
                value[ii++] = buf[jj];
            }
            buf = Encoding.ASCII.GetBytes(location.Location);
            value[ii++] = (byte)buf.Length;
            for (int jj = 0; jj < buf.Length; jj++)
            {
                value[ii++] = buf[jj];
            }
            return new Parameter(location.Identifier, size, value);
        }


        public static LocationParameter GetParameter(Parameter parameter)
        {
            int ii = 0;
            string address = defaultAddress;
            string location = defaultLocation;
            // A size of 0 returns empty address and location.
            if (parameter.Size != 0)
            {
                // The first byte gives the address length, and the next length byte follows right
                // after the address bytes.
                byte[] buf = new byte[parameter.Value[ii++]];
                for (int jj = 0; jj < buf.Length; jj++)
                {
                    buf[jj] = parameter.Value[ii++];
                }
                address = Encoding.ASCII.GetString(buf);
                buf = new byte[parameter.Value[ii++]];
                for (int jj = 0; jj < buf.Length; jj++)
                {
                    buf[jj] = parameter.Value[ii++];
                }
                location = Encoding.ASCII.GetString(buf);
            }

            return new LocationParameter(location, address);
        }
    }
}
