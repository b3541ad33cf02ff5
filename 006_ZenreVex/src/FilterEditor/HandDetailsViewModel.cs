using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The hand details of a filter on its preflop tab: the player's position and the players in
    /// the hand, stored as hand options the way mass clone writes them. The filter's other hand
    /// options are kept as they were.
    /// </summary>
    public class HandDetailsViewModel : ViewModelBase<Filter>
    {
        private static readonly HandOptionParameters[] EditedOptions =
        {
            HandOptionParameters.PlayersPosition, HandOptionParameters.PlayersInHandLeft, HandOptionParameters.PlayersInHandRight
        };

        private Dictionary<HandOptionParameters, double> otherOptions;
        private PositionsDialogViewModel playersPosition;
        private RangeViewModel playersInHand;

        public HandDetailsViewModel(Filter model) : base(model)
        {
        }

        /// <summary> No hand detail narrows the filter. </summary>
        public bool IsDefault => GetModel(new Filter()).IsHandOptionsDefault();

        public PositionsDialogViewModel PlayersPosition
        {
            get { return playersPosition; }
            set
            {
                playersPosition = value;
                RaisePropertyChanged(nameof(PlayersPosition));
            }
        }

        public RangeViewModel PlayersInHand
        {
            get { return playersInHand; }
            set
            {
                playersInHand = value;
                RaisePropertyChanged(nameof(PlayersInHand));
            }
        }

        /// <summary>
        /// A missing position means none chosen; a missing end of the players' range is its
        /// default, 2 or 10.
        /// </summary>
        public override void SetModel(Filter model)
        {
            otherOptions = model.HandOptions.Where(x => !EditedOptions.Contains(x.Key)).ToDictionary(x => x.Key, x => x.Value);
            PlayersPosition = new PositionsDialogViewModel(model.HandOptions.TryGetValue(HandOptionParameters.PlayersPosition, out double position) ? (Positions)(int)position : Positions.None);
            PlayersInHand = new RangeViewModel(new Range(model.HandOptions.TryGetValue(HandOptionParameters.PlayersInHandLeft, out double left) ? left : 2,
                model.HandOptions.TryGetValue(HandOptionParameters.PlayersInHandRight, out double right) ? right : 10), new Range(2, 10)).DisableRightInfinity();
        }

        /// <summary>
        /// Writes an option only where it narrows the hand: a position other than none or every
        /// one, a left end other than 2, a right end under 10.
        /// </summary>
        public override Filter GetModel(Filter model)
        {
            var options = new Dictionary<HandOptionParameters, double>(otherOptions);
            Positions position = PlayersPosition.GetModel();
            if (position != Positions.None && position != Positions.Any)
                options[HandOptionParameters.PlayersPosition] = (int)position;

            MassCloneHelper.SetPlayersInHand(options, PlayersInHand.GetModel());
            model.HandOptions = options;
            return model;
        }
    }
}
