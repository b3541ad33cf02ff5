namespace ZenreVex.Hud
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using global::Common;
    using ZenreVex.Database;
    using ZenreVex.DataModel;
    using ZenreVex.Import;
    using ZenreVex.Model;
    using ZenreVex.ParseAndProcess;
    using ZenreVex.Poker;

    /// <summary>
    /// Whether players' stats lie in the stat ranges of filter actions, kept for the hand. A stat
    /// is read for the player, the filter and the hand's game type: from the program's statistics
    /// cache unless another source is given. A player whose stat has fewer opportunities than the
    /// range asks for is not in it.
    /// </summary>
    public class ActionHitsRanges
    {
        private readonly Func<NicknameRoom, int, int, StatData> _statData;
        private readonly Dictionary<string, bool> _hits = new Dictionary<string, bool>();

        public ActionHitsRanges() : this(null)
        {
        }

        /// <param name="statData">The stat of a player, by filter id and game type id.</param>
        public ActionHitsRanges(Func<NicknameRoom, int, int, StatData> statData)
        {
            _statData = statData ?? ((player, filterId, gameTypeId) =>
                Workflow.IsInitialized<PsdCache>() ? Workflow.Get<PsdCache>().GetItem(player).GetStatDataFull(filterId, gameTypeId) : null);
        }

        public bool Hits(Hand hand, string nickname, FilterStatRange range)
        {
            string key = nickname + "|" + range.FilterId + "|" + range.Range + "|" + range.MinOpportuniesCount;
            lock (_hits)
            {
                if (_hits.TryGetValue(key, out bool hits))
                    return hits;
            }

            StatData statData = _statData(nickname.ToNicknameRoom(hand.Room), range.FilterId, hand.GameTypeOption.Id);
            double? value = statData?.StatValueDouble();
            bool result = value != null && statData.Opportunities >= range.MinOpportuniesCount && (range.Range == null || range.Range.Contains(value.Value));
            lock (_hits)
                _hits[key] = result;
            return result;
        }
    }

    /// <summary>
    /// The filter engine (HandFilterChecker) run over one hand for the HUD's display filters.
    /// </summary>
    public class HandAnalyzer
    {
        private readonly Hand _hand;
        private readonly HandFilterChecker _checker;

        public HandAnalyzer(Hand hand, ActionHitsRanges actionHitsRanges)
        {
            _hand = hand;
            _checker = new HandFilterChecker(hand, actionHitsRanges);
        }

        /// <summary>
        /// The nicknames of the players who hit the filter (its case); null when the proxy has
        /// no filter.
        /// </summary>
        public List<string> CheckCases(FilterCheckProxy filterCheckProxy)
        {
            if (filterCheckProxy?.BaseFilter == null)
                return null;

            return _hand.Players.Where(x => _checker.Check(filterCheckProxy, x).HitCaseOpp.Case).Select(x => x.Nickname).ToList();
        }
    }
}
