using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace JalriVo.Common
{
    public static class ListExtensions
    {
        /// <summary>
        /// Enumerates list of elements clockwise. So if we have list [0,1,2,3,4,5] and we start from index 2, so collection would consist of [2,3,4,5,0,1]
        /// </summary>
        /// <typeparam name="T">Type of list element</typeparam>
        /// <param name="list">Accepts enumerable of elements</param>
        /// <param name="startingIndex">From which element collection should start</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> RoundEnumerate<T>(this IList<T> list, int startingIndex)
        {
            // Wraps only once, so startingIndex must be between 0 and Count. A larger index reads
            // past the end of the list.
            for (int i = startingIndex; i < list.Count + startingIndex; i++)
            {
                yield return list[(i >= list.Count ? i - list.Count : i)];
            }
        }

        /// <summary>
        /// Enumerates list of elements clockwise. So if we have list [0,1,2,3,4,5] and we start from next element after index 2, so collection would consist of [3,4,5,0,1,2]
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list">Accepts enumerable of elements</param>
        /// <param name="startingIndex">From which element collection should start</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> RoundEnumerateNext<T>(this IList<T> list, int startingIndex)
        {
            // startingIndex must be below Count, because startingIndex + 1 must stay within the
            // range RoundEnumerate accepts.
            return list.RoundEnumerate(startingIndex+1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> Verify<T>(this IList<T> list) where T: ILiveAction
        {
            // Calls Verify on every element that implements IVerifiableLiveAction and skips the
            // others. Verification runs eagerly here, not when the result is enumerated.
            foreach (var verified in list.OfType<IVerifiableLiveAction>())
            {
                verified.Verify();
            }

            // Returns the same list instance, unchanged.
            return list;
        }
    }
}
