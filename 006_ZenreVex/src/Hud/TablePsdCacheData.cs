using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
	/// <summary>
	/// Statistics for one table, keyed by nickname. Every read and write of Datas goes through
	/// _locker.
	/// </summary>
	public class TablePsdCacheData
	{
		public TablePsdCacheId TableId;

		public Dictionary<string, PlayerStatisticsData> Datas;

		private readonly object _locker;

		private readonly PlayersBaseStatsRepository _playersBaseStatsRepository;

		public TablePsdCacheData(TablePsdCacheId tableId)
		{
			TableId = tableId;
			Datas = new Dictionary<string, PlayerStatisticsData>();
			_locker = new object();
			_playersBaseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerStatisticsData FindData(string nickname)
		{
			// The lock is re-entrant, so UpdateData can call this while already holding it.
			lock (_locker)
			{
				PlayerStatisticsData value;
				Datas.TryGetValue(nickname, out value);
				return value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateData(string nickname, PlayerCheckData playerCheckData, Hand hand)
		{
			if (nickname == null)
			{
				throw new ArgumentNullException("nickname");
			}
			if (playerCheckData == null)
			{
				throw new ArgumentNullException("playerCheckData");
			}
			lock (_locker)
			{
				// Lookup and insert run under one lock, so two updates for the same new nickname
				// cannot both call Add.
				PlayerStatisticsData playerStatisticsData = FindData(nickname);
				if (playerStatisticsData == null)
				{
					playerStatisticsData = new PlayerStatisticsData
					{
						Player = playerCheckData.Player
					};
					// A new entry takes Player from the first hand seen; later hands do not
					// replace it.
					Datas.Add(nickname, playerStatisticsData);
				}
				// playerInHand may be null if the hand has no such nickname; it is passed on as
				// is.
				PlayerInHand playerInHand = hand.FindPlayer(nickname);
				BuildStatsHelper.UpdateFiltersData(playerStatisticsData, playerCheckData, hand, true);
				BuildStatsHelper.UpdateCashWinData(playerStatisticsData, playerInHand, hand);
				BuildStatsHelper.UpdateReportHandData(playerStatisticsData, playerInHand, hand, _playersBaseStatsRepository);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveData(string nickname)
		{
			lock (_locker)
			{
				Datas.RemoveIfExists(nickname);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemovedLeavedPlayers(List<string> nicknames)
		{
			lock (_locker)
			{
				// Keeps only the given nicknames and drops every other player, so the list must
				// hold the players who stay.
				Datas.RemoveAll((KeyValuePair<string, PlayerStatisticsData> kv) => !nicknames.Contains(kv.Key));
			}
		}
	}
}
