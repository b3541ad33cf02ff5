// Stand-in for Gurock.SmartInspect (not served by any registry here): the log object, its sessions and
// viewer contexts as the program calls them. Log lines are really written, to the file named by the
// file(filename="...") part of SmartInspect.Connections, once Enabled is set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Gurock.SmartInspect
{
    public enum Level
    {
        Debug,
        Verbose,
        Message,
        Warning,
        Error,
        Fatal,
        Control
    }

    public enum LogEntryType
    {
        Separator,
        EnterMethod,
        LeaveMethod,
        Message,
        Warning,
        Error,
        InternalError,
        Text,
        Object,
        Source,
        Graphic
    }

    public class SmartInspect
    {
        private static readonly Regex FileNameRegex = new Regex("file\\(\\s*filename\\s*=\\s*\"([^\"]+)\"", RegexOptions.IgnoreCase);
        private readonly object _sync = new object();
        private string _connections;
        private string _fileName;

        public SmartInspect(string appName)
        {
            AppName = appName;
        }

        public string AppName { get; set; }

        public bool Enabled { get; set; }

        public Level Level { get; set; } = Level.Debug;

        public Level DefaultLevel { get; set; } = Level.Message;

        public string Connections
        {
            get { return _connections; }
            set
            {
                _connections = value;
                var match = value == null ? null : FileNameRegex.Match(value);
                _fileName = match != null && match.Success ? match.Groups[1].Value : null;
            }
        }

        internal void Write(Level level, string session, LogEntryType type, string title, string text)
        {
            if (!Enabled || level < Level || _fileName == null)
                return;
            var line = new StringBuilder()
                .Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")).Append('\t')
                .Append(level).Append('\t').Append(type).Append('\t')
                .Append(session).Append('\t').Append(Thread.CurrentThread.ManagedThreadId).Append('\t')
                .Append(title);
            if (text != null)
                line.Append(Environment.NewLine).Append(text);
            lock (_sync)
            {
                var directory = Path.GetDirectoryName(_fileName);
                if (!string.IsNullOrEmpty(directory))
                    Directory.CreateDirectory(directory);
                File.AppendAllText(_fileName, line.AppendLine().ToString());
            }
        }
    }

    public static class SiAuto
    {
        public static readonly SmartInspect Si = new SmartInspect("Auto");

        public static readonly Session Main = new Session(Si, "Main");
    }

    public class Session
    {
        private readonly Dictionary<string, long> _counters = new Dictionary<string, long>();

        public Session(SmartInspect parent, string name)
        {
            Parent = parent;
            Name = name;
        }

        public SmartInspect Parent { get; }

        public string Name { get; set; }

        public bool Active { get; set; } = true;

        public Level Level { get; set; } = Level.Debug;

        public bool IsOn() => Active && Parent.Enabled;

        public bool IsOn(Level level) => Active && Parent.Enabled && level >= Level && level >= Parent.Level;

        private void Write(Level level, LogEntryType type, string title, string text = null)
        {
            if (IsOn(level))
                Parent.Write(level, Name, type, title, text);
        }

        public void LogMessage(string title) => Write(Parent.DefaultLevel, LogEntryType.Message, title);

        public void LogMessage(string fmt, params object[] args) => LogMessage(string.Format(fmt, args));

        public void LogVerbose(string title) => Write(Level.Verbose, LogEntryType.Message, title);

        public void LogWarning(string title) => Write(Level.Warning, LogEntryType.Warning, title);

        public void LogError(string title) => Write(Level.Error, LogEntryType.Error, title);

        public void LogError(string title, Level level) => Write(level, LogEntryType.Error, title);

        public void LogInternalError(string title) => Write(Level.Error, LogEntryType.InternalError, title);

        public void LogException(Exception ex) => LogException(ex?.Message, ex);

        public void LogException(string title, Exception ex) => Write(Level.Error, LogEntryType.Error, title, ex?.ToString());

        public void LogString(string name, string value) => LogString(Parent.DefaultLevel, name, value);

        public void LogString(Level level, string name, string value) => Write(level, LogEntryType.Text, name, value);

        public void LogInt(string name, int value) => Write(Parent.DefaultLevel, LogEntryType.Message, name + " = " + value);

        public void LogObject(string title, object instance) => Write(Parent.DefaultLevel, LogEntryType.Object, title, instance?.ToString());

        public void LogObject(Level level, string title, object instance) => Write(level, LogEntryType.Object, title, instance?.ToString());

        public void LogSystem() => Write(Parent.DefaultLevel, LogEntryType.Text, "System information",
            "Operating system: " + Environment.OSVersion + Environment.NewLine +
            "Framework: " + Environment.Version + Environment.NewLine +
            "Machine name: " + Environment.MachineName + Environment.NewLine +
            "User name: " + Environment.UserName + Environment.NewLine +
            "Processors: " + Environment.ProcessorCount + Environment.NewLine +
            "64-bit process: " + Environment.Is64BitProcess);

        public void LogStackTrace(string title) => Write(Level.Debug, LogEntryType.Text, title, Environment.StackTrace);

        public void LogStackTrace(string title, System.Diagnostics.StackTrace stackTrace) => Write(Level.Debug, LogEntryType.Text, title, stackTrace.ToString());

        public void EnterMethod(string methodName) => Write(Parent.DefaultLevel, LogEntryType.EnterMethod, methodName);

        public void LeaveMethod(string methodName) => Write(Parent.DefaultLevel, LogEntryType.LeaveMethod, methodName);

        public void EnterThread(string threadName) => Write(Parent.DefaultLevel, LogEntryType.EnterMethod, "Thread " + threadName);

        public void LeaveThread(string threadName) => Write(Parent.DefaultLevel, LogEntryType.LeaveMethod, "Thread " + threadName);

        public void WatchString(string name, string value) => Write(Level.Debug, LogEntryType.Text, name + " = " + value);

        public void WatchInt(string name, int value) => Write(Level.Debug, LogEntryType.Text, name + " = " + value);

        public void WatchInt(Level level, string name, int value) => Write(level, LogEntryType.Text, name + " = " + value);

        public void WatchDouble(string name, double value) => Write(Level.Debug, LogEntryType.Text, name + " = " + value);

        public void IncCounter(string name)
        {
            long value;
            lock (_counters)
            {
                _counters.TryGetValue(name, out value);
                _counters[name] = ++value;
            }
            Write(Level.Debug, LogEntryType.Text, name + " = " + value);
        }

        public void ClearAll()
        {
            lock (_counters)
                _counters.Clear();
        }

        public void LogCustomContext(string title, LogEntryType type, ViewerContext context)
            => LogCustomContext(Parent.DefaultLevel, title, type, context);

        public void LogCustomContext(Level level, string title, LogEntryType type, ViewerContext context)
            => Write(level, type, title, context?.ViewerData);
    }

    public abstract class ViewerContext : IDisposable
    {
        public abstract string ViewerData { get; }

        public void Dispose()
        {
        }
    }

    public class DataViewerContext : ViewerContext
    {
        private readonly StringBuilder _data = new StringBuilder();

        public override string ViewerData => _data.ToString();

        public void LoadFromText(string text)
        {
            _data.Clear().Append(text);
        }
    }

    public class ValueListViewerContext : ViewerContext
    {
        private readonly StringBuilder _data = new StringBuilder();

        public override string ViewerData => _data.ToString();

        public void AppendKeyValue(string key, object value)
        {
            _data.Append(key).Append('=').Append(value).AppendLine();
        }

        public void AppendLine(string line)
        {
            _data.AppendLine(line);
        }
    }

    public class InspectorViewerContext : ValueListViewerContext
    {
        public void StartGroup(string group)
        {
            AppendKeyValue("[" + group + "]", null);
        }
    }
}
