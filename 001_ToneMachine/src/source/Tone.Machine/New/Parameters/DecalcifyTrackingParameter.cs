namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// Properties relating to decalcification of the device
    /// </summary>
    public class DecalcifyTrackingParameter
    {
        /// <summary>
        /// The parameter identifier for this property
        /// </summary>
        public ParameterIdentifiers Identifier => ParameterIdentifiers.DecalcifyTrackingIdentifier;

        /// <summary>
        /// The amount of liters between decalcification
        /// </summary>
        public double VolumeBetweenDecalcifyInMl { get; set; }

        /// <summary>
        /// The amount of liters brewed since last decalcification
        /// </summary>
        public double VolumeSinceDecalcifyInMl { get; set; }

        /// <summary>
        /// How many times the machine has been decalcified since it left our factory
        /// </summary>
        public int DecalcifyCount { get; set; }

        /// <summary>
        /// The constructor for the decalcify tracking parameter class
        /// </summary>
        /// <param name="volumeBetweenDecalcifiyInMl">
        /// The amount of liters between decalcification
        /// </param>
        /// <param name="volumeSinceDecalcifyInMl">
        /// The amount of liters brewed since last decalcification
        /// </param>
        /// <param name="decalcifyCount">
        /// How many times the machine has been decalcified since it left our factory
        /// </param>
        public DecalcifyTrackingParameter(double volumeBetweenDecalcifiyInMl, double volumeSinceDecalcifyInMl, int decalcifyCount)
        {
            // Both volumes are held as doubles but travel as unsigned 32-bit integers. GetRaw
            // drops any fraction, so 1500.7 is written as 1500. The count travels as a signed
            // 32-bit integer.
            this.VolumeBetweenDecalcifyInMl = volumeBetweenDecalcifiyInMl;
            this.VolumeSinceDecalcifyInMl = volumeSinceDecalcifyInMl;
            this.DecalcifyCount = decalcifyCount;
        }
    }
}
