/*
 * Runs two long-lived background loops that keep the shared DevicesTable in step with outside
 * sources: one syncs imported and external ICS calendars into holiday data, the other polls Hue
 * bridges through Q42.HueApi and mirrors their lights as device rows. Both wait for CDSInfo to
 * report initialization, then repeat a round, wait on their own Globals event, and stop once
 * WaitOrExit returns true. Each round uses mark-and-sweep: matching rows are flagged IsDeleted,
 * rows confirmed by the source are set back to false, and the rest are passed to DeleteDevice. Row
 * writes happen under a writer lock on LockDevices, and failures go to ErrorInfo under per-device
 * keys that a later success removes.
 */
namespace PriviTro.ExternalDevicesInterop
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    using Extensions;

    using Gurock.SmartInspect;

    using PlugInInterface.Enums;

    using Q42.HueApi;
    using Q42.HueApi.ColorConverters.HSB;
    using Q42.HueApi.Interfaces;

    using SharedExtensions;

    using Trace;

    /// <summary>
    /// The class DeviceInfo.
    /// </summary>
    public static partial class DeviceInfo
    {
        /// <summary>
        /// Update all calendars
        /// </summary>
        private static void UpdateCalendars()
        {
            // Thread body for the calendar sync; the matching LeaveThreadEx runs only after the
            // do-while loop below ends, so the two trace calls bracket the whole thread lifetime.
            Tracing.Default.EnterThreadEx(
                Level.Message, 
                "QueueController::DeviceInfo:UpdateCalendars");

            // Wait until CDS interface is initialized, not needed but the following code logs faster, because debugger doesnt need to open swyxit.log for writing
            while (!CDSInfo.IsInitialized)
            {
                Tracing.Default.LogMessage(
                    "QueueController::DeviceInfo:UpdateCalendars:Swyx lib manager not initialized, waiting...");
                // Polls once per second with no upper bound, so the sync loop does not start until
                // CDSInfo.IsInitialized turns true.
                Thread.Sleep(1000);
            }

            // Each pass has two independent try blocks: the first rebuilds the Imported-Calendar
            // rows from the text file, and the second downloads every calendar. An exception in
            // the first is logged and does not stop the second, which then works with whatever
            // rows exist.
            do
            {
                try
                {
                    Tracing.Default.LogMessage(
                        "QueueController::DeviceInfo:UpdateCalendars:Syncing external user calendars");

                    // Mark phase: every Imported-Calendar row is flagged IsDeleted before the file
                    // is read. Rows that still appear in the file are reset to false further down,
                    // and whatever remains flagged is removed in the sweep after the file loop.
                    using (new Lock(LockDevices, LockType.Writer, true))
                    {
                        // Mark all imported calendars as deleted
                        foreach (DataRow Entry in DevicesTable.Select("Vendor = 'Other' And Type = 'Imported-Calendar'"))
                        {
                            Entry["IsDeleted"] = true;
                        }
                    }

                    // Get file contents
                    if (File.Exists(
                        Path.Combine(
                            Application.StartupPath, 
                            "Config", 
                            "Devices", 
                            "Imported-Calendars.txt")))
                    {
                        // Only lines that contain a semicolon are used, so blank lines and lines
                        // without a separator are skipped silently. Example: "A;B.ics;C" yields
                        // Mail "A", Link "B.ics" and Filter "C".
                        foreach (string SingleEntry in from Entry in
                                                           File.ReadAllLines(
                                                               Path.Combine(
                                                                   Application.StartupPath, 
                                                                   "Config", 
                                                                   "Devices", 
                                                                   "Imported-Calendars.txt"))
                                                       where Entry.Contains(";")
                                                       select Entry)
                        {
                            // Read entry values
                            string Mail = SingleEntry.Split(';')[0];
                            // A line that passed the filter splits into at least two parts, so
                            // index 1 always exists here; a further separator inside the link
                            // would cut the link short at that point.
                            string Link = SingleEntry.Split(';')[1];
                            // Filter is taken only when there are exactly three fields: "A;B.ics"
                            // and "A;B.ics;C;D" both give an empty Filter, while "A;B.ics;C" gives
                            // "C".
                            string Filter = (SingleEntry.Split(';').Length == 3) ? SingleEntry.Split(';')[2] : string.Empty;

                            // Get user info from SMTP address
                            DataTable UserData = UserInfo.GetUsers(
                                string.Empty, 
                                FilterType.Custom, 
                                "SMTPAddress Like '" + Mail.Replace("'", "''") + "'",
                                "",
                                "",
                                "",
                                false,
                                false,
                                null);

                            // The address is embedded in a DataTable filter expression with single
                            // quotes doubled, so "o'x" becomes "o''x". The lookup must match
                            // exactly one user; zero or several matches skip the line, which
                            // leaves any existing row for it flagged for deletion.
                            if (UserData.Rows.Count == 0)
                            {
                                Tracing.Default.LogString(
                                    Level.Message, 
                                    "QueueController::DeviceInfo:UpdateCalendars:SMTP address not found on any user", 
                                    Mail);
                                continue;
                            }

                            if (UserData.Rows.Count >= 2)
                            {
                                Tracing.Default.LogString(
                                    Level.Message, 
                                    "QueueController::DeviceInfo:UpdateCalendars:SMTP address is assigned to more than one user", 
                                    Mail);
                                continue;
                            }

                            // ID and Name are cast directly to string, so the row returned by
                            // UserInfo.GetUsers must carry both as string columns.
                            string UserID = (string)UserData.Rows[0]["ID"];
                            string UserName = (string)UserData.Rows[0]["Name"];

                            // Check link
                            if (!Link.Contains(".ics", StringComparison.OrdinalIgnoreCase))
                            {
                                // The check only requires ".ics" somewhere in the link, in any
                                // letter case. For example, "FILE.ICS?x=1" passes, while a link
                                // without that text is skipped and its row is deleted in the
                                // sweep.
                                Tracing.Default.LogString(
                                    Level.Message, 
                                    "QueueController::DeviceInfo:UpdateCalendars:Link is no ICS file link", 
                                    Link);
                                continue;
                            }

                            // A calendar row is identified by the Link hash code, stored as Token,
                            // together with the user ID. The same link for two users yields two
                            // rows, and a changed link for the same user yields a new row while
                            // the old one is swept.
                            using (new Lock(LockDevices, LockType.Writer, true))
                            {
                                // Check if device is already configured
                                DataRow Entry;
                                if (!TryGetDeviceByQuery(
                                        $"Vendor = '{"Other"}' And Type = '{"Imported-Calendar"}' And Token = '{Link.GetHashCode()}' And AssociatedUserID = '{UserID}'", 
                                        out Entry,
                                        false))
                                {
                                    Tracing.Default.LogString(
                                        Level.Message, 
                                        "QueueController::DeviceInfo:UpdateCalendars:Adding imported calendar for user", 
                                        UserName);

                                    // New rows receive only the user association here; vendor,
                                    // type, host, token and the remaining fields are filled by the
                                    // setter calls below, which run for new and existing rows
                                    // alike.
                                    Entry = DevicesTable.NewRow();
                                    Entry["AssociatedToUser"] = true;
                                    Entry["AssociatedUserName"] = UserName;
                                    Entry["AssociatedUserID"] = UserID;
                                    DevicesTable.Rows.Add(Entry);
                                }

                                // Set device properties
                                SetDevicePropertyInternal(Entry, "Vendor", "Other");
                                SetDevicePropertyInternal(Entry, "Type", "Imported-Calendar");
                                SetDevicePropertyInternal(Entry, "Host", Link);
                                SetDevicePropertyInternal(Entry, "Token", Link.GetHashCode().ToString());
                                SetDevicePropertyInternal(Entry, "Name", UserName);
                                SetDevicePropertyInternal(Entry, "Filter", Filter);
                                // Clearing IsDeleted is what keeps this row out of the sweep at
                                // the end of the file step.
                                SetDevicePropertyInternal(Entry, "IsDeleted", false);
                            }
                        }
                    }
                    else
                    {
                        // Create file of external calendars (create empty)
                        File.WriteAllText(
                            Path.Combine(
                                Application.StartupPath, 
                                "Config", 
                                "Devices", 
                                "Imported-Calendars.txt"), 
                            string.Empty);
                    }

                    // Delete still deleted calendars
                    foreach (DataRow Entry in DevicesTable.Select("IsDeleted And Vendor = 'Other' And Type = 'Imported-Calendar'"))
                    {
                        // When the file is missing it is created empty and no row is unflagged, so
                        // every Imported-Calendar row is deleted here. This sweep sits in the same
                        // try as the file loop, so an earlier exception skips it, and flagged rows
                        // stay flagged until a later round processes the file again.
                        DeleteDevice((int)Entry["Key"]);
                    }
                }
                catch (Exception Exception)
                {
                    Tracing.Default.TryLogException(
                        "QueueController::DeviceInfo:UpdateCalendars",
                        Exception);
                }

                // This step also covers External-Calendar rows, which the file step does not
                // touch. The query does not look at the Refresh column, so every matching calendar
                // is downloaded on each pass.
                try
                {
                    // Always refresh
                    TryGetDevicesByQuery(
                        Entry => (string)Entry["Vendor"] == "Other" && ((string)Entry["Type"]).IsOneOf("External-Calendar", "Imported-Calendar"), 
                        out List<DataRow> Calendars,
                        true);

                    Tracing.Default.LogDataTable(
                        Level.Message, 
                        "QueueController::DeviceInfo:UpdateCalendars:Calendars", 
                        Calendars.ToDataTable(DevicesTable));

                    // Each calendar has its own try, so one unreachable host only marks that row,
                    // and the loop moves on to the next calendar.
                    foreach (DataRow Calendar in Calendars)
                    {
                        try
                        {
                            Tracing.Default.LogString(
                                Level.Message, 
                                "QueueController::DeviceInfo:UpdateCalendars:Synching external calendar", 
                                (string)Calendar["Host"]);

                            // The Host column holds the ICS link. The request is a plain GET with
                            // a 5000 ms timeout; a timeout or an HTTP error status surfaces as an
                            // exception from GetResponse and is handled in the catch below.
                            HttpWebRequest Request = (HttpWebRequest)WebRequest.Create((string)Calendar["Host"]);
                            Request.UserAgent = "valdaNo Call Queue Controller " + QueueControllerVersion.VersionLabel;
                            Request.Method = "GET";
                            Request.Timeout = 5000;
                            WebResponse Response = Request.GetResponse();

                            // Add or update holiday medium
                            int HolidayCount = HolidayInfo.UpdateHolidaysFromICSFile(
                                Response.GetResponseStream(), 
                                (string)Calendar["Token"],
                                (string)Calendar["Name"],
                                (string)Calendar["AssociatedQueueID"],
                                (string)Calendar["AssociatedUserID"],
                                (string)Calendar["Filter"]);

                            // The holiday import keys its data by the row's Token and also
                            // receives the name, queue, user and Filter. Its returned count feeds
                            // the Info text: for example, 12 entries give "12 " followed by the
                            // localized holidays label.
                            using (new Lock(LockDevices, LockType.Writer, true))
                            {
                                SetDevicePropertyInternal(
                                    Calendar, 
                                    "Info", 
                                    $"{HolidayCount} {EmbeddedResources.Language.InfoHolidays}");
                            }

                            // The three updates take the writer lock separately, so another thread
                            // can see the row between them with Info already set but LastTriggered
                            // and Refresh not yet updated.
                            using (new Lock(LockDevices, LockType.Writer, true))
                            {
                                SetDevicePropertyInternal(Calendar, "LastTriggered", DateTime.Now);
                            }

                            using (new Lock(LockDevices, LockType.Writer, true))
                            {
                                SetDevicePropertyInternal(Calendar, "Refresh", false);
                            }
                        }
                        catch (Exception Exception)
                        {
                            // Failure path: the row is marked unreachable, and an error keyed by
                            // the row's Key is raised, for example "ERR:00208-17" for Key 17, so
                            // each calendar has its own error entry.
                            using (new Lock(LockDevices, LockType.Writer, true))
                            {
                                SetDevicePropertyInternal(Calendar, "Reachable", TriState.False);
                            }

                            ErrorInfo.AddError(
                                $"ERR:00208-{(int)Calendar["Key"]}", 
                                Exception, 
                                ErrorInfo.Type.ImportedCalendarCannotBeReached, 
                                string.Empty,
                                Calendar, 
                                null);

                            // Debug
                            Tracing.Default.TryLogException(
                                "QueueController::DeviceInfo:UpdateCalendars", 
                                Exception);

                            // continue skips the success lines below, so Reachable is set to True
                            // and the error is removed only after both the download and the import
                            // succeeded.
                            continue;
                        }

                        using (new Lock(LockDevices, LockType.Writer, true))
                        {
                            SetDevicePropertyInternal(Calendar, "Reachable", TriState.True);
                        }

                        // Removing the same per-row key clears an error raised in an earlier
                        // failed round once the calendar can be read again.
                        ErrorInfo.RemoveError($"ERR:00208-{(int)Calendar["Key"]}");
                    }
                }
                catch (Exception Exception)
                {
                    Tracing.Default.TryLogException(
                        "QueueController::DeviceInfo:UpdateCalendars", Exception);
                }
            }
            while (!Globals.UpdateCalendarsThreadEvent.WaitOrExit(3600000));
            
            // A new round starts each time WaitOrExit returns false after waiting up to 3600000 on
            // UpdateCalendarsThreadEvent (one hour if the value counts milliseconds). Once it
            // returns true, the loop ends and the thread trace is closed here.
            Tracing.Default.LeaveThreadEx(
                Level.Message, 
                "QueueController::DeviceInfo:UpdateCalendars");
        }

        /// <summary>
        /// Updates info for all registered lights
        /// Times out after 2 seconds
        /// </summary>
        private static void UpdateLights()
        {
            // Thread body for the bridge and light poll. Like the calendar thread, it waits for
            // CDSInfo and then repeats rounds until WaitOrExit on UpdateLightsThreadEvent returns
            // true. It sets StartDeviceStatusThreadEvent after every round, including rounds that
            // ended in an exception.
            Tracing.Default.EnterThreadEx(
                Level.Message, 
                "QueueController::DeviceInfo:UpdateLights");

            // Wait until CDS interface is initialized, not needed but the following code logs faster, because debugger doesnt need to open swyxit.log for writing
            while (!CDSInfo.IsInitialized)
            {
                Tracing.Default.LogMessage(
                    "QueueController::DeviceInfo:UpdateLights:Swyx lib manager not initialized, waiting...");
                // Same one-second poll with no upper bound as in the calendar thread.
                Thread.Sleep(1000);
            }

            do
            {
                try
                {
                    // AllRegisteredBridges is assigned only at the end of the round, and it is
                    // used only for the final log.
                    List<DataRow> AllRegisteredBridges;
                    
                    // Only rows with Vendor PhilipsHue and Type Bridge are polled; light rows are
                    // reached through their bridge.
                    TryGetDevicesByQuery(
                        Entry => (string)Entry["Vendor"] == "PhilipsHue" && ((string)Entry["Type"]).IsOneOf("Bridge"), 
                        out List<DataRow> Bridges,
                        true);

                    Tracing.Default.LogDataTable(
                        Level.Message,
                        "QueueController::DeviceInfo:UpdateLights:Lights",
                        Bridges.ToDataTable(DevicesTable));

                    // Steps for each bridge: ping, build a client from the saved token if none is
                    // stored, check the connection, fetch the config, flag the lights, fetch the
                    // lights, update each light, then update the bridge row. Most failing steps
                    // before the light updates mark the bridge unreachable and move on to the next
                    // bridge.
                    foreach (DataRow Bridge in Bridges)
                    {
                        // Ping check
                        try
                        {
                            // Ping waits up to 3000 ms. A non-success reply and an exception, such
                            // as one for an unresolvable host, both lead to the same ERR:00201 key
                            // for this bridge.
                            PingReply PingReply = new Ping().Send((string)Bridge["Host"], 3000);
                            if (PingReply.Status != IPStatus.Success)
                            {
                                using (new Lock(LockDevices, LockType.Writer, true))
                                {
                                    SetDevicePropertyInternal(Bridge, "Reachable", TriState.False);
                                }

                                ErrorInfo.AddError(
                                    $"ERR:00201-{(int)Bridge["Key"]}", 
                                    null, 
                                    ErrorInfo.Type.PhilipsHueBridgeCannotBeReached, 
                                    string.Empty,
                                    Bridge, 
                                    null);

                                // Bridges that fail the ping are skipped before their lights are
                                // flagged, so their light rows survive this round's sweep
                                // unchanged.
                                continue;
                            }
                        }
                        catch (Exception Exception)
                        {
                            ErrorInfo.AddError(
                                $"ERR:00201-{(int)Bridge["Key"]}",
                                Exception, 
                                ErrorInfo.Type.PhilipsHueBridgeCannotBeReached, 
                                string.Empty,
                                Bridge, 
                                null);

                            using (new Lock(LockDevices, LockType.Writer, true))
                            {
                                SetDevicePropertyInternal(Bridge, "Reachable", TriState.False);
                            }

                            Tracing.Default.TryLogException(
                                "QueueController::DeviceInfo:UpdateLights", 
                                Exception);

                            continue;
                        }

                        #region Check for philips hue client initialization by token
                        // Init local hue client using saved token
                        if (Bridge["MasterObject"].IsOneOf(null, DBNull.Value) && !string.IsNullOrEmpty((string)Bridge["Token"]))
                        {
                            // A client is built only when MasterObject is empty and a token
                            // exists. After a successful Initialize it is written to MasterObject,
                            // which this same check reads on later rounds.
                            try
                            {
                                Tracing.Default.LogMessage(
                                    "QueueController::DeviceInfo:UpdateLights:Initialize new philips hue bridge with host: {0}", 
                                    (string)Bridge["Host"]);
                                
                                ILocalHueClient LocalHueClient = new LocalHueClient((string)Bridge["Host"]);
                                LocalHueClient.Initialize((string)Bridge["Token"]);

                                Tracing.Default.LogObject(
                                    Level.Message, 
                                    "QueueController::DeviceInfo:UpdateLights:New philips hue client initialized",
                                    LocalHueClient);

                                using (new Lock(LockDevices, LockType.Writer, true))
                                {
                                    SetDevicePropertyInternal(Bridge, "MasterObject", LocalHueClient);
                                }
                            }
                            catch (Exception Exception)
                            {
                                // A failure is only logged. MasterObject stays empty, so the type
                                // check below skips the bridge without raising an error or
                                // changing Reachable.
                                Tracing.Default.TryLogException(
                                    "QueueController::DeviceInfo:UpdateLights:Error initializing new philips hue client", 
                                    Exception);
                            }
                        }
                        #endregion
                        
                        // Bridges with no token, or whose client could not be created, stop here
                        // with no ERR:00201 entry.
                        if (!(Bridge["MasterObject"] is LocalHueClient Client))
                        {
                            continue;
                        }

                        Tracing.Default.LogMessage(
                            "QueueController::DeviceInfo:UpdateLights:Updating parameters from philips hue bridge with host: {0}", 
                            (string)Bridge["Host"]);

                        // Check connection, check if registered within 2 seconds
                        Task<bool> Connected = Client.CheckConnection();
                        // Wait(2000) returns false on timeout, and the short-circuiting || means
                        // Result is read only after the task has completed; a timeout and a false
                        // result are both treated as unreachable. If the task faults, Wait throws,
                        // and that exception is not caught for this bridge alone: it reaches the
                        // outer catch and ends the round, skipping the remaining bridges and the
                        // light sweep.
                        if (!Connected.Wait(2000) || !Connected.Result)
                        {
                            using (new Lock(LockDevices, LockType.Writer, true))
                            {
                                SetDevicePropertyInternal(Bridge, "Reachable", TriState.False);
                            }

                            ErrorInfo.AddError(
                                $"ERR:00201-{(int)Bridge["Key"]}",
                                null, 
                                ErrorInfo.Type.PhilipsHueBridgeCannotBeReached, 
                                string.Empty,
                                Bridge, 
                                null);

                            continue;
                        }

                        Tracing.Default.LogMessage(
                            "QueueController::DeviceInfo:UpdateLights:Connection checked successfully, bridge is reachable");

                        #region Get bridge configuration
                        // Get configuration
                        Task<BridgeConfig> BridgeConfig = Client.GetConfigAsync();
                        
                        // Only completion within 2000 ms is checked here. BridgeConfig.Result is
                        // first read near the end of this bridge's pass, after the lights have
                        // been processed.
                        if (!BridgeConfig.Wait(2000))
                        {
                            using (new Lock(LockDevices, LockType.Writer, true))
                            {
                                SetDevicePropertyInternal(Bridge, "Reachable", TriState.False);
                            }

                            ErrorInfo.AddError(
                                $"ERR:00201-{(int)Bridge["Key"]}", 
                                null, 
                                ErrorInfo.Type.PhilipsHueBridgeCannotBeReached, 
                                string.Empty,
                                Bridge, 
                                null);

                            continue;
                        }

                        Tracing.Default.LogMessage(
                            "QueueController::DeviceInfo:UpdateLights:Configuration successfully received");

                        // Mark phase for this bridge: its light rows are selected by the bridge
                        // Token, with quotes doubled for the filter expression, and flagged
                        // IsDeleted. Lights reported below are unflagged again.
                        using (new Lock(LockDevices, LockType.Writer, true))
                        {
                            // Mark all lights of this bridge as deleted
                            foreach (DataRow Entry in DevicesTable.Select(
                                "Vendor = '" + "PhilipsHue" + "' And Type = '" + "Light" + "' And Token = '" + ((string)Bridge["Token"]).Replace("'", "''") + "'"))
                            {
                                Entry["IsDeleted"] = true;
                            }
                        }
                        #endregion

                        #region Get lights
                        Task<IEnumerable<Light>> Lights = Client.GetLightsAsync();
                        // If the light list times out, the lights flagged just above are never
                        // unflagged, so the sweep after the bridge loop deletes them this round. A
                        // later round that gets the list adds them back as new rows.
                        if (!Lights.Wait(2000))
                        {
                            using (new Lock(LockDevices, LockType.Writer, true))
                            {
                                SetDevicePropertyInternal(Bridge, "Reachable", TriState.False);
                            }

                            ErrorInfo.AddError(
                                $"ERR:00201-{(int)Bridge["Key"]}", 
                                null, 
                                ErrorInfo.Type.PhilipsHueBridgeCannotBeReached, 
                                string.Empty,
                                Bridge, 
                                null);

                            continue;
                        }

                        // Check each light
                        foreach (Light Light in Lights.Result)
                        {
                            // Process entry
                            using (new Lock(LockDevices, LockType.Writer, true))
                            {
                                // The writer lock is held once per light and covers the lookup,
                                // the insert and all property writes. The continue for an
                                // unreachable light leaves the using block, which still releases
                                // the lock.
                                DataRow DeviceEntry;

                                // Check if device is already known, different update reasons possible
                                if (!TryGetDeviceByVendorAndType(
                                        "PhilipsHue", 
                                        "Light", 
                                        string.Empty,
                                        (string)Bridge["Token"], 
                                        Light.Id, 
                                        out DeviceEntry,
                                        false) &&
                                    !TryGetDeviceByVendorAndType( // Maybe ID changed but was known under host before
                                        "PhilipsHue", 
                                        "Light", 
                                        (string)Bridge["Host"], 
                                        string.Empty, 
                                        Light.Id, 
                                        out DeviceEntry,
                                        false))
                                {
                                    // Two lookups run in order: first by bridge token and light ID
                                    // with an empty host, then by bridge host and light ID with an
                                    // empty token. A new row is added only when both find nothing.
                                    Tracing.Default.LogObject(
                                        Level.Message, 
                                        "QueueController::DeviceInfo:UpdateLights:New light found", 
                                        Light);

                                    // The new row is added empty and then filled by the same
                                    // setter calls as an existing row.
                                    DeviceEntry = DevicesTable.NewRow();
                                    DevicesTable.Rows.Add(DeviceEntry);
                                }

                                // Root stores the bridge's Key, linking the light row to its
                                // bridge. Host and Token are copied from the bridge, which is how
                                // the mark step above finds a bridge's lights by Token.
                                SetDevicePropertyInternal(DeviceEntry, "Root", Bridge["Key"]);
                                SetDevicePropertyInternal(DeviceEntry, "Vendor", Bridge["Vendor"]);
                                SetDevicePropertyInternal(DeviceEntry, "Type", "Light");
                                SetDevicePropertyInternal(DeviceEntry, "Host", (string)Bridge["Host"]);
                                SetDevicePropertyInternal(DeviceEntry, "Token", (string)Bridge["Token"]);
                                SetDevicePropertyInternal(DeviceEntry, "Name", Light.Name);
                                SetDevicePropertyInternal(DeviceEntry, "ID", Light.Id);
                                SetDevicePropertyInternal(DeviceEntry, "Info", Light.ManufacturerName + " (" + Light.ModelId + ")");
                                // MasterObject holds the shared bridge client and SlaveObject the
                                // Light object from this poll, so the row carries the objects of
                                // the latest round.
                                SetDevicePropertyInternal(DeviceEntry, "MasterObject", Client);
                                SetDevicePropertyInternal(DeviceEntry, "SlaveObject", Light);
                                SetDevicePropertyInternal(DeviceEntry, "IsDeleted", false);

                                // Check if name is associated to user
                                if (UserInfo.TryGetUserIDFromUserName(Light.Name, out string UserID, null))
                                {
                                    // The light name decides the association, and a user name
                                    // match takes precedence over a queue name match. With neither
                                    // match, all six association fields are cleared. For example,
                                    // a light named like a queue but like no user gets
                                    // AssociatedToQueue true and that queue's ID.
                                    SetDevicePropertyInternal(DeviceEntry, "AssociatedToUser", true);
                                    SetDevicePropertyInternal(DeviceEntry, "AssociatedUserName", Light.Name);
                                    SetDevicePropertyInternal(DeviceEntry, "AssociatedUserID", UserID);
                                    SetDevicePropertyInternal(DeviceEntry, "AssociatedToQueue", false);
                                    SetDevicePropertyInternal(DeviceEntry, "AssociatedQueueName", string.Empty);
                                    SetDevicePropertyInternal(DeviceEntry, "AssociatedQueueID", string.Empty);
                                }
                                else
                                {
                                    // Check if name is associated to queue
                                    if (QueueInfo.TryGetQueueIDFromQueueName(Light.Name, out string QueueID))
                                    {
                                        SetDevicePropertyInternal(DeviceEntry, "AssociatedToUser", false);
                                        SetDevicePropertyInternal(DeviceEntry, "AssociatedUserName", string.Empty);
                                        SetDevicePropertyInternal(DeviceEntry, "AssociatedUserID", string.Empty);
                                        SetDevicePropertyInternal(DeviceEntry, "AssociatedToQueue", true);
                                        SetDevicePropertyInternal(DeviceEntry, "AssociatedQueueName", Light.Name);
                                        SetDevicePropertyInternal(DeviceEntry, "AssociatedQueueID", QueueID);
                                    }
                                    else
                                    {
                                        // Something else
                                        SetDevicePropertyInternal(DeviceEntry, "AssociatedToUser", false);
                                        SetDevicePropertyInternal(DeviceEntry, "AssociatedUserName", string.Empty);
                                        SetDevicePropertyInternal(DeviceEntry, "AssociatedUserID", string.Empty);
                                        SetDevicePropertyInternal(DeviceEntry, "AssociatedToQueue", false);
                                        SetDevicePropertyInternal(DeviceEntry, "AssociatedQueueName", string.Empty);
                                        SetDevicePropertyInternal(DeviceEntry, "AssociatedQueueID", string.Empty);
                                    }
                                }

                                // Set color manually because it is only set after initialization, not updated later
                                SetDevicePropertyInternal(
                                    DeviceEntry, 
                                    "CurrentColor", 
                                    Light.ToHex());

                                if (!Light.State.IsReachable.Value)
                                {
                                    // An unreachable light raises ERR:00202, keyed by the light
                                    // row's Key, with both the bridge and the light rows passed.
                                    // continue then skips marking it reachable, while the bridge
                                    // itself can still end the pass as reachable.
                                    SetDevicePropertyInternal(DeviceEntry, "Reachable", TriState.False);

                                    // Cannot get reachable state via fighttransmissionmethod, must do it here
                                    ErrorInfo.AddError(
                                        $"ERR:00202-{(int)DeviceEntry["Key"]}",
                                        null, 
                                        ErrorInfo.Type.PhilipsHueLightIsNotReachable,
                                        string.Empty,
                                        Bridge, 
                                        DeviceEntry);

                                    continue;
                                }

                                SetDevicePropertyInternal(DeviceEntry, "Reachable", TriState.True);
                                // Clears an ERR:00202 raised for this light in an earlier round.
                                ErrorInfo.RemoveError($"ERR:00202-{(int)DeviceEntry["Key"]}");
                            }
                        }
                        #endregion

                        using (new Lock(LockDevices, LockType.Writer, true))
                        {
                            // The bridge Name comes from the configuration fetched above; its
                            // Result is read only here, after the lights loop.
                            SetDevicePropertyInternal(Bridge, "Name", BridgeConfig.Result.Name);
                        }

                        using (new Lock(LockDevices, LockType.Writer, true))
                        {
                            // ID combines the bridge ID and model ID, for example "X (Y)" for
                            // bridge ID X and model ID Y.
                            SetDevicePropertyInternal(Bridge, "ID", BridgeConfig.Result.BridgeId + " (" + BridgeConfig.Result.ModelId + ")");
                        }

                        using (new Lock(LockDevices, LockType.Writer, true))
                        {
                            // Info counts every light the bridge returned, reachable or not: for
                            // example, 5 lights give "5 " followed by the localized lights label.
                            SetDevicePropertyInternal(Bridge, "Info", Lights.Result.Count() + " " + EmbeddedResources.Language.InfoLights);
                        }

                        Tracing.Default.LogMessage(
                            "QueueController::DeviceInfo:UpdateLights:Lights successfully updated");

                        using (new Lock(LockDevices, LockType.Writer, true))
                        {
                            SetDevicePropertyInternal(Bridge, "Reachable", TriState.True);
                        }

                        // Reaching this line means every bridge-level check passed, so a bridge
                        // error from an earlier round is cleared.
                        ErrorInfo.RemoveError($"ERR:00201-{(int)Bridge["Key"]}");
                    }

                    // Delete still deleted devices
                    foreach (DataRow Entry in DevicesTable.Select("IsDeleted And Vendor = 'PhilipsHue' And Type = 'Light'"))
                    {
                        // The sweep covers every flagged PhilipsHue light row from any bridge.
                        // Only bridges that got past the config fetch flag their lights, so lights
                        // of bridges skipped earlier are kept.
                        DeleteDevice((int)Entry["Key"]);
                    }

                    // Always refresh
                    TryGetDevicesByQuery(
                        Entry => (string)Entry["Vendor"] == "PhilipsHue",
                        out AllRegisteredBridges,
                        true);

                    // The final query matches every PhilipsHue row, bridges and lights alike, and
                    // its result is used only for this log.
                    Tracing.Default.LogDataTable(
                        Level.Message,
                        "QueueController::DeviceInfo:UpdateLights:Lights (results)",
                        AllRegisteredBridges.ToDataTable(DevicesTable));
                }
                catch (Exception Exception)
                {
                    // An exception anywhere in the round lands here and skips the rest of it,
                    // including the sweep. The status event below is still set, and the loop still
                    // waits for the next round.
                    Tracing.Default.TryLogException(
                        "QueueController::DeviceInfo:UpdateLights", 
                        Exception);
                }

                // Trigger update to all users
                Globals.StartDeviceStatusThreadEvent.Set();
            }
            while (!Globals.UpdateLightsThreadEvent.WaitOrExit(60000));
            
            // Between rounds the loop waits up to 60000 on UpdateLightsThreadEvent (one minute if
            // the value counts milliseconds). Once WaitOrExit returns true, the loop ends and the
            // thread trace is closed here.
            Tracing.Default.LeaveThreadEx(
                Level.Message, 
                "QueueController::DeviceInfo:UpdateLights");
        }
    }
}
