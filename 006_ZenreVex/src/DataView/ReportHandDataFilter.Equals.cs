/*
 * Compares two filters field by field in two groups. The outer condition covers room, flop
 * position, table size, stack, showdown, fish distance and VPIP, game flags, session length,
 * preflop range, hour window and straddle. The inner test rejects any difference in actions,
 * position sets, fish count, big blind, the remaining game-type flags, won-hand, out-of-queue
 * blinds and players in hand. True comes back only when both groups match.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Poker.Entities;

namespace ZenreVex.DataView
{
    public partial class ReportHandDataFilter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(ReportHandDataFilter other)
        {
            // The static two-argument Equals treats two null preflop ranges as equal and otherwise
            // calls the first range's Equals.
            if (Room == other.Room && IsInPositionFlop == other.IsInPositionFlop && 
                TableSize.Equals(other.TableSize) && InitialStacksize.Equals(other.InitialStacksize) &&
                WentToShowdown == other.WentToShowdown && DistanceToFish == other.DistanceToFish &&
                MaxFishVpip.Equals(other.MaxFishVpip) && IsNoLimit == other.IsNoLimit &&
                IsHoldem == other.IsHoldem && IsOmaha == other.IsOmaha &&
                CurrentSessionLengthMinutes.Equals(other.CurrentSessionLengthMinutes) &&
                Equals(PreflopRange, other.PreflopRange) &&
                DatePlayedHourRight == other.DatePlayedHourRight && DatePlayedHourLeft == other.DatePlayedHourLeft && HasStraddle == other.HasStraddle)
            {
                // Positions compare with ==, so both filters must hold exactly the same set of
                // flags, not just overlapping ones.
                if (!ActionFilter.Equals(other.ActionFilter) || 
                    IsOutOfPositionFlop != other.IsOutOfPositionFlop || 
                    PositionsOfFirstRaiser != other.PositionsOfFirstRaiser ||
                    PlayerPositions != other.PlayerPositions ||
                    !FishCount.Equals(other.FishCount) ||
                    !BbAmount.Equals(other.BbAmount) ||
                    IsZoom != other.IsZoom ||
                    IsCap != other.IsCap ||
                    IsRegularTable != other.IsRegularTable ||
                    IsLimit != other.IsLimit ||
                    IsPotLimit != other.IsPotLimit ||
                    WonHand != other.WonHand ||
                    SomeonePostedBlindsOutOfQueue != other.SomeonePostedBlindsOutOfQueue ||
                    !PlayersInHand.Equals(other.PlayersInHand))
                {
                    return false;
                }

                return true;
            }

            return false;
        }
    }
}
