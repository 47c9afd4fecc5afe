using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Extensions;
using Gurock.SmartInspect;
using PlugInInterface.Enums;
using SharedExtensions;
using Trace;

namespace PriviTro
{
    /// <summary>
    /// A class to manage statistics of agents and queues
    /// </summary>
    public static class StatisticInfo
    {
        /// <summary>
        /// The Data-Table to store the statistics-information
        /// </summary>
        public static readonly DataTable StatisticsTable;

        // Background thread checking and synchronizing the statistics
        private static readonly Thread CheckStatisticsThread = new Thread(CheckStatistics)
        {
            IsBackground = true,
            Priority = ThreadPriority.BelowNormal
        };

        // Reader-Writer lock used for all writes to the statistics and reads from the statistics
        private static readonly KeyValuePair<ReaderWriterLockSlim, string> LockStatistics =
            new KeyValuePair<ReaderWriterLockSlim, string>(
                new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion), nameof(LockStatistics));

        /// <summary>
        /// Static Constructor for StatisticInfo class
        /// </summary>
        static StatisticInfo()
        {
            // Initialize the table
            StatisticsTable = new DataTable("Statistics");

            // Trace Informations
            Tracing.Default.EnterMethod(Level.Verbose, "QueueController::StatisticInfo:Constructor");

            // Case-insensitive comparisons apply to Select filters, such as Name = '...' and LIKE,
            // and to sort order.
            StatisticsTable.CaseSensitive = false;

            // Initialize columns
            StatisticsTable.Columns.Add("ID", typeof(string)).DefaultValue = string.Empty;
            StatisticsTable.Columns.Add("Name", typeof(string)).DefaultValue = string.Empty;
            StatisticsTable.Columns.Add("Type", typeof(StatisticType)).DefaultValue = StatisticType.Queue;

            // The default interval is the latest date, so a row added without an interval is never
            // removed by the age checks in CheckStatistics.
            StatisticsTable.Columns.Add("Interval", typeof(DateTime)).DefaultValue = DateTime.MaxValue;

            // IntervalInMs mirrors Interval as milliseconds since the Unix epoch and is set
            // together with it.
            StatisticsTable.Columns.Add("IntervalInMs", typeof(double)).DefaultValue = 0;
            // IntervalType selects the interval length in hours and the retention rule used in
            // CheckStatistics.
            StatisticsTable.Columns.Add("IntervalType", typeof(StatisticInterval)).DefaultValue = StatisticInterval.Day;

            // Counters are incremented by SetStatisticalValue with Increment. The value must stay
            // an int, because Increment casts it before adding one.
            StatisticsTable.Columns.Add("CountCalls", typeof(int)).DefaultValue = 0;
            StatisticsTable.Columns.Add("CountConnected", typeof(int)).DefaultValue = 0;
            StatisticsTable.Columns.Add("CountTimeout", typeof(int)).DefaultValue = 0;
            StatisticsTable.Columns.Add("CountRejected", typeof(int)).DefaultValue = 0;
            StatisticsTable.Columns.Add("CountBusy", typeof(int)).DefaultValue = 0;
            StatisticsTable.Columns.Add("CountLost", typeof(int)).DefaultValue = 0;
            StatisticsTable.Columns.Add("CountDropped", typeof(int)).DefaultValue = 0;
            StatisticsTable.Columns.Add("CountAborted", typeof(int)).DefaultValue = 0;
            StatisticsTable.Columns.Add("CountVoicemail", typeof(int)).DefaultValue = 0;
            StatisticsTable.Columns.Add("CountLoggedOff", typeof(int)).DefaultValue = 0;
            StatisticsTable.Columns.Add("CountTransferred", typeof(int)).DefaultValue = 0;
            StatisticsTable.Columns.Add("CountCallback", typeof(int)).DefaultValue = 0;

            // Every time key comes as a group of TimeSpan and seconds columns for the sum, min,
            // max and average, plus a count. Recalculate builds the column names from the key, so
            // a new key needs all nine columns with these exact prefixes.
            StatisticsTable.Columns.Add("WaitingTime", typeof(TimeSpan)).DefaultValue = TimeSpan.Zero;
            StatisticsTable.Columns.Add("WaitingTimeInSeconds", typeof(double)).DefaultValue = 0;
            StatisticsTable.Columns.Add("MinWaitingTime", typeof(TimeSpan)).DefaultValue = TimeSpan.Zero;
            StatisticsTable.Columns.Add("MinWaitingTimeInSeconds", typeof(double)).DefaultValue = 0;
            StatisticsTable.Columns.Add("MaxWaitingTime", typeof(TimeSpan)).DefaultValue = TimeSpan.Zero;
            StatisticsTable.Columns.Add("MaxWaitingTimeInSeconds", typeof(double)).DefaultValue = 0;
            StatisticsTable.Columns.Add("AverageWaitingTime", typeof(TimeSpan)).DefaultValue = TimeSpan.Zero;
            StatisticsTable.Columns.Add("AverageWaitingTimeInSeconds", typeof(double)).DefaultValue = 0;
            StatisticsTable.Columns.Add("CountAverageWaitingTime", typeof(int)).DefaultValue = 0;

            StatisticsTable.Columns.Add("CallingTime", typeof(TimeSpan)).DefaultValue = TimeSpan.Zero;
            StatisticsTable.Columns.Add("CallingTimeInSeconds", typeof(double)).DefaultValue = 0;
            // Init resets a missing MinCallingTime to zero rather than to this default.
            // Recalculate treats zero as "no sample yet".
            StatisticsTable.Columns.Add("MinCallingTime", typeof(TimeSpan)).DefaultValue = TimeSpan.MaxValue;
            StatisticsTable.Columns.Add("MinCallingTimeInSeconds", typeof(double)).DefaultValue = 0;
            StatisticsTable.Columns.Add("MaxCallingTime", typeof(TimeSpan)).DefaultValue = TimeSpan.Zero;
            StatisticsTable.Columns.Add("MaxCallingTimeInSeconds", typeof(double)).DefaultValue = 0;
            StatisticsTable.Columns.Add("AverageCallingTime", typeof(TimeSpan)).DefaultValue = TimeSpan.Zero;
            StatisticsTable.Columns.Add("AverageCallingTimeInSeconds", typeof(double)).DefaultValue = 0;
            StatisticsTable.Columns.Add("CountAverageCallingTime", typeof(int)).DefaultValue = 0;

            // This column has no default, so a row must get its own list when it is created.
            StatisticsTable.Columns.Add("AssignedUsers", typeof(ListEx<string>));
            // A pipe-joined copy of AssignedUsers, kept as a plain string so that filter
            // expressions can search it.
            StatisticsTable.Columns.Add("AssignedUsersAsString", typeof(string)).DefaultValue = string.Empty;

            // Trace Informations
            Tracing.Default.LeaveMethod(Level.Verbose, "QueueController::StatisticInfo:Constructor");
        }

