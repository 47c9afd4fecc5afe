// Stand-in for Gurock.SmartInspect, a commercial logging library that no registry here serves.
// Only the members that the program calls are here. A SmartInspect instance writes the entries
// of its sessions as text lines to the files that its Connections string names; pipe
// connections (the live viewer) are accepted and ignored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Gurock.SmartInspect
{
    public enum Level { Debug, Verbose, Message, Warning, Error, Fatal, Control }

    public enum ClockResolution { Standard, High }

    public enum LogEntryType { Separator, EnterMethod, LeaveMethod, ResetCallstack, Message, Warning, Error, InternalError, Comment, VariableValue, Checkpoint, Debug, Verbose, Fatal, Conditional, Assert, Text, Binary, Graphic, Source, Object, WebContent, System, MemoryStatistic, DatabaseResult, DatabaseStructure }

    public enum ViewerId { None, Title, Data, List, ValueList, Inspector, Table, Web, Binary, HtmlSource, JavaScriptSource, VbScriptSource, PerlSource, SqlSource, IniSource, PythonSource, XmlSource, Bitmap, Jpeg, Icon, Metafile }

    public enum SourceId { Html, JavaScript, VbScript, Perl, Sql, Ini, Python, Xml }

    public enum ProcessFlowType { EnterMethod, LeaveMethod, EnterThread, LeaveThread, EnterProcess, LeaveProcess }

    /// <summary>What a session sends to its SmartInspect instance.</summary>
    public abstract class Packet
    {
        public DateTime Timestamp = DateTime.Now;
        public Level Level;
        public string SessionName;
        public string Title;

        internal abstract string Kind { get; }
        internal virtual byte[] Body => null;
    }

    public class LogEntry : Packet
    {
        public LogEntryType LogEntryType;
        public ViewerId ViewerId;
        public byte[] Data;

        internal override string Kind => LogEntryType.ToString();
        internal override byte[] Body => Data;
    }

    public class ProcessFlow : Packet
    {
        public ProcessFlowType ProcessFlowType;

        internal override string Kind => ProcessFlowType.ToString();
    }

    public class Watch : Packet
    {
        public string Value;

        internal override string Kind => "Watch";
        internal override byte[] Body => Encoding.UTF8.GetBytes(Value ?? string.Empty);
    }

    public class FilterEventArgs : EventArgs
    {
        public FilterEventArgs(Packet packet) { Packet = packet; }

        public Packet Packet { get; }
        public bool Cancel { get; set; }
    }

    public class LogEntryEventArgs : EventArgs
    {
        public LogEntryEventArgs(LogEntry logEntry) { LogEntry = logEntry; }

        public LogEntry LogEntry { get; }
    }

    public class SmartInspect : IDisposable
    {
        private static readonly Regex FileConnection = new Regex(@"file\((?<options>[^)]*)\)");
        private static readonly Regex Option = new Regex(@"(?<key>[\w.]+)\s*=\s*(""(?<value>[^""]*)""|(?<value>[^,""]*))");

        private readonly object Sync = new object();
        private readonly List<FileTarget> Targets = new List<FileTarget>();
        private string connections = string.Empty;
        private bool enabled;

        public SmartInspect(string appName) { AppName = appName; }

        public string AppName { get; }
        public Level Level { get; set; } = Level.Debug;
        public Level DefaultLevel { get; set; } = Level.Message;
        /// <summary>
        /// Kept but never read in this stub: every packet is stamped with DateTime.Now when it is
        /// created, whereas SmartInspect with High resolution takes its timestamps from a
        /// high-resolution clock.
        /// </summary>
        public ClockResolution Resolution { get; set; }

        public event EventHandler<FilterEventArgs> Filter;
        public event EventHandler<LogEntryEventArgs> LogEntry;

        /// <summary>Comma separated protocols; file(filename="…", maxsize=KB, append=bool) writes text lines.</summary>
        public string Connections
        {
            get { return connections; }
            set
            {
                lock (Sync)
                {
                    connections = value ?? string.Empty;
                    if (enabled) Connect();
                }
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                lock (Sync)
                {
                    if (value == enabled) return;
                    enabled = value;
                    if (enabled) Connect(); else Disconnect();
                }
            }
        }

        public Session AddSession(string name) => new Session(this, name);

        public void Dispose() => Enabled = false;

        private void Connect()
        {
            Disconnect();
            foreach (Match connection in FileConnection.Matches(connections))
            {
                var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (Match option in Option.Matches(connection.Groups["options"].Value))
                    options[option.Groups["key"].Value] = option.Groups["value"].Value.Trim();
                if (options.TryGetValue("filename", out string fileName))
                {
                    options.TryGetValue("maxsize", out string maxSize);
                    options.TryGetValue("append", out string append);
                    Targets.Add(new FileTarget(fileName, long.TryParse(maxSize, out long kb) ? kb * 1024 : 0, append == "true"));
                }
            }
        }

        private void Disconnect()
        {
            foreach (var target in Targets) target.Dispose();
            Targets.Clear();
        }

        internal bool IsOn(Level level) => enabled && level >= Level;

        internal void Send(Packet packet)
        {
            if (!IsOn(packet.Level)) return;
            var filter = new FilterEventArgs(packet);
            Filter?.Invoke(this, filter);
            if (filter.Cancel) return;
            if (packet is LogEntry entry) LogEntry?.Invoke(this, new LogEntryEventArgs(entry));

            var line = new StringBuilder()
                .Append(packet.Timestamp.ToString("yyyy-MM-dd HH:mm:ss.fffffff")).Append('\t')
                .Append(packet.Level).Append('\t').Append(packet.Kind).Append('\t')
                .Append(packet.SessionName).Append('\t').Append(packet.Title);
            if (packet.Body != null && packet.Body.Length > 0)
                line.AppendLine().Append(Encoding.UTF8.GetString(packet.Body).TrimEnd());
            lock (Sync)
                foreach (var target in Targets) target.Write(line.ToString());
        }

        private sealed class FileTarget : IDisposable
        {
            private readonly string FileName;
            private readonly long MaxSize;
            private StreamWriter Writer;

            public FileTarget(string fileName, long maxSize, bool append)
            {
                FileName = fileName;
                MaxSize = maxSize;
                Open(append);
            }

            private void Open(bool append)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FileName)));
                Writer = new StreamWriter(new FileStream(FileName, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.ReadWrite), new UTF8Encoding(false)) { AutoFlush = true };
            }

            public void Write(string line)
            {
                // A file that grows past maxsize is started again.
                if (MaxSize > 0 && Writer.BaseStream.Length > MaxSize)
                {
                    Writer.Dispose();
                    Open(false);
                }
                Writer.WriteLine(line);
            }

            public void Dispose() => Writer.Dispose();
        }
    }

    /// <summary>The default instance and session of a process.</summary>
    public static class SiAuto
    {
        public static readonly SmartInspect Si = new SmartInspect("Auto");
        public static readonly Session Main = Si.AddSession("Main");
    }
}
