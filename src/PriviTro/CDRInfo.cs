/*
 * Builds call detail records in memory, one history table per call, and writes each history out
 * when the call ends or is flushed. Each call key is its CallIDType name plus its call ID, and
 * each key owns a clone of the column schema and a ReaderWriterLockSlim. Under that key's writer
 * lock, both SetCDRProperty overloads create the first row when needed, append a copied row when
 * the tracked state (or a call's name or number) changes, and otherwise update the last row. On
 * "Disconnected" the rows go to Database.SetCDRInfo and the key's table and lock are dropped;
 * FlushCDREntries writes out on demand. A background thread prunes locks of vanished CDR calls.
 */
using Gurock.SmartInspect;
using PlugInInterface.Enums;
using SharedExtensions;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Threading;
using System.Linq;
using Extensions;
using Trace;

namespace PriviTro
{
  /// <summary>
  /// All state lives in static fields shared by every caller thread; the concurrent dictionaries
  /// hold per-call entries, while changes to a single call's table are serialized by that call's
  /// writer lock.
  /// </summary>
  public static class CDRInfo
  {
    #region Properties

    /// <summary>
    /// Schema template only: in this file no rows are ever added to it, and each call key receives
    /// CDRTable.Clone(), which copies the columns but no rows.
    /// </summary>
    public static readonly DataTable CDRTable;
    /// <summary>
    /// Maps a key such as "Queue4711" (CallIDType name plus call ID) to that call's history table,
    /// whose rows run from oldest to newest state; the comparer ignores case, so "queue4711" finds
    /// the same entry.
    /// </summary>
    public static readonly ConcurrentDictionary<String, DataTable> CDRTables;
    /// <summary>
    /// One lock per key in CDRTables; entries are added by GetOrAdd on every access and removed
    /// when the table is written out or by CheckCDREntries.
    /// </summary>
    public static readonly ConcurrentDictionary<String, ReaderWriterLockSlim> LockCDR;
    private static readonly Object LockCallID;
    /// <summary>
    /// Background, below-normal-priority thread running CheckCDREntries; being a background thread
    /// it does not keep the process alive.
    /// </summary>
    private static readonly Thread CheckCDRThread;

    #endregion

    #region Constructor

