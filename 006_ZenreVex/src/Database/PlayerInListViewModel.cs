/*
 * Wraps a PlayerHandsData row with its base stats, a notes flag and a color marker for a players
 * list. It raises property-changed notifications for the hand data, stats, notes flag and marker.
 * The constructor looks up notes by the row's alias key and passes the result to Update, which can
 * also be called later to refresh the row in place. Room is worked out on each read from the alias
 * key, and the two HitsFilter overloads test the row against cash or tournament filter ranges.
 */
using ZenreVex.Model;
using ZenreVex.DataModel;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using ZenreVex.Config;

namespace ZenreVex.Database
{
    public class PlayerInListViewModel : ObservableObject
    {
        PlayerAliasKey _playerAliasKey;
        string _playerTitle;
        PlayerHandsData _handsData;
        BaseStats _baseStats;
        bool _hasNotes;

        ColorMarkerViewModel _colorMarker;

        /// <summary>
        /// The row of the player (or alias) of handsData with his base stats; HasNotes tells
        /// whether notes are kept on him.
        /// </summary>
        public PlayerInListViewModel(PlayerHandsData handsData, BaseStats baseStats)
        {
            PlayerNotes notes = PlayerAliasNotesProvider.GetNotes(handsData.PlayerAliasKey);
            // HasNotes is true only when a notes object exists and is not empty; a missing notes
            // object counts as no notes.
            Update(handsData, baseStats, notes != null && !notes.IsEmpty());
        }

        public void Update(PlayerHandsData handsData, BaseStats baseStats, bool hasNotes)
        {
            HandsData = handsData;
            BaseStats = baseStats;
            HasNotes = hasNotes;
            // These two setters raise no change notification, unlike the three properties set
            // above them.
            PlayerAliasKey = handsData.PlayerAliasKey;
            PlayerTitle = handsData.PlayerTitle;
        }

        public PlayerAliasKey PlayerAliasKey
        {
            get { return this._playerAliasKey; }
            set { this._playerAliasKey = value; }
        }

        public string PlayerTitle
        {
            get { return this._playerTitle; }
            set { this._playerTitle = value; }
        }

        public Rooms? Room
        {
            get
            {
                // For an alias the room comes from the alias entity, and Room is null when no
                // alias with that id is found; a single player's own room is used otherwise.
                if (PlayerAliasKey.IsAlias) return PlayerAliasKey.AliasId.GetEntity<PlayerAlias>()?.GetRoom();
                return PlayerAliasKey.SinglePlayer.Room;
            }
        }

        public PlayerHandsData HandsData
        {
            get { return this._handsData; }
            set
            {
                this._handsData = value;
                base.RaisePropertyChanged(nameof(HandsData));
            }
        }

        public BaseStats BaseStats
        {
            get { return this._baseStats; }
            set
            {
                this._baseStats = value;
                base.RaisePropertyChanged(nameof(BaseStats));
            }
        }

        public bool HasNotes
        {
            get { return this._hasNotes; }
            set
            {
                this._hasNotes = value;
                base.RaisePropertyChanged(nameof(HasNotes));
            }
        }

        public ColorMarkerViewModel ColorMarker
        {
            get { return this._colorMarker; }
            set
            {
                this._colorMarker = value;
                base.RaisePropertyChanged(nameof(ColorMarker));
            }
        }

        public bool HitsFilter(PlayersCashFilter filter)
        {
            // A null filter lets every row through.
            if (filter == null) return true;

            // Every range must contain its value. A missing summary or stats object turns each
            // value into 0, so such a row passes only when every range includes 0. For example,
            // with no summary the hand count is tested as 0, and a HandsRange that excludes 0
            // rejects the row.
            if (filter.HandsRange.Contains(HandsData.WinningsSummary?.CashWinData.HandsCount ?? 0) &&
                    filter.VpipRange.Contains(this.BaseStats?.Vpip ?? 0) &&
                    filter.PfrRange.Contains(this.BaseStats?.Pfr ?? 0) &&
                    filter.WonRange.Contains(HandsData.WinningsSummary?.CashWinData.NetWon ?? 0) &&
                    filter.WonFromHeroRange.Contains(HandsData.WinningsSummary?.CashWinData.NetWonFromHero ?? 0) &&
                    filter.WonEvRange.Contains(HandsData.WinningsSummary?.CashWinData.AllinEv ?? 0) &&
                    filter.WinRateRange.Contains(HandsData.WinningsSummary?.CashWinData.WinRate ?? 0) &&
                    filter.EvWinRateRange.Contains(HandsData.WinningsSummary?.CashWinData.EvWinRate ?? 0))
                    return true;

            return false;
        }

        /// <summary>
        /// Same rules as the cash filter, applied to tournament hands, ROI in percent and completed
        /// tournament count.
        /// </summary>
        public bool HitsFilter(PlayersTournametnsFilter filter)
        {
            if (filter == null) return true;

            // Reads the tournament data instead of the cash data; as with cash, missing values are
            // tested as 0.
            if (filter.HandsRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.HandsCount ?? 0) &&
                    filter.VpipRange.Contains(this.BaseStats?.Vpip ?? 0) &&
                    filter.PfrRange.Contains(this.BaseStats?.Pfr ?? 0) &&
                    filter.WonRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.NetWon ?? 0) &&
                    filter.RoiRange.Contains(HandsData.WinningsSummary?.TournamentsWinData.RoiInPercents ?? 0) &&
                    filter.TournamentsCountRange.Contains(this.HandsData.WinningsSummary?.TournamentsWinData.CompletedTournamentsCount ?? 0))
                    return true;

            return false;
        }
    }
}
