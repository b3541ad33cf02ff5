/*
 * Accumulates tournament results (prizes, bounties, buy-ins and counts) and derives ROI and net
 * winnings from them. Callers either feed single events (a finished tournament, a bounty, rebuys)
 * or add whole PlayerTournamentSummary records converted into one currency. RollbackTournament
 * takes a finished tournament back out, Add(TournamentsWinData) merges two totals, and Clone
 * copies them. Only the stored totals are serialized; Roi, RoiInPercents, NetWon and Currency are
 * computed on each read.
 */
namespace ZenreVex.DataModel
{
    using System;
    using System.Runtime.CompilerServices;

    using ZenreVex.Common;
    using ZenreVex.Config;
    using ZenreVex.Poker;

    using ProtoBuf;

    [ProtoContract]
    public class TournamentsWinData
    {
        private double prizes;
        private double bounties;
        private double buyIns;
        private int completedTournamentsCount;
        private int handsCount;
        private int buyinsCount;
        /// <summary>
        /// Sum of prize-to-buy-in ratios, one per tournament; for example a prize of 30 on a 10
        /// buy-in adds 3.
        /// </summary>
        private double returnedBuyinsCount;

        [ProtoMember(1)]
        public double Prizes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.prizes; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.prizes = value; }
        }

        [ProtoMember(2)]
        public double Bounties
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.bounties; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.bounties = value; }
        }

        [ProtoMember(3)]
        public double BuyIns
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.buyIns; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.buyIns = value; }
        }

        [ProtoMember(4)]
        public int CompletedTournamentsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.completedTournamentsCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.completedTournamentsCount = value; }
        }

        [ProtoMember(5)]
        public int HandsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.handsCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.handsCount = value; }
        }

        [ProtoMember(7)]
        public int BuyinsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.buyinsCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.buyinsCount = value; }
        }

        [ProtoMember(8)]
        public double ReturnedBuyinsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.returnedBuyinsCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { this.returnedBuyinsCount = value; }
        }

        /// <summary>
        /// Divides returned ratios minus entries by entries: with 2 buy-ins and 3 returned, (3 - 2)
        /// / 2 = 0.5. With no buy-ins this is 0/0 (NaN), or infinite if ReturnedBuyinsCount is
        /// nonzero.
        /// </summary>
        public double Roi { [MethodImpl(MethodImplOptions.NoInlining)] get { return (this.ReturnedBuyinsCount - this.BuyinsCount) / this.BuyinsCount; } }

        /// <summary>
        /// Read from configuration on each access rather than stored, so it follows the current
        /// main currency.
        /// </summary>
        public Currencies Currency { [MethodImpl(MethodImplOptions.NoInlining)] get { return ConfigCurrencies.I.MainCurrency; } }

        /// <summary>
        /// Only NaN is mapped to 0; an infinite Roi passes through.
        /// </summary>
        public double RoiInPercents { [MethodImpl(MethodImplOptions.NoInlining)] get { return !double.IsNaN(this.Roi) ? this.Roi * 100 : 0; } }

        public double NetWon { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.Prizes - this.BuyIns; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnFinishedTournament(double prize, double buyIn)
        {
            // A non-positive buy-in adds no money or ratio but still counts as a completed buy-in,
            // so a lone freeroll gives Roi (0 - 1) / 1 = -1.
            if (buyIn > 0)
            {
                this.Prizes += prize;
                this.BuyIns += buyIn;
                this.ReturnedBuyinsCount += prize / buyIn;
            }

            this.CompletedTournamentsCount++;
            this.BuyinsCount++;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RollbackTournament(double prize, double buyInSum, double bounties)
        {
            // Counts are decremented unconditionally. The money is removed only when buyInSum is
            // positive, and it cancels exactly only if prize and buyInSum match the values that
            // were added. Bounties are also subtracted here, though OnFinishedTournament never
            // adds them.
            this.CompletedTournamentsCount--;
            this.BuyinsCount--;

            if (buyInSum > 0)
            {
                this.Prizes -= prize;
                this.BuyIns -= buyInSum;
                this.ReturnedBuyinsCount -= prize / buyInSum;
                this.Bounties -= bounties;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddBounty(double bounty, double buyIn)
        {
            // A bounty raises Prizes and the returned ratio without adding an entry, so it lifts
            // Roi directly.
            if (buyIn > 0)
            {
                this.Prizes += bounty;
                this.ReturnedBuyinsCount += bounty / buyIn;
                this.Bounties += bounty;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDidRebuy(double rebuyAmount, int rebuysCount)
        {
            // Rebuys add entries but no returned ratio: a 10 entry returning 3, plus 2 rebuys,
            // gives (3 - 3) / 3 = 0.
            if (rebuyAmount > 0 && rebuysCount > 0)
            {
                this.BuyIns += rebuyAmount;
                this.BuyinsCount += rebuysCount;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(TournamentsWinData data)
        {
            // Plain field-by-field sum; nothing is converted between currencies here.
            this.CompletedTournamentsCount += data.CompletedTournamentsCount;
            this.BuyinsCount += data.BuyinsCount;

            this.Prizes += data.Prizes;
            this.BuyIns += data.BuyIns;
            this.ReturnedBuyinsCount += data.ReturnedBuyinsCount;
            this.Bounties += data.Bounties;
            this.HandsCount += data.HandsCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TournamentsWinData Add(PlayerTournamentSummary summary, TournamentInfo tournamentInfo, Currencies currency)
        {
            if (summary == null)
                throw new ArgumentNullException("summary");
            if (tournamentInfo == null)
                throw new ArgumentNullException("tournamentInfo");

            // The summary's Prize already includes its bounties, so Bounties here is a breakdown
            // of Prizes, not an addition to it.
            var prize = summary.Prize.ConvertCurrencies(tournamentInfo.Currency, currency);
            var bounty = summary.Bounties.ConvertCurrencies(tournamentInfo.Currency, currency);
            var moneyInvested = summary.TotalMoneyInvested(tournamentInfo);
            // When no invested amount is available, the buy-in falls back to 0, so the tournament
            // is counted and its hands added but no money is recorded.
            var buyin = moneyInvested != null ? moneyInvested.Value : 0;
            buyin = buyin.ConvertCurrencies(tournamentInfo.Currency, currency);

            if (buyin > 0)
            {
                this.Prizes += prize;
                this.BuyIns += buyin;
                this.ReturnedBuyinsCount += prize / buyin;
                this.Bounties += bounty;
            }

            this.CompletedTournamentsCount++;
            this.BuyinsCount++;
            this.HandsCount += summary.HandsCount;

            // Returns this so several summaries can be chained into one total.
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TournamentsWinData Clone()
        {
            // Copies every stored total; the private setters are usable here because the
            // initializer runs inside the class.
            return new TournamentsWinData
            {
                Prizes = this.Prizes,
                Bounties = this.Bounties,
                BuyIns = this.BuyIns,
                CompletedTournamentsCount = this.CompletedTournamentsCount,
                HandsCount = this.HandsCount,
                BuyinsCount = this.BuyinsCount,
                ReturnedBuyinsCount = this.ReturnedBuyinsCount
            };
        }
    }
}
