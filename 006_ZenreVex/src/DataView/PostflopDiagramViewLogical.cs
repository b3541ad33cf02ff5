/*
 * Builds the model behind one postflop diagram: it fetches the statistics proxy for a filter,
 * keeps the groups that actually have hands as render cells, and produces either a drawn diagram
 * or, when restrictions apply, a line of clickable group abbreviations. The constructor stores the
 * hero, bet sizing and board group limits and fills Cells at once; PassHand is handed to the
 * statistics layer so those limits apply while the proxy is built. Hovering a drawn cell or a text
 * run asks for the proxy again and opens a popup window with the matching hands. Cells,
 * ShowWeakHandsPercent and WeakHandsPercent are shared state: the rendered view reads them, and
 * refilling clears Cells first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.Controls.AttachedEvents;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    public class PostflopDiagramViewLogical : FrameworkElementLogical
    {
        /// <summary>
        /// Static, so every diagram instance passes the same cache to its rendered view instead of
        /// each one building its own brushes.
        /// </summary>
        public static BrushCache PostflopDigramBrushCache = new BrushCache();

        private readonly Model.PostflopDiagramCellContent _postflopDiagramCellContent;
        private readonly StatisticsViewData               _statisticsViewData;
        private readonly StatisticsViewContext            _statisticsViewContext;
        /// <summary>
        /// When set, PassHand keeps only hands played against the hero, narrowed to the context's
        /// hero when one is set.
        /// </summary>
        readonly         bool                             _vsHeroOnly;
        /// <summary>
        /// Zero disables this limit; any other value must equal the hand's BetSizingId.
        /// </summary>
        readonly         int                              _betSizingFilterId;
        /// <summary>
        /// Zero disables this limit; any other value must equal the hand's BoardGroupId.
        /// </summary>
        readonly         int                              _boardGroupFilterId;

        /// <summary>
        /// Unrestricted form: no hero limit and zero for both ids, so PassHand accepts every hand.
        /// </summary>
        public PostflopDiagramViewLogical(Model.PostflopDiagramCellContent postflopDiagramCellContent, StatisticsViewData statisticsViewData, StatisticsViewContext statisticsViewContext)
            : this(postflopDiagramCellContent, statisticsViewData, statisticsViewContext, false, 0, 0)
        {
        }

        /// <summary>
        /// The diagram of the cell's filter, with the hands limited to those against the hero
        /// (vsHeroOnly) and to one bet sizing and one board group (0: any).
        /// </summary>
        public PostflopDiagramViewLogical(Model.PostflopDiagramCellContent postflopDiagramCellContent, StatisticsViewData statisticsViewData, StatisticsViewContext statisticsViewContext, bool vsHeroOnly, int betSizingFilterId, int boardGroupFilterId)
        {
            _postflopDiagramCellContent = postflopDiagramCellContent;
            _statisticsViewData         = statisticsViewData;
            _statisticsViewContext      = statisticsViewContext;
            _vsHeroOnly                 = vsHeroOnly;
            _betSizingFilterId          = betSizingFilterId;
            _boardGroupFilterId         = boardGroupFilterId;
            // Gray brush used only for the " / " separators of the restricted text view.
            _seperaterForeground        = "#7f7f7f".ToBrush();
            Cells                       = new System.Collections.Generic.List<PostflopDiagramCellRenderData>();
            // Cells are filled eagerly, so the diagram content is fixed when the object is built
            // until a refill runs.
            FillCells();
        }

        public const double MinWidthPerCell  = 25.0;
        public const double MinHeightPerCell = 15.0;


        /// <summary>
        /// Not set in this class; GetRootView copies both values onto the rendered view, and a
        /// near-zero MinHeight on a horizontal diagram triggers the fixed height.
        /// </summary>
        public double MinWidth;
        public double MinHeight;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PostflopDiagramViewLogical_OnRequiresUpdateChanged()
        {
            // Clearing first matters because FillCells only appends; without it a refill would
            // duplicate every cell.
            Cells.Clear();

            FillCells();

            // Marks the view stale after the refill, once Cells already holds the new data.
            RequiresUpdate = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void FillCells()
        {
            // With no proxy or no hands the method returns here, leaving Cells empty and the
            // weak-hands fields as they were (false and 0 on a fresh object).
            var datap = GetStatisticsDataCached(_postflopDiagramCellContent.FilterId);

            if (datap == null || datap.TotalHands == 0)
            {
                return;
            }

            // Groups with no hits get no render cell, so the diagram only draws groups that
            // occurred.
            IEnumerable<PostflopDiagramCellDataProxy> enumerable = datap.ListCellDataProxies.Where(x => x.HitedHandsCount > 0);

            using (var e = enumerable.GetEnumerator())
            while (e.MoveNext())
            {
                var current = e.Current;

                // Each cell receives the same Cells list it is added to, so a cell can reach its
                // siblings; while this loop runs the list holds only the cells added before it.
                Cells.Add(new PostflopDiagramCellRenderData(_postflopDiagramCellContent, current, datap, Cells));
            }

            // Personal cell options take precedence over the global diagram config.
            ShowWeakHandsPercent = _postflopDiagramCellContent.IsOptionsPersonal() ? _postflopDiagramCellContent.ShowWeakHandsPercent : ConfigPostflopDiagram.I.ShowWeakHandsPercent;

            if (ShowWeakHandsPercent)
            {
                // Sums hits of every weak group over all proxies, not just drawn cells; the double
                // cast keeps the division fractional. Example: 30 weak hits of 120 total gives
                // 3000/120 = 25. TotalHands cannot be zero here because of the early return, and
                // Math.Round rounds midpoints to even, so 12.5 becomes 12.
                WeakHandsPercent = (int) Math.Round((double) datap.ListCellDataProxies.Where(x => x.FilterGroup.IsWeak).Sum(x => x.HitedHandsCount) * 100 / datap.TotalHands);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        PostflopDiagramDataProxy GetStatisticsDataCached(int filterid)
        {
            // An id that resolves to no Filter falls back to the context's custom range research
            // filter; if both are missing no proxy is requested.
            var filter = filterid.GetEntity<Filter>() ?? _statisticsViewContext.RangeResearchReportCustomFilter;

            // Each call asks StatData again, and the hover handlers call this on every popup. The
            // fourth argument is the inverse of the range research report flag, and PassHand
            // decides which hands count.
            return filter != null && _statisticsViewData.StatData != null ? _statisticsViewData.StatData.GetPostlopDiagramDataProxy(filter, _statisticsViewData.IsOmaha, PassHand, !_statisticsViewContext.IsRangeResearchReport, _showAll) : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool PassHand(PostflopCellHandData hand)
        {
            // Example: with the hero limit on, context HeroId 7 and a hand against hero 9, the
            // hand is rejected; with context HeroId 0 any hero passes.
            if (_vsHeroOnly)
            {
                if (!hand.VsHero)
                {
                    return false;
                }

                if (_statisticsViewContext.HeroId != 0 && hand.HeroId != _statisticsViewContext.HeroId)
                {
                    return false;
                }
            }

            // Checks run hero, then bet sizing, then board group, and the first failed check
            // rejects the hand.
            if (_betSizingFilterId != 0 && hand.BetSizingId != _betSizingFilterId)
            {
                return false;
            }

            return _boardGroupFilterId == 0 || hand.BoardGroupId == _boardGroupFilterId;
        }



        public System.Collections.Generic.List<PostflopDiagramCellRenderData> Cells;

        public bool ShowWeakHandsPercent;
        public int WeakHandsPercent;

        private readonly bool  _showAll;
        private readonly Brush _seperaterForeground;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            // Ignores the passed view and builds a fresh root, so every update recreates the whole
            // element tree.
            return GetRootView();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            PostflopDiagramViewRendered postflopDiagramViewRendered;

            // Restricted contexts get only the text view; the drawn diagram and its cell popups
            // are never built for them.
            if (!_statisticsViewContext.IsRestrictionsApplied)
            {
                // The rendered view holds this object and reads Cells from it when it draws.
                postflopDiagramViewRendered = this.SetProperties(new PostflopDiagramViewRendered(this, PostflopDigramBrushCache));
                postflopDiagramViewRendered.MinHeight = MinHeight;

                postflopDiagramViewRendered.MinWidth = MinWidth;

                if (!_postflopDiagramCellContent.IsVertical && MinHeight.IsAlmostZero())
                {
                    // A horizontal diagram with no minimum height would otherwise have no height
                    // of its own, so it is fixed at 16.
                    postflopDiagramViewRendered.Height = 2*8;
                }

                // The border rounds the corners of the drawing and is what the caller receives,
                // while the mouse handlers are attached to the inner rendered view.
                var clippingBorder = new ClippingBorder();

                clippingBorder.CornerRadius = new CornerRadius(3);
                clippingBorder.Child = postflopDiagramViewRendered;

                // Hidden entirely when no cell has hands, so empty diagrams take no space.
                if (Cells.Count == 0 || !Cells.Any(x => x.HandsCount > 0))
                {
                    clippingBorder.Visibility = Visibility.Collapsed;
                }

                // Hover events are raised per drawn cell, and OnMouseHovering receives that cell
                // as the drawn element.
                DrawnElementMouseEvents.SetEnabled(postflopDiagramViewRendered, true);
                DrawnElementMouseEvents.AddMouseHoverDrawnElementHandler(postflopDiagramViewRendered, OnMouseHovering);
                postflopDiagramViewRendered.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
                return clippingBorder;
            }

            return GetRootViewRestricted();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private FrameworkElement GetRootViewRestricted()
        {
            // Fallback view: group abbreviations joined by " / " and a hands total. Example:
            // groups A and B with 3 and 5 hands give "A / B (8)".
            var textBlock = new TextBlock();
            textBlock.FontSize = 12;
            textBlock.Foreground = ConfigPostflopDiagram.RestrictedDiagramTextForegound;

            textBlock.TextWrapping = TextWrapping.Wrap;

            textBlock.VerticalAlignment = VerticalAlignment.Center;

            for (int i = 0; i < Cells.Count; i++)
            {
                var cell = Cells[i];

                // The separator goes before every run except the first, so there is none at either
                // end.
                if (i != 0)
                {
                    textBlock.Inlines.Add(new Run(" / ") { Foreground = _seperaterForeground });
                }

                // The Tag carries the group id that OnHoverRestrictedCell reads back to pick which
                // hands to list.
                var run = new Run(cell.FilterGroup.Abbreviation) { Tag = cell.FilterGroupId };
                MouseHovering.SetEnable(run, true);
                MouseHovering.AddMouseHoverHandler(run, OnHoverRestrictedCell);
                MouseHovering.SetDelayMs(run, ConfigStatsPopupGeneral.HoverDelay(_statisticsViewContext.IsHud));
                // Leaving a run undoes the bold set on hover and passes the event to the shared
                // popup leave handling.
                run.MouseLeave += (s, e) => { run.FontWeight = FontWeights.Normal; PopupTreeHelper.OnMousLeaveRootElement(s, e); };
                textBlock.Inlines.Add(run);
            }

            int handsCountTotal = Cells.Sum(x => x.HandsCount);

            // The total run appears only when there are hands, and its Tag of 0 tells the hover
            // handler to list all hands.
            if (handsCountTotal > 0)
            {
                var totalRun = new Run(" (" + handsCountTotal + ")") { Tag = 0 };
                MouseHovering.SetEnable(totalRun, true);
                MouseHovering.AddMouseHoverHandler(totalRun, OnHoverRestrictedCell);
                MouseHovering.SetDelayMs(totalRun, ConfigStatsPopupGeneral.HoverDelay(_statisticsViewContext.IsHud));
                totalRun.MouseLeave += (s, e) => { totalRun.FontWeight = FontWeights.Normal; PopupTreeHelper.OnMousLeaveRootElement(s, e); };
                textBlock.Inlines.Add(totalRun);
            }

            // Leaving the whole text block clears bold on every run, covering cases where a run's
            // own leave event did not restore it.
            textBlock.MouseLeave += (s, e) =>
            {
                textBlock.Inlines.OfType<Run>().ForEach(x => x.FontWeight = FontWeights.Normal);
            };

            return textBlock;
        }


        /// <summary>
        /// ///////////////// Mouse Hover Events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnHoverRestrictedCell(object sender, RoutedEventArgs e)
        {
            // Only Runs built by GetRootViewRestricted register this handler, so the cast and the
            // int unboxing of Tag match what was stored there.
            var run = (Run) sender;

            run.FontWeight = FontWeights.Bold;
            // Any popup already open under the parent window is closed first, so only one hands
            // list shows at a time.
            run.CloseAllChildPopupsOfParentWindow();

            var filterGroupId = (int) run.Tag;

            // Tag 0 lists hand ids across all groups; any other value lists only that group's hand
            // ids. ToList runs the deferred query here, before the window is created.
            PopupWindow popupWindow = PutPopupWindowToActiveScreen(
                                                       filterGroupId == 0
                                                           ? PopupWindow.CreateHandsListPopup(
                                                                                              HandListView.Create(GetHandIdListGroupedPopupCustom(GetStatisticsDataCached(_postflopDiagramCellContent.FilterId)).ToList())
                                                                                                          .RestrictHeight()
                                                                                             )
                                                           : PopupWindow.CreateHandsListPopup(
                                                                                              HandListView.Create(GetHandListGroupedPopup(GetStatisticsDataCached(_postflopDiagramCellContent.FilterId), filterGroupId).ToList())
                                                                                                          .RestrictHeight()
                                                                                             )
                                                        );

            // The popup is titled with the group's abbreviation, or "all hands" for the total run.
            popupWindow.Title = filterGroupId == 0 ? "all hands" :filterGroupId.GetEntity<FilterGroup>()?.Abbreviation;

            // Linking the popup to the run and to its parent window lets later hovers find and
            // close it through CloseAllChildPopupsOfParentWindow.
            run.SetGuid(popupWindow);
            popupWindow.SetParentElement(run);
            run.SetChildPopupWindow(popupWindow);

            var parentWindow = run.FindParentWindow();

            if (parentWindow != null)
            {
                parentWindow.SetChildPopupWindow(popupWindow);
            }

            popupWindow.Show();

            // Closing on a delayed mouse leave is delegated to the preflop diagram's handler for
            // restricted popups.
            MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popupWindow, (s, e1) => PreflopDiagramViewLogical.OnPopupWindowMouseLeaveRestricted(s, null));

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnMouseHovering(object sender, DrawnElementEventArgs wrapper)
        {
            UIElement thisCell = (UIElement) sender;

            // In the HUD, popups are skipped when HUD popups are disabled in config; elsewhere
            // they always open.
            if (!_statisticsViewContext.IsHud || !ConfigHudGeneral.I.DisablePopups)
            {
                // The drawn element is the render cell under the mouse, and its FilterGroupId
                // picks which hands the large view lists.
                var cell = wrapper.DrawnElement.Cast<PostflopDiagramCellRenderData>();
                var statisticsDataProxy = GetStatisticsDataCached(_postflopDiagramCellContent.FilterId);

                thisCell.CloseAllChildPopupsOfParentWindow();

                PopupWindow popupWindow = PutPopupWindowToActiveScreen(
                    new PopupWindow(5, 5)
                    {
                        EnableRootScrollViewer = false,
                        Content = new PostflopDiagramLargeView(
                            statisticsDataProxy,
                            FocusedPlayerProviderFactory.FromContext(_statisticsViewData, _statisticsViewContext),
                            _statisticsViewContext.NoteGroups,
                            _statisticsViewContext,
                            _postflopDiagramCellContent.FilterId,
                            GetHandListGroupedByPopup(statisticsDataProxy, cell.FilterGroupId)
                        )
                    });

                thisCell.SetGuid(popupWindow);
                popupWindow.SetParentElement(thisCell);
                thisCell.SetChildPopupWindow(popupWindow);
                // Unlike the text popup, this one also records the drawn cell that opened it.
                popupWindow.SetParentDrawnElement(wrapper.DrawnElement);

                var parentWindowIfAny = thisCell.FindParentWindow();

                if (parentWindowIfAny != null)
                {
                    parentWindowIfAny.SetChildPopupWindow(popupWindow);
                }

                popupWindow.Show();

                MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popupWindow, (s, e1) => PreflopDiagramViewLogical.OnPopupWidnowMouseLeave(s, null));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        PopupWindow PutPopupWindowToActiveScreen(PopupWindow popup)
        {
            // Applies the shared popup behaviors: shrink to the screen's working area, drag with
            // the left button, pin on right click or after moving, and close on left click.
            popup.ReduceHeightToFitWorkingArea().ToMoveWindowByLeftMouse(true).ToPinOnRightClick().ToPinOnMoved(true).ToCloseOnLeftClick(true, null);

            return popup;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerable<HandViewProps> GetHandListGroupedByPopup(PostflopDiagramDataProxy statisticsDataProxy, int filterGroupId)
        {
            // Builds view props from full hand objects; in hero statistics mode each row is
            // labeled with the hand's configured hero, otherwise with the viewed player's
            // nickname.
            return statisticsDataProxy.GetHandsForGroup(filterGroupId).Select(x => HandViewProps.Create(x.Hand)
                                                                                                 .Player(_statisticsViewContext.IsHerosStatisticsMode ? x.Hand.HeroPlayerByConfig?.Nickname : _statisticsViewData.Nickname)
                                                                                                 .Player(FocusedPlayerProviderFactory.FromContext(_statisticsViewData, _statisticsViewContext))
                                                                                                 .Group(x.Group)
                                                                                                 .NoteGroups(_statisticsViewContext.NoteGroups)
                                                                                                 .Build());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerable<HandIdViewProps> GetHandListGroupedPopup(PostflopDiagramDataProxy statisticsDataProxy, int filterGroupId)
        {
            // Builds view props from hand ids only; in hero mode nickname and alias key are left
            // null, and the filter ids and range research flag are passed along for the hands list
            // to use.
            return statisticsDataProxy.GetHandsIdsForGroup(filterGroupId).Select(x => HandIdViewProps.Create(x.HandId)
                                                                                                    .Player(_statisticsViewContext.IsHerosStatisticsMode ? null : _statisticsViewData.Nickname)
                                                                                                    .Player(_statisticsViewContext.IsHerosStatisticsMode ? (PlayerAliasKey?) null : _statisticsViewData.PlayerAliasKey)
                                                                                                    .Player(FocusedPlayerProviderFactory.FromContext(_statisticsViewData, _statisticsViewContext))
                                                                                                    .DetectPlayerBasedOnFilter(_statisticsViewContext.IsRangeResearchReport)
                                                                                                    .Filter(_postflopDiagramCellContent.FilterId)
                                                                                                    .CustomFilter(_statisticsViewContext.RangeResearchReportCustomFilter)
                                                                                                    .Group(x.Group)
                                                                                                    .NoteGroups(_statisticsViewContext.NoteGroups)
                                                                                                    .Build());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerable<HandViewProps> GetHandListGroupedPopupCustom(PostflopDiagramDataProxy statisticsDataProxy)
        {
            // Same as the grouped hand list, but across all groups and without the focused player
            // provider.
            return statisticsDataProxy.GetAllHandsGrouped().Select(x => HandViewProps.Create(x.Hand)
                                                                                     .Player(_statisticsViewContext.IsHerosStatisticsMode ? x.Hand.HeroPlayerByConfig?.Nickname : _statisticsViewData.Nickname)
                                                                                     .Group(x.Group)
                                                                                     .NoteGroups(_statisticsViewContext.NoteGroups)
                                                                                     .Build());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerable<HandIdViewProps> GetHandIdListGroupedPopupCustom(PostflopDiagramDataProxy statisticsDataProxy)
        {
            // Counterpart of GetHandListGroupedPopup across all groups; the restricted total run
            // uses it for the "all hands" popup.
            return statisticsDataProxy.GetAllHandsIdsGrouped().Select(x => HandIdViewProps.Create(x.HandId)
                                                                                          .Player(_statisticsViewContext.IsHerosStatisticsMode ? null : _statisticsViewData.Nickname)
                                                                                          .Player(_statisticsViewContext.IsHerosStatisticsMode ? (PlayerAliasKey?) null : _statisticsViewData.PlayerAliasKey)
                                                                                          .Player(FocusedPlayerProviderFactory.FromContext(_statisticsViewData, _statisticsViewContext))
                                                                                          .DetectPlayerBasedOnFilter(_statisticsViewContext.IsRangeResearchReport)
                                                                                          .Filter(_postflopDiagramCellContent.FilterId)
                                                                                          .CustomFilter(_statisticsViewContext.RangeResearchReportCustomFilter)
                                                                                          .Group(x.Group)
                                                                                          .NoteGroups(_statisticsViewContext.NoteGroups)
                                                                                          .Build());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The filter is looked up again here, so a deleted filter prints as "null" rather than
            // failing.
            var primaryFilter = _postflopDiagramCellContent.FilterId.GetEntity<Filter>();

            // Produces "PD[filter name][...]", with the bracketed part built from each cell's
            // Percents followed by a space and then passed through CutLastChar.
            return "PD" + "[" + (primaryFilter != null ? primaryFilter.Name : "null") + "][" + Cells.AggregateToStr(c => c.Percents + " ", null).CutLastChar() + "]";
        }
    }
}
