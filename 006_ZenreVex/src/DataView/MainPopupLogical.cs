using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The main statistics popup of a player: the popup profile's pages as tabs of a MainPopupView,
    /// whose view model carries the player's data and context.
    /// </summary>
    public class MainPopupLogical : FrameworkElementLogical
    {
        private readonly StatisticsViewData _data;
        private readonly StatisticsViewContext _context;
        private readonly PopupProfile _popupProfile;

        public MainPopupLogical(StatisticsViewData data, StatisticsViewContext context, PopupProfile popupProfile)
        {
            _data = data;
            _context = context;
            _popupProfile = popupProfile;

            foreach (var statPage in popupProfile.Popup.StatPages)
            {
                var tabItem = new TabItemLogical { Header = statPage.Title };
                tabItem.AddLogicalChild(new StatPageViewLogical(statPage, data, context));
                AddLogicalChild(tabItem);
            }

            // The player's win graphs follow the pages, of the cash or tournament hands as the
            // game type shown.
            if (data.Psd?.ReportData != null)
            {
                AddLogicalChild(new GraphsTabItemLogical(data.Psd, data.GameTypeOption?.GameType.IsTourney == true && data.Psd.TournamentSummaries != null));
            }
        }

        public override FrameworkElement GetRootView()
        {
            var viewModel = new MainPopupViewModel
            {
                Data = _data,
                Context = _context,
                PlayerAliasKey = _data.PlayerAliasKey,
                PlayerTitle = _data.PlayerAliasKeyTitle,
                HandsString = BigNumberHelper.GetFormatted(_data.HandsCount),
            };
            // The popup's menu switches its profile or game type; the popup reopens with the choice.
            viewModel.SwitchGametypeProfileDialog = new SwitchGametypeProfileDialogViewModel<PopupProfile>(_data.GameTypeOption, _popupProfile.Id, viewModel);
            var view = new MainPopupView
            {
                TabsPlacement = _popupProfile.Popup.TabsPlacement,
                Background = _popupProfile.Popup.Background.ToBrush(),
                DataContext = viewModel,
            };

            return SetProperties(view);
        }

        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            ((MainPopupView)rootView).Items.Add(child);
        }
    }
}
