/*
 * Runs the replayer window's model: it builds and caches one hand model per Hand, exposes the
 * current hand, a hand list, navigation and profile switching, and writes the card display choices
 * to the replayer config. Assigning CurrentHand is the central step: its setter rewires
 * navigation, raises CurrentHandChanged, rebuilds the window title and notifies the view. Clicks
 * in the hand list, profile switches, card visibility toggles and a pasted hand history all end by
 * assigning CurrentHand. When a fresh model is needed, GetHandViewModelRecached drops the cached
 * entry before building again.
 */
namespace ZenreVex.Replayer
{
    using System.Collections.Generic;
    using System.Windows.Input;

    using Common;
    using global::Common;
    using Config;
    using DataView;
    using Database;
    using PopupHudEditor;
    using ParseAndProcess;
    using Poker;

    public class ReplayerViewModel :  ObservableObject
    {
        private readonly ReplayerViewProps props;

        /// <summary>
        /// Set to null when a pasted hand history is loaded.
        /// </summary>
        public List<HandIdViewProps> Hands;

        /// <summary>
        /// Starts with an empty handler so the CurrentHand setter can raise it without a null
        /// check.
        /// </summary>
        public event System.Action<ReplayerHandViewModel> CurrentHandChanged = _ => { };

        /// <summary>
        /// Keyed by Hand; the preferred-seat player given when an entry is first built stays until
        /// that entry is removed.
        /// </summary>
        private readonly Dictionary<Hand, ReplayerHandViewModel> cachedHandsWithPlayersViewProps;

        /// <summary>
        /// Navigation is created before CurrentHand is first set so the setter can pass it the
        /// hand. The card flags are copied into the backing fields directly, so the setters' save
        /// and rebuild steps do not run here.
        /// </summary>
        public ReplayerViewModel(ReplayerViewProps props)
        {
            this.props = props;
            cachedHandsWithPlayersViewProps = new Dictionary<Hand, ReplayerHandViewModel>();
            showHerosCards = ConfigReplayer.I.ShowHerosCards;
            showOpponentsCards = ConfigReplayer.I.ShowOpponentsCards;
            Navigation = new ReplayerNavigationViewModel();
            // The can-execute test disables the profile that is already current.
            SwitchProfileCommand = new RelayCommand<ReplayerProfile>(OnSwitchProfile, ProfileComparer);
            AvailableProfiles = ReplayerProfileRepository.GetReplayerProfiles();

            CurrentHand = GetHandViewModel(props.HandViewProps.Hand, props.HandViewProps.Heroname);
            // The starting profile comes from the first hand model, not from config.
            CurrentReplayerProfile = CurrentHand.ReplayerProfile;

            // The list beside the table holds the hands of the list the hand was opened from, or
            // the hand alone.
            HandList = new ReplayerHandListViewModel(props.HandViewProps.GetListedHands() ?? new List<Hand> { props.HandViewProps.Hand },
                props.HandViewProps.Hand, props.HandViewProps.Heroname);
            ShowHandList = true;
        }

        private List<ReplayerProfile> availableProfiles;
        public List<ReplayerProfile> AvailableProfiles
        {
            get => availableProfiles;
            set => availableProfiles = value;
        }

        private bool showNavigation;
        /// <summary>
        /// ShowNavigation, ShowHandList, AvailableProfiles and CurrentReplayerProfile raise no
        /// change notification, so the view sees later assignments only if it reads them again.
        /// </summary>
        public bool ShowNavigation
        {
            get => showNavigation;
            set => showNavigation = value;
        }

        private bool showHandList;
        public bool ShowHandList
        {
            get => showHandList;
            set => showHandList = value;
        }

        private ReplayerNavigationViewModel navigation;
        public ReplayerNavigationViewModel Navigation
        {
            get => navigation;
            set
            {
                navigation = value;
                RaisePropertyChanged("Navigation");
            }
        }

        private ReplayerHandListViewModel handList;
        public ReplayerHandListViewModel HandList
        {
            get => handList;
            set
            {
                handList = value;
                // A click in the list reaches OnHandClicked, which assigns a new CurrentHand.
                handList.SelectedHandChanged += OnHandClicked;
                RaisePropertyChanged("HandList");
            }
        }

