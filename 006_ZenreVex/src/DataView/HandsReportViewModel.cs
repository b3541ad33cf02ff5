using System.Collections.Generic;
using System.Threading;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A report whose rows total the player's hands per group (a position, a room, a stack size
    /// ...): each row's winnings and hands, and the total of all rows. Cash amounts are in the main
    /// currency, tournament amounts in chips.
    /// </summary>
    public abstract class HandsReportViewModel : RowsReportViewModel<WinningsReportRow, WinningsData>
    {
        protected HandsReportViewModel(ReportTypes type, bool isTourney, ICustomSorter sorter = null, IReportRowTitleConverter rowTitleConverter = null)
            : base(type, isTourney, sorter, rowTitleConverter)
        {
        }

        /// <summary>
        /// A new policy for each update, as a policy may follow the hands in their order.
        /// </summary>
        protected abstract IReportGroupPolicy CreateGroupPolicy();

        protected override List<WinningsReportRow> GetRows(CancellationToken token, out WinningsData newTotal)
        {
            IReportGroupPolicy policy = CreateGroupPolicy();
            WinningsData total = NewWinningsData();
            List<WinningsReportRow> rows = GetGroupRows(GetFilteredHands(token), policy.GetGroup,
                group => new WinningsReportRow { Title = group, WinningsData = NewWinningsData(), ReportHandDatas = new List<ReportHandData>() },
                (row, hand) =>
                {
                    row.WinningsData.Add(hand);
                    row.ReportHandDatas.Add(hand);
                    total.Add(hand);
                },
                row => row.Title);
            newTotal = total;
            return rows;
        }

        private WinningsData NewWinningsData()
        {
            return IsTourney ? new WinningsData { AmountUnits = AmountUnits.Chip } : WinningsData.InMainCurrency();
        }
    }

    /// <summary>
    /// Six-max positions: the early seats of a full ring join UTG and MP.
    /// </summary>
    public class PositionsReportViewModel : HandsReportViewModel
    {
        public PositionsReportViewModel(bool isTourney) : base(ReportTypes.Positions, isTourney, new PositionsReportSorter())
        {
        }

        protected override IReportGroupPolicy CreateGroupPolicy() => new PositionsReportPolicy();
    }

    public class PositionsFullRingReportViewModel : HandsReportViewModel
    {
        public PositionsFullRingReportViewModel() : base(ReportTypes.PositionsFullRing, false, new PositionsReportSorter())
        {
        }

        protected override IReportGroupPolicy CreateGroupPolicy() => new PositionsFullRingReportPolicy();
    }

    /// <summary>
    /// Rows by the number of tables played at once.
    /// </summary>
    public class MultiTableReportViewModel : HandsReportViewModel
    {
        public MultiTableReportViewModel() : base(ReportTypes.MultiTable, false, new FishCountReportSorter())
        {
        }

        protected override IReportGroupPolicy CreateGroupPolicy() => new MultiTableReportPolicy();
    }

    public class RoomsReportViewModel : HandsReportViewModel
    {
        public RoomsReportViewModel() : base(ReportTypes.Rooms, false)
        {
        }

        protected override IReportGroupPolicy CreateGroupPolicy() => new RoomsReportPolicy();
    }

    /// <summary>
    /// Rows by game type: limit, stake, table size, fast and cap tables.
    /// </summary>
    public class ResultsReportViewModel : HandsReportViewModel
    {
        public ResultsReportViewModel() : base(ReportTypes.Results, false, new ResultsReportSorter())
        {
        }

        protected override IReportGroupPolicy CreateGroupPolicy() => new ResultsReportPolicy();
    }

    public class FishCountReportViewModel : HandsReportViewModel
    {
        public FishCountReportViewModel() : base(ReportTypes.FishCount, false, new FishCountReportSorter())
        {
        }

        protected override IReportGroupPolicy CreateGroupPolicy() => new FishCountReportPolicy();
    }

    public class StackSizesReportViewModel : HandsReportViewModel
    {
        public StackSizesReportViewModel(bool isTourney) : base(ReportTypes.StackSizes, isTourney, new StacksizeReportSorter(), new StacksizeReportRowTitleConverter())
        {
        }

        protected override IReportGroupPolicy CreateGroupPolicy() => new StacksizeReportPolicy();
    }

    public class BbAmountReportViewModel : HandsReportViewModel
    {
        public BbAmountReportViewModel() : base(ReportTypes.BbAmount, false)
        {
        }

        protected override IReportGroupPolicy CreateGroupPolicy() => new BbAmountReportPolicy();
    }
}
