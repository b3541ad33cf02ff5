/*
 * Holds one bet-sizing choice as protobuf-serializable data: an action type, a hand stage, amount
 * and stack ranges, and flags for what the amount is measured against. The fluent setters change
 * the instance in place and return it, so calls can be chained onto a constructor. Equals compares
 * the stored fields one by one. GetKey reduces an option to its action type and hand stage.
 */
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;
using System;
using System.Xml.Serialization;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class BetSizingOption : IEquatable<BetSizingOption>
    {
        [ProtoMember(1)]
        public int IdShort;
        [ProtoMember(2)]
        public string Description;
        [ProtoMember(3, IsRequired = true)]
        public ActionTypes ActionType;
        [ProtoMember(5, IsRequired = true)]
        public HandStage HandStage;
        [ProtoMember(6)]
        public Range AmountRange;
        [ProtoMember(7, IsRequired = true)]
        public bool ToPot;
        [ProtoMember(8)]
        public bool InBB;
        [ProtoMember(9)]
        public bool ToPrevAction;
        [ProtoMember(10)]
        public Range StacksizeToXRange;
        [ProtoMember(11)]
        public bool IsAllin;
        [ProtoMember(12)]
        public bool NotAllin;
        [ProtoMember(13)]
        public bool InM;

        /// <summary> The description, as the settings window lists it. </summary>
        public override string ToString() => Description;

        /// <summary>
        /// Replaces the amount range on this same instance and returns it, so the call can be
        /// chained.
        /// </summary>
        public BetSizingOption WithAmountRange(double left, double right)
        {
            AmountRange = new Range(left, right);
            return this;
        }

        /// <summary>
        /// ToPot is cleared before InBB is set, so the option is no longer read as pot-relative;
        /// passing false leaves both flags off.
        /// </summary>
        public BetSizingOption SetInBB(bool value = true)
        {
            ToPot = false;
            InBB = value;
            return this;
        }
        /// <summary>
        /// Follows the same pattern as SetInBB: ToPot is cleared first, and passing false leaves
        /// both flags off.
        /// </summary>
        public BetSizingOption SetToPrevAction(bool value = true)
        {
            ToPot = false;
            ToPrevAction = value;
            return this;
        }

        /// <summary>
        /// Turns ToPrevAction on and stores the stack-to-previous-action range; unlike
        /// SetToPrevAction, it leaves ToPot as it was.
        /// </summary>
        public BetSizingOption WithStackToPrevAction(double from, double to)
        {
            ToPrevAction = true;
            StacksizeToXRange = new Range(from, to);
            return this;
        }

        /// <summary>
        /// Two options are equal when their action type, id, description, hand stage, both ranges,
        /// and the ToPot, InBB, ToPrevAction, IsAllin and NotAllin flags all match.
        /// </summary>
        public bool Equals(BetSizingOption other)
        {
            return
                other.ActionType == ActionType &&
                other.IdShort == IdShort &&
                other.Description == Description &&
                other.HandStage == HandStage &&
                other.AmountRange.Equals(AmountRange) &&
                other.ToPot == ToPot &&
                other.InBB == InBB &&
                other.ToPrevAction == ToPrevAction &&
                other.StacksizeToXRange.Equals(StacksizeToXRange) &&
                other.IsAllin == IsAllin &&
                other.NotAllin == NotAllin;
        }

        /// <summary>
        /// Only ActionType and HandStage go into the key, so options that differ only in amounts or
        /// flags, such as river bets of 50% and 75% pot, give the same key values.
        /// </summary>
        public BetSizingOptionKey GetKey()
        {
            return new BetSizingOptionKey
            {
                ActionType = ActionType,
                HandStage = HandStage
            };
        }
    }
}
