using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// Colour markers the user sets on a player or an alias group.
	/// </summary>
	public interface IColorMarkersProvider
	{
		void SetMarker(PlayerAliasKey playerAliasKey, ColorMarker marker);

		ColorMarker GetMarkerSetByUser(PlayerAliasKey playerAliasKey);

		ColorMarkerResult GetMarker(NicknameRoom player, GameTypeOption gametypeToCheckReg);
	}
}
