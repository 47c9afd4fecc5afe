// Stand-in for Gurock.SmartInspect.Session (commercial logging library, not served here): the
// logging methods that the program calls, each turned into a text entry of its SmartInspect.
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;

namespace Gurock.SmartInspect
{
    public class Session
    {
        private readonly SmartInspect Parent;

        internal Session(SmartInspect parent, string name)
        {
            Parent = parent;
            Name = name;
        }

        public string Name { get; }
        public Level Level { get; set; } = Level.Debug;
        /// <summary>
        /// The stub never applies the session's Color to its entries; in SmartInspect it becomes
        /// their background color in the Console.
        /// </summary>
        public Color Color { get; set; } = Color.Transparent;

        private bool IsOn(Level level) => level >= Level && Parent.IsOn(level);

        private static string Format(string title, object[] args) =>
            args == null || args.Length == 0 ? title : string.Format(title, args);

        private void Entry(Level level, LogEntryType type, ViewerId viewer, string title, string data = null)
        {
            if (IsOn(level))
                Parent.Send(new LogEntry { Level = level, SessionName = Name, Title = title, LogEntryType = type, ViewerId = viewer, Data = data == null ? null : Encoding.UTF8.GetBytes(data) });
        }

        private void Flow(Level level, ProcessFlowType type, string title)
        {
            if (IsOn(level))
                Parent.Send(new ProcessFlow { Level = level, SessionName = Name, Title = title, ProcessFlowType = type });
        }

        private void Watch(Level level, string name, object value)
        {
            if (IsOn(level))
                Parent.Send(new Watch { Level = level, SessionName = Name, Title = name, Value = Convert.ToString(value) });
        }

        private static string Lines(IEnumerable items) => string.Join(Environment.NewLine, items.Cast<object>());

        public void LogMessage(string title, params object[] args) => LogMessage(Level.Message, title, args);
        public void LogMessage(Level level, string title, params object[] args) => Entry(level, LogEntryType.Message, ViewerId.Title, Format(title, args));
        public void LogVerbose(string title, params object[] args) => Entry(Level.Verbose, LogEntryType.Verbose, ViewerId.Title, Format(title, args));
        public void LogDebug(string title, params object[] args) => Entry(Level.Debug, LogEntryType.Debug, ViewerId.Title, Format(title, args));
        /// <summary>
        /// The stub ignores the color argument and sends a plain message entry; SmartInspect's
        /// LogColored shows the message with that background color.
        /// </summary>
        public void LogColored(Level level, Color color, string title, params object[] args) => Entry(level, LogEntryType.Message, ViewerId.Title, Format(title, args));
        public void LogText(Level level, string title, string text) => Entry(level, LogEntryType.Text, ViewerId.Data, title, text);
        /// <summary>
        /// The stub ignores the SourceId and sends the source with the plain data viewer; in
        /// SmartInspect the SourceId picks the source viewer and so its syntax highlighting.
        /// </summary>
        public void LogSource(Level level, string title, string source, SourceId id) => Entry(level, LogEntryType.Source, ViewerId.Data, title, source);

        public void LogString(string name, string value) => LogString(Parent.DefaultLevel, name, value);
        public void LogString(Level level, string name, string value) => LogValue(level, name, value);
        public void LogStringBuilder(Level level, string name, StringBuilder value) => LogValue(level, name, value);
        public void LogInt(Level level, string name, int value) => LogValue(level, name, value);
        public void LogLong(Level level, string name, long value) => LogValue(level, name, value);
        public void LogBool(Level level, string name, bool value) => LogValue(level, name, value);
        public void LogDateTime(Level level, string name, DateTime value) => LogValue(level, name, value);
        public void LogValue(Level level, string name, object value) => Entry(level, LogEntryType.VariableValue, ViewerId.Title, name + " = " + (value ?? "<null>"));

        public void LogObject(Level level, string title, object instance) =>
            Entry(level, LogEntryType.Object, ViewerId.Inspector, title, instance == null ? "<null>" :
                string.Join(Environment.NewLine, instance.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0)
                    .Select(p => { try { return p.Name + " = " + p.GetValue(instance); } catch (Exception e) { return p.Name + ": " + e.Message; } })));
        public void LogArray(Level level, string title, Array array) => LogCollection(level, title, array);
        public void LogCollection(Level level, string title, IEnumerable collection) => Entry(level, LogEntryType.Text, ViewerId.List, title, collection == null ? "<null>" : Lines(collection));
        public void LogDictionary(Level level, string title, IDictionary dictionary) =>
            Entry(level, LogEntryType.Text, ViewerId.ValueList, title, dictionary == null ? "<null>" : Lines(dictionary.Keys.Cast<object>().Select(k => k + " = " + dictionary[k])));
        public void LogDataRow(Level level, string title, DataRow row) =>
            Entry(level, LogEntryType.DatabaseResult, ViewerId.Table, title, row == null ? "<null>" : Lines(row.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName + " = " + row[c])));
        public void LogDataTable(Level level, string title, DataTable table) =>
            Entry(level, LogEntryType.DatabaseResult, ViewerId.Table, title, table == null ? "<null>" :
                Lines(new[] { string.Join("\t", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)) }
                    .Concat(table.Rows.Cast<DataRow>().Select(r => string.Join("\t", r.ItemArray)))));

        public void LogException(Exception exception) => LogException(exception?.Message, exception);
        public void LogException(string title, Exception exception) => Entry(Level.Error, LogEntryType.Error, ViewerId.Data, title, exception?.ToString());

        public void SendCustomLogEntry(Level level, string title, LogEntryType type, ViewerId viewer, byte[] data)
        {
            if (IsOn(level))
                Parent.Send(new LogEntry { Level = level, SessionName = Name, Title = title, LogEntryType = type, ViewerId = viewer, Data = data });
        }

        public void EnterMethod(Level level, string name) => Flow(level, ProcessFlowType.EnterMethod, name);
        public void LeaveMethod(Level level, string name) => Flow(level, ProcessFlowType.LeaveMethod, name);
        public void EnterThread(Level level, string name) => Flow(level, ProcessFlowType.EnterThread, name);
        public void LeaveThread(Level level, string name) => Flow(level, ProcessFlowType.LeaveThread, name);
        public void EnterProcess(Level level, string name) => Flow(level, ProcessFlowType.EnterProcess, name);
        public void LeaveProcess(Level level, string name) => Flow(level, ProcessFlowType.LeaveProcess, name);

        public void WatchInt(Level level, string name, int value) => Watch(level, name, value);
        public void WatchLong(Level level, string name, long value) => Watch(level, name, value);
        public void WatchFloat(Level level, string name, float value) => Watch(level, name, value);

        // Clearing acts on the live viewer; a text file keeps what it has.
        public void ClearAll() { }
        public void ClearLog() { }
        public void ClearProcessFlow() { }

        public void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e) =>
            LogException("Unhandled exception", e.ExceptionObject as Exception);
    }
}
