/*
 * Groups a tournament summary by buy-in, rake and currency, building a BuyinRake key whose buy-in
 * excludes the rake.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.DataModel;
using ZenreVex.Poker;

using Common;

namespace ZenreVex.DataView
{
    public class BuyInGroupPolicy : ITournamentSummaryGroupPolicy
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetGroup(PlayerTournamentSummary summary, TournamentInfo tournamentInfo)
        {
            var group = new BuyinRake();
            // Example: a BuyIn of 11 with a Rake of 1 gives BuyIn 10 and Rake 1. Rake must have a
            // value whenever BuyIn does, because both lines read .Value.
            group.BuyIn = tournamentInfo.BuyIn.HasValue ? ((double)(tournamentInfo.BuyIn - tournamentInfo.Rake).Value).Rounded(2) : (double?)null;
            group.Rake = tournamentInfo.BuyIn.HasValue ? Math.Round((double)tournamentInfo.Rake.Value, 2) : (double?)null;
            group.Currency = tournamentInfo.Currency;

            return group;
        }
    }
}
