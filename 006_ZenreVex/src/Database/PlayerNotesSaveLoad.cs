using Common;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// Stores the notes of one player in a file of its own, named after the nickname and room.
	/// </summary>
	public class PlayerNotesSaveLoad : IItemLoader<NicknameRoom, ZenreVex.DataModel.PlayerNotes>
	{
		private static readonly object lockObject = new object();

		private readonly string dictionaryPath = "PlayerNotes";
		private readonly string fileExtension = ".bin";

		public ZenreVex.DataModel.PlayerNotes LoadItem(NicknameRoom player)
		{
			// A missing or unreadable file means the player has no saved notes.
			return new SaveLoadObjectProto().TryLoadObject<ZenreVex.DataModel.PlayerNotes>(GetPath(player));
		}

		public void SaveNotes(DataModel.PlayerNotes notes)
		{
			lock (lockObject)
			{
				DirectoryHelper.CreateIfNotExists(dictionaryPath);
				new SaveLoadObjectProto().SaveObject(GetPath(notes.Player), notes);
			}
		}

		public string GetPath(NicknameRoom player)
		{
			// For "name" on a room abbreviated XX this gives "PlayerNotes//name,XX.bin".
			return string.Format("{0}//{1}{2}", dictionaryPath,
				(player.Nickname + "," + player.Room.ToAbbreviation()).ReplaceRestrictedCharsInFileName(), fileExtension);
		}
	}
}
