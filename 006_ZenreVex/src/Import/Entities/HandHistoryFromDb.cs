/*
 * Pairs a hand history text, as stored, with its database id and room.
 */
using ZenreVex.Poker;

namespace ZenreVex.Import.Entities
{
	public class HandHistoryFromDb
	{
		public string Hh;
		public int HhDatabaseId;
		public Rooms Room;
	}
}
