/*
 * Orders values of T by a key that func extracts from each, passing the two keys to the supplied
 * IComparer<K>.
 */
using System;
using System.Collections.Generic;

namespace Common
{
   public class ComparerBy<T, K> : IComparer<T>
   {
      private readonly IComparer<K> comparer;
      private readonly Func<T, K> func;

      public ComparerBy(Func<T, K> func, IComparer<K> comparer)
      {
         this.func = func;
         this.comparer = comparer;
      }

      public int Compare(T x, T y)
      {
         return comparer.Compare(func(x), func(y));
      }
   }
}
