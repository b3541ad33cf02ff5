/*
 * Holds one player's state between live frames, built from a PlayerFrame and turned into a
 * PlayerInHand for the finished hand. Position and seat are read from and written to the
 * PlayerInfo clone. Equality compares amounts within a tolerance and compares hole cards by their
 * abbreviation.
 */
using System;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    // this class is intended for storing player state between frames
    public class PlayerStateLive : IDefinePosition, IEquatable<PlayerStateLive>
    {
        // PlayerInfo contains data which is not related to a hand but to a player itself
        // example: Seat number or Player name
        public PlayerInfo PlayerInfo;

        // other members are hand specific
        public double Stacksize;
        public double BetAmount;
        public ActionTypes? LastAction;
        public ActionTypes? LastActionOnStreet;
        public IPocketCards PocketCards;
        public double? PotWon;
        public double? ReturnedBet;
        public double? AmountWon;

        public bool IsFolded => LastAction.HasValue && LastAction.Value == ActionTypes.Fold;
        /// <summary>
        /// A stack below 0.001 counts as all-in, so tiny leftover amounts still count as all-in.
        /// </summary>
        public bool IsAllin => Stacksize < 0.001;
        /// <summary>
        /// A folded or all-in player is not active, because neither can act again.
        /// </summary>
        public bool IsActive => !IsFolded && !IsAllin;

        /// <summary>
        /// Used for the first frame of a hand, so no action fields are copied and LastAction stays
        /// null, which means IsFolded is false. The player info is cloned so later position changes
        /// do not write back into the frame.
        /// </summary>
        public static PlayerStateLive FromInitialPlayerFrame(PlayerFrame playerFrame)
        {
            return new PlayerStateLive
            {
                PlayerInfo = playerFrame.Player.Clone(),
                Stacksize = playerFrame.Stacksize,
                BetAmount = playerFrame.BetAmount,
                PocketCards = playerFrame.PocketCards,
                PotWon = playerFrame.PotWon,
                ReturnedBet = playerFrame.ReturnedBet,
            };
        }

        /// <summary>
        /// Unlike the initial factory, this one needs both action fields to be known and throws
        /// InvalidOperationException if either is missing.
        /// </summary>
        public static PlayerStateLive FromPlayerFrame(PlayerFrame playerFrame)
        {            
            var result = new PlayerStateLive
            {
                PlayerInfo = playerFrame.Player.Clone(),
                Stacksize = playerFrame.Stacksize,
                BetAmount = playerFrame.BetAmount,
            };

            if (!playerFrame.LastActionOnStreet.IsKnown)
                throw new InvalidOperationException("PlayerFrame.LastActionOnStreet should be defined");
            result.LastActionOnStreet = playerFrame.LastActionOnStreet.ActionType;

            if (!playerFrame.LastAction.IsKnown)
                throw new InvalidOperationException("PlayerFrame.LastAction should be defined");
            result.LastAction = playerFrame.LastAction.ActionType;

            result.PocketCards = playerFrame.PocketCards;
            result.PotWon = playerFrame.PotWon;
            result.ReturnedBet = playerFrame.ReturnedBet;

            return result;
        }

        /// <summary>
        /// Missing amounts become 0 in the result. AmountWon is never set by either factory, so it
        /// becomes 0 unless something sets it later.
        /// </summary>
        public PlayerInHand ToPlayerInHand()
        {
            var playerInHand = PlayerInfo.ToPlayerInHand();
            playerInHand.PocketCards = PocketCards;
            playerInHand.ReturnedBet = ReturnedBet ?? 0;
            playerInHand.PotWonAtSd = PotWon ?? 0;
            playerInHand.AmountWonInHand = AmountWon ?? 0;
            return playerInHand;
        }

        #region IDefinePosition implementation
        /// <summary>
        /// Both properties pass straight through to PlayerInfo, so FillPositions changes the cloned
        /// PlayerInfo, and PlayerInfo must be set before they are used.
        /// </summary>
        public Positions Position { get { return PlayerInfo.Position; } set { PlayerInfo.Position = value; } }
        public int SeatNmb { get { return PlayerInfo.SeatNmb; } set { PlayerInfo.SeatNmb = value; } }
        #endregion
        
        public override string ToString()
        {
            // A folded player gets the short "Folded" form instead; otherwise all-in, pot-won and
            // returned-bet details are added. For example, a call of 10 with a stack of 0 ends in
            // " All-In".
            var result = string.Format("{0} {1} {2} ({3})", PlayerInfo, LastActionOnStreet.ToString().ToUpper(), BetAmount, Stacksize);
            if (IsFolded)
                return string.Format("{0} Folded {1} ({2})", PlayerInfo, BetAmount, Stacksize);

            if (IsAllin)
                result += " All-In";

            if (PotWon > 0)
                result += string.Format(" PotWon={0}", PotWon);

            if (ReturnedBet > 0)
                result += string.Format(" ReturnedBet={0}", ReturnedBet);

            return result;
        }

        #region IEquatable implementation
        /// <summary>
        /// Amounts are compared with IsAlmostEqual, including the nullable PotWon and ReturnedBet.
        /// Two null card sets are equal, because both abbreviations are null.
        /// </summary>
        public bool Equals(PlayerStateLive other)
        {
            if (other == null) return false;
            if (object.ReferenceEquals(this, other)) return true;

            return Equals(this.PlayerInfo, other.PlayerInfo) &&
                   this.Stacksize.IsAlmostEqual(other.Stacksize) &&
                   this.BetAmount.IsAlmostEqual(other.BetAmount) &&
                   this.LastAction == other.LastAction &&
                   this.LastActionOnStreet == other.LastActionOnStreet &&
                   Equals(this.PocketCards?.AbbreviationAhJs, other.PocketCards?.AbbreviationAhJs) &&
                   this.PotWon.IsAlmostEqual(other.PotWon) &&
                   this.ReturnedBet.IsAlmostEqual(other.ReturnedBet);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type must match, so a subclass instance never equals a base instance.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((PlayerStateLive) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the fields with the multiply-by-397-and-XOR pattern, and unchecked lets
                // the multiplication wrap around.
                var hashCode = (this.PlayerInfo != null ? this.PlayerInfo.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ this.Stacksize.GetHashCode();
                hashCode = (hashCode*397) ^ this.BetAmount.GetHashCode();
                hashCode = (hashCode*397) ^ this.LastAction.GetHashCode();
                hashCode = (hashCode*397) ^ this.LastActionOnStreet.GetHashCode();
                hashCode = (hashCode*397) ^ (this.PocketCards != null ? this.PocketCards.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ this.PotWon.GetHashCode();
                hashCode = (hashCode*397) ^ this.ReturnedBet.GetHashCode();
                return hashCode;
            }
        }
        #endregion
    }
}
