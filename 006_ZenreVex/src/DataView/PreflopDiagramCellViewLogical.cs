/*
 * Builds the WPF visual for one cell of a preflop hand diagram. A cell is drawn as a single
 * raise-colored or call-colored square, or otherwise as a cell split diagonally between the raise
 * and call colors, with optional hand counts. The caller sets the flags, colors and hand lists
 * first, then calls GetRootView for a sized Grid and passes that Grid to PopulateRootView. When
 * both single-action flags are set, raise-only wins.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView;

public class PreflopDiagramCellViewLogical : FrameworkElementLogical
{
	private readonly PreflopDiagramSize diagramSize;

	private const string RedColorName = "Red";

	private const string PinkColorName = "Pink";

	private List<int> raiseHands;

	private List<int> callHands;

	private NicknameRoom player;

	public bool IsDoubleCell;

	public bool IsRaiseOnlyCell;

	public bool IsCallOnlyCell;

	public string CallColor;

	public string RaiseColor;

	private double cellSize;

	public string CallOppsBrush;

	public string RaiseOppsBrush;

	public double OppsFontSize;

	public string CallOppsString;

	public string RaiseOppsString;

	public double RaiseOppsFontSize;

	public double CallOppsFontSize;

	public PreflopDiagramCellViewLogical(PreflopDiagramSize diagramSize)
	{
		this.diagramSize = diagramSize;
		// One cell of the 13 by 13 hand grid, as the diagram lays it out.
		cellSize = diagramSize.Edge / 13.0;
	}

	public List<int> RaiseHands
	{
		get
		{
			return raiseHands;
		}
		set
		{
			raiseHands = value;
		}
	}

	public List<int> CallHands
	{
		get
		{
			return callHands;
		}
		set
		{
			callHands = value;
		}
	}

	public NicknameRoom Player
	{
		get
		{
			return player;
		}
		set
		{
			player = value;
		}
	}

	/// <summary>
	/// Returns an empty Grid one cell wide and high. Double cells clip so the count circle, which
	/// has a negative left and bottom margin, cannot draw past the cell edge.
	/// </summary>
	public override FrameworkElement GetRootView()
	{
		if (IsDoubleCell)
		{
			return new Grid
			{
				Width = cellSize,
				Height = cellSize,
				ClipToBounds = true
			};
		}
		return new Grid
		{
			Width = cellSize,
			Height = cellSize
		};
	}

	/// <summary>
	/// The rootView must be the Grid from GetRootView, because the split branch casts it to Grid.
	/// </summary>
	public override void PopulateRootView(FrameworkElement rootView)
	{
		Panel panel = (Panel)rootView;
		if (IsRaiseOnlyCell)
		{
			panel.Children.Add(new Rectangle
			{
				Fill = RaiseColor.ToBrush(),
				StrokeThickness = 0.0,
				Width = cellSize,
				Height = cellSize
			});
			if (diagramSize.ShowHandsCounts)
			{
				// RaiseHands must be set when counts are shown; only its Count is read.
				panel.Children.Add(CreateCountText(RaiseHands.Count, RaiseColor));
			}
			return;
		}
		if (IsCallOnlyCell)
		{
			panel.Children.Add(new Rectangle
			{
				Fill = CallColor.ToBrush(),
				StrokeThickness = 0.0,
				Width = cellSize,
				Height = cellSize
			});
			if (diagramSize.ShowHandsCounts)
			{
				panel.Children.Add(CreateCountText(CallHands.Count, CallColor));
			}
			return;
		}
		// Every cell that is neither raise-only nor call-only lands here, whether or not
		// IsDoubleCell is set.
		Grid grid = (Grid)panel;
		grid.ColumnDefinitions.Add(new ColumnDefinition());
		grid.ColumnDefinitions.Add(new ColumnDefinition());
		grid.RowDefinitions.Add(new RowDefinition());
		grid.RowDefinitions.Add(new RowDefinition());
		Brush callBrush = CallColor.ToBrush();
		// Both triangles span the 2x2 grid, and the call triangle is added second, so it sits
		// above the raise triangle. Their size, Edge / 13, equals cellSize.
		panel.Children.Add(PrimitivesHelper.CreateTriangleDown(diagramSize.Edge / 13.0, RaiseColor.ToBrush()).SetGridSpan(2, 2));
		panel.Children.Add(PrimitivesHelper.CreateTriangleUp(diagramSize.Edge / 13.0, callBrush).SetGridSpan(2, 2));
		if (diagramSize.ShowHandsCounts)
		{
			// The diameter is 60% of the cell, e.g. a 40-unit cell gives 24. The circle is added
			// before the call count, so that count sits on a call-colored disc in the bottom-left
			// quadrant.
			double circleSize = cellSize / 2.0 * 1.2;
			panel.Children.Add(new Ellipse
			{
				Width = circleSize,
				Height = circleSize,
				Fill = callBrush,
				StrokeThickness = 0.0,
				HorizontalAlignment = HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Bottom,
				Margin = new Thickness(-2.0, 0.0, 0.0, -2.0)
			}.SetRowAndColumn(1, 0));
			// The raise count goes in the top-right quadrant and the call count in the
			// bottom-left.
			panel.Children.Add(CreateCountText(RaiseHands.Count, RaiseColor).SetRowAndColumn(0, 1));
			panel.Children.Add(CreateCountText(CallHands.Count, CallColor).SetRowAndColumn(1, 0));
		}
	}

	private TextBlock CreateCountText(int count, string color)
	{
		// The invariant culture keeps digit formatting independent of the user's locale.
		return new TextBlock
		{
			FontSize = 11.0,
			VerticalAlignment = VerticalAlignment.Bottom,
			HorizontalAlignment = HorizontalAlignment.Center,
			Margin = new Thickness(0.0, 0.0, 0.0, 3.0),
			FontFamily = FontProvider.Arial,
			Foreground = color.ToContrastBrush(),
			Text = count.ToString(CultureInfo.InvariantCulture)
		};
	}
}
