/*
 * Holds one hand's postflop cell entry for protobuf storage, squeezing board group, vs-hero flag,
 * date played, bet sizing and a faced-raise-or-bet flag into the single int ExtraDataMask. The
 * constructor packs those values, and the read-only properties unpack them by bit position.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ProtoBuf;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public struct PostflopCellHandData
    {
        [ProtoMember(1)]
        public ushort FilterGroupId;
        [ProtoMember(2)] 
        public int HandId;
        [ProtoMember(3)] 
        public int ExtraDataMask;

        [ProtoMember(4)]
        public float ActionProfit;
        [ProtoMember(5)] 
        public byte HeroId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PostflopCellHandData(ushort filterGroupId, int handid, ushort boardGroupId, bool vsHero,
            int datePlayed, int betSizingId, double actionProfit, bool facedRaiseOrBet, byte heroId)
        {
            FilterGroupId = filterGroupId;
            HandId = handid;
            // Bit layout as read back by the getters: date in bits 0–13, vsHero in 14, board group
            // in 15–22, low five bits of bet sizing in 23–27, facedRaiseOrBet in 28 and the
            // bet-sizing-high flag in 29. Ids above 31 are stored minus 32 with bit 29 set, so 40
            // is stored as 8 plus the flag, and BetSizingId returns 8 + 32 = 40.
            int v0 = BitHelper.PushBits(betSizingId > 31 ? betSizingId - 32 : betSizingId, boardGroupId, 8);
            int v1 = vsHero ? 1 : 0;
            ExtraDataMask = BitHelper.SetBool(BitHelper.SetBool(BitHelper.PushBits(BitHelper.PushBits(v0,
                v1, 1), datePlayed, 14), 28, facedRaiseOrBet), 29, betSizingId > 31);
            // Narrowed from double to float, so the stored profit keeps only single precision.
            ActionProfit = (float) actionProfit;
            HeroId = heroId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Resolves FilterGroupId to its FilterGroup entity through the
            // FilterGroupsIdRepository from Workflow, so formatting performs a lookup rather than
            // only printing fields.
            return string.Format("handId = {0};filterGroup = {1};  filterGroupId = {2}; boardGroupId = {3}; vsHero = {4}; datePlayed={5}; betSizingId={6}",
                HandId,
                Workflow.Get<FilterGroupsIdRepository>().GetLongId(FilterGroupId).GetEntity<FilterGroup>(),
                FilterGroupId,
                BoardGroupId,
                VsHero,
                DatePlayed,
                BetSizingId);
        }

        public ushort BoardGroupId
        {
            // Reads 8 bits, so it returns a value from 0 to 255.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (ushort)BitHelper.GetBits(ExtraDataMask, 8, 15); }
        }

        public bool VsHero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBits(ExtraDataMask, 1, 14) > 0; }
        }

        /// <summary>
        /// Reads 14 bits, so it returns a value from 0 to 16383.
        /// </summary>
        public short DatePlayed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (short)BitHelper.GetBits(ExtraDataMask, 14, 0); }
        }

        public byte BetSizingId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                byte size = (byte)BitHelper.GetBits(ExtraDataMask, 5, 23);
                if (BitHelper.GetBits(ExtraDataMask, 1, 29) > 0)
                    size += 32;
                return size;
            }
        }

        public bool FacedRaiseOrBet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return BitHelper.GetBoolFromBits(ExtraDataMask, 28); }
        }
    }
}
