/*
 * Overlays a WPF HUD on an external table window, identified by its handle, and keeps that HUD
 * sized and placed over the window's client area; three table-title parsers follow it. Create
 * builds the visual tree under a Grid root, works out the table area, and hosts the root through
 * an HwndSource. It then sizes the HUD and subscribes to the controller's window events. New hands
 * rebuild the tree and hand updates refresh it in place; both do nothing until IsHudCreated is
 * set. Every size and move re-reads the client area, shifts it for replayer hands, and maps it
 * through HudScaleHelper.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Entities;
using ZenreVex.ParseAndProcess.Parsers;
using ClientServerCommon;
using Common;
using Gurock.SmartInspect;
using HudBase;

namespace ZenreVex.Hud
{
	public class TableHudViewManager : IDisposable
	{
		private SessionAdvanced _log;

		private FrameworkElement _hudView;

		/// <summary>
		/// Handle of the table this HUD covers; the window-event handlers act only when the handle
		/// they receive equals this one.
		/// </summary>
		public IntPtr TableHwnd;
		
		private HudData _hudData;
		
		private HudViewLogical _hudViewLogical;
		
		public System.Windows.Interop.HwndSource HwndSource;
		
		/// <summary>
		/// Set only when ShowHudBaseOnWindow returned a source with a nonzero handle.
		/// OnNewHandReceived and OnHandUpdate return at once while it is false, and Dispose clears
		/// it.
		/// </summary>
		public bool IsHudCreated;

		/// <summary>
		/// Parent of _hudView; it receives the prescaled size and a ScaleTransform, so the view
		/// lays out at one fixed size and is scaled to the window.
		/// </summary>
		private Grid _hudRoot;
		
		public HudBaseController HudBaseController;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Create(
			HudViewLogical hudViewLogical,
			HudData hudData,
			SessionAdvanced log)
		{
			var stopwatch = Stopwatch.StartNew();
			
			log.EnterMethod("TableHudView.ctstr, gamenumber={0}{1}",
				hudData.Hand.GameNumber,
				hudData.DynamicMessage != null ? $", #{hudData.DynamicMessage.IndexOverall}" : null);
            
			if (hudViewLogical == null)
				throw new ArgumentNullException(nameof(hudViewLogical));
			if (hudData == null)
				throw new ArgumentNullException(nameof(hudData));
			if (hudData.TableHwnd == IntPtr.Zero)
				throw new ArgumentNullException(nameof(TableHwnd));
			
			_log = log;
			TableHwnd = hudData.TableHwnd;
			_hudData = hudData;
			_hudViewLogical = hudViewLogical;

			_hudRoot = new Grid();
			
			// The first tree is built with a null parent and added to the root here; rebuilds in
			// OnNewHandReceived instead pass _hudRoot as the parent.
			_hudView = ManualTreeHelper.BuildVisualTree(null, hudViewLogical, null);
			_hudRoot.Children.Add(_hudView);
			
			_hudView.HorizontalAlignment = HorizontalAlignment.Stretch;
			_hudView.VerticalAlignment = VerticalAlignment.Stretch;
			
			// If the client area cannot be read, Create returns before showing a window or
			// subscribing to events, so IsHudCreated stays false and later hand calls are ignored.
			var hudTableArea = GetHudTableArea();
			if (hudTableArea == null)
				return;
			
			HwndSource = HudBaseController.ShowHudBaseOnWindow(
				hudData.TableHwnd,
				_hudRoot,
				hudTableArea.Area,
				hudTableArea.ScaledGapX,
				hudTableArea.ScaledGapY,
				false);
			if (HwndSource != null && HwndSource.Handle != IntPtr.Zero)
				IsHudCreated = true;

			// Runs after HwndSource is assigned because it ends in MoveHudView, which moves
			// HwndSource.Handle; any exception there is caught and logged inside.
			SetHudViewSize();
			
			HudBaseController = new HudBaseController();
			HudBaseController.WindowSizeChanged += WindowSizeChangedHandler;
			HudBaseController.WindowMoved += OnTableWindowMoved;
			HudBaseController.WindowClosed += WindowClosedHandler;
			
			stopwatch.Stop();
			log.LeaveMethod("TableHudView.ctstr, {0}ms", stopwatch.ElapsedMilliseconds);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnNewHandReceived(
			HudViewLogical hudViewLogical,
			HudData hudData,
			Func<bool> toCancelHudUpdate)
		{
			if (!IsHudCreated)
				return;
			
			var stopwatch = Stopwatch.StartNew();
			
			_log.EnterMethod("TableHudView.OnNewHandReceived, gamenumber={0}", hudData.Hand.GameNumber);
			LogSessions.Main.IncCounter("OnNewHandReceived");
			
			try
			{
				// The old view is detached before the rebuild so the root holds only the new tree.
				_hudRoot.Children.Remove(_hudView);

				_hudData = hudData;
				_hudViewLogical = hudViewLogical;
				_hudView = ManualTreeHelper.BuildVisualTree(_hudRoot, hudViewLogical, toCancelHudUpdate);
				// Called without updateMargins, so OnTableSizeChanged is not raised on a new hand.
				SetHudViewSize(); 
			}
			catch (Exception ex)
			{
				// Errors are logged and not rethrown; the leave-method timing below is still
				// written.
				_log.LogException(string.Format("in TableHudView.OnNewHandReceived, tableHwnd={0}, gamenumber={1}",
					hudData.TableHwnd, hudData.Hand.GameNumber), ex);
			}

			stopwatch.Stop();
			_log.LeaveMethod("TableHudView.OnNewHandReceived, {0}ms",
				stopwatch.ElapsedMilliseconds);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnHandUpdate(
			Func<bool> toCancelHudUpdate)
		{
			if (!IsHudCreated)
				return;
			
			var stopwatch = Stopwatch.StartNew();
			
			_log.EnterMethod("TableHudView.OnHandUpdate, gameNumber={0}", _hudData.Hand.GameNumber);
			LogSessions.Main.IncCounter("OnHandUpdate");
			
			try
			{
				// Reuses the stored logical view and data; nothing is rebuilt or resized.
				ManualTreeHelper.UpdateVisualTree(_hudViewLogical, toCancelHudUpdate);
			}
			catch (Exception ex)
			{
				_log.LogException(string.Format("in TableHudView.OnHandUpdate, tableHwnd={0}, gamenumber={1}",
					TableHwnd, _hudData.Hand.GameNumber), ex);
			}

			stopwatch.Stop();
			_log.LeaveMethod("TableHudView.OnHandUpdate, {0}ms",
				stopwatch.ElapsedMilliseconds);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HudTableArea GetHudTableArea()
		{
			System.Windows.Rect? tableWindowArea = WinApiHelper.GetClientArea(TableHwnd);
			
			if (tableWindowArea == null)
				return null;
			
			// For replayer hands the position comes from the client area but the size comes from
			// the replayer's current hand.
			if (_hudData.HandSource == HandSources.Replayer)
				tableWindowArea = CorrectClientAreaForReplayer(tableWindowArea.Value, _hudData.ReplayerViewModel.CurrentHand.ReplayerSize);

			return HudScaleHelper.GetHudTableArea(tableWindowArea.Value);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetHudViewSize(bool updateMargins = false)
		{
			try
			{
				var tableWindowArea = WinApiHelper.GetClientArea(TableHwnd);
				
				_log.LogObjectValue("tableWindowArea", tableWindowArea);
				if (tableWindowArea != null)
				{
					if (_hudData.HandSource == HandSources.Replayer)
						tableWindowArea = CorrectClientAreaForReplayer(tableWindowArea.Value, _hudData.ReplayerViewModel.CurrentHand.ReplayerSize);
					
					var hudTableArea = HudScaleHelper.GetHudTableArea(tableWindowArea.Value);
					
					// For example, a prescaled area of 800x600 with ScaleX and ScaleY both 1.5
					// lays out at 800x600 and is rendered at 1200x900.
					_hudRoot.Width = hudTableArea.PrescaledArea.Width;
					_hudRoot.Height = hudTableArea.PrescaledArea.Height;
					_hudRoot.LayoutTransform = new ScaleTransform(hudTableArea.ScaleX, hudTableArea.ScaleY);
					MoveHudView();
					
					// True only on the size-changed path through UpdateHudViewSizeAndMargins.
					if (updateMargins)
						_hudViewLogical.OnTableSizeChanged(hudTableArea);
				}
			}
			catch (Exception e)
			{
				_log.LogExceptionUnique("in TableHudController.SetHudViewSize", e);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MoveHudView()
		{
			
			try
			{
				var tableWindowArea = WinApiHelper.GetClientArea(TableHwnd);
				if (tableWindowArea != null)
				{
					if (_hudData.HandSource == HandSources.Replayer)
						tableWindowArea = CorrectClientAreaForReplayer(tableWindowArea.Value, _hudData.ReplayerViewModel.CurrentHand.ReplayerSize);
					var hudTableArea = HudScaleHelper.GetHudTableArea(tableWindowArea.Value);
					
					// Area values are cast to int, dropping fractions, before being converted from
					// DPI-independent units to pixels for the native move.
					WinApiHelper.MoveWindow(
						HwndSource.Handle,
						((int)hudTableArea.Area.Left).FromDpiPixelsToPixels(),
						((int)hudTableArea.Area.Top).FromDpiPixelsToPixels(),
						((int)hudTableArea.Area.Width).FromDpiPixelsToPixels(),
						((int)hudTableArea.Area.Height).FromDpiPixelsToPixels(),
						true);
					
				}
			} 
			catch (Exception e)
			{
				_log?.LogExceptionUnique("in TableHudController.SetHudViewSize", e);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rect CorrectClientAreaForReplayer(
			Rect replayerClientArea,
			Size replayerHudSize)
		{
			// With client area (100,50) and shift s, the result is left 100+s, top 80+s; the
			// client area's own width and height are discarded.
			return new Rect(
				replayerClientArea.Left + MaterialDalronexDesign.MaterialWindow.ShadowMarginShift,
				replayerClientArea.Top + MaterialDalronexDesign.MaterialWindow.ShadowMarginShift + 30,
				replayerHudSize.Width,
				replayerHudSize.Height
			);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnTableWindowMoved(IntPtr tableHwnd)
		{
			if (tableHwnd == TableHwnd)
			{
				_log.LogVerbose($"Table {tableHwnd} moved");
				// MoveHudView is handed to DispatcherHelper.InvokeIfNotSTA rather than called
				// directly.
				DispatcherHelper.InvokeIfNotSTA(MoveHudView);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void WindowSizeChangedHandler(IntPtr tableHwnd)
		{
			if (tableHwnd == TableHwnd)
			{
				_log.LogVerbose($"Table {tableHwnd} resized");
				// Uses the margin-updating variant, so a resize also calls OnTableSizeChanged on
				// the logical view.
				DispatcherHelper.InvokeIfNotSTA(UpdateHudViewSizeAndMargins);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void WindowClosedHandler(IntPtr tableHwnd)
		{
			if (tableHwnd == TableHwnd)
			{
				_log.LogVerbose($"Table {tableHwnd} closed");

				// Closing the table only unsubscribes; the hosting window and data remain until
				// Dispose.
				if (HudBaseController != null)
				{
					HudBaseController.WindowSizeChanged -= WindowSizeChangedHandler;
					HudBaseController.WindowMoved -= OnTableWindowMoved;
					HudBaseController.WindowClosed -= WindowClosedHandler;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// After this, the null fields and cleared flag make the hand-update methods return at
			// their IsHudCreated check.
			if (HwndSource != null)
				HwndSource.Dispose();

			_hudView = null;
			_hudViewLogical = null;
			_hudData = null;

			IsHudCreated = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateHudViewSizeAndMargins()
		{
			SetHudViewSize(true);
		}
	}

	/// <summary>
	/// Sets flags when keywords appear in the title; the table name is taken differently for
	/// tourney and cash titles.
	/// </summary>
	public class TableTitleDataHelperMPN : ITableTitleDataHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TableTitleData GetData(string tableTitle)
		{
			var res = new TableTitleData() {TableTitle = tableTitle};
			new StringReader(tableTitle)
				.On("Cap", r => res.IsCap = true)
				.On("Omaha", r => res.IsOmaha = true)
				.On("Fixed", r => res.IsLimit = true)
				.On("Pot Limit", r => res.IsPotLimit = true)
				.On("Table ", r => res.IsTourney = true)
				.On("Blaze", r => res.IsZoom = true);
			
			// Holdem is simply the negation of Omaha, so any title without "Omaha" counts as
			// Holdem.
			res.IsHoldem = !res.IsOmaha;

			// Tourney names are the text after the last '-'. Cash names start at the '-' before
			// the last one: for "A - B - C" that is the first dash, giving "B" after trimming.
			res.TableName = res.IsTourney
				? tableTitle.FromLastToEnd("-").Trim()
				: new StringReader(tableTitle).SkipTo(tableTitle.LastIndexOf('-', tableTitle.LastIndexOf('-') - 1)).Skip(1).ReadUntil('-').Trim();

			return res;
		}
	}

	public class TableTitleDataHelperWPN : ITableTitleDataHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TableTitleData GetData(string tableTitle)
		{
			var res = new TableTitleData() {TableTitle = tableTitle};

			// Both "Cap" and "CAP" set IsCap, and the table name is the trimmed text read up to
			// '-'.
			new StringReader(tableTitle)
				.On("Cap", r => res.IsCap = true)
				.ReadUntil('-', x => res.TableName = x.Trim())
				.On("CAP", r => res.IsCap = true)
				.On("Omaha", r => res.IsOmaha = true)
				.On("Fixed", r => res.IsLimit = true)
				.On("Pot Limit", r => res.IsPotLimit = true)
				.On("Table ", r => res.IsTourney = true);

			res.IsHoldem = !res.IsOmaha;

			return res;
		}
	}

	public class TableTitleDataParserWinamax : ITableTitleDataHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TableTitleData GetData(string tableTitle)
		{
			TableTitleData res;

			res = new TableTitleData() {TableTitle = tableTitle};

			// The name is the trimmed text before '/'; only the Omaha and tourney flags are set
			// here.
			new StringReader(tableTitle)
				.ReadUntil('/', x => res.TableName = x.Trim())
				.On("Omaha", x => res.IsOmaha = true)
				.On("Tournament", x => res.IsTourney = true);

			res.IsHoldem = !res.IsOmaha;

			return res;
		}
	}
}
