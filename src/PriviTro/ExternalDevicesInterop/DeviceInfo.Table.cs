using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Extensions;
using Gurock.SmartInspect;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using Q42.HueApi;
using Q42.HueApi.ColorConverters;
using Q42.HueApi.ColorConverters.HSB;
using SharedExtensions;
using Trace;

namespace PriviTro.ExternalDevicesInterop
{
    /// <summary>
    /// The outside devices, one row each in DevicesTable (guarded by LockDevices): Hue bridges and
    /// their lights, wallboards and their entries, IFTTT triggers, calendars, Exchange servers,
    /// Google services and plug-in PBXs, by Vendor and Type. A device's children point at it
    /// through Root (-1 for a top-level device); MasterObject and SlaveObject hold the live client
    /// objects. The table is kept in Config\Devices\Devices.xml (without the live objects and the
    /// reachability). Each kind of device has a worker thread, woken by its Globals event.
    /// </summary>
    public static partial class DeviceInfo
    {
        private static readonly List<Thread> Workers = new List<Thread>();

        /// <summary>Columns that are not saved: the live objects and the reachability found at run time.</summary>
        private static readonly string[] RunTimeColumns = { "MasterObject", "SlaveObject", "Reachable" };

        private static string DevicesFolder => Path.Combine(Application.StartupPath, "Config", "Devices");

        static DeviceInfo()
        {
            LockDevices = new KeyValuePair<ReaderWriterLockSlim, string>(new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion), "LockDevices");
            DevicesTable = new DataTable("Devices") { CaseSensitive = false };
            DevicesTable.Columns.Add(new DataColumn("Key", typeof(int)) { AutoIncrement = true, AutoIncrementSeed = 1 });
            DevicesTable.Columns.Add("Root", typeof(int)).DefaultValue = -1;
            foreach (var Name in new[] { "ID", "Name", "Vendor", "Type", "Host", "Token", "Filter", "UserName", "Password", "Tenant", "Info", "AssociatedUserName", "AssociatedUserID", "AssociatedQueueName", "AssociatedQueueID", "CurrentColor", "Voice", "LanguageCode", "Language", "Gender", "Announcement" })
                DevicesTable.Columns.Add(Name, typeof(string)).DefaultValue = string.Empty;
            foreach (var Name in new[] { "AssociatedToUser", "AssociatedToQueue", "IsDeleted", "Refresh", "Expanded" })
                DevicesTable.Columns.Add(Name, typeof(bool)).DefaultValue = false;
            foreach (var Name in new[] { "Counter1", "Counter2", "Counter3", "Counter4", "Pitch", "Volume" })
                DevicesTable.Columns.Add(Name, typeof(double)).DefaultValue = 0d;
            DevicesTable.Columns.Add("Speed", typeof(double)).DefaultValue = 100d;
            DevicesTable.Columns.Add("LastTriggered", typeof(DateTime)).DefaultValue = DateTime.MinValue;
            DevicesTable.Columns.Add("CounterDate", typeof(DateTime)).DefaultValue = DateTime.MinValue;
            DevicesTable.Columns.Add("Reachable", typeof(TriState)).DefaultValue = TriState.NotSet;
            DevicesTable.Columns.Add("MasterObject", typeof(object));
            DevicesTable.Columns.Add("SlaveObject", typeof(object));
            DevicesTable.PrimaryKey = new[] { DevicesTable.Columns["Key"] };
        }

        #region Init, Dispose

