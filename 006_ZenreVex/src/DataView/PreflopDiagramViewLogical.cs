/*
 * Builds a WPF preflop hand diagram for one filter of a player's statistics, or a text list of
 * range groups when restrictions apply. The constructor resolves the diagram size and calls
 * UpdateData, which turns the filter's data proxy into per-cell render data (raise and call hand
 * ids plus average frequencies); under restrictions it also files each cell's hands into range
 * groups. GetRootView draws those cells in a grid with a foreground layer and optional rounded
 * clipping, or hands off to GetRestrictedView, and AddChild, RemoveChild and GetChildrenViews
 * unwrap the same nesting. Hovering a cell or a group name opens a hand-list popup registered in
 * the popup tree, which the static mouse-leave handlers close. The context menu copies the cells
 * to the clipboard in several formats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Common;
using Common.Helpers;
using ZenreVex.Common;
using ZenreVex.Common.Controls.AttachedEvents;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.DataView.Services;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;
using MaterialDalronexDesign;

namespace ZenreVex.DataView;

public class PreflopDiagramViewLogical : GridLogical
{
	private readonly PreflopDiagramOptions _options;

	private readonly StatisticsViewData _data;

	private readonly StatisticsViewContext _context;

	private readonly bool _isRangeResearch;

	private readonly int _maxNopTypes;

	/// <summary>
	/// Filled from the filter on the first UpdateData that finds a filter, then kept for later
	/// rebuilds; null means the last action is neither known as raise nor as call, and the merged
	/// view is drawn.
	/// </summary>
	private bool? _isLastActionRaise;

	private readonly PreflopRangeHoldem _intersectionRange;

	/// <summary>
	/// Resolved once from options.SizeId; supplies the edge length, corner radius and card-marker
	/// flag that drawing and child lookup depend on.
	/// </summary>
	private PreflopDiagramSize _preflopDiagramSize;

	/// <summary>
	/// Render data for each non-empty cell, rebuilt by UpdateData; hover popups, the all-hands list
	/// and every export read from it.
	/// </summary>
	private List<PreflopDiagramCellRenderData> Cells;

	public static BrushCache PreflopDiagramBrushCache;

	/// <summary>
	/// Range groups keyed by configured group, filled lazily through GetGroup only while
	/// restrictions apply; GetRestrictedView lists them.
	/// </summary>
	public Dictionary<PreflopRangeGroup, PreflopRangeGroupData> PreflopRangeGroupDatas;

	private static readonly Brush _textBlockTotalForegound;

	private readonly bool _showDiagramInAlternativeStyle;

	/// <summary>
	/// The preflop diagram of options.FilterId at options.SizeId; showDiagramInAlternativeStyle
	/// draws the alternative range (raises and calls apart) whatever the settings say.
	/// </summary>
	public PreflopDiagramViewLogical(PreflopDiagramOptions options, StatisticsViewData data, StatisticsViewContext context, bool isRangeResearch, bool showDiagramInAlternativeStyle = false)
	{
		_options = options;
		_data = data;
		_context = context;
		_isRangeResearch = isRangeResearch;
		_showDiagramInAlternativeStyle = showDiagramInAlternativeStyle;
		_preflopDiagramSize = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(options.SizeId);
		Cells = new List<PreflopDiagramCellRenderData>();
		PreflopRangeGroupDatas = new Dictionary<PreflopRangeGroup, PreflopRangeGroupData>();
		UpdateData();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Update()
	{
		// A hand id of 0, or no stat data at all, counts as nothing to refresh; the grid is
		// rebuilt only when the last recorded hand does not yet appear in a call or raise list of
		// the current cells.
		int? lastHandId = _data.GameTypeStatData?.GetStatData(_options.FilterId)?.PreflopDiagramData?.PreflopCellDatas?.LastOrDefault().HandId;
		if (!lastHandId.HasValue)
		{
			return;
		}
		// For example, if the last hand id is already in some cell's RaiseHands, the grid is kept;
		// a new id clears Cells, marks the grid for update and rebuilds it.
		if (lastHandId.Value == 0 || Cells.Any((PreflopDiagramCellRenderData x) => x.CallHands.Contains(lastHandId.Value) || x.RaiseHands.Contains(lastHandId.Value)))
		{
			return;
		}
		RequiresUpdate = true;
		Cells.Clear();
		UpdateData();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void UpdateData()
	{
		// The faced-raise-or-bet exclusion follows the range research setting in reports and the
		// HUD popup setting elsewhere, and is always off in hero's statistics mode; with no stat
		// data Cells stays empty.
		PreflopDiagramDataProxy data = _data.GameTypeStatData?.GetStatData(_options.FilterId)?.GetPreflopDiagramData()?.GetDataProxy(_isRangeResearch, _maxNopTypes, !_context.IsRangeResearchReport, _intersectionRange?.Range, (_context.IsRangeResearchReport ? ZenreVex.Config.ConfigPreflopDiagram.I.ExcludeIfFacedRaiseOrBetInRangeResearch : ZenreVex.Config.ConfigPreflopDiagram.I.ExcludeIfFacedRaiseOrBetInHudPopups) && !_context.IsHerosStatisticsMode, !_context.IsRangeResearchReport, _context.HeroId);
		if (data == null)
		{
			return;
		}
		// A filter id that resolves to no entity falls back to the custom filter of a
		// custom-filter range research report; without either, nothing is built.
		ZenreVex.Model.Filter filter = _options.FilterId.GetEntity<ZenreVex.Model.Filter>() ?? ((_context.IsRangeResearchReport && _context.RangeReseachReport.IsCustomFilterReport) ? _context.RangeReseachReport.CustomFilter : null);
		if (filter == null)
		{
			return;
		}
		bool showAlternativeRange = _showDiagramInAlternativeStyle || ShowAlternativeRange(_context, _options, filter);
		// Computed only while still unset, so a rebuild from Update reuses the value found the
		// first time.
		if (!_isLastActionRaise.HasValue)
		{
			_isLastActionRaise = filter.IsLastPlayersActionRaise();
		}
		// Alternative range: each cell keeps its raise and call lists apart, with a separate
		// average for each, and cells from either list are included once.
		if (showAlternativeRange)
		{
			double callAverage = GetAverageFrequency(data.CallHands);
			double raiseAverage = GetAverageFrequency(data.RaiseHands);
			foreach (byte cell in data.CallHands.Select((KeyValuePair<byte, List<int>> x) => x.Key).Union(data.RaiseHands.Select((KeyValuePair<byte, List<int>> x) => x.Key)).Distinct())
			{
				List<int> callHands = data.GetHands(true, cell);
				List<int> raiseHands = data.GetHands(false, cell);
				Cells.Add(new PreflopDiagramCellRenderData(cell, raiseHands, callHands, callAverage, raiseAverage, _isLastActionRaise, _data.Player, true, _preflopDiagramSize, null));
				if (!_context.IsRestrictionsApplied)
				{
					continue;
				}
				// For grouping, a raise as last action takes the cell's call hands, a call takes
				// its raise hands, and an unknown last action merges both lists.
				List<int> hands = _isLastActionRaise.HasValue ? (_isLastActionRaise.Value ? callHands : raiseHands) : callHands.Union(raiseHands).ToList();
				if (hands.Count > 0)
				{
					GetGroup(cell).AddPreflopHand(cell, hands);
				}
			}
			return;
		}
		if (!_isLastActionRaise.HasValue)
		{
			double callAverage = GetAverageFrequency(data.CallHands);
			double raiseAverage = GetAverageFrequency(data.RaiseHands);
			// Weights each side's average by its cell count; a call average of 0.5 over 2 cells
			// and a raise average of 0.8 over 3 give (1.0 + 2.4) / 5 = 0.68.
			double average = (callAverage * data.CallHands.Count + raiseAverage * data.RaiseHands.Count) / (data.CallHands.Count + data.RaiseHands.Count);
			foreach (byte cell in data.CallHands.Select((KeyValuePair<byte, List<int>> x) => x.Key).Union(data.RaiseHands.Select((KeyValuePair<byte, List<int>> x) => x.Key)).Distinct())
			{
				List<int> hands = data.GetHands(true, cell).Union(data.GetHands(false, cell)).ToList();
				// The merged hands are passed in the raise slot with an empty call list, and the
				// weighted average is given as the raise average.
				Cells.Add(new PreflopDiagramCellRenderData(cell, hands, new List<int>(), 0.0, average, _isLastActionRaise, _data.Player, true, _preflopDiagramSize, null));
				if (_context.IsRestrictionsApplied && hands.Count > 0)
				{
					GetGroup(cell).AddPreflopHand(cell, hands);
				}
			}
			return;
		}
		// A known raise draws only raise hands; the closing loop below draws only call hands for a
		// known call.
		if (_isLastActionRaise.Value)
		{
			double raiseAverage = GetAverageFrequency(data.RaiseHands);
			foreach (KeyValuePair<byte, List<int>> item in data.RaiseHands)
			{
				Cells.Add(new PreflopDiagramCellRenderData(item.Key, item.Value, new List<int>(), 0.0, raiseAverage, _isLastActionRaise, _data.Player, false, _preflopDiagramSize, null));
				if (_context.IsRestrictionsApplied && item.Value.Count > 0)
				{
					GetGroup(item.Key).AddPreflopHand(item.Key, item.Value);
				}
			}
			return;
		}
		double callHandsAverage = GetAverageFrequency(data.CallHands);
		foreach (KeyValuePair<byte, List<int>> item in data.CallHands)
		{
			Cells.Add(new PreflopDiagramCellRenderData(item.Key, new List<int>(), item.Value, callHandsAverage, 0.0, false, _data.Player, false, _preflopDiagramSize, null));
			if (_context.IsRestrictionsApplied && item.Value.Count > 0)
			{
				GetGroup(item.Key).AddPreflopHand(item.Key, item.Value);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private double GetAverageFrequency(Dictionary<byte, List<int>> hands)
	{
		// Averages, over the cells present, each cell's hand count divided by its cell weight;
		// cells with 6 hands at weight 12 and 3 hands at weight 4 give (0.5 + 0.75) / 2 = 0.625.
		// An empty dictionary yields NaN from 0 / 0.
		return hands.Sum((KeyValuePair<byte, List<int>> x) => (double)x.Value.Count / (double)PreflopDiagramHelper.GetCellWeight(x.Key)) / hands.Count;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool ShowAlternativeRange(StatisticsViewContext context, PreflopDiagramOptions options, ZenreVex.Model.Filter filter)
	{
		// Checks run in order: each display surface's own setting can turn the alternative range
		// off, stat info also turns it off when set to show it separately, and otherwise the
		// filter's BuildSecondDiagram decides.
		if (!ZenreVex.Config.ConfigPreflopDiagram.I.DisplayAlternativeRangeInHUD && context.IsHud)
		{
			return false;
		}
		if (!ZenreVex.Config.ConfigPreflopDiagram.I.DisplayAlternativeRangeInPopups && (context.IsMainPopup || context.IsAssignedPopup))
		{
			return false;
		}
		if (!ZenreVex.Config.ConfigPreflopDiagram.I.DisplayAlternativeRangeInStatInfo && (context.IsStatsPopup || context.IsRangeResearchSingleStatReport))
		{
			return false;
		}
		if (ZenreVex.Config.ConfigPreflopDiagram.I.SeparateAlternativeRangeInStatInfo && (context.IsStatsPopup || context.IsRangeResearchSingleStatReport))
		{
			return false;
		}
		if (filter == null)
		{
			return true;
		}
		return filter.BuildSecondDiagram;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override FrameworkElement UpdateRootView(FrameworkElement rootView)
	{
		// The given view is ignored; a fresh tree is built from the current Cells.
		return GetRootView();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override FrameworkElement GetRootView()
	{
		if (_context.IsRestrictionsApplied)
		{
			return GetRestrictedView();
		}
		SimpleGrid rootView = new SimpleGrid
		{
			Width = _preflopDiagramSize.Edge,
			Height = _preflopDiagramSize.Edge
		};
		rootView.Background = PreflopDiagramBrushProvider.GetBackgroundBrush(_options.SizeId);
		// Cell size is the edge divided into 13 equal steps, so an edge of 260 gives cells of 20;
		// the brush cache is shared by every diagram.
		PreflopDiagramDataRendered preflopDiagramDataRendered = new PreflopDiagramDataRendered(Cells, _preflopDiagramSize.Edge / 13.0, PreflopDiagramBrushCache, _preflopDiagramSize);
		DrawnElementMouseEvents.SetEnabled(preflopDiagramDataRendered, true);
		// One handler serves the whole drawn surface; the hovered cell arrives as the drawn
		// element of the event.
		DrawnElementMouseEvents.AddMouseHoverDrawnElementHandler(preflopDiagramDataRendered, OnMouseHoverRaiseRangeSameDrawnElement);
		preflopDiagramDataRendered.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
		rootView.Children.Add(preflopDiagramDataRendered);
		rootView.ContextMenu = CreateCellDataContextMenu(preflopDiagramDataRendered);
		Rectangle foreground = new Rectangle
		{
			Fill = PreflopDiagramBrushProvider.GetForegroundBrush(_preflopDiagramSize.Id),
			IsHitTestVisible = false
		};
		// With card markers the foreground is shifted 10 units left and up.
		if (_preflopDiagramSize.ShowCardMarkers)
		{
			foreground.Margin = new Thickness(-10.0, -10.0, 0.0, 0.0);
		}
		rootView.Children.Add(foreground);
		// With a corner radius the grid is wrapped as outer grid, clipping border, inner grid; the
		// child methods below unwrap exactly this nesting.
		if (!_preflopDiagramSize.CornerRadius.IsAlmostZero())
		{
			ClippingBorder clippingBorder = new ClippingBorder
			{
				CornerRadius = new CornerRadius(_preflopDiagramSize.CornerRadius),
				Child = rootView
			};
			return new SimpleGrid
			{
				Children = { clippingBorder }
			};
		}
		RootView = rootView;
		return rootView;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public FrameworkElement GetRestrictedView()
	{
		TextBlock textBlock = CreateTextBlock();
		// Groups are ordered by their position in the configured group list, not by the order in
		// which cells filled them.
		List<PreflopRangeGroupData> list = PreflopRangeGroupDatas.Values.ToList().SortBy((PreflopRangeGroupData x) => ZenreVex.Config.ConfigPreflopDiagram.PreflopRangeGroups.IndexOf(x.Group));
		if (list.Count > 0)
		{
			textBlock.Inlines.Add(new Run("Total ")
			{
				Foreground = _textBlockTotalForegound
			});
			// The total run gets no Tag, which the hover handler reads as the all-hands entry.
			Run totalRun = new Run($"{list.Sum((PreflopRangeGroupData x) => x.HandsCount)}");
			textBlock.Inlines.Add(totalRun);
			textBlock.Inlines.Add(new Run(" hands are known:")
			{
				Foreground = _textBlockTotalForegound
			});
			// Each run becomes bold on delayed hover and returns to normal when the mouse leaves,
			// also closing popups through the shared leave handler.
			MouseHovering.SetEnable(totalRun, true);
			MouseHovering.AddMouseHoverHandler(totalRun, OnMouseHoverCellRestricted);
			MouseHovering.SetDelayMs(totalRun, ZenreVex.Config.ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
			totalRun.MouseLeave += delegate(object s, MouseEventArgs e)
			{
				totalRun.FontWeight = FontWeights.Normal;
				PopupTreeHelper.OnMousLeaveRootElement(s, e);
			};
			textBlock.Inlines.Add(new LineBreak());
			for (int index = 0; index < list.Count; index++)
			{
				// The group data rides in Tag so the hover handler can fetch its hand ids and
				// range text.
				Run run = new Run(list[index].Group.Name)
				{
					Tag = list[index]
				};
				MouseHovering.SetEnable(run, true);
				MouseHovering.AddMouseHoverHandler(run, OnMouseHoverCellRestricted);
				MouseHovering.SetDelayMs(run, ZenreVex.Config.ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
				run.MouseLeave += delegate(object s, MouseEventArgs e)
				{
					run.FontWeight = FontWeights.Normal;
					PopupTreeHelper.OnMousLeaveRootElement(s, e);
				};
				textBlock.Inlines.Add(run);
				if (index != list.Count - 1)
				{
					textBlock.Inlines.Add(new LineBreak());
				}
			}
			// Resets every run's weight when the mouse leaves the whole block, covering runs whose
			// own leave event was missed.
			textBlock.MouseLeave += delegate
			{
				textBlock.Inlines.OfType<Run>().ForEach(delegate(Run x)
				{
					x.FontWeight = FontWeights.Normal;
				});
			};
		}
		// With no groups the result is an empty text block.
		return textBlock.PackedIntoWrapPanel();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void AddChild(FrameworkElement rootView, FrameworkElement child)
	{
		// The cast to Border unwraps the clipping border added by GetRootView, so children land in
		// the inner grid beside the diagram.
		if (!_preflopDiagramSize.CornerRadius.IsAlmostZero())
		{
			((SimpleGrid)((Border)((SimpleGrid)rootView).Children[0]).Child).Children.Add(child);
			return;
		}
		((SimpleGrid)rootView).Children.Add(child);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
	{
		if (!_preflopDiagramSize.CornerRadius.IsAlmostZero())
		{
			// The first child of the inner grid is the rendered diagram, added before the
			// foreground rectangle.
			yield return ((Border)((SimpleGrid)rootView).Children[0]).Child.Cast<SimpleGrid>().Children[0].Cast<FrameworkElement>();
			yield break;
		}
		yield return ((SimpleGrid)rootView).Children[0].Cast<FrameworkElement>();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
	{
		if (!_preflopDiagramSize.CornerRadius.IsAlmostZero())
		{
			((SimpleGrid)((Border)((SimpleGrid)rootView).Children[0]).Child).Children.Remove(child);
			return;
		}
		((SimpleGrid)rootView).Children.Remove(child);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnMouseHoverRaiseRangeSameDrawnElement(object sender, DrawnElementEventArgs e)
	{
		UIElement element = (UIElement)sender;
		// With HUD popups disabled in the config, hovering a HUD cell opens nothing.
		if (_context.IsHud && ZenreVex.Config.ConfigHudGeneral.I.DisablePopups)
		{
			return;
		}
		PreflopDiagramCellDrawnElement cellDrawnData = (PreflopDiagramCellDrawnElement)e.DrawnElement;
		// Open popups of this window are closed first so only one cell's hand list is shown at a
		// time.
		PopupTreeHelper.CloseAllChildPopupsOfParentWindow(element);
		// The player comes from hero when in hero's statistics mode, else from the alias key's
		// single player; the cell's raise flag becomes the detected action, and a null flag passes
		// no action.
		PopupWindow popupWindow = ConfigurePopup(PopupWindow.CreateHandsListPopup(ZenreVex.DataView.HandList.HandListView.Create(HandIdViewProps.FromHandIds(cellDrawnData.HandsIds, (HandIdViewPropsBuilder x) => x.Player(_context.IsHerosStatisticsMode ? _context.HeroPlayer.Nickname : _data.PlayerAliasKey.SinglePlayer.Nickname).Player((IFocusedPlayerProvider)(_data.PlayerAliasKey.IsAlias ? new PlayerAliasKeyFocusedPlayerProvider(_data.PlayerAliasKey) : null)).NoteGroups(_context.NoteGroups)
			.DetectPlayerBasedOnFilter(_context.IsRangeResearchReport)
			.DetectPlayerIfHeHitedFilterOpps(_context.IsRangeResearchReport)
			.DetectedByFilterPlayerHitedAction((!cellDrawnData.IsRaiseCell.HasValue) ? ((ActionTypes?)null) : (cellDrawnData.IsRaiseCell.Value ? ActionTypes.Raise : ActionTypes.Call))
			.DetectedByFilterPlayerPocketHandCellNmb(cellDrawnData.CellNmb)
			.Filter(_options.FilterId)
			.CustomFilter(_context.RangeResearchReportCustomFilter))).RestrictHeight()));
		// These links let the leave handlers find the hovered element, its window and the exact
		// cell that owns this popup.
		PopupTreeHelper.SetGuid(element, popupWindow);
		PopupTreeHelper.SetParentElement(popupWindow, element);
		PopupTreeHelper.SetChildPopupWindow(element, popupWindow);
		PopupTreeHelper.SetParentDrawnElement(popupWindow, e.DrawnElement);
		Window window = element.FindParentWindow();
		if (window != null)
		{
			PopupTreeHelper.SetChildPopupWindow(window, popupWindow);
		}
		popupWindow.Show();
		// The leave handler gets no event args, so it falls back to the current mouse position.
		MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popupWindow, delegate(object s, RoutedEventArgs _)
		{
			OnPopupWidnowMouseLeave(s, null);
		});
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnMouseHoverCellRestricted(object sender, RoutedEventArgs e)
	{
		Run run = (Run)sender;
		run.FontWeight = FontWeights.Bold;
		PopupTreeHelper.CloseAllChildPopupsOfParentWindow(run);
		PreflopRangeGroupData group = (PreflopRangeGroupData)run.Tag;
		IEnumerable<int> handIds;
		if (group != null)
		{
			handIds = group.HandIds;
		}
		else
		{
			// Without a group Tag, the list is all raise hands after a raise, all call hands after
			// a call, or both lists of every cell when the last action is unknown.
			handIds = _isLastActionRaise.HasValue ? (_isLastActionRaise.Value ? Cells.SelectMany((PreflopDiagramCellRenderData x) => x.RaiseHands) : Cells.SelectMany((PreflopDiagramCellRenderData x) => x.CallHands)) : Cells.Select((PreflopDiagramCellRenderData x) => x.RaiseHands).NotNull().Union(Cells.Select((PreflopDiagramCellRenderData x) => x.CallHands).NotNull()).SelectMany((List<int> x) => x);
		}
		// At most the first 30 hand ids are shown.
		handIds = handIds.Take(30);
		PopupWindow popupWindow = ConfigurePopup(new PopupWindow(5.0, 5.0)
		{
			Content = new Grid().AddRow(GridUnitType.Auto, 1).AddRow(GridUnitType.Star, 1)
				.Add(CreateTextBlock(group?.IntersectionRange?.ToRangeString()), 0, 0, 0.0, 1, 1)
				.Add(ZenreVex.DataView.HandList.HandListView.Create(HandIdViewProps.FromHandIds(handIds, textBlockForRunOnly)).RestrictHeight(), 0, 1, 0.0, 1, 1)
				.WithMargin(0.0, 8.0, 0.0, 0.0),
			EnableRootScrollViewer = false
		});
		// Titled by the group name, or "all hands" for the total run.
		popupWindow.Title = (run.Tag as PreflopRangeGroupData)?.Group.Name ?? "all hands";
		PopupTreeHelper.SetGuid(run, popupWindow);
		PopupTreeHelper.SetParentElement(popupWindow, run);
		PopupTreeHelper.SetChildPopupWindow(run, popupWindow);
		Window window = run.FindParentWindow();
		if (window != null)
		{
			PopupTreeHelper.SetChildPopupWindow(window, popupWindow);
		}
		popupWindow.Show();
		MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popupWindow, delegate(object s, RoutedEventArgs _)
		{
			OnPopupWindowMouseLeaveRestricted(s, null);
		});
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void OnPopupWidnowMouseLeave(object sender, MouseEventArgs e)
	{
		// Closes the whole tree when nothing is under the mouse, the other window's child popups
		// when the mouse is over another element, and keeps the popup while the mouse stays on the
		// same drawn cell; any exception is logged and swallowed.
		try
		{
			PopupWindow popupWindow = (PopupWindow)sender;
			Guid guid = PopupTreeHelper.GetGuid(popupWindow);
			UIElement element = HitTestHelper.GetElementUnderMouse();
			if (element == null)
			{
				PopupTreeHelper.ClosePopupsTree(guid);
				return;
			}
			if (!object.Equals(element, PopupTreeHelper.GetParentElement(popupWindow)))
			{
				Window window = element.FindParentWindow();
				if (window != null)
				{
					PopupTreeHelper.CloseAllChildPopups(window);
				}
				else
				{
					PopupTreeHelper.ClosePopupsTree(guid);
				}
				return;
			}
			// Only hit-testing surfaces report a drawn element; without event args the position is
			// read from Mouse.
			object hitedDrawnElement = (element is IDrawnElementsHitTester hitTester) ? hitTester.GetHitedDrawnElement((e != null) ? e.GetPosition(element) : Mouse.GetPosition(element)) : null;
			if (hitedDrawnElement != null && hitedDrawnElement == PopupTreeHelper.GetParentDrawnElement(popupWindow))
			{
				return;
			}
			// Same diagram but another cell: this window's child popups close so the next hover
			// can open its own.
			PopupTreeHelper.CloseAllChildPopupsOfParentWindow(element);
		}
		catch (Exception ex)
		{
			LogSessions.Main.LogException("in OnPopupWidnowMouseLeave", ex);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void OnPopupWindowMouseLeaveRestricted(object sender, MouseEventArgs e)
	{
		PopupWindow popupWindow = (PopupWindow)sender;
		Guid guid = PopupTreeHelper.GetGuid(popupWindow);
		// Unlike the cell variant there is no drawn-element check; the popup stays while the mouse
		// is over its parent run.
		DependencyObject element = (DependencyObject)Mouse.DirectlyOver;
		if (element == null)
		{
			PopupTreeHelper.ClosePopupsTree(guid);
			return;
		}
		// Moving onto another element closes that element window's child popups, or the whole tree
		// if it has no window.
		if (!object.Equals(element, PopupTreeHelper.GetParentElement(popupWindow)))
		{
			Window window = element.FindParentWindow();
			if (window == null)
			{
				PopupTreeHelper.ClosePopupsTree(guid);
				return;
			}
			PopupTreeHelper.CloseAllChildPopups(window);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private PopupWindow ConfigurePopup(PopupWindow popup)
	{
		// Every hover popup shrinks to the working area, moves by left drag, pins on right click
		// or on being moved, and closes on left click.
		popup.ReduceHeightToFitWorkingArea().ToMoveWindowByLeftMouse(true)
			.ToPinOnRightClick()
			.ToPinOnMoved(true)
			.ToCloseOnLeftClick(true, null);
		return popup;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private TextBlock CreateTextBlock(string text = null)
	{
		// Shared style for the restricted view and the range text of its popups, coloured from the
		// postflop diagram config.
		return new TextBlock
		{
			FontSize = 14.0,
			Foreground = ZenreVex.Config.ConfigPostflopDiagram.RestrictedDiagramTextForegound,
			TextWrapping = TextWrapping.Wrap,
			VerticalAlignment = VerticalAlignment.Center,
			Text = text
		};
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private PreflopRangeGroupData GetGroup(byte preflopHandNumber)
	{
		// Creates a group entry the first time a cell of that group is seen, so only groups with
		// hands appear.
		PreflopRangeGroup group = FindRangeGroup(preflopHandNumber);
		if (!PreflopRangeGroupDatas.TryGetValue(group, out var value))
		{
			PreflopRangeGroupDatas.Add(group, value = new PreflopRangeGroupData(group));
		}
		return value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private PreflopRangeGroup FindRangeGroup(byte preflopHandNumber)
	{
		// The first configured group whose HitsHand accepts the cell wins; config order decides
		// overlaps, and an uncovered cell throws instead of being dropped.
		PreflopRangeGroup group = ZenreVex.Config.ConfigPreflopDiagram.PreflopRangeGroups.FirstOrDefault((PreflopRangeGroup x) => x.HitsHand(preflopHandNumber));
		if (group == null)
		{
			throw new InvalidOperationException(string.Format("Can't find preflop group for preflopHandNumber={0}", preflopHandNumber));
		}
		return group;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private ContextMenu CreateCellDataContextMenu(PreflopDiagramDataRendered diagramRendered)
	{
		// Each item is enabled only while some rendered cell has data to export.
		return new ContextMenu
		{
			Items = 
			{
				new MenuItem
				{
					Header = ZenreVex.Properties.MainWindow.CopyOneColorOneWeight,
					Command = new RelayCommand(delegate
					{
						// Items differ in export helper and format: per-colour weights or per-cell
						// weights, in the two named formats.
						CopyOneColorOneWeightExecute(ExportPreflopRangeFormats.SimplePostflop);
					}, () => diagramRendered.Cells.Any((PreflopDiagramCellRenderData x) => x.HasDataToExport))
				},
				new MenuItem
				{
					Header = ZenreVex.Properties.MainWindow.CopyOneColorOneWeightCrev,
					Command = new RelayCommand(delegate
					{
						CopyOneColorOneWeightExecute(ExportPreflopRangeFormats.CardrunnersEV);
					}, () => diagramRendered.Cells.Any((PreflopDiagramCellRenderData x) => x.HasDataToExport))
				},
				new MenuItem
				{
					Header = ZenreVex.Properties.MainWindow.CopyOneCellOneWeight,
					Command = new RelayCommand(delegate
					{
						CopyOneCellOneWeightExecute(ExportPreflopRangeFormats.SimplePostflop);
					}, () => diagramRendered.Cells.Any((PreflopDiagramCellRenderData x) => x.HasDataToExport))
				},
				new MenuItem
				{
					Header = ZenreVex.Properties.MainWindow.CopyJustNumbers,
					Command = new RelayCommand(CopyNumbersExecute, () => diagramRendered.Cells.Any((PreflopDiagramCellRenderData x) => x.HasDataToExport))
				},
				new MenuItem
				{
					Header = "Export range...",
					Command = new RelayCommand(ExportWithDialogExecute, () => diagramRendered.Cells.Any((PreflopDiagramCellRenderData x) => x.HasDataToExport))
				}
			}
		};
	}

	/// <summary>
	/// The format and weight groups of the export are chosen in a dialog, which the settings keep;
	/// OK copies the range in that format.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ExportWithDialogExecute()
	{
		// The dialog view model starts from the state stored in the config.
		var viewModel = new ExportPreflopRangeDialogViewModel(ZenreVex.Config.ConfigPreflopDiagram.I.ExportPreflopRangeDialogState);
		var okButton = new Button { Content = "OK", HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(8.0) };
		var window = new Window
		{
			SizeToContent = SizeToContent.WidthAndHeight,
			Content = new StackPanel { Children = { new ExportPreflopRangeDialogView { DataContext = viewModel }, okButton } }
		};
		// Changes are applied and saved before the copy, so the chosen format is remembered;
		// closing the dialog without OK copies nothing.
		okButton.Click += delegate
		{
			viewModel.ApplyChanges();
			ZenreVex.Config.ConfigPreflopDiagram.I.Save();
			window.Close();
			CopyOneColorOneWeightExecute(viewModel.Format);
		};
		window.ShowDialog();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyNumbersExecute()
	{
		// Copies the numbers export of Cells with no error handling, unlike the other copy
		// commands.
		ClipboardHelper.Copy(PreflopDiagramExportHelper.ExportNumbers(Cells).ToString());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyOneCellOneWeightExecute(ExportPreflopRangeFormats format)
	{
		try
		{
			// A null builder leaves the clipboard untouched; errors are logged and shown in a
			// message dialog.
			StringBuilder stringBuilder = PreflopDiagramExportHelper.ExportOneCellOneWeight(Cells, format);
			if (stringBuilder != null)
			{
				ClipboardHelper.Copy(stringBuilder.ToString());
			}
		}
		catch (Exception ex)
		{
			LogSessions.Main.LogException("in PreflopDiagramViewLogical.CopyOneCellOneWeightExecute", ex);
			Workflow.Get<IMessageDialogService>().ShowOkDialog($"Error: {ex.Message}");
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyOneColorOneWeightExecute(ExportPreflopRangeFormats format)
	{
		try
		{
			// The flag passed is true unless the last action is known to be a call.
			StringBuilder stringBuilder = PreflopDiagramExportHelper.ExportOneColorOneWeight(Cells, !_isLastActionRaise.HasValue || _isLastActionRaise.Value, format);
			if (stringBuilder != null)
			{
				ClipboardHelper.Copy(stringBuilder.ToString());
			}
		}
		catch (Exception ex)
		{
			LogSessions.Main.LogException("in PreflopDiagramViewLogical.CopyOneColorOneWeightExecute", ex);
			Workflow.Get<IMessageDialogService>().ShowOkDialog($"Error: {ex.Message}");
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static PreflopDiagramViewLogical()
	{
		// Created once for the type, so every diagram shares one brush cache.
		PreflopDiagramBrushCache = new BrushCache();
		_textBlockTotalForegound = "#7f7f7f".ToBrush();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private HandIdViewPropsBuilder textBlockForRunOnly(HandIdViewPropsBuilder x)
	{
		// Hand-list settings for restricted popups: player and alias key come straight from the
		// data, with filter detection but no action or cell detection.
		return x.Player(_data.Player.Nickname).Player(_data.PlayerAliasKey).DetectPlayerBasedOnFilter(_context.IsRangeResearchReport)
			.DetectPlayerIfHeHitedFilterOpps(_context.IsRangeResearchReport)
			.Filter(_options.FilterId)
			.CustomFilter(_context.RangeResearchReportCustomFilter);
	}
}
