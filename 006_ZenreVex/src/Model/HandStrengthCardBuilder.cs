using System.Runtime.CompilerServices;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Fluent builder for a hand strength card of one cell: each call sets that street's hand
    /// value mask on the cell and returns this; Build puts the cell into a new card.
    /// </summary>
    public class HandStrengthCardBuilder
    {
        private readonly HandStrengthCardCell _cell = new HandStrengthCardCell();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandStrengthCardBuilder FlopHand(HandValues value)
        {
            _cell.FlopHandValueMask = value;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandStrengthCardBuilder TurnHand(HandValues value)
        {
            _cell.TurnHandValueMask = value;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandStrengthCardBuilder RiverHand(HandValues value)
        {
            _cell.RiverHandValueMask = value;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandStrengthCard Build()
        {
            var card = new HandStrengthCard();
            card.Items.Add(_cell);
            return card;
        }
    }
}
