using System.Linq;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// One row of the game types list: its name and game type filter are edited, the rest of the
    /// option is kept as loaded.
    /// </summary>
    public class GameTypeOptionViewModel : ViewModelBase<GameTypeOption>
    {
        private string _name;
        private GameTypeViewModel _gameType;

        public GameTypeOptionViewModel(GameTypeOption model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; RaisePropertyChanged("Name"); }
        }

        public GameTypeViewModel GameType
        {
            get { return _gameType; }
            set { _gameType = value; RaisePropertyChanged("GameType"); }
        }

        public override void SetModel(GameTypeOption model)
        {
            Name = model.Name;
            // The room selector offers "no room" (any room) and every room.
            var gameType = new GameTypeViewModel
            {
                AvailableRooms = new[] { (Rooms?)null }.Concat(RoomsHelper.AllRooms.Cast<Rooms?>()).Select(x => new NullableItem<Rooms?>(x)).ToList()
            };
            gameType.SetModel(model.GameType);
            GameType = gameType;
        }

        public override GameTypeOption GetModel(GameTypeOption model)
        {
            model.Name = Name;
            model.GameType = GameType.GetModel(model.GameType);
            return model;
        }
    }
}
