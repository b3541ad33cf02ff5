using System;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;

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
