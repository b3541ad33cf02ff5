namespace ZenreVex.DataModel
{
    using System.Runtime.CompilerServices;

    using global::ZenreVex.Common;

    using ProtoBuf;

    [ProtoContract]
    public class PreflopCellHandCountData
    {
        [ProtoMember(1)]
        public byte CellNmb;

        [ProtoMember(2)]
        public short HandsCountMask;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreflopCellHandCountData()
        {
        }

        /// <summary>
        /// Bit 15 is the sign bit of the short, so the mask is read as unsigned before the shift;
        /// the test is true when the bit is set and false when it is clear.
        /// </summary>
        public bool StoresRaiseCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ((ushort)this.HandsCountMask >> 15) > 0;
            }
        }

        public int HandsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The low 15 bits hold the count, so it ranges from 0 to 32767.
                return BitHelper.GetBits(this.HandsCountMask, 15, 0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementHandsCount()
        {
            // The count is rewritten into the low 15 bits only, leaving bit 15 as it was.
            this.HandsCountMask = (short)BitHelper.SetBits(this.HandsCountMask, this.HandsCount + 1, 15, 0);
        }
    }
}
