/*
 * Gives the program a shared session named "Main" that writes a repeated error or exception only
 * once and after that just increments a counter. Each repeat is matched by a group key, which is
 * either given by the caller or built from the message. The two unique methods check and update
 * static lists under one static lock, so the record of what was already logged is shared by every
 * SessionAdvanced instance. The exception path then calls LogException, which puts the full
 * exception text into a data viewer entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Gurock.SmartInspect;

namespace Common
{
    public class Logger
    {
        /// <summary>
        /// Created once per process from SiAuto.Si, so every caller of Logger.Main writes through
        /// the same "Main" session.
        /// </summary>
        public static SessionAdvanced Main = new SessionAdvanced(SiAuto.Si, "Main");
    }

    public class SessionAdvanced : Session
    {
        /// <summary>
        /// Group keys that LogErrorUnqiue has already written; nothing in this file removes
        /// entries, so a key stays suppressed for the life of the process.
        /// </summary>
        private static readonly List<string> _listUnique_Error = new List<string>();

        /// <summary>
        /// Pairs each exception group key with the id printed in its first log entry, so later
        /// repeats can bump that id's counter.
        /// </summary>
        private static readonly List<ExceptionLogItem> _list_LoggedExceptionHashId = new List<ExceptionLogItem>();
        private static readonly object _lockObject = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SessionAdvanced(SmartInspect parent, string name)
            : base(parent, name)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogExceptionUnique(string title, Exception ex, string groupName = null, Level level = Level.Warning)
        {
            lock (_lockObject)
            {
                // Without a groupName, the key is the message and stack trace of the exception and
                // of its inner exception. The same exception thrown from the same place therefore
                // maps to one key.
                string groupNameToUse = groupName
                                            ?? ex.Message + "\n" + ex.StackTrace + "\n\n\n" +
                                              ex.InnerException?.Message + "\n" + ex.InnerException?.StackTrace;

                // On a repeat nothing is logged; only the counter "Exception #<id>" of the first
                // occurrence is incremented, e.g. "Exception #7".
                if (_list_LoggedExceptionHashId.Any(x => x.Message == groupNameToUse))
                {
                    this.IncCounter("Exception #" +
                        _list_LoggedExceptionHashId.First(x => x.Message == groupNameToUse).Index);
                    return;
                }

                int id = IdHelper.GenerateUniqueId();

                // The id goes into the title, so id 7 with title "Load failed" gives the entry
                // "#7: Load failed".
                this.LogException($"#{id}: {title}", ex, level);

                _list_LoggedExceptionHashId.Add(new ExceptionLogItem() { Index = id, Message = groupNameToUse });
                this.IncCounter(id.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogErrorUnqiue(string errorMsg, string groupName = null, Level level = Level.Warning)
        {
            lock (_lockObject)
            {
                // The counter is incremented on every call, including the first, and before the
                // duplicate check; the error message doubles as the key when groupName is null.
                this.IncCounter(groupName = groupName ?? errorMsg);
                if (_listUnique_Error.Contains(groupName))
                    return;
                this.LogError(errorMsg, level);
                _listUnique_Error.Add(groupName);
            }
        }

        /// <summary>
        /// Holds one exception group key and the id of the first entry logged for it.
        /// </summary>
        private class ExceptionLogItem
        {
            public string Message;
            public int Index;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogException(string title, Exception ex, Level level)
        {
            DataViewerContext dataViewerContext;
            // Returns before any formatting when the session would drop entries of this level.
            if (!IsOn(level))
                return;
            if (ex == null)
                LogInternalError("LogException: e argument is null");
            else
            {
                dataViewerContext = new DataViewerContext();
                try
                {
                    // The whole ex.ToString() text, including inner exceptions, is shown as an
                    // Error entry at the given level. Any failure while building or sending it is
                    // turned into an internal error instead of being thrown to the caller.
                    dataViewerContext.LoadFromText(ex.ToString());
                    base.LogCustomContext(level, title, LogEntryType.Error, dataViewerContext);
                }
                catch
                {
                    LogInternalError("LogException: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Wraps base.LogCustomContext so that an exception from it is reported through
        /// LogInternalError rather than thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogCustomContextSafe(Level level, string title, LogEntryType type, ViewerContext viewer)
        {
            try
            {
                base.LogCustomContext(level, title, LogEntryType.Error, viewer);
            }
            catch (Exception ex)
            {
                LogInternalError("LogException: " + ex.Message);
            }
        }
    }
}
