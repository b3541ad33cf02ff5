/*
 * Turns each imported hand into per-player statistics. HandleHand checks the hand against the
 * license and the play-money setting, then gets the filters for the hand's game type and builds
 * per-player check data. It applies that data to each player's cached statistics object, and to
 * cached alias statistics when cached data is updated. Each statistics object is locked while it
 * is updated. HandleHand also tracks the highest database id seen, registers new hero names and
 * feeds tournament hands to the tournament repository. SaveProgress then stores that id and adds
 * the built-hands count to the database counter.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using ClientServerCommon;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Database;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Model;
using PlayerStatisticsData = ZenreVex.DataModel.PlayerStatisticsData;

namespace ZenreVex.Import
{
	public class BuildStatsHelper
	{
		/// <summary>
		/// Statistics objects are fetched from this cache by player; HandleHand and the villain
		/// loop both read from it.
		/// </summary>
		public readonly PsdCache PsdCache;
		readonly BuildStatsDataHelper buildStatsDataHelper;
		readonly PreparedFiltersRepository preparedFiltersRepository;
		readonly PlayersBaseStatsRepository playersBaseStatsRepository;
		readonly TournamentInfoRepository tournamentInfoRepository;
		readonly ProcessedSummariesProvider processedSummariesProvider;
		readonly HeroIdProvider heroIdProvider;
		readonly AliasPsdCache aliasPsdCache;
		/// <summary>
		/// Grows with every handled hand, including hands skipped for license or play money,
		/// because the update sits outside those checks.
		/// </summary>
		public int MaxImportedHandId;
		/// <summary>
		/// SaveProgress adds this to the database counter and resets it to zero; nothing in this
		/// class increments it.
		/// </summary>
		public int HandsBuiltCount;
		/// <summary>
		/// Static and shared by all instances: the first non-null decrypted answer is kept and
		/// reused for every later non-PokerMaster hand.
		/// </summary>
		static TrialInfo trialInfo;
		static SubscriptionInfo subscribtionInfo;
		static readonly object saveFileLock = new object();

		/// <summary>
		/// Repositories are resolved from Workflow once here, so they stay fixed for this
		/// instance's lifetime.
		/// </summary>
		public BuildStatsHelper(PsdCache psdCache)
		{
			PsdCache = psdCache;
			buildStatsDataHelper = new BuildStatsDataHelper();
			preparedFiltersRepository = Workflow.Get<PreparedFiltersRepository>();
			playersBaseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
			tournamentInfoRepository = Workflow.Get<TournamentInfoRepository>();
			processedSummariesProvider = Workflow.Get<ProcessedSummariesProvider>();
			heroIdProvider = Workflow.Get<HeroIdProvider>();
			aliasPsdCache = Workflow.Get<AliasPsdCache>();
		}

		/// <summary>
		///     Writes datas from hand to provided ReportData
		/// </summary>
		/// <param name="hand"></param>
        /// <param name="updateCachedDatas"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HandleHand(Hand hand, bool updateCachedDatas = false, bool markPsdAsChangedByAutoImport = false)
		{
			// Any failure is wrapped with the hand in a HandProcessingException, logged once, and
			// rethrown, so callers see the wrapper rather than the original exception.
			try
			{
				var isLicenseInRange = IsLicenseInRange(hand);

				if (isLicenseInRange)
				{
					// Play-money hands count only when the config does not exclude them.
					if (hand.Currency != Currencies.PlayMoney ||
						!ConfigStatsBuilding.I.ExcludePlayMoneyHandsFromStats)
					{
						var filtersGraph = preparedFiltersRepository.GetFiltersGraphToImport(hand.GameType);
						var filterGroupsToCheck = preparedFiltersRepository.GetFilterGroupsToImport(hand.GameType);
						var buildStatsHandData = buildStatsDataHelper.GetBuildStatsHandData(hand, filterGroupsToCheck, filtersGraph);

						// With no check data nothing is applied, but the id tracking and hero-name
						// steps below still run.
						if (buildStatsHandData != null)
						{
							foreach (var playerCheckData in buildStatsHandData.PlayerDatas)
							{
								HandlePsdFromPlayerCheckData(
									PsdCache.GetItem(playerCheckData.Player), playerCheckData, hand, updateCachedDatas, markPsdAsChangedByAutoImport);

							    // Only aliases already held in the alias cache are updated, and
							    // they get updateHeroStats false, so hero-versus-villain
							    // statistics go only to the players themselves.
							    if (updateCachedDatas)
							    {
							        foreach (var playerAlias in AliasHelper.IntegratedAliasesContaining(playerCheckData.Player).Where(x => aliasPsdCache.IsCached(x.Id)))
							        {
							            HandlePsdFromPlayerCheckData(
							                aliasPsdCache.GetAliasPsd(playerAlias.Id), playerCheckData, hand, updateCachedDatas, 
							                markPsdAsChangedByAutoImport, false);
							        }
							    }
							}
						}
					}
				}

				MaxImportedHandId = Math.Max(MaxImportedHandId, hand.IdInDatabase);

				// An unknown hero name is registered for its room and the config is saved at once.
				if (hand.Heroname != null && !ConfigHeronames.I.IsHero(hand.Heroname, hand.Room))
				{
					ConfigHeronames.I.SetHeroname(hand.Room, hand.Heroname);
					ConfigHeronames.I.Save();
				}

				// Tournament import depends on the license check but not on the play-money
				// setting.
				if (hand.IsTourney && isLicenseInRange)
				{
					tournamentInfoRepository.ImportHand(hand);
				}
			}
			catch (Exception exception)
			{
				var handHandlingException = new HandProcessingException(hand, exception);
				LogSessions.Import.LogExceptionUnique("in BuildStratsHelper.Handlehand", handHandlingException);
				throw handHandlingException;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void HandlePsdFromPlayerCheckData(
			PlayerStatisticsData psd, PlayerCheckData playerData, Hand hand, bool updateCachedDatas, bool markPsdAsChangedByAutoImport, bool updateHeroStats = true)
		{
			// Locking the statistics object serializes concurrent updates to one player's data.
			lock (psd)
			{
				UpdateFiltersData(psd, playerData, hand, updateCachedDatas);

				if (markPsdAsChangedByAutoImport)
				{
					psd.IsChangedByAutoImport = true;
				}

				var playerInHand = hand.FindPlayer(playerData.Player.Nickname);

				UpdateReportHandData(psd, playerInHand, hand, playersBaseStatsRepository);
				UpdateCashWinData(psd, playerInHand, hand);
				UpdateTournamentWinnings(psd, playerInHand, hand);

				// Listeners are told only when cached data is being updated and at least one
				// filter matched; the event is raised while the lock is still held.
				if (updateCachedDatas && playerData.FilterDatas.Count > 0)
				{
					Workflow.EventAggregator.GetEvent<PsdChanged>().Publish(new PsdChangedEventArgs
													 {
														 GameTypeOption = hand.GameTypeOption,
														 Psd = psd,
														 PlayerAliasKey = psd.PlayerAliasKey,
														 ChangedFiltersIds = playerData.FilterDatas.Keys.ToList(),
														 GameType = hand.GameType,
														 Hand = hand,
														 PlayerCheckData = playerData,
													 });
				}
			}

			// This runs outside the lock above, and psd is reassigned to each opponent's statistics, so
			// each opponent's updates are guarded by that opponent's own lock.
			if (updateHeroStats &&
				playerData.Player.Nickname == hand.HeroPlayerByConfig?.Nickname)
			{
				var heroId = heroIdProvider.GetHeroId(hand.HeroPlayerByConfig.ToNicknameRoom(hand.Room));

				// Every player in the hand whose nickname differs from the hero's is treated as a
				// villain.
				foreach (var villanousPlayerBeforeHero in
					hand.Players.Select(x => x.Nickname)
					    .NotEqual(hand.HeroPlayerByConfig.Nickname))
				{
				    psd = PsdCache.GetItem(villanousPlayerBeforeHero.ToNicknameRoom(hand.Room));

				    lock (psd)
				    {

				    // Only filters where the hero had the opportunity are recorded against
				    // villains.
				    foreach (var filterData in playerData.FilterDatas.Where(x => x.Value.HitCaseOpp.Opp))
					{
						var filterStatData = psd.GetHerosFilterStatDataOrCreate(filterData.Key, hand.GameTypeOption.Id, heroId);

						// The same filter data object is reused for each villain, so IsVsHero is
						// recomputed each time. It is true when the hit action directly followed
						// this villain's non-fold action or the villain was still in the hand.
						psd.UpdateFilterStat(
							filterStatData, filterData.Value.Do(x => x.IsVsHero =
										   x.HitedAction != null && (x.HitedAction.PreviousNonFoldAction?.Nickname ==
										                             villanousPlayerBeforeHero || x.HitedAction.VillainsLeftInHand.Contains(villanousPlayerBeforeHero))),
							false);

						if (updateCachedDatas)
						{
							psd.UpdateCachedHerosFilterStatData(filterData.Key, hand.GameTypeOption.Id, heroId, filterData.Value);
						}
					}

					// Adds one hand to the villain's per-hero totals, with winnings in big blinds;
					// for example, 250 won at a 50 big blind adds 5.
					psd
						.GetHerosGameTypeDateOrCreate(hand.GameTypeOption.Id, heroId)
						.IncrementHandsCount()
						.IncrementAmountWon(playerData.AmountWon / hand.BBAmount);
				    }
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveProgress()
		{
			// Nothing is stored until a hand with a positive database id has been handled.
			if (MaxImportedHandId > 0)
			{
				DatabaseService.IncrementValue(DatabaseService.BuiltHandsCountKey, HandsBuiltCount);
				HandsBuiltCount = 0;
				UnbuiltHandsProvider.SetLastBuiltHandId(MaxImportedHandId);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static bool IsLicenseInRange(Hand hand)
		{
			var decryptor = Workflow.Get<IEncryptedMessageSender>().Decryptor;

			// PokerMaster hands use their own license answers, decrypted on every call rather than
			// kept in the static fields.
			if (hand.Room == Rooms.PokerMaster)
			{
				return PokerMasterLicenseProvider.HitsLicense(
					hand, PokerMasterLicenseProvider.PokerMasterLicenseAnswer?.PokerMasterSubscriptionInfo(decryptor),
					PokerMasterLicenseProvider.PokerMasterLicenseAnswer?.TrialInfo(decryptor));
			}
			else
			{
				return LicenseProvider.Hits(
					hand, trialInfo ??
						  (trialInfo = LicenseProvider.TrialInfoAnswer?.TrialInfo(decryptor)),
					subscribtionInfo ??
					(subscribtionInfo = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(decryptor)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateFiltersData(PlayerStatisticsData psd, PlayerCheckData playerData, Hand hand, bool updateCachedDatas)
		{
			// Each matched filter updates the stat entry for its short id under the hand's game
			// type option.
			foreach (var filterRecord in playerData.FilterDatas)
			{
				var filterStatData = psd.GetFilterStatDataOrCreateByShortId(filterRecord.Value.FilterShortId, hand.GameTypeOption.Id);

				psd.UpdateFilterStat(filterStatData, filterRecord.Value);

				if (updateCachedDatas)
				{
					psd.UpdateCachedFilterStatData(filterRecord.Value.FilterShortId, hand.GameTypeOption.Id, filterRecord.Value);	
				}
			}

			// Winnings are stored in big blinds; for example, 120 won at a 40 big blind adds 3.
			psd.GetGameTypeDateOrCreate(hand.GameTypeOption.Id).IncrementHandsCount().IncrementAmountWon(playerData.AmountWon / hand.BBAmount);
			psd.TotalHandsCount++;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateReportHandData(PlayerStatisticsData psd, PlayerInHand player, Hand hand, PlayersBaseStatsRepository baseStatsRepository)
		{
			psd.Add(ReportHandData.FromHand(hand, player, hand.IdInDatabase, baseStatsRepository));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateCashWinData(PlayerStatisticsData psd, PlayerInHand player, Hand hand)
		{
			// Only cash hands feed the cash win data.
			if (!hand.IsTourney)
			{
				// Money values are converted to the main currency, while big-blind values are
				// ratios and stay unconverted. For example, winning 30 with an all-in EV
				// difference of -10 at a 2 big blind gives NetWonInBB 15 and AllinEvInBB 10.
				psd.IncrementCashWinData(new PlayerStatisticsWinData
				{
					NetWon = player.AmountWonInHand.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
					AllinEv =
						(player.AmountWonInHand + player.AllInEvDiff).ConvertCurrencies(
							hand.Currency, ConfigCurrencies.I.MainCurrency),
					NetWonInBB = player.AmountWonInHand / hand.BBAmount,
					AllinEvInBB = (player.AmountWonInHand + player.AllInEvDiff) / hand.BBAmount,
					NetWonFromHero = player.AmountWonFromHero.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
					HandsCount = 1
				});
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateTournamentWinnings(PlayerStatisticsData psd, PlayerInHand player, Hand hand)
		{
			if (hand.IsTourney)
			{
				// The tournament hand count grows for every tournament hand, whether or not a
				// summary was already built.
				psd.WinnningsSummary.TournamentsWinData.HandsCount++;

				// Until the tournament's summary is built, rebuys, bounties and finishing results
				// come from the hand. Once it is built, only the bounty is still taken from here.
				if (!processedSummariesProvider.IsSummaryBuilt(hand.TournamentInfo.TournamentId))
				{
					if (player.TournamentInfo.DidRebuy)
					{
						psd.TournamentSummaries.IncrementRebuys(hand.TournamentInfo.TournamentId, player.TournamentInfo.RebuysCount);
						psd.WinnningsSummary.TournamentsWinData.OnDidRebuy(player.TournamentInfo.RebuyAmount, player.TournamentInfo.RebuysCount);
					}

					if (player.TournamentInfo.Bounty > 0)
					{
						psd.WinnningsSummary.TournamentsWinData.AddBounty(player.TournamentInfo.Bounty, hand.TournamentInfo.BuyInWithRake);
						psd.TournamentSummaries.UpdateSummary(hand.TournamentInfo.TournamentId, 0, 0, player.TournamentInfo.Bounty);
					}

					if (player.TournamentInfo.LeftTournament)
					{
						psd.WinnningsSummary.TournamentsWinData.OnFinishedTournament(
							player.TournamentInfo.Prize, hand.TournamentInfo.Currency == Currencies.Points ? 0 : hand.TournamentInfo.BuyInWithRake);

						psd.TournamentSummaries.UpdateSummary(hand.TournamentInfo.TournamentId, player.TournamentInfo.Prize,
							player.TournamentInfo.Place, 0);
					}
				}
				else if (player.TournamentInfo.Bounty > 0)
				{
					psd.WinnningsSummary.TournamentsWinData.AddBounty(player.TournamentInfo.Bounty, hand.TournamentInfo.BuyInWithRake);
					psd.TournamentSummaries.UpdateSummary(hand.TournamentInfo.TournamentId, 0, 0, player.TournamentInfo.Bounty);
				}

				// Hand counts and dates for the tournament are updated in every case.
				psd.TournamentSummaries.UpdateHandsCountAndDates(hand);
			}
		}
	}
}