        /// <summary>Reads the saved devices and starts the workers of the devices.</summary>
        public static void Init()
        {
            Tracing.Default.EnterThreadEx(Level.Message, "QueueController::DeviceInfo:Init");
            Directory.CreateDirectory(DevicesFolder);
            Directory.CreateDirectory(Path.Combine(Application.StartupPath, "Plugins"));
            using (new Lock(LockDevices, LockType.Writer))
            {
                if (File.Exists(Path.Combine(DevicesFolder, "Devices.xml")) && DevicesTable.Rows.Count == 0)
                {
                    DevicesTable.TryReadXml(Path.Combine(DevicesFolder, "Devices.xml"), "QueueController::DeviceInfo:Init");
                    // The reachability is not saved; ReadXml under Mono leaves it DBNull.
                    foreach (DataRow Device in DevicesTable.Rows)
                        Device["Reachable"] = TriState.NotSet;
                    DevicesTable.Columns["Key"].AutoIncrementSeed = DevicesTable.Rows.Cast<DataRow>().Select(Device => (int)Device["Key"]).DefaultIfEmpty(0).Max() + 1;
                }
            }
            lock (Workers)
                if (Workers.Count == 0)
                    foreach (ThreadStart Worker in new ThreadStart[] { UpdateLights, UpdateDeviceStatus, UpdateCalendars, UpdateWallboard, UpdateWebSites, UpdateExternalDevices, UpdateExchangeServer, UpdateGoogleServices })
                    {
                        var Thread = new Thread(Worker) { IsBackground = true, Name = "DeviceInfo:" + Worker.Method.Name };
                        Workers.Add(Thread);
                        Thread.Start();
                    }
            Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::DeviceInfo:Init");
        }

        /// <summary>Saves the devices and waits for the workers, which end on WaitHandlesExtensionMethods.ExitEvent.</summary>
        public static void Dispose()
        {
            Save();
            lock (Workers)
                foreach (var Worker in Workers)
                    Worker.Join(2000);
        }

        private static void Save()
        {
            try
            {
                DataTable Devices;
                using (new Lock(LockDevices, LockType.Reader))
                    Devices = DevicesTable.Copy();
                foreach (var Column in RunTimeColumns)
                    Devices.Columns.Remove(Column);
                Directory.CreateDirectory(DevicesFolder);
                Devices.WriteXml(Path.Combine(DevicesFolder, "Devices.xml"));
            }
            catch (Exception ex)
            {
                Tracing.Default.TryLogException("QueueController::DeviceInfo:Save", ex);
            }
        }

        #endregion

        #region Table access

        /// <summary>Sets a column of a device, adding the column (of type object) on first use; the caller holds LockDevices.</summary>
        private static void SetDevicePropertyInternal(DataRow Device, string PropertyName, object PropertyValue)
        {
            if (!Device.Table.Columns.Contains(PropertyName))
                Device.Table.Columns.Add(PropertyName, typeof(object));
            Device[PropertyName] = PropertyValue ?? DBNull.Value;
        }

        public static bool TryGetDeviceByQuery(string Filter, out DataRow Device, bool Lock = true)
        {
            using (new Lock(LockDevices, LockType.Reader, Lock))
                Device = DevicesTable.Select(Filter).FirstOrDefault();
            return Device != null;
        }

        public static bool TryGetDeviceByQuery(Func<DataRow, bool> Query, out DataRow Device, bool Lock = true)
        {
            using (new Lock(LockDevices, LockType.Reader, Lock))
                Device = DevicesTable.Rows.Cast<DataRow>().FirstOrDefault(Query);
            return Device != null;
        }

        public static bool TryGetDeviceByKey(int Key, out DataRow Device, bool Lock = true)
        {
            using (new Lock(LockDevices, LockType.Reader, Lock))
                Device = DevicesTable.Rows.Find(Key);
            return Device != null;
        }

        public static bool TryGetDevicesByQuery(Func<DataRow, bool> Query, out List<DataRow> Devices, bool Lock = true)
        {
            using (new Lock(LockDevices, LockType.Reader, Lock))
                Devices = DevicesTable.Rows.Cast<DataRow>().Where(Query).ToList();
            return Devices.Any();
        }

        /// <summary>The device of the vendor and type that has each of host, token and ID that is not empty.</summary>
        public static bool TryGetDeviceByVendorAndType(string Vendor, string Type, string Host, string Token, string ID, out DataRow Device, bool Lock = true)
        {
            bool Matches(DataRow Entry, string Column, string Value) => string.IsNullOrEmpty(Value) || Entry[Column] is string Text && Text == Value;
            return TryGetDeviceByQuery(Entry => (string)Entry["Vendor"] == Vendor && (string)Entry["Type"] == Type && Matches(Entry, "Host", Host) && Matches(Entry, "Token", Token) && Matches(Entry, "ID", ID), out Device, Lock);
        }

