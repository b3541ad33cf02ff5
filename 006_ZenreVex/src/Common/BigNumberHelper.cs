using System;
using System.Globalization;

namespace ZenreVex.Common
{
    /// <summary>
    /// Short text for large whole numbers: thousands get "K" and millions "M", with one decimal
    /// kept where it is not zero (1500 gives "1.5K", 2000000 gives "2M", 250 stays "250").
    /// </summary>
    public static class BigNumberHelper
    {
        public static string GetFormatted(int value)
        {
            if (Math.Abs(value) >= 1000000)
                return Math.Round(value / 1000000.0, 1).ToString(CultureInfo.InvariantCulture) + "M";
            if (Math.Abs(value) >= 1000)
                return Math.Round(value / 1000.0, 1).ToString(CultureInfo.InvariantCulture) + "K";
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
