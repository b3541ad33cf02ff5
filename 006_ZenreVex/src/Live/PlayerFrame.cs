/*
 * Holds the live state of one seated player while a hand is replayed: who the player is, the
 * remaining stack, the chips put in on the current street, the last action overall and on the
 * current street, the known pocket cards and the settlement amounts. The two typed action
 * properties only allow a read once IsKnown is set, and they mark the action known when written,
 * so a read before any write throws. Clone copies the frame for snapshots, and
 * ToPlayerSeatInfoLive turns it into a seat record.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using Common;
using ZenreVex.Poker;
using JalriVo;

// ReSharper disable InconsistentNaming

namespace ZenreVex.Live
{
    // ===============================================================================================================
    /// <summary>
    /// Represents a single player on the table.
    /// </summary>
    public class PlayerFrame
    {
        public PlayerInfo Player;
        public double Stacksize;
        public double BetAmount;
        public LiveActionType LastAction;           // Action is not always known because of some parsing problems
        public LiveActionType LastActionOnStreet;   // Action is not always known because of some parsing problems
        public IPocketCards PocketCards;
        public double? PotWon;                      // it may be defined for non-hero player, because the last action may occur not sequentially;
        public double? ReturnedBet;
        /// <summary>
        /// A read throws InvalidOperationException unless LastAction.IsKnown is set. Any write,
        /// even of null, sets IsKnown, clears IsUndefinedAmongBetRaise and then stores the type.
        /// </summary>
        public ActionTypes? LastActionType {
            get {
                if (LastAction.IsKnown == false)
                    throw new InvalidOperationException("LastActionType is not known");
                return LastAction.ActionType;
            }
            set {
                LastAction.IsKnown = true;
                LastAction.IsUndefinedAmongBetRaise = false;
                LastAction.ActionType = value;
            }
        } 
        /// <summary>
        /// Uses the same guard as LastActionType, but over the action on the current street only.
        /// </summary>
        public ActionTypes? LastActionOnStreetType {
            get {
                if (LastActionOnStreet.IsKnown == false)
                    throw new InvalidOperationException("LastActionOnStreetType is not known");
                return LastActionOnStreet.ActionType;
            }
            set {
                LastActionOnStreet.IsKnown = true;
                LastActionOnStreet.IsUndefinedAmongBetRaise = false;
                LastActionOnStreet.ActionType = value;
            }
        }




        [SuppressMessage("ReSharper", "RedundantCheckBeforeAssignment")]
        public PlayerSeatInfoLive ToPlayerSeatInfoLive()
        {
            // The seat record starts from the player's own data, and then the stack and cards
            // override it. PocketCards becomes null when no cards are known.
            var ret = Player.ToPlayerSeatInfoLive();
            ret.Stacksize = Stacksize;
            ret.PocketCards = PocketCards?.AbbreviationAhJs;
            return ret;
        }

        public PlayerFrame Clone()
        {
            // Player is cloned through Player.Clone(), while PocketCards and the other members are
            // assigned as they are.
            return new PlayerFrame
            {
                Player = Player.Clone(),
                Stacksize = Stacksize,
                BetAmount = BetAmount,
                LastActionOnStreet = LastActionOnStreet,
                PocketCards = PocketCards,
                LastAction = LastAction,
                PotWon = PotWon,
                ReturnedBet = ReturnedBet
            };

        }

        public override string ToString()
        {
            string ret;
            ret = $"{Player} {LastActionOnStreet} {BetAmount} ({Stacksize})";

            // A PotWon or ReturnedBet that is null or zero does not compare greater than zero, so
            // it is left out of the text.
            if (PotWon > 0)
                ret += $" PotWon={PotWon}";
            if (ReturnedBet > 0)
                ret += $" ReturnedBet={ReturnedBet}";
            return ret;
        }
    }
}
