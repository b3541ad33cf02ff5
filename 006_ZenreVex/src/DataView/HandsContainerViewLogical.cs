/*
 * Shows the hands behind a filter's statistics as a hand list limited to a required size.
 * Construction subscribes to data changes for this filter, player alias and game type. Each change
 * queues the last hand id from the preflop or postflop diagram data and requests an update.
 * GetRootView builds the full list from the chart data, and UpdateRootView later adds the queued
 * hands at the top of the existing list, skipping any already shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.DataView.HandList;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class HandsContainerViewLogical : FrameworkElementLogical
    {
        private readonly StatisticsViewData _statData;
        private readonly StatisticsViewContext _statContext;
        private readonly Size _requiredSize;
        private readonly Filter _filter;
        private readonly bool _isPreflopChart;
        private readonly bool? _isPostflopChart;
        /// <summary>
        /// Hand ids queued by OnFilterStatDataChanged; UpdateRootView drains them.
        /// </summary>
        private readonly List<int> _lastHandIdsAdded = new List<int>();
        private const int CUSTOM_FIRST_HANDS_COUNT = 500;

        public HandsContainerViewLogical(StatisticsViewData statData, StatisticsViewContext statContext, Size requiredSize, Filter filter, bool isPreflopChart, bool? isPostflopChart)
        {
            _statData = statData;
            _statContext = statContext;
            _requiredSize = requiredSize;
            _filter = filter;
            _isPreflopChart = isPreflopChart;
            _isPostflopChart = isPostflopChart;
            // Without a filter nothing is subscribed, so the list never gets incremental updates.
            if (filter != null)
                Workflow.Get<FiltersDataChangedEventAggregator>().Subscribe(filter.Id, statData.PlayerAliasKey, statData.GameTypeOption?.GameType, this, x => x.OnFilterStatDataChanged());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnFilterStatDataChanged()
        {
            int? lastHandId;

            if (_filter == null)
                return;

            //contsruct last hand id depending on current situation
            if (_filter.IsPreflopFilter())
                lastHandId = _statData.StatData?.PreflopDiagramData?.PreflopCellDatas?.Select(x => (int?)x.HandId).LastOrDefault();
            else
                lastHandId = _statData.StatData?.PostflopDiagramData?.HandsIds?.Select(x => (int?)x.HandId).LastOrDefault();

            // Projecting to int? makes LastOrDefault return null for an empty or missing sequence
            // rather than 0, so nothing is queued in that case.
            if (!lastHandId.HasValue)
                return;

            _lastHandIdsAdded.Add(lastHandId.Value);

            RequiresUpdate = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            // The root is expected to be the HandListView from GetRootView, with the lazy hand
            // collection as its DataContext; otherwise the casts throw.
            var handList = (HandViewsLazyCollection)((HandListView)rootView).DataContext;

            // Only ids not already in the list are loaded; for example, a queue of [5, 9] with
            // hand 5 shown loads only 9.
            var hands = from handIdInDatabase in _lastHandIdsAdded where handList.All(x => x.Hand.IdInDatabase != handIdInDatabase) select handIdInDatabase;

            foreach (var hand in hands.ToHandsFromDatabase(true, true))
            {
                FilterGroup group;

                // Preflop hands get no group. Postflop hands take the group of the last matching
                // diagram entry, so their id must be in the current postflop data for Last to
                // succeed.
                if(_filter.IsPreflopFilter())
                    group = null;
                else
                    group = _statData.StatData?.PostflopDiagramData.HandsIds?.Last(x => x.HandId == hand.IdInDatabase).FilterGroupId.GetFilterGroupLongId().GetEntity<FilterGroup>();

                // Each hand is inserted at index 0, so the newest hands sit at the top and the
                // last one loaded in a batch comes first.
                handList.Insert(0, new HandViewPropsBuilder(hand).Player(FocusedPlayerProviderFactory.FromContext(_statData, _statContext)).Group(group).Build().WithReplayerHandListProvider(handList));
            }

            _lastHandIdsAdded.Clear();

            return (HandListView)rootView;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            HandListView handList = null;

            if (_statData.StatData != null && _filter != null)
            {
                if (_isPreflopChart && _statData.StatData.PreflopDiagramData != null)
                    handList = HandListView.Create(HandIdViewProps.FromHandIds(_statData.StatData?.PreflopDiagramData.GetHandsIdsAll(_isPostflopChart), rootBuilder =>
                    {

                        return rootBuilder.Player(_statData.Player.Nickname)
                                .Player(_statData.PlayerAliasKey.IsAlias ? new PlayerAliasKeyFocusedPlayerProvider(_statData.PlayerAliasKey) : null)
                                .DetectPlayerBasedOnFilter(_statContext.IsRangeResearchReport)
                                .Filter(_filter.Id)
                                .NoteGroups(_statContext.NoteGroups);
                    }));
                else if (!_isPreflopChart && _statData.StatData.PostflopDiagramData != null && _statData.StatData.PostflopDiagramData.HandsIds != null)
                    handList = HandListView.Create(_statData.StatData.PostflopDiagramData.HandsIds.DistinctBy(x => (IComparable)x.HandId, x => x.HandId).Select(x =>
                    new HandIdViewPropsBuilder(x.HandId).Player(_statData.Nickname).Player(_statData.PlayerAliasKey.IsAlias ? new PlayerAliasKeyFocusedPlayerProvider(_statData.PlayerAliasKey) : null).DetectPlayerBasedOnFilter(_statContext.IsRangeResearchReport).Group(x.FilterGroupId.GetFilterGroupLongId().GetEntity<FilterGroup>()).NoteGroups(_statContext.NoteGroups).Filter(_filter.Id).Build()).ToList());
            }

            // Falls back to an empty list when there is no data, no filter or no suitable diagram,
            // so the size limits still apply.
            var result = this.SetProperties(handList ?? new HandListView());
            result.MaxWidth = _requiredSize.Width;
            result.MaxHeight = _requiredSize.Height;

            return result;
        }
    }
}
