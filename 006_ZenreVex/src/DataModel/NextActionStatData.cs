using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class NextActionStatData
    {
        [ProtoMember(1)]
        public byte Mask;    //3 бита. 0 - ничего, 1 - Пас, 2 - луз (не пас), 3 - колл, 4 - алл-ин, 5 - чек, 6 - открылся рейз, 7 - был в руке

        [ProtoMember(2)]
        public int Cases;
        [ProtoMember(3)]
        public int Opps;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextActionStatData()
        {
        }

        /// <summary>
        /// The action type is taken from the low three bits of Mask.
        /// </summary>
        public ActionTypes ActionType => (ActionTypes) BitHelper.GetBits(Mask, 3, 0);

        /// <summary>
        /// True only when Mask exceeds 8, i.e. a bit above the three action-type bits is set.
        /// </summary>
        public bool IsHerosNextAction=>Mask > 8;

        /// <summary>
        /// Увеличить значение на hitCase и hitOpp
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Increment(bool hitCase, bool hitOpp)
        {
            // Each call adds at most one to either counter.
            Cases += hitCase ? 1 : 0;
            Opps += hitOpp ? 1 : 0;
        }
    }
}
