/*
 * Draws a small sample preflop diagram for the settings page and rebuilds it whenever a colour
 * setting changes. It fills a 13×13 grid with sample raise and call hand counts and averages their
 * per-cell frequencies. It then passes every cell holding any hand to a painter and lays a
 * foreground rectangle over the result. Once a DataContext is set, it hooks the view model, both
 * colour-range lists, each range, its inner range and its colour picker. Every one of these
 * sources ends in UpdateGeometry, which discards all children and draws them again. All instances
 * share one static brush cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace ZenreVex.Config
{
	public class ConfigPreflopDiagramPreviewView : SimpleGrid
	{
		/// <summary>
		/// No change callback is registered for this property or the next one, so a new value shows
		/// only at the next UpdateGeometry.
		/// </summary>
		public static readonly DependencyProperty IsDoubleDiagramProperty =
			DependencyProperty.Register("IsDoubleDiagram", typeof(bool), typeof(ConfigPreflopDiagramPreviewView), new PropertyMetadata(true));

		public static readonly DependencyProperty IsRaiseDiagramProperty =
			DependencyProperty.Register("IsRaiseDiagram", typeof(bool), typeof(ConfigPreflopDiagramPreviewView), new PropertyMetadata(true));

		/// <summary>
		/// The smallest size that writes each cell's hand on it (the overlay drawn last), small
		/// enough for the settings page.
		/// </summary>
		private PreflopDiagramSize size = PreflopDiagramAllowedSizes.Sizes.First(x => x.ShowCellAbbreviations);

		/// <summary>
		/// Shared by every preview instance; the static constructor creates it and the painter
		/// reuses it.
		/// </summary>
		public static BrushCache PreflopDiagramBrushCache;

		/// <summary>
		/// Cleared and refilled by each UpdateGeometry; the painter it creates receives this list.
		/// </summary>
		private List<PreflopDiagramCellRenderData> Cells = new List<PreflopDiagramCellRenderData>();

		public bool IsDoubleDiagram
		{
			get { return (bool)GetValue(IsDoubleDiagramProperty); }
			set { SetValue(IsDoubleDiagramProperty, value); }
		}

		public bool IsRaiseDiagram
		{
			get { return (bool)GetValue(IsRaiseDiagramProperty); }
			set { SetValue(IsRaiseDiagramProperty, value); }
		}

		private ConfigPreflopDiagramViewModel ViewModel => DataContext.Cast<ConfigPreflopDiagramViewModel>();

		/// <summary>
		/// Sample hand counts per cell [row][column]. With k = row + column, from 0 (AA) to 24 (22),
		/// a cell holds its weight times f(k)² hands: raises f = 12 - k, calls f = k - 6 (none
		/// where f is not positive). Raises fill the stronger hands, calls the weaker, both between,
		/// and frequencies run from a few percent to over four times their average, so every
		/// colour range of the page shows.
		/// </summary>
		private int[][] raiseProbabilities = SampleCounts(k => 12 - k);

		/// <summary>
		/// Calls start at k = 7, where f = 1. Raises end at k = 11, where f = 1. For cell [12][12],
		/// k = 24, so calls hold its weight times 18², which is 324, and raises hold none.
		/// </summary>
		private int[][] callProbabilities = SampleCounts(k => k - 6);

		/// <summary>
		/// Row i and column j map to cell index 13 * i + j. The result of f is clamped at 0 before
		/// squaring so that negative values give no hands; without the clamp, squaring a negative
		/// value would make them positive. Math.Pow returns a double that is exact for these small
		/// squares, so the int cast loses nothing.
		/// </summary>
		private static int[][] SampleCounts(Func<int, int> f)
		{
			return Enumerable.Range(0, 13).Select(i => Enumerable.Range(0, 13)
				.Select(j => PreflopDiagramHelper.GetCellWeight(13 * i + j) * (int)Math.Pow(Math.Max(0, f(i + j)), 2)).ToArray()).ToArray();
		}

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			DataContextChanged += OnDataContextChanged;
			// The control is a square whose side is the chosen size's edge.
			Width = size.Edge;
			Height = size.Edge;

			Background = PreflopDiagramBrushProvider.GetBackgroundBrush(size.Id);
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			UpdateGeometry();
			ViewModel.PropertyChanged += OnViewModelPropertyChanged;
			// Union drops an item found in both lists, so such a range is hooked only once here.
			ViewModel.CallColorRanges.Items.Union(ViewModel.RaiseColorRanges.Items).ForEach(OnAddColorRange);
			ViewModel.CallColorRanges.Items.CollectionChanged += OnCallColorRangesChanged;
			ViewModel.RaiseColorRanges.Items.CollectionChanged += OnRaiseColorRangesChanged;
		}

		/// <summary>
		/// Each range has three change sources, and all three lead to a full redraw.
		/// </summary>
		private void OnAddColorRange(ColorRangeViewModel range)
		{
			range.PropertyChanged += OnColorRangeChanged;
			range.Range.PropertyChanged += OnRangeChanged;
			range.ColorPicker.SelectedColorChanged += OnSelectedColorChanged;
		}

		private void UpdateGeometry()
		{
			// The current settings are read from the view model once per rebuild and handed to
			// every cell.
			ConfigPreflopDiagram model = ViewModel.GetModel();
			Children.Clear();
			Cells.Clear();

			int totalRaiseObservations = 0;
			int totalCallObservations = 0;
			double totalRaiseFrequency = 0;
			double totalCallFrequency = 0;

			// In the first pass, a cell's frequency is its count divided by its weight, which is
			// f² (for raises at k = 2, 10² = 100). Only cells with a positive count are counted as
			// observations, so the average is taken over cells, not hands.
			for(int i = 0; i < 13; i++)
			{
				for(int j = 0; j < 13; j++)
				{
					int raiseProbability = raiseProbabilities[i][j];
					int callProbability = callProbabilities[i][j];

					if(raiseProbability > 0)
					{
						totalRaiseFrequency += (double)raiseProbability / PreflopDiagramHelper.GetCellWeight(13 * i + j);
						totalRaiseObservations++;
					}

					if(callProbability > 0)
					{
						totalCallFrequency += (double)callProbability / PreflopDiagramHelper.GetCellWeight(13 * i + j);
						totalCallObservations++;
					}
				}
			}
			// With these samples there are raise cells for k 0 to 11 and call cells for k 7 to 24,
			// so neither divisor is zero.
			double averageRaiseFrequency = (double)totalRaiseFrequency / totalRaiseObservations;
			double averageCallFrequency = (double)totalCallFrequency / totalCallObservations;

			for(int i = 0; i < 13; i++)
			{
				for(int j = 0; j < 13; j++)
				{
					int leftColor = raiseProbabilities[i][j];
					int rightColor = callProbabilities[i][j];

					List<int> leftRange = new List<int>();
					List<int> rightRange = new List<int>();

					// The lists hold 0 to count − 1, one entry per sample hand, so a count of 9
					// gives 0 through 8.
					for(int k = 0; k < leftColor; k++)
						leftRange.Add(k);
					for(int l = 0; l < rightColor; l++)
						rightRange.Add(l);

					// A cell with no hands of either kind gets no render data.
					if(leftColor > 0 || rightColor > 0)
					{
						// The cell index goes up to 12 * 13 + 12 = 168, so it fits in a byte.
						Cells.Add(new PreflopDiagramCellRenderData((byte)(i * 13 + j),
							leftRange, rightRange, averageRaiseFrequency, averageCallFrequency, IsRaiseDiagram, default(NicknameRoom), IsDoubleDiagram, size, model));
					}
				}
			}

			// Each cell's side is the edge divided by 13, computed in floating point so no pixels
			// are lost to rounding.
			PreflopDiagramDataRendered painter = new PreflopDiagramDataRendered(Cells, size.Edge / 13d, PreflopDiagramBrushCache, size);
			Children.Add(painter);
			// The rectangle is added after the painter so it is drawn above it. Turning off hit
			// testing lets mouse input pass through to the cells.
			Children.Add(new Rectangle
			{
				Fill = PreflopDiagramBrushProvider.GetForegroundBrush(size.Id),
				IsHitTestVisible = false
			});
		}

		static ConfigPreflopDiagramPreviewView()
		{
			PreflopDiagramBrushCache = new BrushCache();
		}

		private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// SetModel replaces the range lists; the new lists and their ranges are hooked here.
			if(e.PropertyName == nameof(ConfigPreflopDiagramViewModel.CallColorRanges))
			{
				ViewModel.CallColorRanges.Items.ForEach(OnAddColorRange);
				ViewModel.CallColorRanges.Items.CollectionChanged += OnCallColorRangesChanged;
			}
			if(e.PropertyName == nameof(ConfigPreflopDiagramViewModel.RaiseColorRanges))
			{
				ViewModel.RaiseColorRanges.Items.ForEach(OnAddColorRange);
				ViewModel.RaiseColorRanges.Items.CollectionChanged += OnRaiseColorRangesChanged;
			}
			// This redraw runs for every property the view model reports, including plain flags
			// that are not used in drawing.
			UpdateGeometry();
		}

		/// <summary>
		/// The diagram is redrawn first, and then any added items are hooked so that later edits to
		/// them also redraw it.
		/// </summary>
		private void OnCallColorRangesChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateGeometry();
			if(e.NewItems != null)
				foreach(var item in e.NewItems)
					OnAddColorRange(item.Cast<ColorRangeViewModel>());
		}

		/// <summary>
		/// This mirrors the call-list handler for the raise list.
		/// </summary>
		private void OnRaiseColorRangesChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateGeometry();
			if(e.NewItems != null)
				foreach(var item in e.NewItems)
					OnAddColorRange(item.Cast<ColorRangeViewModel>());
		}

		/// <summary>
		/// This handler and the next two ignore their arguments and redraw the whole diagram.
		/// </summary>
		private void OnColorRangeChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateGeometry();
		}

		private void OnRangeChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateGeometry();
		}

		private void OnSelectedColorChanged(string newColor)
		{
			UpdateGeometry();
		}
	}
}
