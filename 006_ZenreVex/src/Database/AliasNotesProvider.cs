/*
 * Caches notes per alias id. On a miss it loads the alias's saved notes file. When no file exists,
 * it merges the non-empty notes of each member player from the player notes provider. Alias saved
 * or deleted events drop that alias's entry, so the next read rebuilds it. Saving writes the file
 * and publishes PlayerNotesSaved.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.Database
{
	public class AliasNotesProvider : KeyValueCache<int, PlayerNotes>
	{
		private readonly PlayerNotesProvider notesProvider;
		private readonly AliasNotesSaveLoad aliasProvider;

		public AliasNotesProvider(PlayerNotesProvider notesProvider)
			: this(notesProvider, new AliasNotesSaveLoad())
		{
		}

		private AliasNotesProvider(PlayerNotesProvider notesProvider, AliasNotesSaveLoad aliasProvider)
			: base(aliasProvider)
		{
			this.notesProvider = notesProvider;
			this.aliasProvider = aliasProvider;
			Workflow.EventAggregator.GetEvent<MultiEntitySaved<PlayerAlias>>().Subscribe(OnAddPlayerToAlias);
			Workflow.EventAggregator.GetEvent<MultiEntityDeleted<PlayerAlias>>().Subscribe(OnRemovePlayerFromAlias);
		}

		public override PlayerNotes LoadItem(int aliasId)
		{
			var alias = aliasId.GetEntityOrThrow<PlayerAlias>();
			var notes = aliasProvider.LoadItem(aliasId);

			if (notes == null)
			{
				return LoadFromPlayerNotes(alias);
			}

			return notes;
		}

		public PlayerNotes LoadFromPlayerNotes(PlayerAlias alias)
		{
			var all = new PlayerNotes
			{
				AliasId = alias.Id,
			};

			foreach (var player in alias.Players)
			{
				var notes = notesProvider.GetNotes(player);

				// Null or empty player notes are skipped, so an alias whose players have none
				// yields an object holding no added notes.
				if (notes != null && !notes.IsEmpty())
				{
					all.AddNotes(notes.Notes);
				}
			}

			return all;
		}

		public override PlayerNotes GetItem(int key)
		{
			// The lock keeps the check, load and Add together, so two concurrent misses on one key
			// cannot both Add it.
			lock (CachedItems)
			{
				PlayerNotes alias = null;

				if (CachedItems.TryGetValue(key, out alias))
				{
					return alias;
				}

				alias = LoadItem(key);

				// Null or empty results are returned but not cached, so each later call loads them
				// again.
				if (alias != null && !alias.IsEmpty())
				{
					CachedItems.Add(key, alias);
					return alias;
				}

				return alias;
			}
		}

		public void SaveNotes(PlayerNotes notes)
		{
			lock (CachedItems)
			{
				if (notes.AliasId == 0)
				{
					throw new InvalidOperationException("Can't save alias notes with aliasId = 0");
				}

				aliasProvider.SaveNotes(notes.AliasId, notes);

				Workflow.EventAggregator.GetEvent<PlayerNotesSaved>().Publish(notes);
			}
		}

		private void OnAddPlayerToAlias(PlayerAlias alias)
		{
			RemoveFromCache(alias.Id);
		}

		private void OnRemovePlayerFromAlias(PlayerAlias alias)
		{
			RemoveFromCache(alias.Id);
		}
	}
}
