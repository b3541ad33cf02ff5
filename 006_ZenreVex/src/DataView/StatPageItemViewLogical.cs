using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common;
using ZenreVex.Config;
using ZenreVex.Hud;
using ZenreVex.Hud.Helpers;
using ZenreVex.Model;
using ZenreVex.Poker;
using MaterialDalronexDesign;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// represents stat box
    /// </summary>
    public class StatPageItemViewLogical : BorderLogical, IDoubleClickObserver
    {
        public StatPageItem StatPageItem { get; set; }
        public StatisticsViewData Data { get; set; }
        public readonly StatisticsViewContext Context;

        public HudDeltaParams HudDeltaParams { get; set; }
        public int SeatNmbInHud { get; set; }
        public NicknameRoom? Player { get; set; }
        public PlayerAliasKey PlayerAliasKey { get; set; }

        /// <summary>
        /// A HUD panel of one player or an item of a popup page: the stat page item's content (a
        /// table, a preflop chart, the hands that hit a filter or a group of notes) placed by
        /// hudDeltaParams; it follows the same panel moved on other tables.
        /// </summary>
        public StatPageItemViewLogical(StatPageItem statPageItem, StatisticsViewData data, StatisticsViewContext context, HudDeltaParams hudDeltaParams)
        {
            StatPageItem = statPageItem;
            Data = data;
            Context = context;
            HudDeltaParams = hudDeltaParams;
            SeatNmbInHud = hudDeltaParams.SeatNmb;
            Player = context.Player;
            PlayerAliasKey = data.PlayerAliasKey;

            if (statPageItem.Content is StatsTable statsTable)
            {
                AddLogicalChild(new StatsTableViewLogical(statsTable, data, context));
            }
            else if (statPageItem.Content is PreflopDiagramOptions preflopDiagram)
            {
                AddLogicalChild(new PreflopDiagramViewLogical(preflopDiagram, data, context, context.IsRangeResearchReport));
            }
            else if (statPageItem.Content is HandsContainer handsContainer)
            {
                Filter filter = handsContainer.FilterId.GetEntity<Filter>();
                AddLogicalChild(new HandsContainerViewLogical(data.Clone().WithStatData(data.GameTypeStatData?.GetStatData(handsContainer.FilterId)), context,
                    statPageItem.Bounds.Size, filter, filter?.IsPreflopFilter() == true, null));
            }
            else if (statPageItem.Content is NotesContainer notesContainer)
            {
                AddLogicalChild(new NotesContainerViewLogical(notesContainer, data, context, statPageItem.Bounds.Width));
            }

            Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(OnStatPageItemMovedInHud);
        }

        public override FrameworkElement GetRootView()
        {
            FrameworkElement rootView = UpdateView(new BorderlessEmptyBorder());
            if (Context.IsHud)
            {
                if (!Context.IsInnerPopup)
                    HudMovingHelper.BindToMovingEvents(rootView, OnStatPageItemMoved);
                rootView.MouseLeftButtonDown += OnStatBoxMouseClick;
                ((Border) rootView).Background = "#01000000".ToBrush();
                if (Context.IsTableStatsMode && !Context.IsAnonimousTable && !Context.IsHudOnHero) {
                    ((Border) rootView).BorderThickness = new Thickness(1d);
                    ((Border) rootView).BorderBrush = Brushes.LightBlue;
                    ((Border) rootView).CornerRadius = new CornerRadius(2d);
                }
            }
            if (!Context.IsReplayer && !Context.IsAnonimousTable)
            {
                if (Context.IsHud && !Context.IsStatisticsProhibited)
                {
                    DoubleClickHelper.SetByRightClick(rootView, true);
                    DoubleClickHelper.SetDoubleClickObserver(rootView, this);
                }
            }
            return rootView;
        }

        void OnStatPageItemMoved(StatPageItemMovedInHudEventArgs bindArgs, FrameworkElement rowView)
        {
            if(bindArgs.StatPageItemViewLogical != this)
            {   //receict change from different HUD
                var delta = bindArgs.StatPageItemViewLogical.HudDeltaParams;
                if(delta.EqualsIgnoringIsReplayer(HudDeltaParams))
                {//change will be for HUDs based on same settings
                    if (!ConfigReplayer.I.SynscronizeHUDWithRealGame && 
                        Context.IsReplayer != bindArgs.StatPageItemViewLogical.Context.IsReplayer)
                        return;
                    var tableClientArea = Context.TableHudManager?.GetTableClientArea();
                    if (tableClientArea == null)
                        return;
                    var hudSize = tableClientArea.Value.GetHudTableArea().PrescaledClientAreaSize;
                    rowView.ShiftMargin(hudSize.Width * bindArgs.Delta.X, hudSize.Height * bindArgs.Delta.Y);
                }
            }
        }

        void OnStatPageItemMoved(object sender, MovingHelper.MovedEventArgs e)
        {
#if !DEBUG
            try
            {
#endif
                var itemView = (Border)sender;
                var rowView = (FrameworkElement)itemView.Child;
                var clientArea = Context.TableHudManager?.GetTableClientArea();
                var parent = itemView.FindParent<Grid>();
                if (clientArea == null || parent == null)
                    return;

                var tableArea = clientArea.Value.GetHudTableArea();
                var hudSize = tableArea.PrescaledClientAreaSize;
                var delta = HudMovingHelper.GetDeltaRelativeSize(tableArea.PrescaledClientArea, e.Delta);
                 
                var cb = rowView as ClippingBorder;
                rowView = (FrameworkElement) cb?.Child ?? rowView;

                if (itemView.Margin.Left < 0 || itemView.Margin.Top < 0
                    || itemView.Margin.Left + rowView.ActualWidth > parent.ActualWidth - 1 || itemView.Margin.Top + rowView.ActualHeight > parent.ActualHeight - 1)
                {
                    var itemBorderMargin = itemView.Margin;
                    itemView.Margin = new Thickness(
                        Math.Min(parent.ActualWidth - rowView.ActualWidth - 2, Math.Max(0, itemView.Margin.Left)),
                        Math.Min(parent.ActualHeight - rowView.ActualHeight - 2, Math.Max(0, itemView.Margin.Top)),
                        0, 0);
                    delta = delta.Shift(
                        (itemView.Margin.Left - itemBorderMargin.Left) / hudSize.Width,
                        (itemView.Margin.Top - itemBorderMargin.Top) / hudSize.Height);
                }

                Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Publish(new StatPageItemMovedInHudEventArgs
                {
                    StatPageItemViewLogical = this,
                    Delta = delta,
                });
#if !DEBUG
            }
            catch (Exception exception)
            {
                ZenreVex.Common.LogSessions.Hud.LogExceptionUnique("in OnStatPageItemMoved", exception);
            }
#endif
        }

        public void OnDoubleClick()
        {
            if (Context.TableHudManager.CurrentHudData.Hand.IsZoom)
                return;
            if (Context.IsStatisticsProhibited)
                return;
            if (Player == null)
                throw new InvalidOperationException("Can't process double click when Player is null");
            Context.TableStatsMode(!Context.IsTableStatsMode);
            Context.TableHudManager.HandleTableStatsModeSwitch(Player.Value.Nickname, Context.IsTableStatsMode);
        }

        public override string ToString() => $"{Player?.Nickname}: {StatPageItem.Content?.GetType().Name}";

        void OnStatPageItemMovedInHud(StatPageItemMovedInHudEventArgs args)
        {
            if (RootView != null)
                OnStatPageItemMoved(args, RootView);
        }

        void OnStatBoxMouseClick(object sender, MouseButtonEventArgs args)
        {
            if (ConfigHudGeneral.I.DisablePopups)
                return;
            if (Context.IsStatisticsProhibited)
                return;

            StatisticsPopupService.ShowMainPopup(
                playerAliasKey: PlayerAliasKey,
                gameTypeOption: Data.GameTypeOption,
                context: new StatisticsViewContext
                {
                    IsRestrictionsApplied = Context.IsRestrictionsApplied,
                    IsPreflopChartsRestricted = Context.IsPreflopChartsRestricted,
                    IsTableStatsMode = Context.IsTableStatsMode,
                    IsAnonimousTable = Context.IsAnonimousTable,
                    IsLive = Context.IsLive,
                    TablePsd = Context.IsTableStatsMode ? Data.Psd : null,
                    HeroId = Context.HeroId,
                },
                currentHand: null, playerStatisticsData: null, isReplayer: false
            );
        }
    }
}
