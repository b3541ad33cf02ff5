using ZenreVex.Model;

namespace ZenreVex.Database
{
	/// <summary>
	/// The marker that applies to a player, and whether it is a default (reg or fish) rather than
	/// one chosen by the user.
	/// </summary>
	public class ColorMarkerResult
	{
		public ColorMarker ColorMarker;
		public bool IsDefault;

		public ColorMarkerResult(ColorMarker colorMarker, bool isDefault)
		{
			ColorMarker = colorMarker;
			IsDefault = isDefault;
		}
	}
}
