/*
 * Turns a bound ReplayerProfile into display text made from its RootDir, passed through Remove
 * with a backslash argument.
 */
using System;
using System.Globalization;
using Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.Replayer
{
    public class ReplayerProfileToNameConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-ReplayerProfile value makes the cast throw, and a null value throws too.
            return ((ReplayerProfile)value).RootDir.Remove("\\");
        }
    }
}
