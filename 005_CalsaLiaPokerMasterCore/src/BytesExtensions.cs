/*
 * Extension helpers: both ToHex overloads print bytes as uppercase hex pairs separated by spaces,
 * so {0x0A, 0xFF} gives "0A FF". GetRange copies a slice of an array.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace CalsaLia.PokerMasterCore
{
	public static class BytesExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToHex(this byte[] bytes)
		{
			return System.BitConverter.ToString(bytes).Replace("-", " ");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToHex(this List<byte> bytes)
		{
			return System.BitConverter.ToString(bytes.ToArray()).Replace("-", " ");
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T[] GetRange<T>(this T[] array, int startingIndex, int count)
		{
			// Copies count elements starting at startingIndex; a count of zero returns an empty
			// array.
			T[] result = new T[count];
			for (int i = 0; i < count; ++i)
				result[i] = array[startingIndex + i];

			return result;
		}
	}
}
