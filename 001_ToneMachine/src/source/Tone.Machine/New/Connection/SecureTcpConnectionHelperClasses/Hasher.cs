using System.IO;

namespace Tone.Machine.New
{
    /// <summary>
    /// Handles the creation of the hashes.
    /// </summary>
    public class Hasher
    {
        /// <summary>
        /// The key to use for the MurMur hash algorithm.
        /// </summary>
        private static readonly uint key = 420;

        /// <summary>
        /// Boolean representing if the MurMurHash is initialized.
        /// </summary>
        private static bool mIsInit = false;

        /// <summary>
        /// Creates a hash of the given data and returns it.
        /// </summary>
        /// <param name="data">
        /// The data to create hash from.
        /// </param>
        /// <returns>
        /// The created hash.
        /// </returns>
        public static uint CreateHash(byte[] data)
        {
            // The seed is static and set only on the first call. Every hash in the process uses
            // key 420 unless MurMurHash3.Init is called elsewhere.
            if (!mIsInit)
            {
                MurMurHash3.Init(key);

                mIsInit = true;
            }

            // The MemoryStream is disposed by the BinaryReader inside Hash.
            return (uint)MurMurHash3.Hash(new MemoryStream(data));
        }
    }
}
