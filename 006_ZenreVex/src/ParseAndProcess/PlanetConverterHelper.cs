using System.Reflection;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// Hands of the rooms served by the planet converter arrive in another room's format; the
	/// converted table name starts with the abbreviation of the room the hand was played in.
	/// </summary>
	public static class PlanetConverterHelper
	{
		/// <summary>
		/// The room with the planet converter whose abbreviation, followed by a space, begins the
		/// table name; null when there is none.
		/// </summary>
		public static Rooms? ReadRoomConvertedFrom(string tableName)
		{
			foreach (var field in typeof(Rooms).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				var converters = field.GetCustomAttribute<HhConvertersAttribute>();
				var abbreviation = field.GetCustomAttribute<AbbreviationAttribute>();
				if (converters != null && abbreviation != null
					&& converters.Converters.Contains(HhConverters.PlanetConverter)
					&& tableName.StartsWith(abbreviation.Value + " "))
				{
					return (Rooms)field.GetValue(null);
				}
			}

			return null;
		}
	}
}
