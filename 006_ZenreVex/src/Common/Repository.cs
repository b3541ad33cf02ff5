using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// The loaded entities of one kind, each stored in its own file ("id" + extension) in the
    /// entity's PathDirectory, or in the repository's directory when it has none. Deleted entities'
    /// files are moved to the bin directory.
    /// </summary>
    public class Repository<T> where T : MultiEntity
    {
        private readonly ISaveLoadObjectService saveLoadService;
        private readonly string directory;
        private readonly string extension;
        private readonly string binDirectory;

        public List<T> ListObjects { get; } = new List<T>();

        public Repository(ISaveLoadObjectService saveLoadService, string directory, string extension, string binDirectory)
        {
            this.saveLoadService = saveLoadService;
            this.directory = directory;
            this.extension = extension;
            this.binDirectory = binDirectory;
        }

        /// <summary>
        /// A copy of the list, taken under the repository's lock.
        /// </summary>
        public List<T> ListObjectsThreadSafe
        {
            get
            {
                lock (ListObjects)
                {
                    return ListObjects.ToList();
                }
            }
        }

        /// <summary>
        /// The entities the editors offer (those not hidden in them), copied as ListObjectsThreadSafe.
        /// </summary>
        public List<T> ListShownInEditors => ListObjectsThreadSafe.Where(x => !x.IsHiddenInEditor).ToList();

        /// <summary>
        /// Adds every entity saved under the directory, subfolders included, the locked (encrypted)
        /// files of packs too; each keeps the folder it was found in. A file that can't be read is
        /// skipped.
        /// </summary>
        public Repository<T> Load()
        {
            if (!Directory.Exists(directory))
                return this;

            foreach (string file in Model.LockedObjectHelper.GetMultiEntityFiles<T>(directory, SearchOption.AllDirectories))
            {
                T entity = file.EndsWith(PathsProvider.GetExtensionLocked<T>()) ? TryLoadLocked(file) : saveLoadService.TryLoadObject<T>(file);
                if (entity == null)
                    continue;
                entity.PathDirectory = Path.GetDirectoryName(file);
                AddObject(entity);
            }

            return this;
        }

        private static T TryLoadLocked(string file)
        {
            try
            {
                return Model.LockedObjectHelper.LoadLockedEntity<T>(file);
            }
            catch (Exception e)
            {
                LogSessions.Main.LogException("Locked entity can't be read: " + file, e);
                return null;
            }
        }

        public T GetById(int id)
        {
            lock (ListObjects)
            {
                return ListObjects.FirstOrDefault(x => x.Id == id);
            }
        }

        public T GetByName(string name)
        {
            lock (ListObjects)
            {
                return ListObjects.FirstOrDefault(x => x.Name == name);
            }
        }

        public T FindOrThrow(string name)
        {
            return GetByName(name) ?? throw new InvalidOperationException(typeof(T).Name + " '" + name + "' not found");
        }

        public bool Contains(int id)
        {
            return GetById(id) != null;
        }

        public void AddObject(T obj)
        {
            lock (ListObjects)
            {
                ListObjects.Add(obj);
            }
        }

        public void AddObjectIfNotExists(T obj)
        {
            lock (ListObjects)
            {
                if (!ListObjects.Contains(obj))
                {
                    ListObjects.Add(obj);
                }
            }
        }

        public void SaveObject(T obj)
        {
            string path = GetFilePath(obj);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            saveLoadService.SaveObject(path, obj);
        }

        /// <summary>
        /// Removes the entity, moves its file, if saved, to the bin directory and tells subscribers
        /// it was deleted.
        /// </summary>
        public void RemoveAndDeleteObject(T obj)
        {
            lock (ListObjects)
            {
                ListObjects.Remove(obj);
            }

            string path = GetFilePath(obj);
            if (File.Exists(path))
            {
                Directory.CreateDirectory(binDirectory);
                string binPath = Path.Combine(binDirectory, Path.GetFileName(path));
                File.Delete(binPath);
                File.Move(path, binPath);
            }

            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<T>>().Publish(obj);
        }

        /// <summary>
        /// Puts a copy of source in target's place: target's id and folder with source's content.
        /// Source itself is removed.
        /// </summary>
        public void Overwrite(T source, T target)
        {
            T copy = Serializer.DeepClone(source);
            copy.Id = target.Id;
            copy.PathDirectory = target.PathDirectory;

            lock (ListObjects)
            {
                ListObjects[ListObjects.IndexOf(target)] = copy;
            }

            SaveObject(copy);
            RemoveAndDeleteObject(source);
        }

        private string GetFilePath(T obj)
        {
            return Path.Combine(obj.PathDirectory ?? directory, obj.Id + extension);
        }
    }
}
