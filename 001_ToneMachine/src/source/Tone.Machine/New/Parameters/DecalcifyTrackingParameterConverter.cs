namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// A specialized converter utility that can convert this parameter for use
    /// </summary>
    internal class DecalcifyTrackingParameterConverter
    {
        /// <summary>
        /// The default value of a parameter
        /// </summary>
        private static readonly double defaultValue = 0;

        /// <summary>
        /// The default volume between updates if the machine did not 
        /// define or provide this value
        /// </summary>
        private static readonly double defaultVolumeBetween = (1000 * 200);

        /// <summary>
        /// The parameter size, in bytes, of the decalcify tracking parameter.
        /// </summary>
        private static readonly double parameterSize = 12;

        /// <summary>
        /// Given a raw parameter value, return a decalcify tracking parameter instance
        /// </summary>
        /// <param name="parameter">
        /// The raw value
        /// </param>
        /// <returns>
        /// A <see cref="DecalcifyTrackingParameter"/> instance representing the parameter
        /// </returns>
        public static DecalcifyTrackingParameter GetParameter(Parameter parameter)
        {
            int i = 0;
            double volumeBetween = defaultVolumeBetween;
            double volumeSince = defaultValue;
            int decalcifyCount = 0;

            // Only an exact 12-byte payload is decoded. Any other size, empty included, gives
            // 200000 between, 0 since and a count of 0.
            if (parameter.Size == parameterSize)
            {
                // Three big-endian 32-bit fields in this order, the same layout GetRaw writes.
                // Example: 00 03 0D 40 gives 200000.
                volumeBetween = (((uint)parameter.Value[i++]) << 24 | (((uint)parameter.Value[i++]) << 16 | (((uint)parameter.Value[i++]) << 8) | ((uint)parameter.Value[i++])));

                volumeSince = (((uint)parameter.Value[i++]) << 24 | (((uint)parameter.Value[i++]) << 16 | (((uint)parameter.Value[i++]) << 8) | ((uint)parameter.Value[i++])));

                // Read as a signed int, so a first byte of 0x80 or more gives a negative count.
                decalcifyCount = (parameter.Value[i++] << 24) | (parameter.Value[i++] << 16) | (parameter.Value[i++] << 8) | (parameter.Value[i++]);
            }

            return new DecalcifyTrackingParameter(volumeBetween, volumeSince, decalcifyCount);
        }

        /// <summary>
        /// Always emits 12 bytes, so output decodes back through GetParameter to the same fields,
        /// apart from dropped volume fractions.
        /// </summary>
        public static Parameter GetRaw(DecalcifyTrackingParameter decalcifyInfo)
        {
            int i = 0;
            int size = 12;
            byte[] raw = new byte[size];

            // The cast truncates toward zero before the value is split into big-endian bytes.
            uint converted = (uint)decalcifyInfo.VolumeBetweenDecalcifyInMl;

            raw[i++] = (byte)(converted >> 24);
            raw[i++] = (byte)(converted >> 16);
            raw[i++] = (byte)(converted >> 8);
            raw[i++] = (byte)(converted);

            converted = (uint)decalcifyInfo.VolumeSinceDecalcifyInMl;

            raw[i++] = (byte)(converted >> 24);
            raw[i++] = (byte)(converted >> 16);
            raw[i++] = (byte)(converted >> 8);
            raw[i++] = (byte)(converted);

            converted = (uint)decalcifyInfo.DecalcifyCount;

            raw[i++] = (byte)(converted >> 24);
            raw[i++] = (byte)(converted >> 16);
            raw[i++] = (byte)(converted >> 8);
            raw[i++] = (byte)(converted);

            return new Parameter(decalcifyInfo.Identifier, size, raw);
        }
    }
}