        private ReplayerHandViewModel currentHand;

        public ReplayerHandViewModel CurrentHand
        {
            get => currentHand;
            set
            {
                // Reference check: reassigning the same cached model does nothing, so no title or
                // navigation refresh happens.
                if (currentHand == value)
                {
                    return;
                }

                currentHand = value;

                // Skipped while Navigation is null; otherwise the navigation model is pointed at
                // the new hand both as observer and as state provider.
                Navigation?.OnHandNavigationObserverChanged(value).OnHandNavigationStateProviderChanged(value);

                CurrentHandChanged(value);

                // The title is built as SB/BB, then /straddle when the hand has one, then " -
                // table" when the table name is not blank, then " - " and the date played; null
                // parts vanish from the interpolation.
                Title = $"{value.Hand.SBAmount.RoundDeviation()}/{value.Hand.BBAmount.RoundDeviation()}{(value.Hand.HasStraddle ? "/" + value.Hand.Straddle.RoundDeviation() : null)}{(string.IsNullOrWhiteSpace(value.Hand.TableName) ? null : " - " + value.Hand.TableName)} - {value.Hand.DatePlayed}";

                if(!string.IsNullOrWhiteSpace(value.NicknameOnPrefferedSeat))
                {
                    Title += $" - {value.NicknameOnPrefferedSeat}";
                }

                RaisePropertyChanged("CurrentHand");

                LogSessions.Replayer.LogMessage($"CurrentHand changed. CurrentHand=\n{CurrentHand?.Hand?.HH}");

                if (currentHand == null)
                {
                    LogSessions.Replayer.LogError("CurrentHand becomes null");
                }
            }
        }

        private bool showHerosCards;
        public bool ShowHerosCards
        {
            get => showHerosCards;
            set
            {
                // The new value is saved to config at once, and then the current hand is rebuilt
                // so the change takes effect.
                if (showHerosCards == value)
                {
                    return;
                }

                showHerosCards = value;
                ConfigReplayer.I.ShowHerosCards = value;
                ConfigReplayer.I.Save();
                UpdateShowHudSettings();

                RaisePropertyChanged("ShowHerosCards");
            }
        }

        private bool showOpponentsCards;
        public bool ShowOpponentsCards
        {
            get => showOpponentsCards;
            set
            {
                // Follows the same steps as ShowHerosCards.
                if (showOpponentsCards == value)
                {
                    return;
                }

                showOpponentsCards = value;
                ConfigReplayer.I.ShowOpponentsCards = value;
                ConfigReplayer.I.Save();
                UpdateShowHudSettings();

                RaisePropertyChanged("ShowOpponentsCards");
            }
        }


        private string title;

