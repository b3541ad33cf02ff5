/*
 * Identifies a player by nickname and room as a small protobuf-serialised value, which also acts
 * as a one-player IPlayersProvider and converts to a PlayerAliasKey.
 */
using ZenreVex.Common;
using ZenreVex.Model;
using ProtoBuf;
using System.Collections.Generic;

namespace ZenreVex.Poker
{
	[ProtoContract]
	public struct NicknameRoom : IPlayersProvider
	{
		/// <summary>
		/// Field numbers 1 and 2 identify the members in serialised data, so changing them breaks
		/// the reading of data already stored.
		/// </summary>
		[ProtoMember(1)]
		public string Nickname { get; set; }

		[ProtoMember(2)]
		public Rooms Room { get; set; }

		public override string ToString()
		{
			return Nickname + " (" + Room.ToAbbreviation() + ")";
		}

		/// <summary>
		/// Implementation of <see cref="IPlayersProvider"/>
		/// </summary>
		public IEnumerable<NicknameRoom> GetPlayers()
		{
			yield return this;
		}

		public PlayerAliasKey ToPlayerAliasKey()
		{
			return new PlayerAliasKey {SinglePlayer = this};
		}
	}

	public static class NicknameRoomExtensions
	{
		/// <summary>
		/// Usage: <code>var nickRoom = new NicknameRoom().Init(nickname, room)</code>
		/// </summary>
		public static NicknameRoom Init(this NicknameRoom nickRoom, string nickname, Rooms room)
		{
			// The struct arrives by value, so these assignments change only the returned copy; a
			// call whose result is discarded leaves the caller's variable unchanged.
			nickRoom.Nickname = nickname;
			nickRoom.Room = room;
			return nickRoom;
		}

		public static NicknameRoom ToNicknameRoom(this string nickname, Rooms room)
		{
			return new NicknameRoom { Nickname = nickname, Room = room };
		}

		public static string ToStr(this NicknameRoom nickRoom)
		{
			// Puts the room's numeric value in front of the nickname, so room value 3 and "bob"
			// give "3bob".
			return (int)nickRoom.Room + nickRoom.Nickname;
		}
	}
}
