using System.Collections.Generic;
using System.Reflection;

namespace ZenreVex
{
    /// <summary>
    /// Reads a text of a resource class (ZenreVex.Properties.Common, .Poker, .HandPlot ...) by the
    /// name of its property, for texts whose name is only known at run time (an enum value, a phrase).
    /// </summary>
    public static class PropertiesHelper<T>
    {
        /// <summary>
        /// The text named so, or null when the resource class has none.
        /// </summary>
        public static string FindValue(string name)
        {
            return typeof(T).GetProperty(name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as string;
        }

        /// <summary>
        /// The text named so; throws when the resource class has none.
        /// </summary>
        public static string GetValue(string name)
        {
            return FindValue(name) ?? throw new KeyNotFoundException($"{typeof(T).Name} has no text named \"{name}\"");
        }
    }
}
