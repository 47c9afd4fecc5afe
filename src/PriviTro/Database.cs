using Gurock.SmartInspect;
using Npgsql;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Trace;

namespace PriviTro
{
  /// <summary>
  /// The service's SQL data sources: call detail records, group and state logs, persistent
  /// properties and call infos, all in the PostgreSQL database that Globals.LoggingConnectionString
  /// names. Each kind of data keeps its own connection state; a failed connection adds the error
  /// of its kind (ERR:00021-00025) and the next successful one removes it.
  /// </summary>
  public static class Database
  {
    private static readonly ConcurrentDictionary<DatabaseConnectionType, ConnectionState> ConnectionStates = new ConcurrentDictionary<DatabaseConnectionType, ConnectionState>();

    private static readonly Dictionary<DatabaseConnectionType, string> ErrorNumbers = new Dictionary<DatabaseConnectionType, string>
    {
      { DatabaseConnectionType.CDR, "ERR:00021" },
      { DatabaseConnectionType.PersistentData, "ERR:00022" },
      { DatabaseConnectionType.PersistentDataMaintenance, "ERR:00022" },
      { DatabaseConnectionType.ChangeLog, "ERR:00023" },
      { DatabaseConnectionType.Groups, "ERR:00024" },
      { DatabaseConnectionType.CallInfo, "ERR:00025" },
    };

