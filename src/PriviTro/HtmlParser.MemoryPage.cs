/*
 * Builds a two-column HTML diagnostics table of collection sizes, performance counters, process
 * memory and thread figures, and database queue lengths, then stores the finished markup in Query
 * under the key passed as Tagging. Control runs in a fixed order: trace entry, logging of the
 * incoming query, trimming of ParametersQuery, parameter building, table setup and header
 * rendering, then one body line per metric, a final Render, and hand-off of the Html string. Every
 * metric row follows the same three-call pattern: a literal label cell, a value cell, and
 * RenderTableBodyLine to emit the row. The static imports let bare names such as UsersTable,
 * GroupsCache, CallsTable or LockCDR resolve to static members of those imported types. Any
 * exception is logged and rethrown, and the trace leave call in finally runs on both paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using static PriviTro.QueueInfo;
using static PriviTro.UserInfo;
using static PriviTro.GroupInfo;
using static PriviTro.CDRInfo;
using static PriviTro.VelvodexWareInterop;
using static PriviTro.Globals;
using Gurock.SmartInspect;
using Trace;
using PerfCounter = System.Diagnostics.PerformanceCounter;
using Thread = System.Threading.Thread;
namespace PriviTro
{
    public static partial class HtmlParser
    {
        /// <summary>
        /// Tagging is the output key, Query supplies the context for table naming and header
        /// rendering and receives the result, and ParametersQuery is changed in place, so the
        /// caller's dictionary has Action, QueueID and CallID removed after this returns.
        /// </summary>
        private static void MemoryPage(string Tagging, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery)
        {
            // Paired with LeaveThreadEx in the finally block using the same title string, so each
            // enter is matched by a leave even when rendering throws; change both strings together
            // to keep the trace entries matching.
            Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:Memory");

            // Everything that touches the builder or shared state sits inside this try, so a
            // failure on any single row reaches the catch below and no partial table is written to
            // Query.
            try
            {
                // Logged before anything is added, so the trace shows the query as received,
                // before SetTableName, RenderTableHeader or the final assignment can alter it.
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:Memory:Query", Query);

                // The local is named like its type; under C# lookup rules the member calls below
                // resolve against this instance, and a new builder per call means no markup is
                // shared between requests.
                HtmlBuilder? HtmlBuilder = new();
                // Dictionary.Remove returns false rather than throwing when a key is absent, so
                // these three calls need no ContainsKey check and work whether or not the request
                // carried the keys.
                ParametersQuery.Remove("Action");
                ParametersQuery.Remove("QueueID");
                ParametersQuery.Remove("CallID");
                // Must come after the three removals, so BuildParameters receives ParametersQuery
                // without Action, QueueID or CallID; moving it above them would pass those keys
                // through.
                BuildParameters(Query, ParametersQuery);

                // Table setup and both headers must be in place before RenderTableHeader, because
                // the header row is emitted from whatever has been added at that point.
                HtmlBuilder.SetTableName("MemoryDetails", Query);
                // The same two language strings are passed as the first argument of every
                // AddTableText call below, so each row supplies one cell for the name header and
                // one for the details header, in that order.
                HtmlBuilder.AddTableHeader(EmbeddedResources.Language.HeaderName);
                HtmlBuilder.AddTableHeader(EmbeddedResources.Language.HeaderDetails);
                // Rendered once, before any body line; the Query and Tagging passed here are the
                // same objects that later receive the finished Html.
                HtmlBuilder.RenderTableHeader(Query, Tagging, true);

                // Row labels are English string literals rather than language resources, so only
                // the two column headers change with the interface language.
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "UsersTable rows count");
                // A row is not written until RenderTableBodyLine runs; adding both cells and then
                // rendering keeps the name and details values on the same row.
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, UsersTable.Rows.Count.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "UsersTableHelper entries count");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, UsersTableNameHelper.Count.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "UsersStateTable entries count");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, UsersStateTable.Count.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "UsersCache entries count");
                // The parentheses make this a method call rather than the Count property used for
                // the tables and ScriptingEngines, so on a plain sequence it is the LINQ Count()
                // from the System.Linq import, which walks the items unless the source is an
                // ICollection<T>.
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, UsersCache.Count().ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "GroupsTable rows count");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, GroupsTable.Rows.Count.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "GroupsCache entries count");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, GroupsCache.Count().ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "QueuesTable rows count");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, QueuesTable.Rows.Count.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "CallsTable rows count");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, CallsTable.Rows.Count.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "CallsCache entries count");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, CallsCache.Count().ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Statistics rows count");
                // StatisticsTable is reached through its type name because StatisticInfo is not
                // among the static imports at the top.
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, StatisticInfo.StatisticsTable.Rows.Count.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "ScriptingEngines entries count");
                // Count here and on ScriptingEnginesGC, CDRTables and LockCDR is a property read,
                // unlike the Count() calls on the cache objects.
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, ScriptingEngines.Count.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "ScriptingEnginesGC entries count");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, ScriptingEnginesGC.Count.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "ReportsCache entries count");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, ReportsCache.Count().ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "ReportsLastRunCache entries count");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, ReportsLastRunCache.Count().ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "FileCache entries count");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, FileCache.Count().ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "HttpServerCache entries count");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, HttpServerCache.Count().ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "ScriptingCache entries count");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, ScriptingCache.Count().ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "CDRTables entries count");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, CDRTables.Count.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "CDRLock entries count");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, LockCDR.Count.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance cached web requests per second");
                // These counter values are formatted with a parameterless ToString(), which uses
                // the current culture, whereas Threads, ThreadsNet and Handles below pass
                // CultureInfo.InvariantCulture; for a fractional value the decimal separator then
                // depends on the server's locale.
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.PerfCounterAllCachedWebRequestsPerSecondCount.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance web requests per second");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.PerfCounterAllWebRequestsPerSecondCount.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance total calls");
                // Each value is read at the moment its row is built, so the table is a sequence of
                // readings taken one after another rather than a single instant, and totals such
                // as all calls versus lost or queued calls can disagree slightly.
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.PerfCounterAllCallsTotal.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance calls per minute");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.PerfCounterAllCallsPerMinute.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance all callback calls");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.PerfCounterAllCallsCallbackCount.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance all connected calls");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.PerfCounterAllCallsConnectedCount.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance all calls");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.PerfCounterAllCallsCount.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance all lost calls");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.PerfCounterAllCallsLostCount.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance all queued calls");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.PerfCounterAllCallsQueuedCount.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance all voicemail calls");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.PerfCounterAllCallsVoicemailCount.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance CPU");
                // CPU and the memory figures that follow are passed without ToString(), so their
                // text, including any units or rounding, comes as-is from PerformanceInfo rather
                // than being formatted here.
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.CPU);
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance MemoryWorkingSet");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.MemoryWorkingSet);
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance MemoryPrivate");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.MemoryPrivate);
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance MemoryVirtual");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.MemoryVirtual);
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance MemoryNet");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.MemoryNet);
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance MemoryGen0");
                // The three generation rows are listed in ascending order, from generation 0 to
                // generation 2; adding a metric only takes another label, value and
                // RenderTableBodyLine triple in the same shape.
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.MemoryGen0);
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance MemoryGen1");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.MemoryGen1);
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance MemoryGen2");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.MemoryGen2);
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance Threads");
                // InvariantCulture keeps the digits and sign free of locale-specific formatting,
                // so these three rows read the same on any server.
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.Threads.ToString(CultureInfo.InvariantCulture));
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance ThreadsNet");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.ThreadsNet.ToString(CultureInfo.InvariantCulture));
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Performance Handles");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.Handles.ToString(CultureInfo.InvariantCulture));
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Database call info table queue length");
                // The four database queue-length rows close the table; like the counters above,
                // they use a parameterless ToString() and show the value at the moment this row is
                // built.
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.PerfCounterCurrentDatabaseQueueLengthCallInfo.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Database groups table queue length");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.PerfCounterCurrentDatabaseQueueLengthGroups.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Database persistent data table queue length");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.PerfCounterCurrentDatabaseQueueLengthPersistentData.ToString());
                HtmlBuilder.RenderTableBodyLine();

                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderName, string.Empty, string.Empty, string.Empty, "Database change log queue length");
                HtmlBuilder.AddTableText(EmbeddedResources.Language.HeaderDetails, string.Empty, string.Empty, string.Empty, PerformanceInfo.PerfCounterCurrentDatabaseQueueLengthChangeLog.ToString());
                HtmlBuilder.RenderTableBodyLine();

                // Must follow the last RenderTableBodyLine and precede reading Html, since rows
                // added after this call would not be part of the finished table.
                HtmlBuilder.Render();

                // The indexer assignment adds the key or overwrites any existing value under
                // Tagging, so a second call with the same tag replaces the earlier table instead
                // of failing.
                Query[Tagging] = HtmlBuilder.Html;
                // Html is read into Query before Dispose, so the string is already handed off when
                // the builder's resources are released.
                HtmlBuilder.Dispose();
            }
            catch (Exception e)
            {
                Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:Memory", e);
                throw;
            }
            finally
            {
                // Runs on both the normal and the exception path, closing the trace scope opened
                // at method entry.
                Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:Memory");
            }
        }
    }
}
