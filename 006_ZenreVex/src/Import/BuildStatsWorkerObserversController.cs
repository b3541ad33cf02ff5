using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Import
{
	/// <summary>
	/// Joins the observers of build-stats workers running in parallel into one worker run for a
	/// single observer: started with the first worker, stopping with the first stop request, and
	/// stopped or completed when the last worker is.
	/// </summary>
	public class BuildStatsWorkerObserversController
	{
		private readonly IWorkerObserver observer;
		private readonly List<BuildStatsWorkerPararrelObserver> started = new List<BuildStatsWorkerPararrelObserver>();
		private bool isStopping;

		public BuildStatsWorkerObserversController(IWorkerObserver observer)
		{
			this.observer = observer;
		}

		public void OnBswStarted(BuildStatsWorkerPararrelObserver bswObserver)
		{
			lock (started)
			{
				started.Add(bswObserver);
				if (started.Count == 1)
				{
					isStopping = false;
					observer.OnStarted();
				}
			}
		}

		public void OnBswPreviewStop(BuildStatsWorkerPararrelObserver bswObserver)
		{
			lock (started)
			{
				if (!isStopping)
				{
					isStopping = true;
					observer.OnPreviewStopped();
				}
			}
		}

		public void OnBswStopped(BuildStatsWorkerPararrelObserver bswObserver)
		{
			lock (started)
			{
				if (started.All(x => !x.IsWorking))
				{
					started.Clear();
					observer.OnStopped();
				}
			}
		}

		public void OnBswCompleted(BuildStatsWorkerPararrelObserver bswObserver)
		{
			lock (started)
			{
				if (started.All(x => !x.IsWorking))
				{
					started.Clear();
					if (isStopping)
						observer.OnStopped();
					else
						observer.OnCompleted();
				}
			}
		}
	}
}