    /// <summary>
    /// Creates the missing tables from Database\schema.sql beside the program, then marks every
    /// kind of data as connected or broken.
    /// </summary>
    public static void Init()
    {
      Tracing.Default.EnterThreadEx(Level.Message, "QueueController::Database:Init");
      try
      {
        var Schema = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(Database).Assembly.Location), "Database", "schema.sql"));
        foreach (DatabaseConnectionType Type in Enum.GetValues(typeof(DatabaseConnectionType)))
          Execute(Type, Connection => { using (var Command = new NpgsqlCommand(Schema, Connection)) Command.ExecuteNonQuery(); });
      }
      catch (Exception ex)
      {
        Tracing.Default.TryLogException("QueueController::Database:Init", ex);
      }
      Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::Database:Init");
    }

    public static void Dispose()
    {
      NpgsqlConnection.ClearAllPools();
      ConnectionStates.Clear();
    }

    /// <summary>The state the last use of this kind of data left: Open, Broken, or Closed if unused.</summary>
    public static ConnectionState GetConnectionState(DatabaseConnectionType Type)
    {
      return ConnectionStates.TryGetValue(Type, out var State) ? State : ConnectionState.Closed;
    }

    /// <summary>Writes a call's CDR rows; columns that the cdr table lacks are left out.</summary>
    public static RESULT SetCDRInfo(DataTable Entries)
    {
      var Columns = Entries.Columns.Cast<DataColumn>().Where(Column => CDRInfo.CDRTable.Columns.Contains(Column.ColumnName)).ToList();
      var Sql = $"INSERT INTO cdr ({string.Join(", ", Columns.Select(Column => Column.ColumnName))}) VALUES ({string.Join(", ", Columns.Select((Column, Index) => "@p" + Index))})";
      return Execute(DatabaseConnectionType.CDR, Connection =>
      {
        foreach (DataRow Row in Entries.Rows)
          NonQuery(Connection, Sql, Columns.Select(Column => Row[Column]).ToArray());
      });
    }

    /// <summary>Logs a user's change in a group or of his state (previous state to state).</summary>
    public static RESULT SetGroupsInfo(string GroupName, string UserName, string PreviousState, string State, int Duration, PostProcessingCause Cause, string CallID = null, string StatusText = null, string ChangedBy = null, string ChangedFrom = null, PlugInEntry PlugIn = null)
    {
      return Execute(DatabaseConnectionType.Groups, Connection => NonQuery(Connection,
        "INSERT INTO groups_log (group_name, user_name, previous_state, state, duration, cause, call_id, status_text, changed_by, changed_from, plugin) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
        GroupName, UserName, PreviousState, State, Duration, Cause.ToString(), CallID, StatusText, ChangedBy, ChangedFrom, PlugInName(PlugIn)));
    }

    /// <summary>The older form: a group change without previous state, cause or plug-in.</summary>
    public static RESULT SetGroupsInfo(string GroupName, string UserName, string State, int Duration, string CallID)
    {
      return SetGroupsInfo(GroupName, UserName, string.Empty, State, Duration, PostProcessingCause.None, CallID);
    }

    public static RESULT SetStateInfo(string Name, string UserName, string OldState, string NewState)
    {
      return Execute(DatabaseConnectionType.ChangeLog, Connection => NonQuery(Connection,
        "INSERT INTO state_log (name, user_name, old_state, new_state) VALUES (@p0, @p1, @p2, @p3)", Name, UserName, OldState, NewState));
    }

    /// <summary>The value stored under the keys, or an empty string if none is or its life time has passed.</summary>
    public static object GetPersistentProperty(string DataGroup, string DataKey, string AssociatedGroup, string AssociatedUser, string AssociatedQueueID, string AssociatedCallID)
    {
      object Value = string.Empty;
      Execute(DatabaseConnectionType.PersistentData, Connection =>
      {
        using (var Command = NewCommand(Connection, "SELECT data_value FROM persistent_data WHERE data_group = @p0 AND data_key = @p1 AND associated_group = @p2 AND associated_user = @p3 AND associated_queue_id = @p4 AND associated_call_id = @p5 AND expires > now()",
          DataGroup, DataKey, AssociatedGroup, AssociatedUser, AssociatedQueueID, AssociatedCallID))
          Value = Command.ExecuteScalar() as string ?? string.Empty;
      });
      return Value;
    }

    /// <summary>Stores a value for LifeTime seconds, replacing the one under the same keys; drops expired values.</summary>
    public static RESULT SetPersistentProperty(string DataGroup, string DataKey, string DataValue, string AssociatedGroup, string AssociatedUser, string AssociatedQueueID, string AssociatedCallID, string UserName, int LifeTime, string ChangedBy, string ChangedFrom, PlugInEntry PlugIn = null)
    {
      Execute(DatabaseConnectionType.PersistentDataMaintenance, Connection => NonQuery(Connection, "DELETE FROM persistent_data WHERE expires <= now()"));
      return Execute(DatabaseConnectionType.PersistentData, Connection => NonQuery(Connection,
        "INSERT INTO persistent_data (data_group, data_key, associated_group, associated_user, associated_queue_id, associated_call_id, data_value, user_name, expires, changed_by, changed_from, plugin) " +
        "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, now() + @p8 * interval '1 second', @p9, @p10, @p11) " +
        "ON CONFLICT (data_group, data_key, associated_group, associated_user, associated_queue_id, associated_call_id) DO UPDATE SET " +
        "data_value = excluded.data_value, user_name = excluded.user_name, expires = excluded.expires, changed_by = excluded.changed_by, changed_from = excluded.changed_from, plugin = excluded.plugin",
        DataGroup, DataKey, AssociatedGroup ?? string.Empty, AssociatedUser ?? string.Empty, AssociatedQueueID ?? string.Empty, AssociatedCallID ?? string.Empty, DataValue, UserName, LifeTime, ChangedBy, ChangedFrom, PlugInName(PlugIn)));
    }

    /// <summary>Adds a user's note to a call and marks the queued call as having one.</summary>
    public static RESULT SetCallInfo(string QueueID, string CallID, string OriginationNumber, string UserName, string CallInfo, string IPAddress, Dictionary<string, string> Query, PlugInEntry PlugIn = null)
    {
      Tracing.Default.LogDictionary(Level.Verbose, "QueueController::Database:SetCallInfo:Query", Query);
      var Result = Execute(DatabaseConnectionType.CallInfo, Connection => NonQuery(Connection,
        "INSERT INTO call_info (queue_id, call_id, origination_number, user_name, call_info, ip_address, plugin) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
        QueueID, CallID, OriginationNumber, UserName, CallInfo, IPAddress, PlugInName(PlugIn)));
      if (Result == RESULT.OK && !string.IsNullOrEmpty(QueueID))
      {
        QueueInfo.SetCallProperty(QueueID, CallID, "IsCallInfoAdded", true);
        QueueInfo.SetCallProperty(QueueID, CallID, "CallInfo", CallInfo);
      }
      return Result;
    }

    private static readonly Dictionary<string, string> CallInfoFields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
      { "CallInfo", "call_info" }, { "UserName", "user_name" }, { "OriginationNumber", "origination_number" },
      { "QueueID", "queue_id" }, { "IPAddress", "ip_address" }, { "Time", "time" },
    };

    /// <summary>The given field of a call's notes, oldest first; an unknown field gives none.</summary>
    public static List<string> GetCallInfoEntries(string CallID, string UserName, string Field, PlugInEntry PlugIn = null)
    {
      var Entries = new List<string>();
      Tracing.Default.LogVerbose("QueueController::Database:GetCallInfoEntries:CallID:{0} UserName:{1} Field:{2}", CallID, UserName, Field);
      if (!CallInfoFields.TryGetValue(Field ?? string.Empty, out var Column))
        return Entries;
      Execute(DatabaseConnectionType.CallInfo, Connection =>
      {
        using (var Command = NewCommand(Connection, $"SELECT {Column} FROM call_info WHERE call_id = @p0 ORDER BY id", CallID))
        using (var Reader = Command.ExecuteReader())
          while (Reader.Read())
            Entries.Add(Reader.IsDBNull(0) ? string.Empty : Convert.ToString(Reader.GetValue(0), Globals.Culture));
      });
      return Entries;
    }

    public static RESULT RemoveCallInfo(string CallID)
    {
      return Execute(DatabaseConnectionType.CallInfo, Connection => NonQuery(Connection, "DELETE FROM call_info WHERE call_id = @p0", CallID));
    }

    private static string PlugInName(PlugInEntry PlugIn)
    {
      return PlugInEntry.IsNullOrDefault(PlugIn) ? null : PlugIn.Identifier.ToString("B");
    }

    internal static NpgsqlCommand NewCommand(NpgsqlConnection Connection, string Sql, params object[] Values)
    {
      var Command = new NpgsqlCommand(Sql, Connection);
      for (int Index = 0; Index < Values.Length; Index++)
        Command.Parameters.AddWithValue("p" + Index, Values[Index] ?? DBNull.Value);
      return Command;
    }

    internal static void NonQuery(NpgsqlConnection Connection, string Sql, params object[] Values)
    {
      using (var Command = NewCommand(Connection, Sql, Values))
        Command.ExecuteNonQuery();
    }

    /// <summary>
    /// Opens a connection and runs the work on it. A connection that cannot be opened marks the
    /// kind Broken and adds its error; an opened one marks it Open and removes the error.
    /// </summary>
    internal static RESULT Execute(DatabaseConnectionType Type, Action<NpgsqlConnection> Work)
    {
      NpgsqlConnection Connection;
      try
      {
        Connection = new NpgsqlConnection(Globals.LoggingConnectionString);
        Connection.Open();
      }
      catch (Exception ex)
      {
        Tracing.Default.TryLogException("QueueController::Database:Execute:" + Type, ex);
        ConnectionStates[Type] = ConnectionState.Broken;
        ErrorInfo.AddError(ErrorNumbers[Type], ex);
        return RESULT.NotOK;
      }
      ConnectionStates[Type] = ConnectionState.Open;
      ErrorInfo.RemoveError(ErrorNumbers[Type]);
      try
      {
        using (Connection)
          Work(Connection);
        return RESULT.OK;
      }
      catch (Exception ex)
      {
        Tracing.Default.TryLogException("QueueController::Database:Execute:" + Type, ex);
        return RESULT.NotOK;
      }
    }
  }
}
