/*
 * Marks a stat element with a small rectangle while the viewed player has notes on that stat's
 * filter. On the element's first Loaded event, it draws the marker if the view data's
 * FilterIdsWithNotes contains the filter id. After that, each NotesOnStatSaved event for the same
 * filter and player draws the marker if it is not yet drawn. It then shows or collapses the marker
 * depending on whether any of the player's notes still carry that filter id. An attached property
 * lets a controller be stored on an element.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	// Used for notes on stats
	public class StatNoteMarkerVisibilityController
	{
		/// <summary>
		/// Attached property holding a controller on any DependencyObject. The static Get and Set
		/// accessors below read and write it.
		/// </summary>
		public static readonly DependencyProperty StatNoteMarkerVisibilityControllerProperty = DependencyProperty.RegisterAttached(
			"StatNoteMarkerVisibilityController", typeof(StatNoteMarkerVisibilityController), typeof(StatNoteMarkerVisibilityController));

		private readonly FrameworkElement _element;
		private readonly int _statFilterId;
		private readonly int _column;
		private readonly int _row;
		private readonly int _columnSpan;
		private readonly int _rowSpan;
		private readonly PlayerAliasKey _playerId;
		private readonly StatisticsViewData _viewData;
		/// <summary>
		/// Set by RenderMarker. NotesSaved_Event checks it so that a later save reuses the existing
		/// rectangle instead of adding another.
		/// </summary>
		private bool _isMarkerRendered = false;
		private Rectangle _markerRectangle = null;

		/// <summary>
		/// Marks the stat element, in its grid cell, while the player has notes on the stat's
		/// filter: on load, and again each time notes on that filter are saved.
		/// </summary>
		public StatNoteMarkerVisibilityController(FrameworkElement element, StatisticsViewData viewData, int statFilterId, int column, int row, int columnSpan, int rowSpan)
		{
			_element = element;
			_viewData = viewData;
			_statFilterId = statFilterId;
			_column = column;
			_row = row;
			_columnSpan = columnSpan;
			_rowSpan = rowSpan;
			_playerId = viewData.PlayerAliasKey;

			// OnLoadedController unsubscribes itself, so the initial check runs only on the first
			// Loaded event.
			_element.Loaded += OnLoadedController;
			Workflow.EventAggregator.GetEvent<NotesOnStatSaved>().Subscribe(NotesSaved_Event);
		}

		public static StatNoteMarkerVisibilityController GetStatNoteMarkerVisibilityController(DependencyObject obj)
		{
			return (StatNoteMarkerVisibilityController)obj.GetValue(StatNoteMarkerVisibilityControllerProperty);
		}

		public static void SetStatNoteMarkerVisibilityController(DependencyObject obj, StatNoteMarkerVisibilityController value)
		{
			obj.SetValue(StatNoteMarkerVisibilityControllerProperty, value);
		}

		private void NotesSaved_Event(NotesSavedEventArgs args)
		{
			if (args.FilterId != _statFilterId)
			{
				return;
			}

			// object.Equals also handles a null player on either side.
			if (!object.Equals(args.Player, _playerId))
			{
				return;
			}

			if (!_isMarkerRendered)
			{
				_markerRectangle = RenderMarker();
			}

			// Visibility is recomputed from the current notes. Removing the last note on this
			// filter collapses the marker instead of removing it from the grid.
			_markerRectangle.Visibility = _viewData.PlayerNotes.Notes.Any(a => a.FilterId == _statFilterId) ? Visibility.Visible : Visibility.Collapsed;
		}

		private void OnLoadedController(object sender, RoutedEventArgs e)
		{
			_element.Loaded -= OnLoadedController;
			// The null-conditional chain treats missing view data or a missing id set as having no
			// notes.
			if (_viewData?.FilterIdsWithNotes?.Contains(_statFilterId) == true)
			{
				_markerRectangle = RenderMarker();
			}
		}

		private Rectangle RenderMarker()
		{
			// The marker is placed in the element's ancestor Grid, in the stat's own column, row
			// and spans.
			var grid = _element.FindParent<Grid>();

			// The rectangle is a 5×5 square in the cell's top-right corner. It is excluded from
			// hit testing so that clicks reach the stat beneath.
			var rect = new Rectangle
			{
				Fill = BrushCache.Default.GetBrush(ConfigNotes.I.StatNoteMarkerBrush),
				Width = 5,
				Height = 5,
				IsHitTestVisible = false,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Right
			};

			grid.AddChild(rect, _column, _row, columnSpan: _columnSpan, rowSpan: _rowSpan, margin: 1);

			_isMarkerRendered = true;

			return rect;
		}
	}
}
