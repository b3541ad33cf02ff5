/*
 * Renders one filter-stat cell of a statistics table as a WPF TextBlock. The constructor stores
 * the cell's grid position and resolves the filter. Update then turns the stat data and config
 * into display strings, opacities, font colors and the flags for the vs-hero value. UpdateRootView
 * builds text runs from those fields, and GetRootView creates the TextBlock. Two
 * FiltersDataChangedEventAggregator subscriptions call OnFilterDataChanged, which recomputes
 * everything, and OnColoraDependancyFilterDataChanged, which only recolors; both set
 * RequiresUpdate. AssignPopup reads the same state to attach hover or click popups.
 */
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.LogicalTree.Helpers;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class FilterCellContentViewLogical : FrameworkElementLogical, IAssignPopupHelper
    {
        /// <summary>
        /// The four path ids hold column, row, columnSpan and rowSpan in that order. They are read
        /// only when building the StatNoteMarkerVisibilityController in UpdateRootView.
        /// </summary>
        private readonly int _pathId1;
        private readonly int _pathId2;
        private readonly int _pathId3;
        private readonly int _pathId4;
        /// <summary>
        /// Resolved once in the constructor and may be null; Update, AssignPopup and ToString all
        /// check for that.
        /// </summary>
        private readonly Filter _filter;
        public FontOptions Font;
        public FontOptions VsHeroFont;
        public string StatValueString;
        public bool ShowOpportunities;
        public int Opportunities;
        public FontOptions OpportunitiesFontOptions;
        public bool ShowVsHeroStatValue;
        public bool SubstituteByVsHero;
        public bool ShowVsHeroOpportunities;
        public string StatValueStringVsHero;
        public int OpportunitiesVsHero;

        private StatCellContent _statCellContent;
        private StatisticsViewData _data;
        private StatisticsViewContext _context;
        private double Opacity;
        private double _vsHeroOpacity;
        /// <summary>
        /// True when restrictions are applied and the filter depends on the board or on hole cards.
        /// It blanks the stat data in Update and suppresses the default popups in AssignPopup.
        /// </summary>
        private bool _isRestrictedByFilter;

        /// <summary>
        /// The cell of the filter stat at (column, row) with its spans; the spans and position also
        /// place the stat's note marker.
        /// </summary>
        public FilterCellContentViewLogical(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context, int column, int row, int columnSpan, int rowSpan)
        {
            _pathId1 = column;
            _pathId2 = row;
            _pathId3 = columnSpan;
            _pathId4 = rowSpan;
            _filter = statCellContent.EntityId.GetEntity<Filter>();
            Opacity = 1;
            _vsHeroOpacity = 1;
            // Update runs before the subscriptions, so every field a callback reads is already set
            // when one arrives.
            Update(statCellContent, data, context);
            // Keyed by this stat's entity id, player alias and game type; the callback recomputes
            // the whole cell.
            Workflow.Get<FiltersDataChangedEventAggregator>().Subscribe(statCellContent.EntityId, data.PlayerAliasKey, data.GameTypeOption?.GameType, this, x => x.OnFilterDataChanged());
            // Keyed by ColorRangesDependancyId, the stat whose value chooses this cell's color;
            // the callback only recolors the fonts.
            Workflow.Get<FiltersDataChangedEventAggregator>().Subscribe(statCellContent.ColorRangesDependancyId, data.PlayerAliasKey, data.GameTypeOption?.GameType, this, x => x.OnColoraDependancyFilterDataChanged());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
        {
            _statCellContent = statCellContent;
            _data = data;
            _context = context;
            // Font comes from Clone() rather than the shared options because its Foreground is
            // reassigned below. VsHeroFont is a second copy, underlined to mark the vs-hero value.
            Font = (statCellContent.FontOptions ?? FontOptions.Default).Clone();
            VsHeroFont = Font.Clone();
            VsHeroFont.IsUnderlined = true;
            VerticalAlignment = statCellContent.VerticalAlignment;
            HorizontalAlignment = statCellContent.HorizontalAlignment;

            _isRestrictedByFilter = _context.IsRestrictionsApplied && _filter != null && (_filter.DependsOnBoard() || _filter.DependsOnHoleCardsPs());
            // When restricted, statData is forced to null, so the cell falls into the "--" branch
            // below.
            StatData statData = _isRestrictedByFilter ? null : data.GameTypeStatData?.GetStatData(statCellContent.EntityId);

            // Three cases show "--" dimmed: no data, no filter, or a locked filter whose pack is
            // not purchased. On the first Update the other display fields keep their defaults
            // (false, 0). UpdateRootView then takes its plain branch and shows only "--".
            if (statData == null || _filter == null || (_filter.IsLocked && !context.IsPackPurchased(_filter.PackId)))
            {
                StatValueString = "--";
                Opacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
            }
            else
            {
                // Small samples are dimmed. For example, with MaxOppsToEnableStatOpacity at 10 and
                // 7 opportunities, Opacity drops to StatOpacityInCaseOfSmallSample.
                if (statData.Opportunities < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity)
                {
                    Opacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
                }

                StatValue statValue = StatValueHelper.GetStatValue(statData.Cases, statData.Opportunities);
                StatValueString = StatValueHelper.AddPrecedingZeroIfNeeded(statValue.ValueString, context);
                Opportunities = statValue.Opps;
                // The opportunity count is shown only when it is at most MaxOppsToShowOpps. In a
                // HUD the ShowOpportunities config must also be on; outside a HUD the threshold
                // alone decides.
                ShowOpportunities = statValue.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps && (!context.IsHud || ConfigHudDataView.I.ShowOpportunities);
                OpportunitiesFontOptions = new FontOptions
                {
                    FontSize = ConfigDataViewGeneral.I.OppsFontSize,
                    Foreground = ConfigDataViewGeneral.I.OppsForegroundBrush
                };

                StatValue autoVsHeroStatValue = statData.VsHeroStatValue(context.HeroId);
                // Shows the vs-hero value beside the main value when it exists, the cell does not
                // opt out, the HUD or popup config enables it, and it has at least the configured
                // minimum opportunities.
                ShowVsHeroStatValue = autoVsHeroStatValue.Value.HasValue && !_statCellContent.DoNotShowVsHeroStatInScopes && (context.IsHud ? ConfigHudDataView.I.ShowAutoVsHero : ConfigPopupDataView.I.ShowAutoVsHero)
                                      && autoVsHeroStatValue.Opps >= (context.IsHud ? ConfigHudDataView.I.MinOppsToShowAutoVsHero : ConfigPopupDataView.I.MinOppsToShowAutoVsHero);
                OpportunitiesVsHero = autoVsHeroStatValue.Opps;
                if (OpportunitiesVsHero < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity)
                {
                    _vsHeroOpacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
                }

                // Substitution replaces the main value entirely and never happens in hero
                // statistics mode. Its minimum opportunity threshold is separate from the one
                // above. Both flags can be true, and UpdateRootView checks SubstituteByVsHero
                // first, so substitution wins.
                SubstituteByVsHero = !_context.IsHerosStatisticsMode && autoVsHeroStatValue.Value.HasValue && !_statCellContent.DoNotSubstituteByVsHeroStat && (context.IsHud ? ConfigHudDataView.I.ShowAutoVsHero : ConfigPopupDataView.I.ShowAutoVsHero)
                                     && autoVsHeroStatValue.Opps >= (context.IsHud ? ConfigHudDataView.I.MinOppsToSubstituteByAutoVsHero : ConfigPopupDataView.I.MinOppsToSubstituteByAutoVsHero);
                ShowVsHeroOpportunities = autoVsHeroStatValue.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps && (!context.IsHud || ConfigHudDataView.I.ShowOpportunities);
                StatValueStringVsHero = StatValueHelper.AddPrecedingZeroIfNeeded(autoVsHeroStatValue.ValueString, context);
            }

            // With a dependency id of 0, the color comes from this stat's own value. Under
            // restrictions only the first two ranges are used. Otherwise the color comes from the
            // dependency stat's value, and recoloring is skipped entirely under restrictions. In
            // every case, "?? Foreground" keeps the existing color when GetColor returns null.
            if (statCellContent.ColorRanges != null && statCellContent.ColorRanges.Count > 0)
            {
                if (statCellContent.ColorRangesDependancyId == 0)
                {
                    Font.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApplied ? statCellContent.ColorRanges.Take(2).ToList() : statCellContent.ColorRanges, statData?.StatValue?.Value) ?? Font.Foreground;
                    VsHeroFont.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApplied ? statCellContent.ColorRanges.Take(2).ToList() : statCellContent.ColorRanges, statData?.VsHeroStatValue(context.HeroId)?.Value) ?? VsHeroFont.Foreground;
                }
                else if (!context.IsRestrictionsApplied)
                {
                    Font.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApplied ? statCellContent.ColorRanges.Take(2).ToList() : statCellContent.ColorRanges, data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ?? Font.Foreground;
                    VsHeroFont.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApplied ? statCellContent.ColorRanges.Take(2).ToList() : statCellContent.ColorRanges, data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ?? VsHeroFont.Foreground;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            // rootView must be a TextBlock, or the cast throws. Clearing Inlines keeps repeated
            // updates from piling up runs.
            var textBlock = (TextBlock) rootView;
            textBlock.Inlines.Clear();
            // No note marker controller is attached in range research reports.
            if (!_context.IsRangeResearchReport)
            {
                StatNoteMarkerVisibilityController.SetStatNoteMarkerVisibilityController(textBlock, new StatNoteMarkerVisibilityController(textBlock, _data, _statCellContent.EntityId, _pathId1, _pathId2, _pathId3, _pathId4));
            }
            // There are three layouts: the substituted vs-hero value with its count; the main
            // value with optional count and bracketed vs-hero part; or plain text. Example: "25",
            // 8 opportunities, scopes on, vs-hero "30" with 5 renders as 25(8)(30(5)).
            if (SubstituteByVsHero)
            {
                textBlock.Inlines.Add(new Run(" " + StatValueStringVsHero).WithFontOptions(VsHeroFont).WithForegroundOpacity(_vsHeroOpacity));

                if (ShowVsHeroOpportunities)
                {
                    textBlock.Inlines.Add(new Run(OpportunitiesVsHero.ToString(CultureInfo.InvariantCulture)).WithFontOptions(OpportunitiesFontOptions).WithForegroundOpacity(_vsHeroOpacity));
                }
            }
            else if (ShowOpportunities || ShowVsHeroStatValue)
            {
                textBlock.Inlines.Add(new Run(StatValueString).WithFontOptions(Font).WithForegroundOpacity(Opacity));
                if (ShowOpportunities)
                {
                    // Concatenating null yields an empty string, so with scopes off only the
                    // digits are added, in the smaller opportunities font.
                    textBlock.Inlines.Add(new Run((ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null) +
                                                  Opportunities.ToString(CultureInfo.InvariantCulture) +
                                                  (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null))
                        .WithFontOptions(OpportunitiesFontOptions).WithForegroundOpacity(Opacity));
                }

                if (ShowVsHeroStatValue)
                {
                    textBlock.Inlines.Add(new Run("(").WithFontOptions(Font).WithForegroundOpacity(_vsHeroOpacity));
                    textBlock.Inlines.Add(new Run(StatValueStringVsHero).WithFontOptions(VsHeroFont)
                        .WithForegroundOpacity(_vsHeroOpacity));

                    if (ShowVsHeroOpportunities)
                    {
                        textBlock.Inlines.Add(new Run((ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null) +
                                                      OpportunitiesVsHero.ToString(CultureInfo.InvariantCulture) +
                                                      (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null))
                            .WithFontOptions(OpportunitiesFontOptions)
                            .WithForegroundOpacity(_vsHeroOpacity));
                    }

                    textBlock.Inlines.Add(new Run(")").WithFontOptions(Font).WithForegroundOpacity(_vsHeroOpacity));
                }
            }
            else
            {
                // Setting Text replaces the inlines with one plain value.
                textBlock.Text = StatValueString;
                textBlock.WithFontOptions(Font);
                // Rebuilds the foreground from its string form with Opacity applied, falling back
                // to the default foreground string when none is set.
                textBlock.Foreground = (textBlock.Foreground?.ToString() ?? FontOptions.Default.Foreground).ToBrush(Opacity);
            }

            return textBlock;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            // UpdateRootView fills the block first, so Font is final when LineHeight is read.
            var textBlock = new TextBlock();
            UpdateRootView(textBlock);
            textBlock.LineHeight = Font.FontSize;
            // BlockLineHeight makes every line exactly Font.FontSize tall, whatever the sizes of
            // the opportunity runs.
            textBlock.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;

            return this.SetProperties(textBlock);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AssignPopup(FrameworkElement element)
        {
            // The assigned popup opens on hover unless click mode is configured. Click mode is
            // handled separately at the end. Otherwise the default popups apply unless the cell is
            // restricted.
            if (_statCellContent.IsPopupAssigned && _statCellContent.AssignedPopupId != 0 && !ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
            {
                var popupTreeController = new PopupTreeController(element, () => AssignedPopupWindow(), ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
            }
            else if (!_isRestrictedByFilter)
            {
                // Default popups appear only when there is no assigned popup or
                // HideDefaultPopupIfAssigned is off.
                if (_statCellContent.AssignedPopupId == 0 || !ConfigStatsPopupGeneral.I.HideDefaultPopupIfAssigned)
                {
                    // Opportunities is still 0 when the cell showed "--" on its first Update, so
                    // the filter's description popup is offered instead of the stat popup.
                    if (Opportunities != 0)
                    {
                        var popupTreeController1 = new PopupTreeController(element, () => FilterStatPopupWindow(), ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
                    }
                    else if (_filter != null)
                    {
                        var popupTreeController2 = new PopupTreeController(element, () => FilterDescriptionPopupWindow(), ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
                    }
                }
            }

            if (_statCellContent.IsPopupAssigned && _statCellContent.AssignedPopupId != 0 && ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
            {
                StatsTableCellPopupHelper.AssignPopupOnClick(element,
                    _statCellContent.AssignedPopupId,
                    _data,
                    _context.Clone(x => x.IsHud = false,
                        x => x.IsAssignedPopup = true));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnColoraDependancyFilterDataChanged()
        {
            // Recolors from the dependency stat's current value. The fonts change only when a
            // color is found and differs from either font's foreground.
            string color = ColorRangesHelper.GetColor(_statCellContent.ColorRanges, _data.GameTypeStatData?.GetStatData(_statCellContent.ColorRangesDependancyId)?.StatValueDouble());
            if (color != null && (color != Font.Foreground || color != VsHeroFont?.Foreground))
            {
                Font.Foreground = color;
                if (VsHeroFont != null)
                {
                    VsHeroFont.Foreground = color;
                }
                RequiresUpdate = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnFilterDataChanged()
        {
            // When _data carries no StatData, a clone holding this stat's data is passed, and
            // Update stores that clone as _data for later calls.
            Update(_statCellContent, _data.StatData != null ? _data : _data.Clone().WithStatData(_data.GameTypeStatData?.GetStatData(_statCellContent.EntityId)), _context);
            RequiresUpdate = true;
        }


        /// <summary>
        /// Produces debug text such as "25 30h[name]", or "30h[name]" when substituted; "h" marks
        /// the vs-hero value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            string text;
            if (SubstituteByVsHero)
            {
                text = StatValueStringVsHero + "h";
            }
            else
            {
                text = StatValueString + " " + (ShowVsHeroStatValue ? StatValueStringVsHero + "h" : null);
            }
            text = text + "[" + (_filter != null ? _filter.Name : "null") + "]";

            return text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Window AssignedPopupWindow()
        {
            // Returns no window for a HUD with popups disabled. The popup gets a cloned context
            // marked non-HUD and assigned.
            return _context.IsHud && ConfigHudGeneral.I.DisablePopups ? null : StatsTableCellPopupHelper.GetAssignedPopupWindow(
                _statCellContent.AssignedPopupId,
                _data,
                _context.Clone()
                     .Do(x =>
                         {
                             x.IsHud = false;
                             x.IsAssignedPopup = true;
                         }));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Window FilterStatPopupWindow()
        {
            // The popup receives a clone of the data holding this stat's StatData and a context
            // marked non-HUD.
            return _context.IsHud && ConfigHudGeneral.I.DisablePopups ? null : StatsTableCellPopupHelper.GetFilterStatPopupWindow(
                _statCellContent,
                _data.Clone().WithStatData(_data.GameTypeStatData.GetStatData(_statCellContent.EntityId)),
                _context.Clone(x => { x.IsHud = false; }));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Window FilterDescriptionPopupWindow()
        {
            // Wraps the filter's description view in a popup that moves with the left or right
            // mouse and closes on right click.
            return _context.IsHud && ConfigHudGeneral.I.DisablePopups ? null : PopupWindow.Create(_filter.GetDescriptionView(true)).ToMoveWindowByLeftMouse(true).ToMoveByRightMouse(true).ToCloseOnRightClick(true, null);
        }
    }
}
