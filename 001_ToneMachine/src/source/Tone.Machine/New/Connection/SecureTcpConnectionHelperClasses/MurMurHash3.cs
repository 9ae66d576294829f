using System.IO;

namespace Tone.Machine.New
{
	/// <summary>
	/// The MurMur hash 3 algorithm.
	/// </summary>
	public static class MurMurHash3
    {
		/// <summary>
		/// The seed used in hashing.
		/// </summary>
		private static uint seed;

		/// <summary>
		/// Sets the given key as seed.
		/// </summary>
		/// <param name="key">
		/// The key to use as the seed.
		/// </param>
		public static void Init(uint key)
        {
			// Hash reads this static field, so Init must run before any Hash call.
			seed = key;
        }

		/// <summary>
		/// The stream to use for fetching raw data and convert into a MurMurHash.
		/// </summary>
		/// <param name="stream">
		/// The stream of data to convert into a MurMurHash.
		/// </param>
		/// <returns>
		/// The integer representation of the hash.
		/// </returns>
		public static int Hash(Stream stream)
        {
			// All multiplications rely on unchecked uint arithmetic wrapping modulo 2^32.
			uint hash = seed;
			uint k1 = 0;
			uint len = 0;

			using (var br = new BinaryReader(stream))
			{
				// ReadBytes returns fewer than 4 bytes only at the end of the stream, so cases 3,
				// 2 and 1 run at most once, as the last block.
				byte[] tail = br.ReadBytes(4);

				for (; tail.Length > 0; tail = br.ReadBytes(4))
				{
					len += (uint)tail.Length;

					switch (tail.Length)
					{
						case 4:
							// Each block is read little-endian: bytes 01 02 03 04 give 0x04030201.
							k1 = (tail[0] | (uint)tail[1] << 8 | (uint)tail[2] << 16 | (uint)tail[3] << 24);
							k1 *= 0xcc9e2d51;
							k1 = rotl32(k1, 15);
							k1 *= 0x1b873593;
							hash ^= k1;
							hash = rotl32(hash, 13);
							hash = hash * 5 + 0xe6546b64;

							break;
						// A partial tail is mixed into hash without the rotate-and-add step that
						// full blocks get.
						case 3:
							k1 = (uint)(tail[0] | (uint)tail[1] << 8 | (uint)tail[2] << 16);
							k1 *= 0xcc9e2d51;
							k1 = rotl32(k1, 15);
							k1 *= 0x1b873593;
							hash ^= k1;
							break;
						case 2:
							k1 = (uint)(tail[0] | (uint)tail[1] << 8);
							k1 *= 0xcc9e2d51;
							k1 = rotl32(k1, 15);
							k1 *= 0x1b873593;
							hash ^= k1;
							break;
						case 1:
							k1 = tail[0];
							k1 *= 0xcc9e2d51;
							k1 = rotl32(k1, 15);
							k1 *= 0x1b873593;
							hash ^= k1;
							break;
					};
				}
			}

			// len is the total byte count, so inputs that differ only in length still hash
			// differently. An empty stream gives fmix(seed).
			hash ^= len;
			hash = fmix(hash);

			return (int)hash;
		}

		/// <summary>
		/// Moves the x component by r.
		/// </summary>
		/// <param name="x">
		/// The value to adjust.
		/// </param>
		/// <param name="r">
		/// The adjust rate.
		/// </param>
		/// <returns>
		/// The adjusted value.
		/// </returns>
		private static uint rotl32(uint x, byte r)
        {
			// r is 13 or 15 here. C# masks uint shift counts to 5 bits.
			return (x << r) | (x >> (32 - r));
        }

		/// <summary>
		/// Adjusts the hash value.
		/// </summary>
		/// <param name="h">
		/// The value to adjust.
		/// </param>
		/// <returns>
		/// The adjusted value.
		/// </returns>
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
