using System.Threading;
using ZenreVex;
using Xunit;

namespace CalsaLia.Tests.Start
{
    public class ApplicationInstanceHelperTests
    {
        [Fact]
        public void OnlyOneInstanceRunsAtATimeAndTheNextOneMayStartAfterIt()
        {
            bool firstSeesAnother = true, secondSeesAnother = false, thirdSeesAnother = true;
            var firstChecked = new ManualResetEventSlim();
            var firstMayEnd = new ManualResetEventSlim();

            // Each "instance" runs on its own thread: the mutex belongs to the thread holding it,
            // as it belongs to the UI thread in the program.
            var first = new Thread(() =>
            {
                firstSeesAnother = ApplicationInstanceHelper.IsAnotherInstanceExisted(0);
                firstChecked.Set();
                firstMayEnd.Wait();
            });
            first.Start();
            firstChecked.Wait();

            var second = new Thread(() => secondSeesAnother = ApplicationInstanceHelper.IsAnotherInstanceExisted(100));
            second.Start();
            second.Join();

            // A third one that waits long enough gets in once the first has ended.
            var third = new Thread(() => thirdSeesAnother = ApplicationInstanceHelper.IsAnotherInstanceExisted(5000));
            third.Start();
            firstMayEnd.Set();
            third.Join();

            Assert.False(firstSeesAnother);
            Assert.True(secondSeesAnother);
            Assert.False(thirdSeesAnother);
        }
    }
}
