/*
 * Configures storage of user-set player color markers under ColorMarkers\Players with extension
 * .pcm, each named by nickname, a comma and the room abbreviation, and keyed by Player.
 */
using System;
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
		public ColorMarkersRepository()
			: base(new KeyValueRepositorSaveLoad<NicknameRoom, PlayerColorMarker>(Environment.CurrentDirectory + "\\ColorMarkers\\Players", ".pcm",
				new SaveLoadObjectJson(), player => player.Nickname + "," + player.Room.ToAbbreviation()), x => x.Player)
		{
		}
	}
}
