using System;

namespace Common
{
    /// <summary> Comparisons of doubles that allow for rounding error, and rounding. </summary>
    public static class DoubleExtensions
    {
        public static bool IsAlmostEqual(this double value, double other, double eps = 1e-06)
        {
            return Math.Abs(value - other) < eps;
        }

        /// <summary> Two missing values are equal; a missing value never equals a present one. </summary>
        public static bool IsAlmostEqual(this double? value, double? other, double eps = 1e-06)
        {
            if (value == null || other == null)
                return value == null && other == null;
            return value.Value.IsAlmostEqual(other.Value, eps);
        }

        public static bool IsAlmostZero(this double value, double eps = 1e-06)
        {
            return value.IsAlmostEqual(0, eps);
        }

        public static bool IsLessZero(this double value, double eps = 1e-05)
        {
            return value.IsLess(0, eps);
        }

        /// <summary> Greater than zero by more than eps. </summary>
        public static bool IsGreaterZero(this double value, double eps = 1e-05)
        {
            return value.IsGreater(0, eps);
        }

        /// <summary> Less by more than eps. </summary>
        public static bool IsLess(this double value, double other, double eps = 1e-05)
        {
            return value < other - eps;
        }

        /// <summary> Less, or within eps of equal. </summary>
        public static bool IsLessOrEqual(this double value, double other, double eps = 1e-05)
        {
            return value <= other + eps;
        }

        /// <summary> Greater by more than eps. </summary>
        public static bool IsGreater(this double value, double other, double eps = 1e-05)
        {
            return value > other + eps;
        }

        /// <summary> Rounded to the given number of decimals (a whole number by default). </summary>
        public static double Rounded(this double value, int digits = 0)
        {
            return Math.Round(value, digits);
        }

        /// <summary> The value written with the invariant culture (a dot for decimals). </summary>
        public static string ToStringInv(this double value)
        {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
