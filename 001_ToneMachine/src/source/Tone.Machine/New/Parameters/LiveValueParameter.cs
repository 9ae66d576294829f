namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// A container class for live values parameters
    /// </summary>
    public class LiveValueParameter
    {
        /// <summary>
        /// The parameter identifier for the Live Value parameter.
        /// </summary>
        public ParameterIdentifiers Identifier => ParameterIdentifiers.LiveValueIdentifier;

        /// <summary>
        /// The live machine values.
        /// </summary>
        public double[] Values { get; private set; }
        /// <summary>
        /// The constructor for the live value parameter class
        /// </summary>
        /// <param name="values">The machine values</param>
        public LiveValueParameter(double[] values)
        {
            // The array is stored by reference, so later changes to its elements by the caller
            // show through Values.
            Values = values;
        }
    }
}
