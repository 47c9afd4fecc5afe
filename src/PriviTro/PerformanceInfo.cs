/*
 * Publishes call, web-request and database-queue figures as a custom Windows performance counter
 * category and samples CPU, memory, handle and thread counters for a fixed list of processes. Init
 * recreates the category, opens writable "_Total" counters for it, and starts one background
 * thread that loops in UpdatePerformanceCounters. Each pass copies the long fields, which are
 * written outside this file, into those counters with Interlocked.Read, traces them, and then
 * builds a per-process table whose row for one process is also stored in the public string and
 * float fields. All state is static and shared between that thread and the rest of the program.
 * Dispose releases counters and removes the category.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Diagnostics;
using System.Linq;
using Gurock.SmartInspect;
using SharedExtensions;
using Trace;

namespace PriviTro
{
    /// <summary>
    /// Static holder for the counters and the latest sampled figures, so any thread can read them
    /// without an instance; Init must run before any writable counter field is non-null.
    /// </summary>
    public static class PerformanceInfo
    {
        #region Public fields

        /// <summary>
        /// Writable counter objects opened by Init on the "_Total" instance of the custom category;
        /// each stays null if creating the category or opening it failed, and every use below
        /// checks for null first.
        /// </summary>
        public static PerformanceCounter PerfCounterQueuesCount;
        public static PerformanceCounter PerfCounterLicensedQueuesCount;
        public static PerformanceCounter PerfCounterCallsTotal;
        public static PerformanceCounter PerfCounterCallsPerMinute;
        public static PerformanceCounter PerfCounterCallsCount;
        public static PerformanceCounter PerfCounterCallsQueuedCount;
        public static PerformanceCounter PerfCounterCallsConnectedCount;
        public static PerformanceCounter PerfCounterCallsLostCount;
        public static PerformanceCounter PerfCounterCallsCallbackCount;
        public static PerformanceCounter PerfCounterCallsVoicemailCount;
        public static PerformanceCounter PerfCounterWebRequestsPerSecondCount;
        public static PerformanceCounter PerfCounterCachedWebRequestsPerSecondCount;
        public static PerformanceCounter PerfCounterDatabaseQueueLengthGroups;
        public static PerformanceCounter PerfCounterDatabaseQueueLengthCallInfo;
        public static PerformanceCounter PerfCounterDatabaseQueueLengthPersistentData;
        public static PerformanceCounter PerfCounterDatabaseQueueLengthChangeLog;

        // Primitive accessors for above counters (to avoid locking the above performance counter objects):

        public static long PerfCounterAllCallsTotal = 0;
        /// <summary>
        /// Writers change these plain longs and the update thread publishes them; it reads each one
        /// with Interlocked.Read, which gives a whole 64-bit value even on 32-bit processes where a
        /// plain long read could be torn.
        /// </summary>
        public static long PerfCounterAllCallsPerMinute = 0;
        public static long PerfCounterAllCallsCount = 0;
        public static long PerfCounterAllCallsQueuedCount = 0;
        public static long PerfCounterAllCallsConnectedCount = 0;
        public static long PerfCounterAllCallsLostCount = 0;
        public static long PerfCounterAllCallsCallbackCount = 0;
        public static long PerfCounterAllCallsVoicemailCount = 0;
        public static long PerfCounterAllWebRequestsPerSecondCount = 0;
        public static long PerfCounterAllCachedWebRequestsPerSecondCount = 0;
        /// <summary>
        /// Same pattern for database queue lengths: "Current" values that the update loop copies to
        /// the matching counter on every pass, without resetting them.
        /// </summary>
        public static long PerfCounterCurrentDatabaseQueueLengthGroups = 0;
        public static long PerfCounterCurrentDatabaseQueueLengthCallInfo = 0;
        public static long PerfCounterCurrentDatabaseQueueLengthPersistentData = 0;
        public static long PerfCounterCurrentDatabaseQueueLengthChangeLog = 0;

        /// <summary>
        /// Snapshot of one process's row from the last completed pass, kept as the formatted
        /// strings from the table (for example "12 %" or "500 MB"); they stay null until the first
        /// pass reaches that process.
        /// </summary>
        public static string CPU;
        public static string MemoryWorkingSet;
        public static string MemoryPrivate;
        public static string MemoryVirtual;
        /// <summary>
        /// Handle and thread counts are truncated floats, while ThreadsNet keeps the untruncated
        /// managed thread count.
        /// </summary>
        public static float Handles;
        public static float Threads;
        public static string MemoryNet;
        public static string MemoryGen0;
        public static string MemoryGen1;
        public static string MemoryGen2;
        public static float ThreadsNet;

        #endregion


        #region Public methods

        /// <summary>
        /// Sets up counters and the update thread according to Globals.PerformanceCountersDisabled:
        /// value 1 skips counter creation, value 2 skips starting the thread, and any other value
        /// does both. Failures are logged and never rethrown, so callers always continue.
        /// </summary>
        public static void Init()
        {
            // Enter and Leave at the ends of the method bracket the whole setup in the default
            // trace, including the failure paths, because every try below catches its own
            // exceptions.
            Trace.Tracing.Default.EnterThreadEx(Level.Message, "QueueController::PerformanceInfo:Init");
            // Outer guard so that even an exception outside the inner blocks, such as reading
            // Globals, is logged instead of reaching the caller.
            try
            {
                // Only the value 1 disables this block; value 2 still creates the counters but
                // leaves them unpublished because the thread is not started.
                if (Globals.PerformanceCountersDisabled != 1)
                {
                    // Initialize performance counters:
                    Trace.Tracing.Default.LogMessage("QueueController::PerformanceInfo:Init:Create performance counters");
                    // Deleting and creating a category needs administrator rights; without them
                    // this block fails and is logged, and the code still tries to open counters
                    // from a category left by an earlier run.
                    try
                    {
                        // (Re)create the performance counter categories if we're running as an administrator:

                        if (PerformanceCounterCategory.Exists("valdaNo Call Queue Controller"))
                            PerformanceCounterCategory.Delete("valdaNo Call Queue Controller");

                        // The category is deleted first so that it is rebuilt from exactly the
                        // definitions below, since an existing category cannot gain new counters
                        // in place.
                        var perfCounterData = new CounterCreationDataCollection();

                        // All definitions use NumberOfItems32, a plain 32-bit count shown as its
                        // raw value, so the update loop sets RawValue directly rather than
                        // incrementing.
                        var perfCounterCallsTotalData = new CounterCreationData("Number of total calls", "", PerformanceCounterType.NumberOfItems32);
                        var perfCounterCallsPerMinuteData = new CounterCreationData("Number of calls per minute", "", PerformanceCounterType.NumberOfItems32);
                        var perfCounterCallsCountData = new CounterCreationData("Number of calls", "", PerformanceCounterType.NumberOfItems32);
                        var perfCounterCallsQueuedCountData = new CounterCreationData("Number of calls in queue", "", PerformanceCounterType.NumberOfItems32);
                        var perfCounterCallsConnectedCountData = new CounterCreationData("Number of connected calls", "", PerformanceCounterType.NumberOfItems32);
                        var perfCounterCallsLostCountData = new CounterCreationData("Number of lost calls", "", PerformanceCounterType.NumberOfItems32);
                        var perfCounterCallsCallbackCountData = new CounterCreationData("Number of callbacks waiting", "", PerformanceCounterType.NumberOfItems32);
                        var perfCounterCallsVoicemailCountData = new CounterCreationData("Number of calls to voicemail", "", PerformanceCounterType.NumberOfItems32);
                        var perfCounterQueuesCountData = new CounterCreationData("Number of queues", "", PerformanceCounterType.NumberOfItems32);
                        var perfCounterLicensedQueuesCountData = new CounterCreationData("Number of licensed queues", "", PerformanceCounterType.NumberOfItems32);
                        var perfCounterWebRequestsPerSecondCountData = new CounterCreationData("Number of web requests per second", "", PerformanceCounterType.NumberOfItems32);
                        var perfCounterCachedWebRequestsPerSecondCountData = new CounterCreationData("Number of cached web requests per second", "", PerformanceCounterType.NumberOfItems32);
                        // This definition is registered in the category, but no counter field
                        // below is opened for it.
                        var perfCounterDatabaseQueueLengthPickupData = new CounterCreationData("Length of database queue for 'State' table", "", PerformanceCounterType.NumberOfItems32);
                        var perfCounterDatabaseQueueLengthGroupsData = new CounterCreationData("Length of database queue for 'Groups' table", "", PerformanceCounterType.NumberOfItems32);
                        var perfCounterDatabaseQueueLengthCallInfoData = new CounterCreationData("Length of database queue for 'CallInfo' table", "", PerformanceCounterType.NumberOfItems32);
                        var perfCounterDatabaseQueueLengthPersistentDataData = new CounterCreationData("Length of database queue for 'PersistentData' table", "", PerformanceCounterType.NumberOfItems32);
                        var perfCounterDatabaseQueueLengthChangeLogData = new CounterCreationData("Length of database queue for 'ChangeLog' table", "", PerformanceCounterType.NumberOfItems32);

                        // The collection is passed whole to Create, so a counter name missing here
                        // would make the matching constructor below open a counter that does not
                        // exist in the category.
                        perfCounterData.Add(perfCounterCallsTotalData);
                        perfCounterData.Add(perfCounterCallsPerMinuteData);
                        perfCounterData.Add(perfCounterCallsCountData);
                        perfCounterData.Add(perfCounterCallsQueuedCountData);
                        perfCounterData.Add(perfCounterCallsConnectedCountData);
                        perfCounterData.Add(perfCounterCallsLostCountData);
                        perfCounterData.Add(perfCounterCallsCallbackCountData);
                        perfCounterData.Add(perfCounterCallsVoicemailCountData);
                        perfCounterData.Add(perfCounterQueuesCountData);
                        perfCounterData.Add(perfCounterLicensedQueuesCountData);
                        perfCounterData.Add(perfCounterWebRequestsPerSecondCountData);
                        perfCounterData.Add(perfCounterCachedWebRequestsPerSecondCountData);
                        perfCounterData.Add(perfCounterDatabaseQueueLengthPickupData);
                        perfCounterData.Add(perfCounterDatabaseQueueLengthGroupsData);
                        perfCounterData.Add(perfCounterDatabaseQueueLengthCallInfoData);
                        perfCounterData.Add(perfCounterDatabaseQueueLengthPersistentDataData);
                        perfCounterData.Add(perfCounterDatabaseQueueLengthChangeLogData);

                        // MultiInstance lets each counter hold named instances; this code only
                        // ever writes the "_Total" instance.
                        PerformanceCounterCategory.Create("valdaNo Call Queue Controller", "", PerformanceCounterCategoryType.MultiInstance, perfCounterData);
                    }
                    catch (Exception ex)
                    {
                        // Log exception...
                        Trace.Tracing.Default.TryLogException("QueueController::PerformanceInfo:Init:Error creating performance counters", ex);
                    }

                    // Create references to performance counters:
                    try
                    {
                        // Passing false for readOnly opens the counter writable, which works only
                        // for custom categories like this one; if a constructor throws, fields
                        // assigned before it keep their objects and the rest stay null, which the
                        // update loop tolerates.
                        PerfCounterCallsTotal = new PerformanceCounter("valdaNo Call Queue Controller", "Number of total calls", "_Total", false);
                        // Each opened counter object is traced right after creation, so the log
                        // shows how far this sequence got before any failure.
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PerformanceInfo:Init:Number of total calls", PerfCounterCallsTotal);
                        PerfCounterCallsPerMinute = new PerformanceCounter("valdaNo Call Queue Controller", "Number of calls per minute", "_Total", false);
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PerformanceInfo:Init:Number of calls per minute", PerfCounterCallsPerMinute);
                        PerfCounterCallsCount = new PerformanceCounter("valdaNo Call Queue Controller", "Number of calls", "_Total", false);
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PerformanceInfo:Init:Number of calls", PerfCounterCallsCount);
                        PerfCounterCallsQueuedCount = new PerformanceCounter("valdaNo Call Queue Controller", "Number of calls in queue", "_Total", false);
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PerformanceInfo:Init:Number of calls in queue", PerfCounterCallsQueuedCount);
                        PerfCounterCallsConnectedCount = new PerformanceCounter("valdaNo Call Queue Controller", "Number of connected calls", "_Total", false);
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PerformanceInfo:Init:Number of connected calls", PerfCounterCallsConnectedCount);
                        PerfCounterCallsLostCount = new PerformanceCounter("valdaNo Call Queue Controller", "Number of lost calls", "_Total", false);
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PerformanceInfo:Init:Number of lost calls", PerfCounterCallsLostCount);
                        PerfCounterCallsCallbackCount = new PerformanceCounter("valdaNo Call Queue Controller", "Number of callbacks waiting", "_Total", false);
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PerformanceInfo:Init:Number of callbacks waiting", PerfCounterCallsCallbackCount);
                        PerfCounterCallsVoicemailCount = new PerformanceCounter("valdaNo Call Queue Controller", "Number of calls to voicemail", "_Total", false);
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PerformanceInfo:Init:Number of calls to voicemail", PerfCounterCallsVoicemailCount);
                        PerfCounterQueuesCount = new PerformanceCounter("valdaNo Call Queue Controller", "Number of queues", "_Total", false);
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PerformanceInfo:Init:Number of queues", PerfCounterQueuesCount);
                        PerfCounterLicensedQueuesCount = new PerformanceCounter("valdaNo Call Queue Controller", "Number of licensed queues", "_Total", false);
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PerformanceInfo:Init:Number of licensed queues", PerfCounterLicensedQueuesCount);
                        PerfCounterWebRequestsPerSecondCount = new PerformanceCounter("valdaNo Call Queue Controller", "Number of web requests per second", "_Total", false);
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PerformanceInfo:Init:Number of web requests per second", PerfCounterWebRequestsPerSecondCount);
                        PerfCounterCachedWebRequestsPerSecondCount = new PerformanceCounter("valdaNo Call Queue Controller", "Number of cached web requests per second", "_Total", false);
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PerformanceInfo:Init:Number of cached web requests per second", PerfCounterCachedWebRequestsPerSecondCount);
                        PerfCounterDatabaseQueueLengthGroups = new PerformanceCounter("valdaNo Call Queue Controller", "Length of database queue for 'Groups' table", "_Total", false);
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PerformanceInfo:Init:Length of database queue for 'Groups' table", PerfCounterDatabaseQueueLengthGroups);
                        PerfCounterDatabaseQueueLengthCallInfo = new PerformanceCounter("valdaNo Call Queue Controller", "Length of database queue for 'CallInfo' table", "_Total", false);
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PerformanceInfo:Init:Length of database queue for 'CallInfo' table", PerfCounterDatabaseQueueLengthCallInfo);
                        PerfCounterDatabaseQueueLengthPersistentData = new PerformanceCounter("valdaNo Call Queue Controller", "Length of database queue for 'PersistentData' table", "_Total", false);
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PerformanceInfo:Init:Length of database queue for 'PersistentData' table", PerfCounterDatabaseQueueLengthPersistentData);
                        PerfCounterDatabaseQueueLengthChangeLog = new PerformanceCounter("valdaNo Call Queue Controller", "Length of database queue for 'ChangeLog' table", "_Total", false);
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PerformanceInfo:Init:Length of database queue for 'ChangeLog' table", PerfCounterDatabaseQueueLengthChangeLog);
                    }
                    catch (Exception ex)
                    {
                        // Log exception...
                        Trace.Tracing.Default.TryLogException("QueueController::PerformanceInfo:Init:Error creating reference to performance counters", ex);
                    }
                }
                // Only the value 2 prevents the thread from starting; counters created above then
                // keep the values they were opened with.
                if (Globals.PerformanceCountersDisabled != 2)
                {
                    // Start updating queue performance counter:
                    try
                    {
                        // Thread.Start throws if called twice, so the Unstarted check lets Init be
                        // called again without an error; a thread that has already ended is not
                        // restarted either.
                        if (UpdatePerformanceCountersThread.ThreadState.HasFlag(System.Threading.ThreadState.Unstarted))
                            UpdatePerformanceCountersThread.Start();
                    }
                    catch (Exception ex)
                    {
                        // Log exception...
                        Trace.Tracing.Default.TryLogException("QueueController::UserInfo:Constructor", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Log exception...
                Trace.Tracing.Default.TryLogException("QueueController::PerformanceInfo:Init:Error creating reference to performance counters", ex);
            }
            // Reached on every path, since all exceptions above are caught.
            Trace.Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::PerformanceInfo:Init");
        }

        /// <summary>
        /// Created once by the static initializer; as a background thread it does not keep the
        /// process alive at shutdown, and lowest priority keeps sampling from competing with call
        /// handling.
        /// </summary>
        private static readonly Thread UpdatePerformanceCountersThread = new Thread(UpdatePerformanceCounters) { IsBackground = true, Priority = ThreadPriority.Lowest };

        /// <summary>
        /// Thread body: each pass publishes queue figures, then samples process counters, then
        /// logs, and repeats until SleepOrExit returns true. The process counter objects live in
        /// the local counters dictionary across passes, which is what makes rate counters like "%
        /// Processor Time" return meaningful values after the first pass.
        /// </summary>
        public static void UpdatePerformanceCounters()
        {
            // Uses the WatchDog trace session rather than Default, so all per-pass output goes to
            // that session.
            Trace.Tracing.WatchDog.EnterThreadEx(Level.Message, "QueueController::PerformanceInfo:UpdatePerformanceCounters");
            // Filled lazily on the first pass; key is the process instance name and the flag says
            // whether to also read the .NET CLR memory and thread counters for it.
            Dictionary<string, bool> processes = null;
            // Case-insensitive keys so an instance name matches its entry regardless of letter
            // case; entries are added on demand and removed when their process disappears, so a
            // restarted process gets fresh counter objects.
            var counters = new Dictionary<string, List<PerformanceCounter>>(StringComparer.OrdinalIgnoreCase);
            // The loop body runs at least once before the first wait.
            do
            {
                // QUEUE PERFORMANCE COUNTERS:
                try
                {
                    // Both halves of a pass have their own try, so a failure publishing queue
                    // figures does not stop the system sampling below, and vice versa.
                    Trace.Tracing.WatchDog.LogMessage("QueueController::PerformanceInfo:UpdatePerformanceCounters:Updating queue performance counters");

                    // Handle performance counters:
                    if (PerfCounterCallsTotal != null)
                    {
                        // InstanceName is set to "_Total" on every pass before writing, so the
                        // value always lands on that instance even if something else changed it.
                        PerfCounterCallsTotal.InstanceName = "_Total";
                        // RawValue is a straight copy of the shared long: if
                        // PerfCounterAllCallsTotal holds 42, the counter shows 42 until the next
                        // pass.
                        PerfCounterCallsTotal.RawValue = Interlocked.Read(ref PerfCounterAllCallsTotal);
                    }
                    if (PerfCounterCallsPerMinute != null)
                    {
                        PerfCounterCallsPerMinute.InstanceName = "_Total";
                        PerfCounterCallsPerMinute.RawValue = Interlocked.Read(ref PerfCounterAllCallsPerMinute);
                    }
                    if (PerfCounterCallsCount != null)
                    {
                        PerfCounterCallsCount.InstanceName = "_Total";
                        PerfCounterCallsCount.RawValue = Interlocked.Read(ref PerfCounterAllCallsCount);
                    }
                    if (PerfCounterCallsQueuedCount != null)
                    {
                        PerfCounterCallsQueuedCount.InstanceName = "_Total";
                        PerfCounterCallsQueuedCount.RawValue = Interlocked.Read(ref PerfCounterAllCallsQueuedCount);
                    }
                    if (PerfCounterCallsConnectedCount != null)
                    {
                        PerfCounterCallsConnectedCount.InstanceName = "_Total";
                        PerfCounterCallsConnectedCount.RawValue = Interlocked.Read(ref PerfCounterAllCallsConnectedCount);
                    }
                    if (PerfCounterCallsLostCount != null)
                    {
                        PerfCounterCallsLostCount.InstanceName = "_Total";
                        PerfCounterCallsLostCount.RawValue = Interlocked.Read(ref PerfCounterAllCallsLostCount);
                    }
                    if (PerfCounterCallsCallbackCount != null)
                    {
                        PerfCounterCallsCallbackCount.InstanceName = "_Total";
                        PerfCounterCallsCallbackCount.RawValue = Interlocked.Read(ref PerfCounterAllCallsCallbackCount);
                    }
                    if (PerfCounterCallsVoicemailCount != null)
                    {
                        PerfCounterCallsVoicemailCount.InstanceName = "_Total";
                        PerfCounterCallsVoicemailCount.RawValue = Interlocked.Read(ref PerfCounterAllCallsVoicemailCount);
                    }
                    // Per-second figures are copied as given; no rate is computed here, so the
                    // counter shows whatever value the writers last stored.
                    if (PerfCounterWebRequestsPerSecondCount != null)
                    {
                        PerfCounterWebRequestsPerSecondCount.InstanceName = "_Total";
                        PerfCounterWebRequestsPerSecondCount.RawValue = Interlocked.Read(ref PerfCounterAllWebRequestsPerSecondCount);
                    }
                    if (PerfCounterCachedWebRequestsPerSecondCount != null)
                    {
                        PerfCounterCachedWebRequestsPerSecondCount.InstanceName = "_Total";
                        PerfCounterCachedWebRequestsPerSecondCount.RawValue = Interlocked.Read(ref PerfCounterAllCachedWebRequestsPerSecondCount);
                    }
                    // Database performance counters...
                    if (PerfCounterDatabaseQueueLengthGroups != null)
                    {
                        PerfCounterDatabaseQueueLengthGroups.InstanceName = "_Total";
                        PerfCounterDatabaseQueueLengthGroups.RawValue = Interlocked.Read(ref PerfCounterCurrentDatabaseQueueLengthGroups);
                    }
                    if (PerfCounterDatabaseQueueLengthCallInfo != null)
                    {
                        PerfCounterDatabaseQueueLengthCallInfo.InstanceName = "_Total";
                        PerfCounterDatabaseQueueLengthCallInfo.RawValue = Interlocked.Read(ref PerfCounterCurrentDatabaseQueueLengthCallInfo);
                    }
                    if (PerfCounterDatabaseQueueLengthPersistentData != null)
                    {
                        PerfCounterDatabaseQueueLengthPersistentData.InstanceName = "_Total";
                        PerfCounterDatabaseQueueLengthPersistentData.RawValue = Interlocked.Read(ref PerfCounterCurrentDatabaseQueueLengthPersistentData);
                    }
                    if (PerfCounterDatabaseQueueLengthChangeLog != null)
                    {
                        PerfCounterDatabaseQueueLengthChangeLog.InstanceName = "_Total";
                        PerfCounterDatabaseQueueLengthChangeLog.RawValue = Interlocked.Read(ref PerfCounterCurrentDatabaseQueueLengthChangeLog);
                    }

                    // Watch performance counters:
                    if (PerfCounterCallsTotal != null)
                        Trace.Tracing.WatchDog.LogLong(Level.Verbose, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Number of total calls", PerfCounterCallsTotal.RawValue);
                    if (PerfCounterCallsPerMinute != null)
                        Trace.Tracing.WatchDog.LogLong(Level.Verbose, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Number of calls per minute", PerfCounterCallsPerMinute.RawValue);
                    if (PerfCounterCallsCount != null)
                        Trace.Tracing.WatchDog.LogLong(Level.Verbose, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Number of calls", PerfCounterCallsCount.RawValue);
                    if (PerfCounterCallsQueuedCount != null)
                        Trace.Tracing.WatchDog.LogLong(Level.Verbose, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Number of calls in queue", PerfCounterCallsQueuedCount.RawValue);
                    if (PerfCounterCallsConnectedCount != null)
                        Trace.Tracing.WatchDog.LogLong(Level.Verbose, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Number of connected calls", PerfCounterCallsConnectedCount.RawValue);
                    if (PerfCounterCallsLostCount != null)
                        Trace.Tracing.WatchDog.LogLong(Level.Verbose, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Number of lost calls", PerfCounterCallsLostCount.RawValue);
                    if (PerfCounterCallsCallbackCount != null)
                        Trace.Tracing.WatchDog.LogLong(Level.Verbose, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Number of callbacks waiting", PerfCounterCallsCallbackCount.RawValue);
                    if (PerfCounterCallsVoicemailCount != null)
                        Trace.Tracing.WatchDog.LogLong(Level.Verbose, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Number of calls to voicemail", PerfCounterCallsVoicemailCount.RawValue);
                    if (PerfCounterWebRequestsPerSecondCount != null)
                        Trace.Tracing.WatchDog.LogLong(Level.Verbose, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Number of web requests per second", PerfCounterWebRequestsPerSecondCount.RawValue);
                    if (PerfCounterCachedWebRequestsPerSecondCount != null)
                        Trace.Tracing.WatchDog.LogLong(Level.Verbose, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Number of cached web requests per second", PerfCounterCachedWebRequestsPerSecondCount.RawValue);
                    if (PerfCounterDatabaseQueueLengthGroups != null)
                        Trace.Tracing.WatchDog.LogLong(Level.Verbose, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Length of database queue for 'Groups' table", PerfCounterDatabaseQueueLengthGroups.RawValue);
                    if (PerfCounterDatabaseQueueLengthCallInfo != null)
                        Trace.Tracing.WatchDog.LogLong(Level.Verbose, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Length of database queue for 'CallInfo' table", PerfCounterDatabaseQueueLengthCallInfo.RawValue);
                    if (PerfCounterDatabaseQueueLengthPersistentData != null)
                        Trace.Tracing.WatchDog.LogLong(Level.Verbose, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Length of database queue for 'PersistentData' table", PerfCounterDatabaseQueueLengthPersistentData.RawValue);
                    if (PerfCounterDatabaseQueueLengthChangeLog != null)
                        Trace.Tracing.WatchDog.LogLong(Level.Verbose, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Length of database queue for 'ChangeLog' table", PerfCounterDatabaseQueueLengthChangeLog.RawValue);

                    // Watches take the shared longs directly, so they appear in the trace even
                    // when the counter objects are null or Init skipped their creation.
                    Trace.Tracing.WatchDog.WatchLong(Level.Message, "Calls", PerfCounterAllCallsCount);
                    Trace.Tracing.WatchDog.WatchLong(Level.Message, "Calls in queue", PerfCounterAllCallsQueuedCount);
                    Trace.Tracing.WatchDog.WatchLong(Level.Message, "Calls connected", PerfCounterAllCallsConnectedCount);
                    Trace.Tracing.WatchDog.WatchLong(Level.Message, "Calls lost", PerfCounterAllCallsLostCount);
                    Trace.Tracing.WatchDog.WatchLong(Level.Message, "Voicemails", PerfCounterAllCallsVoicemailCount);
                    Trace.Tracing.WatchDog.WatchLong(Level.Message, "Web requests per second", PerfCounterAllWebRequestsPerSecondCount);
                    Trace.Tracing.WatchDog.WatchLong(Level.Message, "Cached web requests per second", PerfCounterAllCachedWebRequestsPerSecondCount);
                    Trace.Tracing.WatchDog.WatchLong(Level.Message, "Database queue for 'Groups' table", PerfCounterCurrentDatabaseQueueLengthGroups);
                    Trace.Tracing.WatchDog.WatchLong(Level.Message, "Database queue for 'CallInfo' table", PerfCounterCurrentDatabaseQueueLengthCallInfo);
                    Trace.Tracing.WatchDog.WatchLong(Level.Message, "Database queue for 'PersistentData' table", PerfCounterCurrentDatabaseQueueLengthPersistentData);
                    Trace.Tracing.WatchDog.WatchLong(Level.Message, "Database queue for 'ChangeLog' table", PerfCounterCurrentDatabaseQueueLengthChangeLog);
                }
                catch (Exception ex)
                {
                    // Log exception...
                    Trace.Tracing.WatchDog.TryLogException("QueueController::PerformanceInfo:UpdatePerformanceCounters", ex);
                }

                // SYSTEM PERFORMANCE COUNTERS:
                try
                {
                    // System sampling runs regardless of Globals.PerformanceCountersDisabled,
                    // since it does not depend on the custom category.
                    Trace.Tracing.WatchDog.LogMessage("QueueController::PerformanceInfo:UpdatePerformanceCounters:Updating system performance counters");

                    // Initialize system performance counters:
                    if (processes == null)
                    {
                        // "Total" is a special key for machine-wide processor time; the other keys
                        // are process instance names, and entries with true also get the .NET CLR
                        // counters, which only exist for managed processes.
                        processes = new Dictionary<string, bool> { { "Total", false }, { "PriviTro", true }, { "IpPbxCDSService", true }, { "IpPbxGate", true }, { "IpPbxSrv", true }, { "IpPbxMEM", true }, { "SQLServr", false }, { "ClMgr", true } };
                    }
                    // Runs every pass but only builds counters for keys not yet present, so a
                    // process that stopped and was removed below is tried again on the next pass.
                    foreach (var process in processes)
                    {
                        // Per-process try, so one failing construction leaves that key absent and
                        // it is retried on the next pass, while other processes are still handled.
                        try
                        {
                            // Existing entries are kept because their objects hold the previous
                            // sample that "% Processor Time" needs to compute a rate; recreating
                            // them every pass would make NextValue keep returning 0.
                            if (counters.ContainsKey(process.Key)) continue;
                            // The list order is the index contract used below: 0 CPU, 1 working
                            // set, 2 private bytes, 3 virtual bytes, 4 handles, 5 threads, then
                            // for managed processes 6 .NET heap, 7 to 9 the generation heaps, 10
                            // logical threads.
                            List<PerformanceCounter> values = new List<PerformanceCounter>();
                            // "Total" reads the Processor category instead of Process, so its list
                            // has only index 0, which is why every later read past index 0 is
                            // guarded by the key check.
                            if (process.Key == "Total")
                                values.Add(new PerformanceCounter("Processor", "% Processor Time", "_Total"));
                            else
                            {
                                values.Add(new PerformanceCounter("Process", "% Processor Time", process.Key));
                                values.Add(new PerformanceCounter("Process", "Working Set", process.Key));
                                values.Add(new PerformanceCounter("Process", "Private Bytes", process.Key));
                                values.Add(new PerformanceCounter("Process", "Virtual Bytes", process.Key));
                                values.Add(new PerformanceCounter("Process", "Handle Count", process.Key));
                                values.Add(new PerformanceCounter("Process", "Thread Count", process.Key));
                                // Unmanaged entries end after index 5, so reading indexes 6 to 10
                                // for them would be out of range; the same flag guards those reads
                                // below.
                                if (process.Value)
                                    values.Add(new PerformanceCounter(".NET CLR Memory", "# Bytes in All Heaps", process.Key));
                                if (process.Value)
                                    values.Add(new PerformanceCounter(".NET CLR Memory", "Gen 0 Heap Size", process.Key));
                                if (process.Value)
                                    values.Add(new PerformanceCounter(".NET CLR Memory", "Gen 1 Heap Size", process.Key));
                                if (process.Value)
                                    values.Add(new PerformanceCounter(".NET CLR Memory", "Gen 2 Heap Size", process.Key));
                                if (process.Value)
                                    values.Add(new PerformanceCounter(".NET CLR LocksAndThreads", "# of current logical Threads", process.Key));
                            }
                            // Stored only after every counter for the process was constructed, so
                            // a partial list never reaches the reading loop.
                            counters[process.Key] = values;
                        }
                        catch (Exception ex)
                        {
                            Trace.Tracing.WatchDog.TryLogException("QueueController::PerformanceInfo:UpdatePerformanceCounters", ex);
                        }
                    }
                    // The table is rebuilt each pass purely for the overview log entry and is
                    // disposed after logging.
                    DataTable table = new DataTable();
                    table.Columns.Add("Process", typeof(string));
                    table.Columns.Add("CPU", typeof(string));
                    table.Columns.Add("Memory (working set)", typeof(string));
                    table.Columns.Add("Memory (private)", typeof(string));
                    table.Columns.Add("Memory (virtual)", typeof(string));
                    // Handles and thread columns are floats; the others are preformatted strings
                    // with units, which is what ends up in the public snapshot fields.
                    table.Columns.Add("Handles", typeof(float));
                    table.Columns.Add("Threads", typeof(float));
                    table.Columns.Add("Memory (.Net heap)", typeof(string));
                    table.Columns.Add("Memory (Gen0 heap)", typeof(string));
                    table.Columns.Add("Memory (Gen1 heap)", typeof(string));
                    table.Columns.Add("Memory (Gen2 heap)", typeof(string));
                    table.Columns.Add("Threads (managed)", typeof(float));
                    // Keys to drop are collected and removed after the loop, since removing
                    // entries from a dictionary while enumerating it would throw.
                    var terminated = new List<string>();
                    foreach (var counter in counters)
                    {
                        // Per-process try: a process that has exited makes NextValue throw
                        // InvalidOperationException, which only marks it for removal, while other
                        // errors are logged and the entry is kept.
                        try
                        {
                            Trace.Tracing.WatchDog.LogString(Level.Verbose, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Getting performance values for process", counter.Key);

                            // Calculate new performance counter values for the current process...
                            DataRow row = table.NewRow();
                            // For "Total" this is machine-wide processor time; for a process it
                            // can exceed 100 on machines with several cores, since process CPU is
                            // summed over cores.
                            float cpu = (float)counter.Value[0].NextValue();
                            // Bytes are divided twice by 1024 to get megabytes: 524288000 bytes
                            // becomes 500 MB; "Total" has no memory counters and gets 0.
                            float memoryWorkingSet = (counter.Key != "Total") ? (counter.Value[1].NextValue() / 1024.0f / 1024.0f) : 0.0f;
                            float memoryPrivate = (counter.Key != "Total") ? (counter.Value[2].NextValue() / 1024.0f / 1024.0f) : 0.0f;
                            float memoryVirtual = (counter.Key != "Total") ? (counter.Value[3].NextValue() / 1024.0f / 1024.0f) : 0.0f;
                            float handles = (counter.Key != "Total") ? (counter.Value[4].NextValue()) : 0.0f;
                            float threads = (counter.Key != "Total") ? (counter.Value[5].NextValue()) : 0.0f;
                            // The extra CLR reads need both conditions: not "Total" and a process
                            // flagged as managed; otherwise the value stays 0 and is not shown.
                            float memoryNet = (counter.Key != "Total" && processes[counter.Key]) ? (counter.Value[6].NextValue() / 1024.0f / 1024.0f) : 0.0f;
                            float memoryGen0 = (counter.Key != "Total" && processes[counter.Key]) ? (counter.Value[7].NextValue() / 1024.0f / 1024.0f) : 0.0f;
                            float memoryGen1 = (counter.Key != "Total" && processes[counter.Key]) ? (counter.Value[8].NextValue() / 1024.0f / 1024.0f) : 0.0f;
                            float memoryGen2 = (counter.Key != "Total" && processes[counter.Key]) ? (counter.Value[9].NextValue() / 1024.0f / 1024.0f) : 0.0f;
                            float threadsNet = (counter.Key != "Total" && processes[counter.Key]) ? (counter.Value[10].NextValue()) : 0.0f;
                            row["Process"] = counter.Key;
                            // Math.Truncate drops the fraction rather than rounding, so 12.9
                            // becomes "12 %" and 499.99 MB becomes "499 MB".
                            row["CPU"] = $"{Math.Truncate(cpu)} %";
                            row["Memory (working set)"] = $"{Math.Truncate(memoryWorkingSet)} MB";
                            row["Memory (private)"] = $"{Math.Truncate(memoryPrivate)} MB";
                            row["Memory (virtual)"] = $"{Math.Truncate(memoryVirtual)} MB";
                            row["Handles"] = Math.Truncate(handles);
                            row["Threads"] = Math.Truncate(threads);
                            // Unmanaged processes get an empty string in the CLR memory columns
                            // instead of "0 MB", so the table does not suggest a real zero
                            // reading.
                            row["Memory (.Net heap)"] = (processes[counter.Key]) ? $"{Math.Truncate(memoryNet)} MB" : string.Empty;
                            row["Memory (Gen0 heap)"] = (processes[counter.Key]) ? $"{Math.Truncate(memoryGen0)} MB" : string.Empty;
                            row["Memory (Gen1 heap)"] = (processes[counter.Key]) ? $"{Math.Truncate(memoryGen1)} MB" : string.Empty;
                            row["Memory (Gen2 heap)"] = (processes[counter.Key]) ? $"{Math.Truncate(memoryGen2)} MB" : string.Empty;
                            // Stored without truncation, unlike Handles and Threads, and as 0 for
                            // unmanaged processes and "Total".
                            row["Threads (managed)"] = threadsNet;
                            table.Rows.Add(row);

                            // Only this one process feeds the watches, the public snapshot fields
                            // and the memory check; other processes only appear in the table.
                            if (counter.Key == "PriviTro")
                            {
                                Trace.Tracing.WatchDog.WatchFloat(Level.Message, "CPU", cpu);
                                Trace.Tracing.WatchDog.WatchFloat(Level.Message, "Memory (working set)", memoryWorkingSet);
                                Trace.Tracing.WatchDog.WatchFloat(Level.Message, "Memory (private)", memoryPrivate);
                                Trace.Tracing.WatchDog.WatchFloat(Level.Message, "Memory (virtual)", memoryVirtual);
                                Trace.Tracing.WatchDog.WatchFloat(Level.Message, "Handles", handles);
                                Trace.Tracing.WatchDog.WatchFloat(Level.Message, "Threads", threads);
                                Trace.Tracing.WatchDog.WatchFloat(Level.Message, "Memory (.Net heap)", memoryNet);
                                Trace.Tracing.WatchDog.WatchFloat(Level.Message, "Memory (Gen0 heap)", memoryGen0);
                                Trace.Tracing.WatchDog.WatchFloat(Level.Message, "Memory (Gen1 heap)", memoryGen1);
                                Trace.Tracing.WatchDog.WatchFloat(Level.Message, "Memory (Gen2 heap)", memoryGen2);
                                Trace.Tracing.WatchDog.WatchFloat(Level.Message, "Threads (managed)", threadsNet);
                                // Update performance info for client...
                                CPU = (string)row["CPU"];
                                MemoryWorkingSet = (string)row["Memory (working set)"];
                                MemoryPrivate = (string)row["Memory (private)"];
                                MemoryVirtual = (string)row["Memory (virtual)"];
                                Handles = (float)row["Handles"];
                                Threads = (float)row["Threads"];
                                MemoryNet = (string)row["Memory (.Net heap)"];
                                MemoryGen0 = (string)row["Memory (Gen0 heap)"];
                                MemoryGen1 = (string)row["Memory (Gen1 heap)"];
                                MemoryGen2 = (string)row["Memory (Gen2 heap)"];
                                ThreadsNet = (float)row["Threads (managed)"];

                                // Schedule a restart when memory consumption is excessive:
                                if (memoryWorkingSet > Globals.MaxMemoryBeforeTerminationThresholdInMB)
                                    QueueInfo.RestartAtMidnight = true;
                            }
                            // Written only when the whole process entry succeeded, so a missing
                            // "Update completed" line for a key points to an exception in this
                            // block.
                            Trace.Tracing.WatchDog.LogString(Level.Verbose, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Update completed", counter.Key);
                        }
                        catch (InvalidOperationException)
                        {
                            // Process is not running anymore, remove counters for this process...
                            terminated.Add(counter.Key);
                        }
                        catch (Exception ex)
                        {
                            // Log exception...
                            Trace.Tracing.WatchDog.TryLogException("QueueController::PerformanceInfo:UpdatePerformanceCounters", ex);
                        }
                    }
                    // Removed entries are rebuilt by the creation loop on the next pass, which
                    // also picks up a process that was restarted under the same name.
                    foreach (var key in terminated)
                        counters.Remove(key);
                    // Logged even when some rows failed, so the table can hold fewer rows than the
                    // counters dictionary had.
                    Trace.Tracing.WatchDog.LogDataTable(Level.Message, "QueueController::PerformanceInfo:UpdatePerformanceCounters:Performance counters overview", table);
                    table.Dispose();
                    // Thread and lock tables are only logged when WatchDog tracing is Verbose or
                    // Debug or lock tracing is on; otherwise both are emptied on every pass.
                    if (Trace.Tracing.WatchDog.Level.IsOneOf(Level.Verbose, Level.Debug) || Trace.Tracing.Locks)
                    {
                        // The counts are in the message text and also watched, so they are visible
                        // both per pass and as a watch value.
                        Trace.Tracing.WatchDog.LogDictionary(Level.Message, $"QueueController::PerformanceInfo:UpdatePerformanceCounters:Running threads {Trace.TracingExtensionMethods.ThreadTable.Count}", Trace.TracingExtensionMethods.ThreadTable);
                        Trace.Tracing.WatchDog.WatchInt(Level.Verbose, "Running threads", Trace.TracingExtensionMethods.ThreadTable.Count);
                        Trace.Tracing.WatchDog.LogDictionary(Level.Message, $"QueueController::PerformanceInfo:UpdatePerformanceCounters:Acquired locks {SharedExtensions.WaitHandlesExtensionMethods.LocksTable.Count}", SharedExtensions.WaitHandlesExtensionMethods.LocksTable);
                        Trace.Tracing.WatchDog.WatchInt(Level.Verbose, "Acquired locks", SharedExtensions.WaitHandlesExtensionMethods.LocksTable.Count);
                    }
                    else
                    {
                        Trace.TracingExtensionMethods.ThreadTable.Clear();
                        SharedExtensions.WaitHandlesExtensionMethods.LocksTable.Clear();
                    }
                    // Lock tracking is switched to follow Tracing.Locks on every pass, so changing
                    // that setting at run time takes effect within one pass.
                    SharedExtensions.WaitHandlesExtensionMethods.TraceLocks = Trace.Tracing.Locks;
                }
                catch (Exception ex)
                {
                    // Log exception...
                    Trace.Tracing.WatchDog.TryLogException("QueueController::PerformanceInfo:UpdatePerformanceCounters", ex);
                }
                // Written after both halves of the pass, whether or not either one failed.
                Trace.Tracing.WatchDog.LogMessage("QueueController::PerformanceInfo:UpdatePerformanceCounters:Updating system performance counters");
            }
            while (!Thread.CurrentThread.SleepOrExit(5000));

            Trace.Tracing.WatchDog.LeaveThreadEx(Level.Message, "QueueController::PerformanceInfo:UpdatePerformanceCounters");
        }

        /// <summary>
        /// Disposes the writable counter objects and deletes the custom category; there is no
        /// matching stop for the update thread here. Once the category is gone, a later Init has to
        /// create it again before the counters can be opened.
        /// </summary>
        public static void Dispose()
        {
            // Traced as "Destructor" though this is an ordinary static method that callers must
            // invoke explicitly.
            Trace.Tracing.Default.EnterMethod(Level.Verbose, "QueueController::PerformanceInfo:Destructor");
            // All steps share one try, so an exception from any Dispose call skips the remaining
            // ones and the category deletion, and is only logged.
            try
            {
                // Terminate performance counter classes:
                if (PerfCounterCallsCount != null) PerfCounterCallsCount.Dispose();
                if (PerfCounterCallsQueuedCount != null) PerfCounterCallsQueuedCount.Dispose();
                if (PerfCounterCallsConnectedCount != null) PerfCounterCallsConnectedCount.Dispose();
                if (PerfCounterCallsLostCount != null) PerfCounterCallsLostCount.Dispose();
                if (PerfCounterCallsCallbackCount != null) PerfCounterCallsCallbackCount.Dispose();
                if (PerfCounterCallsVoicemailCount != null) PerfCounterCallsVoicemailCount.Dispose();
                if (PerfCounterWebRequestsPerSecondCount != null) PerfCounterWebRequestsPerSecondCount.Dispose();
                if (PerfCounterCachedWebRequestsPerSecondCount != null) PerfCounterCachedWebRequestsPerSecondCount.Dispose();
                if (PerfCounterDatabaseQueueLengthGroups != null) PerfCounterDatabaseQueueLengthGroups.Dispose();
                if (PerfCounterDatabaseQueueLengthCallInfo != null) PerfCounterDatabaseQueueLengthCallInfo.Dispose();
                if (PerfCounterDatabaseQueueLengthPersistentData != null) PerfCounterDatabaseQueueLengthPersistentData.Dispose();
                if (PerfCounterDatabaseQueueLengthChangeLog != null) PerfCounterDatabaseQueueLengthChangeLog.Dispose();

                // Remove performance counter categories:
                Trace.Tracing.Default.LogMessage("QueueController::PerformanceInfo:Destructor:Removing performance counters from system");
                // Deleting the category, like creating it in Init, needs administrator rights;
                // without them the exception is logged and the category stays registered.
                if (PerformanceCounterCategory.Exists("valdaNo Call Queue Controller"))
                    PerformanceCounterCategory.Delete("valdaNo Call Queue Controller");
            }
            catch (Exception ex)
            {
                // Log exception...
                Trace.Tracing.Default.TryLogException("QueueController::PerformanceInfo:Destructor", ex);
            }
            // Reached on every path, since the catch above does not rethrow.
            Trace.Tracing.Default.LeaveMethod(Level.Verbose, "QueueController::PerformanceInfo:Destructor");
        }

        #endregion

    }
}
