/*
 * Holds a named preflop range as one boolean flag per hand number, serialized with protobuf, and
 * answers whether a given hand number is in it.
 */
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class PreflopRangeGroup
    {
        [ProtoMember(1)]
        public bool[] PreflopRange;

        [ProtoMember(3)]
        public string Name;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreflopRangeGroup()
        {
        }

        /// <summary> The name, as the settings window lists it. </summary>
        public override string ToString() => Name;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HitsHand(int handNumber)
        {
            // An unset range covers nothing.
            if (this.PreflopRange == null)
                return false;

            // For example, handNumber 10 on a 10-entry array throws here, with both numbers in the
            // message.
            if (this.PreflopRange.Length <= handNumber)
                throw new System.InvalidOperationException(string.Format("HandNumber {0} out of PreflopRange array with length {1}", handNumber, this.PreflopRange.Length));

            return this.PreflopRange[handNumber];
        }
    }
}
