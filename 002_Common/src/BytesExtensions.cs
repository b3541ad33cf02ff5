/*
 * Converts byte arrays to space-separated hex text and to Base64, and parses that hex text back
 * into bytes.
 */
namespace Common {
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Rozszerzenia na tablicach bajtów
	/// </summary>
	public static class BytesExtensions {
		/// <remarks>
		/// http://stackoverflow.com/questions/140381/how-to-convert-byte-array-to-hexadecimal-string-in-c
		/// </remarks>
		public static string ToHexString( this byte[] bytes) {
			// BitConverter gives "0A-FF", and replacing the dashes gives "0A FF", the form
			// FromHextStringToBytes expects.
			return BitConverter.ToString(bytes).Replace("-", " ");
		}
		public static string ToHexString(this List<byte> bytes) => bytes.ToArray().ToHexString();

		public static string ToBase64String(this byte[] bytes) {
			return System.Convert.ToBase64String(bytes);
		}

		/// <summary>
		/// Z ciu¿ka hex + " " (patrz .ToHexString())
		/// </summary>
		public static byte[] FromHextStringToBytes( this string str) {
			// Reads two hex digits at every third index, so "0A FF" (length 5) uses indexes 0 and
			// 3 and gives bytes 10 and 255; an empty string gives an empty array.
			return Enumerable
				.Range(0, str.Length)
				.Where(x => x % 3 == 0)
				.Select(x => Convert.ToByte(str.Substring(x, 2), 16))
				.ToArray();
		}
	}
}
