using System;
using System.Threading.Tasks;

namespace ZenreVex.DataView
{
    public static class ActionDelayHelper
    {
        /// <summary>
        /// Waits delayMs, then runs the action only if the condition, checked at that moment,
        /// holds. The wait resumes on the caller's context, so UI callers stay on the UI thread.
        /// </summary>
        public static async Task ExecuteWithDelayAsync(Action action, Func<bool> condition, int delayMs)
        {
            await Task.Delay(delayMs);
            if (condition())
                action();
        }
    }
}
