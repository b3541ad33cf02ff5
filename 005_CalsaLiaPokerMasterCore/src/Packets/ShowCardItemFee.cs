/*
 * Pairs a small-blind amount (a long under tag 1) with a fee (an int under tag 2) as a protobuf
 * message. Nothing here checks either value.
 */
namespace CalsaLia.PokerMasterCore.Packets
{
    using ProtoBuf;

    [ProtoContract]
    public class ShowCardItemFee
    {
        private long smallBlinds;
        private int fee;

        [ProtoMember(1)]
        public long LSmallBlinds
        {
            get
            {
                return this.smallBlinds;
            }
            set
            {
                this.smallBlinds = value;
            }
        }

        [ProtoMember(2)]
        public int IFee
        {
            get
            {
                return this.fee;
            }
            set
            {
                this.fee = value;
            }
        }

        public ShowCardItemFee()
        {
        }
    }
}
