/*
 * Converts a set parameter to and from raw bytes. The name and then the timestamp are each stored
 * as an ASCII length byte followed by the bytes, and decoding reads them back in the same order.
 */
using System.Text;
using Tone.Machine.New.Parameters;

namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// Handles the conversion to/from a raw <see cref="Parameter"/> object and its 
    /// respective stronly typed object.
    /// </summary>
    internal class SetParameterConverter
    {
        public static Parameter GetRaw(SetParameter set)
        {
            int ii = 0;
            // One length byte per string is added. For example, a 4-character name and a
            // 12-character timestamp give 4 + 12 + 2 = 18 bytes.
            int size = set.Name.Length + set.Timestamp.Length + 2;
            byte[] value = new byte[size];
            byte[] buf = Encoding.ASCII.GetBytes(set.Name);
            value[ii++] = (byte)buf.Length;
            for (int jj = 0; jj < buf.Length; jj++)
            {
                value[ii++] = buf[jj];
            }
            buf = Encoding.ASCII.GetBytes(set.Timestamp);
            value[ii++] = (byte)buf.Length;
            for (int jj = 0; jj < buf.Length; jj++)
            {
                value[ii++] = buf[jj];
            }
            return new Parameter(set.Identifier, size, value);
        }


        public static SetParameter GetParameter(Parameter parameter)
        {
            int ii = 0;
            string name, timestamp;
            // A non-empty value is read as name length, name bytes, timestamp length, timestamp
            // bytes.
            if (parameter.Size != 0)
            {
                byte[] buf = new byte[parameter.Value[ii++]];
                for (int jj = 0; jj < buf.Length; jj++)
                {
                    buf[jj] = parameter.Value[ii++];
                }
                name = Encoding.ASCII.GetString(buf);
                buf = new byte[parameter.Value[ii++]];
                for (int jj = 0; jj < buf.Length; jj++)
                {
                    buf[jj] = parameter.Value[ii++];
                }
                timestamp = Encoding.ASCII.GetString(buf);
            }
            else
            {
                // A size of 0 yields an empty name and the timestamp "none", using the constructor
                // that does not stamp the current time.
                name = "";
                timestamp = "none";
            }

            return new SetParameter(name, timestamp);
        }
    }
}
