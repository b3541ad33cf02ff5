/*
 * Once Enable is set to true on a window, restores its saved placement when its native handle is
 * created and stores the placement back to configuration when it closes. Entries are keyed by the
 * window's full type name, so every window of the same class shares one saved placement.
 */
using System.Windows;
using System.Windows.Interop;
using ZenreVex.Config;

namespace ZenreVex.Common
{
    //Window분면위치를 옹ego적으로 보관
    public class WindowPositionSaver
    {
        public static readonly DependencyProperty EnableProperty =
        DependencyProperty.RegisterAttached(
            "Enable",
            typeof(bool),
            typeof(WindowPositionSaver),
            new PropertyMetadata(false, OnEnableChanged));

        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

        private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a true value subscribes, and d is assumed to be a Window; any other element
            // makes this line throw.
            if ((bool) e.NewValue)
            {
                (d as Window).SourceInitialized += OnWindowSourceInitialized;
                (d as Window).Closing += OnWindowClosing;
            }
        }

        private static void OnWindowClosing(object sender, System.EventArgs e)
        {
            // The placement is read from the native handle during Closing, while the window still
            // exists, and is then persisted with Save.
            Window window = sender as Window;

            //Config에 현재 위치 저장
            ConfigWindowsPositions.I.SetPlacement(
                window.GetType().ToString(),
                WindowPlacement.GetPlacement(new WindowInteropHelper(window).Handle));

            //파일에 저장
            ConfigWindowsPositions.I.Save();
        }

        private static void OnWindowSourceInitialized(object sender, System.EventArgs e)
        {
            Window window = sender as Window;
            // SourceInitialized is raised once the native handle exists but before the window is
            // shown, so the saved placement is applied before it first appears.
            WindowPlacement.SetPlacement(new WindowInteropHelper(window).Handle,
                ConfigWindowsPositions.I.GetPlacement(window.GetType().ToString()));
        }
    }
}
