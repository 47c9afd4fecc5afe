using Gurock.SmartInspect;
using PlugInInterface.Enums;
using SharedExtensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Trace;

namespace PriviTro
{
  /// <summary>
  /// The queues and the calls waiting in them: one row per queue in QueuesTable, one row per call
  /// in CallsTable, both guarded by LockQueues. Properties that no column holds yet get a column of
  /// type object on first write. The queue configuration (its attributes and its open or closed
  /// state) is kept in Config\Queues\&lt;QueueID&gt;.ini, and default and user queues are created
  /// again from there at start. Everything but reading with IgnoreLicense needs a valid licence.
  /// </summary>
  public static partial class QueueInfo
  {
    #region Properties

    public static readonly DataTable QueuesTable;
    public static readonly DataTable CallsTable;
    private static readonly ReaderWriterLockSlim LockQueues = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
    private static Thread CheckCallsThread;

    /// <summary>Set when the service should end at the next midnight, so that it is started afresh.</summary>
    public static bool RestartAtMidnight;

    /// <summary>Queues counted against the licensed queues: all but user queues.</summary>
    public static int CountQueues { get { using (new Lock(LockQueues, LockType.Reader)) return QueuesTable.Select("IsUser = false").Length; } }
    public static int CountUserQueues { get { using (new Lock(LockQueues, LockType.Reader)) return QueuesTable.Select("IsUser = true").Length; } }
    public static int FreeQueues => Math.Max(0, LicenseInfo.BaseLicensedQueues - CountQueues);
    public static int FreeUserQueues => Math.Max(0, LicenseInfo.OptionUserQueuesLicensedUsers - CountUserQueues);

    private static string QueuesFolder => Path.Combine(Application.StartupPath, "Config", "Queues");

    #endregion

    #region Constructor, Init, Dispose

    static QueueInfo()
    {
      QueuesTable = new DataTable("Queues") { CaseSensitive = false };
      QueuesTable.Columns.Add("ID", typeof(string));
      foreach (var Name in new[] { "Name", "UserName", "UserID", "CallID" })
        QueuesTable.Columns.Add(Name, typeof(string)).DefaultValue = string.Empty;
      QueuesTable.Columns.Add("Size", typeof(int)).DefaultValue = int.MaxValue;
      QueuesTable.Columns.Add("State", typeof(string)).DefaultValue = "Open";
      QueuesTable.Columns.Add("IsUser", typeof(bool)).DefaultValue = false;
      QueuesTable.Columns.Add("IsDefault", typeof(bool)).DefaultValue = false;
      QueuesTable.Columns.Add("TriggerTime", typeof(DateTime));
      QueuesTable.PrimaryKey = new[] { QueuesTable.Columns["ID"] };

      CallsTable = new DataTable("Calls") { CaseSensitive = false };
      CallsTable.Columns.Add("QueueID", typeof(string));
      CallsTable.Columns.Add("CallID", typeof(string));
      foreach (var Name in new[] { "QueueName", "Status", "CallerNumber", "CallbackCallerNumber", "PickupDestination", "ConnectedName", "ConnectedNumber", "ConnectedPlugIn", "InitialConnectedName", "InitialConnectedNumber" })
        CallsTable.Columns.Add(Name, typeof(string)).DefaultValue = string.Empty;
      CallsTable.Columns.Add("Priority", typeof(int)).DefaultValue = 0;
      CallsTable.Columns.Add("Sequence", typeof(long));
      CallsTable.Columns.Add("CallPosition", typeof(int)).DefaultValue = 0;
      CallsTable.Columns.Add("CallsInQueue", typeof(int)).DefaultValue = 0;
      CallsTable.Columns.Add("Duration", typeof(int)).DefaultValue = 0;
      CallsTable.Columns.Add("StartTime", typeof(DateTime));
      CallsTable.Columns.Add("TriggerTime", typeof(DateTime));
      CallsTable.Columns.Add("IsVisible", typeof(bool)).DefaultValue = true;
      CallsTable.Columns.Add("IsDeleted", typeof(bool)).DefaultValue = false;
      CallsTable.Columns.Add("IsLastAgentCleared", typeof(bool)).DefaultValue = false;
      CallsTable.PrimaryKey = new[] { CallsTable.Columns["QueueID"], CallsTable.Columns["CallID"] };
    }

