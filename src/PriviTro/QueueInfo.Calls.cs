using Gurock.SmartInspect;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using PriviTro.ExternalDevicesInterop;
using SharedExtensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Trace;

namespace PriviTro
{
  public static partial class QueueInfo
  {
    #region Calls

    /// <summary>
    /// Adds a call to a queue and hands out its row. A call added to a closed queue (QueueClosed)
    /// or to one that already holds Size waiting calls (SizeExceeded) is added all the same.
    /// Query's QueueID and Priority win over the arguments; its other entries become call
    /// properties. Waiting calls are ordered by priority (higher first), then by arrival.
    /// </summary>
    public static RESULT AddCallToQueue(string QueueID, string CallID, string Priority, Dictionary<string, string> Query, out DataRow Call)
    {
      Call = null;
      if (!IsLicensed)
        return RESULT.NotLicensed;
      if (Query != null && Query.TryGetValue("QueueID", out var ID)) QueueID = ID;
      if (Query != null && Query.TryGetValue("Priority", out var Value)) Priority = Value;
      Tracing.Default.LogMessage("QueueController::QueueInfo:AddCallToQueue:QueueID:{0} CallID:{1} Priority:{2}", QueueID, CallID, Priority);
      using (new Lock(LockQueues, LockType.Writer))
      {
        var Queue = QueuesTable.Rows.Find(QueueID ?? string.Empty);
        if (Queue == null)
          return RESULT.NotFound;
        if ((Call = CallsTable.Rows.Find(new object[] { QueueID, CallID })) != null)
          return RESULT.AlreadyExists;
        var Result = (string)Queue["State"] == "Closed" ? RESULT.QueueClosed : CountWaiting(QueueID) >= (int)Queue["Size"] ? RESULT.SizeExceeded : RESULT.OK;
        Call = CallsTable.NewRow();
        Call["QueueID"] = QueueID;
        Call["CallID"] = CallID;
        Call["QueueName"] = Queue["Name"];
        Call["Priority"] = int.TryParse(Priority, out var Number) ? Number : 0;
        Call["Sequence"] = ++CallSequence;
        Call["StartTime"] = Call["TriggerTime"] = DateTime.Now;
        CallsTable.Rows.Add(Call);
        foreach (var Entry in (Query ?? new Dictionary<string, string>()).Where(Entry => !Entry.Key.IsOneOf("QueueID", "Priority")))
          SetValue(Call, Entry.Key, Entry.Value);
        UpdatePositions(QueueID);
        return Result;
      }
    }

    private static long CallSequence;

    /// <summary>Statuses of calls that no longer wait in their queue.</summary>
    private static readonly string[] LeftQueue = { "Connected", "Destination script", "Disconnected", "Lost", "Aborted", "Voicemail", "VoicemailFinished", "Callback", "Callback requested", "Custom callback" };

    private static bool IsWaiting(DataRow Call) => !(bool)Call["IsDeleted"] && !((string)Call["Status"]).IsOneOf(LeftQueue);

    private static int Seconds(DataRow Call) => (int)DateTime.Now.Subtract((DateTime)Call["StartTime"]).TotalSeconds;

    private static int CountWaiting(string QueueID) => CallsTable.Select(FilterEquals("QueueID", QueueID)).Count(IsWaiting);

    private static IEnumerable<DataRow> WaitingCalls(string QueueID) => CallsTable.Select(FilterEquals("QueueID", QueueID), "Priority DESC, Sequence ASC").Where(IsWaiting);

    /// <summary>Numbers the waiting calls of a queue 1, 2, … in their order; calls that left get 0.</summary>
    private static void UpdatePositions(string QueueID)
    {
      var Waiting = WaitingCalls(QueueID).ToList();
      foreach (var Call in CallsTable.Select(FilterEquals("QueueID", QueueID)))
      {
        Call["CallPosition"] = Waiting.IndexOf(Call) + 1;
        Call["CallsInQueue"] = Waiting.Count;
      }
    }

    private static DataRow FindCall(DataRow Call, string QueueID, string CallID)
    {
      Call = Call ?? CallsTable.Rows.Find(new object[] { QueueID ?? string.Empty, CallID ?? string.Empty });
      return Call == null || Call.RowState == DataRowState.Detached || Call.RowState == DataRowState.Deleted ? null : Call;
    }

    public static RESULT SetCallProperty(string QueueID, string CallID, string PropertyName, object PropertyValue)
    {
      return SetCallProperty(null, QueueID, CallID, PropertyName, PropertyValue, false);
    }

