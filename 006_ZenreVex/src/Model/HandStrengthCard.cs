using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// How two parts of a hand strength expression are joined. Or comes first: it is the
    /// operator a card uses when none is chosen.
    /// </summary>
    public enum HandStrengthOperators
    {
        Or,
        And,
        Not,
        AndNot,
        OrNot
    }

    /// <summary>
    /// A hand strength expression: cells (hand and board conditions), operators between them and
    /// nested cards, in reading order.
    /// </summary>
    [ProtoContract]
    public class HandStrengthCard : ProtoObject
    {
        [ProtoMember(1)]
        public List<ProtoObject> Items = new List<ProtoObject>();
    }

    /// <summary>
    /// An operator between two items of a hand strength card.
    /// </summary>
    [ProtoContract]
    public class HandStrengthCardOperator : ProtoObject
    {
        [ProtoMember(1, IsRequired = true)]
        public HandStrengthOperators Operator;
    }

    /// <summary>
    /// One hand strength condition: the hand values wanted on each street and the boards they
    /// must come on. A zero mask leaves its street or board unchecked.
    /// </summary>
    [ProtoContract]
    public class HandStrengthCardCell : ProtoObject
    {
        [ProtoMember(1)]
        public HandValues FlopHandValueMask;

        [ProtoMember(2)]
        public HandValues TurnHandValueMask;

        [ProtoMember(3)]
        public HandValues RiverHandValueMask;

        [ProtoMember(4)]
        public FlopBoard FlopBoardMask;

        [ProtoMember(5)]
        public TurnBoard TurnBoardMask;

        [ProtoMember(6)]
        public RiverBoard RiverBoardMask;

        /// <summary>
        /// The condition is about the board being hit, so a negated cell does not count for the
        /// opponent's side.
        /// </summary>
        [ProtoMember(7)]
        public bool RequiresBoardHit;
    }
}
