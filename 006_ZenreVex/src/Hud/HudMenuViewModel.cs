/*
 * Backs a table's HUD menu with two toggles that write straight into the shared HUD settings, plus
 * a command that lists the table's recent notable hands. Each toggle keeps its own field and also
 * persists to ConfigHudGeneral, so menus created later start from the saved value. Hands come from
 * IHandsOnTableProvider, keyed by the table's window handle. IsHandWorthShowing filters them both
 * for the command's enabled state and for the list itself.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	public class HudMenuViewModel : ObservableObject
	{
		public nint TableHwnd { get; set; }

		/// <summary>
		/// The menu of the table's HUD; the toggles start from the shared HUD settings, the profile
		/// switch from the HUD's game type and profile.
		/// </summary>
		public HudMenuViewModel(GameTypeOption gameType, int hudProfileId, ISwitchProfileDialogObserver switchProfileDialogObserver, nint tableHwnd)
		{
			TableHwnd = tableHwnd;
			_switchDialog = new SwitchGametypeProfileDialogViewModel<HudProfile>(gameType, hudProfileId, switchProfileDialogObserver);
			_isPopupsDisabled = ConfigHudGeneral.I.DisablePopups;
			_isHudLocked = ConfigHudGeneral.I.IsHudLocked;
		}

		private bool _isPopupsDisabled;

		public bool IsPopupsDisabled
		{
			get { return _isPopupsDisabled; }
			set
			{
				_isPopupsDisabled = value;
				// Settings are saved only when the value really changes, whereas IsHudLocked below
				// saves on every set.
				if (ConfigHudGeneral.I.DisablePopups != value)
				{
					ConfigHudGeneral.I.DisablePopups = value;
					ConfigHudGeneral.I.Save();
				}
				RaisePropertyChanged(nameof(IsPopupsDisabled));
			}
		}

		private bool _isHudLocked;

		public bool IsHudLocked
		{
			get { return _isHudLocked; }
			set
			{
				_isHudLocked = value;
				ConfigHudGeneral.I.IsHudLocked = value;
				ConfigHudGeneral.I.Save();
				RaisePropertyChanged(nameof(IsHudLocked));
			}
		}


		private SwitchGametypeProfileDialogViewModel<HudProfile> _switchDialog;

		public SwitchGametypeProfileDialogViewModel<HudProfile> SwitchDialog
		{
			get { return _switchDialog; }
			set
			{
				_switchDialog = value;
				RaisePropertyChanged(nameof(SwitchDialog));
			}
		}

		/// <summary>
		/// A new command is built on each read. The list holds at most 50 hands, each built for the
		/// hero player.
		/// </summary>
		public ICommand ShowLastHandsCommand => new RelayCommand(() =>
		{
			var hands = Workflow.Get<IHandsOnTableProvider>().GetLastHandsOnTable(TableHwnd)
				.Where(IsHandWorthShowing)
				.Take(50)
				.Select(x => HandViewProps.Create(x).Player(x.Heroname).Build())
				.ToList();
			new HandListWindow(hands) { MaxHeight = 500 }.SetOpenInCenterMouse().Show();
		}, CanShowHands);

		private bool IsHandWorthShowing(Hand hand)
		{
			// Tournament hands and showdowns are always shown; other hands need a big action or at
			// least two non-fold actions.
			if (hand.IsTourney)
				return true;

			if (hand.HasShowDown)
				return true;

			var hadAction = false;
			foreach (var action in hand.GetAllActions())
			{
				// An action over four big blinds, or over four straddles when the hand has a
				// straddle, makes the hand notable: with BBAmount 2, a bet of 10 gives 5 and
				// returns true.
				if (hand.HasStraddle ? action.Amount / hand.Straddle > 4 : action.Amount / hand.BBAmount > 4)
					return true;

				if (action.Type == ActionTypes.Fold)
					continue;

				// The second non-fold action marks the hand as notable, and folds never count
				// toward this.
				if (hadAction)
					return true;

				hadAction = true;
			}

			return false;
		}

		private bool CanShowHands()
		{
			var h = Workflow.Get<IHandsOnTableProvider>().GetLastHandsOnTable(TableHwnd);
			// A null hand list disables the command instead of throwing.
			return h != null && h.Any(IsHandWorthShowing);
		}
	}
}
