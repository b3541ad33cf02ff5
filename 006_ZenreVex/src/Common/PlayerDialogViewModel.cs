/*
 * View model for choosing either a player alias or a single nickname and room pair as the players
 * to work with. The search dialog, the alias list and the recent-players list all lead into
 * OnSelectAliasExecuted or OnSelectPlayerExecuted. These refuse while a manual import runs, record
 * and save the choice in ConfigPlayerDialog, then notify the observer. Recent players are rebuilt
 * from that config on every selection. GetPlayers resolves the selection to a provider of players,
 * or to an empty sequence when there is none.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.Common
{
	public class PlayerDialogViewModel : ObservableObject, IPlayersProvider
	{
		private readonly IPlayerDialogObserver observer;

		private PlayersRepository playersRepository;

		private ObservableCollection<PlayerAliasViewModel> _aliases;

		private ObservableCollection<NicknameRoom> _lastSelectedPlayers;

		private object _selectedObject;

		private bool _isOpened;

		private ImportStateProvider importStateProvider;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerDialogViewModel(IPlayerDialogObserver observer)
		{
			this.observer = observer;
			this.playersRepository = Workflow.Get<PlayersRepository>();
			this.importStateProvider = Workflow.Get<ImportStateProvider>();
			// Filled once from the alias repository; later changes to the repository are not
			// reflected in this collection.
			this.Aliases = new ObservableCollection<PlayerAliasViewModel>();
			foreach (PlayerAlias alias in Workflow.Get<Repository<PlayerAlias>>().ListObjects)
				this.Aliases.Add(new PlayerAliasViewModel(alias));
			// Must come after playersRepository is assigned, because the filter queries it;
			// SelectedObject is still null here, so no entry is excluded as the current choice.
			this.LoadLastSelectedPlayers();
		}

		public ObservableCollection<PlayerAliasViewModel> Aliases
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._aliases;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._aliases = value;
			}
		}

		public ObservableCollection<NicknameRoom> LastSelectedPlayers
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._lastSelectedPlayers;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._lastSelectedPlayers = value;
				base.RaisePropertyChanged("LastSelectedPlayers");
			}
		}

		public object SelectedObject
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._selectedObject;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Choosing anything closes the open dropdown before listeners are told of the new
				// selection; the recent players are reloaded without it.
				this._selectedObject = value;
				this.LoadLastSelectedPlayers();
				if (this.IsOpened)
				{
					this.IsOpened = false;
				}
				base.RaisePropertyChanged("SelectedObject");
			}
		}

		public IPlayersProvider SelectedPlayersProvider
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// A selection that already provides players is used directly and an alias view
				// model is unwrapped to its model; anything else, including null, yields null.
				IPlayersProvider playersProvider = this.SelectedObject as IPlayersProvider;
				PlayerAliasViewModel playerAliasViewModel;
				if (playersProvider == null)
				{
					playerAliasViewModel = (this.SelectedObject as PlayerAliasViewModel);
					if (playerAliasViewModel == null)
					{
						return null;
					}
					playersProvider = playerAliasViewModel.GetModel();
				}
				return playersProvider;
			}
		}

		public bool IsOpened
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._isOpened;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._isOpened = value;
				base.RaisePropertyChanged("IsOpened");
			}
		}

		public ICommand ChoosePlayerCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Each read builds a new command instance.
				return new RelayCommand(new Action(this.OnChoosePlayerExecuted));
			}
		}

		public ICommand EditAliasesCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return new RelayCommand(new Action(this.OnEditAliasesExecuted));
			}
		}

		public RelayCommand<PlayerAliasViewModel> SelectAliasCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return new RelayCommand<PlayerAliasViewModel>(new Action<PlayerAliasViewModel>(this.OnSelectAliasExecuted), new Func<PlayerAliasViewModel, bool>(this.OnSelectAliasCanExecute));
			}
		}

		public RelayCommand<NicknameRoom> SelectPlayerCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return new RelayCommand<NicknameRoom>(new Action<NicknameRoom>(this.OnSelectPlayerExecuted), new Func<NicknameRoom, bool>(this.OnSelectPlayerCanExecute));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnChoosePlayerExecuted()
		{
			// Import state is checked both before and after the modal search dialog, so a choice
			// made while an import runs is not applied.
			if (!this.ValidImportState())
			{
				return;
			}
			NicknameRoom? nullable = SearchPlayerService.ShowSearchPlayerDialog();
			if (!this.ValidImportState())
			{
				return;
			}
			if (nullable == null)
			{
				return;
			}
			if (!object.Equals(nullable.Value, this.SelectedObject))
			{
				this.OnSelectPlayerExecuted(nullable.Value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSelectAliasExecuted(PlayerAliasViewModel item)
		{
			if (!this.ValidImportState())
			{
				return;
			}
			// Setting SelectedObject rebuilds the recent-players list and closes the dropdown
			// before the config records this alias.
			this.SelectedObject = item;
			// The alias id, not the view model, is what gets persisted.
			ConfigPlayerDialog.I.OnAliasSelected(item.Model.Id);
			ConfigPlayerDialog.I.Save();
			// The observer receives the entity looked up by id; nothing is sent when no observer
			// was given.
			this.observer?.OnPlayerAliasSelected(MultyEntityExtensions.GetEntity<PlayerAlias>(item.Model.Id));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSelectPlayerExecuted(NicknameRoom nicknameRoom)
		{
			// Returns before the import check, so choosing the player who is already selected
			// shows no dialog.
			if (object.Equals(nicknameRoom, this.SelectedObject))
			{
				return;
			}
			if (!this.ValidImportState())
			{
				return;
			}
			this.SelectedObject = nicknameRoom;
			ConfigPlayerDialog.I.OnPlayerSelected(nicknameRoom);
			ConfigPlayerDialog.I.Save();
			this.observer?.OnPlayerSelected(nicknameRoom);
			// The recent-players list was rebuilt from config before OnPlayerSelected recorded
			// this choice; this drops the chosen player from the list now on screen.
			LinqExtensions.RemoveIfExists(this.LastSelectedPlayers, nicknameRoom);
		}

		/// <summary>
		/// A window opens on the alias, else the player, last chosen in it (neither saved again nor told to
		/// the observer): nobody is selected when there is none.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SelectLast(int aliasId, NicknameRoom? player)
		{
			// An aliasId that matches no alias falls back to player, and a null player then leaves
			// nothing selected.
			this.SelectedObject = (object)this.Aliases.FirstOrDefault(x => x.Model.Id == aliasId) ?? player;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadLastSelectedPlayers()
		{
			// A saved player is listed only if it is not the current selection and still exists in
			// the players repository. With saved [A, B, C], A selected and C gone from the
			// repository, the list becomes [B].
			this.LastSelectedPlayers = (from nicknameRoom in ConfigPlayerDialog.I.LastSelectedPlayers
			where !object.Equals(nicknameRoom, this.SelectedObject) && this.playersRepository.ContainsPlayer(nicknameRoom)
			select nicknameRoom).ToObservableCollection<NicknameRoom>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnEditAliasesExecuted()
		{
			// Reuses an open config window or creates one centred on the mouse, then switches to
			// its aliases tab and closes the dropdown.
			ContentControl configWindow = OpenWindowHelper.OpenWindowOrActivate<ConfigWindow>(() => WindowPositionHelper.SetOpenInCenterMouse<ConfigWindow>(new ConfigWindow()));
			FrameworkElementExtensions.FindChild<ConfigView>(ObjectExtensions.Cast<FrameworkElement>(configWindow.Content)).AliasesTab.IsSelected = true;
			this.IsOpened = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<NicknameRoom> GetSelectedPlayers()
		{
			// Unlike GetPlayers, this does not unwrap an alias view model through GetModel, and it
			// returns null rather than an empty sequence when the selection is not a provider.
			return (this.SelectedObject as IPlayersProvider)?.GetPlayers();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool ValidImportState()
		{
			if (this.importStateProvider.IsManualImportRunning)
			{
				// Shows a message, then returns false so that every selection path stops without
				// changing anything.
				Workflow.Get<IMessageDialogService>().ShowOkDialog(MainWindow.YouCantCangePlayerDuringImport);
				return false;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<NicknameRoom> GetPlayers()
		{
			return this.SelectedPlayersProvider?.GetPlayers() ?? Enumerable.Empty<NicknameRoom>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool OnSelectAliasCanExecute(PlayerAliasViewModel arg)
		{
			// Compares by reference, so the alias already selected cannot be chosen again.
			return this.SelectedObject != arg;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool OnSelectPlayerCanExecute(NicknameRoom nicknameRoom)
		{
			// Compares by value through object.Equals, so a player equal to the current selection
			// is disabled.
			return !object.Equals(this.SelectedObject, nicknameRoom);
		}
	}
}
