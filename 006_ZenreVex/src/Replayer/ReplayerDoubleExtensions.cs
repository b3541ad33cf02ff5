/*
 * Lets a double's absolute value be written as value.Abs(), through Math.Abs.
 */
using System;

namespace ZenreVex.Replayer
{
    public static class ReplayerDoubleExtensions
    {
        public static double Abs(this double value) => Math.Abs(value);
    }
}
