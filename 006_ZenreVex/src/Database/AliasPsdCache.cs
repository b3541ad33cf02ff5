/*
 * Caches per-alias statistics keyed by alias id. Alias saved or deleted events drop only that
 * alias's entry. StatisticsCleared empties the whole cache, and so does ManualImportStopped once
 * ClearOnManualImportStopped is set true, so the next GetAliasPsd rebuilds from PsdCache.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Model;

namespace ZenreVex.Database
{
	public class AliasPsdCache : KeyValueCache<int, PlayerStatisticsData>
	{
		private readonly PsdCache cache;

		/// <summary>
		/// An alias's statistics are the sum of its players' ones in the given cache; LoadItem loads them.
		/// </summary>
		public AliasPsdCache(PsdCache cache)
			: base((Func<int, PlayerStatisticsData>)null)
		{
			this.cache = cache;
			Workflow.EventAggregator.GetEvent<StatisticsCleared>().Subscribe(OnCaleredManualData);
			Workflow.EventAggregator.GetEvent<MultiEntitySaved<PlayerAlias>>().Subscribe(OnAddPlayerToAlias);
			Workflow.EventAggregator.GetEvent<MultiEntityDeleted<PlayerAlias>>().Subscribe(OnRemovePlayerFromAlias);
		}

		public PlayerStatisticsData GetAliasPsd(int aliasId)
		{
			return GetItem(aliasId);
		}

		public override PlayerStatisticsData LoadItem(int aliasId)
		{
			var alias = aliasId.GetEntityOrThrow<PlayerAlias>();

			// AliasPlayers lists every member, including players skipped below for having no
			// cached data.
			var allPsd = new PlayerStatisticsData
			{
				AliasPlayers = alias.Players.ToList(),
				AliasId = aliasId
			};

			foreach (var player in alias.Players)
			{
				var playerPsd = cache.GetPsd(player);

				// A player missing from PsdCache adds nothing to the sum.
				if (playerPsd != null)
				{
					allPsd.AddData(playerPsd, false);
					allPsd.AddReportData(playerPsd);
				}
			}

			return allPsd;
		}

		private void OnCaleredManualData(object a)
		{
			Clear();
		}

		private void OnCaleredDataByAutoImport(object a)
		{
			Clear();
		}

		public bool ClearOnManualImportStopped
		{
			set
			{
				// Only true subscribes; false does nothing, and there is no getter to read the
				// setting back.
				if (value)
				{
					Workflow.EventAggregator.GetEvent<Import.ManualImportStopped>().Subscribe(OnManualImportStopped);
				}
			}
		}

		private void OnManualImportStopped(object a)
		{
			Clear();
		}

		private void OnAddPlayerToAlias(PlayerAlias alias)
		{
			RemoveFromCache(alias.Id);
		}

		private void OnRemovePlayerFromAlias(PlayerAlias alias)
		{
			RemoveFromCache(alias.Id);
		}

		private void OnAutoCacheSaved(MemoryEventArgs memoryEventArgs)
		{
			Clear();
		}
	}
}
