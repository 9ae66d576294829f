/*
 * Raw identifier, size and value bytes as exchanged with the device. The typed converters build it
 * and read it back.
 */
namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// Raw representation of a device parameter.
    /// </summary>
    public class Parameter
    {
        public ParameterIdentifiers Identifier { get; }

        /// <summary>
        /// Kept separately from Value's length; the converters test Size, not Value.Length, to
        /// decide whether data is present.
        /// </summary>
        public int Size { get; }

        public byte[] Value { get; }

        #region Constructor

        public Parameter(ParameterIdentifiers identifier, int size, byte[] value)
        {
            Identifier = identifier;
            Size = size;
            Value = value;
        }
        #endregion
    }
}
