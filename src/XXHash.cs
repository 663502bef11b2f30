/*
 * xxHash32 over the ints of the input, each taken as one 4-byte lane, with a seed chosen at
 * construction. The same seed and input always give the same hash.
 */
public class XXHash : HashFunction {

	private const uint PRIME1 = 2654435761U;
	private const uint PRIME2 = 2246822519U;
	private const uint PRIME3 = 3266489917U;
	private const uint PRIME4 = 668265263U;
	private const uint PRIME5 = 374761393U;

	private uint seed;

	public XXHash(int seed) {
		this.seed = (uint)seed;
	}

	public override uint GetHash(params int[] data) {
		int index = 0;
		int length = data.Length;
		uint h;

		if (length >= 4) {
			uint v1 = seed + PRIME1 + PRIME2;
			uint v2 = seed + PRIME2;
			uint v3 = seed;
			uint v4 = seed - PRIME1;

			// Stripes of 16 bytes, four lanes each.
			while (index + 4 <= length) {
				v1 = Round(v1, (uint)data[index]);
				v2 = Round(v2, (uint)data[index + 1]);
				v3 = Round(v3, (uint)data[index + 2]);
				v4 = Round(v4, (uint)data[index + 3]);
				index += 4;
			}

			h = RotateLeft(v1, 1) + RotateLeft(v2, 7) + RotateLeft(v3, 12) + RotateLeft(v4, 18);
		} else {
			h = seed + PRIME5;
		}

		h += (uint)length * 4;

		while (index < length) {
			h = RotateLeft(h + (uint)data[index] * PRIME3, 17) * PRIME4;
			index++;
		}

		h ^= h >> 15;
		h *= PRIME2;
		h ^= h >> 13;
		h *= PRIME3;
		h ^= h >> 16;

		return h;
	}

	private static uint Round(uint acc, uint lane) {
		return RotateLeft(acc + lane * PRIME2, 13) * PRIME1;
	}

	private static uint RotateLeft(uint value, int count) {
		return (value << count) | (value >> (32 - count));
	}
}
