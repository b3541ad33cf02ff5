/*
 * Gives its subclasses typed reads over a dictionary of doubles keyed by T. GetDouble returns the
 * raw value or null, GetBool compares a value with 1 at a tolerance of 1e-06, and GetRange
 * combines a Left and a Right key into a Range with the defaults 0 and positive infinity.
 */
#region

using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;

#endregion

namespace ZenreVex.Model
{
    /// <summary>
    ///   Bridge to work with enum parameters of filters or other enumerables as with propeties
    /// </summary>
    /// <typeparam name="T"> Enum with parameters </typeparam>
    public class EnumParametersHelper<T>
    {
        #region Fields

        /// <summary>
        /// Shared with the caller by reference, so later changes to that dictionary are seen by
        /// later reads.
        /// </summary>
        protected readonly Dictionary<T, double> Pars;

        #endregion

        #region ctor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EnumParametersHelper(Dictionary<T, double> pars)
        {
            Pars = pars;
        }

        #endregion

        #region Protected methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool? GetBool(T par)
        {
            // Only values near 1 count as true, so 0.9999995 gives true, while 0 or 2 give false.
            return Pars.TryGetValue(par, out double value) ? value.IsAlmostEqual(1, 1e-06) : (bool?)null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Range GetRange(T parLeft, T parRight)
        {
            if (!Pars.ContainsKey(parLeft) && !Pars.ContainsKey(parRight))
            {
                return null;
            }

            // Returns null only when both keys are missing; if just one is present, the other side
            // falls back to 0 or positive infinity.
            return new Range(GetDouble(parLeft) ?? 0, GetDouble(parRight) ?? double.PositiveInfinity);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected double? GetDouble(T par)
        {
            return Pars.TryGetValue(par, out double value) ? value : (double?)null;
        }

        #endregion
    }
}
