/*
 * Stores each alias's notes as a protobuf file named by alias id. Saves are serialized by a lock
 * and create the directory first; loads take no lock.
 */
using Common;

namespace ZenreVex.Database
{
	public class AliasNotesSaveLoad : IItemLoader<int, ZenreVex.DataModel.PlayerNotes>
	{
		private readonly object lockObject = new object();

		private readonly string dictionaryPath = "AliasNotes";
		private readonly string fileExtension = ".bin";

		public ZenreVex.DataModel.PlayerNotes LoadItem(int aliasId)
		{
			var path = GetPath(aliasId);
			return new SaveLoadObjectProto().TryLoadObject<ZenreVex.DataModel.PlayerNotes>(path);
		}

		public void SaveNotes(int aliasId, DataModel.PlayerNotes notes)
		{
			lock (lockObject)
			{
				DirectoryHelper.CreateIfNotExists(dictionaryPath);
				new SaveLoadObjectProto().SaveObject(
					GetPath(aliasId),
					notes);
			}
		}

		public string GetPath(int aliasId)
		{
			// For alias id 42 this yields "AliasNotes//42.bin".
			return string.Format("{0}//{1}{2}", dictionaryPath, aliasId, fileExtension);
		}
	}
}
