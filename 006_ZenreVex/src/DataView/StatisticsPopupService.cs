using System.Linq;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Opens a player's main statistics popup, and reopens it after the profile, the game type or
    /// the statistics mode was switched.
    /// </summary>
    public static class StatisticsPopupService
    {
        /// <summary>
        /// Opens the main popup of the player for the game type (the player's major one when null),
        /// with the context's popup profile or else the game type's; playerStatisticsData is read
        /// from the cache when null.
        /// </summary>
        public static Window ShowMainPopup(PlayerAliasKey playerAliasKey, GameTypeOption gameTypeOption, StatisticsViewContext context,
            Hand currentHand, PlayerStatisticsData playerStatisticsData, bool isReplayer)
        {
            var psd = playerStatisticsData ?? context.TablePsd ?? PsdCacheHelper.GetPsd(playerAliasKey);

            if (psd == null)
            {
                LogSessions.Main.LogWarning("ShowMainPopup: no statistics for " + playerAliasKey.TitleUncached);
                return null;
            }

            if (gameTypeOption == null)
            {
                bool isTourney = currentHand?.IsTourney ?? false;
                gameTypeOption = psd.GetMajorGameType(isTourney) ?? psd.GetMajorGameType(!isTourney) ?? ConfigGameTypes.I.CashGameTypes.FirstOrDefault();
            }

            if (gameTypeOption == null)
            {
                return null;
            }

            context.IsMainPopup = true;
            context.IsReplayer = isReplayer;
            context.PlayerAliasKey = playerAliasKey;

            if (context.PopupProfile == null)
            {
                context.PopupProfile = gameTypeOption.PopupProfileId.GetEntity<PopupProfile>();
            }

            if (context.PopupProfile == null)
            {
                LogSessions.Main.LogWarning("ShowMainPopup: no popup profile for " + gameTypeOption);
                return null;
            }

            var playerNotes = PlayerAliasNotesProvider.GetNotes(playerAliasKey);

            var data = new StatisticsViewData
            {
                PlayerAliasKey = playerAliasKey,
                Psd = psd,
                HandsCount = context.IsHerosStatisticsMode ? psd.GetHerosHandsCount(gameTypeOption.Id, context.HeroId) : psd.GetHandsCount(gameTypeOption.Id),
                GameTypeStatData = context.IsHerosStatisticsMode ? psd.GetHerosGameTypeDataFull(gameTypeOption.Id, context.HeroId) : psd.GetGameTypeDataFull(gameTypeOption.Id),
                GameTypeOption = gameTypeOption,
                CurrentHand = currentHand,
                PlayerInHand = playerAliasKey.IsAlias ? null : currentHand?.FindPlayer(playerAliasKey.SinglePlayer.Nickname),
                NoteGroups = context.NoteGroups ?? context.GetPopupsFromProfiles().SelectMany(x => x.GetAllNotesContainers()).Select(x => x.NoteGroup).ToList(),
                PlayerNotes = playerNotes,
                FilterIdsWithNotes = playerNotes.GetFilterIdsWithNotes(),
            };

            return ManualPopupHelper.OpenMainPopup(data, context, context.PopupProfile);
        }

        public static Window ShowMainPopup(string nickname, Rooms room, GameTypeOption gameTypeOption, StatisticsViewContext context,
            Hand currentHand, PlayerStatisticsData playerStatisticsData, bool isReplayer)
        {
            return ShowMainPopup(nickname.ToPlayerAliasKey(room), gameTypeOption, context, currentHand, playerStatisticsData, isReplayer);
        }

        /// <summary>
        /// Opens the popup again for the game type and popup profile, in hero's statistics mode or
        /// not, and closes the popup it was reopened from.
        /// </summary>
        public static void ReopenMainPopup(MainPopupViewModel viewModel, GameTypeOption gameTypeOption, int popupProfileId, bool isHerosStatisticsMode)
        {
            var context = viewModel.Context.Clone(x =>
            {
                x.PopupProfile = popupProfileId.GetEntity<PopupProfile>();
                x.IsHerosStatisticsMode = isHerosStatisticsMode;
            });

            var oldWindows = Application.Current.Windows.OfType<Window>()
                .Where(x => (x.Content as FrameworkElement)?.DataContext == viewModel).ToList();

            ShowMainPopup(viewModel.PlayerAliasKey, gameTypeOption, context, viewModel.Data.CurrentHand,
                isHerosStatisticsMode ? null : viewModel.Data.Psd, context.IsReplayer);

            oldWindows.ForEach(x => x.Close());
        }
    }
}
