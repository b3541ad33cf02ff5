/*
 * Backs a settings screen for how a poker hand is drawn. It copies a ConfigHandView into bindable
 * properties, lets the user edit them, and writes them back. SetModel loads every colour, font
 * size and layout flag, and wraps each colour string in a ColorPickerViewModel. GetModel copies
 * the values back onto a ConfigHandView passed in by the caller. Every property setter raises
 * PropertyChanged, and that event (for any property except Hand) and any picker colour change both
 * call GetHandReplayer, which rebuilds the Hand preview from a fixed sample hand using the current
 * settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// Holds one property per setting of ConfigHandView, plus the Hand preview that is rebuilt
    /// whenever a setting changes.
    /// </summary>
    public class ConfigHandViewViewModel : ConfigViewModelBase<ConfigHandView>
    {
        /// <summary>
        /// Each colour setting is a picker rather than a plain string, so a colour change reaches
        /// this class through the picker's SelectedColorChanged event instead of through
        /// PropertyChanged.
        /// </summary>
        private ColorPickerViewModel _backgroundColor;
        private ColorPickerViewModel _potColor;
        private ColorPickerViewModel _infoColor;
        private ColorPickerViewModel _groupColor;
        private ColorPickerViewModel _heartsColor;
        private ColorPickerViewModel _spadesColor;
        private ColorPickerViewModel _diamondsColor;
        private ColorPickerViewModel _clubsColor;
        /// <summary>
        /// Filled by SetModel with eleven entries, one per seat position from UTG to Straddle;
        /// GetModel looks up each of those keys by indexer.
        /// </summary>
        private Dictionary<Positions, ColorPickerViewModel> _positionsColors;
        private double _actionFontSize;
        private double _herosActionFontSize;
        private double _potFontSize;
        private double _groupFontSize;
        private double _infoFontSize;
        private double _stacksizeFontSize;
        private double _cardsSize;
        private bool _isAmountInBB;
        private bool _isAmountInChips;
        private bool _doNotShowAmount;
        private bool _isAllActionsInARow;
        private bool _isActionsInRoundPerRow;
        private bool _isEveryActionInANewRow;
        private bool _isHerosActionBold;
        /// <summary>
        /// The three pot placement flags act as one choice, but only above and under are stored in
        /// the model; to the right is derived as "neither of the other two".
        /// </summary>
        private bool _isPotAboveBoardCards;
        private bool _isPotUnderBoardCards;
        private bool _isPotToTheRightOfBoardCards;
        private bool _isPotInScopes;
        /// <summary>
        /// The group placement flags follow the same pattern as the pot flags: left of cards is
        /// derived from above and below being both false.
        /// </summary>
        private bool _isGroupdOnTheLeftOfCards;
        private bool _isGroupAboveCards;
        private bool _isGroupBelowCards;
        private bool _showEffStacksize;
        private string _actionSeprator;
        private ColorPickerViewModel _cardsAbbreviationColor;
        private bool _showBlindsLevelBeforeCards;
        private bool _showAnte;
        /// <summary>
        /// Preview built by GetHandReplayer; setting it raises PropertyChanged, which the change
        /// handler skips so that building the preview does not start another rebuild.
        /// </summary>
        private HandView _hand;
        private bool _autoReplay;

        /// <summary>
        /// Subscribes the change handler but does not load any model, so the colour pickers and
        /// PositionsColors stay null until SetModel is called; calling GetModel before that would
        /// throw a NullReferenceException on the first picker read.
        /// </summary>
        public ConfigHandViewViewModel()
        {
            PropertyChanged += ConfigHandView_PropertyChanged;
        }

        /// <summary>
        /// The preview follows the settings from the first SetModel on.
        /// </summary>
        public ConfigHandViewViewModel(ConfigHandView model, bool setModel = true, object parent = null) : base(model, false, parent)
        {
            // The handler is attached before SetModel runs, so the assignments made while loading
            // already fire it and a preview is built from the first load on, as the summary says.
            PropertyChanged += ConfigHandView_PropertyChanged;
            if (setModel)
                SetModel(model);
        }

        /// <summary>
        /// Each assignment below goes through a setter that raises PropertyChanged, so one call
        /// triggers a preview rebuild for almost every line. The colour pickers are new objects on
        /// each call, each with its own SelectedColorChanged subscription.
        /// </summary>
        public override void SetModel(ConfigHandView model)
        {
            BackgroundColor = CreateColorPickerViewModel(model.BackgroundColor);
            PotColor = CreateColorPickerViewModel(model.PotColor);
            InfoColor = CreateColorPickerViewModel(model.InfoColor);
            GroupColor = CreateColorPickerViewModel(model.GroupColor);
            HeartsColor = CreateColorPickerViewModel(model.HeartsColor);
            SpadesColor = CreateColorPickerViewModel(model.SpadesColor);
            DiamondsColor = CreateColorPickerViewModel(model.DiamondsColor);
            ClubsColor = CreateColorPickerViewModel(model.ClubsColor);
            // Replaces the whole dictionary, not single entries, so the view sees one
            // PositionsColors change. The keys here are the ones GetModel expects to find.
            PositionsColors = new Dictionary<Positions, ColorPickerViewModel>
                                  {
                                      { Positions.UTG, CreateColorPickerViewModel(model.UtgColor) },
                                          { Positions.UTG1, CreateColorPickerViewModel(model.Utg1Color) },
                                          { Positions.UTG2, CreateColorPickerViewModel(model.Utg2Color) },
                                          { Positions.MP, CreateColorPickerViewModel(model.MpColor) },
                                          { Positions.MP1, CreateColorPickerViewModel(model.Mp1Color) },
                                          { Positions.MP2, CreateColorPickerViewModel(model.Mp2Color) },
                                          { Positions.CO, CreateColorPickerViewModel(model.COColor) },
                                          { Positions.BTN, CreateColorPickerViewModel(model.BtnColor) },
                                          { Positions.SB, CreateColorPickerViewModel(model.SBColor) },
                                          { Positions.BB, CreateColorPickerViewModel(model.BBColor) },
                                          { Positions.Straddle, CreateColorPickerViewModel(model.StraddleColor) },
                                      };
            ActionFontSize = model.ActionFontSize;
            HerosActionFontSize = model.HerosActionFontSize;
            PotFontSize = model.PotFontSize;
            GroupFontSize = model.GroupFontSize;
            InfoFontSize = model.InfoFontSize;
            // The model stores card size as a width; this class shows it as CardsSize and writes
            // it back to CardsWidth in GetModel.
            CardsSize = model.CardsWidth;
            StacksizeFontSize = model.StacksizeFontSize;
            IsAllActionsInARow = model.IsAllActionInOneRow;
            IsActionsInRoundPerRow = model.IsOneActionRoundInOneRow;
            IsEveryActionInANewRow = model.IsEveryActionInOneRow;
            IsAmountInBB = model.AmountInBB;
            // The chips option is stored in the model's AmountInDollars field.
            IsAmountInChips = model.AmountInDollars;
            DoNotShowAmount = model.ToNotShowAmount;
            IsPotAboveBoardCards = model.IsPotAboveBoardCards;
            IsPotInScopes = model.IsPotInScopes;
            IsPotUnderBoardCards = model.IsPotUnderBoardCards;
            // Derived rather than read. With IsPotUnderBoardCards false and IsPotAboveBoardCards
            // false this is true; if either one is true it is false.
            IsPotToTheRightOfBoardCards = !model.IsPotUnderBoardCards && !model.IsPotAboveBoardCards;
            IsGroupAboveCards = model.IsGroupAboveBoardCards;
            IsGroupBelowCards = model.IsGroupUnderBoardCards;
            // Same derivation as the pot flag: with both group flags false in the model the group
            // goes on the left; otherwise this is false.
            IsGroupdOnTheLeftOfCards = !model.IsGroupAboveBoardCards && !model.IsGroupUnderBoardCards;
            ShowAnte = model.ShowAnte;
            ShowBlindsLevelBeforeCards = model.ShowBlindsLevelBeforeCards;
            IsHerosActionBold = model.IsHerosActionBold;
            ShowEffStacksize = model.ShowEffStacksize;
            // The model calls this colour CardsAbbreviationForeground; it is wrapped in a picker
            // like the other colours, so changing it also rebuilds the preview.
            CardsAbbreviationColor = CreateColorPickerViewModel(model.CardsAbbreviationForeground);
            AutoReplay = model.AutoReplay;
        }
        /// <summary>
        /// Writes onto the instance passed in and returns that same instance, so the caller's
        /// object is changed in place. It needs SetModel to have run, because it reads
        /// SelectedColor from every picker and indexes PositionsColors.
        /// </summary>
        public override ConfigHandView GetModel(ConfigHandView model)
        {
            model.BackgroundColor = BackgroundColor.SelectedColor;
            model.PotColor = PotColor.SelectedColor;
            model.InfoColor = InfoColor.SelectedColor;
            model.GroupColor = GroupColor.SelectedColor;
            model.HeartsColor = HeartsColor.SelectedColor;
            model.SpadesColor = SpadesColor.SelectedColor;
            model.DiamondsColor = DiamondsColor.SelectedColor;
            model.ClubsColor = ClubsColor.SelectedColor;
            // The dictionary indexer throws KeyNotFoundException if PositionsColors was replaced
            // with one missing any of the eleven positions.
            model.Utg1Color = PositionsColors[Positions.UTG1].SelectedColor;
            model.Utg2Color = PositionsColors[Positions.UTG2].SelectedColor;
            model.UtgColor = PositionsColors[Positions.UTG].SelectedColor;
            model.Mp1Color = PositionsColors[Positions.MP1].SelectedColor;
            model.Mp2Color = PositionsColors[Positions.MP2].SelectedColor;
            model.MpColor = PositionsColors[Positions.MP].SelectedColor;
            model.COColor = PositionsColors[Positions.CO].SelectedColor;
            model.BtnColor = PositionsColors[Positions.BTN].SelectedColor;
            model.SBColor = PositionsColors[Positions.SB].SelectedColor;
            model.BBColor = PositionsColors[Positions.BB].SelectedColor;
            model.StraddleColor = PositionsColors[Positions.Straddle].SelectedColor;
            model.ActionFontSize = ActionFontSize;
            model.HerosActionFontSize = HerosActionFontSize;
            model.PotFontSize = PotFontSize;
            model.GroupFontSize = GroupFontSize;
            model.InfoFontSize = InfoFontSize;
            model.CardsWidth = CardsSize;
            model.StacksizeFontSize = StacksizeFontSize;
            model.AmountInBB = IsAmountInBB;
            // The chips flag goes back into AmountInDollars, mirroring SetModel.
            model.AmountInDollars = IsAmountInChips;
            model.ToNotShowAmount = DoNotShowAmount;
            model.IsAllActionInOneRow = IsAllActionsInARow;
            model.IsEveryActionInOneRow = IsEveryActionInANewRow;
            model.IsOneActionRoundInOneRow = IsActionsInRoundPerRow;
            // Only the above and under flags are saved; the "right of board" and "left of cards"
            // flags are not written, because SetModel derives them again from these two on the
            // next load.
            model.IsPotAboveBoardCards = IsPotAboveBoardCards;
            model.IsPotInScopes = IsPotInScopes;
            model.IsPotUnderBoardCards = IsPotUnderBoardCards;
            model.IsGroupAboveBoardCards = IsGroupAboveCards;
            model.IsGroupUnderBoardCards = IsGroupBelowCards;
            model.ShowAnte = ShowAnte;
            model.ShowBlindsLevelBeforeCards = ShowBlindsLevelBeforeCards;
            model.IsHerosActionBold = IsHerosActionBold;
            model.CardsAbbreviationForeground = CardsAbbreviationColor.SelectedColor;
            model.AutoReplay = AutoReplay;
            model.ShowEffStacksize = ShowEffStacksize;
            return model;
        }

        /// <summary>
        /// Wraps a colour string from the model in a picker and routes its colour changes to the
        /// preview rebuild.
        /// </summary>
        private ColorPickerViewModel CreateColorPickerViewModel(string colorString)
        {
            var colorPicker = new ColorPickerViewModel(colorString);
            // Without this subscription, picking a new colour would not refresh the preview,
            // because the picker's change does not raise PropertyChanged on this class.
            colorPicker.SelectedColorChanged += ColorPicker_OnSelectedColorChanged;

            return colorPicker;
        }

        #region Properties

        public List<double> AvailableFontSizes { get; set; }
        public List<double> AvailableCardSizes { get; set; }

        /// <summary>
        /// This setter and the ones below assign and raise PropertyChanged with no equality check,
        /// so assigning an unchanged value still triggers a preview rebuild.
        /// </summary>
        public ColorPickerViewModel BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                _backgroundColor = value;
                RaisePropertyChanged(nameof(BackgroundColor));
            }
        }

        public ColorPickerViewModel PotColor
        {
            get => _potColor;
            set
            {
                _potColor = value;
                RaisePropertyChanged(nameof(PotColor));
            }
        }

        public ColorPickerViewModel InfoColor
        {
            get => _infoColor;
            set
            {
                _infoColor = value;
                RaisePropertyChanged(nameof(InfoColor));
            }
        }

        public ColorPickerViewModel GroupColor
        {
            get => _groupColor;
            set
            {
                _groupColor = value;
                RaisePropertyChanged(nameof(GroupColor));
            }
        }

        public ColorPickerViewModel HeartsColor
        {
            get => _heartsColor;
            set
            {
                _heartsColor = value;
                RaisePropertyChanged(nameof(HeartsColor));
            }
        }

        public ColorPickerViewModel SpadesColor
        {
            get => _spadesColor;
            set
            {
                _spadesColor = value;
                RaisePropertyChanged(nameof(SpadesColor));
            }
        }

        public ColorPickerViewModel DiamondsColor
        {
            get => _diamondsColor;
            set
            {
                _diamondsColor = value;
                RaisePropertyChanged(nameof(DiamondsColor));
            }
        }

        public ColorPickerViewModel ClubsColor
        {
            get => _clubsColor;
            set
            {
                _clubsColor = value;
                RaisePropertyChanged(nameof(ClubsColor));
            }
        }

        /// <summary>
        /// Setting a new dictionary raises one change for the whole map; editing an entry's colour
        /// is noticed through that picker's own event instead.
        /// </summary>
        public Dictionary<Positions, ColorPickerViewModel> PositionsColors
        {
            get => _positionsColors;
            set
            {
                _positionsColors = value;
                RaisePropertyChanged(nameof(PositionsColors));
            }
        }

        public double ActionFontSize
        {
            get => _actionFontSize;
            set
            {
                _actionFontSize = value;
                RaisePropertyChanged(nameof(ActionFontSize));
            }
        }

        public double HerosActionFontSize
        {
            get => _herosActionFontSize;
            set
            {
                _herosActionFontSize = value;
                RaisePropertyChanged(nameof(HerosActionFontSize));
            }
        }

        public double PotFontSize
        {
            get => _potFontSize;
            set
            {
                _potFontSize = value;
                RaisePropertyChanged(nameof(PotFontSize));
            }
        }

        public double GroupFontSize
        {
            get => _groupFontSize;
            set
            {
                _groupFontSize = value;
                RaisePropertyChanged(nameof(GroupFontSize));
            }
        }

        public double InfoFontSize
        {
            get => _infoFontSize;
            set
            {
                _infoFontSize = value;
                RaisePropertyChanged(nameof(InfoFontSize));
            }
        }

        public double StacksizeFontSize
        {
            get => _stacksizeFontSize;
            set
            {
                _stacksizeFontSize = value;
                RaisePropertyChanged(nameof(StacksizeFontSize));
            }
        }

        /// <summary>
        /// Bound to the card width in the model; see SetModel and GetModel for the mapping.
        /// </summary>
        public double CardsSize
        {
            get => _cardsSize;
            set
            {
                _cardsSize = value;
                RaisePropertyChanged(nameof(CardsSize));
            }
        }

        public bool IsAmountInBB
        {
            get => _isAmountInBB;
            set
            {
                _isAmountInBB = value;
                RaisePropertyChanged(nameof(IsAmountInBB));
            }
        }

        /// <summary>
        /// Mapped to the model's AmountInDollars both ways.
        /// </summary>
        public bool IsAmountInChips
        {
            get => _isAmountInChips;
            set
            {
                _isAmountInChips = value;
                RaisePropertyChanged(nameof(IsAmountInChips));
            }
        }
        
        public bool DoNotShowAmount
        {
            get => _doNotShowAmount;
            set
            {
                _doNotShowAmount = value;
                RaisePropertyChanged(nameof(DoNotShowAmount));
            }
        }

        public bool IsAllActionsInARow
        {
            get => _isAllActionsInARow;
            set
            {
                _isAllActionsInARow = value;
                RaisePropertyChanged(nameof(IsAllActionsInARow));
            }
        }

        public bool IsActionsInRoundPerRow
        {
            get => _isActionsInRoundPerRow;
            set
            {
                _isActionsInRoundPerRow = value;
                RaisePropertyChanged(nameof(IsActionsInRoundPerRow));
            }
        }

        public bool IsEveryActionInANewRow
        {
            get => _isEveryActionInANewRow;
            set
            {
                _isEveryActionInANewRow = value;
                RaisePropertyChanged(nameof(IsEveryActionInANewRow));
            }
        }

        public bool IsHerosActionBold
        {
            get => _isHerosActionBold;
            set
            {
                _isHerosActionBold = value;
                RaisePropertyChanged(nameof(IsHerosActionBold));
            }
        }

        public bool IsPotAboveBoardCards
        {
            get => _isPotAboveBoardCards;
            set
            {
                _isPotAboveBoardCards = value;
                RaisePropertyChanged(nameof(IsPotAboveBoardCards));
            }
        }

        public bool IsPotUnderBoardCards
        {
            get => _isPotUnderBoardCards;
            set
            {
                _isPotUnderBoardCards = value;
                RaisePropertyChanged(nameof(IsPotUnderBoardCards));
            }
        }

        public bool IsPotToTheRightOfBoardCards
        {
            get => _isPotToTheRightOfBoardCards;
            set
            {
                _isPotToTheRightOfBoardCards = value;
                RaisePropertyChanged(nameof(IsPotToTheRightOfBoardCards));
            }
        }

        public bool IsPotInScopes
        {
            get => _isPotInScopes;
            set
            {
                _isPotInScopes = value;
                RaisePropertyChanged(nameof(IsPotInScopes));
            }
        }

        public bool IsGroupdOnTheLeftOfCards
        {
            get => _isGroupdOnTheLeftOfCards;
            set
            {
                _isGroupdOnTheLeftOfCards = value;
                RaisePropertyChanged(nameof(IsGroupdOnTheLeftOfCards));
            }
        }

        public bool IsGroupAboveCards
        {
            get => _isGroupAboveCards;
            set
            {
                _isGroupAboveCards = value;
                RaisePropertyChanged(nameof(IsGroupAboveCards));
            }
        }

        public bool IsGroupBelowCards
        {
            get => _isGroupBelowCards;
            set
            {
                _isGroupBelowCards = value;
                RaisePropertyChanged(nameof(IsGroupBelowCards));
            }
        }

        public bool ShowEffStacksize
        {
            get => _showEffStacksize;
            set
            {
                _showEffStacksize = value;
                RaisePropertyChanged(nameof(ShowEffStacksize));
            }
        }

        public string ActionSeprator
        {
            get => _actionSeprator;
            set
            {
                _actionSeprator = value;

                RaisePropertyChanged(nameof(ActionSeprator));
            }
        }

        public ColorPickerViewModel CardsAbbreviationColor
        {
            get => _cardsAbbreviationColor;
            set
            {
                _cardsAbbreviationColor = value;
                RaisePropertyChanged(nameof(CardsAbbreviationColor));
            }
        }

        public bool ShowBlindsLevelBeforeCards
        {
            get => _showBlindsLevelBeforeCards;
            set
            {
                _showBlindsLevelBeforeCards = value;
                RaisePropertyChanged(nameof(ShowBlindsLevelBeforeCards));
            }
        }

        public bool ShowAnte
        {
            get => _showAnte;
            set
            {
                _showAnte = value;
                RaisePropertyChanged(nameof(ShowAnte));
            }
        }

        /// <summary>
        /// Holds the rendered sample hand. Its change notification is the one the change handler
        /// ignores, which prevents a rebuild loop.
        /// </summary>
        public HandView Hand
        {
            get => _hand;
            set
            {
                _hand = value;
                RaisePropertyChanged(nameof(Hand));
            }
        }

        /// <summary>
        /// Copied to and from the model's AutoReplay like the other flags, and triggers a rebuild
        /// when set.
        /// </summary>
        public bool AutoReplay
		{
			get => _autoReplay;
			set
			{
				_autoReplay = value;
				RaisePropertyChanged(nameof(AutoReplay));
			}
		}

        #endregion

        /// <summary>
        /// Rebuilds the preview. It parses a fixed sample hand on a pool task, then builds a
        /// HandView from it with the current settings and assigns Hand. It is async void and is
        /// started from event handlers without being awaited, so several calls can overlap; Hand
        /// ends up with the result of whichever build runs last.
        /// </summary>
        private async void GetHandReplayer()
        {
            // A fixed six-seat tournament hand history in plain text, with antes, blinds, actions
            // on every street and a showdown, so the preview has content for each display setting.
            var hh =
                @"PokerStars Hand #111013460695: Tournament #858085477, $193.52+$6.48 USD Hold'em No Limit - Level II (15/30) - 2014/01/30 15:37:59 ET
Table '858085477 1' 6-max Seat #6 is the button
Seat 1: PlayerAlpha (450 in chips) 
Seat 2: PlayerBravo (672 in chips) 
Seat 3: PlayerCharlie (502 in chips) 
Seat 4: PlayerDelta (564 in chips) 
Seat 5: PlayerEcho (372 in chips) 
Seat 6: PlayerFoxtrot (440 in chips) 
PlayerAlpha: posts the ante 3
PlayerBravo: posts the ante 3
PlayerCharlie: posts the ante 3
PlayerDelta: posts the ante 3
PlayerEcho: posts the ante 3
PlayerFoxtrot: posts the ante 3
PlayerAlpha: posts small blind 15
PlayerBravo: posts big blind 30
*** HOLE CARDS ***
PlayerCharlie: folds 
PlayerDelta: folds 
PlayerEcho: folds 
PlayerFoxtrot: raises 30 to 60
PlayerAlpha: folds 
PlayerBravo: calls 30
*** FLOP *** [3s Js Kh]
PlayerBravo: checks 
PlayerFoxtrot: bets 60
PlayerBravo: calls 60
*** TURN *** [3s Js Kh] [3c]
PlayerBravo: checks 
PlayerFoxtrot: checks 
*** RIVER *** [3s Js Kh 3c] [2d]
PlayerBravo: checks 
PlayerFoxtrot: bets 110
PlayerBravo: calls 110
*** SHOW DOWN ***
PlayerFoxtrot: shows [Tc 8c] (a pair of Threes)
PlayerBravo: shows [Jc 7c] (two pair, Jacks and Threes)
PlayerBravo collected 493 from pot
*** SUMMARY ***
Total pot 493 | Rake 0 
Board [3s Js Kh 3c 2d]
Seat 1: PlayerAlpha (small blind) folded before Flop
Seat 2: PlayerBravo (big blind) showed [Jc 7c] and won (493) with two pair, Jacks and Threes
Seat 3: PlayerCharlie folded before Flop (didn't bet)
Seat 4: PlayerDelta folded before Flop (didn't bet)
Seat 5: PlayerEcho folded before Flop (didn't bet)
Seat 6: PlayerFoxtrot (button) showed [Tc 8c] and lost with a pair of Threes
";
            // Parsing runs on a task from Task.Factory.StartNew, off the calling thread; the await
            // resumes once the parsed Hand is returned.
            Hand handToShow = await Task<Hand>.Factory.StartNew(() =>
            {
                var hand = ParseAndProcess.Hand.FromHandHistory(hh);
                // The parser's result gets a game type marked as tournament and not cash; the
                // sample is a tournament hand.
                hand.GameTypeOption = new GameTypeOption { Id = 1, GameType = new GameType { IsTourney = true, IsCash = false } };

                return hand;
            });

            // The HandView is built and assigned through DispatcherHelper.InvokeIfNotSTA rather
            // than directly from the task's result, since Hand is a bound property.
            DispatcherHelper.InvokeIfNotSTA(() =>
            {
                // The preview is shown from PlayerFoxtrot's seat, with a group labelled "Top Pair"
                // and AssignReplayer(false). The display settings come from the parameterless
                // GetModel, so the preview reflects the property values at the moment this runs.
                Hand = new HandView(HandViewProps.Create(handToShow)
                                                 .Player("PlayerFoxtrot")
                                                 .Group(new FilterGroup { Abbreviation = "Top Pair" })
                                                 .AssignReplayer(false)
                                                 .Config(GetModel())
                                                 .Build());
            });
        }

        /// <summary>
        /// Rebuilds the preview after any property change except Hand itself. Skipping Hand is
        /// required: GetHandReplayer sets Hand, and without this check each rebuild would start
        /// another one without end.
        /// </summary>
        private void ConfigHandView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName != nameof(Hand))
                GetHandReplayer();
        }

        /// <summary>
        /// The colour string argument is not used; the rebuild reads every current colour through
        /// GetModel, so only the fact that something changed matters here.
        /// </summary>
        private void ColorPicker_OnSelectedColorChanged(string color)
        {
            GetHandReplayer();
        }
    }
}
