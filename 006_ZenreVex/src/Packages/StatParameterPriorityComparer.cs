/*
 * Orders stat-name parameters for PackageNameHelper. In an ascending sort, parameters from the
 * fixed list come first in list order, then bet-sizing parameters, then position parameters, which
 * are checked first and always compare as greater. Any other parameter makes Compare throw.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Packages
{
    public class StatParameterPriorityComparer : IComparer<string>
    {
        /// <summary>
        /// Fixed precedence for non-position, non-sizing parameters; a parameter's index in this
        /// list is its priority, and matching is exact.
        /// </summary>
        private static readonly List<string> order;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(string x, string y)
        {
            if (x == y)
                return 0;

            // Position tests come before sizing tests, so a parameter matching both is ranked as a
            // position.
            if (PackageNameHelper.IsPositionParameter(x))
                return 1;

            if (PackageNameHelper.IsPositionParameter(y))
                return -1;

            if (PackageNameHelper.IsBetSizingParameter(x))
                return 1;

            if (PackageNameHelper.IsBetSizingParameter(y))
                return -1;

            int xPriority = order.IndexOf(x);
            int yPriority = order.IndexOf(y);
            // The fixed list only applies once both sides are neither positions nor sizings; an
            // unknown value fails loudly here.
            if (xPriority == -1)
                throw new InvalidOperationException($"Undefined priority for parameter \"{x}\"");

            if (yPriority == -1)
                throw new InvalidOperationException($"Undefined priority for parameter \"{y}\"");

            return xPriority.CompareTo(yPriority);
        }

        static StatParameterPriorityComparer()
        {
            order = new List<string>
            {
                "IP",
                "OOP",
                "HU",
                "Multipot",
                "vs Hero",
                "Deep Stacks",
                "In the middle",
                "3 players left",
                "2 players left",
                "3 players",
                "4+ players",
                "BSS",
                "MSS"
            };
        }
    }
}