    /// <summary>
    /// Runs once before the class is first used: defines the template schema, then starts the lock
    /// watchdog.
    /// </summary>
    static CDRInfo()
    {
      CDRTable = new DataTable("CDR");
      CDRTables = new ConcurrentDictionary<String, DataTable>(StringComparer.OrdinalIgnoreCase);
      LockCDR = new ConcurrentDictionary<String, ReaderWriterLockSlim>(StringComparer.OrdinalIgnoreCase);
      LockCallID = new Object();
      CheckCDRThread = new Thread(CheckCDREntries) { IsBackground = true, Priority = ThreadPriority.BelowNormal };
      Tracing.Default.EnterMethod(Level.Verbose, "QueueController::CDRInfo:Constructor");
      // Makes string comparisons inside the table, such as in Select filters, ignore case.
      CDRTable.CaseSensitive = false;
      /* CDR entry */
      CDRTable.Columns.Add("CDRCallId", typeof(string));
      // String columns default to String.Empty so a fresh row never holds DBNull there; the
      // (String) casts in the DataRow overload of SetCDRProperty rely on that for the name and
      // number columns. DateTime, int and bool columns have no default and stay DBNull until set.
      CDRTable.Columns.Add("CDROriginationNumber", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDROriginationName", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCalledNumber", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCalledName", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRDestinationNumber", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRDestinationName", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRStartDate", typeof(DateTime));
      CDRTable.Columns.Add("CDRScriptConnectDate", typeof(DateTime));
      CDRTable.Columns.Add("CDRDeliveredDate", typeof(DateTime));
      CDRTable.Columns.Add("CDRConnectDate", typeof(DateTime));
      CDRTable.Columns.Add("CDREndDate", typeof(DateTime));
      CDRTable.Columns.Add("CDRCurrency", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCosts", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRState", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRPreviousState", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRPublicAccessPrefix", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRLCRProvider", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRProjectNumber", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRAOC", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDROriginationDevice", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRDestinationDevice", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRTransferredByNumber", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRTransferredByName", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRTransferredCallId1", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRTransferredCallId2", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRTransferredToCallId", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRTransferDate", typeof(DateTime));
      CDRTable.Columns.Add("CDRDisconnectReason", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRConnectedNumber", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRConnectedName", typeof(string)).DefaultValue = String.Empty;
      // CDRCustom0 to CDRCustom20 are free slots; the property-name overload never stores
      // CDRCustom20, and the row overload carries only CDRCustom7 over from the call.
      CDRTable.Columns.Add("CDRCustom0", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom1", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom2", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom3", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom4", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom5", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom6", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom7", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom8", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom9", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom10", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom11", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom12", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom13", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom14", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom15", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom16", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom17", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom18", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom19", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRCustom20", typeof(string)).DefaultValue = String.Empty;
      CDRTable.Columns.Add("CDRTimeStamp", typeof(DateTime));
      // Seconds elapsed between a row and the row before it; 0 on the first row.
      CDRTable.Columns.Add("CDRTimeOffset", typeof(int));
      CDRTable.Columns.Add("CDRCallsInQueue", typeof(int));
      // The three type flags are set false on every new row, and then at most one is set true,
      // depending on the overload and CallIDType.
      CDRTable.Columns.Add("CDRTypeQueue", typeof(bool));
      CDRTable.Columns.Add("CDRTypeCDR", typeof(bool));
      CDRTable.Columns.Add("CDRTypeCallback", typeof(bool));
      /* start CDR lock watchdog thread */
      try
      {
        // Start is only called while the thread is still unstarted; any exception is logged
        // instead of escaping, because an exception leaving a static constructor would make the
        // whole class unusable.
        if (CheckCDRThread.ThreadState.HasFlag(ThreadState.Unstarted))
          CheckCDRThread.Start();
      }
      catch (Exception ex)
      {
        Tracing.Default.TryLogException("QueueController::CDRInfo:Constructor", ex);
      }
      Tracing.Default.LeaveMethod(Level.Verbose, "QueueController::CDRInfo:Constructor");
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// Records one named value for a call. Example with key "Queue4711": setting CDRState to
    /// "Ringing" creates the first row (Initialized) and turns it into Ringing in place; setting
    /// CDRState to "Connected" then copies that row, so the table holds a Ringing row and a
    /// Connected row with CDRPreviousState "Ringing". Any other property name only overwrites the
    /// last row, and an unknown name adds a column to this call's table. Returns NotUsed for
    /// CDRCustom20, NotOK when an exception is caught, OK otherwise.
    /// </summary>
    public static RESULT SetCDRProperty(String CallID, CallIDType CallIDType, String PropertyName, Object PropertyValue)
    {
      Tracing.Default.EnterThreadEx(Level.Debug, "QueueController::CDRInfo:SetCDRProperty");
      Tracing.Default.LogVerbose("QueueController::CDRInfo:SetCDRProperty:{3} CallID:{0} PropertyName:{1} PropertyValue:{2}", CallID, PropertyName, PropertyValue, CallIDType.ToString());
      try
      {
        // don't write this information to CDR table
        if (PropertyName.Equals("CDRCustom20", StringComparison.OrdinalIgnoreCase))
        {
          Tracing.Default.LogVerbose("QueueController::CDRInfo:SetCDRProperty:Ignoring CDRCustom20 value");
          return RESULT.NotUsed;
        }
        // The key is the enum name followed by the ID, e.g. CallIDType.Queue and "4711" give
        // "Queue4711"; the same ID under another CallIDType keeps a separate history.
        String PropertyKey = CallIDType.ToString() + CallID;
        // GetOrAdd builds a new ReaderWriterLockSlim on every call, but only the first one for a
        // key is stored; later instances are discarded and the stored lock is returned.
        var CallLock = new KeyValuePair<ReaderWriterLockSlim, String>(LockCDR.GetOrAdd(PropertyKey, new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion)), PropertyKey);
        using (new Lock(CallLock, LockType.Writer, true))
        {
          // new CDR entry?
          CDRTables.TryAdd(PropertyKey, CDRTable.Clone());
          // TryAdd above leaves an existing table untouched, so the fresh clone is only kept for a
          // new key and the history survives across calls until it is written out.
          DataRow Table;
          DataRow[] Entries; // get the CDR entry to update
          // TryGetCDRTable also returns false for a table with no rows, so both a new key and an
          // empty table get their first row here.
          if (!TryGetCDRTable(PropertyKey, out Entries))
          {
            Tracing.Default.LogVerbose("QueueController::CDRInfo:SetCDRProperty:Entry not found, create new CDR table of type {0}", CallIDType);
            // The first row starts as "Initialized" with offset 0 and all type flags false; only
            // CallIDType.Queue marks it as a queue record in this overload.
            Table = CDRTables[PropertyKey].NewRow();
            SetCDRPropertyInternal(Table, "CDRCallId", CallID);
            SetCDRPropertyInternal(Table, "CDRState", "Initialized");
            SetCDRPropertyInternal(Table, "CDRPreviousState", "Initialized");
            SetCDRPropertyInternal(Table, "CDRTimeStamp", DateTime.Now);
            SetCDRPropertyInternal(Table, "CDRTimeOffset", 0);
            SetCDRPropertyInternal(Table, "CDRTypeCDR", false);
            SetCDRPropertyInternal(Table, "CDRTypeQueue", false);
            SetCDRPropertyInternal(Table, "CDRTypeCallback", false);
            if (CallIDType == CallIDType.Queue)
              SetCDRPropertyInternal(Table, "CDRTypeQueue", true);
            CDRTables[PropertyKey].Rows.Add(Table);
          }
          else
            Table = Entries.Last();
          // check for state change
          if (PropertyName.Equals("CDRState", StringComparison.OrdinalIgnoreCase) && (Table["CDRState"].ToString() != PropertyValue.ToString() || PropertyValue.ToString().IsOneOf("Locked")))
          {
            // copy the previous entry if this is an existing entry
            if ((String)Table["CDRState"] != "Initialized")
            {
              // Reached when CDRState is set to a value that differs from the last row's state, or
              // to "Locked" even if unchanged. A row still "Initialized" is simply changed in
              // place; any other last row is kept as history and a copy of it is appended to
              // become the new current row, so each state ends up in its own row.
              CDRTables[PropertyKey].TryImportRow(Table);
              // requery all entries for the last one
              TryGetCDRTable(PropertyKey, out Entries);
              // With no primary key, Select returns rows in insertion order, so the last element
              // is the copy just imported and the one before it is the row it was copied from.
              Table = Entries[Entries.Length - 1];
              DataRow PreviousTable = Entries[Entries.Length - 2];
              SetCDRPropertyInternal(Table, "CDRPreviousState", PreviousTable["CDRState"]);
              // Example: a previous row stamped 10:00:00 and a current time of 10:00:12.5 give an
              // offset of 12.5 seconds.
              SetCDRPropertyInternal(Table, "CDRTimeOffset", DateTime.Now.Subtract((DateTime)PreviousTable["CDRTimeStamp"]).TotalSeconds);
            }
            SetCDRPropertyInternal(Table, "CDRState", PropertyValue);
            // The timestamp marks when this state began; the next state change measures its offset
            // from here.
            SetCDRPropertyInternal(Table, "CDRTimeStamp", DateTime.Now);
            // on call connect update all previous CDR rows with the connect date
            if (PropertyValue.ToString().IsOneOf("InternalDestinationConnected", "ExternalDestinationConnected"))
            {
              // When a destination connects, earlier rows that have no CDRConnectDate receive
              // whatever CDRConnectDate the current row holds at this point.
              foreach (DataRow Entry in Entries.Where(Row => Row["CDRConnectDate"].IsOneOf(DBNull.Value, null)))
                Entry["CDRConnectDate"] = Table["CDRConnectDate"] ?? DBNull.Value;
            }
            // "Disconnected" closes the history: every row gets the current row's CDREndDate, and
            // its CDRConnectDate where that is still empty; then the whole table is written and
            // the method returns before the final overwrite below.
            if (PropertyValue.ToString() == "Disconnected")
            {
              // update all CDR entries with the latest value, ignore missing columns
              foreach (DataRow Entry in Entries)
              {
                if (Entry["CDRConnectDate"].IsOneOf(DBNull.Value, null))
                    Entry["CDRConnectDate"] = Table["CDRConnectDate"] ?? DBNull.Value;
                Entry["CDREndDate"] = Table["CDREndDate"] ?? DBNull.Value;
              }
              Tracing.Default.LogDataTable(Level.Message, "QueueController::CDRInfo:SetCDRProperty:Write CDR entries", CDRTables[PropertyKey]);
              // Database.SetCDRInfo receives the call's full table, one row per recorded state.
              Database.SetCDRInfo(CDRTables[PropertyKey]);
              // Dispose and removal come after the write; the lock is removed from LockCDR while
              // still held, so the next call for the same key starts a fresh table and a new lock.
              CDRTables[PropertyKey].Dispose();
              CDRTables.TryRemove(PropertyKey, out _);
              LockCDR.TryRemove(PropertyKey, out _);
              Tracing.Default.LogDictionary(Level.Verbose, "QueueController::CDRInfo:SetCDRProperty:CDR table dump", CDRTables);
              Tracing.Default.LogDictionary(Level.Verbose, "QueueController::CDRInfo:SetCDRProperty:CDR locks dump", LockCDR);
              return RESULT.OK;
            }
          }
          // state not changed, update the last one
          SetCDRPropertyInternal(Table, PropertyName, PropertyValue);
        }
      }
      catch (Exception ex)
      {
        // Any failure, including a value that the row's column type rejects, is logged and
        // reported as NotOK; rows changed before the failure keep their changes.
        Tracing.Default.TryLogException("QueueController::CDRInfo:SetCDRProperty", ex);
        return RESULT.NotOK;
      }
      finally
      {
        Tracing.Default.LeaveThreadEx(Level.Debug, "QueueController::CDRInfo:SetCDRProperty");
      }
      return RESULT.OK;
    }

    /// <summary>
    /// Records a whole call row at once. CallEntry must hold CallID, State, the six name and number
    /// columns, StartTime, ScriptConnectTime, ConnectTime, Charges, both device names,
    /// ProjectNumber, Custom7 and IsCallback. A new history row is appended when Disconnected is
    /// true, or when State or any of the called, destination or origination names and numbers
    /// differs from the last row; otherwise the last row is overwritten with the call's current
    /// values.
    /// </summary>
    public static RESULT SetCDRProperty(DataRow CallEntry, CallIDType CallIDType, Boolean Disconnected)
    {
      Tracing.Default.EnterThreadEx(Level.Debug, "QueueController::CDRInfo:SetCDRProperty");
      Tracing.Default.LogDataRow(Level.Verbose, "QueueController::CDRInfo:SetCDRProperty:CDR CallID:" + CallEntry["CallID"], CallEntry);
      try
      {
        // Same key format as the property-name overload, e.g. CallIDType.CDR and call "4711" give
        // "CDR4711", the form CheckCDREntries looks for.
        String PropertyKey = CallIDType.ToString() + CallEntry["CallID"].ToString();
        var CallLock = new KeyValuePair<ReaderWriterLockSlim, String>(LockCDR.GetOrAdd(PropertyKey, new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion)), PropertyKey);
        using (new Lock(CallLock, LockType.Writer, true))
        {
          // new CDR entry?
          CDRTables.TryAdd(PropertyKey, CDRTable.Clone());
          DataRow Table;
          DataRow[] Entries; // get the CDR entry to update
          if (!TryGetCDRTable(PropertyKey, out Entries))
          {
            Tracing.Default.LogVerbose("QueueController::CDRInfo:SetCDRProperty:Entry not found, create new CDR table of type {0}", CallIDType);
            Table = CDRTables[PropertyKey].NewRow();
            // The cast requires CallID to hold a string.
            SetCDRPropertyInternal(Table, "CDRCallId", (String)CallEntry["CallID"]);
            SetCDRPropertyInternal(Table, "CDRState", "Initialized");
            SetCDRPropertyInternal(Table, "CDRPreviousState", "Initialized");
            SetCDRPropertyInternal(Table, "CDRTimeStamp", DateTime.Now);
            SetCDRPropertyInternal(Table, "CDRTimeOffset", 0);
            SetCDRPropertyInternal(Table, "CDRTypeCDR", false);
            SetCDRPropertyInternal(Table, "CDRTypeQueue", false);
            SetCDRPropertyInternal(Table, "CDRTypeCallback", false);
            // Only CallIDType.CDR marks the first row as a CDR record in this overload.
            if (CallIDType == CallIDType.CDR)
              SetCDRPropertyInternal(Table, "CDRTypeCDR", true);
            CDRTables[PropertyKey].Rows.Add(Table);
          }
          else
            Table = Entries.Last();
          // check for a change of state, names or numbers
          if (Disconnected ||
              CallEntry["State"].ToString() != (String)Table["CDRState"] ||
              (String)CallEntry["CalledName"] != (String)Table["CDRCalledName"] ||
              (String)CallEntry["CalledNumber"] != (String)Table["CDRCalledNumber"] ||
              (String)CallEntry["DestinationName"] != (String)Table["CDRDestinationName"] ||
              (String)CallEntry["DestinationNumber"] != (String)Table["CDRDestinationNumber"] ||
              (String)CallEntry["OriginationName"] != (String)Table["CDROriginationName"] ||
              (String)CallEntry["OriginationNumber"] != (String)Table["CDROriginationNumber"])
          {
            // copy the previous entry if this is an existing entry
            if ((String)Table["CDRState"] != "Initialized")
            {
              // The name and number comparisons above cast both sides to String, so a DBNull in
              // either row throws and the method returns NotOK; the template's String.Empty
              // defaults keep fresh history rows valid. As in the other overload, a row still
              // Initialized is changed in place, and any other row is copied to a new last row.
              CDRTables[PropertyKey].TryImportRow(Table);
              // get the last row
              TryGetCDRTable(PropertyKey, out Entries);
              Table = Entries.Last();
              // Because Select keeps insertion order, the element before the last is the row that
              // was just copied.
              DataRow PreviousTable = Entries[Entries.Length - 2];
              // use the previous state and value of the state for the new entry
              SetCDRPropertyInternal(Table, "CDRPreviousState", PreviousTable["CDRState"]);
              // Seconds since the previous row began, e.g. 10:05:00 to 10:05:30 gives 30.
              SetCDRPropertyInternal(Table, "CDRTimeOffset", DateTime.Now.Subtract((DateTime)PreviousTable["CDRTimeStamp"]).TotalSeconds);
            }
            // Disconnected forces the state "Disconnected", whatever State the call row holds.
            SetCDRPropertyInternal(Table, "CDRState", Disconnected ? "Disconnected" : CallEntry["State"].ToString());
            SetCDRPropertyInternal(Table, "CDRTimeStamp", DateTime.Now);
            // The disconnect path returns before the field copy at the end, so values in this last
            // CallEntry are not stored; the dates, names and flags spread below come from what
            // earlier calls wrote into the last row.
            if (Disconnected)
            {
              // requery all entries, the row may have been added in this call
              TryGetCDRTable(PropertyKey, out Entries);
              // update all CDR entries with the latest value, ignore missing columns
              foreach (DataRow Entry in Entries)
              {
                // Each row keeps its own CDRConnectDate if set and otherwise takes the last row's;
                // connected name and number, the callback flag and CDRCustom7 are overwritten in
                // every row from the last one, and every row gets the current time as CDREndDate.
                if (Entry["CDRConnectDate"].IsOneOf(DBNull.Value, null))
                    Entry["CDRConnectDate"] = Table["CDRConnectDate"] ?? DBNull.Value;
                Entry["CDRConnectedName"] = Table["CDRConnectedName"];
                Entry["CDRConnectedNumber"] = Table["CDRConnectedNumber"];
                Entry["CDRTypeCallback"] = Table["CDRTypeCallback"];
                Entry["CDRCustom7"] = Table["CDRCustom7"];
                Entry["CDREndDate"] = DateTime.Now;
              }
              Tracing.Default.LogDataTable(Level.Message, "QueueController::CDRInfo:SetCDRProperty:Write CDR entries", CDRTables[PropertyKey]);
              // The write and removal happen in the same order as in the property-name overload:
              // write, dispose, then drop the table and the lock.
              Database.SetCDRInfo(CDRTables[PropertyKey]);
              CDRTables[PropertyKey].Dispose();
              CDRTables.TryRemove(PropertyKey, out _);
              LockCDR.TryRemove(PropertyKey, out _);
              Tracing.Default.LogDictionary(Level.Verbose, "QueueController::CDRInfo:SetCDRProperty:CDR table dump", CDRTables);
              Tracing.Default.LogDictionary(Level.Verbose, "QueueController::CDRInfo:SetCDRProperty:CDR locks dump", LockCDR);
              return RESULT.OK;
            }
          }
          // state not changed, update the last one
          SetCDRPropertyInternal(Table, "CDRState", CallEntry["State"].ToString());
          SetCDRPropertyInternal(Table, "CDROriginationName", CallEntry["OriginationName"]);
          SetCDRPropertyInternal(Table, "CDROriginationNumber", CallEntry["OriginationNumber"]);
          SetCDRPropertyInternal(Table, "CDRCalledName", CallEntry["CalledName"]);
          SetCDRPropertyInternal(Table, "CDRCalledNumber", CallEntry["CalledNumber"]);
          SetCDRPropertyInternal(Table, "CDRDestinationName", CallEntry["DestinationName"]);
          SetCDRPropertyInternal(Table, "CDRDestinationNumber", CallEntry["DestinationNumber"]);
          // DateTime.MinValue or MaxValue in these time fields is stored as DBNull by
          // SetCDRPropertyInternal; a DBNull value from the call row is stored as is.
          SetCDRPropertyInternal(Table, "CDRStartDate", CallEntry["StartTime"]);
          SetCDRPropertyInternal(Table, "CDRScriptConnectDate", CallEntry["ScriptConnectTime"]);
          SetCDRPropertyInternal(Table, "CDRConnectDate", CallEntry["ConnectTime"]);
          SetCDRPropertyInternal(Table, "CDRCosts", CallEntry["Charges"]);
          SetCDRPropertyInternal(Table, "CDRDestinationDevice", CallEntry["DestinationDeviceName"]);
          SetCDRPropertyInternal(Table, "CDROriginationDevice", CallEntry["OriginationDeviceName"]);
          SetCDRPropertyInternal(Table, "CDRProjectNumber", CallEntry["ProjectNumber"]);
          SetCDRPropertyInternal(Table, "CDRCustom7", CallEntry["Custom7"]);
          // IsCallback overwrites the CDRTypeCallback flag on every update, so the flag follows
          // the call's latest value.
          SetCDRPropertyInternal(Table, "CDRTypeCallback", CallEntry["IsCallback"]);
        }
      }
      catch (Exception ex)
      {
        Tracing.Default.TryLogException("QueueController::CDRInfo:SetCDRProperty", ex);
        return RESULT.NotOK;
      }
      finally
      {
        Tracing.Default.LeaveThreadEx(Level.Debug, "QueueController::CDRInfo:SetCDRProperty");
      }
      return RESULT.OK;
    }

