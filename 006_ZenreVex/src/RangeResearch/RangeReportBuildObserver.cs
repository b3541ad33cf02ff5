/*
 * Tracks the progress of a range report build through four phases: finding players, loading their
 * data, calculating statistics and saving. It turns the counters into a status line and a
 * percentage. Callers drive it through the On... methods in phase order. OnFindingPlayersStarted
 * creates the stopwatch and raises Started, each later phase start swaps the operation description
 * and raises CurrentOperationChanged, and OnSavingCompleted raises Completed and stops the
 * stopwatch. The phase flags choose which counters ProgressDetails and ProgressPercents read,
 * checked in finding, loading, statistics order.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Common;
using Action = System.Action;

namespace ZenreVex.RangeResearch
{
	public class RangeReportBuildObserver : IRangeReportBuildObserver, ZenreVex.Common.IProgressProvider
	{
		/// <summary>
		/// Total players in the database, used as the denominator while finding players.
		/// </summary>
		private readonly int playerCount;
		private string currentOperationDescription;
		/// <summary>
		/// Becomes true once saving starts, the phase with no counter to measure.
		/// </summary>
		private bool performingProgresslessOperation;

		private Action currentOperationChanged;
		private Action started;
		private Action completed;
		private Action changed;
        
		/// <summary>
		/// The progress of finding players is measured against playerCount, the players of the
		/// database.
		/// </summary>
		public RangeReportBuildObserver(int playerCount)
		{
			this.playerCount = playerCount;
		}

		/// <summary>
		/// Each phase start sets its flag and the matching completion clears it; if several are
		/// true, the getters below use the first in finding, loading, statistics order.
		/// </summary>
		public bool IsFindingPlayers;
		public bool IsLoadingData;
		public bool IsSaving;
		public bool IsCalculatingStatistics;

		private int handsToProcess;
		private int handsProcessed;

		/// <summary>
		/// Running totals for the statistic: OnStatCaseOppsFound adds to both, OnStatOppFound only
		/// to opportunities.
		/// </summary>
		public int StatCases;
		public int StatOpps;

		/// <summary>
		/// FoundPlayers counts matches and PlayersProcessedWhileFinding counts every player
		/// checked, so finding progress follows players checked while the details text shows
		/// matches.
		/// </summary>
		public int FoundPlayers;
		public int PlayersProcessedWhileFinding;
		public int LoadedPlayers;

		/// <summary>
		/// Created in OnFindingPlayersStarted, so that call must come before ElapsedTime, the
		/// statistics details text or any later phase method that touches it.
		/// </summary>
		private Stopwatch stopwatch;

		public string ProgressDetails
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Returns null when no counted phase is active, for example while saving.
				if (IsFindingPlayers)
					return $"{FoundPlayers}/{playerCount} {Properties.RangeResearch.PlayersFound}";
				if (IsLoadingData)
					return $"{LoadedPlayers}/{FoundPlayers} {Properties.RangeResearch.PlayersLoaded}";
				// 30 cases out of 120 opportunities shows 30/120 (25%); the rate divides
				// HandsProcessed by seconds since the stopwatch restart, so 5000 hands after 10
				// seconds shows 500.
				if (IsCalculatingStatistics)
					return
						$"{StatCases}/{StatOpps} ({(StatOpps == 0 ? 0 : Math.Round((double) StatCases*100/StatOpps))}%), {HandsProcessed}/{HandsToProcess} {Properties.RangeResearch.HandsProcessed}, {(HandsProcessed/stopwatch.Elapsed.TotalSeconds).Rounded(0)} {Properties.MainWindow.HandsPerSecond}";
				return null;
			}
		}

		public string CurrentOperationDescription
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return currentOperationDescription; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { currentOperationDescription = value; }
		}

		public TimeSpan ElapsedTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return stopwatch.Elapsed; }
		}

		public double ProgressPercents
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Players checked over playerCount, so 50 of 200 gives 25.
				if (IsFindingPlayers)
					return (double)PlayersProcessedWhileFinding/playerCount*100;
				if (IsLoadingData)
				{
					// With no players found there is nothing to load, so the phase reports as
					// finished instead of dividing by zero.
					if (FoundPlayers <= 0)
						return 100;
					return (double)LoadedPlayers/FoundPlayers*100;
				}
				if (IsCalculatingStatistics)
				{
					// With nothing to process the statistics phase reports as finished, for the
					// same reason.
					if (handsToProcess <= 0)
						return 100;
					return (double)handsProcessed/handsToProcess*100;
				}
				// Saving and idle states report 100.
				return 100;
			}
		}

		public bool PerformingProgresslessOperation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return performingProgresslessOperation; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { performingProgresslessOperation = value; }
		}

		public event Action CurrentOperationChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				Action @event;
				Action newEvent;
				// The combined delegate is stored only if the field still holds the value just
				// read; if another thread changed it meanwhile, the loop rereads and retries, so
				// no subscription is lost.
				do
				{
					@event = currentOperationChanged;
					newEvent
						= (Action) Delegate.Combine(@event, value);
				} while (Interlocked.CompareExchange(ref currentOperationChanged, newEvent, @event) != @event);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				Action @event;
				Action newEvent;
				do
				{
					@event = currentOperationChanged;
					newEvent
						= (Action) Delegate.Remove(@event, value);
				} while (Interlocked.CompareExchange(ref currentOperationChanged, newEvent, @event) != @event);
			}
		}

		public event Action Started
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				Action @event;
				Action newEvent;
				do
				{
					@event = started;
					newEvent
						= (Action) Delegate.Combine(@event, value);
				} while (Interlocked.CompareExchange(ref started, newEvent, @event) != @event);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				Action @event;
				Action newEvent;
				do
				{
					@event = started;
					newEvent
						= (Action) Delegate.Remove(@event, value);
				} while (Interlocked.CompareExchange(ref started, newEvent, @event) != @event);
			}
		}

		public event Action Completed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				Action @event;
				Action newEvent;
				do
				{
					@event = completed;
					newEvent
						= (Action) Delegate.Combine(@event, value);
				} while (Interlocked.CompareExchange(ref completed, newEvent, @event) != @event);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				Action @event;
				Action newEvent;
				do
				{
					@event = completed;
					newEvent
						= (Action) Delegate.Remove(@event, value);
				} while (Interlocked.CompareExchange(ref completed, newEvent, @event) != @event);
			}
		}

		public event Action Changed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				Action @event;
				Action newEvent;
				do
				{
					@event = changed;
					newEvent
						= (Action) Delegate.Combine(@event, value);
				} while (Interlocked.CompareExchange(ref changed, newEvent, @event) != @event);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				Action @event;
				Action newEvent;
				do
				{
					@event = changed;
					newEvent
						= (Action) Delegate.Remove(@event, value);
				} while (Interlocked.CompareExchange(ref changed, newEvent, @event) != @event);
			}
		}

		public int HandsToProcess
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return handsToProcess; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { handsToProcess = value; }
		}

		public int HandsProcessed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return handsProcessed; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { handsProcessed = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnFindingPlayersStarted()
		{
			// StartNew both creates and starts the stopwatch that the statistics phase later
			// restarts.
			stopwatch = Stopwatch.StartNew();
			IsFindingPlayers = true;
			CurrentOperationDescription = Properties.RangeResearch.FindingPlayers;
			// Subscribers hear about the new description before Started fires.
			currentOperationChanged?.Invoke();
			if (started != null)
				started();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnFindingPlayerProcessed()
		{
			PlayersProcessedWhileFinding++;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnPlayerFound()
		{
			FoundPlayers++;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnFindingPlayersCompleted()
		{
			IsFindingPlayers = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnCalculatingStatsCompleted()
		{
			IsCalculatingStatistics = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnStatCaseOppsFound(int cases, int opps)
		{
			// Both totals grow by the given amounts, so (2, 5) added to 3/12 gives 5/17.
			StatCases += cases;
			StatOpps += opps;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnStatOppFound()
		{
			StatOpps++;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnCalculatingStatsStarted()
		{
			// Restarting resets elapsed time, so the hands-per-second rate covers only the
			// statistics phase.
			stopwatch.Restart();
			IsCalculatingStatistics = true;
			CurrentOperationDescription = Properties.RangeResearch.CalculatingStatistics;
			if (currentOperationChanged != null)
				currentOperationChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnLoadingDataStarted()
		{
			IsLoadingData = true;
			CurrentOperationDescription = Properties.RangeResearch.BuildingData;
			if (currentOperationChanged != null)
				currentOperationChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnPlayersDataLoaded()
		{
			LoadedPlayers++;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnLoadingDataCompleted()
		{
			IsLoadingData = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnSavingStarted()
		{
			IsSaving = true;
			// Saving has no counters, so ProgressPercents falls through to 100 here; this flag
			// marks the operation as one without measurable progress.
			PerformingProgresslessOperation = true;
			CurrentOperationDescription = Properties.RangeResearch.SavingResults;
			if (currentOperationChanged != null)
				currentOperationChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnSavingCompleted()
		{
			IsSaving = false;
			// Completed fires before the stopwatch stops, so handlers reading ElapsedTime still
			// see the full build time.
			if (completed != null)
				completed();
			stopwatch.Stop();
		}
	}
}
