using System;
using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary>
    /// Compares through the type's own IEquatable Equals.
    /// </summary>
    public class EqualityComparer<T> : IEqualityComparer<T> where T : IEquatable<T>
    {
        public bool Equals(T x, T y)
        {
            return x.Equals(y);
        }

        public int GetHashCode(T obj)
        {
            return obj.GetHashCode();
        }
    }
}
