/*
 * Builds a repository for entities of type T at the folder's full path, then adds the entity of
 * each MultiEntityTreeItem<T> found among the folder's descendants, skipping children of other
 * types.
 */
using Common;
using ZenreVex.Model;
using System.Linq;

namespace ZenreVex.Common
{
    public class RepositoryLoadHelper
    {
        public static Repository<T> LoadRepositoryFromRootFolder<T>(MultiEntityRootFolder<T> rootFolder) where T : MultiEntity
        {
            Repository<T> rep = new Repository<T>(new SaveLoadObjectProto(), rootFolder.GetFullPath(), PathsProvider.GetExtension<T>(), PathsProvider.BinDirectory);
            rootFolder.GetAllChildren().OfType<MultiEntityTreeItem<T>>().ForEach(x => rep.AddObject(x.Entity));
            return rep;
        }
    }
}
