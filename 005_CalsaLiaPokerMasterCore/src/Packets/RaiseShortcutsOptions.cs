/*
 * Carries five raise shortcut settings as a protobuf message under tags 1 to 5. It only stores and
 * returns them, with no checks or computed values.
 */
namespace CalsaLia.PokerMasterCore.Packets
{
    using ProtoBuf;

    [ProtoContract]
    public class RaiseShortcutsOptions
    {
        /// <summary>
        /// BFixedRatio is stored as an int, not a bool, so it can carry values other than 0 and 1.
        /// </summary>
        private int fixedRatio;
        private int optionIndex;
        private int ratioUp;
        private int ratioDown;
        private long customized;

        [ProtoMember(1)]
        public int BFixedRatio
        {
            get
            {
                return this.fixedRatio;
            }
            set
            {
                this.fixedRatio = value;
            }
        }

        [ProtoMember(2)]
        public int IOptionIndex
        {
            get
            {
                return this.optionIndex;
            }
            set
            {
                this.optionIndex = value;
            }
        }

        /// <summary>
        /// IRatioUp and IRatioDown are separate ints. Nothing here checks how they relate to each
        /// other or to IOptionIndex.
        /// </summary>
        [ProtoMember(3)]
        public int IRatioUp
        {
            get
            {
                return this.ratioUp;
            }
            set
            {
                this.ratioUp = value;
            }
        }

        [ProtoMember(4)]
        public int IRatioDown
        {
            get
            {
                return this.ratioDown;
            }
            set
            {
                this.ratioDown = value;
            }
        }

        [ProtoMember(5)]
        public long ICustomized
        {
            get
            {
                return this.customized;
            }
            set
            {
                this.customized = value;
            }
        }

        public RaiseShortcutsOptions()
        {
        }
    }
}
