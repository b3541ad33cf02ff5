using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A saved range research report: which players to look for (base stats ranges, reg/fish,
    /// colour marker, alias, room, game type) and what to show for them (a custom filter or a
    /// custom popup, else the popup profile).
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class RangeReport : MultiEntity
    {
        [ProtoMember(1)]
        public BaseStatsRange BaseStatsRange;

        [ProtoMember(2)]
        public bool IsReg;

        [ProtoMember(3)]
        public bool IsFish;

        [ProtoMember(4)]
        public Guid ColorMarkerId;

        [ProtoMember(5)]
        public int GameTypeOptionId;

        [ProtoMember(6)]
        public int PopupProfileId;

        [ProtoMember(7)]
        public Rooms? Room;

        [ProtoMember(8)]
        public int AliasId;

        [ProtoMember(9)]
        public Filter CustomFilter;

        [ProtoMember(10)]
        public PopupProfile CustomPopup;

        /// <summary>
        /// The statistical expression written for the report (empty when none).
        /// </summary>
        [ProtoMember(11)]
        public StatisticalExpression Expression;

        public bool IsCustomFilterReport => CustomFilter != null;

        public bool IsCustomPopupReport => CustomPopup != null;

        /// <summary>
        /// The stats the report works out over the hands: its custom filter, or the filters of
        /// its custom popup; none for a report on the popup profile.
        /// </summary>
        public IEnumerable<Filter> StatsToCalculate =>
            IsCustomFilterReport ? new[] { CustomFilter } :
            IsCustomPopupReport ? CustomPopup.Popup.GetFiltersToImport(new HashSet<int>()).Distinct().Select(id => id.GetFilter()).Where(x => x != null) :
            Enumerable.Empty<Filter>();

        public bool HasStatsToCalculate => StatsToCalculate.Any();

        /// <summary>
        /// No condition on the players: every player of the game type is in the report.
        /// </summary>
        public bool HitsAllPlayers()
        {
            return (BaseStatsRange == null || BaseStatsRangeHelper.IsDefault(BaseStatsRange))
                   && !IsReg && !IsFish && ColorMarkerId == Guid.Empty && Room == null && AliasId == 0
                   && string.IsNullOrWhiteSpace(Expression?.Value);
        }
    }
}
