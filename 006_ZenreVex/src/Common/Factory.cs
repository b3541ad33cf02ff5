using System;
using Common;
using Common.ObjectCopier;

namespace ZenreVex.Common
{
    /// <summary>
    /// Makes new entities of one kind and clones of existing ones: each gets a fresh id, goes into
    /// the repository and its file, and MultiEntityCreated or MultiEntityCloned is published.
    /// </summary>
    public class Factory<T> where T : MultiEntity
    {
        protected readonly IObjectCopier ObjectCopier;

        /// <summary>
        /// IsBase of every entity this factory makes.
        /// </summary>
        protected readonly bool ToCreateBaseObject;

        /// <summary>
        /// The factory Workflow.Get builds: protobuf copies, entities that are not base ones.
        /// </summary>
        public Factory() : this(new ObjectCopierProto(), false)
        {
        }

        public Factory(IObjectCopier objectCopier, bool toCreateBaseObject)
        {
            ObjectCopier = objectCopier;
            ToCreateBaseObject = toCreateBaseObject;
        }

        protected Repository<T> Repository => Workflow.Get<Repository<T>>();

        public T CreateObject()
        {
            T obj = Activator.CreateInstance<T>();
            obj.Id = IdHelper.GenerateUniqueId();
            obj.IsBase = ToCreateBaseObject;
            return CreateObject(obj, null);
        }

        /// <summary>
        /// Stores an entity that already has its id; its file goes to folderPath, or to the
        /// repository's directory when folderPath is null.
        /// </summary>
        public T CreateObject(T obj, string folderPath)
        {
            obj.PathDirectory = folderPath;
            Repository.AddObject(obj);
            Repository.SaveObject(obj);
            Workflow.EventAggregator.GetEvent<MultiEntityCreated<T>>().Publish(obj);
            return obj;
        }

        /// <summary>
        /// A deep copy under a fresh id and the new name, in its source's folder (where the trees
        /// place it); written to its file only when toSave.
        /// </summary>
        public virtual T CloneObject(string newName, T obj2clone, bool toSave = true)
        {
            T newObj = ObjectCopier.Clone(obj2clone);
            newObj.Id = IdHelper.GenerateUniqueId();
            newObj.Name = newName;
            newObj.IsBase = ToCreateBaseObject;
            newObj.PathDirectory = obj2clone.PathDirectory;

            Repository.AddObject(newObj);

            if (toSave)
            {
                Repository.SaveObject(newObj);
            }

            Workflow.EventAggregator.GetEvent<MultiEntityCloned<T>>().Publish(new MultiEntityClonedEventArgs<T>(obj2clone, newObj));
            return newObj;
        }
    }
}
