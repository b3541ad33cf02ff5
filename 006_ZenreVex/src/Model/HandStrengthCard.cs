using System.Collections.Generic;
using System.Linq;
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
        OrNot,
        // The operators of cards converted from the 2.0 version.
        None,
        CardCell,
        NotCardCell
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

        /// <summary>
        /// The board part of the card.
        /// </summary>
        [ProtoMember(2)]
        public HandStrengthCardBoard Board = new HandStrengthCardBoard();

        /// <summary>
        /// No cell here or in a nested card sets any mask.
        /// </summary>
        public bool IsEmpty => GetAllCells().All(x => x.FlopHandValueMask == 0 && x.TurnHandValueMask == 0 && x.RiverHandValueMask == 0
                                                      && x.FlopBoardMask == 0 && x.TurnBoardMask == 0 && x.RiverBoardMask == 0);

        /// <summary>
        /// The latest street any cell sets a hand value or board mask for, or null when none does.
        /// </summary>
        public Streets? LastStreet()
        {
            List<HandStrengthCardCell> cells = GetAllCells().ToList();
            if (cells.Any(x => x.RiverHandValueMask != 0 || x.RiverBoardMask != 0))
                return Streets.River;
            if (cells.Any(x => x.TurnHandValueMask != 0 || x.TurnBoardMask != 0))
                return Streets.Turn;
            if (cells.Any(x => x.FlopHandValueMask != 0 || x.FlopBoardMask != 0))
                return Streets.Flop;
            return null;
        }

        internal IEnumerable<HandStrengthCardCell> GetAllCells()
        {
            foreach (ProtoObject item in Items)
            {
                if (item is HandStrengthCardCell cell)
                    yield return cell;
                else if (item is HandStrengthCard card)
                {
                    foreach (HandStrengthCardCell nested in card.GetAllCells())
                        yield return nested;
                }
            }
        }
    }

    /// <summary>
    /// The board part of a hand strength card: the filter it names (0: none) is imported with
    /// the filter that holds the card.
    /// </summary>
    [ProtoContract]
    public class HandStrengthCardBoard
    {
        [ProtoMember(1)]
        public int FilterToImport;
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
