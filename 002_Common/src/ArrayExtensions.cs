/*
 * Array helpers that fetch the second-to-last string and compare two arrays element by element, in
 * order, with Object.Equals.
 */
using System;
namespace Common {
    public static class ArrayExtensions {
        /// <summary>
        /// Needs at least two elements, or the index is out of range.
        /// </summary>
        public static string Penult(this string[] array) => array[array.Length - 2];
        public static bool ContainsEqualItems<T>(this T[] array, T[] otherArray) {
            if (array.Length != otherArray.Length) return false;
            for (int i = 0; i < array.Length; i++) if (!Object.Equals(array[i], otherArray[i])) return false;
            return true;
        }
    }
}
