using Gurock.SmartInspect;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using SharedExtensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Trace;

namespace PriviTro
{
  /// <summary>
  /// The active calls of the telephone system and the virtual calls of plug-ins, one row per
  /// call. A call's CDR history follows its row (CDRInfo, CallIDType.CDR) while its state,
  /// names, numbers or times change; when its State becomes Disconnected the history is written
  /// to the database and the call's infos are removed.
  /// </summary>
  public static class CallInfo
  {
    private static readonly DataTable Calls;
    private static readonly ReaderWriterLockSlim LockCalls = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

    /// <summary>The columns CDRInfo.SetCDRProperty(DataRow, …) reads besides CallID and State.</summary>
    private static readonly string[] CDRColumns = { "CalledName", "CalledNumber", "DestinationName", "DestinationNumber", "OriginationName", "OriginationNumber", "StartTime", "ScriptConnectTime", "ConnectTime", "Charges", "DestinationDeviceName", "OriginationDeviceName", "ProjectNumber", "Custom7", "IsCallback" };

    static CallInfo()
    {
      Calls = new DataTable("Calls") { CaseSensitive = false };
      Calls.Columns.Add("CallID", typeof(string));
      Calls.Columns.Add("VirtualName", typeof(string)).DefaultValue = string.Empty;
      Calls.Columns.Add("PlugIn", typeof(PlugInEntry));
      Calls.Columns.Add("CallType", typeof(CallType)).DefaultValue = CallType.None;
      foreach (var Name in new[] { "State", "StateConference", "CalledName", "CalledNumber", "DestinationName", "DestinationNumber", "OriginationName", "OriginationNumber", "Charges", "DestinationDeviceName", "OriginationDeviceName", "ProjectNumber", "Custom7" })
        Calls.Columns.Add(Name, typeof(string)).DefaultValue = string.Empty;
      foreach (var Name in new[] { "StartTime", "ScriptConnectTime", "ConnectTime", "DisconnectTime" })
        Calls.Columns.Add(Name, typeof(DateTime));
      Calls.Columns.Add("Duration", typeof(double)).DefaultValue = 0d;
      foreach (var Name in new[] { "IsCallback", "IsIncoming", "IsVirtualConferencePlanned", "IsActive", "IsConnected", "IsDisconnected", "IsCallInfoAdded", "IsDeleted" })
        Calls.Columns.Add(Name, typeof(bool)).DefaultValue = false;
      Calls.Columns.Add("IsVisible", typeof(bool)).DefaultValue = true;
      Calls.PrimaryKey = new[] { Calls.Columns["CallID"] };
    }

    public static bool ContainsCall(string CallID)
    {
      using (new Lock(LockCalls, LockType.Reader))
        return Calls.Rows.Find(CallID ?? string.Empty) != null;
    }

    public static object GetCallProperty(string CallID, string PropertyName, object DefaultValue)
    {
      using (new Lock(LockCalls, LockType.Reader))
        return QueueInfo.GetValue(Calls.Rows.Find(CallID ?? string.Empty), PropertyName, DefaultValue);
    }

    /// <summary>Sets a property of a known call (NotFound for others).</summary>
    public static RESULT SetCallProperty(string CallID, string PropertyName, object PropertyValue)
    {
      return SetCallProperty(CallID, string.Empty, PropertyName, PropertyValue, false, null);
    }

    /// <summary>Sets a property of a plug-in's virtual call; with Create a missing call is made, started now.</summary>
    public static RESULT SetVirtualCallProperty(string CallID, string VirtualName, string PropertyName, object PropertyValue, bool Create, PlugInEntry PlugIn)
    {
      return SetCallProperty(CallID, VirtualName, PropertyName, PropertyValue, Create, PlugIn);
    }

    private static RESULT SetCallProperty(string CallID, string VirtualName, string PropertyName, object PropertyValue, bool Create, PlugInEntry PlugIn)
    {
      Tracing.Default.LogVerbose("QueueController::CallInfo:SetCallProperty:CallID:{0} VirtualName:{1} PropertyName:{2} PropertyValue:{3}", CallID, VirtualName, PropertyName, PropertyValue);
      DataRow Call;
      bool Disconnected;
      using (new Lock(LockCalls, LockType.Writer))
      {
        Call = Calls.Rows.Find(CallID ?? string.Empty);
        if (Call == null && !Create)
          return RESULT.NotFound;
        if (Call == null)
        {
          Call = Calls.NewRow();
          Call["CallID"] = CallID;
          Call["VirtualName"] = VirtualName ?? string.Empty;
          Call["PlugIn"] = (object)PlugIn ?? DBNull.Value;
          Call["StartTime"] = DateTime.Now;
          Calls.Rows.Add(Call);
        }
        var WasDisconnected = (string)Call["State"] == "Disconnected";
        QueueInfo.SetValue(Call, PropertyName, PropertyValue);
        Disconnected = PropertyName == "State" && !WasDisconnected && (string)Call["State"] == "Disconnected";
        if (!(PropertyName == "State" || PropertyName.IsOneOf(CDRColumns)) || WasDisconnected)
          return RESULT.OK;
      }
      CDRInfo.SetCDRProperty(Call, CallIDType.CDR, Disconnected);
      if (Disconnected)
        Database.RemoveCallInfo(CallID);
      return RESULT.OK;
    }

    /// <summary>
    /// A copy of the visible calls of the type that match the filter, sorted and cut to the
    /// columns named. Who asks (UserName, FilterType) and the dialed number are only logged.
    /// </summary>
    public static DataTable GetCalls(CallType CallType, string Filter, string UserName, string Columns, string Sorter, FilterType FilterType, string DialedNumber)
    {
      Tracing.Default.LogVerbose("QueueController::CallInfo:GetCalls:CallType:{0} Filter:{1} UserName:{2} FilterType:{3} DialedNumber:{4}", CallType, Filter, UserName, FilterType, DialedNumber);
      using (new Lock(LockCalls, LockType.Reader))
      {
        var Table = Calls.Clone();
        foreach (var Call in Calls.Select(string.IsNullOrEmpty(Filter) ? string.Empty : $"({Filter})").Where(Call => ((CallType)Call["CallType"] & CallType) != 0 && (bool)Call["IsVisible"] && !(bool)Call["IsDeleted"]))
          Table.ImportRow(Call);
        return QueueInfo.Select(Table, null, Sorter, Columns);
      }
    }

    public static List<string> GetHeaders(CallType CallType, string Filter, string UserName, string Columns, string Sorter, FilterType FilterType, string DialedNumber)
    {
      return GetCalls(CallType, Filter, UserName, Columns, Sorter, FilterType, DialedNumber).Columns.Cast<DataColumn>().Select(Column => Column.ColumnName).ToList();
    }

    /// <summary>Drops the virtual calls of a plug-in that is gone.</summary>
    public static void RemovePlugIn(PlugInEntry PlugIn)
    {
      using (new Lock(LockCalls, LockType.Writer))
        foreach (var Call in Calls.Rows.Cast<DataRow>().Where(Call => Call["PlugIn"] is PlugInEntry Entry && Entry.Identifier == PlugIn.Identifier).ToList())
          Calls.Rows.Remove(Call);
    }
  }
}
