/*
 * Keeps an editable list of player alias view models and writes it back to the alias repository
 * when Save is called. Assigning Aliases subscribes to the list's change event, so any later add
 * or remove sets IsAliasesColectionChanged. Save uses that flag to pick a branch. With the flag
 * set, it creates, updates and deletes against the repository. Without it, it only saves items
 * marked IsChanged.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common {
    public class ConfigPlayerAliasesViewModel : ObservableObject {
        /// <summary>
        /// Resolved once per instance from the workflow container and shared by every Save call.
        /// </summary>
        private Repository<PlayerAlias> _repository = global::Common.Workflow.Get<Repository<PlayerAlias>>();
        /// <summary>
        /// Nothing here resets the flag, so once any add or remove happens, every later Save on
        /// this instance takes the full create, update and delete branch.
        /// </summary>
        public bool IsAliasesColectionChanged;

        private ObservableCollection<PlayerAliasViewModel> _aliases;

        public ObservableCollection<PlayerAliasViewModel> Aliases {
            get { return _aliases; }
            set {
                _aliases = value;
                // The handler is attached each time a collection is assigned, so edits made
                // through the view mark the list as changed.
                _aliases.CollectionChanged += Aliases_CollectionChanged;
                RaisePropertyChanged("Aliases");
            }
        }

        private PlayerAliasViewModel _selectedAlias;

        public PlayerAliasViewModel SelectedAlias {
            get { return _selectedAlias; }
            set {
                _selectedAlias = value;
                RaisePropertyChanged("SelectedAlias");
            }
        }

        public ICommand AddAliasCommand {
            get { return new RelayCommand(AddAlias); }
        }

        private void AddAlias() {
            var newAlias = new PlayerAlias() {
                Name = "new name",
                Id = IdHelper.GenerateUniqueId()
            };
            // The alias is given a fresh Id that the repository does not hold yet, so the next
            // Save creates it rather than updating it.
            Aliases.Add(new PlayerAliasViewModel(newAlias) {
                IsNameInEditMode = true,
                IsChanged = true
            });
        }

        public RelayCommand<PlayerAliasViewModel> RemoveAliasCommand {
            get { return new RelayCommand<PlayerAliasViewModel>(RemoveAlias); }
        }

        private void RemoveAlias(PlayerAliasViewModel a) {
            Aliases.RemoveIfExists(a);
        }

        public void Save() {
            PlayerAlias aliasToCreate = null;

            // After the loop, a repository alias is deleted unless the list holds an alias with
            // the same Id and at least one player. That includes aliases created in this same loop
            // whose player list is empty.
            if (IsAliasesColectionChanged) {
                //Updates
                foreach (var item in Aliases) {
                    if (_repository.Contains(item.Model.Id)) {
                        if (item.IsChanged) {
                            item.GetModel().SaveEntity();
                        }
                    }
                    else {
                        aliasToCreate = item.GetModel();
                        _repository.AddObject(aliasToCreate);
                        _repository.SaveObject(aliasToCreate);
                        // Other parts of the program learn of the new alias only after it has been
                        // added and saved.
                        global::Common.Workflow.EventAggregator.GetEvent<MultiEntityCreated<PlayerAlias>>().Publish(aliasToCreate);
                    }
                }

                //Deletes
                _repository.ListObjects
                    .Where(a => Aliases.Any(_ => _.Model.Id == a.Id && _.Players.Count > 0) == false)
                    .ToList().ForEach(a => _repository.RemoveAndDeleteObject(a));
            }
            else {
                //Updates
                foreach (var item in Aliases) {
                    // With the list's membership unchanged, every item already exists in the
                    // repository, so only edited items are saved.
                    if (item.IsChanged) {
                        item.GetModel().SaveEntity();
                    }
                }
            }
        }

        private void Aliases_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            IsAliasesColectionChanged = true;
        }
    }
}
