/*
 * Builds a popup for a preflop stat: a grid of action profit, next actions and frequency, then one
 * or two preflop range diagrams, then a collapsible bet-sizing table. The constructor calls the
 * helpers in a fixed order, and each helper appends to this view, so the call order is the order
 * of the sections on screen. Every helper reads Data, Context, Filter and FilterId from the base
 * StatPopupView.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    public class PreflopStatPopupView : StatPopupView
    {
        /// <summary>
        /// The stat's values (action profit, next actions, frequency), its preflop diagram and its
        /// bet sizings.
        /// </summary>
        public PreflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context, Filter customFilter = null)
            : base(filterId, data, context, customFilter)
        {
            // The grid has five columns and four rows, and each of the four calls below gets its
            // own row index from 0 to 3.
            var grid = this.AddChild(new Grid().AddColumns(5).AddRows(4));
            AddActionProfit(double.NaN, 0, grid, 0);
            AddNextActionStats(grid, 1);
            AddNextVillainActionsConsideringLimpFilter(grid, 2);
            AddFrequency(grid, 3);
            // The returned element is not used, because CreateRootView has already attached it to
            // this view.
            CreateRootView();
            AddBetSizing();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private FrameworkElement CreateRootView()
        {
            PreflopDiagramOptions options = new PreflopDiagramOptions()
            {
                SizeId = PreflopDiagramAllowedSizes.GetMaxSize().Id,
                FilterId = FilterId
            };

            // Two diagrams appear side by side only when both config flags are set. The first uses
            // the alternative style and the second the normal style, with 16 units between them.
            // In every other case a single diagram is shown.
            if (ConfigPreflopDiagram.I.DisplayAlternativeRangeInStatInfo && ConfigPreflopDiagram.I.SeparateAlternativeRangeInStatInfo)
            {
                var viewBig = new PreflopDiagramViewLogical(options, Data, Context, false, showDiagramInAlternativeStyle: true).GetRootView().PackIntoClippingBorder(3);
                var viewSmall = new PreflopDiagramViewLogical(options, Data, Context, false, showDiagramInAlternativeStyle: false).GetRootView().PackIntoClippingBorder(3);

                var root = this
                    .AddHorizontalStackPanel()
                    .WithChildren(
                                  viewBig,
                                  viewSmall.WithMargin(left: 16)
                                 )
                    .AlignToLeft()
                    .WithMargin(top: 8);

                return root;
            }

            return this.AddChild(
                                 new PreflopDiagramViewLogical(options, Data, Context, false)
                                     .GetRootView()
                                     .PackIntoClippingBorder(3)
                                     .WithMargin(top: 8)
                                     .AlignToLeft());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddNextVillainActionsConsideringLimpFilter(Grid grid, int row)
        {
            var nextActionDataSet = Data.StatData.NextActionsStatDatas;
            // When there are no next-action data, the generic next-villain row is used instead of
            // the limp-specific one.
            if (nextActionDataSet == null)
            {
                AddNextVillActions(grid, row); 
                return;
            }
            
            bool isLimpFilter = Filter.ContainsOnlyPreflopCallActions();

            // The limp row replaces the generic one only when the filter holds nothing but preflop
            // call actions and the data set reports villain bet/check opportunities.
            if (isLimpFilter && nextActionDataSet.HasVillBetCheckOpps)
            {
                grid.AddChild(TitleTextBlock("Next Villain Actions"), 0, row);
                grid.AddChild(TitleTextBlock("RX"), 1, row).WithMargin(left: 16);
                // The values are shown as "raise/check", and the opportunity count comes from
                // NextVillOnBBAgainstLimpOpps.
                grid.AddChild(StatTextBlock($"{nextActionDataSet.NextVillOnBBRaiseAgainstLimp.ValueString}/{nextActionDataSet.NextVillOnBBCheckAgainstLimp.ValueString}",
                                            nextActionDataSet.NextVillOnBBAgainstLimpOpps), 2, row);
            }
            else
            {
                AddNextVillActions(grid, row);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddBetSizing()
        {
            // If there are no bet-sizing data or no options for this filter, nothing is added, not
            // even the header.
            if (Data.StatData.BetSizingDataSet == null)
                return;

            var options = Filter.GetBetSizingOptions();
            if (options.Count == 0)
                return;

            var grid = new Grid().AddColumns(4, GridLength.Auto, 0);
            bool headerAdded = false;
            int nextRow = 0;
            bool isFoldFilter = Filter.IsFoldFilter();

            for (int i = 0; i < options.Count; ++i)
            {
                var option = options[i];
                var ssv = Data.StatData.BetSizingDataSet.GetStatValue(option.IdShort);
                // Options with zero cases are skipped, except under a fold filter, where every
                // option gets a row.
                if (ssv.Cases == 0 && !isFoldFilter )
                    continue;

                // The expander is created only when the first row is about to be shown, so no
                // empty "Bet Sizing" section appears if every option is skipped. Its open or
                // closed state is stored in config under IsBetSizingsExpanded.
                if (!headerAdded)
                {
                    this.AddChild(grid
                                  .PackedIntoExpander(GetHeaderTextBlock("Bet Sizing"))
                                  .SaveExpansionState(ConfigPopupsOnStats.I, "IsBetSizingsExpanded"))
                        .WithMargin(top: 8);
                    headerAdded = true;
                }

                // The row counter nextRow counts only the rows that are shown, not i. For example,
                // if there are three options and the second is skipped, the shown options go in
                // rows 0 and 1.
                grid.AddRows(1);

                grid
                    .AddChild(TitleTextBlock(option.Description), 0, nextRow).AlignLeftCenter();
                // Hovering over the value cell shows a preflop diagram limited to this sizing's
                // IdShort.
                grid
                    .AddChild(StatTextBlock(ssv.ValueString, ssv.Opps), 1, nextRow)
                    .AlignLeftCenter()
                    .WithMargin(left:8)
                    .WithPreflopDiagramOnHover(new PreflopDiagramOptions(FilterId), Data, Context, false, option.IdShort);

                var nextActionDataSet = Data.StatData.BetSizingDataSet.GetNexHerosAction(option.IdShort);

                // Without a next-hero-action set, columns 2 and 3 stay empty for this row.
                if (nextActionDataSet != null)
                {
                    // FCR shows fold/call/raise and takes its opportunity count from the fold
                    // value. BX shows bet/check and takes its count from the check value.
                    grid.AddChild(StatTextBlock("→ FCR", $"{nextActionDataSet.HeroFoldsValue.ValueString}/{nextActionDataSet.HeroCallsValue.ValueString}/{nextActionDataSet.HeroRaisesValue.ValueString}",
                                                nextActionDataSet.HeroFoldsValue.Opps), 2, nextRow).WithMargin(left:8);
                    grid.AddChild(StatTextBlock("BX", $"{nextActionDataSet.HeroBetsValue.ValueString}/{nextActionDataSet.HeroChecksValue.ValueString}",
                                                nextActionDataSet.HeroChecksValue.Opps), 3, nextRow).WithMargin(left:16);
                }

                nextRow++;
            }
        }
    }
}
