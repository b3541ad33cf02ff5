/*
 * Starts the WPF application and runs its top-level error handling. OnStartup can apply a
 * configured UI language, then stops early when .NET Framework 4.6 is missing, when a 64-bit-only
 * install runs on a 32-bit OS, or when another instance is found. Only after those checks does it
 * hook the exception handlers, register the dispatcher and a GC notifier with Workflow, and hand
 * off to RunAsync. RunAsync shows a splash screen, loads data, then opens the main window or shuts
 * down. The exception handlers share ApplicationHelper's IsUnhandledExceptionCatched and
 * IsShuttingDown flags, log and track the exception, show a critical error dialog, then shut down.
 */
using Common;
using Gurock.SmartInspect;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Telemetry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;

namespace CalsaLia
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            LanguageHelper.OnPreviewApplicatonLoading();

            var s = ConfigLanguage.I;

            // With no custom language the system culture is kept. Any value other than
            // Languages.English selects "ru".
            if (s.CustomLanguage != null)
            {
                string lang = s.CustomLanguage.Value == Languages.English ? "en-US" : "ru";
                Thread.CurrentThread.CurrentCulture = new CultureInfo(lang);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
                // This replaces the default Language of every FrameworkElement, so bindings format
                // with the chosen culture. It runs before any window is created so those windows
                // pick up the new default.
                FrameworkElement.LanguageProperty.OverrideMetadata(
                            typeof(FrameworkElement),
                            new FrameworkPropertyMetadata(
                                    XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
            }

            // Clicking the link opens it and shuts down. Closing the dialog without clicking also
            // ends the application.
            if (!Common.DotNetVersionHelper.Is46RCOrHigher())
            {
                var link = new Hyperlink(new Run(".Net Framework 4.6"))
                {
                    NavigateUri = new Uri("http://www.google.com/?gws_rd=cr,ssl&ei=CJxOVuD1IYKLuwSsm4CACw#q=.net+framework+4.6")
                };
                link.RequestNavigate += (sender, e1) =>
                {
                    Process.Start(e1.Uri.ToString());
                    ApplicationHelper.ShutDown();
                };

                var dotNetWindow = new Window
                {
                    Content = new TextBlock { FontSize = 18, Margin = new Thickness(20) }.WithInlines(
                        new Inline[]
                        {
                            new Run("Please, install "),
                            link
                        }),
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };

                // ShowDialog blocks until the window closes. The return then skips all remaining
                // startup.
                dotNetWindow.ShowDialog();
                Current?.Shutdown();
                return;
            }

            // On a 32-bit OS, startup goes on only when the bundled PostgreSQL bin directory
            // exists.
            if (!Environment.Is64BitOperatingSystem && !Directory.Exists(PgBundledServerHelper.PgsqlBinDirectory))
            {
                MessageBox.Show("32bit OS is not supported by this instanse. Please, download 32bit installer of CalsaLia");
                ApplicationHelper.ShutDown();
            }

            // The return means no exception handlers are hooked for this second instance.
            if (ApplicationInstanceHelper.IsAnotherInstanceExisted(5000))
            {
                MessageBox.Show("Another process of \"CalsaLia.exe\" running.");
                Current.Shutdown();
                return;
            }

            // UI-thread exceptions, exceptions reported by UnhandledExceptionMonitor and
            // unobserved task exceptions are all routed to the ProcessUnhandledException
            // overloads.
            Dispatcher.UnhandledException += this.ProcessUnhandledException;
            UnhandledExceptionMonitor.UnhandledException += this.ProcessUnhandledException;
            TaskScheduler.UnobservedTaskException += this.ProcessUnhandledException;
            Workflow.RegisterInstance(Current.Dispatcher);
            Workflow.RegisterInstance(new GCNotifier(new ZenreVex.Common.GCLogger(), 50));
            // Closing the splash screen with no other window open therefore does not end the
            // process. Only the explicit Shutdown calls do.
            Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            // RunAsync is async void, so OnStartup returns at its first await.
            RunAsync();
        }

        #region ProcessUnhandledException

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessUnhandledException(object a, DispatcherUnhandledExceptionEventArgs d)
        {
            var ex = d.Exception;

            // Only the first exception is processed here. Later ones return without setting
            // Handled.
            if (ApplicationHelper.IsUnhandledExceptionCatched)
                return;

            ApplicationHelper.IsUnhandledExceptionCatched = true;

            // During shutdown the exception is only logged and swallowed, with no dialog and no
            // telemetry.
            if (ApplicationHelper.IsShuttingDown)
            {
                LogSessions.Main.LogException("Unhanlded exception while shutting down in the main thread", ex);
                d.Handled = true;
                return;
            }

            LogSessions.Main.LogException("Unhandled exception in main thread", ex, Level.Fatal);
            Telemetric.Main.TrackException(ex, new Dictionary<string, string> { { "Is Fatal", "true" } });
            Telemetric.Main.Flush();

            // Marking the exception handled keeps the dispatcher alive to run the modal dialog
            // below.
            d.Handled = true;

            new CriticalErrorDialogWindow
            {
                DataContext = new CriticalErrorDialogViewModel(ex),
                Topmost = true
            }.ShowDialog();

            ApplicationHelper.ShutDown();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessUnhandledException(object a, UnobservedTaskExceptionEventArgs d)
        {
            this.ProcessUnhandledException(d.Exception);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessUnhandledException(Exception ex)
        {
            // Unlike the UI-thread overload, this sets the flag but does not return when it was
            // already set.
            ApplicationHelper.IsUnhandledExceptionCatched = true;

            if (ApplicationHelper.IsShuttingDown)
            {
                LogSessions.Main.LogException("Unhanlded exception while shutting down in a background thread", ex);
                return;
            }

            LogSessions.Main.LogException("Unhandled exception in background thread", ex, Level.Fatal);
            Telemetric.Main.TrackException(ex, new Dictionary<string, string> { { "Is Fatal", "true" } });
            Telemetric.Main.Flush();

            // Send is the highest dispatcher priority, so the dialog is queued ahead of pending UI
            // work.
            var operation = DispatcherHelper.InvokeIfNotSTA(delegate
            {
                new CriticalErrorDialogWindow
                {
                    DataContext = new CriticalErrorDialogViewModel(ex),
                    Topmost = true
                }.ShowDialog();
            }, DispatcherPriority.Send);

            // Waiting blocks this thread until the dialog closes, so shutdown follows the user's
            // dismissal. A null operation skips the wait.
            operation?.Wait();

            ApplicationHelper.ShutDown();
        }

        #endregion

        #region RunAsync

        /// <summary>
        /// Because this is async void, an exception after an await is raised on the dispatcher and
        /// reaches the UI-thread handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void RunAsync()
        {
            Telemetric.TrackEvent(TeleEvents.ApplicationStarted);

            var window = new SplashScreen { DataContext = new SplashScreenViewModel() };
            window.Show();

            // The time for LoadProtoMetadata is reported as a metric in whole milliseconds.
            var watch = Stopwatch.StartNew();
            ModelModule.LoadProtoMetadata();
            watch.Stop();
            Telemetric.Main.TrackMetric(TeleMetrics.ConvertionFromOldTime, watch.ElapsedMilliseconds);

            // The splash view model receives load progress. A false result skips the main window
            // and shuts down.
            if (await ZenreVex.Loader.LoadAsync((ILoadStatusObserver)window.DataContext))
            {
                window.Close();
                // The application's MainWindow, which the navigation menus bring back to the front.
                (MainWindow = new MainWindow { DataContext = new MainWindowViewModel() }).Show();
                return;
            }

            ApplicationHelper.ShutDown();
        }

        #endregion
    }
}
