/*
 * Forces and watches garbage collections and writes each step to LogSessions.Main. CollectAndLog
 * runs a manual collection between two log lines. GCLogger, as an IGCNotifierObserver, logs when
 * full collections approach and complete, and both report per-generation collection counts.
 */
using System;
using Common;

namespace ZenreVex.Common
{
    public class GCHelper
    {
        public static void CollectAndLog()
        {
            var logger = LogSessions.Main;
            logger.LogMessage($"GC.ApproachManual");

            GC.Collect();

            logger.LogMessage($"GC.CompletedManual: gen1 = {GC.CollectionCount(1)}, gen2 = {GC.CollectionCount(2)}, gen3 = {GC.CollectionCount(3)}");
        }

    }

    public class GCLogger : IGCNotifierObserver
    {

        public void OnFullGCApproach()
        {
            LogSessions.Main.LogMessage("GC.Approach");
        }

        public void OnFullGCCompleted()
        {
            LogSessions.Main.LogMessage($"GC.Completed: gen1 = {GC.CollectionCount(1)}, gen2 = {GC.CollectionCount(2)}, gen3 = {GC.CollectionCount(3)}");
        }
    }
}