        /// <summary>
        /// Initialize the StatisticInfo module
        /// </summary>
        /// <param name="Initial">Should the global statistics be loaded first</param>
        public static void Init(bool Initial = false)
        {
            // Trace Informations
            Tracing.Default.EnterThreadEx(Level.Message, "QueueController::StatisticInfo:Init");
            // Init may run more than once. Only the call with Initial set clears the table and
            // loads the global copy, and later calls only merge the local file and repair rows.
            Tracing.Default.LogMessage("QueueController::StatisticInfo:Init:Initializing statistics module");

            // Load or repair failures are only logged, and the module still starts its checking
            // thread below with whatever rows it holds.
            try
            {
                // Is it the initial start
                if (Initial)
                {
                    // Use a lock with the lockmanager for parallel thread access control
                    using (new Lock(LockStatistics, LockType.Writer, true))
                    {
                        // Clear the statistics table
                        StatisticsTable.Clear();

                        // Read initial statistics
                        StatisticsTable.TryReadXml(CDSInfo.DownloadGlobalConfigBinaryItem("Statistics", "Statistics.xml"), "QueueController::StatisticInfo:Init");
                    }
                }

                // Get the path for the local config file
                string ConfigFilename = Path.Combine(Application.StartupPath, "Config", "Statistics", "Statistics.xml");

                // Check if the config file exists
                if (File.Exists(ConfigFilename))
                {
                    // Use a lock with the lockmanager for parallel thread access control
                    using (new Lock(LockStatistics, LockType.Writer, true))
                    {
                        // Load statistics from local config
                        StatisticsTable.ReadXml(ConfigFilename);
                    }
                }

                // Use a lock with the lockmanager for parallel thread access control
                using (new Lock(LockStatistics, LockType.Writer, true))
                {
                    // Iterate over all rows to check the statistics
                    foreach (DataRow QueueStatisticRow in StatisticsTable.Select())
                    {
                        // Are the column types OK, if not initialise them
                        if (QueueStatisticRow["ID"] == DBNull.Value || !(QueueStatisticRow["ID"] is string))
                            QueueStatisticRow["ID"] = string.Empty;
                        // Each column is reset to a neutral value when it is DBNull or has the
                        // wrong runtime type. This lets the later casts in SetStatisticalValue and
                        // CheckStatistics run without throwing on loaded data.
                        if (QueueStatisticRow["Name"] == DBNull.Value || !(QueueStatisticRow["Name"] is string))
                            QueueStatisticRow["Name"] = string.Empty;
                        // Any loaded value that is not a string, including a value already typed
                        // as StatisticType, is reset to None and then reclassified from the ID
                        // below.
                        if (QueueStatisticRow["Type"] == DBNull.Value || !(QueueStatisticRow["Type"] is string))
                            QueueStatisticRow["Type"] = StatisticType.None;

                        // Loaded rows without a valid interval get the earliest date.
                        // CheckStatistics then treats them as older than the retention limit and
                        // deletes them on its next cleanup pass.
                        if (QueueStatisticRow["Interval"] == DBNull.Value || !(QueueStatisticRow["Interval"] is DateTime))
                            QueueStatisticRow["Interval"] = DateTime.MinValue;

                        if (QueueStatisticRow["IntervalInMs"] == DBNull.Value || !(QueueStatisticRow["IntervalInMs"] is double))
                            QueueStatisticRow["IntervalInMs"] = 0;
                        // Values that are not of the interval enum type fall back to the day interval.
                        if (QueueStatisticRow["IntervalType"] == DBNull.Value || !(QueueStatisticRow["IntervalType"] is StatisticInterval))
                            QueueStatisticRow["IntervalType"] = StatisticInterval.Day;

                        if (QueueStatisticRow["CountCalls"] == DBNull.Value || !(QueueStatisticRow["CountCalls"] is int))
                            QueueStatisticRow["CountCalls"] = 0;
                        if (QueueStatisticRow["CountConnected"] == DBNull.Value || !(QueueStatisticRow["CountConnected"] is int))
                            QueueStatisticRow["CountConnected"] = 0;
                        if (QueueStatisticRow["CountTimeout"] == DBNull.Value || !(QueueStatisticRow["CountTimeout"] is int))
                            QueueStatisticRow["CountTimeout"] = 0;
                        if (QueueStatisticRow["CountRejected"] == DBNull.Value || !(QueueStatisticRow["CountRejected"] is int))
                            QueueStatisticRow["CountRejected"] = 0;
                        if (QueueStatisticRow["CountBusy"] == DBNull.Value || !(QueueStatisticRow["CountBusy"] is int))
                            QueueStatisticRow["CountBusy"] = 0;
                        if (QueueStatisticRow["CountLost"] == DBNull.Value || !(QueueStatisticRow["CountLost"] is int))
                            QueueStatisticRow["CountLost"] = 0;
                        if (QueueStatisticRow["CountDropped"] == DBNull.Value || !(QueueStatisticRow["CountDropped"] is int))
                            QueueStatisticRow["CountDropped"] = 0;
                        if (QueueStatisticRow["CountAborted"] == DBNull.Value || !(QueueStatisticRow["CountAborted"] is int))
                            QueueStatisticRow["CountAborted"] = 0;
                        if (QueueStatisticRow["CountVoicemail"] == DBNull.Value || !(QueueStatisticRow["CountVoicemail"] is int))
                            QueueStatisticRow["CountVoicemail"] = 0;
                        if (QueueStatisticRow["CountLoggedOff"] == DBNull.Value || !(QueueStatisticRow["CountLoggedOff"] is int))
                            QueueStatisticRow["CountLoggedOff"] = 0;
                        if (QueueStatisticRow["CountTransferred"] == DBNull.Value || !(QueueStatisticRow["CountTransferred"] is int))
                            QueueStatisticRow["CountTransferred"] = 0;
                        if (QueueStatisticRow["CountCallback"] == DBNull.Value || !(QueueStatisticRow["CountCallback"] is int))
                            QueueStatisticRow["CountCallback"] = 0;

                        if (QueueStatisticRow["WaitingTime"] == DBNull.Value || !(QueueStatisticRow["WaitingTime"] is TimeSpan))
                            QueueStatisticRow["WaitingTime"] = TimeSpan.Zero;
                        if (QueueStatisticRow["WaitingTimeInSeconds"] == DBNull.Value || !(QueueStatisticRow["WaitingTimeInSeconds"] is double))
                            QueueStatisticRow["WaitingTimeInSeconds"] = 0;
                        if (QueueStatisticRow["MinWaitingTime"] == DBNull.Value || !(QueueStatisticRow["MinWaitingTime"] is TimeSpan))
                            QueueStatisticRow["MinWaitingTime"] = TimeSpan.Zero;
                        if (QueueStatisticRow["MinWaitingTimeInSeconds"] == DBNull.Value || !(QueueStatisticRow["MinWaitingTimeInSeconds"] is double))
                            QueueStatisticRow["MinWaitingTimeInSeconds"] = 0;
                        if (QueueStatisticRow["MaxWaitingTime"] == DBNull.Value || !(QueueStatisticRow["MaxWaitingTime"] is TimeSpan))
                            QueueStatisticRow["MaxWaitingTime"] = TimeSpan.Zero;
                        if (QueueStatisticRow["MaxWaitingTimeInSeconds"] == DBNull.Value || !(QueueStatisticRow["MaxWaitingTimeInSeconds"] is double))
                            QueueStatisticRow["MaxWaitingTimeInSeconds"] = 0;
                        if (QueueStatisticRow["AverageWaitingTime"] == DBNull.Value || !(QueueStatisticRow["AverageWaitingTime"] is TimeSpan))
                            QueueStatisticRow["AverageWaitingTime"] = TimeSpan.Zero;
                        if (QueueStatisticRow["AverageWaitingTimeInSeconds"] == DBNull.Value || !(QueueStatisticRow["AverageWaitingTimeInSeconds"] is double))
                            QueueStatisticRow["AverageWaitingTimeInSeconds"] = 0;
                        if (QueueStatisticRow["CountAverageWaitingTime"] == DBNull.Value || !(QueueStatisticRow["CountAverageWaitingTime"] is int))
                            QueueStatisticRow["CountAverageWaitingTime"] = 0;

                        if (QueueStatisticRow["CallingTime"] == DBNull.Value || !(QueueStatisticRow["CallingTime"] is TimeSpan))
                            QueueStatisticRow["CallingTime"] = TimeSpan.Zero;
                        if (QueueStatisticRow["CallingTimeInSeconds"] == DBNull.Value || !(QueueStatisticRow["CallingTimeInSeconds"] is double))
                            QueueStatisticRow["CallingTimeInSeconds"] = 0;
                        if (QueueStatisticRow["MinCallingTime"] == DBNull.Value || !(QueueStatisticRow["MinCallingTime"] is TimeSpan))
                            QueueStatisticRow["MinCallingTime"] = TimeSpan.Zero;
                        if (QueueStatisticRow["MinCallingTimeInSeconds"] == DBNull.Value || !(QueueStatisticRow["MinCallingTimeInSeconds"] is double))
                            QueueStatisticRow["MinCallingTimeInSeconds"] = 0;
                        if (QueueStatisticRow["MaxCallingTime"] == DBNull.Value || !(QueueStatisticRow["MaxCallingTime"] is TimeSpan))
                            QueueStatisticRow["MaxCallingTime"] = TimeSpan.Zero;
                        if (QueueStatisticRow["MaxCallingTimeInSeconds"] == DBNull.Value || !(QueueStatisticRow["MaxCallingTimeInSeconds"] is double))
                            QueueStatisticRow["MaxCallingTimeInSeconds"] = 0;
                        if (QueueStatisticRow["AverageCallingTime"] == DBNull.Value || !(QueueStatisticRow["AverageCallingTime"] is TimeSpan))
                            QueueStatisticRow["AverageCallingTime"] = TimeSpan.Zero;
                        if (QueueStatisticRow["AverageCallingTimeInSeconds"] == DBNull.Value || !(QueueStatisticRow["AverageCallingTimeInSeconds"] is double))
                            QueueStatisticRow["AverageCallingTimeInSeconds"] = 0;
                        if (QueueStatisticRow["CountAverageCallingTime"] == DBNull.Value || !(QueueStatisticRow["CountAverageCallingTime"] is int))
                            QueueStatisticRow["CountAverageCallingTime"] = 0;

                        // AssignedUsers never survives the XML round trip as a list here, so it
                        // restarts empty unless it already holds a ListEx<string>.
                        // AssignedUsersAsString is kept separately.
                        if (QueueStatisticRow["AssignedUsers"] == DBNull.Value || !(QueueStatisticRow["AssignedUsers"] is ListEx<string>))
                            QueueStatisticRow["AssignedUsers"] = new ListEx<string>();
                        if (QueueStatisticRow["AssignedUsersAsString"] == DBNull.Value || !(QueueStatisticRow["AssignedUsersAsString"] is string))
                            QueueStatisticRow["AssignedUsersAsString"] = string.Empty;

                        // Rows loaded without a usable type are classed by their ID. A numeric ID,
                        // or a GUID after the "AdminCenter_" prefix is removed, counts as a queue.
                        // Anything else, including an empty ID, counts as an agent.
                        if ((StatisticType)QueueStatisticRow["Type"] == StatisticType.None)
                            QueueStatisticRow["Type"] = ((string)QueueStatisticRow["ID"]).IsNumeric() || ((string)QueueStatisticRow["ID"]).Replace("AdminCenter_", string.Empty).IsGUID() ? StatisticType.Queue : StatisticType.Agent;
                    }

                    // Trace Informations
                    Tracing.Default.LogDataTable(Level.Message, "QueueController::StatisticInfo:Init:Statistics", StatisticsTable);
                }
            }
            catch (Exception ex)
            {
                // Trace Exception
                Tracing.Default.TryLogException("QueueController::StatisticInfo:Init", ex);
            }

            // The thread can be started only once. The state check keeps later Init calls from
            // starting it again.
            try
            {
                // Try to start the local statistics checking thread
                if (CheckStatisticsThread.ThreadState.HasFlag(ThreadState.Unstarted))
                    CheckStatisticsThread.Start();
            }
            catch (Exception ex)
            {
                // Trace Exception
                Tracing.Default.TryLogException("QueueController::StatisticInfo:Init", ex);
            }

            // Trace Informations
            Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::StatisticInfo:Init");
        }