        /// <summary>
        /// A copy of the devices of the vendor and type ("All" for any) that match the filter,
        /// sorted and cut to the columns named; WithoutObjects leaves out the live objects.
        /// </summary>
        public static DataTable GetDevices(string Vendor, string Type, string Filter, string Columns, string Sorter, bool WithoutObjects)
        {
            var Filters = new List<string>();
            if (Vendor != "All") Filters.Add(QueueInfo.FilterEquals("Vendor", Vendor));
            if (Type != "All") Filters.Add(QueueInfo.FilterEquals("Type", Type));
            if (!string.IsNullOrEmpty(Filter)) Filters.Add("(" + Filter + ")");
            DataTable Devices;
            using (new Lock(LockDevices, LockType.Reader))
                Devices = QueueInfo.Select(DevicesTable, string.Join(" AND ", Filters), string.IsNullOrEmpty(Sorter) ? "Key" : Sorter, Columns);
            if (WithoutObjects)
                foreach (var Column in new[] { "MasterObject", "SlaveObject" }.Where(Devices.Columns.Contains))
                    Devices.Columns.Remove(Column);
            return Devices;
        }

        /// <summary>One row with the column names of what GetDevices gives for the same arguments; AltTableName only changes the table name.</summary>
        public static DataTable GetHeaders(string Vendor, string Type, string Filter, string Columns, string Sorter, bool WithoutObjects, bool AltTableName)
        {
            var Headers = new DataTable(AltTableName ? "DeviceHeaders" : "Devices");
            var Row = Headers.NewRow();
            foreach (DataColumn Column in GetDevices(Vendor, Type, Filter, Columns, Sorter, WithoutObjects).Columns)
            {
                Headers.Columns.Add(Column.ColumnName, typeof(string));
                Row[Column.ColumnName] = Column.ColumnName;
            }
            Headers.Rows.Add(Row);
            return Headers;
        }

        #endregion

        #region Changes

        /// <summary>Removes a device with its children; a plug-in bound to it is unregistered.</summary>
        public static RESULT DeleteDevice(int Key)
        {
            using (new Lock(LockDevices, LockType.Writer))
            {
                var Device = DevicesTable.Rows.Find(Key);
                if (Device == null)
                    return RESULT.NotFound;
                foreach (var Child in DevicesTable.Select($"Root = {Key}"))
                    DeleteDevice((int)Child["Key"]);
                if (Device["SlaveObject"] is PlugInEntry PlugIn)
                    new QueueController().UnRegister(PlugIn);
                DevicesTable.Rows.Remove(Device);
            }
            Save();
            return RESULT.OK;
        }

        /// <summary>Sets the given columns of a device (ignoring the key and the live objects) and marks it for refreshing.</summary>
        public static RESULT SetDeviceProperties(int Key, Dictionary<string, string> Query)
        {
            using (new Lock(LockDevices, LockType.Writer))
            {
                var Device = DevicesTable.Rows.Find(Key);
                if (Device == null)
                    return RESULT.NotFound;
                foreach (var Value in Query.Where(Value => DevicesTable.Columns.Contains(Value.Key) && !Value.Key.IsOneOf("Key", "MasterObject", "SlaveObject")))
                {
                    var Type = DevicesTable.Columns[Value.Key].DataType;
                    SetDevicePropertyInternal(Device, Value.Key, Type.IsEnum ? Enum.Parse(Type, Value.Value) : Type == typeof(bool) ? (object)(Value.Value == "1" || bool.TryParse(Value.Value, out var Flag) && Flag) : Convert.ChangeType(Value.Value, Type, Globals.Culture));
                }
                SetDevicePropertyInternal(Device, "Refresh", true);
            }
            Save();
            return RESULT.OK;
        }

        /// <summary>Sets the columns of the device of the vendor, type, host and ID, adding the device if there is none (Created).</summary>
        public static RESULT SetDeviceProperties(string Vendor, string Type, string Host, string ID, Dictionary<string, string> Query)
        {
            var Result = RESULT.OK;
            DataRow Device;
            using (new Lock(LockDevices, LockType.Writer))
                if (!TryGetDeviceByVendorAndType(Vendor, Type, Host, string.Empty, ID, out Device, false))
                {
                    Device = DevicesTable.NewRow();
                    Device["Vendor"] = Vendor;
                    Device["Type"] = Type;
                    Device["Host"] = Host;
                    Device["ID"] = ID;
                    DevicesTable.Rows.Add(Device);
                    Result = RESULT.Created;
                }
            SetDeviceProperties((int)Device["Key"], Query);
            return Result;
        }

