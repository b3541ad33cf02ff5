namespace ZenreVex.DataModel
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Linq;

	using global::Common;

	using ZenreVex.Common;
	using ZenreVex.DataView.Controls;
	using ZenreVex.Model;
	using ZenreVex.Poker;

	using JetBrains.Annotations;

	using ProtoBuf;
	using ProtoBuf.Meta;

	/// <summary>
	/// Statistics for one player or one alias group, keyed by game type id and by (game type
	/// option, hero) pair. Fields 1-3, 6, 7, 9 and 10 form the serialized contract. The cache
	/// members and the flags below are not part of it.
	/// </summary>
	[ProtoContract]
	public class PlayerStatisticsData
	{
		[ProtoMember(1)]
		public NicknameRoom Player
		{
			get;
			set;
		}

		#region Isolated Storage Properties
		[ProtoMember(2)]
		public Dictionary<int, GameTypeStatData> GameTypeDatas = new Dictionary<int, GameTypeStatData>();

		[ProtoMember(3)]
		public int TotalHandsCount;

		[ProtoMember(10)]
		public Dictionary<HerosGameTypeDataKey, GameTypeStatData> HerosGameTypeDatas = new Dictionary<HerosGameTypeDataKey, GameTypeStatData>();

		[ProtoMember(6)]
		public PlayerReportData ReportData;

		[ProtoMember(7)]

		public PlayerWinningsSummary WinnningsSummary = new PlayerWinningsSummary();

		[ProtoMember(9)]
		public PlayerTournamentSummaries TournamentSummaries = new PlayerTournamentSummaries();
		#endregion

		#region Dynamic members for range research
		private static ProtoBuf.Meta.RuntimeTypeModel _typeModel;
		public static ProtoBuf.Meta.RuntimeTypeModel RangeReseachTypeModel
		{
			get
			{
				// The model is built and compiled once, on first access, and the compiled instance
				// is reused after that.
				if (_typeModel == null)
				{
					_typeModel = TypeModel.Create();
					// This model maps only Player, GameTypeDatas, TotalHandsCount and
					// HerosGameTypeDatas. HerosGameTypeDatas goes to field 4 here but to field 10
					// in the attribute contract, so data written with one model must be read back
					// with the same model.
					MetaType metaType = _typeModel.Add(typeof(PlayerStatisticsData), false);
					metaType.AddField(1, "Player");
					metaType.AddField(2, "GameTypeDatas");
					metaType.AddField(3, "TotalHandsCount");
					metaType.AddField(4, "HerosGameTypeDatas");
					_typeModel.Compile();
				}
				return _typeModel;
			}

		}
		#endregion

		#region Main statistics cache

		public GameTypeStatDataCache GameTypeStatDataCache;

		public HerosGameTypeStatDataCache HerosGameTypeStatDataCache;

		public PlayerStatisticsData()
		{
			GameTypeStatDataCache = new GameTypeStatDataCache { Psd = this };
			HerosGameTypeStatDataCache = new HerosGameTypeStatDataCache { Psd = this };
		}
		#endregion

		#region Additional logic flags

		[UsedImplicitly]
		public bool IsPartial;

		public bool IsChangedByAutoImport;
		#endregion

		/// <summary>
		/// Gets list of players that of alias
		/// Or null if not an alias
		/// </summary>
		public List<NicknameRoom> AliasPlayers;
		
		public bool IsAlias
		{
			get
			{
				// Any non-null list marks an alias, even an empty one.
				return AliasPlayers != null;
			}
		}

		/// <summary>
		/// Player or alias id
		/// </summary>
		public int AliasId;

		#region Isolated Storage properties

		/// <summary>
		/// Equal to insert row number
		/// </summary>
		[UsedImplicitly]
		public uint Oid;
		#endregion

		#region Fields and properties that are not serialized

		public PlayerAliasKey PlayerAliasKey
		{
			get
			{
				if (!IsAlias)
				{
					// A single player is keyed by Player and an alias by AliasId, so AliasId
					// counts only when AliasPlayers is set.
					return PlayerAliasKey.FromSinglePlayer(this.Player);
				}

				return PlayerAliasKey.FromAlias(AliasId);
			}
		}

		private readonly object threadLockObject = new object();

		public IPlayersProvider Players
		{
			get
			{
				if (IsAlias)
				{
					// A new provider is built on every read.
					return new MultiplePlayerProvider(AliasPlayers);					
				}
				else
				{
					return new SinglePlayerProvider(Player);
				}
			}
		}

		#endregion

		#region Get cached data

		/// <summary>
		/// Gets cached stat data for the filter, using locks
		/// </summary>
		[CanBeNull]
		public StatData GetStatDataFull(int filterId, int gameTypeId)
		{
			lock (threadLockObject)
			{
				GameTypeStatData gameTypeStatData = this.GameTypeStatDataCache.GetItem(gameTypeId);

				// Null when the cache has no data for the game type, or the game type has no data
				// for the filter.
				return gameTypeStatData?.GetStatData(filterId);
			}
		}

		/// <summary>
		/// Gets cached game type data, using locks
		/// </summary>
		public GameTypeStatData GetGameTypeDataFull(int gameTypeId)
		{
			lock (threadLockObject)
			{
				return this.GameTypeStatDataCache.GetItem(gameTypeId);
			}
		}

		/// <summary>
		/// Gets cached heros stat data for the filter, using locks
		/// </summary>
		[CanBeNull]
		public StatData GetHerosStatDataFull(int filterId, HerosGameTypeDataKey key)
		{
			lock (threadLockObject)
			{
				GameTypeStatData gameTypeStatData = this.HerosGameTypeStatDataCache.GetItem(key);

				return gameTypeStatData?.GetStatData(filterId);
			}
		}

		public GameTypeStatData GetHerosGameTypeDataFull(int gameTypeOptionId, byte heroId)
		{
			return this.GetHerosGameTypeDataFull(
				new HerosGameTypeDataKey { GameTypeOptionId = gameTypeOptionId, HeroId = heroId });
		}

		/// <summary>
		/// Gets cached heros game type data, using locks
		/// </summary>
		public GameTypeStatData GetHerosGameTypeDataFull(HerosGameTypeDataKey key)
		{
			lock (threadLockObject)
			{
				return this.HerosGameTypeStatDataCache.GetItem(key);
			}
		}

		/// <summary>
		/// Returns null if there is no data for the game type
		/// </summary>
		public virtual GameTypeStatData GetGameTypeData(int gameTypeId)
		{
			GameTypeStatData gameTypeStatData = null;
			// A missing key leaves the value null.
			GameTypeDatas.TryGetValue(gameTypeId, out gameTypeStatData);
			return gameTypeStatData;
		}

		#endregion

		#region Get data, create if not exist

		/// <summary>
		/// Creates new or gets cached and returns specified GameTypeStatData, using locks
		/// </summary>
		[NotNull]
		public GameTypeStatData GetGameTypeDateOrCreate(int gameTypeid)
		{
			// No lock is taken here, unlike the cached getters.
			return GameTypeDatas.GetOrCreate(gameTypeid);
		}

		/// <summary>
		/// Gets stat data or creates specified
		/// </summary>
		/// <returns>Cloned instance of FilterStatData, using locks</returns>
		public FilterStatData GetFilterStatDataOrCreateByShortId(ushort filterShortId, int gameTypeId)
		{
			lock (threadLockObject)
			{
				// The game type entry and the filter entry are created if missing, then a
				// FilterStatData is built from the stored entry.
				return GameTypeDatas
					.GetOrCreate(gameTypeId)
					.FiltersData
					.GetOrCreate(filterShortId)
					.ToFsd(filterShortId);
			}
		}

		/// <summary>
		/// Gets stat data or creates specified
		/// </summary>
		/// <returns>Cloned instance of FilterStatData, using locks</returns>
		public FilterStatData GetFilterStatDataOrCreate(int filterId, int gameTypeId)
		{
			// The short id is computed before taking the lock because it does not touch this
			// instance.
			ushort filterShortId = filterId.GetFilterShortId();

			lock (threadLockObject)
			{
				return 
					GameTypeDatas
						.GetOrCreate(gameTypeId)
						.FiltersData
						.GetOrCreate(filterShortId)
						.ToFsd(filterShortId);
			}
		}

		#endregion

		#region Heros specific methods

		/// <summary>
		/// Returns united data of all heros if HeroId == 0,
		/// otherwise data for the key or null
		/// </summary>
		public virtual GameTypeStatData GetHerosGameTypeData(HerosGameTypeDataKey key)
		{
			GameTypeStatData gameTypeStatData = null;

			if (key.HeroId == 0)
			{
				// HeroId 0 unites every hero's entry for the key's own game type option.
				return GameTypeStatData.Union(HerosGameTypeDatas
					.Where(kv => kv.Key.GameTypeOptionId == key.GameTypeOptionId)
					.Select(kv => kv.Value)
					.ToList());
			}

			HerosGameTypeDatas.TryGetValue(key, out gameTypeStatData);
			return gameTypeStatData;
		}

		/// <summary>
		/// Newly created GameTypeStatData if requested key hasn't been created yet
		/// Never returns null
		/// </summary>
		[NotNull]
		public GameTypeStatData GetHerosGameTypeDateOrCreate(int gameTypeOptionId, byte heroId)
		{
			return this.GetHerosGameTypeDateOrCreate(
				new HerosGameTypeDataKey { GameTypeOptionId = gameTypeOptionId, HeroId = heroId });
		}

		/// <summary>
		/// Newly created GameTypeStatData if requested key hasn't been created yet
		/// </summary>
		[NotNull]
		public GameTypeStatData GetHerosGameTypeDateOrCreate(HerosGameTypeDataKey key)
		{
			return this.HerosGameTypeDatas.GetOrCreate(key);
		}

		public FilterStatData GetHerosFilterStatDataOrCreate(
			int filterId, int gameTypeOptionId, byte heroId)
		{
			return this.GetHerosFilterStatDataOrCreate(
				filterId,
				new HerosGameTypeDataKey { GameTypeOptionId = gameTypeOptionId, HeroId = heroId });
		}

		public FilterStatData GetHerosFilterStatDataOrCreate(int filterId, HerosGameTypeDataKey key)
		{
			ushort filterShortId = filterId.GetFilterShortId();

			lock (threadLockObject)
			{
				return this.HerosGameTypeDatas
					.GetOrCreate(key)
					.FiltersData
					.GetOrCreate(filterShortId)
					.ToFsd(filterShortId);
			}
		}
		#endregion

		#region Updating filter stat, with locks

		/// <summary>
		/// Locking stat data object then updating it
		/// </summary>
		public void UpdateFilterStat(
			FilterStatData fsd, CheckFilterData checkData, bool allowDuplicatesInDiagrams = false)
		{
			StatData statData = fsd.StatData;

			// This locks the StatData itself rather than threadLockObject, so updates to different
			// filters do not block each other or the cache readers.
			lock (statData)
			{
				fsd.StatData.Update(checkData, true, allowDuplicatesInDiagrams);
			}
		}

		/// <summary>
		/// Modifies filter stat data in all cached instances of game type data
		/// Using locks
		/// </summary>
		public void UpdateCachedFilterStatData(
			ushort filterShortId, int gameTypeId, CheckFilterData checkData)
		{
			lock (threadLockObject)
			{
				GameTypeOption gameTypeOption =
					ConfigGameTypes.I.FindGameType(gameTypeId)
					?? throw new InvalidOperationException("No gametype with id = " + gameTypeId);

				// The query is lazy and runs inside the lock. A cached key whose game type is gone
				// from ConfigGameTypes throws during enumeration, after earlier items may already
				// be updated.
				var sourceGtDatas =
					this.GameTypeStatDataCache.CachedItems
						.Where(x => gameTypeOption.GameType.IsSubtypeOf(ConfigGameTypes.I.FindGameType(x.Key)?.GameType
							?? throw new InvalidOperationException("No gametype with id = " + x.Key)))
						.Select(x => x.Value);

				foreach (GameTypeStatData gtData in sourceGtDatas)
				{
					// Values that are the stored GameTypeDatas instances are skipped, so this
					// update reaches only the separate cached copies.
					if (GameTypeDatas.ContainsValue(gtData))
					{
						continue;
					}

					StatData statData = gtData.GetStatData(filterShortId);

					if (statData != null)
					{
						statData.Update(checkData, true);
					}
					else
					{
						gtData.AddStatData(filterShortId, new StatData().Update(checkData, true));
					}
				}
			}
		}

		/// <summary>
		/// Modifies filter stat data in all cached instances of game type data, using locks
		/// </summary>
		public void UpdateCachedHerosFilterStatData(
			int filterId, int gameTypeOptionId, byte heroId, CheckFilterData checkData)
		{
			UpdateCachedHerosFilterStatData(
				filterId,
				new HerosGameTypeDataKey 
					{ GameTypeOptionId = gameTypeOptionId, HeroId = heroId }, 
				checkData);
		}

		/// <summary>
		/// Modifies filter stat data in all cached instances of game type data, using locks
		/// </summary>
		public void UpdateCachedHerosFilterStatData(
			int filterId, HerosGameTypeDataKey key, CheckFilterData checkData)
		{
			lock (threadLockObject)
			{
				GameTypeOption gameTypeOption = 
					ConfigGameTypes.I.FindGameType(key.GameTypeOptionId);
				var sourceGtDatas =
					this.HerosGameTypeStatDataCache.CachedItems
						.Where(x => gameTypeOption.GameType.IsSubtypeOf(
							ConfigGameTypes.I.FindGameType(x.Key.GameTypeOptionId).GameType))
						.Select(x => x.Value);

				foreach (GameTypeStatData gtData in sourceGtDatas)
				{
					if (HerosGameTypeDatas.ContainsValue(gtData))
					{
						continue;
					}

					StatData statData = gtData.GetStatData(filterId);

					if (statData != null)
					{
						statData.Update(checkData, true);
					}
					else
					{
						gtData.AddStatData(filterId, new StatData().Update(checkData, true));
					}
				}
			}
		}

		#endregion


		#region Get stuff

		[CanBeNull]
		public GameTypeOption GetMajorGameType(bool isTourney)
		{
			int gameTypesCount;
			GameTypeOption majorGameType;

			lock (threadLockObject)
			{
				// Empty statistics return null without scanning the configured game types.
				if (GameTypeDatas.Count == 0)
				{
					return null;
				}

				gameTypesCount = 0;
				majorGameType = null;

				foreach (GameTypeOption gt in ConfigGameTypes.I.GameTypes.Where(x => x.GameType.IsTourney == isTourney))
				{
					// The count includes subtypes, so a parent type can outrank each of its own
					// subtypes.
					int handsCount = GetHandsCount(gt.Id);

					// The comparison is strict, so on a tie the game type found first in config
					// order is kept. A type with zero hands is never chosen, and if every type has
					// zero hands the result is null.
					if (handsCount <= gameTypesCount)
					{
						continue;
					}

					gameTypesCount = handsCount;
					majorGameType = gt;
				}
			}

			return majorGameType;
		}

		/// <summary>
		/// Returns 0 if GameTypeDatas is empty
		/// </summary>
		public int GetMajorGameTypeId()
		{
			lock (threadLockObject)
			{
				if (GameTypeDatas.Count == 0)
				{
					return 0;
				}

				// Counts include subtypes here too. Keys not found in ConfigGameTypes count as 0
				// hands.
				return GameTypeDatas.WithMaxValue(a => this.GetHandsCount(a.Key)).Key;
			}
		}

		/// <summary>
		/// Gets bottommost GameTypeStatData that is generic for any other GameTypeStatData instance
		/// </summary>
		[CanBeNull]
		public GameTypeStatData GetMajorData()
		{
			lock (this.threadLockObject)
			{
				if (this.GameTypeDatas.Count == 0)
				{
					return null;
				}

				// Ids no longer valid in ConfigGameTypes are left out before picking the type with
				// the most hands.
				KeyValuePair<int, GameTypeStatData> mostPlayed = this.GameTypeDatas
					.Where(x => ConfigGameTypes.I.IsGameTypeIdValid(x.Key))
					.WithMaxValue(a => this.GetHandsCount(a.Key));

				// The lock is re-entered on the same thread, which Monitor allows. The result
				// comes from the cache, not from GameTypeDatas.
				return this.GetGameTypeDataFull(mostPlayed.Key);
			}
		}
		
		#endregion

		#region Cash Tournament Win Data

		public void IncrementCashWinData(PlayerStatisticsWinData delta)
		{
			lock (threadLockObject)
			{
				WinnningsSummary.CashWinData.Add(delta);
			}
		}

		/// <summary>
		/// Gets handscount for requested gametype with subtypes
		/// </summary>
		public int GetHandsCount(int gameTypeId)
		{
			GameTypeOption gameType = ConfigGameTypes.I.FindGameType(gameTypeId);
			// Game type ids removed from ConfigGameTypes count as 0 instead of failing.
			if (gameType == null)
			{
				// if gametype has been deleted from ConfigGameTypes, we avoid crash here
				return 0;
			}
			var subs = ConfigGameTypes.I.GetSubtypes(gameType);
			// Union removes duplicates, so a type that is also listed among its own subtypes is
			// counted once. Example: type 5 with subtypes 6 and 7 holding 100, 40 and no data
			// gives 140.
			return gameType.ToIEnumerableWithSingleItem().Union(subs).Sum(a => this.GetGameTypeData(a.Id)?.HandsCount ?? 0);
 		}

		public double GetAmountWon(int gameTypeId)
		{
			GameTypeOption gameType = ConfigGameTypes.I.FindGameType(gameTypeId);
			if (gameType == null)
			{
				// An unknown game type id counts as 0 won.
				return 0;
			}
			var subs = ConfigGameTypes.I.GetSubtypes(gameType);
			return gameType.ToIEnumerableWithSingleItem().Union(subs).Sum(a => this.GetGameTypeData(a.Id)?.AmountWon ?? 0);
		}

		/// <summary>
		/// Calculates overall BB100, won from all cash gametypes
		/// </summary>
		/// <param name="hands">Total number of hands played</param>
		public double? GetCashWinRate(out int hands)
		{
			double profit = 0;
			hands = 0;

			// Cash game types with no data are skipped, so they add nothing to profit or hands.
			foreach (GameTypeStatData x in
				 ConfigGameTypes.I.CashGameTypes.Select(gt => this.GetGameTypeData(gt.Id)).NotNull())
			{
				profit += x.AmountWon;
				hands += x.HandsCount;
			}

			if (hands == 0)
			{
				return null;
			}

			// Amount won per 100 hands. Example: a profit of 12.5 over 500 hands gives 12.5 * 100
			// / 500 = 2.5. Zero hands returns null instead of dividing by zero.
			return (profit * 100) / hands;
		}

		/// <summary>
		/// Gets hands count for the subgame types of the hero,
		/// or in general - if HeroId == 0
		/// </summary>
		/// <returns>0 if gametype not specified or data for it doesn't exist</returns>
		public int GetHerosHandsCount(int gameTypeOptionId, byte heroId)
		{
			return this.GetHerosHandsCount(new HerosGameTypeDataKey
					{ GameTypeOptionId = gameTypeOptionId, HeroId = heroId });
		}

		/// <summary>
		/// Gets hands count for the subgame types of the hero,
		/// or in general - if HeroId == 0
		/// </summary>
		/// <returns>0 if gametype not specified or data for it doesn't exist</returns>
		public int GetHerosHandsCount(HerosGameTypeDataKey key)
		{
			GameTypeOption gameType = ConfigGameTypes.I.FindGameType(key.GameTypeOptionId);
			if (gameType == null)
			{
				return 0;
			}

			var sub = ConfigGameTypes.I.GetSubtypes(gameType);

			// HeroId 0 sums all heroes' entries for the type and its subtypes.
			if (key.HeroId == 0)
			{
				return gameType.ToIEnumerableWithSingleItem()
					.Union(sub)
					.Sum(x => 
						this.HerosGameTypeDatas
							.Where(kv => kv.Key.GameTypeOptionId == x.Id)
							.Sum(kv => kv.Value.HandsCount));
			}

			// A specific hero whose entries are missing adds 0 for that type.
			return gameType.ToIEnumerableWithSingleItem()
				.Union(sub)
				.Sum(x => this.GetHerosGameTypeData(
					new HerosGameTypeDataKey { GameTypeOptionId = x.Id, HeroId = key.HeroId })?.HandsCount ?? 0);
		}
		#endregion

		#region Main Methods

		/// <summary>
		/// 1. Keep in mind! This method is not locked and used internally during importing or 
		/// copying (instead of Unite).
		/// 2. <b>Shares and uses</b> exactly same PlayerReportData if this.ReportData is null
		/// Never returns null, returns this instance instead
		/// Adds PlayerReportData via converting reportHandData
		/// </summary>
		/// <remarks>
		/// Updates properties in this instance
		/// </remarks>
		[NotNull]
		public PlayerStatisticsData Add(ReportHandData reportHandData)
		{
			// we don't use lock here because there must be no reading of statistics
			// during adding(initializing) report hand data

			if (ReportData == null)
			{
				// This is created on first use, so later report hands go into the same object.
				ReportData = new PlayerReportData();
			}

			ReportData.Add(reportHandData);

			return this;
		}

		/// <summary>
		/// 1. Adds all GameTypeStat and FilterStat  in other instance to this instance
		/// (without overwriting)
		/// 2. Adds all heros GameTypeStat and heros FilterStat in other instance to
		/// this instance (without overwriting)
		/// 3. Does not add ReportData
		/// </summary>
		/// <param name="other">PlayerStatisticsData instance</param>
		/// <param name="ignoreReportData">
		/// True to skip adding winnings and tournament summaries.
		/// </param>
		/// <returns>This instance, with updated statistics.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="other"/> is <see langword="null" />.</exception>
		[NotNull]
		public PlayerStatisticsData AddData(PlayerStatisticsData other, bool ignoreReportData = false)
		{
			if (other == null)
			{
				throw new ArgumentNullException("other");
			}

			foreach (KeyValuePair<int, GameTypeStatData> v in other.GameTypeDatas)
			{
				GameTypeStatData gameTypeStatData;

				if (!this.GameTypeDatas.TryGetValue(v.Key, out gameTypeStatData))
				{
					// The entry is cloned so that this instance never shares objects with other
					// and later merges don't change other.
					this.GameTypeDatas.Add(v.Key, v.Value.Clone());
					continue;
				}

				gameTypeStatData.AddData(v.Value);
			}

			foreach (KeyValuePair<HerosGameTypeDataKey, GameTypeStatData> kv in other.HerosGameTypeDatas)
			{
				GameTypeStatData gameTypeStatData;

				if (!this.HerosGameTypeDatas.TryGetValue(kv.Key, out gameTypeStatData))
				{
					this.HerosGameTypeDatas.Add(kv.Key, kv.Value.Clone());
				}
				else
				{
					gameTypeStatData.AddData(kv.Value);
				}
			}

			// Hands are summed even when ignoreReportData is set. Only winnings and tournament
			// summaries are skipped.
			this.TotalHandsCount += other.TotalHandsCount;
			
			if (ignoreReportData)
			{
				return this;
			}

			// ReportData itself is not merged here; AddReportData handles it.
			this.WinnningsSummary.CashWinData.Add(other.WinnningsSummary.CashWinData);
			this.TournamentSummaries.Add(other.TournamentSummaries);
			this.WinnningsSummary.TournamentsWinData.Add(other.WinnningsSummary.TournamentsWinData);

			return this;
		}

		/// <summary>
		/// Uses PlayerReportDatas.AddCashData/AddTourneyData to add specified
		/// report hand datas
		/// Creates ReportData if specified data is not empty, because it needs to place new data somewhere
		/// Returns this, modified or not
		/// </summary>
		/// <remarks><b>Updates</b> specified PlayerStatisticsData.ReportData - adds/replaces it from/by specified collections</remarks>
		public PlayerStatisticsData AddReportData(List<ReportHandData> cashData, List<ReportHandData> tourneyDatas)
		{
			// With null lists the comparisons are false, not true. So null and empty, or null and
			// null, fall through, and ReportData is created even though nothing is added.
			if (cashData?.Count == 0 && tourneyDatas?.Count == 0)
			{
				return this;
			}

			PlayerReportData playerReportData = ReportData ?? (ReportData = new PlayerReportData());

			if (cashData != null && cashData.Count > 0)
			{
				playerReportData.AddCashData(cashData);
			}

			if (tourneyDatas != null && tourneyDatas.Count > 0)
			{
				playerReportData.AddTourneyData(tourneyDatas);
			}

			return this; // returns this
		}

		/// <summary>
		/// Adds reportdata from arg to this instance
		/// </summary>
		/// <returns>This instance</returns>
		public PlayerStatisticsData AddReportData(PlayerStatisticsData other)
		{
			// As above: a null ReportData or null lists on other do not return early, so
			// this.ReportData may be created empty.
			if (other.ReportData?.CashDatas?.Count == 0 && other.ReportData?.TourneysDatas?.Count == 0)
			{
				return this;
			}

			PlayerReportData playerReportData = ReportData ?? (ReportData = new PlayerReportData());

			if (other.ReportData?.CashDatas?.Count > 0)
			{
				playerReportData.AddCashData(other.ReportData.CashDatas);
			}

			if (other.ReportData?.TourneysDatas?.Count > 0)
			{
				playerReportData.AddTourneyData(other.ReportData.TourneysDatas);
			}

			return this;
		}

		public bool HasTourneyDatas()
		{
			lock (this.threadLockObject)
			{
				// True only when the list exists and has at least one item.
				if (this.ReportData?.TourneysDatas?.Any() == true)
				{
					return true;
				}

				return false;
			}
		}

		public bool HasCashDatas()
		{
			lock (this.threadLockObject)
			{
				if (this.ReportData?.CashDatas?.Any() == true)
				{
					return true;
				}

				return false;
			}
		}

		#endregion
	}
}
