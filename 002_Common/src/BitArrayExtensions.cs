/*
 * Copies between bool arrays and BitArray bit by bit, fills a bool array with one value in place,
 * and checks whether any bit in a BitArray equals a given value.
 */
using System.Collections;
namespace Common {
	public static class BitArrayExtensions {
		public static bool Contains(this BitArray bits, bool value) {
			for (int i = 0; i < bits.Length; i++)
				if (bits.Get(i) == value)
					return true;
			return false;
		}
		public static bool[] SetToAll(this bool[] array, bool value) {
			for (int i = 0; i < array.Length; i++)
				array[i] = value;
			// Returns the same array it changed, so the call can be chained.
			return array;
		}

		public static BitArray ToBitArray(this bool[] bits) {
			BitArray ba = new BitArray(bits.Length);
			for (int i = 0; i < bits.Length; i++) {
				ba.Set(i, bits[i]);
			}
			return ba;
		}
		public static bool[] ToBoolArray(this BitArray bits) {
			bool[] ret = new bool[bits.Count];
			for (int i = 0; i < bits.Count; i++) {
				ret[i] = bits.Get(i);
			}
			return ret;
		}

	}
}
