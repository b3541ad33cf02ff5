/*
 * Packs one hand's preflop cell data into a single int, with the hand id, profit and hero id kept
 * as separate protobuf fields. The constructor builds the mask and the properties decode it. The
 * getters read the date from bits 0–13, the versus-hero flag from bit 14, the cell number from
 * bits 15–22 and the raise flag from bit 23. The low five bet-sizing bits come from 24–28,
 * faced-raise-or-bet from bit 29 and the bet-sizing high flag from bit 30.
 */
namespace ZenreVex.DataModel
{
    #region

    using System.Runtime.CompilerServices;

    using global::ZenreVex.Common;

    using ProtoBuf;

    #endregion

    [ProtoContract]
    public struct PreflopCellHandData
    {
        [ProtoMember(1)]
        public int CellDataMask;

        [ProtoMember(2)]
        public int HandId;

        [ProtoMember(3)]
        public float ActionProfit;

        [ProtoMember(4)]
        public byte HeroId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreflopCellHandData(int cellNmb, int handId, bool vsHero, int datePlayed, bool isRaise, int betSizinId, double actionProfit, bool facedRaiseOrBet, byte heroId)
        {
            // Values pushed in the inner calls end up in higher bits: bet sizing, then the raise
            // flag, then the cell number sit above the fields pushed later. Ids above 31 are
            // reduced by 32 so they fit the five bet-sizing bits.
            var temp = BitHelper.PushBits(ZenreVex.Common.BitHelper.PushBits(betSizinId > 31 ? betSizinId - 32 : betSizinId, isRaise ? 1 : 0, 1), cellNmb, 8);
            var boolIsVsHero = vsHero ? 1 : 0;
            // Bit 30 records whether 32 was subtracted, which lets BetSizingId restore ids from 0
            // to 63.
            CellDataMask = BitHelper.SetBool(
                BitHelper.SetBool(
                    BitHelper.PushBits(BitHelper.PushBits(temp, boolIsVsHero, 1), datePlayed, 14),
                    29,
                    facedRaiseOrBet),
                30,
                betSizinId > 31);// store boolean for betSizingId > 31
            this.HandId = handId;
            // Profit is narrowed to float here, so only about seven significant digits are kept.
            this.ActionProfit = (float)actionProfit;

            this.HeroId = heroId;
        }

        public byte CellNmb
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (byte)BitHelper.GetBits(CellDataMask, 8, 15);
            }
        }

        public bool StoresRaisedHand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return BitHelper.GetBits(CellDataMask, 1, 23) > 0;
            }
        }

        public bool IsVsHero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return BitHelper.GetBits(CellDataMask, 1, 14) > 0;
            }
        }

        public ushort DatePlayed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Fourteen bits hold date values from 0 to 16383.
                return (ushort)BitHelper.GetBits(CellDataMask, 14, 0);
            }
        }

        public byte BetSizingId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                byte betSizingId = (byte)BitHelper.GetBits(CellDataMask, 5, 24);

                if (BitHelper.GetBoolFromBits(CellDataMask, 30))// stored boolean for betsizingId > 31
                {
                    // Example: id 35 was stored as 3 with bit 30 set, so 32 is added back and 35
                    // is returned.
                    betSizingId += 32;
                }

                return betSizingId;
            }
        }

        public bool FacedRaiseOrBet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return BitHelper.GetBoolFromBits(CellDataMask, 29);
            }
        }
    }
}
