using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The dialog that switches the game-type profile (popup or HUD profile) of a view: the profiles
    /// of its kind and the game types; a choice is told to the observer (the table's HUD, the
    /// popup), which saves it and shows the view again.
    /// </summary>
    public class SwitchGametypeProfileDialogViewModel<TProfile> : ObservableObject where TProfile : MultiEntity
    {
        public SwitchGametypeProfileDialogViewModel(GameTypeOption gameType, int profileId, ISwitchProfileDialogObserver observer)
        {
            GameType = gameType;
            ProfileId = profileId;
            Profiles = Workflow.Get<Repository<TProfile>>().ListObjectsThreadSafe;
            GameTypes = ConfigGameTypes.I.GameTypes;
            // The view's game type gets the chosen profile; a chosen game type brings its own
            // profile of this kind.
            SwitchProfileCommand = new RelayCommand<TProfile>(x => observer.OnProfileSwitched(GameType, x.Id));
            SwitchGameTypeCommand = new RelayCommand<GameTypeOption>(x => observer.OnGameTypeSwitched(x, typeof(TProfile) == typeof(HudProfile) ? x.HudProfileId : x.PopupProfileId));
        }

        public GameTypeOption GameType { get; }

        public int ProfileId { get; }

        public List<TProfile> Profiles { get; }

        public List<GameTypeOption> GameTypes { get; }

        public RelayCommand<TProfile> SwitchProfileCommand { get; }

        public RelayCommand<GameTypeOption> SwitchGameTypeCommand { get; }
    }
}
