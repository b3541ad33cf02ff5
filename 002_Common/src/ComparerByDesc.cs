/*
 * Orders values of T by a func-extracted key, in descending order.
 */
using System;
using System.Collections.Generic;

namespace Common
{
   public class ComparerByDesc<T, K> : IComparer<T>
   {
      private readonly IComparer<K> comparer;
      private readonly Func<T, K> func;

      public ComparerByDesc(Func<T, K> func, IComparer<K> comparer)
      {
         this.func = func;
         this.comparer = comparer;
      }

      public int Compare(T x, T y)
      {
         // The keys are swapped: keys 1 and 2 give comparer.Compare(2, 1) > 0, so 2 sorts first.
         return comparer.Compare(func(y), func(x));
      }
   }
}