    /// <summary>Creates the default and user queues saved in Config\Queues and starts the call check.</summary>
    public static void Init()
    {
      Tracing.Default.EnterThreadEx(Level.Message, "QueueController::QueueInfo:Init");
      if (Directory.Exists(QueuesFolder))
        foreach (var File in Directory.GetFiles(QueuesFolder, "*.ini"))
        {
          var Values = ReadProfileSection(File, "Queue");
          if (Values.TryGetValue("ID", out var ID) && (Values.TryGetValue("IsDefault", out var IsDefault) && IsDefault == "True" || Values.TryGetValue("IsUser", out var IsUser) && IsUser == "True"))
            using (new Lock(LockQueues, LockType.Writer))
              if (QueuesTable.Rows.Find(ID) == null)
                AddQueue(ID, Values);
        }
      CheckCallsThread = new Thread(CheckCalls) { IsBackground = true, Priority = ThreadPriority.BelowNormal };
      CheckCallsThread.Start();
      Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::QueueInfo:Init");
    }

    /// <summary>Waits for the call check, which ends on WaitHandlesExtensionMethods.ExitEvent.</summary>
    public static void Dispose()
    {
      CheckCallsThread?.Join(5000);
    }

    #endregion

    #region Queues

    private static bool IsLicensed => LicenseInfo.BaseMode >= LicenseType.Standard && LicenseInfo.BaseMode != LicenseType.ExpirationExceeded;

