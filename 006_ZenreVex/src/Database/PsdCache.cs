/*
 * Caches per-player statistics keyed by nickname and room. Missing entries are loaded from the
 * database through LoadItem and written back through SavePsd. Readers get entries via GetPsd. The
 * flush methods snapshot the cached values under a lock on CachedItems, then save each entry under
 * a lock on that entry, so database writes run without holding the collection lock. FlushAllItems
 * empties the cache, FlushChangedByAutoImport keeps entries and only resets their auto-import
 * flag, and the memory-limit handler drops every entry that flag does not protect.
 */
namespace ZenreVex.Database
{
    using global::Common;
    using ZenreVex.Common;
    using ZenreVex.DataModel;
    using ZenreVex.Import;
    using ZenreVex.Poker;
    using ZenreVex.Properties;
    using Gurock.SmartInspect;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    ///     Отвечает за кеширования PSD.
    /// </summary>
    public class PsdCache : KeyValueCache<NicknameRoom, PlayerStatisticsData>, IPlayerStatisticsDataProvider
    {
        /// <summary>
        /// Items are loaded by LoadItem, from the database.
        /// </summary>
        public PsdCache()
            : base((Func<NicknameRoom, PlayerStatisticsData>)null)
        {
            // A StatisticsCleared event empties the cache, so later lookups reload from the
            // database.
            Workflow.EventAggregator.GetEvent<StatisticsCleared>().Subscribe(a => Clear());
        }

        #region Properties

        /// <summary>
        ///     Работает на данный момент.
        /// </summary>
        public bool IsFlushing;


        /// <summary>
        ///     Очищает кеш при остановке ручного импорта.
        /// </summary>
        public bool ClearOnManualImportStopped
        {
            set
            {
                // Setting true subscribes a Clear to ManualImportStopped, so entries built during
                // a manual import are discarded when that import stops.
                if (value)
                {
                    Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(a => Clear());
                    return;
                }

                throw new NotImplementedException();
            }
        }

        /// <summary>
        ///     Флаг заполненности кеша.
        /// </summary>
        public bool IsEmpty
        {
            get { return CachedItems.Count == 0; }
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Метод получает StatisticsData для определенного игрока.
        /// </summary>
        /// <param name="player">Профиль игрока.</param>
        public override PlayerStatisticsData LoadItem(NicknameRoom player)
        {
            var psdFromDatabase = new PsdFromDatabaseProvider();
            var psd = psdFromDatabase.GetPsd(player);

            // A player with no stored statistics still gets an empty entry carrying the player, so
            // LoadItem never returns null.
            if (psd == null)
            {
                psd = new PlayerStatisticsData();
                psd.Player = player;
            }

            return psd;
        }

        /// <summary>
        ///     Сохраняет статистику игрока из кеша.
        /// </summary>
        public void SavePsd(NicknameRoom player)
        {
            // The collection lock is taken before the entry lock, and the entry lock keeps other
            // code that locks the same entry from changing it mid-save.
            lock (CachedItems)
            {
                var item = CachedItems?.GetValue(player);

                if (item != null)
                {
                    lock (item)
                    {
                        SavePsd(item);
                    }
                }
            }
        }

        /// <summary>
        ///     Сохраняет статистику игрока.
        /// </summary>
        public virtual void SavePsd(PlayerStatisticsData psd)
        {
            PsdSaveHelper.OverridePsdData(psd);
        }

        /// <summary>
        ///     Сохраняет все элементы кеша и очищает его.
        /// </summary>
        public virtual void FlushAllItems()
        {
            List<PlayerStatisticsData> itemList;

            lock (CachedItems)
            {
                // Copying and clearing under one lock means entries requested after this point are
                // loaded afresh, not taken from the set being saved.
                itemList = CachedItems.Values.ToList();
                CachedItems.Clear();
            }

            for (int i = 0; i < itemList.Count; i++)
            {
                var item = itemList[i];

                lock (item)
                {
                    SavePsd(item);
                    itemList[i] = null;
                }
            }
        }

        public bool HasChangedAfterAutoImport()
        {
            lock (CachedItems)
            {
                // Only entries with hands count here; tournament summaries alone, which
                // FlushChangedByAutoImport does save, do not make this true.
                return CachedItems.Values.Any(x => x.TotalHandsCount > 0 && x.IsChangedByAutoImport);
            }
        }

        public void FlushChangedByAutoImport()
        {
            LogSessions.AutoImport.EnterMethod("FlushChangedByAutoImport");

            List<PlayerStatisticsData> itemList;

            lock (CachedItems)
            {
                itemList = CachedItems.Values.ToList();
            }

            // Entries stay cached; the flag is reset after saving, under the same lock, so the
            // next call skips them until auto-import marks them again.
            foreach (var item in itemList.Where(x => (x.TotalHandsCount > 0 || x.TournamentSummaries.Count > 0) && x.IsChangedByAutoImport))
            {
                lock (item)
                {
                    SavePsd(item);
                    item.IsChangedByAutoImport = false;
                }
            }

            LogSessions.AutoImport.LeaveMethod("FlushChangedByAutoImport");
        }

        /// <summary>
        /// Удаляет из памяти все, что не изменено автоимпортом.
        /// </summary>
        protected virtual void MemoryLimitReachedHandler(MemoryEventArgs e)
        {
            lock (CachedItems)
            {
                // Entries holding unsaved auto-import changes stay; the rest are dropped and must
                // be loaded from the database again.
                CachedItems.RemoveAll(x => !x.Value.IsChangedByAutoImport);
            }
        }

        #endregion

        public virtual PlayerStatisticsData GetPsd(NicknameRoom player)
        {
            return GetItem(player);
        }
    }
}
