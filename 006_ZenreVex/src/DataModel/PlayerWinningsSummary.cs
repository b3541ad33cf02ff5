/*
 * Holds one player's cash and tournament win data side by side. FromPlayerInHand fills only one
 * side per hand, chosen by hand.IsTourney, and leaves the other at its empty default.
 * FromTournamentSummary records a finished tournament from parsed summary data. Clone calls each
 * part's Clone instead of sharing the references.
 */
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    ///     Statistics about one player cash + tournament winnings in CalsaLia main currency
    /// </summary>
    [ProtoContract]
    public class PlayerWinningsSummary
    {
        [ProtoMember(1)]
        public PlayerStatisticsWinData CashWinData { get; set; } = new PlayerStatisticsWinData();
        [ProtoMember(2)]
        public TournamentsWinData TournamentsWinData { get; set; } = new TournamentsWinData();

        /// <summary>
        /// Adds both sides; a tournament hand counts only in TournamentsWinData, so no hand is
        /// counted twice.
        /// </summary>
        public int TotalHandsCount
        {
            get { return CashWinData.HandsCount + TournamentsWinData.HandsCount; }
        }

        public static PlayerWinningsSummary FromPlayerInHand(PlayerInHand player, Hand hand)
        {
            PlayerWinningsSummary result = null;

            if (hand.IsTourney)
            {
                // A tournament hand counts as one hand, and CashWinData keeps its empty default.
                result = new PlayerWinningsSummary {TournamentsWinData = {HandsCount = 1}};

                // A finish is recorded only on the hand where the player left; Points tournaments
                // pass 0 prize and 0 buy-in, so they add no money.
                if (player.TournamentInfo.LeftTournament)
                {
                    result.TournamentsWinData.OnFinishedTournament(hand.TournamentInfo.Currency == Poker.Currencies.Points ? 0 : player.TournamentInfo.Prize, hand.TournamentInfo.Currency == Poker.Currencies.Points ? 0 : hand.TournamentInfo.BuyInWithRake);
                }

                // A rebuy is recorded only when a positive rebuy amount was parsed.
                if (player.TournamentInfo.RebuyAmount > 0)
                {
                    result.TournamentsWinData.OnDidRebuy(player.TournamentInfo.RebuyAmount, player.TournamentInfo.RebuysCount);
                }

                if (player.TournamentInfo.Bounty > 0)
                {
                    // The bounty is passed together with the tournament's buy-in including rake.
                    result.TournamentsWinData.AddBounty(player.TournamentInfo.Bounty, hand.TournamentInfo.BuyInWithRake);
                }
            }
            else
            {
                // A cash hand fills CashWinData from the single-hand record, and
                // TournamentsWinData stays at its default.
                result = new PlayerWinningsSummary {CashWinData = PlayerStatisticsWinData.FromPlayerInHand(player, hand)};
            }

            return result;
        }

        /// <summary>
        /// Clone
        /// </summary>
        public PlayerWinningsSummary Clone()
        {
            return new PlayerWinningsSummary()
            {
                CashWinData = this.CashWinData.Clone(), TournamentsWinData = this.TournamentsWinData.Clone()
            };
        }

        /// <summary>
        /// Sets no hand count and records only the finish, so this summary adds money results but
        /// no hands.
        /// </summary>
        public static PlayerWinningsSummary FromTournamentSummary(PlayerTournamentSummaryParseData playerSummary, TournamentSummaryParseData tournamentSummary)
        {
            PlayerWinningsSummary result = new PlayerWinningsSummary();
            // Prize and buy-in are converted into the win data's currency.
            result.TournamentsWinData.OnFinishedTournament(playerSummary.Prize.ConvertCurrencies(tournamentSummary.Currency, result.TournamentsWinData.Currency), tournamentSummary.BuyInWithRake.ConvertCurrencies(tournamentSummary.Currency, result.TournamentsWinData.Currency));
            return result;
        }
    }
}
