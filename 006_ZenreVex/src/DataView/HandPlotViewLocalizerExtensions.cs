/*
 * Looks up a localized HandPlot resource string by a key made from title-casing the text and
 * removing spaces and apostrophes.
 */
using Common;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
    public static class HandPlotViewLocalizerExtensions
    {
        public static string HandPlotViewLoc(this string str)
        {
            return PropertiesHelper<HandPlot>.GetValue(str.ToTitleCase().RemoveSpaces().Replace("\'", ""));
        }
    }
}
