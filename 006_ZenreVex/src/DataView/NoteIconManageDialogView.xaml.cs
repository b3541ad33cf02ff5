/*
 * Code-behind for a small notes icon. A left click opens a pinnable popup with the player's notes.
 * A right click opens a popup with a color marker chooser above the player's last hands. Both
 * dialogs take their player key, game type, note groups and context from the view model in
 * DataContext, and both are built topmost and shown at once.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public partial class NotesIconManualView : UserControl
	{
		public NotesIconManualView()
		{
			InitializeComponent();
		}

		public const int MaxLastHandsCount = 30;

		/// <summary>
		/// Casts DataContext on every access, so the control needs a NotesIconManualViewModel there
		/// before any click; NotesIconViewLogical sets one when it builds the view.
		/// </summary>
		private NotesIconManualViewModel listNotesIconViewModel => (NotesIconManualViewModel)base.DataContext;

		private void OnLeftClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			CreateNoteDialog().Show();
			// Marking the press handled stops it from routing on to parent elements.
			e.Handled = true;
		}

		private void OnRightClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			CreateColorMarkerDialog().Show();
			e.Handled = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Window CreateNoteDialog()
		{
			// In table stats mode with a player set, the dialog is about that single player;
			// otherwise it uses the view model's own key. The color marker dialog picks its player
			// the same way.
			PlayerAliasKey playerAliasKey = (listNotesIconViewModel.Context.IsTableStatsMode && listNotesIconViewModel.Context.Player.HasValue) ? PlayerAliasKey.FromSinglePlayer(listNotesIconViewModel.Context.Player.Value) : listNotesIconViewModel.PlayerAliasKey;
			Window windowForNoteDialog = new PopupWindow(5.0, 5.0)
			{
				Content = new PlayerNotesView(playerAliasKey, listNotesIconViewModel.GameType, listNotesIconViewModel.GetNoteGroups(), listNotesIconViewModel.Context),
				Topmost = true
			}.ReduceHeightToFitWorkingArea().ToMoveWindowByLeftMouse(true).ToPinOnRightClick()
				.SetPinOnLeftClick();
			// Attaches note-saving state to the window: an enabled flag, the player key and a
			// helper instance built around this same window.
			SaveNotesInWindowHelper.SetEnabled(windowForNoteDialog, value: true);
			SaveNotesInWindowHelper.SetPlayer(windowForNoteDialog, playerAliasKey);
			SaveNotesInWindowHelper.SetInstance(windowForNoteDialog, new SaveNotesInWindowHelper(windowForNoteDialog));
			return windowForNoteDialog;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Window CreateColorMarkerDialog()
		{
			PlayerAliasKey playerAliasKey = (listNotesIconViewModel.Context.IsTableStatsMode && listNotesIconViewModel.Context.Player.HasValue) ? PlayerAliasKey.FromSinglePlayer(listNotesIconViewModel.Context.Player.Value) : listNotesIconViewModel.PlayerAliasKey;
			ColorMarkerDialogViewModel colorMarkerDialogViewModel = new ColorMarkerDialogViewModel(playerAliasKey, listNotesIconViewModel.GameType, listNotesIconViewModel.Context);
			// The color marker template sits above up to MaxLastHandsCount of the player's last
			// hands, in a dark scroll viewer capped at 300 units high with an 8-unit top margin.
			Window popupWindow = new PopupWindow(5.0, 5.0)
			{
				Content = new StackPanel().WithChildren(new ContentControl
				{
					Content = colorMarkerDialogViewModel,
					ContentTemplate = (DataTemplate)Application.Current.FindResource("ColorMarkerDialogNoteIconTemplate"),
					HorizontalAlignment = HorizontalAlignment.Left
				}, new LastHandsDialogView(playerAliasKey, MaxLastHandsCount, listNotesIconViewModel.GetNoteGroups().ToList()).PackedIntoDarkScrollViewer(false).WithMaxHeight(300.0).WithMargin(0.0, 8.0, 0.0, 0.0))
			}.ReduceHeightToFitWorkingArea().ToMoveWindowByLeftMouse(true).SetPinOnLeftClick()
				.ToPinOnMoved(true)
				.ToPinOnRightClick();
			// Picking a color marker closes the popup at once.
			colorMarkerDialogViewModel.ColorMarkerChanged += delegate
			{
				popupWindow.Close();
			};
			// Any close, whether from a marker change or by other means, marks all of this
			// player's hands as checked through IUncheckedHandsService.
			popupWindow.Closed += delegate
			{
				global::Common.Workflow.Get<IUncheckedHandsService>().SetAllHandsChecked(playerAliasKey);
			};
			popupWindow.Topmost = true;
			popupWindow.ToCloseAfterNote(true);
			return popupWindow;
		}
	}
}