    public static RESULT SetCallProperty(DataRow Call, string QueueID, string CallID, string PropertyName, object PropertyValue)
    {
      return SetCallProperty(Call, QueueID, CallID, PropertyName, PropertyValue, false);
    }

    /// <summary>
    /// Sets a property of the call given by its row, or else by queue and call ID, and stamps
    /// its TriggerTime. A property whose name starts with CDR also goes to the call's CDR
    /// history, under this CallID. Throws if the value does not fit the property's column.
    /// </summary>
    private static RESULT SetCallProperty(DataRow Call, string QueueID, string CallID, string PropertyName, object PropertyValue, bool IgnoreLicense)
    {
      if (!IgnoreLicense && !IsLicensed)
        return RESULT.NotLicensed;
      Tracing.Default.LogVerbose("QueueController::QueueInfo:SetCallProperty:QueueID:{0} CallID:{1} PropertyName:{2} PropertyValue:{3}", QueueID, CallID, PropertyName, PropertyValue);
      using (new Lock(LockQueues, LockType.Reader))
        Call = FindCall(Call, QueueID, CallID);
      if (Call == null)
        return RESULT.NotFound;
      if (PropertyName.StartsWith("CDR", StringComparison.Ordinal))
        CDRInfo.SetCDRProperty(CallID, CallIDType.Queue, PropertyName, PropertyValue);
      bool StateChanged;
      using (new Lock(LockQueues, LockType.Writer))
      {
        if (FindCall(Call, QueueID, CallID) == null)
          return RESULT.NotFound;
        StateChanged = PropertyName == "CDRState" && !Equals(GetValue(Call, PropertyName, null), PropertyValue);
        Call["TriggerTime"] = DateTime.Now;
        SetValue(Call, PropertyName, PropertyValue);
        if (PropertyName.IsOneOf("Status", "IsDeleted", "Priority"))
          UpdatePositions((string)Call["QueueID"]);
      }
      if (StateChanged)
        CountCallState(Call, PropertyValue.ToString());
      return RESULT.OK;
    }

    /// <summary>The queue statistic field that counts a call reaching each CDR state.</summary>
    private static readonly Dictionary<string, string> StateCounters = new Dictionary<string, string>
    {
      ["Queued"] = StatisticInfoFields.CountCalls, ["Connected"] = StatisticInfoFields.CountConnected, ["Busy"] = StatisticInfoFields.CountBusy,
      ["Rejected"] = StatisticInfoFields.CountRejected, ["Lost"] = StatisticInfoFields.CountLost, ["Aborted"] = StatisticInfoFields.CountAborted,
      ["Voicemail"] = StatisticInfoFields.CountVoicemail, ["Offline"] = StatisticInfoFields.CountLoggedOff, ["Timeout"] = StatisticInfoFields.CountTimeout,
      ["CallTimeout"] = StatisticInfoFields.CountTimeout, ["EscalationTimeout"] = StatisticInfoFields.CountTimeout,
      ["SimpleCallbackRequested"] = StatisticInfoFields.CountCallback, ["AdvancedCallbackRequested"] = StatisticInfoFields.CountCallback,
      ["Deflected"] = StatisticInfoFields.CountTransferred, ["Pickup"] = StatisticInfoFields.CountTransferred
    };

    /// <summary>
    /// Counts a call's new CDR state in its queue's statistics, and a connection also for the
    /// answering agent. The waiting time runs from the call's start until it is connected or
    /// ends, the calling time from its connection until it ends.
    /// </summary>
    private static void CountCallState(DataRow Call, string State)
    {
      string QueueID = (string)Call["QueueID"];
      DateTime StartTime = (DateTime)Call["StartTime"], Now = DateTime.Now;
      if (StateCounters.TryGetValue(State, out string Counter))
        StatisticInfo.SetStatisticalValue(StatisticType.Queue, QueueID, Counter, StatisticAction.Increment);
      if (State == "Connected")
      {
        using (new Lock(LockQueues, LockType.Writer))
          SetValue(Call, "ConnectTime", Now);
        StatisticInfo.SetStatisticalValue(StatisticType.Agent, UserInfo.GetUserName((string)Call["ConnectedName"], (string)Call["ConnectedPlugIn"]), StatisticInfoFields.CountConnected, StatisticAction.Increment);
        StatisticInfo.SetStatisticalValue(StatisticType.Queue, QueueID, StatisticInfoFields.WaitingTime, StatisticAction.Recalculate, StartTime, Now);
      }
      else if (State == "Disconnected")
      {
        DateTime EndTime = (DateTime)GetValue(Call, "CDREndDate", Now);
        if (GetValue(Call, "ConnectTime", null) is DateTime ConnectTime)
          StatisticInfo.SetStatisticalValue(StatisticType.Queue, QueueID, StatisticInfoFields.CallingTime, StatisticAction.Recalculate, ConnectTime, EndTime);
        else
          StatisticInfo.SetStatisticalValue(StatisticType.Queue, QueueID, StatisticInfoFields.WaitingTime, StatisticAction.Recalculate, StartTime, EndTime);
      }
    }