    /// <summary>
    /// Creates a queue, or changes name and size of an existing one (AlreadyExists; SizeExceeded
    /// if it already holds Size waiting calls). Query's QueueID and QueueName win over the
    /// arguments. With Size -1 nothing is created: OK tells that a queue of this kind may be.
    /// User queues count against the licensed user queues, all others against the licensed
    /// queues (0 licensed means no limit).
    /// </summary>
    public static RESULT CreateQueue(string QueueID, string QueueName, string UserName, string UserID, string CallID, int Size, bool IsUser, bool IsDefault, Dictionary<string, string> Query)
    {
      if (!IsLicensed)
        return RESULT.NotLicensed;
      if (Query != null && Query.TryGetValue("QueueID", out var ID)) QueueID = ID;
      if (Query != null && Query.TryGetValue("QueueName", out var Name)) QueueName = Name;
      Tracing.Default.LogMessage("QueueController::QueueInfo:CreateQueue:QueueID:{0} QueueName:{1} UserName:{2} Size:{3} IsUser:{4} IsDefault:{5}", QueueID, QueueName, UserName, Size, IsUser, IsDefault);
      if (IsUser && string.IsNullOrEmpty(QueueName))
        QueueName = UserName;
      using (new Lock(LockQueues, LockType.Writer))
      {
        var Licensed = IsUser ? LicenseInfo.OptionUserQueuesLicensedUsers : LicenseInfo.BaseLicensedQueues;
        var MayCreate = (!IsUser || LicenseInfo.IsUserQueuesModuleLicensed) && (Licensed == 0 || (IsUser ? CountUserQueues : CountQueues) < Licensed);
        if (Size == -1)
          return MayCreate ? RESULT.OK : RESULT.NotAllowed;
        var Queue = QueuesTable.Rows.Find(QueueID);
        if (Queue != null)
        {
          if (!string.IsNullOrWhiteSpace(QueueName)) Queue["Name"] = QueueName;
          Queue["Size"] = Size;
          return CountWaiting(QueueID) >= Size ? RESULT.SizeExceeded : RESULT.AlreadyExists;
        }
        if (string.IsNullOrWhiteSpace(QueueID) || string.IsNullOrWhiteSpace(QueueName) || !MayCreate)
          return RESULT.NotAllowed;
        var Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "State", "Open" } };
        var File = GetQueueFile(QueueID);
        if (File != null && System.IO.File.Exists(File))
          Values["State"] = ReadProfileSection(File, "Queue").TryGetValue("State", out var State) ? State : "Open";
        Values["Name"] = QueueName;
        Values["UserName"] = UserName;
        Values["UserID"] = UserID;
        Values["CallID"] = CallID;
        Values["Size"] = Size.ToString(CultureInfo.InvariantCulture);
        Values["IsUser"] = IsUser.ToString();
        Values["IsDefault"] = IsDefault.ToString();
        SaveQueue(AddQueue(QueueID, Values));
        return RESULT.Created;
      }
    }

    private static DataRow AddQueue(string QueueID, Dictionary<string, string> Values)
    {
      var Queue = QueuesTable.NewRow();
      Queue["ID"] = QueueID;
      foreach (var Value in Values.Where(Value => QueuesTable.Columns.Contains(Value.Key) && Value.Key != "ID"))
        Queue[Value.Key] = Convert.ChangeType(Value.Value, QueuesTable.Columns[Value.Key].DataType, CultureInfo.InvariantCulture);
      Queue["TriggerTime"] = DateTime.Now;
      QueuesTable.Rows.Add(Queue);
      return Queue;
    }

    /// <summary>Changes the non-empty attributes of a queue and saves them.</summary>
    public static RESULT EditQueue(string QueueID, string QueueName, string UserName, string UserID, int Size, Dictionary<string, string> Query)
    {
      if (!IsLicensed)
        return RESULT.NotLicensed;
      using (new Lock(LockQueues, LockType.Writer))
      {
        var Queue = QueuesTable.Rows.Find(QueueID);
        if (Queue == null)
          return RESULT.NotFound;
        if (!string.IsNullOrEmpty(QueueName)) Queue["Name"] = QueueName;
        if (!string.IsNullOrEmpty(UserName)) Queue["UserName"] = UserName;
        if (!string.IsNullOrEmpty(UserID)) Queue["UserID"] = UserID;
        Queue["Size"] = Size;
        SaveQueue(Queue);
        return RESULT.OK;
      }
    }

    /// <summary>Creates a copy of a queue under a new ID, if one more queue of its kind may be created.</summary>
    public static RESULT CloneQueue(string QueueID)
    {
      var Queue = QueuesTable.Rows.Find(QueueID);
      if (Queue == null)
        return RESULT.NotFound;
      return CreateQueue(Guid.NewGuid().ToString(), (string)Queue["Name"], (string)Queue["UserName"], (string)Queue["UserID"], string.Empty, (int)Queue["Size"], (bool)Queue["IsUser"], (bool)Queue["IsDefault"], null);
    }

    /// <summary>Removes a queue with its calls and its configuration file.</summary>
    public static RESULT DeleteQueue(string QueueID, Dictionary<string, string> Query)
    {
      if (!IsLicensed)
        return RESULT.NotLicensed;
      using (new Lock(LockQueues, LockType.Writer))
      {
        var Queue = QueuesTable.Rows.Find(QueueID);
        if (Queue == null)
          return RESULT.NotFound;
        foreach (var Call in CallsTable.Select(FilterEquals("QueueID", QueueID)))
          CallsTable.Rows.Remove(Call);
        QueuesTable.Rows.Remove(Queue);
        var File = GetQueueFile(QueueID);
        if (File != null && System.IO.File.Exists(File))
          System.IO.File.Delete(File);
        return RESULT.OK;
      }
    }

    public static RESULT OpenQueue(string QueueID) => SetQueueProperty(QueueID, "State", "Open", string.Empty, true, null);

    public static RESULT CloseQueue(string QueueID) => SetQueueProperty(QueueID, "State", "Closed", string.Empty, true, null);

    /// <summary>Sets a queue property; with Save the queue's configuration file gets it too.</summary>
    public static RESULT SetQueueProperty(string QueueID, string PropertyName, object PropertyValue, string ChangedBy, bool Save, Dictionary<string, string> Query)
    {
      if (!IsLicensed)
        return RESULT.NotLicensed;
      Tracing.Default.LogVerbose("QueueController::QueueInfo:SetQueueProperty:QueueID:{0} PropertyName:{1} PropertyValue:{2} ChangedBy:{3}", QueueID, PropertyName, PropertyValue, ChangedBy);
      using (new Lock(LockQueues, LockType.Writer))
      {
        var Queue = QueuesTable.Rows.Find(QueueID ?? string.Empty);
        if (Queue == null)
          return RESULT.NotFound;
        Queue["TriggerTime"] = DateTime.Now;
        SetValue(Queue, PropertyName, PropertyValue);
        if (Save)
          SaveQueue(Queue);
        return RESULT.OK;
      }
    }

    public static object GetQueueProperty(string QueueID, string PropertyName, object DefaultValue, bool IgnoreLicense = false)
    {
      return GetQueueProperty(null, QueueID, PropertyName, DefaultValue, IgnoreLicense);
    }

    /// <summary>Reads from the given row (as GetQueues returns), else from the queue; the default if unset.</summary>
    public static object GetQueueProperty(DataRow Queue, string QueueID, string PropertyName, object DefaultValue, bool IgnoreLicense)
    {
      if (!IgnoreLicense && !IsLicensed)
        return string.Empty;
      using (new Lock(LockQueues, LockType.Reader))
        return GetValue(Queue ?? QueuesTable.Rows.Find(QueueID ?? string.Empty), PropertyName, DefaultValue);
    }

    /// <summary>Name, size and the number of waiting calls of a queue.</summary>
    public static RESULT GetQueueAttributes(string QueueID, ref string QueueName, ref int QueueSize, ref int CallsInQueue)
    {
      if (!IsLicensed)
        return RESULT.NotLicensed;
      using (new Lock(LockQueues, LockType.Reader))
      {
        var Queue = QueuesTable.Rows.Find(QueueID ?? string.Empty);
        if (Queue == null)
          return RESULT.NotFound;
        QueueName = (string)Queue["Name"];
        QueueSize = (int)Queue["Size"];
        CallsInQueue = CountWaiting(QueueID);
        return RESULT.OK;
      }
    }

    /// <summary>
    /// A copy of the queues (or of one queue) with their call counts and longest waiting and
    /// calling times in seconds, filtered, sorted (by name unless a sorter is given) and cut to
    /// the columns named.
    /// </summary>
    public static DataTable GetQueues(string Filter, string Columns, string Sorter, bool RemoveBlob, string QueueID)
    {
      if (!IsLicensed)
        return QueuesTable.Clone();
      using (new Lock(LockQueues, LockType.Reader))
      {
        var Queues = QueuesTable.Copy();
        if (RemoveBlob && Queues.Columns.Contains("Blob"))
          Queues.Columns.Remove("Blob");
        foreach (var Name in new[] { "CountWaiting", "CountActive", "CountCallbacks", "CountVoicemails", "CountLost", "MaxWaitingTime", "MaxCallingTime" })
          Queues.Columns.Add(Name, typeof(int));
        foreach (DataRow Queue in Queues.Rows)
        {
          var Calls = CallsTable.Select(FilterEquals("QueueID", (string)Queue["ID"]) + " AND IsDeleted = false AND IsVisible = true");
          var Waiting = Calls.Where(IsWaiting).ToList();
          var Active = Calls.Where(Call => ((string)Call["Status"]).IsOneOf("Connected", "Destination script")).ToList();
          Queue["CountWaiting"] = Waiting.Count;
          Queue["CountActive"] = Active.Count;
          Queue["CountCallbacks"] = Calls.Count(Call => ((string)Call["Status"]).IsOneOf("Callback", "Callback requested", "Custom callback"));
          Queue["CountVoicemails"] = Calls.Count(Call => ((string)Call["Status"]).IsOneOf("Voicemail", "VoicemailFinished"));
          Queue["CountLost"] = Calls.Count(Call => (string)Call["Status"] == "Lost");
          Queue["MaxWaitingTime"] = Waiting.Select(Seconds).DefaultIfEmpty(0).Max();
          Queue["MaxCallingTime"] = Active.Select(Seconds).DefaultIfEmpty(0).Max();
        }
        if (!string.IsNullOrEmpty(QueueID))
          Filter = string.IsNullOrEmpty(Filter) ? FilterEquals("ID", QueueID) : $"({Filter}) AND {FilterEquals("ID", QueueID)}";
        return Select(Queues, Filter, string.IsNullOrEmpty(Sorter) ? "Name" : Sorter, Columns);
      }
    }

    /// <summary>The column names GetQueues returns for the same arguments.</summary>
    public static List<string> GetQueuesHeaders(string Filter, string Columns, string Sorter, bool RemoveBlob)
    {
      return GetQueues(Filter, Columns, Sorter, RemoveBlob, null).Columns.Cast<DataColumn>().Select(Column => Column.ColumnName).ToList();
    }

    public static bool TryGetQueueNameFromQueueID(string QueueID, out string QueueName)
    {
      QueueName = (string)GetQueueProperty(QueueID, "Name", null, true);
      return QueueName != null;
    }

    public static bool TryGetQueueIDFromQueueName(string QueueName, out string QueueID)
    {
      using (new Lock(LockQueues, LockType.Reader))
        QueueID = QueuesTable.Select(FilterEquals("Name", QueueName)).Select(Queue => (string)Queue["ID"]).FirstOrDefault();
      return QueueID != null;
    }

    #endregion

    #region Configuration files

    /// <summary>Config\Queues\&lt;QueueID&gt;.ini, or null if the ID would lead out of that folder.</summary>
    private static string GetQueueFile(string QueueID)
    {
      var Folder = Path.GetFullPath(QueuesFolder);
      var File = Path.GetFullPath(Path.Combine(Folder, QueueID + ".ini"));
      return File.StartsWith(Folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase) ? File : null;
    }

    /// <summary>Writes the queue's string, number and yes/no properties to section [Queue] of its file.</summary>
    private static void SaveQueue(DataRow Queue)
    {
      var File = GetQueueFile((string)Queue["ID"]);
      if (File == null)
        return;
      Directory.CreateDirectory(Path.GetDirectoryName(File));
      foreach (DataColumn Column in Queue.Table.Columns)
        if (Queue[Column] is IConvertible Value && !(Value is DateTime))
          Globals.WritePrivateProfileStringEx("Queue", Column.ColumnName, Convert.ToString(Value, CultureInfo.InvariantCulture), File);
    }

    /// <summary>The "Key=Value" lines of a section of an INI file.</summary>
    internal static Dictionary<string, string> ReadProfileSection(string File, string Section)
    {
      var Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      var Buffer = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(32767);
      try
      {
        var Length = Globals.GetPrivateProfileSectionEx(Section, Buffer, 32767, File);
        foreach (var Line in System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Buffer, Length).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries))
          if (Line.IndexOf('=') > 0)
            Values[Line.Substring(0, Line.IndexOf('='))] = Line.Substring(Line.IndexOf('=') + 1);
      }
      finally
      {
        System.Runtime.InteropServices.Marshal.FreeCoTaskMem(Buffer);
      }
      return Values;
    }

    #endregion

    #region Table helpers

    /// <summary>A filter expression "Column = 'Value'" with the value's quotes doubled.</summary>
    internal static string FilterEquals(string Column, string Value) => $"{Column} = '{(Value ?? string.Empty).Replace("'", "''")}'";

    /// <summary>
    /// Writes a value into a row, adding a column of type object when none has the name. A
    /// TimeSpan written into a number column is stored as seconds; null is stored as DBNull.
    /// </summary>
    internal static void SetValue(DataRow Row, string Name, object Value)
    {
      if (!Row.Table.Columns.Contains(Name))
        Row.Table.Columns.Add(Name, typeof(object));
      var Type = Row.Table.Columns[Name].DataType;
      if (Value is TimeSpan Span && Type == typeof(double))
        Value = Span.TotalSeconds;
      Row[Name] = Value ?? DBNull.Value;
    }

    /// <summary>The row's value, or the default when there is no row, no such column or no value.</summary>
    internal static object GetValue(DataRow Row, string Name, object DefaultValue)
    {
      if (Row == null || Row.RowState == DataRowState.Detached || Row.RowState == DataRowState.Deleted || !Row.Table.Columns.Contains(Name) || Row[Name] == DBNull.Value)
        return DefaultValue;
      return Row[Name];
    }

    /// <summary>The rows matching the filter, sorted, as a new table holding only the named columns (all if none).</summary>
    internal static DataTable Select(DataTable Table, string Filter, string Sorter, string Columns)
    {
      var View = new DataView(Table, Filter ?? string.Empty, Sorter ?? string.Empty, DataViewRowState.CurrentRows);
      var Names = (Columns ?? string.Empty).Split(new[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(Name => Name.Trim()).Where(Table.Columns.Contains).ToArray();
      return Names.Length > 0 ? View.ToTable(Table.TableName, false, Names) : View.ToTable(Table.TableName);
    }

    #endregion
  }
}
