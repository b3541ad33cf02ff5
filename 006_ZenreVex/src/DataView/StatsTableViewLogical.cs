/*
 * Builds the logical grid for one player's stats table in a HUD or popup and keeps track of which
 * cells are currently displayed. The constructor screens each cell against the statistics
 * prohibition and, in a HUD, against its display options. ProcessCellsToShow then drops empty
 * cells, and addCellToShow wraps each remaining cell's content view in a border placed at the
 * cell's column and row. OnDynamicDisplayDataChanged, OnPlayerFolded and OnPlayerFoldRollback
 * later move cells between ShownCells and NotShownCells, remove or add the matching child views,
 * and set RequiresUpdate. GetRootView and the child overrides map this logical grid onto a WPF
 * Grid, which may be wrapped in a ClippingBorder.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.LogicalTree.Helpers;
using ZenreVex.Model;
using ZenreVex.Model.Interfaces;
using ZenreVex.ParseAndProcess;
using ZenreVex.Telemetry;
using MaterialDalronexDesign;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The table's layout, sizes and children are held by the GridLogical base; this class decides
    /// which cells become children.
    /// </summary>
    public class StatsTableViewLogical : GridLogical
    {
        private readonly StatisticsViewData statViewData;
        private readonly StatisticsViewContext statViewContext;
        /// <summary>
        /// The setter only replaces the reference. Columns, Rows and both cell collections are
        /// built from the table passed to the constructor and are not rebuilt from a later value,
        /// although GetRootView and OnDynamicDisplayDataChanged read the current StatTable.
        /// </summary>
        private StatsTable statsTable;

        public StatsTable StatTable
        {
            get { return statsTable; }
            set { statsTable = value; }
        }

        /// <summary>
        /// These minimums are applied only outside the HUD; in a HUD, GetRootView uses 0 for both.
        /// </summary>
        public const double MinColumnWidth = 15;
        public const double MinRowHeight = 10;

        /// <summary>
        /// Maps each displayed cell to the BorderLogical built for it in addCellToShow. Removing an
        /// entry without also removing that border from Children leaves its view on screen.
        /// </summary>
        public Dictionary<StatsTableCell, FrameworkElementLogical> ShownCells;
        /// <summary>
        /// Cells that are held back, either by the constructor's filters, by ProcessCellsToShow's
        /// removal callback, or after being hidden by dynamic data or a fold in the replayer.
        /// </summary>
        public List<StatsTableCell> NotShownCells;

        /// <summary>
        /// Set only by OnPlayerFolded when it removes at least one cell, and cleared by
        /// OnPlayerFoldRollback.
        /// </summary>
        public bool HasRemovedCellsDueToPlayerFold { get; private set; } = false;

        /// <summary>
        /// The cells of the table for one player: cells whose display options miss, or that are
        /// not shown while statistics are prohibited, wait in NotShownCells.
        /// </summary>
        public StatsTableViewLogical(StatsTable statsTable, StatisticsViewData statViewData, StatisticsViewContext statViewContext)
        {
            this.statsTable = statsTable;
            this.statViewData = statViewData;
            this.statViewContext = statViewContext;
            ShownCells = new Dictionary<StatsTableCell, FrameworkElementLogical>();
            NotShownCells = new List<StatsTableCell>();

            // Every column and row is auto-sized, with one entry per column and row of the table.
            for (int column = 0; column < statsTable.ColumnCount; column++)
                Columns.Add(GridLength.Auto);
            for (int row = 0; row < statsTable.RowCount; row++)
                Rows.Add(GridLength.Auto);

            var cellsToShow = new List<StatsTableCell>();

            foreach (StatsTableCell cell in statsTable.Cells)
            {
                // Because && binds tighter than ||, a cell is held back either when statistics are
                // prohibited and its content does not implement the allowed interface, or, only in
                // a HUD, when it has display options that miss. Cells with null DisplayOptions are
                // never screened by the second test.
                if (statViewContext.IsStatisticsProhibited && !(cell.Content is IShoudBeShownIfStatisticsProhibited) ||
                    statViewContext.IsHud && cell.DisplayOptions != null && !HitsDisplayOptions(cell))
                {
                    NotShownCells.Add(cell);
                    continue;
                }

                cellsToShow.Add(cell);
            }

            // Cells passing the filters still go through the empty-content rules; those rejected
            // are appended to NotShownCells. Cells whose Column or Row lie outside the table reach
            // neither collection.
            ProcessCellsToShow(cellsToShow, statsTable, addCellToShow, NotShownCells.Add);
        }

        /// <summary>
        /// At the start of a hand only the start options are checked; once actions exist, both the
        /// initial and the dynamic options must hit (as for the HUD's stat page items).
        /// </summary>
        private bool HitsDisplayOptions(StatsTableCell cell)
        {
            var hand = statViewData.CurrentHand;
            var player = statViewData.PlayerInHand;

            // With no current hand or player there is nothing to test the options against, so the
            // cell counts as a hit and is shown.
            if (hand == null || player == null)
                return true;

            if (hand.IsInInitialState)
                return DisplayOptionsHelper.HitsOnHandStart(hand, player, hand.HeroPlayer, cell.DisplayOptions, statViewData.HandsCount,
                    !statViewData.IsReg, statViewData.GameTypeStatData, cell.ContentFilterId ?? 0);

            return DisplayOptionsHelper.HitsInitialOptions(hand, player, hand.HeroPlayer, cell.DisplayOptions, statViewData.HandsCount,
                       !statViewData.IsReg, statViewData.GameTypeStatData, cell.ContentFilterId ?? 0) &&
                   DisplayOptionsHelper.HitsDynamicOptions(cell.DisplayOptions, statViewData.PlayerDynamicDisplayData);
        }

        /// <summary>
        /// Decides, for each cell inside the table bounds, whether it is handed to handleCellToShow
        /// or handleCellToRemove. Cells with non-default content are always shown. Outside table
        /// mode, every default-content cell is removed. In table mode, a default cell stays only if
        /// both its row and its column hold a non-default cell. For example, with non-default cells
        /// at (column 0, row 0) and (column 1, row 1), the default cell at (1, 0) stays to fill the
        /// grid, because column 1 and row 0 are both marked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ProcessCellsToShow(List<StatsTableCell> cells, StatsTable statsTable, Action<StatsTableCell> handleCellToShow, Action<StatsTableCell> handleCellToRemove)
        {
            try
            {
                bool[] isRowSelected = null;
                bool[] isColumnSelected = null;

                if (statsTable.DisplayAsTableInHud)
                {
                    isRowSelected = new bool[statsTable.RowCount];
                    isColumnSelected = new bool[statsTable.ColumnCount];

                    // First pass: mark every row and column that holds at least one non-default
                    // cell.
                    foreach (StatsTableCell cell in cells.Where(x => x.Column < statsTable.ColumnCount && x.Row < statsTable.RowCount))
                    {
                        if (!cell.IsContentDefault())
                        {
                            isColumnSelected[cell.Column] = true;
                            isRowSelected[cell.Row] = true;
                        }
                    }
                }

                foreach (StatsTableCell cell in cells.Where(x => x.Column < statsTable.ColumnCount && x.Row < statsTable.RowCount))
                {
                    if (cell.IsContentDefault())
                    {
                        // When DisplayAsTableInHud is false, the two arrays are null. They are
                        // never indexed because || stops at the first true test.
                        if (!statsTable.DisplayAsTableInHud || !isRowSelected[cell.Row] || !isColumnSelected[cell.Column])
                        {
                            handleCellToRemove(cell);
                            continue;
                        }
                    }
                    // A null handler lets OnDynamicDisplayDataChanged run the rules only to learn
                    // which cells would be removed.
                    if (handleCellToShow != null)
                        handleCellToShow(cell);
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                // The exception ends the loop. Cells handled before it keep their outcome, and the
                // rest are neither shown nor removed.
                LogSessions.Hud.LogException("IndexOutOfRangeException in StatsTableViewLogical.ProcessCellsToShow", ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void addCellToShow(StatsTableCell cell)
        {
            // For a text cell with blank text this returns null, and that null is passed to the
            // BorderLogical unchanged.
            FrameworkElementLogical contentView = GetContentLogicalView(cell, statViewData, statViewContext);

            BorderLogical borderView = (BorderLogical)new BorderLogical(contentView)
            {
                // The background defaults to "Transparent". No border brush is set when the
                // thickness is the default.
                Background = cell.Background?.Value?.Background ?? "Transparent",
                BorderBrush = cell.BorderThickness.IsDefault() ? null : cell.Border?.Value?.Brush,
                BorderThickness = cell.BorderThickness.ToThickness(),

            }.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);

            // A content view that supplies its own popup helper takes precedence; otherwise a
            // helper is built from the content when the content supports popup assignment.
            if (contentView is IAssignPopupHelper)
            {
                borderView.AssignPopupHelper = contentView as IAssignPopupHelper;
            }
            else if (cell.Content is IPopupAssignable)
            {
                borderView.AssignPopupHelper = new AssignPopupHelper(cell.Content as IPopupAssignable, statViewData, statViewContext);
            }

            // Special layout applies only when the cell has a background template, a content
            // filter whose PackId contains "h2nofficial", and a template whose name contains
            // "Primary". In that case the border takes the cell's alignment and the content gets a
            // margin of 4, 4, 4, 2.
            if (cell.Background != null && cell.Background.TemplateId != 0 && cell.ContentFilterId.HasValue)
            {
                var filter = cell.ContentFilterId.Value.GetEntity<Filter>();
                bool isTithtSpecialFilter = filter?.PackId?.Contains("h2nofficial") ?? false;

                if (isTithtSpecialFilter)
                {
                    Template<CellBackground> template = cell.Background.TemplateId.GetEntity<Template<CellBackground>>();
                    if (template != null && template.Name.Contains("Primary"))
                    {
                        borderView.VerticalAlignment = cell.VerticalAlignment;
                        borderView.HorizontalAlignment = cell.HorizontalAlignment;
                        borderView.FirstChild.Margin = new Thickness(4, 4, 4, 2);
                    }
                }
            }

            // The border becomes a child before it is recorded. When the same cell arrives twice,
            // ShownCells keeps the first border, a warning is logged, and a telemetry event is
            // sent once.
            AddLogicalChild(borderView);

            if (!ShownCells.ContainsKey(cell))
                ShownCells.Add(cell, borderView);
            else
            {
                LogSessions.Main.LogWarning($"Two links to the same cell in StatsTable : Col = {cell.Column}, Row = {cell.Row}");
                Telemetric.TrackEventOnce("Two links to the same cell in StatsTable");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDynamicDisplayDataChanged(PlayerDynamicDisplayData displayData)
        {
            // Views already taken out of the visual tree ignore further data changes.
            if (IsRemovedFromVisualTree)
                return;

            List<StatsTableCell> cellsToHide = new List<StatsTableCell>();

            // Only shown cells that have display options can be hidden here. The dictionary is
            // changed after this loop, because removing entries while enumerating it would throw.
            foreach (var shownCell in ShownCells.Where(x => x.Key.DisplayOptions != null && DisplayOptionsHelper.HitsDynamicOptions(x.Key.DisplayOptions, displayData) ==
                false))
            {
                Children.Remove(shownCell.Value);
                cellsToHide.Add(shownCell.Key);
            }

            if (cellsToHide.Count > 0)
            {
                // Any hidden cell means the rendered view must be refreshed.
                RequiresUpdate = true;
            }

            List<StatsTableCell> cellsToAdd = new List<StatsTableCell>();

            // Cells with default content are never brought back by this method.
            foreach (StatsTableCell hiddenCell in NotShownCells.Where(x => !x.IsContentDefault()))
            {
                if (hiddenCell.DisplayOptions != null)
                {
                    // check that player not folded for displayOptions without dynamic options
                    bool canBeShown = hiddenCell.DisplayOptions.HasDynamicOpitons() ||
                        (statViewContext.IsReplayer && ConfigHudGeneral.I.HideHudIfFolded && !displayData.IsFolded);

                    if (canBeShown && DisplayOptionsHelper.HitsDynamicOptions(hiddenCell.DisplayOptions, displayData) &&
                        DisplayOptionsHelper.HitsInitialOptions(statViewData.CurrentHand, statViewData.PlayerInHand, statViewData.CurrentHand.HeroPlayer, hiddenCell.DisplayOptions, statViewData.HandsCount, !statViewData.IsReg, statViewData.GameTypeStatData, hiddenCell.ContentFilterId ?? 0))
                    {
                        cellsToAdd.Add(hiddenCell);
                        continue;
                    }
                }

                // Cells not taken above come back only in the replayer, only when they have no
                // display options, and only when folded HUDs are hidden and the player is not
                // folded. These are the cells OnPlayerFolded parked in NotShownCells.
                if (!statViewContext.IsReplayer)
                    continue;

                if (hiddenCell.DisplayOptions != null || !ConfigHudGeneral.I.HideHudIfFolded || displayData.IsFolded)
                    continue;

                cellsToAdd.Add(hiddenCell);
            }

            // The hidden cells are moved only now, so that the candidates chosen above did not
            // include cells hidden in this same call.
            foreach (var cell in cellsToHide)
            {
                ShownCells.Remove(cell);
                NotShownCells.Add(cell);
            }

            if (cellsToAdd.Count > 0)
            {
                // A dry run over the shown cells plus the candidates, with no show handler: any
                // candidate the empty-content rules would remove is dropped from cellsToAdd. Union
                // keeps each cell once.
                ProcessCellsToShow(ShownCells.Keys.Union(cellsToAdd).ToList(), StatTable, null,
                cell =>
                {
                    cellsToAdd.Remove(cell);
                });

                if (cellsToAdd.Count > 0)
                {
                    // addCellToShow records each cell in ShownCells, so it is also taken out of
                    // NotShownCells to keep it in one collection only.
                    RequiresUpdate = true;

                    foreach (var cell in cellsToAdd)
                    {
                        addCellToShow(cell);
                        NotShownCells.Remove(cell);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasCellsToShowAfterFold()
        {
            // Only displayed cells are checked, so after OnPlayerFolded this reports whether any
            // cell survived the fold.
            return ShownCells.Any(x => x.Key.Content is IShouldBeShownAfterFold);
        }

        public bool HasCellsToShowIfStatisticsProhibited
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ShownCells.Any(x => x.Key.Content is IShoudBeShownIfStatisticsProhibited);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPlayerFolded()
        {
            // The list is a snapshot, which lets entries be removed from ShownCells inside the
            // loop below.
            List<KeyValuePair<StatsTableCell, FrameworkElementLogical>> cellsToRemove =
                    ShownCells.Where(x => !(x.Key.Content is IShouldBeShownAfterFold)).ToList();

            foreach (KeyValuePair<StatsTableCell, FrameworkElementLogical> shouldBeRemoved in cellsToRemove)
            {
                Children.Remove(shouldBeRemoved.Value);

                ShownCells.Remove(shouldBeRemoved.Key);
                // Only in the replayer are removed cells parked for a later return. Elsewhere they
                // leave both collections, so neither a rollback nor a data change brings them
                // back.
                if (statViewContext.IsReplayer)
                    NotShownCells.Add(shouldBeRemoved.Key);
                HasRemovedCellsDueToPlayerFold = true;
            }

            if (cellsToRemove.Count > 0)
            {
                RequiresUpdate = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPlayerFoldRollback(PlayerDynamicDisplayData displayData)
        {
            HasRemovedCellsDueToPlayerFold = false;
            // Clears the flag and then reruns the dynamic checks, which restore parked cells whose
            // options now hit.
            OnDynamicDisplayDataChanged(displayData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FrameworkElementLogical GetContentLogicalView(StatsTableCell cell, StatisticsViewData data, StatisticsViewContext context)
        {
            // The first matching content type wins. Range research reports get no nickname, notes
            // icon or hands counter, and a postflop diagram is skipped when restrictions apply.
            // Unmatched content falls through to an empty GridLogical, while a blank text cell
            // returns null instead.
            if (cell.Content is NicknameCellContent && !statViewContext.IsRangeResearchReport)
                return new NicknameCellContentViewLogical((NicknameCellContent)cell.Content, data, context) { Margin = GetPadding(cell) }.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            else if (cell.Content is CashWinRateCellContent)
                return new CashWinRateViewLogical((CashWinRateCellContent)cell.Content, data, context) { Margin = GetPadding(cell)}.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            else if (cell.Content is TextCellContent)
            {
                var textCellContent = cell.Content as TextCellContent;

                // With a color-range dependency id of 0 the shared data is used as it is.
                // Otherwise a clone carries the stat data for that id, or null when there is no
                // game-type stat data.
                if (!string.IsNullOrWhiteSpace(textCellContent.Text))
                    return new TextCellContentViewLogical(textCellContent, textCellContent.ColorRangesDependancyId == 0 ? data : data.Clone().WithStatData(data.GameTypeStatData?.GetStatData(textCellContent.ColorRangesDependancyId)), context) { Margin = GetPadding(cell) }.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
                return null;
            }
            else if (cell.Content is StatCellContent<Filter>)
                return new FilterCellContentViewLogical(cell.Content as StatCellContent, data, context, cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan) { Margin = GetPadding(cell) }.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            else if (cell.Content is StatCellContent<ExpressionStat>)
                return new ExpressionStatCellContentViewLogical(cell.Content as StatCellContent<ExpressionStat>, data, context) { Margin = GetPadding(cell) }.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            else if (cell.Content is BadgeCellContent)
                return new BadgeCellContentViewLogical(cell.Content as BadgeCellContent, data.PlayerAliasKey, data.GameTypeOption, context, data).SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            else if (cell.Content is PostflopDiagramCellContent && !statViewContext.IsRestrictionsApplied)
                return new PostflopDiagramViewLogical((PostflopDiagramCellContent)cell.Content, data.Clone().WithStatData(data.GameTypeStatData?.GetStatData((cell.Content as PostflopDiagramCellContent).FilterId)), context)
                {
                    // Each spanned column adds 25 to the minimum width, so a span of 3 gives 75.
                    // The minimum height per spanned row comes from configuration and differs
                    // between HUD and popup.
                    MinWidth = cell.ColumnSpan * 25,
                    MinHeight = cell.RowSpan * (context.IsHud ? ConfigPostflopDiagram.I.MinHeightPerCellInHud : ConfigPostflopDiagram.I.MinHeightPerCellInPopup)
                }.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            else if (cell.Content is NotesIconCellContent && !statViewContext.IsRangeResearchReport)
                return new NotesIconViewLogical(data, context).SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            else if (cell.Content is HandsCounterCellContent && !statViewContext.IsRangeResearchReport)
                return new HandsCounterViewLogical((HandsCounterCellContent)cell.Content, data, context).SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            else if (cell.Content is EffStacksizeCellContent)
                return new EffStacksizeViewLogical((SystemStatCellContent)cell.Content, data, context) { Margin = GetPadding(cell)}.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            else if (cell.Content is EffStacksizeVsHeroCellContent)
                return new EffStacksizeVsHeroViewLogical((SystemStatCellContent)cell.Content, data, context) { Margin = GetPadding(cell) }.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            else if (cell.Content is StacksizeCellContent)
                return new StacksizeViewLogical((SystemStatCellContent)cell.Content, data, context) { Margin = GetPadding(cell) }.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
            return new GridLogical();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            // A HUD table that is not shown as a table uses a StackingGrid. Table mode and popups
            // use a plain Grid.
            Grid grid = statViewContext.IsHud && !StatTable.DisplayAsTableInHud ? new StackingGrid() : new Grid();

            Columns.ForEach(x => grid.ColumnDefinitions.Add(x.ToColumnDefinition().WithMinWidth(statViewContext.IsHud ? 0 : MinColumnWidth)));
            Rows.ForEach(x => grid.RowDefinitions.Add(x.ToRowDefinition().WithMinHeight(statViewContext.IsHud ? 0 : MinRowHeight)));

            // A HUD table in table mode is wrapped in a ClippingBorder with a corner radius of 2.
            // The child overrides below unwrap it to reach the grid.
            if (StatTable.DisplayAsTableInHud && statViewContext.IsHud)
            {
                return new ClippingBorder() { CornerRadius = new CornerRadius(2), Child = grid };
            }

            return grid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView is ClippingBorder ? ((ClippingBorder)rootView).Child.Cast<Grid>() : rootView.Cast<Grid>()).Children.Add(child);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView is ClippingBorder ? ((ClippingBorder)rootView).Child.Cast<Grid>() : rootView.Cast<Grid>()).Children.Remove(child);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            return (rootView is ClippingBorder ? ((ClippingBorder)rootView).Child.Cast<Grid>() : rootView.Cast<Grid>()).Children.Cast<FrameworkElement>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCellsString()
        {
            string text = null;

            // Writes shown cells row by row, separated by two spaces, matching each border's own
            // Row and Column. A spanning cell appears only at its starting position, and a row
            // with no shown cells adds no line break.
            for (int row = 0; row < Rows.Count; row++)
            {
                List<FrameworkElementLogical> cellsInRow = ShownCells.Values.Where(x => x.Row == row).ToList();

                if (cellsInRow.Count <= 0) continue;

                for (int column = 0; column < Columns.Count; column++)
                {
                    FrameworkElementLogical shownCell = cellsInRow.FirstOrDefault(x => x.Column == column);
                    if (shownCell == null)
                        continue;

                    // The border's content is printed rather than the border itself. When that
                    // content is null, "Emty " is written in its place.
                    if (shownCell is BorderLogical)
                        shownCell = ((BorderLogical)shownCell).FirstChild;
                    if (shownCell != null)
                        text += shownCell + "  ";
                    else
                        text += "Emty ";
                }

                text += "\n";
            }

            // When no cell was written, text is still null and the placeholder is returned.
            return text ?? "no_shown_cells";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Thickness GetPadding(StatsTableCell cell)
        {
            // With a custom HUD gap, the X gap is the left padding and the Y gap, reduced by 3,
            // the top; gaps of 2 and 5 give a left padding of 2 and a top padding of 2. The
            // cell's own padding is ignored in that case.
            if (ConfigHudGeneral.I.CustomGapBetweenStats && statViewContext.IsHud)
                return new Thickness(ConfigHudGeneral.I.GapBetweenStatsX, ConfigHudGeneral.I.GapBetweenStatsY - 3, 0, 0);

            // Without a custom HUD gap, the cell's own padding is used.
            return cell.Padding.ToThickness();
        }
    }
}
