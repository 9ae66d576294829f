namespace Tone.Machine.New.Parameters
{
    /// <summary>
    /// A specialized converter utility that can convert a basket locking parameter
    /// </summary>
    internal class BasketLockingParameterConverter
    {
        /// <summary>
        /// Given a <see cref="BasketLockingParameter"/> instance, returns a <see cref="Parameter"/>
        /// instance representing the raw value
        /// </summary>
        /// <param name="basketLocking">
        /// A <see cref="BasketLockingParameter"/> instance representing the locking state of the basket
        /// </param>
        /// <returns>A <see cref="Parameter"/> instance representing the raw state</returns>
        public static Parameter GetRaw(BasketLockingParameter basketLocking)
        {
            // The payload is always one byte: 0x01 when locked, 0x00 when unlocked.
            int size = 1;

            byte[] raw = new byte[size];
            if (basketLocking.Enabled) { raw[0] = 0x01; } else { raw[0] = 0x00; }

            return new Parameter(basketLocking.Identifier, size, raw);
        }

        /// <summary>
        /// Given a raw parameter value, return a basket locking parameter instance
        /// </summary>
        /// <param name="parameter">
        /// The raw value
        /// </param>
        /// <returns>
        /// A <see cref="BasketLockingParameter"/> instance representing the parameter
        /// </returns>
        public static BasketLockingParameter GetParameter(Parameter parameter)
        {
            bool enabled;
            // 0 size defaults to true.
            if (parameter.Size == 0)
            {
                enabled = true;
            }
            else if (parameter.Value[0] == 0x01)
            {
                enabled = true;
            }
            else
            {
                enabled = false;
            }

            return new BasketLockingParameter(enabled);
        }
    }
}
