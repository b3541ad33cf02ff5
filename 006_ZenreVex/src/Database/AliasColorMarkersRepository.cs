using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// Stores markers chosen for player groups, keyed by alias id.
	/// </summary>
	public class AliasColorMarkersRepository : KeyValueRepository<int, AliasColorMarker>
	{
	}
}
