using System;
using System.Runtime.CompilerServices;

namespace JalriVo.Common
{
    /// <summary>
    /// Comparisons with a tolerance, for amounts that cannot be compared exactly as doubles.
    /// </summary>
    public static class DoubleExtensions
    {
        /// <summary>
        /// Checks whether given double value almost equal to some other double value with given precision
        /// </summary>
        /// <param name="value">This double</param>
        /// <param name="value1">Double, compared to this double</param>
        /// <param name="precision">Precision to be checked on. Default: 0.0001</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAlmostEqual(this double value, double value1, double precision = 0.0001)
        {
            // The comparison is strict, so a difference equal to the precision counts as unequal.
            // With the default precision, 0.00005 is almost zero and 0.0001 is not.
            return Math.Abs(value - value1) < precision;
        }


        /// <summary>
        /// Checks whether given double value almost equals to zero with given precision
        /// </summary>
        /// <param name="value">Double value</param>
        /// <param name="precision">Precision to be checked on. Default: 0.0001</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAlmostZero(this double value, double precision = 0.0001)
        {
            return value.IsAlmostEqual(0, precision);
        }
    }
}
