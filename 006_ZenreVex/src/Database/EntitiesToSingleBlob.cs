using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Keeps all entities of a kind in memory, keyed by id, and stores them together as one large
    /// object of the database, found by its name in the large_objects table. Save writes only when
    /// something changed since the last save or load.
    /// </summary>
    public class EntitiesToSingleBlob<TEntity, TKey> where TEntity : class
    {
        private readonly string blobName;
        private readonly Func<TEntity, TKey> getKey;
        private readonly Dictionary<TKey, TEntity> entities = new Dictionary<TKey, TEntity>();

        /// <summary> Set once Load has finished, or failed. </summary>
        protected readonly ManualResetEvent LoadedManualResetEvent = new ManualResetEvent(false);

        public bool RequiresSave;

        public bool IsLoading { get; private set; }

        public EntitiesToSingleBlob(string blobName, Func<TEntity, TKey> getKey)
        {
            this.blobName = blobName;
            this.getKey = getKey;
        }

        public virtual void Load()
        {
            IsLoading = true;
            try
            {
                uint? objectId = LargeObjectsTableHelper.GetObjectId(blobName);
                List<TEntity> loaded = objectId == null
                    ? new List<TEntity>()
                    : PgDatabaseHelper.DeserializeLargeObject<List<TEntity>>(objectId.Value) ?? new List<TEntity>();

                lock (entities)
                {
                    entities.Clear();
                    foreach (TEntity entity in loaded)
                        entities[getKey(entity)] = entity;
                    RequiresSave = false;
                }
            }
            finally
            {
                IsLoading = false;
            }
            LoadedManualResetEvent.Set();
        }

        public void WaitUntilLoaded()
        {
            LoadedManualResetEvent.WaitOne();
        }

        public Task WaitUntilLoadedAsync()
        {
            return Task.Run(() => WaitUntilLoaded());
        }

        /// <summary> Null when there is no entity with this key. </summary>
        public TEntity Get(TKey key)
        {
            lock (entities)
            {
                entities.TryGetValue(key, out TEntity entity);
                return entity;
            }
        }

        public void AddOrUpdate(TEntity entity)
        {
            lock (entities)
            {
                entities[getKey(entity)] = entity;
                RequiresSave = true;
            }
        }

        /// <summary>
        /// Writes all entities as a new large object, points the name at it and drops the old one.
        /// </summary>
        public void Save()
        {
            List<TEntity> toSave;
            lock (entities)
            {
                if (!RequiresSave)
                    return;
                toSave = entities.Values.ToList();
                RequiresSave = false;
            }

            try
            {
                uint? oldObjectId = LargeObjectsTableHelper.GetObjectId(blobName);
                uint newObjectId = PgDatabaseHelper.SerializeLargeObect(toSave);
                LargeObjectsTableHelper.SetObjectId(blobName, newObjectId);
                if (oldObjectId != null)
                    PgDatabaseHelper.DeleteLargeObject(oldObjectId.Value);
            }
            catch
            {
                // Nothing was stored, so the next Save tries again.
                RequiresSave = true;
                throw;
            }
        }

        public void ClearAndSave()
        {
            lock (entities)
            {
                entities.Clear();
                RequiresSave = true;
            }
            Save();
        }
    }
}
