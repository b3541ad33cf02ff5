/*
 * Edits the game-type list of a ConfigGameTypes. SetModel wraps the model's list in a new
 * GameTypesListViewModel, and GetModel writes that list back into the model it is given.
 */
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// Edits the list of game types (ConfigGameTypes) through a GameTypesListViewModel.
    /// </summary>
    public class ConfigGameTypesViewModel : ConfigViewModelBase<ConfigGameTypes>
    {
        private GameTypesListViewModel _gameTypes;

        public ConfigGameTypesViewModel(ConfigGameTypes model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Null until SetModel has run. Assigning it raises PropertyChanged, so views bound to the
        /// old list switch to the new one.
        /// </summary>
        public GameTypesListViewModel GameTypes
        {
            get { return _gameTypes; }
            set { _gameTypes = value; RaisePropertyChanged("GameTypes"); }
        }

        public override void SetModel(ConfigGameTypes model)
        {
            GameTypes = new GameTypesListViewModel(model.GameTypes);
        }

        public override ConfigGameTypes GetModel(ConfigGameTypes model)
        {
            // Needs SetModel to have run first, because GameTypes is only assigned there.
            model.GameTypes = GameTypes.GetModel();
            return model;
        }
    }
}
