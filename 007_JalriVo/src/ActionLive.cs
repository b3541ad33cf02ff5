/*
 * Holds one player's betting action as mutable public fields, with a text form, a field-by-field
 * copy and a Verify check. Verify throws InvalidOperationException at the first broken rule: the
 * seat, then the presence of the type and all-in flag, then the amount for the action type, and
 * last the raise difference.
 */
using System;
using System.Runtime.CompilerServices;
using JalriVo.Common;

namespace JalriVo
{
    public class ActionLive : IVerifiableLiveAction
    {
        /// <summary>
        /// Verify rejects zero or negative seat numbers.
        /// </summary>
        public int SeatNmb;
        public ActionType? Type;
        public bool? IsAllin;
        public double? Amount;
        public double? RaiseAmountDifference;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // A null or non-positive Amount compares false and prints as an empty slot; a null
            // IsAllin counts as not all-in.
            return string.Format("Seat {0}: {1} {2} {3}", this.SeatNmb, this.Type,
                this.Amount > 0.0 ? this.Amount : null,
                (!(this.IsAllin ?? false)) ? null : " AllIn");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ILiveAction Clone()
        {
            // Every field, RaiseAmountDifference included, is set on the copy.
            return new ActionLive
                   {
                       SeatNmb = this.SeatNmb,
                       Type = this.Type,
                       IsAllin = this.IsAllin,
                       Amount = this.Amount,
                       RaiseAmountDifference = this.RaiseAmountDifference
                   };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Verify()
        {
            if (this.SeatNmb <= 0)
            {
                throw new InvalidOperationException("Invalid seatNmb " + this.SeatNmb);
            }

            if (!this.Type.HasValue)
            {
                throw new InvalidOperationException("Action Type can't be null");
            }

            if (!this.IsAllin.HasValue)
            {
                throw new InvalidOperationException("IsAllin flag can't be null");
            }

            if (this.Type.Value != ActionType.Fold && this.Type.Value != ActionType.Check)
            {
                // Every action other than Fold and Check needs an amount that IsAlmostEqual, at
                // tolerance 0.0001, does not match to zero.
                if (!this.Amount.HasValue || this.Amount.Value.IsAlmostEqual(0.0, 0.0001))
                {
                    throw new InvalidOperationException(
                        string.Format("Invalid action amount of seat ${0} {1} \"{2}\"", this.SeatNmb, this.Type,
                            this.Amount));
                }
            }

            // The lifted comparison is false for a null Amount, so a Fold or Check without an
            // amount passes.
            if (this.Amount < 0.0)
            {
                throw new InvalidOperationException(
                    string.Format("Invalid action amount of seat ${0} {1} \"{2}\"", this.SeatNmb, this.Type,
                        this.Amount));
            }

            // A Raise also needs a RaiseAmountDifference that is set and not almost zero at the
            // same tolerance.
            if (this.Type.Value == ActionType.Raise &&
                (!this.RaiseAmountDifference.HasValue ||
                 this.RaiseAmountDifference.Value.IsAlmostZero(0.0001)))
            {
                throw new InvalidOperationException("RaiseAmountDiffernce should have non zero value for Raise action");
            }
        }
    }
}
