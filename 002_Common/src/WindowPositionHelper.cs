/*
 * Positions WPF windows so they stay inside a monitor's working area. Every placement computes the
 * rectangle of allowed top-left corners for the window's size, then asks GetNearestPointTo for a
 * point in it near the wanted spot. The attached properties and Set… extensions defer this to
 * Loaded or SizeChanged, when ActualWidth and ActualHeight are known. The Move… methods reposition
 * at once.
 */
using System;
using System.Windows;

namespace Common
{
   public static class WindowPositionHelper
   {
      /// <summary>
      /// The area shrinks by the window size, clamped at zero: a 1920x1040 area with an 800x600
      /// window gives width 1120 and height 440; a window wider than the area gives width 0.
      /// </summary>
      public static Rect GetPossibleTopLeftCornerArea(Rect workingArea, double wndWidth, double wndHeight)
      {
         return new Rect(
            workingArea.X,
            workingArea.Y, 
            Math.Max(0, workingArea.Width - wndWidth), 
            Math.Max(0, workingArea.Height - wndHeight));
      }
      
      /// <summary>
      /// Runs on each change of the attached value, without reading the new value, and takes the
      /// mouse position at that moment rather than at load.
      /// </summary>
      private static void OpenWindowNearMouseChanged(DependencyObject sender,
                                                     DependencyPropertyChangedEventArgs e)
      {
         var mousePoint = MousePositionProvider.GetMousePositionOnScreen();
         sender.Cast<Window>().SetOpenNearPointToFitArea(WorkingAreaProvider.GetMonitorArea(mousePoint), mousePoint);
      }

      public static readonly DependencyProperty OpenNearMouseToFitMonitorProperty =
         DependencyProperty.RegisterAttached(
            "OpenNearMouseToFitMonitor",
            typeof(bool),
            typeof(WindowPositionHelper),
            new PropertyMetadata(false, OpenWindowNearMouseChanged));

      public static bool GetOpenNearMouseToFitMonitor(DependencyObject obj)
      {
         return (bool)obj.GetValue(OpenNearMouseToFitMonitorProperty);
      }

      public static void SetOpenNearMouseToFitMonitor(DependencyObject obj, bool value)
      {
         obj.SetValue(OpenNearMouseToFitMonitorProperty, value);
      }

      private static void AdjustPositionChanged(DependencyObject sender,
                                        DependencyPropertyChangedEventArgs e)
      {
         // The cast assumes the property is attached only to a Window.
         var wnd = ((Window)sender);

         // Each change of the property adds another SizeChanged handler.
         wnd.SizeChanged += (s, e1) =>
         {
            // Sizing before load is skipped; afterwards each resize keeps the window inside the
            // monitor that contains its current top-left corner.
            if (wnd.IsLoaded)
            {
               var point = GetPossibleTopLeftCornerArea(
                        WorkingAreaProvider.GetMonitorArea(new Point(wnd.Left, wnd.Top)),
                        wnd.ActualWidth, wnd.ActualHeight)
                  .GetNearestPointTo(new Point(wnd.Left, wnd.Top));
                  wnd.Left = point.X;
                  wnd.Top = point.Y;
            }

         };
      }

      public static readonly DependencyProperty AdjustPositionToFitMonitorProperty =
         DependencyProperty.RegisterAttached(
            "AdjustPositionToFitMonitor",
            typeof(bool),
            typeof(WindowPositionHelper),
            new PropertyMetadata(false, AdjustPositionChanged));

      public static bool GetAdjustPositionToFitMonitor(DependencyObject obj)
      {
         return (bool)obj.GetValue(AdjustPositionToFitMonitorProperty);
      }

      public static void SetAdjustPositionToFitMonitor(DependencyObject obj, bool value)
      {
         obj.SetValue(AdjustPositionToFitMonitorProperty, value);
      }

      public static Window AdjustPositionToFitMonitor(this Window wnd)
      {
         SetAdjustPositionToFitMonitor(wnd, true);
         return wnd;
      }
      
      /// <summary>
      /// Uses the Loaded event because the window's actual size is needed to compute the allowed
      /// area.
      /// </summary>
      public static Window SetOpenNearPointToFitArea(this Window wnd, Rect areaToFit, Point pointToOpen)
      {
         wnd.Loaded += (s, e) =>
            {
               var point = 
                  GetPossibleTopLeftCornerArea(
                     areaToFit,
                     wnd.ActualWidth, wnd.ActualHeight).GetNearestPointTo(pointToOpen);
                  wnd.Left = point.X;
                  wnd.Top = point.Y;

            };
         return wnd;
      }

      /// <summary>
      /// Clamps against the monitor under the mouse, not necessarily the monitor the window is on.
      /// </summary>
      public static void MoveWindowToFitMonitor(this Window wnd)
      {
         var point = GetPossibleTopLeftCornerArea(
                 WorkingAreaProvider.GetMonitorAreaUnderMouse(),
                 wnd.ActualWidth, wnd.ActualHeight)
              .GetNearestPointTo(new Point(wnd.Left, wnd.Top));
         wnd.Left = point.X;
         wnd.Top = point.Y;
      }

      public static T SetOpenInCenterMouse<T>(this T wnd)
         where T : Window
      {
         // Mouse position is captured now; only the placement waits for Loaded.
         var mousePos = MousePositionProvider.GetMousePositionOnScreen();

         wnd.Loaded += (s, e) =>
            {
               var point = GetPossibleTopLeftCornerArea(
                  WorkingAreaProvider.GetMonitorAreaUnderMouse(),
                  wnd.ActualWidth, wnd.ActualHeight)
                  .GetNearestPointTo(mousePos.Shift(
                     -wnd.ActualWidth / 2, 
                     -wnd.ActualHeight / 2));
               wnd.Left = point.X;
               wnd.Top = point.Y;
            };

            return wnd;
      }

      /// <summary>
      /// Runs immediately, so it relies on ActualWidth and ActualHeight already being set.
      /// </summary>
      public static void MoveCenterToMouse(this Window wnd)
      {
         var mousePoint = MousePositionProvider.GetMousePositionOnScreen();

         var point = GetPossibleTopLeftCornerArea(
            WorkingAreaProvider.GetMonitorAreaUnderMouse(), 
            wnd.ActualWidth, wnd.ActualHeight)
            .GetNearestPointTo(mousePoint.Shift(
                  -wnd.ActualWidth / 2,
                  -wnd.ActualHeight / 2));
         wnd.Left = point.X;
         wnd.Top = point.Y;
      }

      /// <summary>
      /// dx and dy offset the target from the mouse; the mouse position and monitor area are taken
      /// at call time, and the placement happens on Loaded.
      /// </summary>
      public static Window SetToOpenNearMouseToFitMonitor(this Window wnd, double dx = 0, double dy = 0)
      {
         var mousePoint = MousePositionProvider.GetMousePositionOnScreen();
         
         var area = WorkingAreaProvider.GetMonitorAreaUnderMouse();

         var targetPoint = new Point(mousePoint.X + dx, mousePoint.Y + dy);
         
         return wnd.SetOpenNearPointToFitArea(area, targetPoint);
      }
   }
}
