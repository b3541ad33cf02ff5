/*
 * Builds the cash-game session list for a player's statistics and keeps it current as hands are
 * auto-imported. GetSessions keeps the cash hands inside the report date range, groups them with
 * SessionsHelper and orders the sessions newest first. Each auto-imported hand is handled on a
 * worker task, which either starts a new session or extends the one it overlaps, then adds to the
 * running summary. Both paths lock LockObject. Two converters turn a session's length into display
 * text and into a column width.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ClientServerCommon;

namespace ZenreVex.DataView
{
	public class CashSessionsViewModel : SessionsViewModel<CashSessionViewModel, SessionsSummary>
	{
		#region Fields

		public IPlayersProvider Players;
		private PlayersBaseStatsRepository _statsRepository = Workflow.Get<PlayersBaseStatsRepository>();

		#endregion Fields

		public CashSessionsViewModel()
		{
			// The subscribed handler only queues the real work on a background task, so the
			// publisher is not blocked.
			Workflow.EventAggregator.GetEvent<Import.HandAutoImported>().Subscribe(OnHandAutoImported);
		}

		#region Methods

		protected override IEnumerable<CashSessionViewModel> GetSessions(PlayerStatisticsData psd, out SessionsSummary summary)
		{
			if (psd == null) throw new ArgumentNullException(nameof(psd));

			// ToList runs the lazy Where filter while both locks are still held, so CashDatas is
			// never enumerated after they are released.
			lock (LockObject)
			lock (psd)
			{
				if (psd.ReportData?.CashDatas == null)
				{
					summary = null;
					return new List<CashSessionViewModel>();
				}

				var handDatas = psd.ReportData.CashDatas.Where(a => ReportDateRange.Hits(a.Date));
				// Sorting by negated start ticks puts the latest session first.
				return SessionsHelper.GetSessions(handDatas, out summary).Select(a => new CashSessionViewModel(a, Players)).ToList().SortBy(x => -x.DateStarts.Ticks);
			}
		}

		protected override async void SelectedSessionChangedHandler(CashSessionViewModel selectedSession)
		{
			if (selectedSession != null)
			{
				// Without a graph, tab selection and refresh are skipped entirely.
				if (selectedSession.Graph == null) return;
				await selectedSession.Graph.LoadAsync();

				// If no tab is selected, the first tab is selected.
				if (selectedSession.Hands.Tabs.All(x => !x.IsSelected))
				{
					selectedSession.Hands.Tabs.First().IsSelected = true;
				}

				if (!selectedSession.IsRefreshRequired) return;

				selectedSession.RefreshCommand.Execute(null);
			}
		}

		public void HandAutoImportedGlobalHandler(Hand hand)
		{
			try
			{
				LogSessions.AutoImport.EnterMethod($"{nameof(CashSessionsViewModel)}.{nameof(HandAutoImportedGlobalHandler)}");

				WaitWhileLoading();
				// Tourney hands and hands outside a set date range are dropped, and a null range
				// accepts any date. LeaveMethod is logged here because this return skips the one
				// at the end.
				if (hand.IsTourney || ReportDateRange != null && !ReportDateRange.Hits(hand.DatePlayed))
				{
					LogSessions.AutoImport.LeaveMethod($"{nameof(CashSessionsViewModel)}.{nameof(HandAutoImportedGlobalHandler)}");
					return;
				}

				lock (LockObject)
				{
					// The hand is used only if a tracked player's nickname appears in it.
					var player = Players.GetPlayers().FirstOrDefault(x => hand.FindPlayer(x.Nickname) != null);
					if (!Equals(player, default(NicknameRoom)))
					{
						var sessionViewModel = Sessions.FirstOrDefault(x => x.CashSession != null && x.CashSession.OverlapsHand(hand));
						if (sessionViewModel == null)
						{
							// When no existing session overlaps the hand, a one-hand session is
							// added through the dispatcher. sessionViewModel stays null, so
							// OnSessionUpdated below has no effect.
							DispatcherHelper.Invoke(() => Sessions.Add(new CashSessionViewModel(new CashSession(ReportHandData.FromHand(hand, hand.FindPlayer(player.Nickname), hand.IdInDatabase, _statsRepository)), Players)), DispatcherPriority.Background);
						}
						else if (sessionViewModel.CashSession != null)
						{
							// Length is read before Add so that only the growth is counted. For
							// example, a session of 40 minutes that becomes 55 adds 15 to
							// TotalLength.
							var sessionLength = sessionViewModel.CashSession.Length;
							sessionViewModel.CashSession.Add(hand, player);
							if (!sessionViewModel.IsRefreshRequired)
								sessionViewModel.IsRefreshRequired = true;
							if (Summary != null)
								Summary.TotalLength += sessionViewModel.CashSession.Length - sessionLength;
						}

						if (Summary != null)
							Summary.WinningsData.Add(ReportHandData.FromHand(hand, hand.FindPlayer(player.Nickname), hand.IdInDatabase, _statsRepository));
						OnSessionUpdated(sessionViewModel);
					}
				}
			}
			catch (Exception ex)
			{
				// The exception is logged and not rethrown, since this runs inside Task.Run with
				// nothing awaiting it.
				LogSessions.AutoImport.LogExceptionUnique("in CashSessiosViewModel.HandAutoImportedGlobalHandler", ex);
			}

			LogSessions.AutoImport.LeaveMethod($"{nameof(CashSessionsViewModel)}.{nameof(HandAutoImportedGlobalHandler)}");
		}

		private void OnHandAutoImported(Hand hand)
		{
			Task.Run(() => HandAutoImportedGlobalHandler(hand));
		}

		private void OnSessionUpdated(CashSessionViewModel session)
		{
			if (Sessions.Contains(session))
			{
				// Assigning Summary to itself runs its setter again. This happens only for a
				// session already in the list.
				Summary = Summary;
			}
		}

		#endregion Methods
	}

	public class DateRangeToSessionLengthConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			DateTime start;
			start = (DateTime)values[0];
			var sessionLength = (DateTime)values[1] - start;
			// For example, 95 minutes gives "1h 35m" and 45 minutes gives "45m". The minutes are
			// rounded, so 59 min 40 s shows as "60m".
			if ((int)sessionLength.TotalHours > 0)
			{
				return string.Format("{0}h {1}m", (int)sessionLength.TotalHours, Math.Round(sessionLength.TotalMinutes - (int)sessionLength.TotalHours * 60));
			}

			return string.Format("{0}m", Math.Round(sessionLength.TotalMinutes));
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	public class SessionLengthMinColumnWidthConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var s = (TimeSpan)value;

			FormattedText formattedText = new FormattedText(
				(string)new TimeSpanToLengthInHoursConverter().Convert(s, null, null, null),
				CultureInfo.InvariantCulture,
				System.Windows.FlowDirection.LeftToRight,
				FontProvider.Roboto,
				14,
				System.Windows.Media.Brushes.Black);

			// The width is the text rendered in Roboto at size 14, plus 4 units of padding.
			return formattedText.Width + 4;
		}
	}

	/// <summary>
	/// Behaves exactly as CashSessionViewModel; only its type differs.
	/// </summary>
	public class CurrentCashSessionViewModel : CashSessionViewModel
	{
		public CurrentCashSessionViewModel(CashSession cashSession, IPlayersProvider players)
			: base(cashSession, players)
		{
		}
	}
}
