/*
 * Describes one pot as a protobuf message, holding its chip amount under tag 1 and a uuid array
 * under tag 2, with no logic of its own.
 */
namespace CalsaLia.PokerMasterCore.Packets
{
    using ProtoBuf;

    [ProtoContract]
    public class PotInfo
    {
        private long potStacks;
        private long[] uuids;

        [ProtoMember(1)]
        public long LPotStacks
        {
            get
            {
                return this.potStacks;
            }
            set
            {
                this.potStacks = value;
            }
        }

        [ProtoMember(2)]
        public long[] VUuids
        {
            get
            {
                return this.uuids;
            }
            set
            {
                this.uuids = value;
            }
        }

        /// <summary>
        /// protobuf-net uses this parameterless constructor to create the object before it fills
        /// the tagged properties.
        /// </summary>
        public PotInfo()
        {
        }
    }
}
