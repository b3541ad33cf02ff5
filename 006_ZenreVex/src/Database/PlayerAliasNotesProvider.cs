/*
 * Static entry point that sends note reads and saves either to the alias notes cache or to the
 * single-player notes provider. Both are fetched from Workflow once, in the static constructor,
 * before first use.
 */
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.Database
{
	public class PlayerAliasNotesProvider
	{
		private static AliasNotesProvider aliasNotes;
		private static PlayerNotesProvider playerNotes;

		public static PlayerNotes GetNotes(PlayerAliasKey key)
		{
			if (key.IsAlias)
			{
				var aliasId = key.AliasId;

				return aliasNotes.GetItem(aliasId);
			}

			return playerNotes.GetNotes(key.SinglePlayer);
		}

		public static void SaveNotes(PlayerNotes playerNotes)
		{
			// Routing follows the flag on the notes object itself, not a key.
			if (playerNotes.IsAliasNotes)
			{
				aliasNotes.SaveNotes(playerNotes);
				return;
			}

			PlayerAliasNotesProvider.playerNotes.SaveNotes(playerNotes);
		}

		static PlayerAliasNotesProvider()
		{
			aliasNotes = Workflow.Get<AliasNotesProvider>();
			playerNotes = Workflow.Get<PlayerNotesProvider>();
		}
	}
}
