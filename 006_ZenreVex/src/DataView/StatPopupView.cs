/*
 * Builds WPF popup content that shows one stat's results for the viewed player: won hand and
 * showdown rates, average action profit, hero and villain next-action splits, and frequency per
 * 10000 hands, all read from StatisticsViewData. The constructor resolves the filter, sets default
 * font options, and adds the notes view as the first child when the popup is a real player's. The
 * grid helpers place cells at fixed columns of a caller-chosen row. The other helpers append
 * horizontal panels or text blocks to this panel. Value text goes through StatTextBlock, which
 * appends an opportunities count only when that count is between 1 and the configured maximum.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class StatPopupView : StackPanel
    {
        /// <summary>
        /// Source of every shown number; the Add helpers read Data.StatData, and the frequency
        /// helpers also need Data.Psd and Data.GameTypeOption.
        /// </summary>
        protected readonly StatisticsViewData Data;
        protected readonly StatisticsViewContext Context;

        private int _filterId;
        private Filter _filter;

        /// <summary>
        /// The font options for the stats values.
        /// </summary>
        public FontOptions StatValueFontOptions;

        /// <summary>
        /// The font options for the stat titles.
        /// </summary>
        public FontOptions StatTitleFontOptions;

        /// <summary>
        /// Chosen by sign wherever a profit is shown; zero counts as positive, negative values use
        /// AmountWonNegativeFontOptions.
        /// </summary>
        public FontOptions AmountWonPositiveFontOptions;

        public FontOptions AmountWonNegativeFontOptions;

        /// <summary>
        /// Used only by GetHeaderTextBlock.
        /// </summary>
        public FontOptions HeaderFontOptions;

        /// <summary>
        /// The popup of the stat of filterId (customFilter when no filter has that id, as in a
        /// range research report) for the viewed player's data.
        /// </summary>
        public StatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context, Filter customFilter = null)
        {
            Data = data;
            Context = context;
            FilterId = filterId;
            // The looked-up filter wins, and customFilter is used only when the lookup returns
            // null, so Filter stays null if both are null.
            Filter = filterId.GetEntity<Filter>() ?? customFilter;
            // Each instance gets its own option objects; a caller that reassigns them after
            // construction affects only blocks built afterwards, not the notes view or blocks
            // already added.
            StatTitleFontOptions = new FontOptions { Foreground = "#bfbfbf", FontSize = 12 };
            StatValueFontOptions = new FontOptions { Foreground = "White", FontSize = 12, IsBold = true };
            AmountWonPositiveFontOptions = new FontOptions { Foreground = "#4caf50", FontSize = 12, IsBold = true };
            AmountWonNegativeFontOptions = new FontOptions { Foreground = "#f44336", FontSize = 12, IsBold = true };
            HeaderFontOptions = new FontOptions { Foreground = "White", FontSize = 12, IsBold = true };

            // A player's stat popup starts with his notes on the stat.
            if (!context.IsRangeResearchReport && !context.IsEditorsPreview && data.Psd != null)
                Children.Add(new StatNotesDialogView(filterId, data, context).WithMargin(0, 0, 0, 8));
        }

        public int FilterId
        {
            get => _filterId;
            set => _filterId = value;
        }

        public Filter Filter
        {
            get => _filter;
            set => _filter = value;
        }

        /// <summary>
        /// Fills columns 0 to 3 of the row: title and won-hand value in 0 and 1, then "Went to SD"
        /// and "Won at SD" each as a title/value panel indented by 16.
        /// </summary>
        protected void AddFinalStats(Grid grid, int row)
        {
            grid.AddChild(TitleTextBlock("Won Hand"), 0, row);

            grid.AddChild(StatTextBlock(Data.StatData.WonHandStatValue), 1, row);

            grid.AddHorizontalStackPanel(2, row).WithMargin(16).WithChildren(TitleTextBlock("Went to SD"),
                StatTextBlock(Data.StatData.WentToSdStatValue));

            grid.AddHorizontalStackPanel(3, row).WithMargin(16).WithChildren(TitleTextBlock("Won at SD"),
                StatTextBlock(Data.StatData.WonAtSdStatValue));
        }

        /// <summary>
        /// Appends one horizontal panel to this popup, after the notes view if present, with the
        /// titles inside the value blocks, and returns it.
        /// </summary>
        protected StackPanel AddFinalStats()
        {
            return this.AddHorizontalStackPanel().WithChildren(StatTextBlock("Won hand ", Data.StatData.WonHandStatValue),
                StatTextBlock("Went to sd ", Data.StatData.WentToSdStatValue).WithMargin(16),
                StatTextBlock("Won at sd", Data.StatData.WonAtSdStatValue).WithMargin(16));
        }

        /// <summary>
        /// Layout is title in column 0, "Total" in 1, the average in 2, then "Weak" in 3 and its
        /// average in 4.
        /// </summary>
        protected void AddActionProfit(double weakActionProfitAvg, double weakActionProfitDispersion, Grid grid, int row)
        {
            grid.AddChild(TitleTextBlock("Action Profit (evbb)"), 0, row);

            // With no cases the average would divide by zero, so "--" is shown with opps 0, which
            // also suppresses the opportunities count.
            if (Data.StatData.Cases == 0)
            {
                grid.AddChild(TitleTextBlock("Total"), 1, row).WithMargin(16);

                grid.AddChild(StatTextBlock("--", 0), 2, row);

                return;
            }

            // Average profit per case rounded to 2 places; for example, ActionProfit 12 over Cases
            // 4 gives 3, shown as " 3" in the positive colour.
            var strongActionProfit = Math.Round((double)(Data.StatData.ActionProfit / Data.StatData.Cases), 2);

            grid.AddChild(TitleTextBlock("Total"), 1, row).WithMargin(16);

            // The dispersion goes through Math.Round with no digit count, so it shows as a whole
            // number using banker's rounding (2.5 becomes 2).
            grid.AddChild(new TextBlock().WithInlines(new Run(" " + strongActionProfit.ToString(CultureInfo.InvariantCulture)).WithFontOptions(
                strongActionProfit >= 0 ? AmountWonPositiveFontOptions : AmountWonNegativeFontOptions),
                new Run(string.Format(" (±{0})", Math.Round(Data.StatData.ActionProfitDispersion))).WithFontOptions(StatValueFontOptions)), 2, row);

            // Because && binds tighter than ||, the weak columns are skipped when both weak
            // figures are almost zero, or whenever the weak average is NaN.
            if (weakActionProfitAvg.IsAlmostZero() && weakActionProfitDispersion.IsAlmostZero() || double.IsNaN(weakActionProfitAvg))
            {
                return;
            }

            grid.AddChild(TitleTextBlock("Weak"), 3, row).WithMargin(16);

            grid.AddChild(new TextBlock().WithInlines(new Run(weakActionProfitAvg.ToString(CultureInfo.InvariantCulture)).WithFontOptions(
                weakActionProfitAvg >= 0 ? AmountWonPositiveFontOptions : AmountWonNegativeFontOptions),
                new Run(string.Format(" (±{0})", Math.Round(weakActionProfitDispersion))).WithFontOptions(StatValueFontOptions)), 4, row);
        }

        /// <summary>
        /// A missing next-action set is replaced by an empty one, so nothing is added unless the
        /// hero had opportunities; column 1 is left empty.
        /// </summary>
        protected void AddNextActionStats(Grid grid, int row = 0)
        {
            var stats = Data.StatData.NextActionsStatDatas ?? new NextActionStatDataSet();

            if (stats.HasOppsOnHerosAction())
            {
                grid.Add(TitleTextBlock("Next actions"), 0, row);

                // Fold/call/raise values are joined with slashes, and the opportunities count is
                // taken from the folds value only.
                grid.AddHorizontalStackPanel(2, row).WithMargin(16).WithChildren(TitleTextBlock("FCR"), StatTextBlock($"{stats.HeroFoldsValue.ValueString}/{stats.HeroCallsValue.ValueString}/{stats.HeroRaisesValue.ValueString}", stats.HeroFoldsValue.Opps));

                grid.AddHorizontalStackPanel(3, row).WithMargin(16).WithChildren(TitleTextBlock("BX"), StatTextBlock($"{stats.HeroBetsValue.ValueString}/{stats.HeroChecksValue.ValueString}", stats.HeroChecksValue.Opps));
            }
        }

        /// <summary>
        /// Returns a detached empty StackPanel when there is nothing to show, so callers always get
        /// a panel but only the filled one is added to this popup.
        /// </summary>
        protected StackPanel AddNextActionStats()
        {
            var stats = Data.StatData.NextActionsStatDatas ?? new NextActionStatDataSet();

            if (stats != null && stats.HasOppsOnHerosAction())
            {
                return this.AddHorizontalStackPanel().WithChildren(TitleTextBlock("Next actions : FCR"),
                StatTextBlock($"{stats.HeroFoldsValue.ValueString}/{stats.HeroCallsValue.ValueString}/" +
                $"{stats.HeroRaisesValue.ValueString}", stats.HeroFoldsValue.Opps).WithMargin(8),
                TitleTextBlock("BX").WithMargin(16),
                StatTextBlock($"{stats.HeroBetsValue.ValueString}/{stats.HeroChecksValue.ValueString}"
                    , stats.HeroChecksValue.Opps).WithMargin(8));
            }

            return new StackPanel();
        }

        protected TextBlock TitleTextBlock(string text)
        {
            return text.ToTextBlock(StatTitleFontOptions).AlignLeftCenter();
        }

        protected Run TitleInline(string text)
        {
            return text.ToRun(StatTitleFontOptions);
        }

        protected TextBlock StatTextBlock(StatValue statValue)
        {
            return StatTextBlock(statValue.ValueString, statValue.Opps);
        }

        /// <summary>
        /// The count is appended only for 0 &lt; opps &lt;= MaxOppsToShowOpps; if that setting were
        /// 100, opps 40 would show and opps 0 or 150 would not, so callers pass 0 to hide it.
        /// </summary>
        protected TextBlock StatTextBlock(string statValue, long opps)
        {
            var textBlock = new TextBlock();

            textBlock.Inlines.Add(GetStatValueInline(statValue));

            if (opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps && opps > 0)
            {
                textBlock.Inlines.Add(GetOppsInline(opps));
            }

            return textBlock.AlignLeftCenter();
        }

        /// <summary>
        /// The title run is placed directly before the value run, whose leading space separates the
        /// two.
        /// </summary>
        protected TextBlock StatTextBlock(string statTitle, string statValue, long opps)
        {
            var textBlock = new TextBlock();

            textBlock.Inlines.Add(statTitle.ToRun(StatTitleFontOptions));
            textBlock.Inlines.Add(GetStatValueInline(statValue));

            if (opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps && opps > 0)
            {
                textBlock.Inlines.Add(GetOppsInline(opps));
            }

            return textBlock.AlignLeftCenter();
        }

        protected TextBlock StatTextBlock(string title, StatValue statValue)
        {
            return StatTextBlock(title, statValue.ValueString, statValue.Opps);
        }

        /// <summary>
        /// The leading space keeps the value apart from any title or inline placed before it.
        /// </summary>
        protected Run GetStatValueInline(string statValue)
        {
            return (" " + statValue).ToRun(StatValueFontOptions);
        }

        /// <summary>
        /// Renders " (40)" when IsOpportunitiesInScopes is set and " 40" otherwise, since
        /// concatenating null adds nothing; colour and size come from the general data-view config.
        /// </summary>
        protected Run GetOppsInline(long opps)
        {
            return new Run { Text = 
                       " " +
                       (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null) +
                       opps +
                       (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null),

                Foreground = BrushCache.Default.GetBrush(ConfigDataViewGeneral.I.OppsForegroundBrush),
                FontSize = ConfigDataViewGeneral.I.OppsFontSize,
                FontFamily = FontProvider.Arial
            };
        }

        /// <summary>
        /// ToUpper with no culture argument uses the current culture.
        /// </summary>
        protected TextBlock GetHeaderTextBlock(string title)
        {
            return title.ToUpper().ToTextBlock(HeaderFontOptions);
        }

        /// <summary>
        /// Unlike the hero version, a null set is not replaced, so nothing is added then; columns
        /// follow the same 0 to 4 layout as AddActionProfit.
        /// </summary>
        protected void AddNextVillActions(Grid grid, int row)
        {
            var stats = Data.StatData.NextActionsStatDatas;

            if (stats != null && stats.HasOppsOnVillsAction())
            {
                grid.AddChild(TitleTextBlock("Next Villain Actions"), 0, row);

                grid.AddChild(TitleTextBlock("FCR"), 1, row).WithMargin(16);

                grid.AddChild(StatTextBlock($"{stats.VillFoldsValue.ValueString}/{stats.VillCallsValue.ValueString}/" +
                                            $"{stats.VillRaisesValue.ValueString}",
                    stats.VillFoldsValue.Opps), 2, row);

                grid.AddChild(TitleTextBlock("BX"), 3, row).WithMargin(16);

                grid.AddChild(StatTextBlock($"{stats.VillBetsValue.ValueString}/{stats.VillChecksValue.ValueString}", stats.VillChecksValue.Opps), 4, row);
            }
        }

        /// <summary>
        /// Rate = count * 10000.0 / hands for the current game type, rounded to 2 places; 30 cases
        /// in 12000 hands gives 25. The 10000.0 literal forces floating division, so a zero hand
        /// count yields Infinity or NaN rather than an exception.
        /// </summary>
        protected void AddFrequency(Grid grid, int row)
        {
            grid.AddChild(TitleTextBlock("Frequency (per 10000 hands)"), 0, row);

            grid.AddChild(TitleTextBlock("Cases"), 1, row).WithMargin(16);

            grid.AddChild(
                StatTextBlock(Math.Round(Data.StatData.Cases * 10000.0 / Data.Psd.GetHandsCount(Data.GameTypeOption.Id), 2)
                    .ToString(CultureInfo.InvariantCulture), 0), 2, row);

            grid.AddChild(TitleTextBlock("Opportunities"), 3, row).WithMargin(16);

            grid.AddChild(
                StatTextBlock(Math.Round(Data.StatData.Opportunities * 10000.0 / Data.Psd.GetHandsCount(Data.GameTypeOption.Id), 2)
                    .ToString(CultureInfo.InvariantCulture), 0), 4, row);
        }

        /// <summary>
        /// Appends a single sentence block to this popup, such as " 25 cases and  40 opportunities
        /// per 10000 hands", using the same rate formula as the grid version.
        /// </summary>
        protected void AddFrequency()
        {
            this.AddChild(new TextBlock().WithInlines(GetStatValueInline(Math.Round(Data.StatData.Cases * 10000.0 / Data.Psd.GetHandsCount(Data.GameTypeOption.Id), 2)
                    .ToString(CultureInfo.InvariantCulture)), TitleInline(" cases and "),
                GetStatValueInline(Math.Round(Data.StatData.Opportunities * 10000.0 / Data.Psd.GetHandsCount(Data.GameTypeOption.Id), 2)
                    .ToString(CultureInfo.InvariantCulture)), TitleInline(" opportunities per 10000 hands")));
        }

        /// <summary>
        /// Adds title and value cells at column and column + 1, and returns the value block so the
        /// caller can change its text or colour later.
        /// </summary>
        public TextBlock AddActionProfitDetail(string title, double actionProfit, Grid grid, int column, int row)
        {
            // Grows the grid with Auto-height rows until the target row exists; with 2 rows and
            // row 3, two rows are added.
            if (grid.RowDefinitions.Count <= row)
            {
                grid.AddRows(row + 1 - grid.RowDefinitions.Count, GridLength.Auto);
            }

            grid.AddChild(TitleTextBlock(title), column, row).WithMargin(column == 0 ? 0 : 16);

            TextBlock tblActionProfit;

            // The colour is chosen from the unrounded actionProfit, while the text shows the value
            // passed through Rounded(2).
            grid.AddChild((tblActionProfit = new TextBlock { Text = actionProfit.Rounded(2).ToString(CultureInfo.InvariantCulture) }
                                  .WithFontOptions(actionProfit >= 0 ? AmountWonPositiveFontOptions : AmountWonNegativeFontOptions))
             , column + 1, row).WithMargin(16);

            return tblActionProfit;
        }
    }
}
