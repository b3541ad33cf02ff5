using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Looks entities up by id in their repository and saves them back.
    /// </summary>
    public static class MultyEntityExtensions
    {
        /// <summary>
        /// Null when the repository holds no entity with this id (0 is never an entity's id).
        /// </summary>
        public static T GetEntity<T>(this int id) where T : MultiEntity
        {
            return Workflow.Get<Repository<T>>().GetById(id);
        }

        public static T GetEntityOrThrow<T>(this int id) where T : MultiEntity
        {
            return id.GetEntity<T>() ?? throw new KeyNotFoundException(typeof(T).Name + " with id " + id + " not found");
        }

        public static bool IsValidEntityId<T>(this int id) where T : MultiEntity
        {
            return id != 0 && Workflow.Get<Repository<T>>().Contains(id);
        }

        public static Filter GetFilter(this int id)
        {
            return id.GetEntity<Filter>();
        }

        /// <summary>
        /// One entry per id, null where no filter has that id.
        /// </summary>
        public static IEnumerable<Filter> GetFilters(this IEnumerable<int> ids)
        {
            return ids.Select(GetFilter);
        }

        /// <summary>
        /// One entry per id, null where no entity has that id.
        /// </summary>
        public static IEnumerable<T> GetEntities<T>(this IEnumerable<int> ids) where T : MultiEntity
        {
            return ids.Select(GetEntity<T>);
        }

        /// <summary>
        /// The name of the entity's file in its folder: its id and the extension of its type, as
        /// its repository saves it.
        /// </summary>
        public static string GetFileName<T>(this T entity) where T : MultiEntity
        {
            return entity.Id + PathsProvider.GetExtension<T>();
        }

        /// <summary>
        /// Puts the entity in its repository in place of the one with the same id (or adds it),
        /// writes its file and tells subscribers it was saved.
        /// </summary>
        public static T SaveEntity<T>(this T entity) where T : MultiEntity
        {
            var repository = Workflow.Get<Repository<T>>();
            lock (repository.ListObjects)
            {
                int index = repository.ListObjects.FindIndex(x => x.Id == entity.Id);
                if (index >= 0)
                    repository.ListObjects[index] = entity;
                else
                    repository.ListObjects.Add(entity);
            }

            repository.SaveObject(entity);
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<T>>().Publish(entity);
            return entity;
        }
    }
}
