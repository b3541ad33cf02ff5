/*
 * Builds the hover popup for one postflop stat as a stack of WPF sections: a summary grid, a
 * per-group action-profit diagram, then optional Bet Sizing and Boards expanders. The constructor
 * computes the weak groups' average action profit and its spread from the diagram data before any
 * section is added. Each expander row pairs a stat cell with its own diagram filtered to that bet
 * sizing or board group. Sections are added in constructor order, so their order on screen follows
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
	public class PostflopStatPopupView : StatPopupView
	{
		private readonly int comparativeColumn;
		/// <summary>
		/// Translucent white shared by every popup instance, used for the thin rows between bet
		/// sizings.
		/// </summary>
		public static Brush SeparatorBrush = "#26ffffff".ToBrush();
		private readonly bool forComparativeReport;

		/// <summary>
		/// The stat's values (action profit with its weak groups' part, next actions, frequency),
		/// its postflop diagram with each group's action profit, then its bet sizings and boards.
		/// </summary>
		public PostflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context, Filter customFilter = null)
			: base(filterId, data, context, customFilter)
		{
			// With no Filter there is no diagram data, so the weak-profit figures fall back to
			// their empty values and the diagram block is skipped.
			var diagramData = Filter == null ? null : Data.StatData.GetPostlopDiagramDataProxy(Filter, Data.IsOmaha, null, !Context.IsRangeResearchReport, forComparativeReport);
			// Pools the per-hand action profits of every weak group into one list.
			var weakProfits = diagramData?.ListCellDataProxies.Where(x => x.FilterGroup != null && x.FilterGroup.IsWeak).SelectMany(x => x.ActionProfitsInHands).ToList() ?? new List<double>();
			double weakAverage = weakProfits.Count == 0 ? double.NaN : weakProfits.Average();
			// Population standard deviation: profits [1, 3] give average 2 and sqrt(((1-2)² +
			// (3-2)²) / 2) = 1. An empty list gives NaN average and 0 dispersion, and rounding
			// keeps NaN.
			double weakDispersion = weakProfits.Count == 0 ? 0 : Math.Sqrt(weakProfits.Average(x => (x - weakAverage) * (x - weakAverage)));

			// Five columns and three rows; the three summary sections below take rows 0, 1 and 2.
			var grid = this.AddChild(new Grid().AddColumns(5).AddRows(3));
			AddActionProfit(Math.Round(weakAverage, 2), weakDispersion, grid, 0);
			AddNextActionStats(grid, 1);
			AddFrequency(grid, 2);

			if (diagramData != null)
			{
				this.AddChild(ActionProfitGridHeader()).WithMargin(0, 8, 0, 0);
				this.AddChild(ActionProfitGrid(diagramData.ListCellDataProxies.Select(x => x.FilterGroup).ToList(), () => diagramData, () => new Grid().AddColumns(4))).WithMargin(0, 8, 0, 0);
			}

			BetSizingSection();
			BoardsSection();
		}
		
		private Grid ActionProfitGrid(List<FilterGroup> filterGroups, Func<PostflopDiagramDataProxy> getDiagramProxy, Func<Grid> getActionProfitGrid, int startRow = 0)
		{
			// Calls the two factories right away and passes their results on.
			return ActionProfitGridG(filterGroups, getDiagramProxy(), getActionProfitGrid(), startRow);
		}

		private Grid ActionProfitGridG(List<FilterGroup> filterGroups, PostflopDiagramDataProxy actionProfitDataProxy, Grid actionProfitGrid, int startRow = 0)
		{
			// Non-weak and weak groups keep separate row counters, so both columns fill downward
			// from startRow on their own.
			int gridRow = startRow;
			int grid2ndColRow = startRow;
			
			// aggregations
			foreach (var filterGroup in filterGroups.NotNull().Where(f => !f.IsWeak))
			{
				var apd = actionProfitDataProxy.GetCellDataProxy(filterGroup.Id);

				// Groups with no cell data or no hit hands get no row, so the remaining rows stay
				// contiguous.
				if (apd == null || apd.ListHitedHandsIds.Count == 0)
					continue;

				AddActionProfitDetail(
					filterGroup.Abbreviation,
					apd.ActionProfitAverage,
					actionProfitGrid,
					0, // column
					gridRow);

				++gridRow;
			}

			// weak hands (excluded from aggregations)
			foreach (var filterGroup in filterGroups.NotNull().Where(f => f.IsWeak))
			{
				var apd = actionProfitDataProxy.GetCellDataProxy(filterGroup.Id);

				if (apd == null || apd.ListHitedHandsIds.Count == 0)
					continue;

				AddActionProfitDetail(
					filterGroup.Abbreviation,
					apd.ActionProfitAverage,
					actionProfitGrid,
					2, // column
					grid2ndColRow);

				++grid2ndColRow;
			}

			return actionProfitGrid;
		}

		private void BetSizingSection()
		{
			// Returns before any expander is built when the filter has no sizing options or no
			// sizing data exists.
			var sizingIds = Filter.GetBetSizingOptions();

			if (sizingIds.Count == 0)
				return; 

			if (Data.StatData.BetSizingDataSet == null ||
				Data.StatData.BetSizingDataSet.Datas.Length == 0)
				return;
			if (sizingIds.Count <= 0)
				return;

			var headerGrid = new Grid().AddColumns(5);
			// The expander is added only on the first sizing that will be shown, so an all-skipped
			// list leaves no empty header.
			bool expanderAdded = false;

			int gridRow = 0;
			int sizingRow = 0;

			bool isFold = Filter.IsFoldFilter();

			for (int i = 0; i < sizingIds.Count; i++)
			{
				var betSizingOption = sizingIds[i];

				var statValue = Data.StatData.BetSizingDataSet.GetStatValue(betSizingOption.IdShort);
				// Fold filters list sizings even with zero cases; other filters skip them.
				if (statValue.Cases == 0 && !isFold)
					continue;

				if (!expanderAdded)
				{
					this.AddChild(headerGrid.PackedIntoExpander(GetHeaderTextBlock("Bet Sizing")).SaveExpansionState(ConfigPopupsOnStats.I, "IsBetSizingsExpanded").WithMargin(0, 8, 0, 0));
					expanderAdded = true;
				}

				// A separator goes before every shown sizing except the first, only under
				// restrictions, and uses the same row counter. For three sizings that gives
				// content rows 0, 2, 4 and separators at 1 and 3.
				if (sizingRow != 0 && Context.IsRestrictionsApplied)
				{
					headerGrid.AddRows(1);
					headerGrid.AddChild(new Separator() { Height = 1, Background = SeparatorBrush }.WithMargin(0, 4, 0, 4), 0, gridRow++, columnSpan: 5);
				}
				sizingRow++;

				headerGrid.AddRows(1);
				headerGrid
					.AddChild(TitleTextBlock(betSizingOption.Description), 0, gridRow)
					.AlignLeftCenter();

				// Column 1 shows the sizing's stat; hovering opens a diagram limited to hands with
				// this bet sizing id.
				headerGrid
					.AddChild(StatTextBlock(statValue.ValueString, statValue.Opps), 1, gridRow)
					.AlignLeftCenter()
					.WithMargin(8, 0)
					.WithPostflopDigramOnHover(
						Data.StatData.GetPostlopDiagramDataProxy(Filter, Data.IsOmaha, x => x.BetSizingId == betSizingOption.IdShort, !Context.IsRangeResearchReport, forComparativeReport),
						Context,
						new SingleFocusedPlayerProvider(Data.Player),
						Context.NoteGroups,
						comparativeColumn,
						null);

				headerGrid
					.AddChild(ActionProfitGridHeader(false, betSizingOption.IdShort), 2, gridRow)
					.WithMargin(16, 0);

				var actionValue = Data.StatData.BetSizingDataSet.GetNexHerosAction(betSizingOption.IdShort);

				// FCR in column 3 reads fold/call/raise with the fold value's opportunities; BX in
				// column 4 reads bet/check with the check value's opportunities.
				if (actionValue != null && actionValue.HasOpps)
				{
					headerGrid.AddChild(
						StatTextBlock(
							"→ FCR",
							string.Format("{0}/{1}/{2}", actionValue.HeroFoldsValue.ValueString, actionValue.HeroCallsValue.ValueString, actionValue.HeroRaisesValue.ValueString),
							actionValue.HeroFoldsValue.Opps), 3, gridRow)
						.WithMargin(8, 0, 0, 0);

					headerGrid.AddChild(
						StatTextBlock(
							"BX",
							string.Format("{0}/{1}", actionValue.HeroBetsValue.ValueString, actionValue.HeroChecksValue.ValueString),
							actionValue.HeroChecksValue.Opps), 4, gridRow)
						.WithMargin(16, 0, 0, 0);
				}
				
				gridRow++;
			}
		}

		private void BoardsSection()
		{
			var boardGroups = Filter.GetBoardGroupIds();
			if (boardGroups.Count == 0)
				return;

			var headerGrid = new Grid().AddColumns(5);

			// Unlike bet sizings, this expander is added as soon as any board group id exists,
			// even if every row is skipped later.
			this.AddChild(headerGrid.PackedIntoExpander(GetHeaderTextBlock("Boards")).SaveExpansionState(ConfigPopupsOnStats.I, "IsBoardsExpanded").WithMargin(0, 8, 0, 0));

			int gridRow = 0;

			for (int i = 0; i < boardGroups.Count; i++)
			{
				// Ids that do not resolve to a FilterGroup are skipped.
				var boardGroup = boardGroups[i].GetEntity<FilterGroup>();
				if (boardGroup == null)
					continue;

				// Missing stat data is replaced by an empty object, so the value check below
				// decides whether the row appears.
				var boardGroupStatData = Data.StatData.GetBoardGroupStatData(boardGroup.ShortId) ?? new BoardGroupStatData();

				var statValue = boardGroupStatData.StatValue;
				// Rows appear only with a value and at least one case; no separators are added
				// here.
				if (!statValue.Value.HasValue || statValue.Cases == 0)
					continue;

				headerGrid.AddRows(1);

				headerGrid
					.AddChild(TitleTextBlock(boardGroup.Abbreviation), 0, gridRow)
					.AlignLeftCenter();

				headerGrid
					.AddChild(StatTextBlock(statValue.ValueString, statValue.Opps), 1, gridRow)
					.AlignLeftCenter()
					.WithMargin(8, 0)
					.WithPostflopDigramOnHover(
						Data.StatData.GetPostlopDiagramDataProxy(Filter, Data.IsOmaha, x => x.BoardGroupId == boardGroup.ShortId, !Context.IsRangeResearchReport, forComparativeReport),
						Context,
						new SingleFocusedPlayerProvider(Data.Player),
						Context.NoteGroups,
						comparativeColumn,
						null);

				headerGrid
					.AddChild(ActionProfitGridHeader(false, 0, boardGroup.ShortId), 2, gridRow)
					.WithMargin(16, 0);

				var actionValue = boardGroupStatData.NextHerosActionsStatData;

				if (actionValue != null && actionValue.HasOpps)
				{
					headerGrid.AddChild(
						StatTextBlock(
							"→ FCR",
							string.Format("{0}/{1}/{2}", actionValue.HeroFoldsValue.ValueString, actionValue.HeroCallsValue.ValueString, actionValue.HeroRaisesValue.ValueString),
							actionValue.HeroFoldsValue.Opps), 3, gridRow)
						.WithMargin(8, 0, 0, 0);

					
					headerGrid.AddChild(
						StatTextBlock(
							"BX",
							string.Format("{0}/{1}", actionValue.HeroBetsValue.ValueString, actionValue.HeroChecksValue.ValueString),
							actionValue.HeroChecksValue.Opps), 4, gridRow)
						.WithMargin(16, 0, 0, 0);
				}

				gridRow++;
			}
		}

		private FrameworkElement ActionProfitGridHeader(bool isHorisontal = false, int idSize = 0, int idBoardGroup = 0)
		{
			// Sizing and board-group ids are passed to the diagram view as given; zero is the
			// default for both.
			FrameworkElement actionProfitGridHeader = new PostflopDiagramViewLogical(new PostflopDiagramCellContent { FilterId = FilterId }, Data, Context, isHorisontal, idSize, idBoardGroup).GetRootView();
			actionProfitGridHeader.Width = 300;

			// Under restrictions the header keeps its natural height; otherwise it is fixed at 20,
			// while its width is always 300.
			if (Context.IsRestrictionsApplied)
				return actionProfitGridHeader;

			actionProfitGridHeader.Height = 20;

			return actionProfitGridHeader;
		}
	}
}
