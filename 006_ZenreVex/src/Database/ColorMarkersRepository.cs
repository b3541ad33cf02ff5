using Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using Npgsql;

namespace ZenreVex.Database
{
	/// <summary>
	/// Store colors set by user
	/// </summary>
	public class ColorMarkersRepository : KeyValueRepository<NicknameRoom, PlayerColorMarker>
	{
	}
}
