using System.Text;

namespace Tone.Machine.New
{
    /// <summary>
    /// Provides the message displayed when discovering TONE Touch machines.
    /// </summary>
    internal class ToneMachineDiscoverMessages
    {
        /// <summary>
        /// Gets the message displayed while discovering Tone TOUCH machines.
        /// </summary>
        /// <returns>The message as a byte array.</returns>
        public static byte[] BroadcastMessage
        {
            // The same array instance is returned on every call, so callers must not write into
            // it; a change would alter every later broadcast.
            get { return broadcastMessage; }
        }

        /// <summary>
        /// Gets the message displayed on identifying yourself as a Tone TOUCH machine.
        /// </summary>
        /// <returns>The message as an array.</returns>
        public static string Touch03IdentifierMessage
        {
            // This is decoded afresh on each access with the default encoding. The listener
            // decodes replies with the same encoding, so the string comparison stays consistent.
            get { return Encoding.Default.GetString(touch03IdentifierMessage); }
        }
        public static string TouchEIdentifierMessage
        {
            get { return Encoding.Default.GetString(touchEIdentifierMessage); }
        }

        #region FIELDS

        private static readonly byte[] broadcastMessage =
        {
            0xFF,
            0xFF,
            0x54, // Tone
            0x6F,
            0x6E,
            0x65,
            0x30, // 03
            0x33
        };

        /// <summary>
        /// This holds the same bytes as broadcastMessage. The listener also uses its length to tell
        /// legacy replies from newer ones.
        /// </summary>
        private static readonly byte[] touch03IdentifierMessage =
        {
            0xFF,
            0xFF,
            0x54, // Tone
            0x6F,
            0x6E,
            0x65,
            0x30, // 03
            0x33
        };

        private static readonly byte[] touchEIdentifierMessage =
        {
            0xFF,
            0xFF,
            0x54, // Touch
            0x6F,
            0x75,
            0x63,
            0x68,
            0x45 // E
        };

        #endregion FIELDS
    }
}