    /// <summary>SetCallProperty that returns Error instead of throwing.</summary>
    public static RESULT TrySetCallProperty(DataRow Call, string QueueID, string CallID, string PropertyName, object PropertyValue)
    {
      try
      {
        return SetCallProperty(Call, QueueID, CallID, PropertyName, PropertyValue);
      }
      catch (Exception ex)
      {
        Tracing.Default.TryLogException("QueueController::QueueInfo:TrySetCallProperty", ex);
        return RESULT.Error;
      }
    }

    /// <summary>Sets each parameter as a call property; without Overwrite only those the call has no value for.</summary>
    public static RESULT SetCallProperties(string QueueID, string CallID, Dictionary<string, string> Parameters, bool Overwrite)
    {
      var Result = RESULT.OK;
      foreach (var Parameter in Parameters.ToList())
        if (Overwrite || GetCallProperty(QueueID, CallID, Parameter.Key, null) == null)
          if (SetCallProperty(QueueID, CallID, Parameter.Key, Parameter.Value) != RESULT.OK)
            Result = RESULT.NotOK;
      return Result;
    }

    public static object GetCallProperty(string QueueID, string CallID, string PropertyName, object DefaultValue, bool IgnoreLicense = false)
    {
      return GetCallProperty(null, QueueID, CallID, PropertyName, DefaultValue, IgnoreLicense);
    }

    /// <summary>Reads from the given row (as GetCalls returns), else from the call; the default if unset.</summary>
    public static object GetCallProperty(DataRow Call, string QueueID, string CallID, string PropertyName, object DefaultValue, bool IgnoreLicense = false)
    {
      if (!IgnoreLicense && !IsLicensed)
        return string.Empty;
      using (new Lock(LockQueues, LockType.Reader))
        return GetValue(Call ?? FindCall(null, QueueID, CallID), PropertyName, DefaultValue);
    }

    /// <summary>The call's place among the waiting calls of its queue (0 once it left), and their number.</summary>
    public static int GetCallPosition(DataRow Call, string QueueID, string CallID, out int Positions)
    {
      using (new Lock(LockQueues, LockType.Reader))
      {
        Call = FindCall(Call, QueueID, CallID);
        Positions = Call == null ? 0 : CountWaiting((string)Call["QueueID"]);
        return Call == null ? 0 : (int)Call["CallPosition"];
      }
    }

    /// <summary>
    /// A copy of the visible calls of one queue, or of all with "All", that match the filter,
    /// sorted (by start time unless a sorter is given) and cut to the columns named.
    /// </summary>
    public static DataTable GetCalls(string QueueID, QueueCallType Type, string Filter, string UserName, string Columns, string Sorter)
    {
      Tracing.Default.LogVerbose("QueueController::QueueInfo:GetCalls:QueueID:{0} Type:{1} Filter:{2} UserName:{3}", QueueID, Type, Filter, UserName);
      if (!IsLicensed)
        return CallsTable.Clone();
      var Expression = "IsVisible = true AND IsDeleted = false" + (QueueID == "All" ? string.Empty : " AND " + FilterEquals("QueueID", QueueID)) + (string.IsNullOrEmpty(Filter) ? string.Empty : $" AND ({Filter})");
      using (new Lock(LockQueues, LockType.Reader))
        return Select(CallsTable, Expression, string.IsNullOrEmpty(Sorter) ? "StartTime" : Sorter, Columns);
    }

    public static List<string> GetCallsHeaders(string QueueID, QueueCallType Type, string Filter, string UserName, string Columns, string Sorter)
    {
      return GetCalls(QueueID, Type, Filter, UserName, Columns, Sorter).Columns.Cast<DataColumn>().Select(Column => Column.ColumnName).ToList();
    }

