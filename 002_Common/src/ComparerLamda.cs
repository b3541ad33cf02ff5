using System;
using System.Collections.Generic;

namespace Common
{
   /// <summary>
   /// Compares items by a key taken from each (ascending or descending) and hashes them with the
   /// given function, so one instance serves both sorting and equality.
   /// </summary>
   public class ComparerLamda<T> : IComparer<T>, IEqualityComparer<T>
   {
      private readonly Func<T, IComparable> key;
      private readonly Func<T, int> hash;
      private readonly bool ascending;

      public ComparerLamda(Func<T, IComparable> key, Func<T, int> hash, bool ascending)
      {
         this.key = key;
         this.hash = hash;
         this.ascending = ascending;
      }

      public int Compare(T x, T y)
      {
         int result = key(x).CompareTo(key(y));
         return ascending ? result : -result;
      }

      public bool Equals(T x, T y)
      {
         return Compare(x, y) == 0;
      }

      public int GetHashCode(T obj)
      {
         return hash(obj);
      }
   }
}