    /// <summary>
    /// Writes one value into a row. A missing column is added to that row's own table, typed by the
    /// value's runtime type (object for null), so it appears only in this call's history and not in
    /// the template; e.g. "Sales" under "AgentGroup" adds a string column. DateTime.MinValue and
    /// DateTime.MaxValue become DBNull, so unset dates stay empty. Always returns OK; failures
    /// reach the caller as exceptions.
    /// </summary>
    private static RESULT SetCDRPropertyInternal(DataRow Entry, String PropertyName, Object PropertyValue)
    {
      // create column if not available
      if (!Entry.Table.Columns.Contains(PropertyName))
        Entry.Table.Columns.Add(PropertyName, PropertyValue != null ? PropertyValue.GetType() : typeof(object));
      // write null accordingly to the datatype
      if (PropertyValue is DateTime && ((DateTime)PropertyValue).IsOneOf(DateTime.MinValue, DateTime.MaxValue))
        PropertyValue = DBNull.Value;
      // A null value is stored as String.Empty, which a DateTime, int or bool column rejects with
      // an exception.
      Entry[PropertyName] = PropertyValue ?? String.Empty;
      return RESULT.OK;
    }

    /// <summary>
    /// Watchdog loop run on CheckCDRThread. Each pass collects LockCDR keys starting with "CDR",
    /// strips "CDR" to get the call ID (e.g. "CDR4711" gives "4711") and removes the lock when
    /// CallInfo.ContainsCall returns false for it. Only locks are removed; CDRTables entries and
    /// keys of other types are left alone. The loop goes on while
    /// Thread.CurrentThread.SleepOrExit(60 * 1000) returns false.
    /// </summary>
    public static void CheckCDREntries()
    {
      Tracing.Default.EnterThreadEx(Level.Message, "QueueController::CheckCDREntries:CheckCDREntries");
      do
      {
        try
        {
          // ToList takes a snapshot of the keys first, so removing entries in the loop below does
          // not change the sequence being enumerated.
          var OrphanedEntries = LockCDR.Where(Lock => Lock.Key.StartsWith("CDR") && !CallInfo.ContainsCall(Lock.Key.Replace("CDR", String.Empty))).Select(Lock => Lock.Key).ToList();
          foreach (String OrphanedKey in OrphanedEntries)
          {
            Tracing.Default.LogString(Level.Message, "QueueController::CDRInfo:CheckCDREntries:Remove orphaned lock entry:{0}", OrphanedKey);
            // TryRemove just returns false if a write-out has already removed the key in the
            // meantime.
            LockCDR.TryRemove(OrphanedKey, out _);
          }
        }
        catch (Exception ex)
        {
          // The exception is logged and the loop goes on to the next pass.
          Tracing.Default.TryLogException("QueueController::CDRInfo:CheckCDREntries", ex);
        }
      } while (!Thread.CurrentThread.SleepOrExit(60 * 1000));
      Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::CDRInfo:CheckCDREntries");
    }

