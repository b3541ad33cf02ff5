using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;

namespace ZenreVex.Hud
{
	/// <summary>
	/// Per-window statistics for the HUD, plus a list of players seen missing, which are dropped
	/// after twenty minutes away.
	/// </summary>
	public class TablesPsdCache
	{
		private class AbsentPlayer
		{
			public IntPtr TableHwnd;

			public string Nickname;

			public DateTime Time;
		}

		public Dictionary<IntPtr, TablePsdCacheData> TableDatas;

		private readonly List<AbsentPlayer> _absentPlayers;

		private readonly object _locker;

		/// <summary>
		/// Fills the window caches from every statistics change of a played hand.
		/// </summary>
		public TablesPsdCache()
		{
			TableDatas = new Dictionary<IntPtr, TablePsdCacheData>();
			_absentPlayers = new List<AbsentPlayer>();
			_locker = new object();
			Workflow.EventAggregator.GetEvent<PsdChanged>().Subscribe(this_PsdChanged, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerStatisticsData FindPsd(TablePsdCacheId tableId, string nickname)
		{
			if (tableId == null)
			{
				throw new ArgumentNullException("tableId");
			}
			if (tableId.TableHwnd == IntPtr.Zero)
			{
				throw new ArgumentException("tableId.TableHwnd can't be zero");
			}
			if (string.IsNullOrWhiteSpace(nickname))
			{
				throw new ArgumentException("Value cannot be null or whitespace.", "nickname");
			}
			lock (_locker)
			{
				// Checked inside the lock, after the argument checks, so bad arguments are
				// reported before the zoom error.
				if (tableId.IsZoom)
				{
					throw new NotImplementedException("Table HUD for zoom is not implemented");
				}
				TablePsdCacheData tablePsdCacheData = FindTableData(tableId.TableHwnd);
				PlayerStatisticsData result = null;
				if (tablePsdCacheData != null)
				{
					result = tablePsdCacheData.FindData(nickname);
				}
				return result;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TablePsdCacheData FindTableData(IntPtr hWnd)
		{
			return TableDatas.GetValue(hWnd);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void this_PsdChanged(PsdChangedEventArgs args)
		{
			// Only single real players are cached; alias keys, zoom hands, hands without a window,
			// and anonymous tables while auto-import is stopped are skipped.
			if (args.PlayerAliasKey.IsAlias)
			{
				return;
			}
			if (args.Hand == null)
			{
				return;
			}
			if (args.Hand.IsZoom || (args.Hand.IsAnonimousTable && !AutoImportWorker.IsStarted))
			{
				return;
			}
			// InitTableHwnd fills TableHwnd from the hand; a zero handle means no open table was
			// found.
			if (args.Hand.InitTableHwnd().TableHwnd == IntPtr.Zero)
			{
				return;
			}
			lock (_locker)
			{
				TablePsdCacheData value = FindTableData(args.Hand.TableHwnd);
				if (value == null)
				{
					value = new TablePsdCacheData(new TablePsdCacheId
					{
						TableHwnd = args.Hand.TableHwnd,
						IsZoom = args.Hand.IsZoom
					});
					TableDatas.Add(args.Hand.TableHwnd, value);
				}
				// UpdateData takes the table lock too; the order here is always outer cache lock,
				// then table lock.
				value.UpdateData(args.PlayerAliasKey.SinglePlayer.Nickname, args.PlayerCheckData, args.Hand);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckLeavedPlayers(IntPtr hWnd, List<string> playersAtTheTable)
		{
			lock (_locker)
			{
				// Nicknames cached for this window but not in playersAtTheTable; null when the
				// window has no cache.
				List<string> missingNicknames = TableDatas?.GetValue(hWnd)?.Datas.Keys.Where((string x) => !playersAtTheTable.Contains(x)).ToList();
				if (missingNicknames?.Count > 0)
				{
					foreach (string absentPlayer in missingNicknames)
					{
						// Only the first sighting is recorded, so the twenty-minute timer does not
						// restart on later checks.
						if (!_absentPlayers.Contains((AbsentPlayer x) => x.TableHwnd == hWnd && x.Nickname == absentPlayer))
						{
							_absentPlayers.Add(new AbsentPlayer
							{
								TableHwnd = hWnd,
								Nickname = absentPlayer,
								Time = DateTime.Now
							});
						}
					}
				}
				// A player who has come back is taken off the absent list and keeps their
				// statistics.
				_absentPlayers.RemoveAll((AbsentPlayer x) => x.TableHwnd == hWnd && playersAtTheTable.Contains(x.Nickname));
				// Expired entries are collected first because _absentPlayers cannot change while
				// being enumerated.
				List<AbsentPlayer> expiredPlayers = new List<AbsentPlayer>();
				foreach (AbsentPlayer absentPlayer in _absentPlayers)
				{
					// This covers absent players at every table, not just hWnd. For example, one
					// gone since 10:00 is removed on the first check after 10:20.
					if ((DateTime.Now - absentPlayer.Time).TotalMinutes > 20.0)
					{
						RemovePlayer(absentPlayer.TableHwnd, absentPlayer.Nickname);
						expiredPlayers.Add(absentPlayer);
					}
				}
				expiredPlayers.ForEach(delegate(AbsentPlayer x)
				{
					_absentPlayers.Remove(x);
				});
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveLeavedPlayers(IntPtr hWnd, List<string> nicknames)
		{
			if (nicknames != null && nicknames.Count > 0)
			{
				lock (_locker)
				{
					TablePsdCacheData value = TableDatas.GetValue(hWnd);
					if (value != null)
					{
						value.RemovedLeavedPlayers(nicknames);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemovePlayer(IntPtr hWnd, string nickname)
		{
			lock (_locker)
			{
				TablePsdCacheData tablePsdCacheData = TableDatas.GetValue(hWnd);
				if (tablePsdCacheData != null)
				{
					tablePsdCacheData.RemoveData(nickname);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HandleTableClosed(IntPtr hWnd)
		{
			lock (_locker)
			{
				// Drops the table's statistics. Absent-player entries for it stay until they
				// expire.
				TableDatas.RemoveIfExists(hWnd);
			}
		}
	}
}
