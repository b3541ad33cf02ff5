/*
 * View model that runs an Import.Worker and exposes its state and progress for binding.
 * StartCommand runs Worker.Start on a background task, and StopCommand marks stopping and calls
 * Worker.Stop. The worker's Started, Stopped and Completed events go through
 * DispatcherHelper.Invoke to handlers that set IsWorking, IsStopping and IsCompleted and start or
 * stop a DispatcherTimer. While that timer runs, each tick copies values from
 * IWorkerProgressProvider into notifying properties. Worker and IWorkerProgressProvider must be
 * assigned before the commands are used.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Common;

namespace ZenreVex.Common
{
    public class WorkerViewModel : global::Common.ObservableObject
    {
        private Import.Worker worker;
        private IWorkerProgressProvider progressProvider;
        private DispatcherTimer progressTimer;
        /// <summary>
        /// Static, so every instance refreshes its progress every 500 ms.
        /// </summary>
        private static int progressUpdateIntervalMs = 500;
        private double progressPercents;
        private string progressDetails;
        private string elapsedTimeString;
        private string currentOperationDescription;
        private bool isCompleted;
        private bool isPerformingProgresslessOperation;
        private bool isWorking;
        private bool isStopping;
        private ICommand startCommand;
        private ICommand stopCommand;

        public WorkerViewModel()
        {
            // A DispatcherTimer created this way ticks on the dispatcher of the constructing
            // thread, so ticks and progress updates run there.
            progressTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(progressUpdateIntervalMs) };
            progressTimer.Tick += OnProgressTimerTick;
            InitializeCommands();
        }

        public Import.Worker Worker
        {
            get => worker;
            // Each assignment adds another set of event handlers. A null value throws at the first
            // subscription.
            set
            {
                worker = value;
                // The worker raises no stopping event: StopExecute sets IsStopping itself.
                worker.Started += w => WorkerStarted();
                worker.Stopped += w => WorkerStopped();
                worker.Completed += w => WorkerCompleted();
            }
        }
        public IWorkerProgressProvider IWorkerProgressProvider { get => progressProvider; set => progressProvider = value; }
        public double ProgressPercents { get => progressPercents; set { progressPercents = value; RaisePropertyChanged(nameof(ProgressPercents)); } }
        public string ProgressDetails { get => progressDetails; set { progressDetails = value; RaisePropertyChanged(nameof(ProgressDetails)); } }
        public string ElapsedTimeString { get => elapsedTimeString; set { elapsedTimeString = value; RaisePropertyChanged(nameof(ElapsedTimeString)); } }
        public string CurrentOperationDescription { get => currentOperationDescription; set { currentOperationDescription = value; RaisePropertyChanged(nameof(CurrentOperationDescription)); } }
        public bool IsCompleted { get => isCompleted; set { isCompleted = value; RaisePropertyChanged(nameof(IsCompleted)); } }
        public bool IsPerformingProgresslessOperation { get => isPerformingProgresslessOperation; set { isPerformingProgresslessOperation = value; RaisePropertyChanged(nameof(IsPerformingProgresslessOperation)); } }
        public bool IsWorking { get => isWorking; set { isWorking = value; RaisePropertyChanged(nameof(IsWorking)); } }
        public bool IsStopping { get => isStopping; set { isStopping = value; RaisePropertyChanged(nameof(IsStopping)); } }

        private void InitializeCommands()
        {
            // Start is enabled only while nothing runs, and Stop only while running and not
            // already stopping.
            StartCommand = new RelayCommand(StartExecute, CanStart);
            StopCommand = new RelayCommand(StopExecute, CanStop);
        }

        public ICommand StartCommand { get => startCommand; set => startCommand = value; }
        public ICommand StopCommand { get => stopCommand; set => stopCommand = value; }

        /// <summary>
        /// Uses async void so the parameterless command action can await StartAsync.
        /// </summary>
        public virtual async void StartExecute()
        {
            await StartAsync();
        }

        public virtual async Task StartAsync()
        {
            // Set before the worker's Started event arrives, so CanStart turns false at once and a
            // second start is refused.
            IsWorking = true;

            // Worker.Start runs on a thread-pool task, and the returned task finishes when Start
            // returns.
            await Task.Factory.StartNew(Worker.Start);
        }

        public virtual void StopExecute()
        {
            // Set before calling Stop, so CanStop turns false immediately and Stop cannot be
            // requested twice.
            IsStopping = true;
            Worker.Stop();
        }

        private void UpdateProgress()
        {
            // Runs on each timer tick and reads every value from the provider, which must not be
            // null here.
            ProgressPercents = IWorkerProgressProvider.ProgressPercents;

            CurrentOperationDescription = IWorkerProgressProvider.CurrentOperationDescription;
            IsPerformingProgresslessOperation = IWorkerProgressProvider.PerformingProgresslessOperation;
            ProgressDetails = IWorkerProgressProvider.ProgressDetails;
            var elapsedTime = IWorkerProgressProvider.ElapsedTime;
            // Hours come from floored TotalHours, so they can pass 23, while Minutes and Seconds
            // are the parts within the hour, with no zero padding. For example, 25 h 3 min 9 s
            // gives hours 25, minutes 3, seconds 9.
            ElapsedTimeString = $"{Math.Floor(elapsedTime.TotalHours).Rounded(0)}:{elapsedTime.Minutes}:{elapsedTime.Seconds}";
        }

        /// <summary>
        /// The timer starts on the worker's Started event, not in StartAsync, so progress updates
        /// run only between Started and Stopped or Completed.
        /// </summary>
        private void OnWorkerStarted()
        {
            IsWorking = true;
            IsCompleted = false;

            progressTimer.Start();
        }

        private void OnWorkerStopping() => IsStopping = true;

        private void OnWorkerStopped()
        {
            IsWorking = false;
            IsStopping = false;

            progressTimer.Stop();
        }

        /// <summary>
        /// Differs from OnWorkerStopped only by setting IsCompleted, which stays true until the
        /// next Started event clears it.
        /// </summary>
        private void OnWorkerCompleted()
        {
            IsWorking = false;
            IsStopping = false;

            IsCompleted = true;

            progressTimer.Stop();
        }

        /// <summary>
        /// Worker events arrive on whatever thread raises them. Each wrapper passes its handler to
        /// DispatcherHelper.Invoke at Normal priority instead of calling it directly.
        /// </summary>
        private void WorkerStarted()
        {
            DispatcherHelper.Invoke(OnWorkerStarted, DispatcherPriority.Normal);
        }

        private void WorkerStopping()
        {
            DispatcherHelper.Invoke(OnWorkerStopping, DispatcherPriority.Normal);
        }

        private void WorkerStopped()
        {
            DispatcherHelper.Invoke(OnWorkerStopped, DispatcherPriority.Normal);
        }

        private void WorkerCompleted()
        {
            DispatcherHelper.Invoke(OnWorkerCompleted, DispatcherPriority.Normal);
        }

        private void OnProgressTimerTick(object sender, EventArgs e)
        {
            UpdateProgress();
        }

        private bool CanStart()
        {
            return !IsWorking;
        }

        private bool CanStop()
        {
            // False once StopExecute has set IsStopping, until the worker reports Stopped or
            // Completed.
            return IsWorking && !IsStopping;
        }
    }
}
