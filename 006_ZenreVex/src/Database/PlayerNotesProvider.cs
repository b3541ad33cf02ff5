using System.Runtime.CompilerServices;
using Common;
using static Common.Workflow;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// Hands out one shared notes object per player from the cache, guarded by a single lock so the
	/// lookup and insert cannot race.
	/// </summary>
	public class PlayerNotesProvider
	{
		/// <summary>
		/// Cache all player notes instead of loading individually
		/// </summary>
		private readonly KeyValueCache<NicknameRoom, PlayerNotes> cache;
		private readonly object locker;

		public PlayerNotesProvider()
		{
			locker = new object();
			cache = new KeyValueCache<NicknameRoom, PlayerNotes>(new PlayerNotesSaveLoad());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerNotes GetNotes(NicknameRoom player)
		{
			lock (locker)
			{
				PlayerNotes notes;

				// If null create new notes and save
				notes = cache.GetItem(player);

				// A player without notes gets an empty notes object added to the cache, so
				// repeated calls return the same instance.
				if (notes == null)
				{
					notes = new PlayerNotes { Player = player };

					cache.AddToCache(player, notes);
				}

				return notes;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool HasNotes(NicknameRoom player)
		{
			lock (locker)
			{
				// Returns true when the cache holds notes for the player.
				return cache.GetItem(player) != null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveNotes(PlayerNotes notes)
		{
			// Saving and publishing run under the same lock, so a save never overlaps a cache
			// lookup or insert.
			lock (locker)
			{
				// Save to db
				new PlayerNotesSaveLoad().SaveNotes(notes);

				EventAggregator.GetEvent<PlayerNotesSaved>().Publish(notes);
			}
		}
	}
}
