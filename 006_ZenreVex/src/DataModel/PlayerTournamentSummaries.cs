namespace ZenreVex.DataModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    using global::Common;
    using ZenreVex.ParseAndProcess;
    using ZenreVex.ParseAndProcess.Entities;
    using ZenreVex.Poker;

    using ProtoBuf;

    [ProtoContract]
    public class PlayerTournamentSummaries
    {
        [ProtoMember(1)]
        public Dictionary<long, PlayerTournamentSummary> Summaries = new Dictionary<long, PlayerTournamentSummary>();

        private readonly object itemLock = new object();

        public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.Summaries.Count; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerTournamentSummary GetSummary(long tournamentId)
        {
            lock (this.itemLock)
            {
                return this.Summaries.GetValue(tournamentId);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<PlayerTournamentSummary> GetAllSummartiesSortedDescending()
        {
            lock (this.itemLock)
            {
                return this.Summaries.Values.OrderByDescending(x => x, new PlayerTournamentSummaryComparer()).ToList();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<PlayerTournamentSummary> GetAllSummariesSorted()
        {
            lock (this.itemLock)
            {
                return this.Summaries.Values.OrderBy(x => x, new PlayerTournamentSummaryComparer()).ToList();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementRebuys(long tournamentId, int rebuysCount)
        {
            lock (this.itemLock)
            {
                PlayerTournamentSummary summary;
                if (this.Summaries.TryGetValue(tournamentId, out summary))
                {
                    summary.RebuysCount += (short)rebuysCount;
                    return;
                }
                this.Summaries.Add(tournamentId, new PlayerTournamentSummary { TournamentId = tournamentId, RebuysCount = (short)rebuysCount });
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateSummary(long tournamentId, double prize, int place, double bounty)
        {
            lock (this.itemLock)
            {
                PlayerTournamentSummary summary;
                if (!this.Summaries.TryGetValue(tournamentId, out summary))
                {
                    this.Summaries.Add(tournamentId, new PlayerTournamentSummary { TournamentId = tournamentId, Place = place, Prize = (float)(prize + bounty), Bounties = (float)bounty });
                    return;
                }

                if (!bounty.IsAlmostZero())
                {
                    summary.Prize += (float)bounty;
                    summary.Bounties += (float)bounty;
                }

                if (summary.ReceivedDataFromSummary) 
                    return;

                if (place != 0) 
                    summary.Place = place;
                if (!prize.IsAlmostZero()) 
                    summary.Prize += (float)prize;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OverwriteSummary(long tournamentId, PlayerTournamentSummaryParseData summaryData, DateTime? dateStart, out PlayerTournamentSummary oldSummary)
        {
            #if !DEDICATED_SERVER
            lock (itemLock)
            {
                oldSummary = null;

                PlayerTournamentSummary summary;
                if (!Summaries.TryGetValue(tournamentId, out summary))
                {
                    Summaries.Add(tournamentId, summary = new PlayerTournamentSummary { TournamentId = tournamentId });
                }
                else
                {
                    oldSummary = summary.Clone();
                }

                if (summary.DateStart == default(DateTime) && dateStart.HasValue)
                    summary.DateStart = dateStart.Value;
                summary.Place = summaryData.Place;
                summary.Prize = (float)summaryData.Prize + summary.Bounties;
                summary.RebuysCount = (short)(summaryData.EntriesCount - 1);
                summary.ReceivedDataFromSummary = true;
            }
            #else
            oldSummary = null;
            #endif
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHandsCountAndDates(Hand hand)
        {
            lock (itemLock)
            {
                PlayerTournamentSummary summary;
                if (!Summaries.TryGetValue(hand.TournamentInfo.TournamentId, out summary))
                {
                    this.Summaries.Add(hand.TournamentInfo.TournamentId, new PlayerTournamentSummary { TournamentId = hand.TournamentInfo.TournamentId, HandsCount = 1, DateStart = hand.DatePlayed, DateEnd = hand.DatePlayed });
                    return;
                }

                summary.HandsCount++;
                summary.DateStart = summary.DateStart != default(DateTime) ? DateTimeHelper.Min(summary.DateStart, hand.DatePlayed) : hand.DatePlayed;
                summary.DateEnd = DateTimeHelper.Max(summary.DateEnd, hand.DatePlayed);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(PlayerTournamentSummaries summaries)
        {
            lock (this.itemLock)
            {
                foreach (var otherSummary in summaries.Summaries.Values)
                {
                    var thisSummary = this.GetSummary(otherSummary.TournamentId);
                    if (thisSummary != null) 
                        thisSummary.Add(otherSummary);
                    else 
                        Summaries.Add(otherSummary.TournamentId, otherSummary);
                }
            }
        }
    }
}
