/*
 * Builds tournament reports whose rows are groups of the filtered tournaments, plus one that lists
 * the tournaments singly. Every grouped report uses the same GetRows. Each subclass only chooses a
 * group policy, and optionally a sorter and a row title converter. While rows are filled, each
 * tournament is added both to its row and to one running total, which comes back as newTotal.
 * Amounts are in the main currency.
 */
using System.Collections.Generic;
using System.Threading;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A report whose rows total the player's tournaments per group (a tournament type, a buy-in, a
    /// room): each row's winnings, places and tournaments, and the total of all rows, in the main
    /// currency.
    /// </summary>
    public abstract class TournamentsReportViewModel : RowsReportViewModel<TournamentWinningsRow, TournamentsWinData>
    {
        protected TournamentsReportViewModel(ReportTypes type, ICustomSorter sorter = null, IReportRowTitleConverter rowTitleConverter = null)
            : base(type, true, sorter, rowTitleConverter)
        {
        }

        /// <summary>
        /// Called anew on every GetRows, so each refresh groups with its own policy instance.
        /// </summary>
        protected abstract ITournamentSummaryGroupPolicy CreateGroupPolicy();

        protected override List<TournamentWinningsRow> GetRows(CancellationToken token, out TournamentsWinData newTotal)
        {
            ITournamentSummaryGroupPolicy policy = CreateGroupPolicy();
            var total = new TournamentsWinData();
            // Each tournament's group key comes from the policy. The first tournament of a group
            // creates its row through the factory, and every tournament is then added to its row
            // by the accumulator.
            List<TournamentWinningsRow> rows = GetGroupRows(GetFilteredTournaments(token), x => policy.GetGroup(x.Summary, x.TournamentInfo),
                group => new TournamentWinningsRow
                {
                    Title = group,
                    TounamentsIds = new List<long>(),
                    WinningsData = new TournamentsWinData(),
                    PlacesData = new TournamentsPlacesData { PlaceCounts = new int[12] },
                    Currency = ConfigCurrencies.I.MainCurrency
                },
                (row, tournament) =>
                {
                    // Ids are kept per row in the order the tournaments are met.
                    row.TounamentsIds.Add(tournament.Summary.TournamentId);
                    row.WinningsData.Add(tournament.Summary, tournament.TournamentInfo, tournament.Currency);
                    row.PlacesData.AddPlace(tournament.Summary.Place);
                    // The total is fed in the same step as the row, so it always equals the sum
                    // over all grouped tournaments, whatever group they fell in.
                    total.Add(tournament.Summary, tournament.TournamentInfo, tournament.Currency);
                },
                row => row.Title);
            newTotal = total;
            return rows;
        }
    }

    public class TournamentsResultsReportViewModel : TournamentsReportViewModel
    {
        /// <summary>
        /// Groups by tournament type and orders the rows with TournamentTypeSorter.
        /// </summary>
        public TournamentsResultsReportViewModel() : base(ReportTypes.TournamentsResults, new TournamentTypeSorter())
        {
        }

        protected override ITournamentSummaryGroupPolicy CreateGroupPolicy() => new TournamentTypeReportGroupPolicy();
    }

    public class BuyInsReportViewModel : TournamentsReportViewModel
    {
        /// <summary>
        /// Groups by buy-in; rows get their own sorter and a title converter.
        /// </summary>
        public BuyInsReportViewModel() : base(ReportTypes.BuyIns, new BuyinReportSorter(), new BuyinsReportRowTitleConverter())
        {
        }

        protected override ITournamentSummaryGroupPolicy CreateGroupPolicy() => new BuyInGroupPolicy();
    }

    public class RoomsTournamentsReportViewModel : TournamentsReportViewModel
    {
        /// <summary>
        /// Groups by room, with neither a custom sorter nor a title converter.
        /// </summary>
        public RoomsTournamentsReportViewModel() : base(ReportTypes.Rooms)
        {
        }

        protected override ITournamentSummaryGroupPolicy CreateGroupPolicy() => new RoomsTournamentsReportGroupPolicy();
    }

    /// <summary>
    /// The player's tournaments one by one, the newest first, with their total.
    /// </summary>
    public class LastTournamentsReportViewModel : RowsReportViewModel<LastTournamentsReportRow, TournamentsWinData>
    {
        public LastTournamentsReportViewModel() : base(ReportTypes.LastTournaments, true, null, null)
        {
        }

        protected override List<LastTournamentsReportRow> GetRows(CancellationToken token, out TournamentsWinData newTotal)
        {
            List<LastTournamentsReportRow> tournaments = GetFilteredTournaments(token);
            // The total is summed over every filtered tournament before the order is changed.
            // Summation does not depend on order.
            newTotal = new TournamentsWinData();
            foreach (LastTournamentsReportRow tournament in tournaments)
                newTotal.Add(tournament.Summary, tournament.TournamentInfo, tournament.Currency);

            // Reverse flips the filtered list in place. When that list runs oldest first, the rows
            // come out newest first.
            tournaments.Reverse();
            return tournaments;
        }
    }
}
