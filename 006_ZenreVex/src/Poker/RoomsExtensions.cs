using System.Reflection;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    /// <summary>
    /// A room's names as its enum member's Abbreviation and Name attributes give them.
    /// </summary>
    public static class RoomsExtensions
    {
        /// <summary>
        /// The short name, e.g. BAAZI for Baazi; the member name where the attribute is missing.
        /// </summary>
        public static string ToAbbreviation(this Rooms room)
        {
            return GetField(room)?.GetCustomAttribute<AbbreviationAttribute>()?.Value ?? room.ToString();
        }

        /// <summary>
        /// The full name, e.g. Baazi; the member name where the attribute is missing.
        /// </summary>
        public static string FullName(this Rooms room)
        {
            return GetField(room)?.GetCustomAttribute<NameAttribute>()?.Value ?? room.ToString();
        }

        /// <summary>
        /// The window class of the room's tables, as its ClassName attribute gives it; null where
        /// the attribute is missing.
        /// </summary>
        public static string GetClassName(this Rooms room)
        {
            return GetField(room)?.GetCustomAttribute<ClassNameAttribute>()?.Value;
        }

        private static FieldInfo GetField(Rooms room)
        {
            return typeof(Rooms).GetField(room.ToString());
        }
    }
}
