/*
 * Polls an IProgressProvider on a timer and copies its state into bindable properties that raise
 * change notifications. The provider's Started event sets IsWorking and starts a DispatcherTimer;
 * each tick queues UpdateProgress on the dispatcher captured at construction. Completed clears
 * IsWorking and stops the timer. Only the provider constructor hooks these events, so with the
 * parameterless constructor nothing here starts the timer.
 */
using System;
using System.Windows.Threading;
using Common;

namespace ZenreVex.Common
{
	public class ProgressViewModel : ObservableObject
	{
		public IProgressProvider IProgressProvider { get; set; }
		private DispatcherTimer progressTimerCopy;

		/// <summary>
		/// Poll period in milliseconds; 500 gives two refreshes per second.
		/// </summary>
		private static int UpdateProgressTimerInterval = 500;

		private string progressDetails;
		private string _currentOperationDesctription;
		private string elapsedTimeString;
		private double _progressPercents;
		private bool _performingProgresslessOperation;
		private bool _isWorking;

		public ProgressViewModel()
		{
			// The constructing thread's dispatcher is captured, so each tick's UpdateProgress and
			// the change notifications it raises run on that thread.
			var dispatcher = Dispatcher.CurrentDispatcher;

			progressTimerCopy = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds( UpdateProgressTimerInterval ) };
			progressTimerCopy.Tick += ( s, e ) => dispatcher.BeginInvoke( new Action( UpdateProgress ) );
		}

		public ProgressViewModel( IProgressProvider progressProvider ) : this()
		{
			IProgressProvider = progressProvider;
			progressProvider.Started += StartProgressTimer;
			progressProvider.Completed += StopProgressTimer;
		}

		public string ProgressDetails
		{
			get => progressDetails;

			set
			{
				progressDetails = value;
				RaisePropertyChanged( "ProgressDetails" );
			}
		}

		public string CurrentOperationDesctription
		{
			get => _currentOperationDesctription;

			set
			{
				_currentOperationDesctription = value;
				RaisePropertyChanged( "CurrentOperationDesctription" );
			}
		}

		public string ElapsedTimeString
		{
			get => elapsedTimeString;

			set
			{
				elapsedTimeString = value;
				RaisePropertyChanged( "ElapsedTimeString" );
			}
		}

		public double ProgressPercents
		{
			get => _progressPercents;

			set
			{
				_progressPercents = value;
				RaisePropertyChanged( "ProgressPercents" );
			}
		}

		public bool PerformingProgresslessOperation
		{
			get => _performingProgresslessOperation;

			set
			{
				_performingProgresslessOperation = value;
				RaisePropertyChanged( "PerformingProgresslessOperation" );
			}
		}

		public bool IsWorking
		{
			get => _isWorking;

			set
			{
				_isWorking = value;
				RaisePropertyChanged( "IsWorking" );
			}
		}

		private void UpdateProgress()
		{
			// Every tick reads IProgressProvider, so it must be non-null while the timer runs.
			ProgressDetails = IProgressProvider.ProgressDetails;

			CurrentOperationDesctription = IProgressProvider.CurrentOperationDescription;

			ProgressPercents = IProgressProvider.ProgressPercents;

			PerformingProgresslessOperation = IProgressProvider.PerformingProgresslessOperation;

			TimeSpan elapsedTime = IProgressProvider.ElapsedTime;
			// Formats hours, minutes and seconds with two digits each, e.g. 1 h 2 min 5 s gives
			// 01:02:05; days are dropped, so 25 hours reads 01:00:00.
			ElapsedTimeString = elapsedTime.ToString( @"hh\:mm\:ss" );
		}

		private void StartProgressTimer()
		{
			IsWorking = true;
			progressTimerCopy.Start();
		}

		private void StopProgressTimer()
		{
			IsWorking = false;
			progressTimerCopy.Stop();
		}
	}
}