    /// <summary>
    /// Writes out a call's history without waiting for a disconnect, then drops its table and lock.
    /// If no table or no row exists for the key, nothing is written and OK is returned; NotOK only
    /// follows a caught exception.
    /// </summary>
    public static RESULT FlushCDREntries(String CallID, CallIDType CallIDType)
    {
      Tracing.Default.EnterThreadEx(Level.Debug, "QueueController::CDRInfo:FlushCDREntries");
      Tracing.Default.LogVerbose("QueueController::CDRInfo:FlushCDREntries CallID:{0}", CallID);
      try
      {
        String PropertyKey = CallIDType.ToString() + CallID;
        var CallLock = new KeyValuePair<ReaderWriterLockSlim, String>(LockCDR.GetOrAdd(PropertyKey, new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion)), PropertyKey);
        using (new Lock(CallLock, LockType.Writer, true))
        {
          if (TryGetCDRTable(PropertyKey, out DataRow[] Entries))
          {
            // Entries.ToDataTable builds a separate table from the selected rows, taking the
            // stored table as its argument; that copy is what Database.SetCDRInfo receives, and
            // both it and the stored table are disposed afterwards.
            DataTable CDRTableEntries = Entries.ToDataTable(CDRTables[PropertyKey]);
            Tracing.Default.LogDataTable(Level.Message, "QueueController::CDRInfo:FlushCDREntries:Flush CDR entries", CDRTableEntries);
            Database.SetCDRInfo(CDRTableEntries);
            CDRTableEntries.Dispose();
            CDRTables[PropertyKey].Dispose();
            CDRTables.TryRemove(PropertyKey, out _);
            // As in SetCDRProperty, removal happens while the lock is held; later calls for this
            // key start a new table and lock.
            LockCDR.TryRemove(PropertyKey, out _);
            Tracing.Default.LogDictionary(Level.Verbose, "QueueController::CDRInfo:FlushCDREntries:CDR table dump", CDRTables);
            Tracing.Default.LogDictionary(Level.Verbose, "QueueController::CDRInfo:FlushCDREntries:CDR locks dump", LockCDR);
            return RESULT.OK;
          }
        }
      }
      catch (Exception ex)
      {
        Tracing.Default.TryLogException("QueueController::CDRInfo:FlushCDREntries", ex);
        return RESULT.NotOK;
      }
      finally
      {
        Tracing.Default.LeaveThreadEx(Level.Debug, "QueueController::CDRInfo:FlushCDREntries");
      }
      return RESULT.OK;
    }

    /// <summary>
    /// Returns true with the key's rows, oldest first, when a table exists and holds at least one
    /// row; returns false with Entries null when the key is unknown, and false with an empty array
    /// when the table has no rows.
    /// </summary>
    private static Boolean TryGetCDRTable(String TableKey, out DataRow[] Entries)
    {
      Entries = null;
      if (!CDRTables.ContainsKey(TableKey))
        return false;
      Entries = CDRTables[TableKey].Select();
      return Entries.Length > 0;
    }

    #endregion
  }
}
