/*
 * Limits how often each log group is written. A call in a group goes through only if at least
 * LogPeriodSec seconds have passed since that group's last write. A null group is never limited.
 */
using System;
using System.Collections.Generic;
using Gurock.SmartInspect;
using System.Runtime.CompilerServices;

namespace Common
{
    public class LocalNetPeriodLogger : PeriodicalLogger
    {
        SmartInspect si;
    }


    public abstract class PeriodicalLogger
    {
        protected Session LogSession;
        /// <summary>
        /// Last write time per group name, taken from the local clock.
        /// </summary>
        protected Dictionary<string, DateTime> _dicGroup_LatLogTime = new Dictionary<string, DateTime>();

        /// <summary>
        /// With the default 20, a group written at t=0 drops calls at t=15s and writes again at
        /// t=20s.
        /// </summary>
        public int LogPeriodSec = 20;


        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool IsGroupLogExpired(string group)
        {
            // A group that has never been written counts as expired, so its first call always
            // logs.
            return _dicGroup_LatLogTime.ContainsKey(group)
                ? (DateTime.Now - _dicGroup_LatLogTime[group]).TotalSeconds >= LogPeriodSec
                : true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateLogTime(string group)
        {
            // Null groups get no timestamp, so they stay unthrottled.
            if (group != null)
                _dicGroup_LatLogTime.AddOrSet(group, DateTime.Now);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogException(string title, Exception ex, string group)
        {
            if (group == null || IsGroupLogExpired(group))
            {
                LogSession.LogException(title, ex);
                // The time is stored only after a write, so dropped calls do not push the next
                // allowed write further out.
                UpdateLogTime(group);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogError(string error, string group)
        {
            if (group == null || IsGroupLogExpired(group))
            {
                LogSession.LogError(error);
                UpdateLogTime(group);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogMessage(string msg, string group)
        {
            if (group == null || IsGroupLogExpired(group))
            {
                LogSession.LogMessage(msg);
                UpdateLogTime(group);
            }
        }
    }
}
