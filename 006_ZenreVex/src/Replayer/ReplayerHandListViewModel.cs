/*
 * Backs the replayer's hand list: it wraps each hand, seen from one player's seat, in an item view
 * model, keeps one selected item with its index, and exposes commands to remove, mark, export,
 * filter, step through and open details for hands. Every selection change goes through the
 * SelectedHand setter, which recomputes selectedHandIndex and raises SelectedHandChanged with the
 * item's model. Marks are kept in step two ways: the mark commands write to the marked-hands
 * provider, and HandMarked/HandUnmarked events from the event aggregator update the matching
 * items. Next/previous navigation depends on selectedHandIndex matching the selected item's
 * position in Hands.
 */
namespace ZenreVex.Replayer
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows.Input;
    using global::Common;
    using ZenreVex.Common;
    using ParseAndProcess;
    using Helpers;

    using DataView;
    using Database;
    using Database.Interfaces;
    using Database.Providers;

    public class ReplayerHandListViewModel : ObservableObject, IReplayerHandListNavigationStateProvider, IReplayerHandListNavigationObserver
    {
        public event Action<ReplayerHandListItem> SelectedHandChanged;
        /// <summary>
        /// Position of the selection in Hands, read by the next/previous checks and moves; -1 when
        /// the selection is not in the collection.
        /// </summary>
        private int selectedHandIndex = 0;
        /// <summary>
        /// Set while a mark command runs, so that HandMarked/HandUnmarked handlers called during
        /// that time leave IsMarked alone.
        /// </summary>
        private bool isNotUpdatingMarks;
        private bool isLoadingHands = false;
        /// <summary>
        /// While set, the SelectedHand setter ignores every assignment, including any the bound
        /// list pushes while an item is removed.
        /// </summary>
        private bool isHandDeleteInProgress = false;
        /// <summary>
        /// The constructor treats a missing provider as "not marked"; the mark commands call it
        /// directly.
        /// </summary>
        private readonly IMarkedHandsProvider markedHandsProvider = Workflow.Get<IMarkedHandsProvider>();
        /// <summary>
        /// When non-empty, export and hand details work from these database ids instead of the
        /// loaded Hands.
        /// </summary>
        private List<HandIdViewProps> allAviableIds = new List<HandIdViewProps>();
        private ReplayerHandsCollection hands;
        private ReplayerHandListItemViewModel selectedHand;

        /// <summary>
        /// The hands the replayer was opened with, seen from heroname's seat, the replayed one
        /// selected; the marks follow the marked hands.
        /// </summary>
        public ReplayerHandListViewModel(List<Hand> hands, Hand currentHand, string heroname)
        {
            this.Hands = new ReplayerHandsCollection();
            foreach (ReplayerHandListItem item in ReplayerHandListItemHelper.Convert(hands, heroname))
            {
                item.FocusedPlayer = item.Hand.FindPlayer(heroname);
                // Comparing with true turns the null from a missing provider into false.
                this.Hands.Add(new ReplayerHandListItemViewModel { Model = item, IsMarked = this.markedHandsProvider?.IsHandMarked(item.Hand) == true });
            }

            // Falls back to the first hand when currentHand is not in the list; with no hands the
            // selection stays null.
            this.selectedHand = this.Hands.FirstOrDefault(x => x.Model.Hand == currentHand) ?? this.Hands.FirstOrDefault();
            // Fields are set directly so SelectedHandChanged is not raised during construction; an
            // empty list leaves the index at -1.
            this.selectedHandIndex = this.Hands.IndexOf(this.selectedHand);

            this.RemoveSelectedHandCommand = new RelayCommand(this.RemoveSelectedHandExecute);
            this.MarkSelectedHandCommand = new RelayCommand(this.MarkSelectedHandExecute);
            this.UnmarkSelectedHandCommand = new RelayCommand(this.UnmarkSelectedHandExecute);
            this.ExportAllHandsCommand = new RelayCommand(this.ExportAllHandsExecute);
            // Next and previous are enabled only when the index allows the move.
            this.NextHandCommand = new RelayCommand(this.OnNextHand, () => this.IsNextHandAvailable);
            this.PreviousHandCommand = new RelayCommand(this.OnPreviousHand, () => this.IsPreviousHandAvailable);
            this.ShowSelectedHandHistoryCommand = new RelayCommand(this.ShowSelectedHandHistoryExecute);
            this.FilterHandsByCurrentTableCommand = new RelayCommand(this.FilterHandsByCurrentTableCommandExecute);
            this.ClearFilterCommand = new RelayCommand(this.ClearFilterCommandExecute);
            this.HandDetailsCommand = new RelayCommand(this.HandDetailsCommandExecute, () => this.SelectedHand != null);

            // Keeps marks in step when hands are marked or unmarked from elsewhere.
            Workflow.EventAggregator.GetEvent<HandMarked>().Subscribe(this.SelectedHandOnMarked);
            Workflow.EventAggregator.GetEvent<HandUnmarked>().Subscribe(this.SelectedHandOnUnmarked);
        }

        public ReplayerHandsCollection Hands
        {
            get { return this.hands; }
            set
            {
                this.hands = value;
                this.RaisePropertyChanged("Hands");
            }
        }

        public ReplayerHandListItemViewModel SelectedHand
        {
            get { return this.selectedHand; }
            set
            {
                if (this.isHandDeleteInProgress)
                    return;

                // A null selection is logged with its call stack and rejected, so the previous
                // selection stays.
                if (value == null)
                {
                    LogSessions.Replayer.LogError($"SelectedHand can't be null\n{new StackTrace()}");
                    return;
                }

                // SelectedHandChanged fires only on a real change, but PropertyChanged is raised
                // on every accepted assignment.
                var valueChanged = this.selectedHand != value;
                this.selectedHand = value;

                // Recomputed from the collection rather than kept, so it is -1 if the value is not
                // in Hands.
                this.selectedHandIndex = this.Hands.IndexOf(value);

                if (valueChanged)
                {
                    this.RaiseSelectedHandChanged();
                }

                this.RaisePropertyChanged("SelectedHand");
            }
        }

        public ICommand RemoveSelectedHandCommand { get; set; }
        public ICommand MarkSelectedHandCommand { get; set; }
        public ICommand UnmarkSelectedHandCommand { get; set; }
        public ICommand ExportAllHandsCommand { get; set; }
        public ICommand NextHandCommand { get; set; }
        public ICommand PreviousHandCommand { get; set; }
        public ICommand ShowSelectedHandHistoryCommand { get; set; }
        public ICommand FilterHandsByCurrentTableCommand { get; set; }
        public ICommand ClearFilterCommand { get; set; }
        public ICommand HandDetailsCommand { get; set; }

        /// <summary>
        /// Remove selected hand from list
        /// </summary>
        public void RemoveSelectedHandExecute()
        {
            if (this.SelectedHand == null)
                return;

            // The removed item's position decides what gets selected next.
            var selectedHandIndex = this.Hands.IndexOf(this.SelectedHand);
            if (selectedHandIndex == -1)
                return;

            this.isHandDeleteInProgress = true;
            // The flag blocks the setter during removal, so the selection is changed only once,
            // below.
            this.Hands.RemoveAt(selectedHandIndex);
            this.isHandDeleteInProgress = false;

            if (this.Hands.Count > 0)
            {
                // The item that moved into the removed slot is selected, or the new last one:
                // removing index 2 of 5 selects the new index 2, and removing index 4 of 5 selects
                // index 3. An emptied list keeps the removed item selected.
                this.SelectedHand = this.Hands[Math.Min(selectedHandIndex, Hands.Count - 1)];
            }
        }

        /// <summary>
        /// Mark selected hand
        /// </summary>
        public void MarkSelectedHandExecute()
        {
            this.isNotUpdatingMarks = true;

            if (this.selectedHand != null)
            {
                // The item is updated locally first; the flag keeps the event handler from
                // applying the change a second time.
                this.SelectedHand.IsMarked = true;
                this.markedHandsProvider.Mark(SelectedHand.Model.Hand);
            }

            this.isNotUpdatingMarks = false;
        }

        /// <summary>
        /// Unmark selected hand
        /// </summary>
        public void UnmarkSelectedHandExecute()
        {
            this.isNotUpdatingMarks = true;

            if (this.selectedHand != null)
            {
                this.SelectedHand.IsMarked = false;
                this.markedHandsProvider.Unmark(SelectedHand.Model.Hand);
            }

            this.isNotUpdatingMarks = false;
        }

        /// <summary>
        /// Show hand history of the selected hand
        /// </summary>
        public void ShowSelectedHandHistoryExecute()
        {
            if (this.SelectedHand != null)
            {
                Workflow.GetOrThrow<IShowHandHistoryService>().ShowHandHistory(this.SelectedHand.Model.Hand.HHString, true);
            }
        }

        /// <summary>
        /// The export uses the database ids when there are any, otherwise the hands in the list;
        /// with no hands in the list nothing is exported.
        /// </summary>
        public async void ExportAllHandsExecute()
        {
            if(Hands.Count > 0)
            {
                this.isLoadingHands = true;

                if (this.allAviableIds.Count > 0)
                {
                    await new ExportHandsHelper().ExportWithDialog(this.allAviableIds.Select(x => x.HandId), Workflow.Get<TournamentSummaryRepository>(), false);
                }
                else
                {
                    await new ExportHandsHelper().ExportWithDialog(Hands.Select(x => x.Model.Hand), Workflow.Get<TournamentSummaryRepository>(), false);
                }

                this.isLoadingHands = false;
            }
        }

        private async void FilterHandsByCurrentTableCommandExecute()
        {
            if (this.SelectedHand.Model.Hand == null)
                return;

            // Narrows the list to the hands that match the selected hand's table.
            await this.Hands.ApplyFilter(new ReplayerHandListFilter() { FilterByTable = true, TableFilterHand = this.SelectedHand.Model.Hand });
            if (this.Hands.Count == 0)
            {
                // An empty result after filtering is treated as an error.
                throw new InvalidOperationException("At least one hand should hit filter");
            }

            // The lambda runs before the setter, so it compares against the game number of the
            // selection made before filtering; with no match the first hand is selected.
            this.SelectedHand = this.Hands.FirstOrDefault(x => x.Model.Hand.GameNumber == this.SelectedHand.Model.Hand.GameNumber)
                                ?? this.Hands.FirstOrDefault();
        }

        private async void ClearFilterCommandExecute()
        {
            await this.Hands.ClearFilter();
            // If the list is empty after clearing, the setter rejects the null and the old
            // selection stays.
            this.SelectedHand = this.Hands.FirstOrDefault();
        }

        private void HandDetailsCommandExecute()
        {
            // With database ids and a selected hand that has a nonzero database id, the plot
            // window gets a lazy navigator over the ids that loads hands through a cache;
            // otherwise the navigator works over the hands in the list.
            if (this.allAviableIds.Count > 0 && this.SelectedHand.Model.Hand.IdInDatabase != 0)
            {
                var handIds = this.allAviableIds.Select(x => x.HandId).ToList();
                var handIdIndex = handIds.IndexOf(this.SelectedHand.Model.Hand.IdInDatabase);
                if (handIdIndex == -1)
                {
                    // The selected hand must be among the ids, or the navigator would have no
                    // start position.
                    throw new InvalidOperationException("Selected hand not found in the list");
                }

                HandPlotService.OpenHandPlotWindow(this.SelectedHand.Model.Hand, new HandPlotNavigationProviderLazy(handIds, handIdIndex, new HandsCache()));
                return;
            }

            var handList = this.Hands.Select(x => x.Model.Hand).ToList();
            // Found by reference among the hand objects in the list.
            var handIndex = handList.IndexOf(this.SelectedHand.Model.Hand);
            if (handIndex == -1)
            {
                throw new InvalidOperationException("Selected hands not found in the list");
            }

            HandPlotService.OpenHandPlotWindow(this.SelectedHand.Model.Hand, new HandPlotNavigationProvider(handList, handIndex));
        }

        public void OnSelectedHandChanged(ReplayerHandListItemViewModel hand)
        {
            // The setter recomputes the index too; the recompute below also covers a null hand,
            // which the setter rejects while the index becomes -1.
            this.SelectedHand = hand;

            if (hand != null)
            {
                this.selectedHandIndex = this.Hands.IndexOf(hand);
            }
            else
            {
                this.selectedHandIndex = -1;
            }
        }

        private void RaiseSelectedHandChanged()
        {
            // Subscribers receive the item model, not the view model.
            this.SelectedHandChanged?.Invoke(SelectedHand.Model);
        }

        private void SelectedHandOnMarked(Hand selectedHand)
        {
            var selectedHandViewModel = GetViewModelFrom(selectedHand);

            // Events for hands not in this list are ignored.
            if (selectedHandViewModel != null && isNotUpdatingMarks == false)
                selectedHandViewModel.IsMarked = true;
        }

        private void SelectedHandOnUnmarked(Hand selectedHand)
        {
            ReplayerHandListItemViewModel selectedHandViewModel = GetViewModelFrom(selectedHand);

            if (selectedHandViewModel != null && isNotUpdatingMarks == false)
                selectedHandViewModel.IsMarked = false;
        }

        private ReplayerHandListItemViewModel GetViewModelFrom(ReplayerHandListItem hand)
        {
            // Matches by model reference.
            return this.Hands.FirstOrDefault(x => x.Model == hand);
        }

        private ReplayerHandListItemViewModel GetViewModelFrom(Hand hand)
        {
            // Matches by game number and room, not by reference, so a hand object from elsewhere
            // finds its item.
            return this.Hands.FirstOrDefault(x => x.Model.Hand.GameNumber == hand.GameNumber && x.Model.Hand.Room == hand.Room);
        }

        private ReplayerHandListItemViewModel GetViewModelFromTournamentSummaryId(int handId)
        {
            return this.Hands.FirstOrDefault(x => x.Model.Hand.IdInDatabase == handId);
        }

        /// <summary>
        /// With 3 hands, index 1 allows next (3 &gt; 2) and index 2 does not; index -1 allows next
        /// whenever there are hands, which moves to index 0.
        /// </summary>
        public bool IsNextHandAvailable => this.Hands.Count > this.selectedHandIndex + 1;
        public bool IsPreviousHandAvailable => this.Hands.Count > 0 && this.selectedHandIndex > 0;

        public void OnPreviousHand()
        {
            // The index is changed before indexing and depends on the command's check that the
            // move is allowed.
            this.selectedHandIndex--;
            OnSelectedHandChanged(this.Hands[this.selectedHandIndex]);
        }

        public void OnNextHand()
        {
            this.selectedHandIndex++;
            OnSelectedHandChanged(this.Hands[this.selectedHandIndex]);
        }

        private bool HandFilterByGameNumberPredicate(ReplayerHandListItemViewModel x)
        {
            // Compares by game number only, against the current selection.
            return x.Model.Hand.GameNumber == this.SelectedHand.Model.Hand.GameNumber;
        }
    }
}
