namespace ZenreVex.DataView
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using global::Common;
    using Common;
    using DataModel;
    using Database;
    using HandList;

    /// <summary>
    /// One tab of HandsTabsViewModel: a titled list of hands, shown for the focused player and
    /// sorted by date or by net won as the sort direction set on it says. The hands are read from
    /// the database when the list is first asked for.
    /// </summary>
    public class HandsTabViewModel : ObservableObject
    {
        private readonly List<ReportHandData> hands;
        private readonly IFocusedPlayerProvider focusedPlayerProvider;
        private ObservableCollection<HandInTabsData> handsInTab;
        private bool isSelected;

        public HandsTabViewModel(string header, List<ReportHandData> hands, IFocusedPlayerProvider focusedPlayerProvider)
        {
            Header = header;
            this.hands = hands;
            this.focusedPlayerProvider = focusedPlayerProvider;
        }

        /// <summary>
        /// Raised with this tab when it becomes the selected one.
        /// </summary>
        public event Action<HandsTabViewModel> Selected;

        public string Header { get; }

        public ListSortDirection? DatePlayerSortDirection { get; set; }

        public ListSortDirection? NetWonSortDirection { get; set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
                if (value)
                {
                    Selected?.Invoke(this);
                }
            }
        }

        public ObservableCollection<HandInTabsData> Hands => handsInTab ?? (handsInTab = LoadHands());

        /// <summary>
        /// Cash amounts are in the main currency, tournament ones in chips; the EV net won adds the
        /// all-in EV difference.
        /// </summary>
        private ObservableCollection<HandInTabsData> LoadHands()
        {
            var rows = hands.Select(data => new {Data = data, Hand = HandsFromDatabaseProvider.GetHand(data.HandId)})
                            .Where(x => x.Hand != null)
                            .Select(x => new HandInTabsData
                            {
                                HandViewProps = HandViewProps.Create(x.Hand).Player(focusedPlayerProvider).Build(),
                                NetWon = InMainCurrency(x.Data, x.Data.AmountWon),
                                EvNetWon = InMainCurrency(x.Data, x.Data.AmountWon + x.Data.AllInEvDiff),
                                Heroname = focusedPlayerProvider?.GetFocusedPlayer(x.Hand).Nickname
                            })
                            .ToList();

            if (DatePlayerSortDirection.HasValue)
            {
                rows.Sort(new HandsInTabDatePlayerSorter {SortDirection = DatePlayerSortDirection.Value}.Compare);
            }
            else if (NetWonSortDirection.HasValue)
            {
                rows.Sort(new HandsInTabNetWonSorter {SortDirection = NetWonSortDirection.Value}.Compare);
            }

            return new ObservableCollection<HandInTabsData>(rows);
        }

        /// <summary>
        /// As WinningsData adds a hand: a tournament hand's chips as they are, a cash hand's cents
        /// in the main currency.
        /// </summary>
        private static double InMainCurrency(ReportHandData data, int amount)
        {
            return data.IsTourney ? amount : amount.InMainCurrency(data.Currency) / 100d;
        }
    }
}
