/*
 * Backs the main statistics popup: it holds the shown data and context, and raises change
 * notifications for the title, hands text, alias key and color-marker dialog. The two mode
 * commands and both switch callbacks from the profile dialog all end in
 * StatisticsPopupService.ReopenMainPopup with this view model, a game type and a profile id, so
 * the popup is rebuilt rather than updated in place. Profile and game-type switches first write
 * the change to ConfigGameTypes and save it, then reopen.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using Size = System.Drawing.Size;

namespace ZenreVex.DataView
{
    public class MainPopupViewModel : ObservableObject, ISwitchProfileDialogObserver
    {
        private StatisticsViewData _data;
        private StatisticsViewContext _context;

        private PlayerAliasKey _playerAliasKey;
        private string _playerTitle;
        private string _handsString;
        private ColorMarkerDialogViewModel _colorMarkerDialog;
        private SwitchGametypeProfileDialogViewModel<PopupProfile> _switchGametypeProfileDialog;
        
        /// <summary>
        /// Data, Context and SwitchGametypeProfileDialog raise no change notification, so setting
        /// them later does not notify bindings.
        /// </summary>
        public StatisticsViewData Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public StatisticsViewContext Context
        {
            get { return _context; }
            set { _context = value; }
        }

        public PlayerAliasKey PlayerAliasKey
        {
            get { return _playerAliasKey; }
            set
            {
                _playerAliasKey = value;
                RaisePropertyChanged("PlayerAliasKey");
            }
        }

        public string PlayerTitle
        {
            get { return _playerTitle; }
            set
            {
                _playerTitle = value;
                RaisePropertyChanged("PlayerTitle");
            }
        }

        public string HandsString
        {
            get { return _handsString; }
            set
            {
                _handsString = value;
                RaisePropertyChanged("HandsString");
            }
        }

        public ColorMarkerDialogViewModel ColorMarkerDialog
        {
            get { return _colorMarkerDialog; }
            set
            {
                _colorMarkerDialog = value;
                RaisePropertyChanged("ColorMarkerDialog");
            }
        }

        public SwitchGametypeProfileDialogViewModel<PopupProfile> SwitchGametypeProfileDialog
        {
            get { return _switchGametypeProfileDialog; }
            set { _switchGametypeProfileDialog = value; }
        }

        /// <summary>
        /// Each read builds a new RelayCommand; it can run only while the context is not in hero
        /// statistics mode, and reopens the popup with that mode on (last argument true), keeping
        /// the current game type and popup profile.
        /// </summary>
        public ICommand SwitchToHerosStatisticsMode
        {
            get
            {
                return new RelayCommand(() =>
                {
                    StatisticsPopupService.ReopenMainPopup(this, Data.GameTypeOption, Context.PopupProfile.Id, true);
                }, () => Context.IsHerosStatisticsMode == false);
            }
        }

        /// <summary>
        /// The reverse of the command above: it is enabled only in hero statistics mode and reopens
        /// with the mode off.
        /// </summary>
        public ICommand SwitchBackToPlayersStats
        {
            get
            {
                return new RelayCommand(() =>
                {
                    StatisticsPopupService.ReopenMainPopup(this, Data.GameTypeOption, Context.PopupProfile.Id, false);
                }, () => Context.IsHerosStatisticsMode);
            }
        }

        /// <summary>
        /// The chosen profile id is stored on the game type and the profile dialog is flagged as
        /// required, then the config is saved, all before the popup is rebuilt in player mode.
        /// </summary>
        public void OnProfileSwitched(GameTypeOption gameType, int profileId)
        {
            gameType.PopupProfileId = profileId;
            Model.ConfigGameTypes.I.RequiresProfilesDialog = true;
            Model.ConfigGameTypes.I.Save();

            StatisticsPopupService.ReopenMainPopup(this, gameType, profileId, false);
        }

        /// <summary>
        /// The game type goes to the front of the recent list only when no equal entry exists, so a
        /// repeat neither duplicates nor moves it; the config is saved either way.
        /// </summary>
        public void OnGameTypeSwitched(GameTypeOption gameType, int profileId)
        {
            if (!Model.ConfigGameTypes.I.PreviousGameTypesInPopup.Any(x => x.Equals(gameType)))
                Model.ConfigGameTypes.I.PreviousGameTypesInPopup.InsertAndRefresh(0,gameType);
            Model.ConfigGameTypes.I.Save();

            StatisticsPopupService.ReopenMainPopup(this, gameType, profileId, false);
        }
    }
}
