using System.Linq;
using System.Reflection;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	/// <summary>
	/// Each room names the side programs whose table messages it gets with a SideSoftware attribute.
	/// </summary>
	public static class SideSoftwareExtensions
	{
		/// <summary>
		/// The room whose SideSoftware attribute lists the program; Unrecognized when none does.
		/// </summary>
		public static Rooms ToRoom(this SideSoftware sideSoftware)
		{
			var field = typeof(Rooms).GetFields(BindingFlags.Public | BindingFlags.Static)
				.FirstOrDefault(f => f.GetCustomAttribute<SideSoftwareAttribute>()?.SideSoftwares.Contains(sideSoftware) == true);
			return field == null ? Rooms.Unrecognized : (Rooms)field.GetValue(null);
		}

		/// <summary>
		/// The caption programs, which send amounts in cents and the table handle in hex.
		/// </summary>
		public static bool IsCaption(this SideSoftware sideSoftware)
		{
			return sideSoftware == SideSoftware.StarsCaption || sideSoftware == SideSoftware.PartyCaption ||
				sideSoftware == SideSoftware.PacificCaption || sideSoftware == SideSoftware.PacificCaption2 ||
				sideSoftware == SideSoftware.FullTiltCaption;
		}

		/// <summary>
		/// The programs of Pacific's tables (its SideSoftware attribute).
		/// </summary>
		public static bool IsPacific(this SideSoftware sideSoftware)
		{
			return sideSoftware.ToRoom() == Rooms.Pacific;
		}

		/// <summary>
		/// The program's short name in logs: its member name.
		/// </summary>
		public static string ToAbbr(this SideSoftware sideSoftware)
		{
			return sideSoftware.ToString();
		}
	}
}
