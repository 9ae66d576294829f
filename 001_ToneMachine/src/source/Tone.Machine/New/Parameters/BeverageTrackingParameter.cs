namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// A container class for beverage tracking parameter data
    /// </summary>
    public class BeverageTrackingParameter
    {
        /// <summary>
        /// The parameter identifier for the beverage tracking property
        /// </summary>
        public ParameterIdentifiers Identifier => ParameterIdentifiers.BeverageTrackingIdentifier;

        /// <summary>
        /// The total number of beverages made during the life of the machine
        /// </summary>
        public int BeverageCounter { get; set; }

        /// <summary>
        /// The total volume of beverages made during the life of the machine
        /// </summary>
        public double TotalBeverageVolumeInMl { get; set; }

        /// <summary>
        /// Creates a new instance of the <see cref="BeverageTrackingParameter"/> class to hold
        /// the value after conversion.
        /// </summary>
        /// <param name="beverageCounter">
        /// The total number of beverages made during the life of the machine
        /// </param>
        /// <param name="totalBeverageVolumeInMl">
        /// The total volume of beverages made during the life of the machine
        /// </param>
        public BeverageTrackingParameter(int beverageCounter, double totalBeverageVolumeInMl)
        {
            // Values are stored as given. The converter fills them from an 8-byte payload, counter
            // first, with volume as a whole number, or with zeros when the payload is empty.
            this.BeverageCounter = beverageCounter;
            this.TotalBeverageVolumeInMl = totalBeverageVolumeInMl;
        }
    }
}
