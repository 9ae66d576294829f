namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// A container class for basket locking parameter data
    /// </summary>
    public class BasketLockingParameter
    {
        /// <summary>
        /// The parameter identifier for the Basket locking property
        /// </summary>
        public ParameterIdentifiers Identifier => ParameterIdentifiers.BasketLockingIdentifier;

        /// <summary>
        /// If basket is locked, this will be true, otherwise false
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// The constructor for the basket locking parameter class
        /// </summary>
        /// <param name="enabled">If the basket is locked</param>
        public BasketLockingParameter(bool enabled)
        {
            // The identifier is fixed by the property, so only the locked state varies. The
            // converter encodes it as one byte, 0x01 for true.
            this.Enabled = enabled;
        }
    }
}