        /// <summary>
        /// Get all header columns
        /// </summary>
        /// <param name="FilterExpression">An expression for the filter</param>
        /// <param name="FilterColumns">The columns to select</param>
        /// <param name="SortExpression">An expression to sort the data</param>
        /// <param name="AltTableName">Set the alternative table name</param>
        /// <returns>The statistics header data</returns>
        public static DataTable GetHeaders(string FilterExpression = "", string FilterColumns = "", string SortExpression = "", bool AltTableName = false)
        {
            // Create the table
            DataTable Statistics = new DataTable(AltTableName ? "StatisticHeaders" : "Statistics");
            // The columns follow the same filter, column list and sort rules as GetStatistics, so
            // the header row matches the data a caller would get with the same arguments.
            DataTable StatisticsSource = GetStatistics(FilterExpression, FilterColumns, SortExpression);

            // Create statistic header entry
            DataRow NewHeaderEntry = Statistics.NewRow();

            // Copy headers
            foreach (DataColumn StatisticColumn in StatisticsSource.Columns)
            {
                // Every header column is a string, because the single row holds column names, not
                // values.
                Statistics.Columns.Add(StatisticColumn.ColumnName, typeof(string));
                NewHeaderEntry[StatisticColumn.ColumnName] = StatisticColumn.ColumnName;
            }

            // Add header entry
            Statistics.Rows.Add(NewHeaderEntry);

            // The result always has exactly one row. When statistics are unavailable it still
            // lists every column of the empty clone.
            return Statistics;
        }

