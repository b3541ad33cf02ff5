/*
 * Drives EnumerationWorker through a subclass that records each item and can call Stop from inside
 * Handle, with an observer that logs notifications in order. Start is expected to return only
 * after the enumeration ends or stops. The worker keeps one enumerator for its whole life, so a
 * second Start resumes where the first one stopped.
 */
using System.Collections.Generic;
using Xunit;
using ZenreVex.Import;

namespace CalsaLia.Tests.ZenreVex.Import
{
    public class WorkerTests
    {
        private class Observer : IEnumerationWorkerObserver<int>
        {
            public readonly List<string> Events = new List<string>();
            /// <summary>
            /// Left empty so the preview start never appears in the logged sequences.
            /// </summary>
            public void OnPreviewStarted() { }
            public void OnStarted() => Events.Add("started");
            public void OnPreviewStopped() => Events.Add("preview-stopped");
            public void OnStopped() => Events.Add("stopped");
            public void OnCompleted() => Events.Add("completed");
            public void OnItemHandled(int item) => Events.Add("item " + item);
        }

        private class CollectingWorker : EnumerationWorker<int>
        {
            public readonly List<int> Handled = new List<int>();
            /// <summary>
            /// -1 never matches the positive items used here, so by default the worker runs to the
            /// end.
            /// </summary>
            public int StopAfter = -1;

            /// <summary>
            /// The enumerator is taken once here and shared by every later Start.
            /// </summary>
            public CollectingWorker(IEnumerable<int> items) : base(items.GetEnumerator())
            {
            }

            public override void Handle(int item)
            {
                Handled.Add(item);
                // Stop is called while item 2 is still being handled. The expected log puts
                // "preview-stopped" before "item 2", so the observer hears of the stop before the
                // item is reported done, and "stopped" comes last.
                if (item == StopAfter)
                    Stop();
            }
        }

        [Fact]
        public void AllItemsAreHandledInOrderAndTheObserverHearsEachThenCompletion()
        {
            var observer = new Observer();
            var worker = new CollectingWorker(new[] { 1, 2, 3 }) { EnumerationWorkerObserver = observer };

            worker.Start();

            Assert.Equal(new[] { 1, 2, 3 }, worker.Handled);
            Assert.Equal(new[] { "started", "item 1", "item 2", "item 3", "completed" }, observer.Events);
        }

        [Fact]
        public void StopLetsTheCurrentItemFinishReportsStoppedAndAllowsALaterStart()
        {
            var observer = new Observer();
            var worker = new CollectingWorker(new[] { 1, 2, 3, 4 }) { EnumerationWorkerObserver = observer, StopAfter = 2 };

            worker.Start();

            Assert.Equal(new[] { 1, 2 }, worker.Handled);
            Assert.Equal(new[] { "started", "item 1", "preview-stopped", "item 2", "stopped" }, observer.Events);
            Assert.False(worker.IsStopping);

            // The shared enumerator goes on where the stopped run left it.
            worker.StopAfter = -1;
            worker.Start();
            Assert.Equal(new[] { 1, 2, 3, 4 }, worker.Handled);
            Assert.Equal("completed", observer.Events[observer.Events.Count - 1]);
        }
    }
}
