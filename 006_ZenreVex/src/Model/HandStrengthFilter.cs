using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// The hand strength part of a filter: one card holding the hand value and board conditions.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class HandStrengthFilter
    {
        [ProtoMember(1)]
        public HandStrengthCard Card;

        /// <summary> The 169 preflop hands the filter takes (set by the 2.0 converter). </summary>
        [ProtoMember(2)]
        public bool[] PreflopRange;

        [ProtoMember(3)]
        public bool IsFullPreflopRange;

        /// <summary>
        /// No card, or a card without conditions.
        /// </summary>
        public bool IsDefault()
        {
            return Card == null || Card.IsEmpty;
        }

        /// <summary>
        /// Two hand strength parts are alternatives when they hold the same saved values.
        /// </summary>
        public bool Alternative(HandStrengthFilter other)
        {
            return this.EqualsByProto(other);
        }

        /// <summary>
        /// Some cell asks for a made hand (a hand value), not only for a board.
        /// </summary>
        public bool ContainsHandStrengthConditions => DependsOnHoleCardsPS();

        /// <summary>
        /// The card as text: one line per street a cell sets, the operators between the items and
        /// nested cards in brackets.
        /// </summary>
        public TextBlock GetDescriptionView()
        {
            ConfigFilterDescription config = ConfigFilterDescription.I;
            TextBlock textBlock = new TextBlock { LineHeight = config.LineHeight, LineStackingStrategy = LineStackingStrategy.BlockLineHeight };
            if (Card != null)
                textBlock.Inlines.Add(new Run(GetDescription(Card, config.Indent)).WithFontOptions(config.DetailsFont));
            return textBlock;
        }

        private static string GetDescription(HandStrengthCard card, string indent)
        {
            return string.Join("\n", card.Items.Select(item =>
            {
                if (item is HandStrengthCardOperator op)
                    return indent + op.Operator.ToString().ToUpper();
                if (item is HandStrengthCard nested)
                    return indent + "(\n" + GetDescription(nested, indent + indent) + "\n" + indent + ")";
                HandStrengthCardCell cell = (HandStrengthCardCell)item;
                return string.Join("\n", new[]
                {
                    GetStreetDescription(Streets.Flop, cell.FlopHandValueMask, cell.FlopBoardMask, indent),
                    GetStreetDescription(Streets.Turn, cell.TurnHandValueMask, cell.TurnBoardMask, indent),
                    GetStreetDescription(Streets.River, cell.RiverHandValueMask, cell.RiverBoardMask, indent)
                }.Where(x => x != null));
            }));
        }

        /// <summary>
        /// Null when the street is unchecked (both masks zero).
        /// </summary>
        private static string GetStreetDescription(Streets street, HandValues hand, Enum board, string indent)
        {
            bool hasBoard = Convert.ToUInt64(board) != 0;
            if (hand == 0 && !hasBoard)
                return null;
            return indent + street + ": " + (hand != 0 ? hand.ToString() : null) + (hasBoard ? (hand != 0 ? " / " : null) + board : null);
        }

        /// <summary>
        /// Some cell asks for a kind of board.
        /// </summary>
        public bool DependsOnBoard()
        {
            return Card != null && Card.GetAllCells().Any(x => x.FlopBoardMask != 0 || x.TurnBoardMask != 0 || x.RiverBoardMask != 0);
        }

        /// <summary>
        /// Some cell asks for a hand value, which takes the player's hole cards.
        /// </summary>
        public bool DependsOnHoleCardsPS()
        {
            return Card != null && Card.GetAllCells().Any(x => x.FlopHandValueMask != 0 || x.TurnHandValueMask != 0 || x.RiverHandValueMask != 0);
        }
    }
}
