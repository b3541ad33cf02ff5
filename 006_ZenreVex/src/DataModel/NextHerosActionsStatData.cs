/*
 * Counts, per action, how often a case and an opportunity were hit, packing three 21-bit counters
 * into each of four longs: fold, call and raise share the FoldCallRaise pair, bet and check the
 * BetCheck pair. Increment bumps a slot for one action, AddData merges another instance slot by
 * slot, and the five value properties hand a slot's case and opportunity counts together to
 * StatValueHelper. Clone is built on AddData, merging into a fresh instance. The fields are
 * protobuf members, so this slot layout is also the stored format.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ProtoBuf;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class NextHerosActionsStatData : ICloneable<NextHerosActionsStatData>
    {
        /// <summary>
        /// Slots by bit offset, as passed to BitHelper: 42 is fold, 21 is call and 0 is raise. Each
        /// slot is 21 bits wide, so it holds at most 2^21 − 1 = 2,097,151. The ProtoMember tags
        /// must stay fixed for saved data to read back.
        /// </summary>
        [ProtoMember(1)]
        public long FoldCallRaiseCasesHeros;
        [ProtoMember(2)]
        public long FoldCallRaiseOppsHeros;
        /// <summary>
        /// Increment writes only offset 21 (bet) and offset 0 (check) in this pair.
        /// </summary>
        [ProtoMember(3)]
        public long BetCheckCasesHeros;
        [ProtoMember(4)]
        public long BetCheckOppsHeros;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Increment(ActionTypes actionType, bool hitCase, bool hitOpp)
        {
            // Action types other than the five listed leave every counter unchanged. hitCase and
            // hitOpp act independently, so one call can bump the case slot, the opp slot, both or
            // neither. For example, Call with hitCase true and hitOpp false adds 1 to the
            // offset-21 slot of FoldCallRaiseCasesHeros only.
            switch (actionType)
            {
                default:
                    return;
                case ActionTypes.Fold:
                    FoldCallRaiseCasesHeros = hitCase ? BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 42, 1) : FoldCallRaiseCasesHeros;
                    FoldCallRaiseOppsHeros = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 42, 1) : FoldCallRaiseOppsHeros;
                    break;
                case ActionTypes.Call:
                    FoldCallRaiseCasesHeros = hitCase ? BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 21, 1) : FoldCallRaiseCasesHeros;
                    FoldCallRaiseOppsHeros = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 21, 1) : FoldCallRaiseOppsHeros;
                    break;
                case ActionTypes.Raise:
                    FoldCallRaiseCasesHeros = hitCase ? BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 0, 1) : FoldCallRaiseCasesHeros;
                    FoldCallRaiseOppsHeros = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 0, 1) : FoldCallRaiseOppsHeros;
                    break;
                case ActionTypes.Bet:
                    BetCheckCasesHeros = hitCase ? BitHelper.Increment(BetCheckCasesHeros, 21, 21, 1) : BetCheckCasesHeros;
                    BetCheckOppsHeros = hitOpp ? BitHelper.Increment(BetCheckOppsHeros, 21, 21, 1) : BetCheckOppsHeros;
                    break;
                case ActionTypes.Check:
                    BetCheckCasesHeros = hitCase ? BitHelper.Increment(BetCheckCasesHeros, 21, 0, 1) : BetCheckCasesHeros;
                    BetCheckOppsHeros = hitOpp ? BitHelper.Increment(BetCheckOppsHeros, 21, 0, 1) : BetCheckOppsHeros;
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextHerosActionsStatData AddData(NextHerosActionsStatData data)
        {
            // Adds data's counters slot by slot rather than adding the longs whole, reading each
            // 21-bit slot with GetBits and passing it as the increment. data must not be null. The
            // method returns this so calls can chain, as Clone does.
            FoldCallRaiseCasesHeros = BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 42, (int)BitHelper.GetBits(data.FoldCallRaiseCasesHeros, 21, 42));
            FoldCallRaiseCasesHeros = BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 21, (int)BitHelper.GetBits(data.FoldCallRaiseCasesHeros, 21, 21));
            FoldCallRaiseCasesHeros = BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 0, (int)BitHelper.GetBits(data.FoldCallRaiseCasesHeros, 21, 0));
            FoldCallRaiseOppsHeros = BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 42, (int)BitHelper.GetBits(data.FoldCallRaiseOppsHeros, 21, 42));
            FoldCallRaiseOppsHeros = BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 21, (int)BitHelper.GetBits(data.FoldCallRaiseOppsHeros, 21, 21));
            FoldCallRaiseOppsHeros = BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 0, (int)BitHelper.GetBits(data.FoldCallRaiseOppsHeros, 21, 0));
            BetCheckCasesHeros = BitHelper.Increment(BetCheckCasesHeros, 21, 42, (int)BitHelper.GetBits(data.BetCheckCasesHeros, 21, 42));
            BetCheckCasesHeros = BitHelper.Increment(BetCheckCasesHeros, 21, 21, (int)BitHelper.GetBits(data.BetCheckCasesHeros, 21, 21));
            BetCheckCasesHeros = BitHelper.Increment(BetCheckCasesHeros, 21, 0, (int)BitHelper.GetBits(data.BetCheckCasesHeros, 21, 0));
            BetCheckOppsHeros = BitHelper.Increment(BetCheckOppsHeros, 21, 42, (int)BitHelper.GetBits(data.BetCheckOppsHeros, 21, 42));
            BetCheckOppsHeros = BitHelper.Increment(BetCheckOppsHeros, 21, 21, (int)BitHelper.GetBits(data.BetCheckOppsHeros, 21, 21));
            BetCheckOppsHeros = BitHelper.Increment(BetCheckOppsHeros, 21, 0, (int)BitHelper.GetBits(data.BetCheckOppsHeros, 21, 0));
            return this;
        }

        /// <summary>
        /// Pairs the raise slot (offset 0) of the cases field with the same slot of the opps field;
        /// the four properties below do the same for call, fold, bet and check.
        /// </summary>
        public StatValue HeroRaisesValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesHeros, 21, 0), (int)BitHelper.GetBits(FoldCallRaiseOppsHeros, 21, 0)); }
        }

        public StatValue HeroCallsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesHeros, 21, 21), (int)BitHelper.GetBits(FoldCallRaiseOppsHeros, 21, 21)); }
        }

        public StatValue HeroFoldsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesHeros, 21, 42), (int)BitHelper.GetBits(FoldCallRaiseOppsHeros, 21, 42)); }
        }

        public StatValue HeroBetsValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesHeros, 21, 21), (int)BitHelper.GetBits(BetCheckOppsHeros, 21, 21)); }
        }

        public StatValue HeroChecksValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesHeros, 21, 0), (int)BitHelper.GetBits(BetCheckOppsHeros, 21, 0)); }
        }

        /// <summary>
        /// True when any opportunity slot in either opps field is non-zero, since comparing a whole
        /// long to zero covers all three of its slots.
        /// </summary>
        public bool HasOpps
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BetCheckOppsHeros != 0 || FoldCallRaiseOppsHeros != 0; }
        }

        /// <summary>
        /// Copies by merging this instance's counters into a new instance whose longs start at
        /// zero, so the copy has equal slots and shares no state with this one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextHerosActionsStatData Clone()
        {
            return new NextHerosActionsStatData().AddData(this);
        }
    }
}
