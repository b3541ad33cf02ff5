/*
 * Keeps one TournamentInfo record per tournament id in the blob-backed store it inherits, passing
 * the name "tournament_info" to the base. The records are filled from two sources: parsed hands
 * and parsed tournament summaries. Both import paths do nothing unless debug parsing is enabled.
 * Each waits for loading to finish and then reads, changes and stores the record under a private
 * lock. Hand import fills in what a hand reveals, while summary import overwrites the money fields
 * and the player count and returns the old values. The whole store is cleared and saved whenever
 * StatisticsCleared is published.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public class TournamentInfoRepository : EntitiesToSingleBlob<TournamentInfo, long>
    {
        private readonly object locker;

        public TournamentInfoRepository()
            : base("tournament_info", x => x.Id)
        {
            locker = new object();
            Workflow.EventAggregator.GetEvent<Import.StatisticsCleared>().Subscribe(ClearAndSave);
        }
        #region Methods

        #region Public methods

        public void ImportHand(Hand hand)
        {
            if (!TournamentConfiguration.I.EnableDebugParsing)
            {
                return;
            }

            if (!hand.IsTourney)
            {
                return;
            }

            WaitUntilLoaded();

            lock (locker)
            {
                var tournamentInfo = Get(hand.TournamentInfo.TournamentId);

                if (tournamentInfo == null)
                {
                    // For a new record the stored buy-in includes rake: a buy-in of 10 with rake 1
                    // gives BuyIn 11 and Rake 1.
                    tournamentInfo = new TournamentInfo
                    {
                        Id = hand.TournamentInfo.TournamentId,
                        BuyIn = (float)hand.TournamentInfo.BuyIn + (float)hand.TournamentInfo.Rake,
                        Rake = (float)hand.TournamentInfo.Rake,
                        SpeedType = hand.TournamentInfo.SpeedType,
                        TableSize = hand.TableSize,
                        Room = hand.Room,
                        Currency = hand.TournamentInfo.Currency,
                        HasBounty = hand.TournamentInfo.HasBounty,
                        IsDoubleOrNothing = hand.TournamentInfo.IsDoubleOrNothing,
                        IsOmaha = hand.IsOmaha,
                        IsLimit = hand.IsLimit,
                        UniqueTournamentName = hand.TournamentInfo.UniqueTournamentName
                    };
                }
                else
                {
                    // An existing record, possibly created from a summary, has its table and
                    // game-type fields refreshed from each hand, while its money fields and room
                    // are kept.
                    tournamentInfo.TableSize = hand.TableSize;
                    tournamentInfo.SpeedType = hand.TournamentInfo.SpeedType;

                    tournamentInfo.HasBounty = hand.TournamentInfo.HasBounty;
                    tournamentInfo.IsDoubleOrNothing = hand.TournamentInfo.IsDoubleOrNothing;
                    tournamentInfo.IsOmaha = hand.IsOmaha;

                    tournamentInfo.IsLimit = hand.IsLimit;

                    if (tournamentInfo.UniqueTournamentNameId == 0)
                    {
                        tournamentInfo.UniqueTournamentName = hand.TournamentInfo.UniqueTournamentName;
                    }
                }

                // The starting stack is set once, and only from a hand in which every stack is a
                // multiple of 100 and of the big blind. Dividing by rebuys plus one undoes rebuys:
                // stacks of 1500 with no rebuy and 3000 with one rebuy both give 1500.
                if (tournamentInfo.InitialStacksize == 0 && IsUnique(hand))
                {
                    tournamentInfo.InitialStacksize = (short)hand.Players.Min(x => x.InitialStacksize / (1 + x.TournamentInfo.RebuysCount));
                    tournamentInfo.InitialBbAmount = (short)hand.BBAmount;
                }

                // TotalPlayers is zero here, so it becomes the highest Place held by any player in
                // the hand, and MTT detection runs only at that point.
                if (tournamentInfo.TotalPlayers == 0)
                {
                    tournamentInfo.TotalPlayers = Math.Max(tournamentInfo.TotalPlayers,
                        hand.Players.Max(x => x.TournamentInfo.Place));

                    tournamentInfo.DetectIsMtt(hand);
                }

                AddOrUpdate(tournamentInfo);
            }
        }

        /// <summary>
        /// overwrittedTournamentInfo is null when parsing is off or the record is new. Otherwise it
        /// carries the previous Id, BuyIn, Rake and Currency.
        /// </summary>
        public void ImportTournamentSummary(TournamentSummaryParseData summaryData,
            out TournamentInfo overwrittedTournamentInfo)
        {
            if (!TournamentConfiguration.I.EnableDebugParsing)
            {
                overwrittedTournamentInfo = null;
                return;
            }

            WaitUntilLoaded();

            lock (locker)
            {
                var tournamentInfo = Get(summaryData.TournamentId);

                if (tournamentInfo == null)
                {
                    overwrittedTournamentInfo = null;
                    // A new record counts as an MTT when more than ten players took part, for
                    // example 11.
                    AddOrUpdate(new TournamentInfo
                    {
                        Id = summaryData.TournamentId,
                        BuyIn = (float)summaryData.BuyInWithRake,
                        Rake = (float)summaryData.Rake,
                        TotalPlayers = summaryData.TotalPlayers,
                        Room = summaryData.Room,
                        Currency = summaryData.Currency,
                        IsMtt = summaryData.TotalPlayers > 10,
                        UniqueTournamentName = summaryData.UniqueTournamentName
                    });
                }
                else
                {
                    overwrittedTournamentInfo = new TournamentInfo
                    {
                        BuyIn = tournamentInfo.BuyIn,
                        Rake = tournamentInfo.Rake,
                        Id = tournamentInfo.Id,
                        Currency = tournamentInfo.Currency
                    };

                    // The record returned by Get is edited directly and flagged through
                    // RequiresSave instead of being passed to AddOrUpdate.
                    tournamentInfo.BuyIn = (float)summaryData.BuyInWithRake;
                    tournamentInfo.Rake = (float)summaryData.Rake;
                    tournamentInfo.TotalPlayers = summaryData.TotalPlayers;
                    tournamentInfo.Currency = summaryData.Currency;

                    if (tournamentInfo.UniqueTournamentNameId == 0)
                    {
                        tournamentInfo.UniqueTournamentName = summaryData.UniqueTournamentName;
                    }

                    RequiresSave = true;
                }
            }
        }

        public override void Load()
        {
            try
            {
                base.Load();
            }
            catch (Exception e)
            {
                LogSessions.Database.LogException("Failed to load TournamentInfoRepository", e);
                // Sets the loaded event even on failure so that waiters are released, then
                // rethrows to the caller.
                LoadedManualResetEvent.Set();
                throw;
            }
        }

        #endregion

        #region Private methods        

        /// <summary>
        /// True only when every starting stack is a multiple of both 100 and the big blind: 1500
        /// with a big blind of 50 passes, while 1525 fails. An empty player list also gives true.
        /// </summary>
        private static bool IsUnique(Hand hand)
        {
            return
                !hand.Players.Any(
                    x => (int)x.InitialStacksize % 100 != 0 || ((int)x.InitialStacksize % (int)hand.BBAmount) != 0);
        }

        /// <summary>
        /// Lets the parameterless ClearAndSave serve as the event handler. The event payload is
        /// ignored.
        /// </summary>
        private void ClearAndSave(object obj)
        {
            ClearAndSave();
        }

        #endregion

        #endregion
    }
}