    /// <summary>Moves a waiting call one place up or down, or to the top or bottom of its queue.</summary>
    public static RESULT MoveCall(string QueueID, string CallID, Direction Direction)
    {
      if (!IsLicensed)
        return RESULT.NotLicensed;
      using (new Lock(LockQueues, LockType.Writer))
      {
        var Waiting = WaitingCalls(QueueID).ToList();
        var Call = FindCall(null, QueueID, CallID);
        var Index = Waiting.IndexOf(Call);
        if (Index < 0)
          return RESULT.NotFound;
        var Other = Direction == Direction.Up ? Index - 1 : Direction == Direction.Down ? Index + 1 : Direction == Direction.Top ? 0 : Waiting.Count - 1;
        if (Other < 0 || Other >= Waiting.Count)
          return RESULT.OutOfRange;
        var Priority = Waiting[Other]["Priority"];
        var Sequence = (long)Waiting[Other]["Sequence"];
        if (Direction.IsOneOf(Direction.Up, Direction.Down))
        {
          Waiting[Other]["Priority"] = Call["Priority"];
          Waiting[Other]["Sequence"] = Call["Sequence"];
        }
        Call["Priority"] = Priority;
        Call["Sequence"] = Direction == Direction.Top ? Sequence - 1 : Direction == Direction.Bottom ? ++CallSequence : Sequence;
        UpdatePositions(QueueID);
        return RESULT.OK;
      }
    }

    /// <summary>Asks the call's script to connect the waiting call to the destination.</summary>
    public static RESULT PickupCall(string QueueID, string CallID, string PickupDestination)
    {
      if (string.IsNullOrEmpty(PickupDestination))
        return RESULT.MissingParameter;
      using (new Lock(LockQueues, LockType.Writer))
      {
        var Call = FindCall(null, QueueID, CallID);
        if (Call == null)
          return RESULT.NotFound;
        if (!IsWaiting(Call))
          return RESULT.NotAllowed;
        return SetCallProperty(Call, QueueID, CallID, "PickupDestination", PickupDestination);
      }
    }

    public static RESULT PickupAbort(string QueueID, string CallID)
    {
      return SetCallProperty(QueueID, CallID, "PickupDestination", string.Empty);
    }

    /// <summary>Hides the queue's lost calls from this caller number (the call itself only if it is one).</summary>
    public static RESULT RemoveLostCalls(string QueueID, string CallID, string CallerNumber, string ChangedBy, string ChangedFrom = null)
    {
      return HideCalls(QueueID, CallID, Call => (string)Call["Status"] == "Lost" && (string)Call["CallerNumber"] == CallerNumber, "IsLost", ChangedBy, ChangedFrom);
    }

    /// <summary>Hides the queue's callbacks to this caller number (the call itself only if it is one).</summary>
    public static RESULT RemoveCallbackCalls(string QueueID, string CallID, string CallerNumber, string ChangedBy, string ChangedFrom)
    {
      return HideCalls(QueueID, CallID, Call => ((string)Call["Status"]).IsOneOf("Callback", "Callback requested", "Custom callback") && (string)Call["CallbackCallerNumber"] == CallerNumber, "IsManualCallback", ChangedBy, ChangedFrom);
    }

    /// <summary>Marks the call's voicemail deleted and hides it.</summary>
    public static RESULT RemoveVoicemails(string QueueID, string CallID, string ChangedBy, string ChangedFrom)
    {
      return HideCalls(QueueID, CallID, Call => (string)Call["CallID"] == CallID, "IsDeleted", ChangedBy, ChangedFrom, true);
    }

    private static RESULT HideCalls(string QueueID, string CallID, Func<DataRow, bool> Matches, string Flag, string ChangedBy, string ChangedFrom, bool FlagValue = false)
    {
      Tracing.Default.LogMessage("QueueController::QueueInfo:HideCalls:QueueID:{0} CallID:{1} Flag:{2} ChangedBy:{3} ChangedFrom:{4}", QueueID, CallID, Flag, ChangedBy, ChangedFrom);
      List<DataRow> Calls;
      using (new Lock(LockQueues, LockType.Reader))
        Calls = CallsTable.Select(FilterEquals("QueueID", QueueID)).Where(Matches).ToList();
      foreach (var Call in Calls)
      {
        SetCallProperty(Call, QueueID, (string)Call["CallID"], Flag, FlagValue);
        SetCallProperty(Call, QueueID, (string)Call["CallID"], "IsVisible", false);
      }
      return Calls.Count > 0 ? RESULT.OK : RESULT.NotFound;
    }

