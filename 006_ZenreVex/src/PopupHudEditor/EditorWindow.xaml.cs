/*
 * Hosts a pop-up or HUD editor view model and turns window input into calls on that model's
 * commands. Keyboard shortcuts are routed to undo, redo and the clipboard commands of the focused
 * stats table or the selected page. Lost focus on a tab title box or folder name box ends its
 * editing mode. Dragging the side panel splitters resizes the panels within a shared minimum, and
 * the final width is saved to the editor config when a drag ends.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using MaterialDalronexDesign;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
	public partial class EditorWindow : MaterialWindow
	{
		/// <summary>
		/// Lower bound for both the properties panel and the filters tree, applied on every
		/// splitter drag step.
		/// </summary>
		private const double PropertiesPanelMinWidth = 325;

		public EditorWindow()
		{
			InitializeComponent();
			// The handler is registered on the window, so a lost-focus event that bubbles up from
			// any descendant reaches OnTabTitleLostFocus, which then filters for page title boxes.
			AddHandler(LostFocusEvent, new RoutedEventHandler(OnTabTitleLostFocus));
		}

		/// <summary>
		/// The window of the given editor: new EditorWindow(new HudEditorViewModel()).Show() opens
		/// the HUD editor, new EditorWindow(new PopupEditorViewModel()).Show() the pop-up editor.
		/// </summary>
		public EditorWindow(EditorViewModel editor) : this()
		{
			DataContext = editor;
		}

		#region EVENT HANDLERS
		private void OnPreviewButtonClick(object sender, RoutedEventArgs routedEventArgs)
		{
		}

		private void OnNewTableButtonMouseDown(object sender, RoutedEventArgs routedEventArgs)
		{
			newTablePopup.IsOpen = true;
		}

		private void OnPreviewKeyDown(object sender, RoutedEventArgs e)
		{
			// Equality rather than a flag test means only Ctrl alone counts, so Ctrl+Shift+Z
			// triggers no undo.
			bool isCtrlPressed = Keyboard.Modifiers == ModifierKeys.Control;
			EditorViewModel context = DataContext as EditorViewModel;

			// When a text box has focus, the editor's shortcuts are skipped so the box keeps its
			// own keys; a text cell of a stats table is the exception and still gets them.
			if (e.OriginalSource is TextBox && !(e.OriginalSource.Cast<FrameworkElement>().DataContext is TextCellContentViewModel))
			{
				return;
			}

			KeyEventArgs keyEventArgs = e as KeyEventArgs;
			Key key = keyEventArgs.Key;
			if (isCtrlPressed && key == Key.Z)
			{
				if (context.UndoCommand.CanExecute(null))
				{
					context.UndoCommand.Execute(null);
				}
			}
			else if (isCtrlPressed && key == Key.Y)
			{
				if (context.RedoCommand.CanExecute(null))
				{
					context.RedoCommand.Execute(null);
				}
			}

			// Clipboard keys act on the focused stats table of the selected popup's current page;
			// without one, Ctrl+C copies the page's selected items.
			if (context.SelectedPopup != null)
			{
				StatsTableViewModel focusedStatsTable = context.SelectedPopup.SelectedStatPage?.FocusedStatsTable;
				if (focusedStatsTable != null)
				{
					if (isCtrlPressed && key == Key.C)
					{
						if (context.SelectedPopup.SelectedStatPage.FocusedStatsTable.CopyCommand.CanExecute(null))
						{
							context.SelectedPopup.SelectedStatPage.FocusedStatsTable.CopyCommand.Execute(null);
						}
					}
					else if (isCtrlPressed && key == Key.V)
					{
						if (context.SelectedPopup.SelectedStatPage.FocusedStatsTable.PasteCommand.CanExecute(null))
						{
							context.SelectedPopup.SelectedStatPage.FocusedStatsTable.PasteCommand.Execute(null);
						}
					}
					else if (isCtrlPressed && key == Key.X)
					{
						if (context.SelectedPopup.SelectedStatPage.FocusedStatsTable.CutCommand.CanExecute(null))
						{
							context.SelectedPopup.SelectedStatPage.FocusedStatsTable.CutCommand.Execute(null);
						}
					}
					else if (key == Key.Delete)
					{
						if (context.SelectedPopup.SelectedStatPage.FocusedStatsTable.ClearCommand.CanExecute(null))
						{
							context.SelectedPopup.SelectedStatPage.FocusedStatsTable.ClearCommand.Execute(null);
						}
					}
				}
				else if (isCtrlPressed && key == Key.C && context.SelectedPopup.SelectedStatPage?.CopySelectedItemsCommand.CanExecute(null) == true)
				{
					context.SelectedPopup.SelectedStatPage.CopySelectedItemsCommand.Execute(null);
				}
			}

			// This runs after the clipboard branch, so a Delete that cleared a focused table also
			// deletes the selected items of the root popup's page.
			if (key == Key.Delete)
			{
				StatPageViewModel statPageViewModel = context.RootPopup?.SelectedStatPage;
				if (statPageViewModel == null)
				{
					return;
				}

				statPageViewModel.DeleleSelectedItemsCommand.Execute(null);
			}
		}

		private void OnPropertiesPanelDragDeltaStarted(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
		{
			// The properties panel sits on the right, so dragging right (positive change) narrows
			// it: a MaxWidth of 500 and a change of +50 gives 450, but never less than 325.
			PropertiesView.MaxWidth = Math.Max(PropertiesPanelMinWidth, PropertiesView.MaxWidth - e.HorizontalChange);
			// A NaN width means the panel is auto-sized; only an explicit width is adjusted,
			// clamped between the minimum and the new MaxWidth.
			if (!double.IsNaN(PropertiesView.Width))
			{
				PropertiesView.Width = Math.Max(PropertiesPanelMinWidth, Math.Min(PropertiesView.MaxWidth, PropertiesView.Width - e.HorizontalChange));
			}
		}

		/// <summary>
		/// A folder's new name is taken when its box loses the focus, and the folder leaves editing.
		/// </summary>
		private void OnFolderNameLostFocus(object sender, RoutedEventArgs e)
		{
			((FolderTreeItem)((FrameworkElement)sender).DataContext).IsInEditMode = false;
		}

		/// <summary>
		/// A tab's title box (EditorResources) ends the renaming as it loses focus.
		/// </summary>
		private void OnTabTitleLostFocus(object sender, RoutedEventArgs e)
		{
			if (e.OriginalSource is TextBox box && box.DataContext is StatPageViewModel page)
				page.IsHeaderInEditMode = false;
		}

		private void OnLeftPanelTreeDragDeltaStarted(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
		{
			// The filters tree sits on the left, so here the change is added: dragging right
			// widens it.
			FiltersTreeView.MaxWidth = Math.Max(PropertiesPanelMinWidth, FiltersTreeView.MaxWidth + e.HorizontalChange);
			if (!double.IsNaN(FiltersTreeView.Width))
			{
				FiltersTreeView.Width = Math.Max(PropertiesPanelMinWidth, Math.Min(FiltersTreeView.MaxWidth, FiltersTreeView.Width + e.HorizontalChange));
			}
		}

		private void OnLeftPanelTreeDragDeltaCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
		{
			// The width is written to the config once, at the end of the drag, rather than on
			// every delta step.
			ConfigPopupHudEditor.I.FiltersTreeWidth = FiltersTreeView.Width;
			ConfigPopupHudEditor.I.Save();
		}

		private void OnPropertiesPanelDragDeltaCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
		{
			ConfigPopupHudEditor.I.PropertiesPanelWidth = PropertiesView.Width;
			ConfigPopupHudEditor.I.Save();
		}
		#endregion
	}
}
