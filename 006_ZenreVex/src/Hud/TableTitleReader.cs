/*
 * Polls a title source until a verifier accepts the title, sleeping between reads. The async
 * wrapper runs this blocking loop on the thread pool and keeps the default maximum wait.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;


namespace ZenreVex.Hud
{
    public class TableTitleReader
    {
        public async Task<string> ReadTitleUntilVerifiedAsync(Func<string> getTableTitle, IVerifyTableTitle iVerifyTableTitle, int intervalMs = 50)
        {
            string title = await Task.Factory.StartNew(() => ReadTitleUntilVerified(getTableTitle, iVerifyTableTitle, intervalMs));
            return title;
        }

        public string ReadTitleUntilVerified(Func<string> getTableTitle, IVerifyTableTitle iVerifyTableTitle, int intervalMs = 50, int maxWaitTimeMs = 2000)
        {
            string title = getTableTitle();

            int totalWaitMs = 0;
            // Stops once more than maxWaitTimeMs has been spent sleeping and returns the last
            // title read, even if unverified or null. With 50 ms steps and 2000 ms, that is 41
            // sleeps.
            while (title == null || !iVerifyTableTitle.Verify(title))
            {
                Thread.Sleep(intervalMs);
                totalWaitMs += intervalMs;
                title = getTableTitle();
                if (totalWaitMs > maxWaitTimeMs)
                    break;
            }

            return title;
        }
    }
}
