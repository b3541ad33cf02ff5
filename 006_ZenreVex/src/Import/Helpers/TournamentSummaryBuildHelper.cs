/*
 * Applies a parsed tournament summary to player statistics once a license check has passed. The
 * summary is first imported into the tournament repository. Then, for each selected player, the
 * stored summary is overwritten, any earlier result is rolled back from the winnings totals, and
 * the new prize and investment are recorded. BuildTournamentSummaryOrCatch wraps this and logs
 * failures as warnings. The license answers are cached in static fields shared by every instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using ClientServerCommon;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import.Entities;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Import.Helpers
{
	public class TournamentSummaryBuildHelper
	{
		private readonly IPsdForTournamentSummaryProvider _psdForTournamentSummaryProvider;
		private readonly TournamentInfoRepository _tournamentInfoRepository;
		/// <summary>
		/// Once one of these caches holds a value, it is never refreshed. A null result is looked
		/// up again on the next call.
		/// </summary>
		private static TrialInfo _cachedTrialInfo;
		private static SubscriptionInfo _cachedSubscriptionInfo;

		public TournamentSummaryBuildHelper(IPsdForTournamentSummaryProvider psdForTournamentSummaryProvider)
		{
			_psdForTournamentSummaryProvider = psdForTournamentSummaryProvider;
			_tournamentInfoRepository = Workflow.Get<TournamentInfoRepository>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BuildTournamentSummaryOrCatch(TournamentSummaryParseData summaryData, bool markPsdAsChangedByAutoImport = false)
		{
			try
			{
				BuildTournamentSummary(summaryData, markPsdAsChangedByAutoImport);
			}
			catch (Exception e)
			{
				// Any exception is logged at Warning level and swallowed, including the
				// blank-nickname check below, so the caller keeps going.
				LogSessions.Main.LogExceptionUnique("in BuildTournamentSummary", e, null, Level.Warning);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BuildTournamentSummary(TournamentSummaryParseData summaryData, bool markPsdAsChangedByAutoImport = false)
		{
			// If the license check fails, the method returns before anything is imported.
			if (!Check2NoteHeroValidation(summaryData))
			{
				return;
			}

			// Can be null when no single hero name is configured for the room, and the player
			// filter below treats that case specially.
			string nickname = ConfigHeronames.I.GetSingleHeroname(summaryData.Room);
			_tournamentInfoRepository.ImportTournamentSummary(summaryData, out TournamentInfo newTournament);
			foreach (PlayerTournamentSummaryParseData current in summaryData.PlayerDatas)
			{
				// Throwing here leaves the remaining players unprocessed. The repository import
				// above has already run by this point.
				if (string.IsNullOrWhiteSpace(current.Nickname))
				{
					throw new InvalidOperationException("Nickname can't be null");
				}
				// A player is skipped only if all of these hold: not the hero, more than two
				// players, a name other than the configured hero name, not the case where there is
				// no hero name and the import came from PT4, and not a satellite. So two-player
				// summaries update both players.
				if (!current.IsHero && summaryData.PlayerDatas.Count > 2 && !(current.Nickname == nickname) && (nickname != null || !summaryData.IsImportedFromPT4) && !summaryData.IsSatellite)
				{
					continue;
				}

				PlayerStatisticsData playerStatisticsData = _psdForTournamentSummaryProvider.GetPsd(current.Nickname, summaryData.Room, summaryData.TournamentId);
				// oldSummary is set when this tournament already had a summary for the player,
				// which means the result was recorded once before.
				playerStatisticsData.TournamentSummaries.OverwriteSummary(summaryData.TournamentId, current, summaryData.StartDate, out PlayerTournamentSummary oldSummary);
				if (oldSummary != null && newTournament != null && newTournament.BuyIn.HasValue)
				{
					Currencies currency = newTournament.Currency;
					Currencies totalsCurrency = playerStatisticsData.WinnningsSummary.TournamentsWinData.Currency;
					double? totalMoneyInvested = oldSummary.TotalMoneyInvested(newTournament);
					// Takes the earlier net prize (prize minus bounties) and the earlier
					// investment back out of the totals, after converting them from the
					// tournament's currency. An unknown investment counts as 0.
					playerStatisticsData.WinnningsSummary.TournamentsWinData.RollbackTournament(CurrencyExtensions.ConvertCurrencies(oldSummary.Prize - oldSummary.Bounties, currency, totalsCurrency), CurrencyExtensions.ConvertCurrencies(totalMoneyInvested ?? 0.0, currency, totalsCurrency), 0.0);
				}

				// The amount invested is the buy-in with rake times the number of entries. For
				// example, 10 with 3 entries records 30 invested. Both are taken into the totals' currency.
				playerStatisticsData.WinnningsSummary.TournamentsWinData.OnFinishedTournament(CurrencyExtensions.ConvertCurrencies(current.Prize, summaryData.Currency, playerStatisticsData.WinnningsSummary.TournamentsWinData.Currency), CurrencyExtensions.ConvertCurrencies(summaryData.BuyInWithRake, summaryData.Currency, playerStatisticsData.WinnningsSummary.TournamentsWinData.Currency) * current.EntriesCount);
				if (markPsdAsChangedByAutoImport)
				{
					playerStatisticsData.IsChangedByAutoImport = true;
				}
				// In a satellite, processing stops after the hero's entry. Players listed after
				// the hero are not updated.
				if (summaryData.IsSatellite && current.Nickname == nickname)
				{
					return;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool Check2NoteHeroValidation(TournamentSummaryParseData trnmntSummary)
		{
			// The same decryptor reads both the trial answer and the subscription answer.
			RSACryptoServiceProvider decryptor = Workflow.Get<IEncryptedMessageSender>().Decryptor;
			if (_cachedTrialInfo == null)
			{
				_cachedTrialInfo = LicenseProvider.TrialInfoAnswer?.TrialInfo(decryptor);
			}
			// An active trial whose end date is still ahead accepts a tournament of any buy-in.
			if (_cachedTrialInfo != null && _cachedTrialInfo.IsActive && _cachedTrialInfo.DateEnds > DateTime.Now)
			{
				return true;
			}
			if (_cachedSubscriptionInfo == null)
			{
				// The subscription is read only when the trial did not pass.
				_cachedSubscriptionInfo = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(decryptor);
			}
			if (_cachedSubscriptionInfo != null)
			{
				// BuyIn is in dollars, the limit in cents; a buy-in equal to the limit passes.
				return trnmntSummary.BuyIn * 100.0 <= _cachedSubscriptionInfo.MaxBuyinInCents;
			}
			// With no valid trial and no subscription, the summary is not imported.
			return false;
		}
	}
}
