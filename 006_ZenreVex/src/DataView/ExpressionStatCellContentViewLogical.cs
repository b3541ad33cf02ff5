/*
 * Builds the text content of one statistics cell showing the value of an expression stat. The
 * constructor stores the cell definition, player data and view context, fills the cell with
 * Update, then subscribes to filter data changes for the player, game type and color dependency
 * stat. Update looks up the stat, evaluates its expression against the game-type data, formats the
 * number or shows "--", and picks the foreground from the color ranges. The change handler only
 * recolors the cell and flags it for refresh. GetRootView then turns the text and font options
 * into a TextBlock.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class ExpressionStatCellContentViewLogical : TextBlockLogical
    {
        ZenreVex.Model.StatCellContent<ZenreVex.Model.ExpressionStat> statCellContent;
        StatisticsViewData statisticsViewData;
        StatisticsViewContext statisticsViewContext;
        double? lastExpressionValue;
        private ExpressionStat expressionStat;

        public ExpressionStatCellContentViewLogical(StatCellContent<ExpressionStat> statCellContent, StatisticsViewData statisticsViewData, StatisticsViewContext statisticsViewContext)
        {
            this.statCellContent = statCellContent;
            this.statisticsViewData = statisticsViewData;
            this.statisticsViewContext = statisticsViewContext;
            Update();
            // The aggregator hands this instance back as x, so a filter change only recolors the
            // cell and does not evaluate the expression again.
            Workflow.Get<FiltersDataChangedEventAggregator>().Subscribe(statCellContent.ColorRangesDependancyId, statisticsViewData.PlayerAliasKey, statisticsViewData.GameTypeOption?.GameType, this, x => x.OnColoraDependancyFilterDataChanged());
        }

        public void OnColoraDependancyFilterDataChanged()
        {
            // If no range matches or the dependency stat has no data, the current foreground is
            // kept, so the check below fails and nothing is flagged.
            string foreground = ColorRangesHelper.GetColor(statCellContent.ColorRanges,
                                    statisticsViewData.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble())
                                ?? FontOptions.Foreground;
            if (foreground != null &&
                foreground != FontOptions.Foreground)
            {
                FontOptions.Foreground = foreground;
                RequiresUpdate = true;
            }
        }

        public void Update()
        {
            // A clone is taken because Foreground is changed later, and those changes must not
            // reach the cell definition's options or the defaults.
            FontOptions = (statCellContent.FontOptions ?? FontOptions.Default).Clone();

            expressionStat = statCellContent.EntityId.GetEntity<ExpressionStat>();
            var result = expressionStat != null ? expressionStat.Expression.TryEvaluate(statisticsViewData.GameTypeStatData) : null;
            // A value is shown only when all hold: the result exists and is not NaN; restrictions
            // are off or the stat depends on neither board nor hole cards; the stat is unlocked or
            // its pack was bought. Otherwise the cell shows "--".
            if (result != null &&
                !double.IsNaN(Convert.ToDouble(result, System.Globalization.CultureInfo.InvariantCulture)) &&
                (!statisticsViewContext.IsRestrictionsApplied || expressionStat == null ||
                 (!expressionStat.DependsOnBoard()) && !expressionStat.DependsOnHoleCardsPs()) &&
                (expressionStat == null || !expressionStat.IsLocked || statisticsViewContext.IsPackPurchased(expressionStat.PackId)))
            {
                if (double.IsInfinity(Convert.ToDouble(result, System.Globalization.CultureInfo.InvariantCulture)))
                    Text = "∞";
                else
                {
                    var valueDouble = Convert.ToDouble(result, System.Globalization.CultureInfo.InvariantCulture);

                    // With the option on, a value such as 99.999 that counts as almost 100 is
                    // shown as 99.
                    if (ConfigDataViewGeneral.I.Display99InsteadOf100 &&
                        valueDouble.IsAlmostEqual(100))
                            valueDouble = 99;

                    // Below the threshold one decimal is kept (12.345 becomes "12.3"); at or above
                    // it the value is rounded to a whole number (57.6 becomes "58").
                    Text = StatValueHelper.AddPrecedingZeroIfNeeded(
                        valueDouble < ConfigDataViewGeneral.I.MaxValueToDisplayOneDecimal ? Math.Round(valueDouble, 1).ToString(System.Globalization.CultureInfo.InvariantCulture) : Math.Round(valueDouble).ToString(System.Globalization.CultureInfo.InvariantCulture),
                        statisticsViewContext);
                    // Above 1000 the text is replaced by the helper's format of the value
                    // truncated to an int.
                    if (valueDouble > 1000)
                        Text = BigNumberHelper.GetFormatted((int) valueDouble);

                    if (statCellContent.ColorRanges != null &&
                        statCellContent.ColorRanges.Count > 0)
                    {
                        FontOptions.Foreground = ColorRangesHelper.GetColor(statCellContent.ColorRanges, Convert.ToDouble(result, System.Globalization.CultureInfo.InvariantCulture)) ?? FontOptions.Foreground;
                    }
                }
            }
            else
                Text = "--";

            if (statCellContent.ColorRanges != null &&
                statCellContent.ColorRanges.Count > 0)
            {
                // With restrictions on, only the first two ranges are used and the value is the
                // expression's own result, with 0 when there is none. Otherwise, a nonzero
                // dependency id colors by that other stat's value. When nothing matches, the
                // foreground stays as it was.
                FontOptions.Foreground = ColorRangesHelper.GetColor(
                    statisticsViewContext.IsRestrictionsApplied
                        ? statCellContent.ColorRanges.Take(2).ToList()
                        : statCellContent.ColorRanges,
                    statisticsViewContext.IsRestrictionsApplied || statCellContent.ColorRangesDependancyId == 0
                        ? Convert.ToDouble(result ?? 0, System.Globalization.CultureInfo.InvariantCulture)
                        : statisticsViewData.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ??
                                   FontOptions.Foreground;
            }
        }
        
        public override FrameworkElement GetRootView()
        {
            var tBlock = base.GetRootView().Cast<TextBlock>();
            // Setting LineHeight to FontSize together with BlockLineHeight stacking makes each
            // line exactly the font size tall.
            tBlock.LineHeight = tBlock.FontSize;

            // When the stat was not found, the tooltip shows the entity id instead of a name.
            tBlock.ToolTip = expressionStat?.Name ?? string.Format("Expression stat not found ({0})",
                                 statCellContent.EntityId);
            tBlock.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            return SetProperties(tBlock);
        }

        public override string ToString()
        {
            return string.Format("{0} [ES: {1}]", Text, expressionStat?.Name);
        }
    }
}
