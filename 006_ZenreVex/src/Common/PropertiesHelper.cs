using System;
using System.Reflection;

namespace ZenreVex
{
    /// <summary>
    /// Reads a text of a resource class (ZenreVex.Properties.*) by its name, for names known only
    /// at run time (enum values, words built from data).
    /// </summary>
    public static class PropertiesHelper<T>
    {
        /// <summary>
        /// Throws when the resource class has no text of that name.
        /// </summary>
        public static string GetValue(string name)
        {
            return FindValue(name) ?? throw new ArgumentException($"{typeof(T).Name} has no text named {name}");
        }

        /// <returns>null when the resource class has no text of that name</returns>
        public static string FindValue(string name)
        {
            PropertyInfo property = typeof(T).GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            return property?.PropertyType == typeof(string) ? (string)property.GetValue(null) : null;
        }
    }
}