        /// <summary>
        /// Get the statistics as XML
        /// </summary>
        /// <returns>The statistics in XML format</returns>
        public static string GetStatisticsAsXml()
        {
            // Use a lock with the lockmanager for parallel thread access control
            using (new Lock(LockStatistics, LockType.Reader, true))
            {
                // Serialize the statistics table
                return StatisticsTable.ToXML();
            }
        }

        /// <summary>
        /// Get the statistics from the data table using a filter and a sorter
        /// </summary>
        /// <param name="FilterExpression">The filter expression in SQL syntax</param>
        /// <param name="SortExpression">The sort expression in SQL syntax</param>
        /// <param name="FilterColumns">The columns to filter to</param>
        public static DataTable GetStatistics(string FilterExpression = "", string FilterColumns = "", string SortExpression = "")
        {
            // Trace Informations
            Tracing.Default.EnterThreadEx(Level.Verbose, "QueueController::StatisticInfo:GetStatistics");
            // The filter and sort arguments are inserted straight into a DataTable expression, so
            // quotes inside values must be doubled by the caller, as GetStatisticEntries does.
            Tracing.Default.LogMessage($"QueueController::StatisticInfo:GetStatistics:Filter:{FilterExpression} Columns:{FilterColumns} Sorter:{SortExpression}");

            // Check mode for statistics
            if (LicenseInfo.BaseMode < LicenseType.Professional)
                return StatisticsTable.Clone();

            // Define the table to return
            DataTable QueueStatistics = null;

            try
            {
                // Declare the filter expression from the parameter
                String Filter = FilterExpression == string.Empty ? string.Empty : FilterExpression;
                // The default sort is by name.
                String Sorter = SortExpression == string.Empty ? "Name ASC" : SortExpression;

                // Trace Informations
                Tracing.Default.LogVerbose($"QueueController::StatisticInfo:GetStatistics:Filter:{Filter} Sorter:{Sorter}");

                // Use a lock with the lockmanager for parallel thread access control
                using (new Lock(LockStatistics, LockType.Reader, true))
                {
                    // Copy the data-table with the filter results
                    QueueStatistics = StatisticsTable.Select(Filter, Sorter).ToDataTable(StatisticsTable);
                }

                // Filter columns
                if (!string.IsNullOrEmpty(FilterColumns))
                    QueueStatistics = new DataView(QueueStatistics).ToTable(false, FilterColumns.Split(new char[] { '|', ',' }, StringSplitOptions.RemoveEmptyEntries));
            }
            catch (EvaluateException ex)
            {
                // Trace Error
                Tracing.Default.LogText(Level.Message, "QueueController::StatisticInfo:GetStatistics:Error getting information from table", ex.Message);
            }
            catch (Exception ex)
            {
                // Trace Exception
                Tracing.Default.TryLogException("QueueController::StatisticInfo:GetStatistics", ex);
            }
            finally
            {
                // Trace Data
                if (QueueStatistics != null)
                    Tracing.Default.LogDataTable(Level.Verbose, "QueueController::StatisticInfo:GetStatistics:Statistics", QueueStatistics);

                // Trace Informations
                Tracing.Default.LeaveThreadEx(Level.Verbose, "QueueController::StatisticInfo:GetStatistics");
            }

            // Callers always get a table with the full schema. On a bad filter or any other error
            // it is empty instead of null.
            return QueueStatistics ?? StatisticsTable.Clone();
        }

