/*
 * Hosts the main window, which reports load telemetry, asks before closing and receives table
 * messages from other processes through WM_COPYDATA. WndProc, hooked once the window handle
 * exists, matches each message's dwData tag to a SideSoftware source, decodes the payload into a
 * string and passes it to OnMsgReceived, or to OnPartyCaptionMsgReceived for tag 66. Both handlers
 * share the static idxOverall counter and hand their results to the HudManager taken from
 * Workflow. All messages are ignored until _isLoadCompleted is set, five seconds after the news
 * feed loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;



using Common;
using ZenreVex;
using ZenreVex.Database;
using ZenreVex.FilterEditor;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Common;
using ZenreVex.Telemetry;
using ZenreVex.PopupHudEditor;
using MaterialDalronexDesign;

namespace CalsaLia
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : MaterialWindow
	{
		private readonly Timer _timer = new Timer();
		/// <summary>
		/// Stays false until five seconds after the news feed has loaded; until then WndProc drops
		/// every WM_COPYDATA message.
		/// </summary>
		bool _isLoadCompleted = false;
		/// <summary>
		/// Set by CloseThisWindow once closing is allowed, so the second pass through
		/// MainWindow_Closing lets the window close.
		/// </summary>
		bool _isCloseConfirmed = false;
		public const int WM_COPYDATA = 0x004A;
		/// <summary>
		/// Returned to the sender after a message tagged SnapShotIntPtr; both fields hold the same
		/// value.
		/// </summary>
		private static IntPtr Hm2ReplyIntPtr = new IntPtr(0x101);
		private static IntPtr SnapShotIntPtr = new IntPtr(0x101);
		const int bufferSize = 4096;
		/// <summary>
		/// One receive buffer reused by every WM_COPYDATA branch; a payload over 4096 bytes makes
		/// Marshal.Copy throw, and the message is logged and dropped.
		/// </summary>
		private readonly byte[] buff = new byte[bufferSize];

		private IDynamicHandHelper _partypokerEngine;
		private IRegHelper _regHelper;
		HudManager _hudManager;
		/// <summary>
		/// Shared by both message handlers and incremented before use, so the first message of
		/// either kind gets index 2.
		/// </summary>
		private static int idxOverall = 1;
		/// <summary>
		/// Post-incremented when passed to the HudManager, so the first party hand gets 1.
		/// </summary>
		private static int idxPartyHand = 1;
		private DateTime _lastMessageTime;
		/// <summary>
		/// Time of the last message per table window handle, used by OnMsgReceived to space out
		/// messages for one table that arrive under a millisecond apart.
		/// </summary>
		private readonly Dictionary<IntPtr, DateTime> dt = new Dictionary<IntPtr, DateTime>();

		


		public MainWindow()
		{
			InitializeComponent();

			// The HUD and the database module have registered these during loading.
			_hudManager = Workflow.Get<HudManager>();
			_regHelper = Workflow.Get<IRegHelper>();
			// One instance is reused for every caption message.
			_partypokerEngine = new DynamicHandHelperPartyCaption();

			Closing += MainWindow_Closing;

			Loaded += MainWindow_Loaded;
		}

        async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
				// Unsubscribing makes the startup work run only on the first Loaded event.
				Loaded -= MainWindow_Loaded;

				// The clock is stopped before the worker task reads Elapsed, so the reported load
				// time ends here.
				ZenreVex.Loader.LoadingClock.Stop();
				// Telemetry flush and the ApplicationLoaded event run on a worker thread; the
				// await resumes on the UI thread before the news feed loads.
				await Task.Factory.StartNew(() =>
				{
					ZenreVex.Telemetry.Telemetric.TrackEvent(ZenreVex.Telemetry.TeleEvents.MainWindowLoaded, new object[] { ZenreVex.Telemetry.TeleMetrics.ApplicationLoadingTimeSec, ZenreVex.Loader.LoadingClock.Elapsed.TotalSeconds });
					ZenreVex.Telemetry.Telemetric.Main.Flush();
					Workflow.EventAggregator.GetEvent<ZenreVex.ApplicationLoaded>().Publish(null);
				}

				);
	
			await (DataContext as MainWindowViewModel).NewsFeed.LoadAsync();



            

            // ContinueWith sets the flag on a pool thread after the 5000 ms delay; only then does
            // WndProc accept messages.
            await Task.Delay(5000).ContinueWith((t) => _isLoadCompleted = true);
            LogSessions.Main.LogMessage("MAIN WINDOW LOADED");
        }

        /// <summary>
        /// Closing the main window ends the program. The window's close first goes through
        /// CloseThisWindow, which asks while an import runs or editors are open and closes the
        /// window again once the user agrees; the program then shuts down behind ShutDownWindow.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
		{
			// During a program-wide shutdown the window closes without asking.
			if (ApplicationHelper.IsShuttingDown == false)
			{
				if (!_isCloseConfirmed)
				{
					// The first close is cancelled and the check is posted rather than run inside
					// the Closing event; CloseThisWindow calls Close again, which returns here
					// with the flag set.
					e.Cancel = true;
					Dispatcher.BeginInvoke(new Action(CloseThisWindow));
					return;
				}

				new ShutDownWindow().Show();
				// Shut down once the dispatcher has drawn the window's message: the closing work
				// blocks this thread.
				Dispatcher.BeginInvoke(new Action(ApplicationHelper.ShutDown), System.Windows.Threading.DispatcherPriority.Background);
			}
		}


		private void CloseThisWindow()
		{
			var importStateProvider = Workflow.Get<ImportStateProvider>();
			bool isManualImportRunning = importStateProvider != null && importStateProvider.IsManualImportRunning;
			bool hasOpenEditors = AppWindowsHelper.FindWindows(x => x is EditorWindow || x is FilterEditorWindow || x is MultiEntityEditorWindow).Any();
			// The dialog appears only while an import runs or an editor is open; any answer but
			// Yes, Cancel included, leaves the window open and _isCloseConfirmed false.
			if (!(isManualImportRunning | hasOpenEditors) || Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(ZenreVex.Properties.MainWindow.AreYouSureYouWantCloseApp, false) == MessageBoxResult.Yes)
			{
				_isCloseConfirmed = true;
				Close();
			}
		}



		

		


		
		// Entry point for all hud parser messages
		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
			var source = PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
			// The hook can only be added here, once the window has an HWND; from then on every
			// window message passes through WndProc.
			source.AddHook(WndProc);
		}


		/// <summary>
		/// Matches the Win32 COPYDATASTRUCT layout so PtrToStructure can read the sender's lParam;
		/// cbData counts bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
		public struct COPYDATASTRUCT
		{
			public IntPtr dwData;
			public int cbData;
			public IntPtr lpData;
		}



        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			try
			{
				// Other messages fall through with handled left false, so WPF processes them
				// normally.
				if (msg == WM_COPYDATA && _isLoadCompleted)
				{
					var copyData = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));

					
					// Decimal 66, a different tag from the 0x66 branch below. The payload is
					// UTF-16, so cbData is halved to a character count: 20 bytes give 10
					// characters.
					if (copyData.dwData == (IntPtr)66)
					{
						string id = Marshal.PtrToStringUni(copyData.lpData, copyData.cbData / 2);
						OnPartyCaptionMsgReceived(id);
						return IntPtr.Zero;
					}
					
					if(copyData.dwData == SnapShotIntPtr)
					{
                        try
                        {
							
							// This branch and the 0x51 branch mark the message handled and send a
							// fixed reply value back to the sender, even when decoding fails.
							Marshal.Copy(copyData.lpData, buff, 0, copyData.cbData);
							string message = Encoding.Unicode.GetString(buff, 0, copyData.cbData);
							OnMsgReceived(message, SideSoftware.HM2);
							handled = true;
						}
						catch (Exception ex)
						{
							LogSessions.Hud.LogExceptionUnique("in MainWindow.WndProc", ex);
						}
						return Hm2ReplyIntPtr;
					}

					if (copyData.dwData == new IntPtr(0x51))
					{
						try
						{
							Marshal.Copy(copyData.lpData, buff, 0, copyData.cbData);
							string message = Encoding.Unicode.GetString(buff, 0, copyData.cbData);
							OnMsgReceived(message, SideSoftware.UPTHoldem);
							handled = true;
						}
						catch (Exception ex)
						{
							LogSessions.Hud.LogExceptionUnique("in MainWindow.WndProc", ex);
						}
						return new IntPtr(0x52);
					}

					// From here on no branch sets handled and all return IntPtr.Zero; each decodes
					// with the encoding its source sends: ASCII, UTF-16 or code page 1252.
					if (copyData.dwData == new IntPtr(0x888))
					{
						Marshal.Copy(copyData.lpData, buff, 0, copyData.cbData);
						string message = Encoding.Unicode.GetString(buff, 0, copyData.cbData);
						OnMsgReceived(message, SideSoftware.CoinPoker);
					}

					if (copyData.dwData == new IntPtr(0x8882))
					{
						Marshal.Copy(copyData.lpData, buff, 0, copyData.cbData);
						string message = Encoding.Unicode.GetString(buff, 0, copyData.cbData);
						OnMsgReceived(message, SideSoftware.PartyPokerOld);
					}

					if (copyData.dwData == new IntPtr(0xF117))
					{
						Marshal.Copy(copyData.lpData, buff, 0, copyData.cbData);
						string message = Encoding.Unicode.GetString(buff, 0, copyData.cbData);
						OnMsgReceived(message, SideSoftware.PokerStars);
					}

					if (copyData.dwData == new IntPtr(0x66))
					{
						Marshal.Copy(copyData.lpData, buff, 0, copyData.cbData);
						string message = Encoding.ASCII.GetString(buff, 0, copyData.cbData);
						OnMsgReceived(message, SideSoftware.OltpPro);
					}

					if (copyData.dwData == new IntPtr(0x102))
                    {
						Marshal.Copy(copyData.lpData, buff, 0, copyData.cbData);
						string message = Encoding.Unicode.GetString(buff, 0, copyData.cbData);
						OnMsgReceived(message, SideSoftware.UnibetJS);
					}

					if (copyData.dwData == new IntPtr(0x112))
					{
						Marshal.Copy(copyData.lpData, buff, 0, copyData.cbData);
						string message = Encoding.ASCII.GetString(buff, 0, copyData.cbData);
						OnMsgReceived(message, SideSoftware.IPoker);
					}

					if (copyData.dwData == new IntPtr(0x113))
					{
						Marshal.Copy(copyData.lpData, buff, 0, copyData.cbData);
						string message = Encoding.ASCII.GetString(buff, 0, copyData.cbData);
						OnMsgReceived(message, SideSoftware._888poker);
					}

					if (copyData.dwData == new IntPtr(0x200))
					{
						Marshal.Copy(copyData.lpData, buff, 0, copyData.cbData);
						string message = Encoding.GetEncoding(1252).GetString(buff, 0, copyData.cbData);
						OnMsgReceived(message, SideSoftware.WINAMAX);
					}

					if (copyData.dwData == new IntPtr(0x120))
					{
						Marshal.Copy(copyData.lpData, buff, 0, copyData.cbData);
						string message = Encoding.ASCII.GetString(buff, 0, copyData.cbData);
						OnMsgReceived(message, SideSoftware.Ignition);
					}
				}
            }
            catch (Exception ex)
            {
                // Catches failures from the later branches, an oversize payload included, so no
                // exception escapes into the message loop.
                LogSessions.Hud.LogExceptionUnique("in MainWindow.WndProc", ex);
            }

            return IntPtr.Zero;
        }
		
		public void OnMsgReceived(string msg, SideSoftware sideSoftware)
		{
			LogSessions.Hud.EnterMethod("OnMsgReceived");

			try
			{
				// A null result means the text did not parse for this source; the message is
				// logged and dropped before any index is used.
				var dynamicMessageData = DynamicMessageParser.Parse(msg, sideSoftware);
				if (dynamicMessageData == null)
				{
					LogSessions.Hud.LogError(string.Format("Can't parse message {0} = {1}", sideSoftware.ToAbbr(), msg));
					LogSessions.Hud.LeaveMethod("OnMsgReceived");
					return;
				}


				idxOverall++;
				LogSessions.Hud.LogString(sideSoftware.ToAbbr(), $"#{idxOverall}, {dynamicMessageData}");
				_lastMessageTime = DateTime.Now;


				// early messages optimization
				if (EarlyActionsManager.OnMessageReceived(dynamicMessageData, out List<IDynamicMessageData> early) == false)
				{
					// A false return, as the log text says, means this action came before its
					// hand's start, so it is dropped.
					LogSessions.Hud.LogMessage(string.Format("Action skipped because StartHand has not been received yet {0}", dynamicMessageData));
					LogSessions.Hud.LeaveMethod("OnMsgReceived");
					return;
				}
				// A non-null list holds earlier messages that EarlyActionsManager returns for this
				// game number; they go into the sequence with the current one.
				if (early != null)
				{
					LogSessions.Hud.LogMessage($"Early actions detected for gamenumber={dynamicMessageData.GameNumber}\n{early.AggregateToStr(x => x.ToString(), "\n")}");
				}

				var seq = new DynamicMessagesSequence(dynamicMessageData, early, sideSoftware, 0, 0)
				{
					IndexOverall = idxOverall,
					IndexOnTable = DynamicMessagesIndexManager.GetIndexOnTable(dynamicMessageData.TableHwnd)
				};

				// The timestamp is replaced before the gap is measured from the old one. For two
				// messages 0.4 ms apart on one table, delta is under 1 ms, so the calling thread
				// waits 10 ms before the second reaches the HudManager.
				if (dt.TryGetValue(seq.TableHwnd, out DateTime last))
				{
					dt[seq.TableHwnd] = DateTime.Now;

					var delta = DateTime.Now - last;
					if (delta.TotalMilliseconds < 1)
					{
						Task.Delay(10).Wait();
					}
				}
				else
				{
					dt.Add(seq.TableHwnd, DateTime.Now);
				}
				
				
				_hudManager.OnDynamicMessagesReceived(seq);
			}
			catch (Exception ex)
			{
				// Failures are logged with the raw message, and LeaveMethod still runs after the
				// catch.
				LogSessions.Hud.LogException(string.Format("in MainWindow.OnMsgReceived\n{0}", msg), ex);
			}

			LogSessions.Hud.LeaveMethod("OnMsgReceived");
		}

        


		
		public void OnPartyCaptionMsgReceived(string msg)
		{
			LogSessions.Hud.EnterMethod("OnPartyCaptionMsgReceived");
			try
            {
				// A null return means no hand is ready from this caption, so nothing is passed on.
				var hand = _partypokerEngine.OnReceived(msg);
				if (hand != null)
                {
					idxOverall++;
					// The hand is wrapped in a sequence with an unknown source and no early
					// messages so it shares the IndexOverall numbering of parsed messages.
					var sequence = new DynamicMessagesSequence(new DynamicHandHistoryMessageData{OriginalMessage = msg, GameNumber = hand.GameNumber, TableHwnd = hand.TableHwnd}, null, SideSoftware.Unknown, 0, 0);
					sequence.IndexOverall = idxOverall;
					hand.DynamicMessage = sequence;
					_hudManager.OnPartyPokerDynamicHandReceived(hand, idxPartyHand++);
				}
			}
			catch (Exception ex)
			{
				LogSessions.Hud.LogExceptionUnique("in MainWindow.OnPartyCaptionMsgReceived\n" + msg, ex);
			}
			LogSessions.Hud.LeaveMethod("OnPartyCaptionMsgReceived");
		}
	}
}