    /// <summary>
    /// The agent who last took a call from this caller number: the first one connected for the
    /// modes Agent (1) and QueueAgent (3), the last one for Employee (2) and QueueEmployee (4);
    /// the Queue modes look in this queue only.
    /// </summary>
    public static bool GetLastAgent(string LastAgentDelivery, string QueueID, string CallerNumber, out string AgentName, out string AgentNumber, out PlugInEntry AgentPlugIn)
    {
      var Mode = (LastAgentDelivery ?? string.Empty).FirstOrDefault();
      var Prefix = Mode.IsOneOf('1', '3') ? "Initial" : string.Empty;
      DataRow Last;
      using (new Lock(LockQueues, LockType.Reader))
        Last = CallsTable.Select(FilterEquals("CallerNumber", CallerNumber) + (Mode.IsOneOf('3', '4') ? " AND " + FilterEquals("QueueID", QueueID) : string.Empty), "StartTime DESC")
          .FirstOrDefault(Call => !(bool)Call["IsLastAgentCleared"] && (string)Call[Prefix + "ConnectedName"] != string.Empty);
      AgentName = (string)Last?[Prefix + "ConnectedName"];
      AgentNumber = (string)Last?[Prefix + "ConnectedNumber"];
      AgentPlugIn = Last != null && Guid.TryParse((string)Last["ConnectedPlugIn"], out var Identifier) && PlugInInfo.TryGetPlugInFromIdentifier(Identifier, out var PlugIn) ? PlugIn : PlugInEntry.Default;
      return Last != null;
    }

    /// <summary>Makes the user no longer the last agent of any caller.</summary>
    public static void ClearLastAgent(string UserName, bool Logging, PlugInEntry PlugIn = null)
    {
      if (Logging)
        Tracing.Default.LogMessage("QueueController::QueueInfo:ClearLastAgent:UserName:{0}", UserName);
      using (new Lock(LockQueues, LockType.Writer))
        foreach (var Call in CallsTable.Select($"{FilterEquals("ConnectedName", UserName)} OR {FilterEquals("InitialConnectedName", UserName)}"))
          Call["IsLastAgentCleared"] = true;
    }

    /// <summary>
    /// Every second: updates the calls' Duration (seconds since they came), marks deleted the
    /// calls whose time after disconnect, abort, loss or voicemail (the call's DisconnectTimeout,
    /// AbortTimeout, LostTimeout or VoicemailTimeout in seconds) has passed since their last
    /// change, and removes deleted calls. After midnight,
    /// with RestartAtMidnight set, ends the program so that the service is started afresh.
    /// </summary>
    private static void CheckCalls()
    {
      Tracing.Default.EnterThreadEx(Level.Message, "QueueController::QueueInfo:CheckCalls");
      var Today = DateTime.Today;
      do
      {
        try
        {
          using (new Lock(LockQueues, LockType.Writer))
          {
            foreach (DataRow Call in CallsTable.Select("IsDeleted = false"))
            {
              Call["Duration"] = QueueInfo.Seconds(Call);
              var Status = (string)Call["Status"];
              var Timeout = Status == "Disconnected" ? "DisconnectTimeout" : Status == "Aborted" ? "AbortTimeout" : Status == "Lost" ? "LostTimeout" : Status.StartsWith("Voicemail") ? "VoicemailTimeout" : null;
              if (Timeout != null && int.TryParse(Convert.ToString(GetValue(Call, Timeout, string.Empty)), out var Seconds) && Seconds > 0 && ((DateTime)Call["TriggerTime"]).AddSeconds(Seconds) <= DateTime.Now)
                Call["IsDeleted"] = true;
            }
            var Deleted = CallsTable.Select("IsDeleted = true");
            foreach (var Call in Deleted)
              CallsTable.Rows.Remove(Call);
            foreach (var QueueID in Deleted.Select(Call => (string)Call["QueueID"]).Distinct())
              UpdatePositions(QueueID);
          }
          if (RestartAtMidnight && DateTime.Today != Today)
          {
            Tracing.Default.LogMessage("QueueController::QueueInfo:CheckCalls:Restart at midnight");
            Environment.Exit(1);
          }
        }
        catch (Exception ex)
        {
          Tracing.Default.TryLogException("QueueController::QueueInfo:CheckCalls", ex);
        }
      } while (!Thread.CurrentThread.SleepOrExit(1000));
      Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::QueueInfo:CheckCalls");
    }

    #endregion
  }
}
