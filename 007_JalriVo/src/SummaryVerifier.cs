/*
 * Collects the end-of-hand summary for each seat: pot won, returned bet, shown cards and whether
 * that seat won. Players are kept in a list keyed by seat number and are added lazily, so
 * AddPotWon and AddPocketCards create a seat's entry on first use and update it after that.
 * FindPlayerInfo returns null for an unknown seat, while GetPlayerInfo throws. Verify checks every
 * player, and Clone copies each player into a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace JalriVo
{
public class SummaryLive : IVerifiableLiveAction
{
    public List<SummaryPlayerInfoLive> SummaryPlayerInfos = new List<SummaryPlayerInfoLive>();

    /// <summary>
    /// Missing pot amounts count as zero; for example, seats with 10, null and 5.5 give 15.5.
    /// </summary>
    public double FinalPot
    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return SummaryPlayerInfos.Sum(x => x.PotWon ?? 0); }
    }

    /// <summary>
    /// Any non-null ShownCards counts here, even whitespace, unlike HasShownCards.
    /// </summary>
    public bool HasShowdown
    {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return SummaryPlayerInfos.Any(x => x.ShownCards != null); }
    }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Verify()
    {
        foreach (var player in SummaryPlayerInfos)
        {
            player.Verify();
        }
    }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPotWon(int seatNmb, double potWon)
    {
        SummaryPlayerInfoLive playerInfo = FindPlayerInfo(seatNmb);
        if (playerInfo == null)
        {
            SummaryPlayerInfos.Add(playerInfo = new SummaryPlayerInfoLive { SeatNmb = seatNmb });
        }

        // Amounts add up across calls; for example, 3 and then 2 for seat 4 leave PotWon at 5.
        playerInfo.PotWon = (playerInfo.PotWon ?? 0) + potWon;
    }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPocketCards(int seatNmb, string cards)
    {
        // The argument is checked before any lookup, so a bad value never creates an empty seat
        // entry.
        if (string.IsNullOrWhiteSpace(cards))
        {
            throw new ArgumentException("Value cannot be null or whitespace.", "cards");
        }
        
        SummaryPlayerInfoLive playerInfo = FindPlayerInfo(seatNmb);
        if (playerInfo == null)
        {
            SummaryPlayerInfos.Add(playerInfo = new SummaryPlayerInfoLive { SeatNmb = seatNmb }); 
        }
        
        playerInfo.ShownCards = cards;
    }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SummaryPlayerInfoLive FindPlayerInfo(int seatNmb)
    {
        return SummaryPlayerInfos.FirstOrDefault(x => x.SeatNmb == seatNmb);
    }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SummaryPlayerInfoLive GetPlayerInfo(int seatNmb)
        {
            var playerSummary = SummaryPlayerInfos.FirstOrDefault(x => x.SeatNmb == seatNmb);

            if (playerSummary == null)
            {
                throw new InvalidOperationException("Players summary not found on seatNmb=" + seatNmb);
            }

            return playerSummary;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ILiveAction Clone()
        {
            // Each player is cloned, so changing the copy's players leaves this summary unchanged.
            return new SummaryLive()
            {
                SummaryPlayerInfos = SummaryPlayerInfos.Select(x=>x.Clone()).ToList(),
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
    {
        // When there are no players the result stays null; otherwise, adding a string to null
        // starts from empty text.
        string sum = null;

        foreach (var playerInfo in this.SummaryPlayerInfos)
        {
            sum += string.Format("Seat {0} pot won = {1}, returned bet = {2}\n", playerInfo.SeatNmb, playerInfo.PotWon, playerInfo.ReturnedBet);
        }

        return sum;
    }
}

public class SummaryPlayerInfoLive
{
    public int SeatNmb;

    // set if pocket cards shown on showdown
    public string ShownCards;

    public bool HasShownCards { [MethodImpl(MethodImplOptions.NoInlining)] get { return !string.IsNullOrWhiteSpace(ShownCards); } }

    public bool IsWinner;

    public double? PotWon;

    public double? ReturnedBet;

    public double? AmountWon;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Verify()
    {
        // Valid seats run from 1 to 10; seat 0 or 11 throws.
        if (SeatNmb <= 0 || SeatNmb> 10)
        {
            throw new InvalidOperationException("Invalid seat nmb = " + SeatNmb);
        }

        if (IsWinner)
        {
            var potWon = PotWon;
            // A winner whose PotWon is null or zero fails, because null is read as 0.
            if ((potWon ?? 0) <= 0)
            {
                throw new InvalidOperationException("Winner should have positive amount won.");
            }
        }
    }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
    {
        return string.Format("Seat {0}:{1} with {2} won pot {3} and won in hand {4}", SeatNmb, IsWinner ? " is winner" : null, ShownCards, PotWon, AmountWon);
    }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SummaryPlayerInfoLive Clone()
    {
        return new SummaryPlayerInfoLive
        {
            AmountWon = AmountWon,
            SeatNmb = SeatNmb,
            ShownCards = ShownCards,
            IsWinner = IsWinner,
            PotWon = PotWon,
            ReturnedBet = ReturnedBet,
        };
    }
}
}
