using System;
using System.Collections.Generic;
using Tone.Machine.New.Parameters;

namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// Handles the conversion from a raw <see cref="Parameter"/> object to its 
    /// respective stronly typed object.
    /// </summary>
    public class LiveValueParameterConverter
    {
        /// <summary>
        /// The payload is a run of 8-byte doubles, so Size is expected to be a multiple of 8: 24
        /// bytes give 3 values, and size 0 gives an empty array.
        /// </summary>
        public static LiveValueParameter GetParameter(Parameter parameter)
        {
            List<double> values = new List<double>();

            if (parameter.Size != 0)
            {
                for (int i = 0; i < parameter.Size; i = i + 8)
                {
                    values.Add(BitConverter.ToDouble(parameter.Value.AsSpan(i, 8)));
                }
            }

            return new LiveValueParameter(values.ToArray());
        }
    }
}