        /// <summary>
        /// Registers the program with the bridge at the host and adds the bridge (or gives the
        /// known one the new key), whose lights the light worker then reads.
        /// </summary>
        public static RESULT RegisterNewBridge(string Vendor, string Host)
        {
            try
            {
                var Token = new LocalHueClient(Host).RegisterAsync("PriviTro", Environment.MachineName).Result;
                var Result = SetDeviceProperties(Vendor, "Bridge", Host, string.Empty, new Dictionary<string, string> { { "Token", Token }, { "Name", Host } });
                // A bridge registered again gets a client with its new key.
                using (new Lock(LockDevices, LockType.Writer))
                    if (TryGetDeviceByVendorAndType(Vendor, "Bridge", Host, string.Empty, string.Empty, out var Bridge, false))
                        SetDevicePropertyInternal(Bridge, "MasterObject", null);
                Globals.UpdateLightsThreadEvent.Set();
                return Result;
            }
            catch (Exception ex)
            {
                Tracing.Default.TryLogException("QueueController::DeviceInfo:RegisterNewBridge", ex);
                return RESULT.NotOK;
            }
        }

        /// <summary>Marks the device for refreshing and wakes the worker of its kind.</summary>
        public static RESULT SyncDevice(int Key)
        {
            string Type;
            using (new Lock(LockDevices, LockType.Writer))
            {
                var Device = DevicesTable.Rows.Find(Key);
                if (Device == null)
                    return RESULT.NotFound;
                SetDevicePropertyInternal(Device, "Refresh", true);
                Type = (string)Device["Type"];
            }
            if (Type.IsOneOf("Bridge", "Light")) Globals.UpdateLightsThreadEvent.Set();
            else if (Type.IsOneOf("Wallboard", "Wallboard-Entry")) Globals.UpdateWallboardsThreadEvent.Set();
            else if (Type.IsOneOf("External-Calendar", "Imported-Calendar")) Globals.UpdateCalendarsThreadEvent.Set();
            else if (Type == "Trigger") Globals.UpdateWebSitesThreadEvent.Set();
            else if (Type.IsOneOf("Pbx", "Status")) Globals.UpdateExternalDevicesThreadEvent.Set();
            else if (Type.StartsWith("Exchange")) Globals.UpdateExchangeServersThreadEvent.Set();
            else Globals.UpdateGoogleServicesThreadEvent.Set();
            return RESULT.OK;
        }

        /// <summary>
        /// In a new month, moves the current month's counters (Counter3, Counter4) to the previous
        /// month's (Counter1, Counter2) and starts them again at 0.
        /// </summary>
        public static void ShiftDeviceCounter(int Key, bool Lock)
        {
            using (new Lock(LockDevices, LockType.Writer, Lock))
            {
                var Device = DevicesTable.Rows.Find(Key);
                var Month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                if (Device == null || (DateTime)Device["CounterDate"] >= Month)
                    return;
                Device["Counter1"] = (DateTime)Device["CounterDate"] >= Month.AddMonths(-1) ? Device["Counter3"] : 0d;
                Device["Counter2"] = (DateTime)Device["CounterDate"] >= Month.AddMonths(-1) ? Device["Counter4"] : 0d;
                Device["Counter3"] = Device["Counter4"] = 0d;
                Device["CounterDate"] = Month;
            }
        }

        /// <summary>Adds the amount to a counter of the device; Counter3 and Counter4 count this month.</summary>
        public static void IncreaseDeviceCounter(int Key, string Counter, double Amount, bool Lock)
        {
            using (new Lock(LockDevices, LockType.Writer, Lock))
            {
                ShiftDeviceCounter(Key, false);
                if (DevicesTable.Rows.Find(Key) is DataRow Device)
                    Device[Counter] = (double)Device[Counter] + Amount;
            }
        }

        #endregion

        #region Device status

