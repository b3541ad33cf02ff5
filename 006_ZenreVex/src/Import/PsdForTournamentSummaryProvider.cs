/*
 * Hands out player statistics from the shared PsdCache and remembers each nickname-room pair asked
 * for, so that SaveChanges can write each pair back once. One lock guards both the set and the
 * cache calls, so calls from different threads run one at a time.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
	public class PsdForTournamentSummaryProvider : IPsdForTournamentSummaryProvider
	{
		private readonly PsdCache _psdCache;
		private readonly HashSet<NicknameRoom> _psdToSaveOnSaveChanges;
		private readonly object _syncRoot;

		public PsdForTournamentSummaryProvider()
		{
			_psdCache = Workflow.Get<PsdCache>();
			_psdToSaveOnSaveChanges = new HashSet<NicknameRoom>();
			_syncRoot = new object();
		}

		public PlayerStatisticsData GetPsd(string nickname, Rooms room, long tournamentId)
		{
			PlayerStatisticsData playerStatisticsData;
			lock (_syncRoot)
			{
				NicknameRoom nicknameRoom = nickname.ToNicknameRoom(room);
				if (!_psdToSaveOnSaveChanges.Contains(nicknameRoom))
					_psdToSaveOnSaveChanges.Add(nicknameRoom);
				playerStatisticsData = _psdCache.GetPsd(nicknameRoom);
			}
			return playerStatisticsData;
		}

		public void SaveChanges()
		{
			lock (_syncRoot)
			{
				if (_psdToSaveOnSaveChanges.Count > 0)
				{
					_psdToSaveOnSaveChanges.ForEach(x => _psdCache.SavePsd(x));
					// Clearing the set after saving means a second SaveChanges with no GetPsd
					// calls in between writes nothing.
					_psdToSaveOnSaveChanges.Clear();
				}
			}
		}
	}
}
