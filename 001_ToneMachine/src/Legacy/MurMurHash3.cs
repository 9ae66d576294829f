/*
 * Computes a 32-bit MurmurHash3-style value with a fixed seed over every byte of a stream. The
 * stream is read in 4-byte blocks: full blocks go through the complete mix, a shorter tail is only
 * scrambled and XORed in, and the total length plus a final avalanche step finish the hash. The
 * reader's using block disposes the stream when hashing ends.
 */
using System.IO;

namespace Tone.Machine.Legacy
{
    // minimal endian-independent murmurhash3 c# implementation specifically
    // for calculating handshake response from challenge
    public static class MurMurHash3
    {
        /// <summary>
        /// Starting value of the hash; changing it changes every result.
        /// </summary>
        private const uint seed = 420; 

        public static int Hash(Stream stream)
        {
            uint hash = seed;
            uint k = 0;
            uint n = 0;
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // ReadBytes returns fewer than four bytes only at the end of the stream. The 1–3
                // byte cases therefore handle the tail once, and the next empty read ends the
                // loop.
                byte[] chunk = reader.ReadBytes(4);
                while (chunk.Length > 0)
                {
                    n += (uint)chunk.Length;
                    switch (chunk.Length)
                    {
                        case 4:
                            // Bytes are assembled least significant first, so the block value does
                            // not depend on machine byte order.
                            k = (uint)(chunk[0] | chunk[1] << 8 | chunk[2] << 16 | chunk[3] << 24);
                            k *= 0xcc9e2d51;
                            k = rotl32(k, 15);
                            k *= 0x1b873593;
                            hash ^= k;
                            hash = rotl32(hash, 13);
                            hash = unchecked(hash * 5 + (uint)0xe6546b64);
                            break;
                        case 3:
                            // A tail chunk gets the same scramble as a full block but skips the
                            // rotate-and-add step on hash.
                            k = (uint)(chunk[0] | chunk[1] << 8 | chunk[2] << 16);
                            k *= 0xcc9e2d51;
                            k = rotl32(k, 15);
                            k *= 0x1b873593;
                            hash ^= k;
                            break;
                        case 2:
                            k = (uint)(chunk[0] | chunk[1] << 8);
                            k *= 0xcc9e2d51;
                            k = rotl32(k, 15);
                            k *= 0x1b873593;
                            hash ^= k;
                            break;
                        case 1:
                            k = chunk[0];
                            k *= 0xcc9e2d51;
                            k = rotl32(k, 15);
                            k *= 0x1b873593;
                            hash ^= k;
                            break;
                    }
                    chunk = reader.ReadBytes(4);
                }
            }

            // Folding in the byte count makes inputs that differ only by trailing zero bytes hash
            // differently, because a zero tail leaves hash unchanged.
            hash ^= n;
            hash = fmix(hash);

            // The cast keeps the bit pattern, so results at or above 2^31 come out negative.
            return (int)hash;
        }

        /// <summary>
        /// Rotates left by r bits, moving the high bits back in at the bottom. For example,
        /// rotl32(0x80000001, 1) is 0x00000003.
        /// </summary>
        private static uint rotl32(uint x, byte r)
        {
            return (x << r) | (x >> (32 - r));
        }

        /// <summary>
        /// Final avalanche: alternating shifts, XORs and multiplies so each input bit affects many
        /// output bits.
        /// </summary>
        private static uint fmix(uint h)
        {
            h ^= h >> 16;
            h *= 0x85ebca6b;
            h ^= h >> 13;
            h *= 0xc2b2ae35;
            h ^= h >> 16;
            return h;
        }
    }
}