        /// <summary>
        /// Shows the agents' and queues' states on their Hue lights: a light named after a user
        /// takes the colour of the user's state (the status plug-in's colour when it gives one), a
        /// light named after a queue the colour of its longest waiting call (EmptyQueueColor when
        /// none waits). Runs on each state change and every 10 seconds.
        /// </summary>
        private static void UpdateDeviceStatus()
        {
            Tracing.Default.EnterThreadEx(Level.Message, "QueueController::DeviceInfo:UpdateDeviceStatus");
            do
            {
                try
                {
                    var Changes = new Dictionary<string, DeviceStatusEventArgs>(StringComparer.OrdinalIgnoreCase);
                    while (DeviceStatusQueue.TryDequeue(out var Change))
                        Changes[Change.UserName ?? string.Empty] = Change;
                    TryGetDevicesByQuery(Entry => (string)Entry["Vendor"] == "PhilipsHue" && (string)Entry["Type"] == "Light" && !(bool)Entry["IsDeleted"] && Entry["MasterObject"] is LocalHueClient, out var Lights);
                    foreach (var Light in Lights)
                    {
                        string Color;
                        if ((bool)Light["AssociatedToUser"])
                        {
                            var Name = (string)Light["AssociatedUserName"];
                            Color = Changes.TryGetValue(Name, out var Change) && !string.IsNullOrEmpty(Change.Color) ? Change.Color
                                : StateColor(Change?.UserState ?? UserInfo.GetResultingState(Name, out _), Change != null ? !Change.PostProcessingCause.IsOneOf(PostProcessingCause.None, PostProcessingCause.Unknown) : UserInfo.GetPostProcessing(Name, string.Empty));
                        }
                        else if ((bool)Light["AssociatedToQueue"])
                        {
                            var Waiting = QueueInfo.GetCalls((string)Light["AssociatedQueueID"], QueueCallType.Queued, "CallPosition > 0", string.Empty, string.Empty, "StartTime");
                            Color = Waiting.Rows.Count > 0 && Waiting.Columns.Contains("StyleSheetColor") && Waiting.Rows[0]["StyleSheetColor"] is string CallColor && CallColor != string.Empty ? CallColor : EmptyQueueColor;
                        }
                        else
                            continue;
                        if (Color == (string)Light["CurrentColor"])
                            continue;
                        var Command = Color == "000000" ? new LightCommand { On = false } : new LightCommand { On = true }.SetColor(new RGBColor(Color));
                        ((LocalHueClient)Light["MasterObject"]).SendCommandAsync(Command, new[] { (string)Light["ID"] }).Wait(2000);
                        using (new Lock(LockDevices, LockType.Writer))
                            SetDevicePropertyInternal(Light, "CurrentColor", Color);
                    }
                }
                catch (Exception ex)
                {
                    Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateDeviceStatus", ex);
                }
            }
            while (!Globals.StartDeviceStatusThreadEvent.WaitOrExit(10000));
            Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::DeviceInfo:UpdateDeviceStatus");
        }

        /// <summary>
        /// The light colour (RGB hex) of a user state: blue in post-processing, green when free,
        /// yellow when alerting, red in a call, orange when away, purple for do not disturb and off
        /// ("000000") when logged off.
        /// </summary>
        private static string StateColor(UserStateEx State, bool PostProcessing)
        {
            if (State.IsOneOf(UserStateEx.UserStateUnavailable, UserStateEx.UserStateLoggedOff, UserStateEx.UserStateExternalUnavailable, UserStateEx.UserStateExternalOffline))
                return "000000";
            if (PostProcessing)
                return "0000FF";
            if (State.IsOneOf(UserStateEx.UserStateLoggedOn, UserStateEx.UserStateExternalAvailable))
                return "00FF00";
            if (State == UserStateEx.UserStateAlerting)
                return "FFFF00";
            if (State.IsOneOf(UserStateEx.UserStateAway, UserStateEx.UserStateExternalAway))
                return "FF8000";
            if (State.IsOneOf(UserStateEx.UserStateDoNotDisturb, UserStateEx.UserStateExternalDoNotDisturb))
                return "800080";
            return "FF0000";
        }

        #endregion
    }
}
