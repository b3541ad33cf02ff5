/*
 * A snapshot of one street: the street, the board string and the players' frames. FromHand takes
 * the hand's last street. Clone copies the player-frame set and reuses the board string.
 */
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    public class StreetFrame
    {
        public Streets Street;
        public string Board;
        public PlayerFramesSet PlayerFramesSet;

        public static StreetFrame FromHand(Hand hand)
        {
            return new StreetFrame
            {
                Street = hand.LastStreet,
                Board = hand.Board,
                PlayerFramesSet = PlayerFramesSet.FromHand(hand),
            };
        }

        public StreetFrame Clone()
        {
            return new StreetFrame
            {
                Street = Street,
                PlayerFramesSet = PlayerFramesSet.Clone(),
                Board = Board,
            };
        }
    }
}