        /// <summary>
        /// Get a specified headerpart of the statistics from the data table
        /// </summary>
        /// <param name="UserName">The user name</param>
        /// <param name="Type">The statistic type (queuename or agentname)</param>
        public static DataTable GetStatisticEntries(string UserName, StatisticType Type)
        {
            // Escape quotes for the filter expression
            string EscapedUserName = UserName?.Replace("'", "''");

            // Check if statistics are queue or agent statistics
            if (Type == StatisticType.Queue)
                // Select all queue statistic entries the user is assigned to
                return GetStatistics("AssignedUsersAsString = '" + EscapedUserName + "' OR AssignedUsersAsString LIKE '" + EscapedUserName + "|%' OR AssignedUsersAsString LIKE '%|" + EscapedUserName + "' OR AssignedUsersAsString LIKE '%|" + EscapedUserName + "|%'", string.Empty, "ID ASC, IntervalType ASC, IntervalInMs ASC");
            else if (Type == StatisticType.Agent)
                // Select all agent statistic entries of the user
                return GetStatistics("Name = '" + EscapedUserName + "'", string.Empty, "Name ASC, IntervalType ASC, IntervalInMs ASC");
            else
                return StatisticsTable.Clone();
        }

        /// <summary>
        /// Set the value of the statistics manually
        /// </summary>
        /// <param name="Type">The statistic type (queue or agent)</param>
        /// <param name="NameOrID">The name of the queue or agent</param>
        /// <param name="Action">The action (Increment, Update, Set or Recalculate)</param>
        /// <param name="Key">The statistic key to alter</param>
        /// <param name="StartTime">The start date and time</param>
        /// <param name="EndTime">The end date and time</param>
        /// <param name="Value">The value to update</param>
        /// <param name="SkipMinCalculation">Skip the minimum calculation</param>
        /// <param name="Lock">Uses no lock if calling method has one</param>
        public static RESULT SetStatisticalValue(StatisticType Type, string NameOrID, string Key, StatisticAction Action, DateTime StartTime = default(DateTime), DateTime EndTime = default(DateTime), object Value = null, bool SkipMinCalculation = false, bool Lock = true)
        {
            // Trace Informations
            Tracing.Default.EnterThreadEx(Level.Debug, "QueueController::StatisticInfo:SetStatisticalValue");

            // Check if Start and End date are defined
            if (StartTime == default(DateTime))
                Tracing.Default.LogMessage($"QueueController::StatisticInfo:SetStatisticalValue:NameOrID:{NameOrID} Key:{Key} Action:{Action}");
            else
                Tracing.Default.LogMessage($"QueueController::StatisticInfo:SetStatisticalValue:NameOrID:{NameOrID} Key:{Key} Action:{Action} StartTime:{StartTime} EndTime:{EndTime}");

            // Set default return value
            RESULT Result = RESULT.NotOK;

            // Every value is written once per interval type. Each enum value is used directly as
            // the interval length in hours, so one event updates both the short and the long rows
            // that cover it.
            try
            {
                // Iterate over the different intervals by value and get the types to update
                foreach (StatisticInterval IntervalType in Enum.GetValues(typeof(StatisticInterval)))
                {
                    // Get the interval times
                    List<DateTime> Intervals = GetIntervals(StartTime, EndTime, IntervalType);

                    // Use a lock with the lockmanager for parallel thread access control
                    using (new Lock(LockStatistics, LockType.Writer, Lock))
                    {
                        // Loop trough all intervals
                        foreach (DateTime Interval in Intervals)
                        {
                            // Define the statistics data-row
                            DataRow QueueStatisticRow;

                            // Create the row if it's not existing
                            if (!TryGetStatisticEntry(NameOrID, Interval, Type, IntervalType, out QueueStatisticRow))
                            {
                                // Create and insert a new queue row
                                QueueStatisticRow = StatisticsTable.NewRow();

                                // Set name or id
                                if (Type == StatisticType.Queue)
                                    QueueStatisticRow["ID"] = NameOrID;
                                else if (Type == StatisticType.Agent)
                                    QueueStatisticRow["Name"] = NameOrID;

                                // Set type, start and end
                                QueueStatisticRow["Type"] = Type;
                                // The row key is ID or Name together with Interval and
                                // IntervalType. TryGetStatisticEntry matches on exactly these
                                // three values.
                                QueueStatisticRow["Interval"] = Interval;
                                // Milliseconds since the Unix epoch in UTC give a plain number
                                // that sorts the same as Interval. For example, a local interval
                                // that is 1970-01-02 00:00 UTC stores 86400000. The sort
                                // expressions in GetStatisticEntries order rows by this value.
                                QueueStatisticRow["IntervalInMs"] = Interval.ToUniversalTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
                                // IntervalType must be set here, so that the row can be found
                                // again and so that CheckStatistics applies the right retention
                                // rule to it.
                                QueueStatisticRow["IntervalType"] = IntervalType;
                                // Each new row gets its own empty list. A shared default instance
                                // would leak users between rows.
                                QueueStatisticRow["AssignedUsers"] = new ListEx<String>();

                                // Add the row
                                StatisticsTable.Rows.Add(QueueStatisticRow);
                            }

                            // Get the defined statistic settings
                            if (Action == StatisticAction.Increment)
                            {
                                // Increase the statistic
                                QueueStatisticRow[Key] = (int)QueueStatisticRow[Key] + 1;
                            }
                            else if (Action == StatisticAction.Update && Value != null)
                            {
                                // Update only merges assigned users. For any other key it does
                                // nothing, and it also does nothing when Value is null.
                                if (Key == "AssignedUsers")
                                {
                                    // Convert ListEx<string> object to a new ListEx<string>
                                    ListEx<string> AssignedUsers = (ListEx<string>)QueueStatisticRow["AssignedUsers"];
                                    // Union merges the new users into the existing list without
                                    // duplicates, so repeated updates with the same users leave
                                    // the list unchanged. Value must be an ICollection<string>, or
                                    // the cast throws and the exception is logged by the outer
                                    // catch.
                                    ListEx<string> UpdatedAssignedUsers = new ListEx<string>(AssignedUsers.Union(new ListEx<string>((ICollection<string>)Value)));

                                    // Set the statistic
                                    QueueStatisticRow["AssignedUsers"] = UpdatedAssignedUsers;
                                    // The joined string is what the LIKE filter in
                                    // GetStatisticEntries searches. It must be rebuilt whenever
                                    // AssignedUsers changes, or queue lookups by user miss the
                                    // row.
                                    QueueStatisticRow["AssignedUsersAsString"] = String.Join("|", UpdatedAssignedUsers);
                                }
                            }
                            else if (Action == StatisticAction.Set)
                            {
                                // Set the statistic
                                QueueStatisticRow[Key] = Value;
                            }
                            else if (Action == StatisticAction.Recalculate && StartTime != default(DateTime) && EndTime != default(DateTime))
                            {
                                // Get the time from the past for calculations
                                TimeSpan TimeFrame;

                                // Do we have only one interval then its time between start and end
                                if (Intervals.First() == Intervals.Last())
                                    TimeFrame = EndTime.Subtract(StartTime);
                                // Is it the first interval, then it's time between start and end of first interval
                                else if (Interval == Intervals.First())
                                    TimeFrame = Interval.AddHours((int)IntervalType).Subtract(StartTime);
                                // Is it the last interval, then its time between start of the last interval and end
                                else if (Interval == Intervals.Last())
                                    TimeFrame = EndTime.Subtract(Interval);
                                // Its a full inbetween interval
                                else
                                    TimeFrame = new TimeSpan((int)IntervalType, 0, 0);

                                // Skip calculation for minimal time calculation (for overlapping queue-call-events)
                                if (!SkipMinCalculation)
                                {
                                    // Minimum
                                    QueueStatisticRow[$"Min{Key}"] = ((TimeSpan)QueueStatisticRow[$"Min{Key}"]).Ticks == 0 ? new TimeSpan(TimeFrame.Ticks) : new TimeSpan(Math.Min(((TimeSpan)QueueStatisticRow[$"Min{Key}"]).Ticks, TimeFrame.Ticks));
                                    // A minimum of zero ticks means "no sample yet", so the first
                                    // sample replaces it instead of keeping zero forever. As a
                                    // result, a real zero-length sample can never be held as the
                                    // minimum.
                                    QueueStatisticRow[$"Min{Key}InSeconds"] = Math.Round(((TimeSpan)QueueStatisticRow[$"Min{Key}"]).TotalSeconds);
                                }

                                // Maximum
                                QueueStatisticRow[$"Max{Key}"] = new TimeSpan(Math.Max(((TimeSpan)QueueStatisticRow[$"Max{Key}"]).Ticks, TimeFrame.Ticks));
                                // Max starts at zero, so the first sample always becomes the
                                // maximum. The seconds value is rounded to whole seconds, and only
                                // the TimeSpan column keeps full precision.
                                QueueStatisticRow[$"Max{Key}InSeconds"] = Math.Round(((TimeSpan)QueueStatisticRow[$"Max{Key}"]).TotalSeconds);

                                // Average
                                QueueStatisticRow[$"Average{Key}"] = new TimeSpan((((int)QueueStatisticRow[$"CountAverage{Key}"] * ((TimeSpan)QueueStatisticRow[$"Average{Key}"]).Ticks) + TimeFrame.Ticks) / ((int)QueueStatisticRow[$"CountAverage{Key}"] + 1));
                                // Running mean that needs no list of samples: new average = (count
                                // * old average + new sample) / (count + 1). For example, an
                                // average of 30 s over 2 samples plus a new 60 s sample gives
                                // (2*30 + 60) / 3 = 40 s. This must run before the count increment
                                // below, because the formula reads the old count.
                                QueueStatisticRow[$"Average{Key}InSeconds"] = Math.Round(((TimeSpan)QueueStatisticRow[$"Average{Key}"]).TotalSeconds);
                                // The count goes up only after the average above is computed, so
                                // the formula sees the number of samples already in the average.
                                QueueStatisticRow[$"CountAverage{Key}"] = (int)QueueStatisticRow[$"CountAverage{Key}"] + 1;

                                // Sum
                                QueueStatisticRow[Key] = new TimeSpan(((TimeSpan)QueueStatisticRow[Key]).Ticks + TimeFrame.Ticks);
                                // The sum is kept both as a TimeSpan and as rounded seconds, so
                                // that filter and sort expressions can work on a plain number.
                                QueueStatisticRow[$"{Key}InSeconds"] = Math.Round(((TimeSpan)QueueStatisticRow[Key]).TotalSeconds);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Trace Exception
                Tracing.Default.TryLogException("QueueController::StatisticInfo:SetStatisticalValue", ex);
            }
            finally
            {
                // Trace Informations
                Tracing.Default.LeaveThreadEx(Level.Debug, "QueueController::StatisticInfo:SetStatisticalValue");
            }

            // Result starts as NotOK and is returned as it stands.
            return Result;
        }

        /// <summary>
        /// Remove statistic rows older than two days (day-interval) or two months (month-interval) and upload the statistics periodically
        /// </summary>
        public static void CheckStatistics()
        {
            // Trace Informations
            Tracing.Default.EnterThreadEx(Level.Message, "QueueController::StatisticInfo:CheckStatistics");

            // Set cycles
            Int32 SyncCycle = 10;
            // The first name and cleanup pass runs after 5 loop passes. After that, CheckCycle is
            // reset to 60, which at one pass per minute means roughly hourly.
            Int32 CheckCycle = 5;

            // Routine
            do
            {
                // Trace Informations
                Tracing.Default.EnterThread(Level.Message, "QueueController::StatisticInfo:CheckStatistics");

                // Errors in the check pass are logged and the loop goes on, so one bad row does
                // not stop later cleanups or uploads.
                try
                {
                    // Use a lock with the lockmanager for parallel thread access control
                    using (new Lock(LockStatistics, LockType.UpgradableReader, true))
                    {
                        // The upgradable read lock lets this pass read while other readers
                        // continue. It can be raised to the writer lock below, and only one thread
                        // can hold the upgradable lock at a time.
                        Tracing.Default.LogDataTable(Level.Verbose, "QueueController::StatisticInfo:CheckStatistics:Statistics", StatisticsTable);

                        // Decrement check cycle
                        CheckCycle--;

                        // Replace names with those from information we have in the instance
                        if (CheckCycle <= 0)
                        {
                            // Use a lock with the lockmanager for parallel thread access control
                            using (new Lock(LockStatistics, LockType.Writer, true))
                            {
                                // Accept changes in the statistics table
                                StatisticsTable.AcceptChanges();

                                // Iterate over all rows
                                foreach (DataRow Row in StatisticsTable.Rows)
                                {
                                    // The queue name is refreshed from the live queue list every
                                    // check pass, because rows are created with only the ID set.
                                    string QueueName;

                                    // Queue ID to Names
                                    if ((StatisticType)Row["Type"] == StatisticType.Queue && QueueInfo.TryGetQueueNameFromQueueID((string)Row["ID"], out QueueName))
                                        Row["Name"] = QueueName;

                                    // Check for older entries then 2 days (day-interval) or 2 months (month-entries)
                                    if ((StatisticInterval)Row["IntervalType"] == StatisticInterval.Day && (DateTime)Row["Interval"] < DateTime.Now.AddDays(-2))
                                        Row.Delete();
                                    else if ((StatisticInterval)Row["IntervalType"] == StatisticInterval.Month && (DateTime)Row["Interval"] < DateTime.Now.AddMonths(-2))
                                        Row.Delete();
                                }

                                // Accept changes in the statistics table
                                StatisticsTable.AcceptChanges();
                            }
                        }

                        // Reset check cycle
                        if (CheckCycle <= 0)
                            CheckCycle = 60;
                    }
                }
                catch (Exception ex)
                {
                    // Trace Error
                    Tracing.Default.LogDataTable(Level.Error, "QueueController::StatisticInfo:CheckStatistics:Statistics", StatisticsTable);

                    // Trace Exception
                    Tracing.Default.TryLogException("QueueController::StatisticInfo:CheckStatistics", ex);
                }

                // The loop runs about once a minute. SyncCycle counts passes until the next upload
                // and is reloaded from the registry (default 10) after each upload. A standby
                // server counts down but never uploads.
                try
                {
                    // Decrement sync cylce
                    SyncCycle--;

                    // Save to CDS
                    if (SyncCycle <= 0 && !CDSInfo.IsStandbyServer)
                    {
                        // Use a lock with the lockmanager for parallel thread access control
                        using (new Lock(LockStatistics, LockType.Reader, true))
                        {
                            // The upload works on a copy taken under the read lock, so the
                            // background task never reads the live table while other threads
                            // change it.
                            DataTable StatisticsTableClone = StatisticsTable.Copy();

                            // The upload runs outside the lock and the loop, so a slow upload does
                            // not hold up statistic updates or the next check pass.
                            Task.Run(() =>
                            {
                                // Upload global statistics file
                                CDSInfo.UploadGlobalConfigBinaryItem("Statistics", "Statistics.xml", StatisticsTableClone);
                            });
                        }
                    }

                    // Reset sync cycle
                    if (SyncCycle <= 0)
                        SyncCycle = (int)(Registry32.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\valdaNo\\Call Queue Controller for SwyxWare", "GlobalConfigItemsTimeout", 10) ?? 10);
                }
                catch (Exception ex)
                {
                    // Trace Exception
                    Tracing.Default.TryLogException($"QueueController::StatisticInfo:CheckStatistics:Rows:{StatisticsTable.Rows.Count}", ex);
                }

                // Trace Informations
                Tracing.Default.LeaveThread(Level.Message, "QueueController::StatisticInfo:CheckStatistics");
            }
            while (!Thread.CurrentThread.SleepOrExit(60000));

            // This is reached only when SleepOrExit reports that the thread should stop.
            Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::StatisticInfo:CheckStatistics");
        }

        /// <summary>
        /// Get intervals between a start and end date in an alignment of hours
        /// </summary>
        /// <param name="Start">Start date (if not defined now is used as default)</param>
        /// <param name="End">End date (if not defined now is used as the default)</param>
        /// <param name="IntervalType">The interval in format of StatisticInterval</param>
        /// <returns>The start times of all intervals</returns>
        static List<DateTime> GetIntervals(DateTime Start, DateTime End, StatisticInterval IntervalType)
        {
            // Create list of Datetimes
            List<DateTime> Intervals = new List<DateTime>();

            // Set defaults
            Start = Start == default(DateTime) ? DateTime.Now : Start;
            // A missing start or end means "now", so a call without times touches only the
            // interval that contains the current moment.
            End = End == default(DateTime) ? DateTime.Now : End;

            // Create the first date
            DateTime Interval = new DateTime(Start.Year, Start.Month, Start.Day, IntervalType == StatisticInterval.Day ? Start.Hour : 0, 0, 0);

            // do/while adds at least one interval, even when End is not after Start. With both
            // dates left at default, it returns just the current interval.
            do
            {
                // Add date to intervals
                Intervals.Add(Interval);

                // Get next date from interval
                Interval = Interval.AddHours((int)IntervalType);
            }
            while (Interval < End);

            // Return the list
            return Intervals;
        }

        /// <summary>
        /// Try get a statistic entry
        /// </summary>
        /// <param name="NameOrID">The ID of the queue or the name of the agent</param>
        /// <param name="Interval">The start of the interval</param>
        /// <param name="Type">The statistic type</param>
        /// <param name="IntervalType">The interval type</param>
        /// <param name="StatisticEntry">The found statistic entry</param>
        /// <returns>True if the entry was found</returns>
        static bool TryGetStatisticEntry(string NameOrID, DateTime Interval, StatisticType Type, StatisticInterval IntervalType, out DataRow StatisticEntry)
        {
            // Initialize the output value
            StatisticEntry = null;

            // Find the row in the queue statistics table
            if (Type == StatisticType.Queue)
                StatisticEntry = StatisticsTable.Rows.Cast<DataRow>().FirstOrDefault(Entry => ((string)Entry["ID"]).Equals(NameOrID, StringComparison.OrdinalIgnoreCase) && (DateTime)Entry["Interval"] == Interval && (StatisticInterval)Entry["IntervalType"] == IntervalType);
            else if (Type == StatisticType.Agent)
                StatisticEntry = StatisticsTable.Rows.Cast<DataRow>().FirstOrDefault(Entry => ((string)Entry["Name"]).Equals(NameOrID, StringComparison.OrdinalIgnoreCase) && (DateTime)Entry["Interval"] == Interval && (StatisticInterval)Entry["IntervalType"] == IntervalType);

            // Return wether it was successfull or not
            return StatisticEntry != null;
        }
    }
}
