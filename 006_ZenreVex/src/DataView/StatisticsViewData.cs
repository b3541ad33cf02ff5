/*
 * Carries one player's statistics and surrounding context for the data views. It holds plain
 * fields set by the caller, plus the alias title and the reg flag, which are computed on first
 * read and then cached. Clone copies the public fields into a new object, so references are shared
 * and the caches start empty. WithStatData changes the instance it is called on, so the chain
 * data.Clone().WithStatData(...) gives a child view its own StatData while the original is left
 * unchanged.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class StatisticsViewData : ICloneable<StatisticsViewData>
    {
        public PlayerStatisticsData Psd;
        public int HandsCount;
        public GameTypeOption GameTypeOption;
        public GameTypeStatData GameTypeStatData;
        public List<NoteGroup> NoteGroups;
        public Hand CurrentHand;
        public PlayerInHand PlayerInHand;
        public PlayerNotes PlayerNotes;
        public StatData StatData;

        /// <summary>
        /// Built from PlayerAliasKey on first read and then kept, so a later change of
        /// PlayerAliasKey does not refresh it.
        /// </summary>
        public string PlayerAliasKeyTitle => _playerAliasKeyTitle ?? (_playerAliasKeyTitle = PlayerAliasKey.TitleUncached);

        public NicknameRoom Player => Psd?.Player ?? default;
        public string Nickname => Psd?.Player.Nickname;

        public bool IsReg
        {
            get
            {
                // In a stored, non-dynamic hand with a known PlayerInHand, the hand's own flag is
                // used. Otherwise the IRegHelper service decides from the nickname, room and game
                // type.
                if (!_isRegCached.HasValue)
                    _isRegCached = (CurrentHand != null && !CurrentHand.IsDynamic && PlayerInHand != null)
                        ? PlayerInHand?.IsReg
                        : Workflow.Get<IRegHelper>().IsReg(Nickname, Player.Room, GameTypeOption);
                return _isRegCached.Value;
            }
        }

        public bool IsOmaha => GameTypeOption.GameType.IsOmaha;

        public HashSet<int> FilterIdsWithNotes;
        public PlayerDynamicDisplayData PlayerDynamicDisplayData;
        public PlayerAliasKey PlayerAliasKey;

        private string _playerAliasKeyTitle;
        private bool? _isRegCached;

        public StatisticsViewData Clone()
        {
            return new StatisticsViewData
            {
                Psd = Psd,
                HandsCount = HandsCount,
                GameTypeOption = GameTypeOption,
                GameTypeStatData = GameTypeStatData,
                NoteGroups = NoteGroups,
                CurrentHand = CurrentHand,
                PlayerInHand = PlayerInHand,
                PlayerNotes = PlayerNotes,
                StatData = StatData,
                PlayerAliasKey = PlayerAliasKey,
                FilterIdsWithNotes = FilterIdsWithNotes,
                PlayerDynamicDisplayData = PlayerDynamicDisplayData
            };
        }

        public StatisticsViewData WithStatData(StatData statData)
        {
            StatData = statData;
            return this;
        }
    }
}
