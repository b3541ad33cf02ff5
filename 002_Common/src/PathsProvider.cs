using System;

namespace Common
{
    /// <summary>
    /// Where the program keeps its saved entities: one folder per entity type under the working
    /// directory (like Config\ for single settings files), each file with the type's extension.
    /// </summary>
    public static class PathsProvider
    {
        /// <summary> Where removed entities' files are moved. </summary>
        public static string BinDirectory => Environment.CurrentDirectory + "\\Bin";

        public static string MarkedHandsDir => Environment.CurrentDirectory + "\\MarkedHands";

        /// <summary> The type's folder below the working directory, starting with a backslash. </summary>
        public static string GetRelativeDir<T>()
        {
            return "\\" + TypeName<T>() + "s";
        }

        public static string GetAbsoluteDir<T>()
        {
            return Environment.CurrentDirectory + GetRelativeDir<T>();
        }

        public static string GetExtension<T>()
        {
            return "." + TypeName<T>().ToLowerInvariant();
        }

        /// <summary> The extension of a locked (encrypted) copy of the type's files. </summary>
        public static string GetExtensionLocked<T>()
        {
            return GetExtension<T>() + "l";
        }

        /// <summary> A generic type is named with its argument, e.g. Template`1 of FontOptions gives TemplateFontOptions. </summary>
        private static string TypeName<T>()
        {
            Type type = typeof(T);
            if (!type.IsGenericType)
                return type.Name;

            string name = type.Name.Substring(0, type.Name.IndexOf('`'));
            foreach (Type argument in type.GetGenericArguments())
                name += argument.Name;
            return name;
        }
    }
}
