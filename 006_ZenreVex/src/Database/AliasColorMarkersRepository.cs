/*
 * Configures storage of alias color markers under ColorMarkers\Aliases in the current directory,
 * with extension .acm, each named by the alias id's text and keyed by AliasId.
 */
using System;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	public class AliasColorMarkersRepository : KeyValueRepository<int, AliasColorMarker>
	{
		public AliasColorMarkersRepository()
			: base(new KeyValueRepositorSaveLoad<int, AliasColorMarker>(Environment.CurrentDirectory + "\\ColorMarkers\\Aliases", ".acm",
				new SaveLoadObjectJson(), aliasId => aliasId.ToString()), x => x.AliasId)
		{
		}
	}
}
