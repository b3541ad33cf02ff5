/*
 * Holds the two boards of a run-it-twice state, along with card sizes the view binds to. The sizes
 * stay 0 until OnReplayerSizeChanged runs with a profile.
 */
using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The two boards of a run-it-twice state, with card sizes taken from the replayer profile.
    /// </summary>
    public class ReplayerRunItTwiceBoardViewModel : ObservableObject
    {
        private double cardWidth;
        private double cardHeight;

        public ReplayerRunItTwiceBoardViewModel(ReplayerRunItTwiceBoardState state)
        {
            // The properties hold the state's own list instances, since the references are
            // assigned directly.
            FirstRunCards = state.FirstRunCards;
            SecondRunCards = state.SecondRunCards;
        }

        public List<Card> FirstRunCards { get; }

        public List<Card> SecondRunCards { get; }

        public double CardWidth
        {
            get { return cardWidth; }
            set { cardWidth = value; RaisePropertyChanged("CardWidth"); }
        }

        public double CardHeight
        {
            get { return cardHeight; }
            set { cardHeight = value; RaisePropertyChanged("CardHeight"); }
        }

        public void OnReplayerSizeChanged(Size size, ReplayerProfile profile)
        {
            // Without a profile, the sizes keep their previous values.
            if (profile == null)
                return;

            // Width is a fraction of the replayer width: a BoardCardWidth of 0.05 in a replayer
            // 1000 wide gives 50, and the height follows from CardView.HeightToWidthRatio.
            CardWidth = profile.BoardCardWidth * size.Width;
            CardHeight = CardWidth * CardView.HeightToWidthRatio;
        }
    }
}
