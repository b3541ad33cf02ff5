/*
 * Checks BuildStatsWorkerObserver: FirstItemHandled fires only for the first item, and progress is
 * items handled over HandsCountToImport.
 */
using Xunit;
using ZenreVex.Import;

namespace CalsaLia.Tests.ZenreVex.Import
{
    public class BuildStatsWorkerObserverTests
    {
        [Fact]
        public void BuildProgressRaisesFirstItemHandledOnceAndCountsAgainstTheHandsToBuild()
        {
            var observer = new BuildStatsWorkerObserver { HandsCountToImport = 4 };
            int raised = 0;
            observer.FirstItemHandled += () => raised++;

            observer.OnItemHandled(null);
            observer.OnItemHandled(null);

            Assert.Equal(1, raised);
            // Two items out of four give 50 percent.
            Assert.Equal(50, observer.ProgressPercents);
        }
    }
}
