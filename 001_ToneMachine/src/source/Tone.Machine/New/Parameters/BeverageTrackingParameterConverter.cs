namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// A specialized converter utility that can convert this parameter for use
    /// </summary>
    internal class BeverageTrackingParameterConverter
    {
        /// <summary>
        /// The default, and blank beverage counter
        /// </summary>
        private static readonly int defaultBeverageCounter = 0;

        /// <summary>
        /// The default blank volume
        /// </summary>
        private static readonly double defaultVolume = 0.0d;

        /// <summary>
        /// Given a raw parameter value, return a beverage tracking parameter instance
        /// </summary>
        /// <param name="parameter">
        /// The raw value
        /// </param>
        /// <returns>
        /// A <see cref="BeverageTrackingParameter"/> instance representing the parameter
        /// </returns>
        public static BeverageTrackingParameter GetParameter(Parameter parameter)
        {
            int beverageCounter = defaultBeverageCounter;
            double volume = defaultVolume;

            // Any non-empty payload must hold at least 8 bytes, or indexing throws. Example: 00 00
            // 01 2C 00 00 27 10 gives 300 beverages and 10000 ml.
            if (parameter.Size != 0)
            {
                int i = 0;

                // The counter is a signed int, so a first byte of 0x80 or more makes it negative.
                // The volume is read as uint and stays non-negative.
                beverageCounter = (parameter.Value[i++] << 24) | (parameter.Value[i++] << 16) | (parameter.Value[i++] << 8) | (parameter.Value[i++]);
                volume = (((uint)parameter.Value[i++]) << 24 | (((uint)parameter.Value[i++]) << 16 | (((uint)parameter.Value[i++]) << 8) | ((uint)parameter.Value[i++])));
            }

            return new BeverageTrackingParameter(beverageCounter, volume);
        }
    }
}
