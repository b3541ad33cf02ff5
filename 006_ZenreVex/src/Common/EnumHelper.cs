using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
    public static class EnumHelper
    {
        /// <summary>
        /// Every value the enum declares, in the order of their numbers.
        /// </summary>
        public static IEnumerable<T> GetValues<T>() where T : Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// The single-bit values of a flags enum that are set in value, lowest bit first;
        /// combined values (such as an "all" value) are never returned.
        /// </summary>
        public static IEnumerable<T> GetFlags<T>(this T value) where T : Enum
        {
            ulong bits = Convert.ToUInt64(value);
            return GetValues<T>()
                .Where(x =>
                {
                    ulong flag = Convert.ToUInt64(x);
                    return flag != 0 && (flag & (flag - 1)) == 0 && (bits & flag) == flag;
                })
                .Distinct();
        }
    }
}
