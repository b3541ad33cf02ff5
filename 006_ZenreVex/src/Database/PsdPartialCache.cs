namespace ZenreVex.Database
{
    using global::Common;
    using ZenreVex.Common;
    using ZenreVex.DataModel;
    using ZenreVex.Import;
    using ZenreVex.Poker;
    using Gurock.SmartInspect;
    using System;
    using System.Linq;

    /// <summary>
    /// Содержит кеш PSD неполный.
    /// </summary>
    public class PsdPartialCache : PsdCache
    {
        #region Methods

        /// <summary>
        /// Создает неполный пустой PSD объект.
        /// </summary>
        public override PlayerStatisticsData LoadItem(NicknameRoom player)
        {
            // No database read: the entry starts empty and marked partial, so it holds only what
            // is gathered after it was created.
            return new PlayerStatisticsData { Player = player, IsPartial = true };
        }

        /// <summary>
        /// Не поддерживается для неполного кеша.
        /// </summary>
        public override void SavePsd(PlayerStatisticsData psd)
        {
            // Single saves do not apply to partial entries; they are written only in bulk by
            // FlushAllItems.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Сохраняет элементы частями в бд.
        /// </summary>
        public override void FlushAllItems()
        {
            System.Collections.Generic.List<PlayerStatisticsData> itemList;

            int flushId;

            lock (CachedItems)
            {
                itemList = CachedItems.Values.ToList();
                CachedItems.Clear();
                // The id is logged with each counter so the entries of one flush can be grouped.
                flushId = IdHelper.GenerateUniqueId();
            }

            using (var savePsdPartialCopyIn = new SavePsdCachePartialCopyIn())
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    LogSessions.Main.IncCounter($"SavedPsd tot = {itemList.Count}, {flushId}");
                    var item = itemList[i];

                    // The reference is cleared before writing so already written entries can be
                    // freed during a long flush.
                    itemList[i] = null;

                    lock (item)
                    {
                        // All entries go through one copy-in writer, disposed once the loop ends.
                        savePsdPartialCopyIn.Write(item);
                    }
                }
            }
        }

        /// <summary>
        /// Метод почти ничего не делает, тк происходит в то же время, что и разбор раздачи, почти сразу после.
        /// </summary>
        protected override void MemoryLimitReachedHandler(MemoryEventArgs e)
        {
        }

        #endregion
    }
}
