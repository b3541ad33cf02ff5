/*
 * Wraps a PlayerAlias for editing its name, player list and HUD flag. SetModel copies the distinct
 * players into an observable collection and hooks two handlers: one keeps PlayersCount in step,
 * and the other sets IsChanged. IsSettingModel is held true while loading so that copying the
 * model does not mark the view model as edited. The view model listens to its own PropertyChanged
 * to rebuild Title and to flag edits. GetModel writes the distinct players and the HUD flag back
 * to the model.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Common {
    public partial class PlayerAliasViewModel : MultiEntityViewModel<PlayerAlias> {
        private bool _isChanged;

        public PlayerAliasViewModel(PlayerAlias model) : base(model) {
            // The view model subscribes to its own notifications, so setting Name or PlayersCount
            // also refreshes Title.
            PropertyChanged += _model_PropertyChanged;
        }

        public bool IsChanged {
            get { return _isChanged; }
            set { _isChanged = value; }
        }

        public override void SetModel(PlayerAlias model) {
            base.SetModel(model);
            IsSettingModel = true;
            // Duplicates are removed on load, so a model with players [A, A, B] shows two players
            // and PlayersCount 2.
            Players = model.Players.Distinct().ToObservableCollection();
            PlayersCount = Players.Count;
            Players.CollectionChanged += Players_CollectionChanged;
            // This second handler reacts to collection changes, not property changes. It marks the
            // alias as edited when a player is added or removed outside SetModel.
            Players.CollectionChanged += Players_PropertyChanged;
            IntegrateIntoHud = model.IntegrateIntoHud;
            IsSettingModel = false;
        }

        public override PlayerAlias GetModel(PlayerAlias model) {
            base.GetModel(model);
            // The search dialog can add a player who is already listed, and Distinct collapses
            // such repeats before they reach the model.
            model.Players = Players.Distinct().ToList();
            model.IntegrateIntoHud = IntegrateIntoHud;
            return model;
        }

        private ObservableCollection<NicknameRoom> _players;

        public ObservableCollection<NicknameRoom> Players {
            get { return _players; }
            set {
                _players = value;
                RaisePropertyChanged("Players");
            }
        }

        private int _playersCount;

        public int PlayersCount {
            get { return _playersCount; }
            set {
                _playersCount = value;
                RaisePropertyChanged("PlayersCount");
            }
        }

        private string _title;

        public string Title {
            get { return _title; }
            set {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        private bool _isNameInEditMode;

        public bool IsNameInEditMode {
            get { return _isNameInEditMode; }
            set {
                _isNameInEditMode = value;
                RaisePropertyChanged("IsNameInEditMode");
            }
        }

        private bool _integrateIntoHud;

        public bool IntegrateIntoHud {
            get { return _integrateIntoHud; }
            set {
                _integrateIntoHud = value;
                RaisePropertyChanged("IntegrateIntoHud");
            }
        }

        public System.Windows.Input.ICommand AddPlayerCommand {
            get { return new RelayCommand(OpenPlayerSearch); }
        }

        private void OpenPlayerSearch() {
            var player = SearchPlayerService.ShowSearchPlayerDialog();
            if (player != null) {
                // The add triggers both collection handlers. PlayersCount is updated, which
                // rebuilds Title, and IsChanged is set.
                Players.Add(player.Value);
            }
        }

        public override string ToString() {
            // For example, an alias named Regulars with three players gives "Regulars (3)".
            return string.Format("{0} ({1})", Name, PlayersCount);
        }

        private void _model_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "PlayersCount" || e.PropertyName == "Name") {
                Title = ToString();
            }
            // Only Name and IntegrateIntoHud count as edits here, and list changes are flagged by
            // Players_PropertyChanged.
            if ((e.PropertyName == "Name" || e.PropertyName == "IntegrateIntoHud") && IsSettingModel == false) {
                IsChanged = true;
            }
        }

        private void Players_PropertyChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (IsSettingModel == false) {
                IsChanged = true;
            }
        }

        private void Players_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            PlayersCount = Players.Count;
        }
    }

}