        public string Title
        {
            get => title;
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        private ReplayerProfile currentReplayerProfile;

        public ReplayerProfile CurrentReplayerProfile
        {
            get => currentReplayerProfile;
            set => currentReplayerProfile = value;
        }

        private RelayCommand<ReplayerProfile> switchProfileCommand;

        public RelayCommand<ReplayerProfile> SwitchProfileCommand
        {
            get => switchProfileCommand;
            set => switchProfileCommand = value;
        }

        /// <summary>
        /// A new command object is built on each read. It shows a dialog prefilled with the last
        /// previewed hand history; a blank or missing result replaces the saved text and leaves the
        /// hand unchanged.
        /// </summary>
        public ICommand SetHandCommand => new RelayCommand(
            () =>
            {
                string handString = new DialogService().ShowDialog<string>(new HandHistoryDialogViewModel
                {
                    HandHistory = ConfigPopupHudEditor.I.PreviewedHandHistory
                }, new OkCancelDialogView(new HandHistoryDialogView()), null);

                if (string.IsNullOrWhiteSpace(handString))
                {
                    ConfigPopupHudEditor.I.PreviewedHandHistory = handString;
                    ConfigPopupHudEditor.I.Save();
                    return;
                }

                LogSessions.Replayer.LogMessage("Switching to CUSTOM HH \n" + handString);

                Hand hand = Hand.FromHandHistory(handString);
                // Text that does not parse into a hand changes nothing, and the saved preview text
                // is left as it was.
                if (hand == null)
                {
                    return;
                }

                Hands = null;

                // Built directly instead of through the cache, so the pasted hand never enters it;
                // the hero comes from config.
                CurrentHand = new ReplayerHandViewModel(hand, hand.HeroPlayerByConfig?.Nickname, props.Options.IsMini);

                // The preview text is saved only after a successful parse.
                ConfigPopupHudEditor.I.PreviewedHandHistory = handString;
                ConfigPopupHudEditor.I.Save();
            });


        /// <summary>
        /// Records the profile per room in config, then rebuilds the current hand model so it uses
        /// the new profile, keeping the same preferred-seat player.
        /// </summary>
        private void OnSwitchProfile(ReplayerProfile profile)
        {
            if (CurrentReplayerProfile == profile)
            {
                return;
            }

            LogSessions.UserActions.LogMessage("Replayer: Switch profile. profile.RootDir = " + profile.RootDir);

            CurrentReplayerProfile = profile;

            ConfigReplayer.I.ReplayersForRooms.AddOrSet(CurrentHand.Hand.Room, profile.RootDir);
            ConfigReplayer.I.Save();

            CurrentHand = GetHandViewModelRecached(CurrentHand.Hand, CurrentHand.NicknameOnPrefferedSeat);
        }


        public void OnReplayerClosed()
        {
            Navigation?.OnStop();
        }

        /// <summary>
        /// Rebuilds the current hand and returns it to the same replay step. The index is read
        /// before the rebuild; for example, at step 5 the fresh model is set to HandStates[5] and
        /// its index to 5. This relies on the rebuilt model having at least as many states.
        /// Navigation is stopped first so playback does not continue on the old model.
        /// </summary>
        private void UpdateShowHudSettings()
        {
            if (CurrentHand is null)
            {
                return;
            }

            var currentHandStateIndex = CurrentHand.CurrentHandStateIndex;

            Navigation?.OnStop();
            CurrentHand = GetHandViewModelRecached(CurrentHand.Hand, CurrentHand.NicknameOnPrefferedSeat);
            CurrentHand.SetHandState(CurrentHand.HandStates[currentHandStateIndex], false);
            CurrentHand.CurrentHandStateIndex = currentHandStateIndex;

            // Makes the fresh model lay itself out for the current window size.
            CurrentHand.OnReplayerSizeChanged();
        }

        private void OnHandClicked(ReplayerHandListItem obj)
        {
            // With no focused player the nickname is null. A hand that is already cached keeps its
            // first seat choice.
            CurrentHand = GetHandViewModel(obj.Hand, obj.FocusedPlayer?.Nickname);
        }

        /// <summary>
        /// Removing the entry makes GetHandViewModel return a new instance, which the CurrentHand
        /// setter treats as a change.
        /// </summary>
        public ReplayerHandViewModel GetHandViewModelRecached(Hand hand, string playerOnPreferredSeat)
        {
            cachedHandsWithPlayersViewProps.RemoveIfExists(hand);

            return GetHandViewModel(hand, playerOnPreferredSeat);
        }

        /// <summary>
        /// The lookup uses Hand's equality. When an entry exists, playerOnPreferredSeat is ignored.
        /// </summary>
        public ReplayerHandViewModel GetHandViewModel(Hand hand, string playerOnPreferredSeat)
        {
            if (!cachedHandsWithPlayersViewProps.ContainsKey(hand))
            {
                cachedHandsWithPlayersViewProps.Add(hand, new ReplayerHandViewModel(hand, playerOnPreferredSeat, props.Options.IsMini));
            }

            return cachedHandsWithPlayersViewProps[hand];
        }

        private bool ProfileComparer(ReplayerProfile a)
        {
            // Returns true for every profile except the current one.
            return a != CurrentReplayerProfile;
        }
    }
}
