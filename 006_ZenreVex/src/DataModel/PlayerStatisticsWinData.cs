/*
 * Accumulates a player's cash-game results as currency totals, big-blind totals and a hand count,
 * and serializes them through the ProtoBuf member numbers. FromPlayerInHand builds a one-hand
 * record and Add sums records. The currency amounts are converted into the configured main
 * currency, while the big-blind amounts stay as ratios in the hand's own units. WinRate and
 * EvWinRate derive per-100-hand rates from the summed totals.
 */
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    ///     Statistics about winnings . All wins are in total currency
    /// </summary>
    [ProtoContract]
    public class PlayerStatisticsWinData
    {
        [ProtoMember(1)]
        public double NetWon { get; set; }
        [ProtoMember(2)]
        public double AllinEv { get; set; }
        [ProtoMember(3)]
        public double NetWonFromHero { get; set; }
        [ProtoMember(4)]
        public double NetWonInBB { get; set; }
        [ProtoMember(5)]
        public double AllinEvInBB { get; set; }
        [ProtoMember(6)]
        public int HandsCount { get; set; }

        /// <summary>
        /// Big blinds won per 100 hands, so 12 BB over 400 hands gives 3; returns 0 when there are
        /// no hands to avoid dividing by zero.
        /// </summary>
        public double WinRate
        {
            get { return this.HandsCount > 0 ? (this.NetWonInBB*100)/this.HandsCount : 0; }
        }

        public double EvWinRate
        {
            get
            {
                // Same per-100-hand rate as WinRate, but from the all-in EV adjusted big-blind
                // total.
                return this.HandsCount > 0 ? (this.AllinEvInBB*100)/this.HandsCount : 0;
            }
        }

        /// <summary>
        /// Sums every field including HandsCount, so the rates of a combined record are weighted by
        /// the hands each part contributed.
        /// </summary>
        public void Add(PlayerStatisticsWinData data)
        {
            this.NetWon += data.NetWon;
            this.AllinEv += data.AllinEv;
            this.NetWonFromHero += data.NetWonFromHero;
            this.NetWonInBB += data.NetWonInBB;
            this.AllinEvInBB += data.AllinEvInBB;
            this.HandsCount += data.HandsCount;
        }

        /// <summary>
        /// Clone
        /// </summary>
        public PlayerStatisticsWinData Clone()
        {
            return new PlayerStatisticsWinData
            {
                NetWon = this.NetWon,
                AllinEv = this.AllinEv,
                NetWonFromHero = this.NetWonFromHero,
                NetWonInBB = this.NetWonInBB,
                AllinEvInBB = this.AllinEvInBB,
                HandsCount = this.HandsCount,
            };
        }

        public static PlayerStatisticsWinData FromPlayerInHand(PlayerInHand player, Hand hand)
        {
            // Converted from the hand's currency into the main currency; the big-blind fields
            // below divide the unconverted amount by BBAmount, so both sides of that ratio share
            // one currency.
            var wonValue = player.AmountWonInHand.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency);

            // AllinEv is the won amount minus AllInEvDiff, so winning 50 with a diff of 20 records
            // 30.
            return new PlayerStatisticsWinData
            {
                HandsCount = 1,
                NetWon = wonValue,
                AllinEv =
                    wonValue -
                    player.AllInEvDiff.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
                NetWonFromHero =
                    player.AmountWonFromHero.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
                NetWonInBB = player.AmountWonInHand/hand.BBAmount,
                AllinEvInBB = (player.AmountWonInHand - player.AllInEvDiff)/hand.BBAmount,
            };
        }
    }
}
