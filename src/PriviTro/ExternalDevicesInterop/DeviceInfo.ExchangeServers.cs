/*
 * Keeps Microsoft mail-server device rows and their Exchange-Resource child rows in line with the
 * managed conference rooms, and fills each room's next-conference properties from its calendar.
 * Each pass of the worker loop pings every selected server, builds an EWS or Graph client once and
 * caches it in MasterObject, flags the server's resource rows deleted and re-adds one per managed
 * room. Each room's mailbox is resolved from a short list of candidate names. When a refresh is
 * due, 14 days of calendar are read, and the first meeting that has a PIN and names the room is
 * written through ConferenceInfo. Rows still flagged after all servers are deleted.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using System.Threading;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using VelvodexResources = PriviTro.EmbeddedResources.Language;
using Trace;
using Extensions;
using Attendee = Microsoft.Exchange.WebServices.Data.Attendee;
using BodyType = Microsoft.Exchange.WebServices.Data.BodyType;
using Item = Microsoft.Exchange.WebServices.Data.Item;
using Level = Gurock.SmartInspect.Level;
#region Microsoft
using Microsoft.Graph;
using Microsoft.Graph.Models;
#endregion
using SharedExtensions;
using Microsoft.Exchange.WebServices.Data;
using PlugInInterface.Enums;
using Azure.Identity;
namespace PriviTro.ExternalDevicesInterop
{
    public static partial class DeviceInfo
    {
        /// <summary>
        /// Worker loop that runs until Globals.UpdateExchangeServersThreadEvent signals exit, about
        /// once a minute. Each pass pings every configured Microsoft mail server, creates its
        /// client object once, marks all of its resource devices deleted, re-adds one device per
        /// managed conference room, resolves that room's mailbox and, when a refresh is due, writes
        /// the room's next conference details. Resource devices still marked deleted after all
        /// servers are handled are removed at the end of the pass.
        /// </summary>
        private static void UpdateExchangeServer()
        {
            // Opens the thread-level trace scope that LeaveThreadEx closes after the loop. Both
            // calls use the same title string, so a change to one belongs in the other as well.
            Tracing.Default.EnterThreadEx(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer");
            // Blocks the thread, polling once per second, until CDSInfo reports it is initialized.
            // Device and conference room lookups below depend on it, so nothing runs before then.
            while (!CDSInfo.IsInitialized)
            {
                // Logged on every one-second wait, so a slow CDSInfo start leaves one trace line
                // per second until it is ready.
                Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateExchangeServer:Velvodex lib manager not initialized, waiting...");
                // This wait does not check Globals.UpdateExchangeServersThreadEvent, so the thread
                // cannot leave before CDSInfo.IsInitialized turns true. The exit check only starts
                // with the first WaitOrExit call after a full pass.
                Thread.Sleep(1000);
            }
            // Runs one full pass before the first call to WaitOrExit. The loop ends when
            // WaitOrExit(60000) returns true; otherwise the next pass starts after it returns. The
            // minute is therefore counted from the end of a pass, and a slow pass delays every
            // later one.
            do
            {
                // Pass-wide guard. Per-server ping and client errors and per-candidate room errors
                // are caught further in. This one mainly sees failures in the server query, in the
                // unguarded per-room steps before resolution, and in the final sweep of flagged
                // rows.
                try
                {
                    // Filled through the out parameter below and used as this pass's snapshot of
                    // server rows. A server row added while the pass runs is first handled on the
                    // next pass.
                    List<DataRow> ExchangeServers;
                    // Picks Microsoft devices of type "Exchange-Server" or "Exchange-Online" with
                    // a non-empty Host. Rows with an empty host are skipped, because the ping
                    // below and the EWS URL both need one.
                    TryGetDevicesByQuery(Entry => (string)Entry["Vendor"] == "Microsoft" && ((string)Entry["Type"]).IsOneOf("Exchange-Server", "Exchange-Online") && (string)Entry["Host"] != string.Empty, out ExchangeServers, true);
                    Tracing.Default.LogDataTable(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:Exchange servers", ExchangeServers.ToDataTable(DevicesTable));
                    // Servers are handled one after another on this single thread. A three-second
                    // ping timeout, a slow directory lookup or a long calendar read on one server
                    // delays every server after it in the same pass.
                    foreach (DataRow Server in ExchangeServers)
                    {
                        // This try guards only the ping. The client setup and the room work below
                        // have their own handlers, and a throw from them does not mark the server
                        // unreachable here.
                        try
                        {
                            // A failed ping or a ping that throws (for example on an unknown host)
                            // both mark the server unreachable, raise ERR:00215 and skip it for
                            // this pass. Its resource devices then keep their IsDeleted state from
                            // the previous pass, so they are not re-added and are not deleted
                            // either.
                            if (new Ping().Send((string)Server["Host"], 3000).Status != IPStatus.Success)
                            {
                                // Server-row fields are written through SetDevicePropertyInternal
                                // while a writer Lock on LockDevices is held. The using block ends
                                // that lock scope as soon as the one property is set.
                                using(new Lock(LockDevices, LockType.Writer))
                                {
                                    SetDevicePropertyInternal(Server, "Reachable", TriState.False);
                                }
                                // The number is built from the server's Key, so key 7 gives
                                // ERR:00215-7. Each server therefore has its own entry, and only
                                // this server's RemoveError after a passing ping clears it. The
                                // whole row is passed as the message argument, and no exception is
                                // attached.
                                ErrorInfo.AddError(String.Format("ERR:00215-{0}", (int)Server["Key"]), null, 0, string.Empty, Server);
                                // Skips the rest of this server's work, including the RemoveError
                                // calls at the end of the loop body. ERR:00215 and Reachable False
                                // therefore stay until a later ping succeeds.
                                continue;
                            }
                        }
                        catch (Exception Exception)
                        {
                            // Same result as a failed ping, with the steps in reverse order: the
                            // error entry is added first, then Reachable is set. The exception,
                            // for example a PingException for an unknown host name, goes only to
                            // the trace and not to the error entry.
                            ErrorInfo.AddError(String.Format("ERR:00215-{0}", (int)Server["Key"]), null, 0, string.Empty, Server);
                            using (new Lock(LockDevices, LockType.Writer))
                            {
                                SetDevicePropertyInternal(Server, "Reachable", TriState.False);
                            }
                            Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateExchangeServer", Exception);
                            continue;
                        }
                        // The client object is built only once and kept in MasterObject. Later
                        // passes reuse it, so changed credentials or host take effect only once
                        // MasterObject is cleared.
                        if (Server["MasterObject"].IsOneOf(null, DBNull.Value))
                        {
                            // If construction throws, MasterObject is never set, so it still tests
                            // as null or DBNull on the next pass. Construction is then tried again
                            // once a minute, and ERR:00216 is raised each time it fails.
                            try
                            {
                                // Only the two Type values selected by the query reach this point,
                                // so exactly one of the two branches runs. The nested
                                // Exchange-Online test below repeats the check without adding a
                                // case.
                                if ((string)Server["Type"] == "Exchange-Server")
                                {
                                    Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateExchangeServer:Initialize new Exchange Legacy service with host: {0} and user {1}", (string)Server["Host"], (string)Server["UserName"]);
                                    // The Exchange2010 version is sent as the requested server
                                    // version on every EWS call made through this client. It sets
                                    // the request schema for the ResolveName, Bind,
                                    // FindAppointments and LoadPropertiesForItems calls below.
                                    ExchangeService ExchangeService = new ExchangeService(ExchangeVersion.Exchange2010);
                                    // UserName and Password are cast to string. A DBNull in either
                                    // column makes the cast throw, which lands in the catch below
                                    // and raises ERR:00216 for the server.
                                    ExchangeService.Credentials = new WebCredentials((string)Server["UserName"], (string)Server["Password"]);
                                    ExchangeService.Url = new Uri("https://" + (string)Server["Host"] + "/EWS/Exchange.asmx");
                                    Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:New Exchange Legacy service initialized", ExchangeService);
                                    using (new Lock(LockDevices, LockType.Writer))
                                    {
                                        // Once the client is stored, the IsOneOf(null,
                                        // DBNull.Value) test above fails on later passes.
                                        // Construction therefore runs once per server row until
                                        // MasterObject is cleared.
                                        SetDevicePropertyInternal(Server, "MasterObject", ExchangeService);
                                    }
                                }
                                else
                                {
                                    // Online path: app-only client-credential flow against the
                                    // public Azure cloud. The Tenant, ID and Password columns are
                                    // used as tenant id, client id and client secret, and the
                                    // ".default" scope requests the application permissions
                                    // already granted to that client.
                                    if ((string)Server["Type"] == "Exchange-Online")
                                    {
                                        // Only tenant and client id are traced here. The Password
                                        // column, used as the client secret, is passed to the
                                        // credential but not to this trace line.
                                        Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateExchangeServer:Initialize a new Graph Client for Exchange Online service with tenant: {0} and client id {1}", (string)Server["Tenant"], (string)Server["ID"]);
                                        List<string> Scopes = new List<string> { @"https://graph.microsoft.com/.default" };
                                        TokenCredentialOptions options = new TokenCredentialOptions();
                                        options.AuthorityHost = AzureAuthorityHosts.AzurePublicCloud;
                                        // ClientSecretCredential fetches its token when the first
                                        // Graph request needs one, not at construction. A wrong
                                        // secret or a tenant without consent therefore usually
                                        // surfaces as an exception from the room lookups, which
                                        // the per-candidate catch turns into ERR:00217 rather than
                                        // ERR:00216.
                                        ClientSecretCredential ClientCredential = new ClientSecretCredential((string)Server["Tenant"], (string)Server["ID"], (string)Server["Password"], options);
                                        // One Graph client per server row; every room, calendar
                                        // and attendee query for this server goes through it.
                                        GraphServiceClient GraphClient = new GraphServiceClient(ClientCredential, Scopes);
                                        Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:New Graph Client service initialized", GraphClient);
                                        using (new Lock(LockDevices, LockType.Writer))
                                        {
                                            SetDevicePropertyInternal(Server, "MasterObject", GraphClient);
                                        }
                                    }
                                }
                            }
                            catch (Exception Exception)
                            {
                                using (new Lock(LockDevices, LockType.Writer))
                                {
                                    SetDevicePropertyInternal(Server, "Reachable", TriState.False);
                                }
                                // Unlike ERR:00215, this entry carries the exception. The server
                                // answered the ping, but Reachable is set to False here. It is not
                                // set back to True at the end of the loop body, because that step
                                // requires a client object in MasterObject.
                                ErrorInfo.AddError(String.Format("ERR:00216-{0}", (int)Server["Key"]), Exception, 0, string.Empty, Server);
                                Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateExchangeServer:Error initializing new Exchange service", Exception);
                            }
                        }
                        // Only servers with a working client object get their resources refreshed.
                        // A server whose client failed to build skips this block and is not
                        // marked reachable after it.
                        if (Server["MasterObject"] is ExchangeService || Server["MasterObject"] is GraphServiceClient)
                        {
                            Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateExchangeServer:Updating resources for Exchange server with host: {0}", (string)Server["Host"]);
                            // Exactly one of the two flags is true inside this block, and only the
                            // matching typed reference is non-null. Each branch below reads only
                            // the client that its flag selects.
                            Boolean IsExchange = Server["MasterObject"] is ExchangeService;
                            Boolean IsGraph = Server["MasterObject"] is GraphServiceClient;
                            ExchangeService LegacyService = Server["MasterObject"] as ExchangeService;
                            GraphServiceClient GraphService = Server["MasterObject"] as GraphServiceClient;
                            // Every resource under this server is flagged deleted first, and each
                            // managed room found below clears its own flag. Rows for rooms that
                            // are no longer managed stay flagged and are removed by the sweep at
                            // the end of the pass.
                            using (new Lock(LockDevices, LockType.Writer))
                            {
                                // Root is the server's integer Key written into the filter text,
                                // for example Root = 7. Select returns an array, so setting
                                // IsDeleted on the rows while iterating does not disturb the
                                // enumeration.
                                foreach (DataRow Device in DevicesTable.Select(String.Format("Root = {0} And Vendor = '{1}' And Type = '{2}'", Server["Key"], "Microsoft", "Exchange-Resource")))
                                    Device["IsDeleted"] = true;
                            }
                            // Calendars are read only when a refresh was requested or when
                            // Globals.ExchangeConferenceRefreshTimeout minutes have passed since
                            // LastTriggered. For example, with a timeout of 5 and a last run 3
                            // minutes ago, only name resolution happens on this pass.
                            // LastTriggered and Refresh are updated per resolved room inside the
                            // loop.
                            Boolean AddConferences = (Boolean)Server["Refresh"] || DateTime.Now.Subtract((DateTime)Server["LastTriggered"]).TotalMinutes >= Globals.ExchangeConferenceRefreshTimeout;
                            // The room list is read once per server. With two server rows, each
                            // managed room therefore gets an Exchange-Resource row under each
                            // server and is resolved against both. IsManaged is compared with the
                            // text '1'.
                            DataRowCollection ConferenceRooms = ConferenceInfo.GetConferenceRooms("IsManaged = '1'", string.Empty, string.Empty).Rows;
                            // Steps from here up to the per-candidate try, namely the row update
                            // and the user property lookups, have no per-room catch. An exception
                            // there, such as a DBNull room name failing the string cast, ends the
                            // whole pass in the outer catch and skips the final sweep.
                            foreach (DataRow ConferenceRoom in ConferenceRooms)
                            {
                                // Declared outside the lock because the same row is read and
                                // written throughout the rest of this room's iteration, after the
                                // lock has been released.
                                DataRow Device;
                                using (new Lock(LockDevices, LockType.Writer))
                                {
                                    // The room name is used inside a DataTable filter string, so
                                    // single quotes are doubled. For example, O'Hara becomes
                                    // O''Hara.
                                    if (!TryGetDeviceByQuery(String.Format("Root = {0} And Vendor = '{1}' And Type = '{2}' And Name = '{3}'", Server["Key"], "Microsoft", "Exchange-Resource", ((string)ConferenceRoom["Name"]).Replace("'", "''")), out Device))
                                    {
                                        Tracing.Default.LogString(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:Adding new Exchange resource", (string)ConferenceRoom["Name"]);
                                        // The new row is added to the table before its fields are
                                        // filled. Key is not assigned in this method, yet it is
                                        // read later to build the ERR:00217 and ERR:00218 numbers.
                                        Device = DevicesTable.NewRow();
                                        DevicesTable.Rows.Add(Device);
                                        // Sets Expanded on the server row when a new child is
                                        // added.
                                        Server["Expanded"] = true;
                                    }
                                    // These fields are rewritten even for existing rows, and
                                    // IsDeleted = false keeps the row from the end-of-pass sweep.
                                    Device["Root"] = (int)Server["Key"];
                                    Device["Vendor"] = "Microsoft";
                                    Device["Type"] = "Exchange-Resource";
                                    Device["Name"] = ConferenceRoom["Name"];
                                    Device["IsDeleted"] = false;
                                }
                                // Candidate names for the room mailbox, tried in order: the room
                                // name first, then one address. The address comes from the room's
                                // own SMTPAddress, else the user's SMTPAddress property, else
                                // their EMailAddress property. Distinct drops the address when it
                                // equals the name, so a room gets at most two tries.
                                List<string> ResolvableEntries = new List<string>();
                                // The room name is always the first candidate, so a room whose
                                // name alone resolves never needs its address.
                                ResolvableEntries.Add((string)Device["Name"]);
                                // The room name serves as the user key for both properties. Both
                                // are fetched on every pass, even when the room's own SMTPAddress
                                // makes them unneeded. A null or empty result counts as missing in
                                // the checks below.
                                String SMTPAddress = (string)UserInfo.GetUserProperty((string)Device["Name"], "SMTPAddress", String.Empty, true);
                                String EmailAddress = (string)UserInfo.GetUserProperty((string)Device["Name"], "EMailAddress", String.Empty, true);
                                // The room's own SMTPAddress takes precedence. It is itself
                                // written by a successful resolution further down, so after one
                                // success, later passes try the stored address as the second
                                // candidate.
                                if (!String.IsNullOrEmpty((string)ConferenceRoom["SMTPAddress"]))
                                    ResolvableEntries.Add((string)ConferenceRoom["SMTPAddress"]);
                                else if (!String.IsNullOrEmpty(SMTPAddress))
                                    ResolvableEntries.Add(SMTPAddress);
                                else if (!String.IsNullOrEmpty(EmailAddress))
                                    ResolvableEntries.Add(EmailAddress);
                                // Distinct compares with case. A room named Room@X with an address
                                // room@x therefore keeps both entries, and the room gets two tries
                                // with what is in effect the same address.
                                ResolvableEntries = ResolvableEntries.Distinct().ToList();
                                Tracing.Default.LogCollection(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:List of resolvable entries", ResolvableEntries);
                                // The first entry that resolves wins, and the break at the end of
                                // the success path stops the loop. Only if the last entry also
                                // fails is the room marked unresolved.
                                foreach (String ResolvableEntry in ResolvableEntries)
                                {
                                    if (IsExchange)
                                        Tracing.Default.LogString(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:Resolving resource", ResolvableEntry);
                                    if (IsGraph)
                                        Tracing.Default.LogCollection(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:Resolving resources:" + ResolvableEntry, ResolvableEntries);
                                    // Guards one candidate. An exception caught here marks the
                                    // room unresolved, and the loop moves on to the next
                                    // candidate. The break sits at the end of the success path, so
                                    // a throw after a successful resolution, for example while
                                    // writing SMTPAddress, also leads to the next candidate being
                                    // tried.
                                    try
                                    {
                                        // Both results start null. The success test below then
                                        // treats a failed or skipped call as no result, and only
                                        // the client that actually ran can supply one.
                                        NameResolutionCollection Resources = null;
                                        UserCollectionResponse ResourceUsers = null;
                                        // The inner catch covers only the lookup call. Execution
                                        // then falls through to the success test, which sees null
                                        // results. On the last candidate, that test rewrites the
                                        // same fields with Reachable Intermediate and adds
                                        // ERR:00217 again without the exception; on an earlier
                                        // candidate, the next one is tried.
                                        try
                                        {
                                            if (IsExchange)
                                                Resources = LegacyService.ResolveName(ResolvableEntry, ResolveNameSearchLocation.DirectoryOnly, true);
                                            if (IsGraph)
                                            {
                                                // For Graph, a single query covers every candidate
                                                // at once by matching DisplayName, UserPrincipalName
                                                // or Mail against each entry. For example, with
                                                // entries "Room A" and "rooma@x" this makes six OR
                                                // terms. Quotes are doubled for OData. Because the
                                                // filter ignores the current loop entry, each
                                                // iteration sends the same query.
                                                String Filter = string.Join(" or ", ResolvableEntries.Select(Entry => "DisplayName eq '" + Entry.Replace("'", "''") + "'")) + " or " + string.Join(" or ", ResolvableEntries.Select(Entry => "UserPrincipalName eq '" + Entry.Replace("'", "''") + "'")) + " or " + string.Join(" or ", ResolvableEntries.Select(Entry => "Mail eq '" + Entry.Replace("'", "''") + "'"));

                                                Tracing.Default.LogString(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:Filter", Filter);
                                                // The async Graph call is waited on synchronously on
                                                // this worker thread. GetAwaiter().GetResult()
                                                // rethrows the original exception rather than an
                                                // AggregateException, so the catch below sees
                                                // Graph's own error type.
                                                ResourceUsers = GraphService.Users.GetAsync((RequestConfiguration) =>
                                                {
                                                    // $count=true is set on the users query.
                                                    RequestConfiguration.QueryParameters.Count = true;
                                                    // Graph treats a users query as an advanced
                                                    // directory query when $count=true and the
                                                    // ConsistencyLevel: eventual header are both sent,
                                                    // so the two settings belong together. Eventual
                                                    // consistency means a room mailbox created very
                                                    // recently may not be found yet.
                                                    RequestConfiguration.Headers.Add("ConsistencyLevel", "eventual");
                                                    RequestConfiguration.QueryParameters.Filter = Filter;
                                                }).GetAwaiter().GetResult();
                                            }
                                        }
                                        catch (Exception Exception)
                                        {
                                            Tracing.Default.LogException("QueueController::DeviceInfo:UpdateExchangeServer:Error resolving resource", Exception);
                                            Device["ID"] = String.Empty;
                                            Device["Info"] = "unresolved";
                                            Device["SlaveObject"] = null;
                                            Device["Reachable"] = TriState.False;
                                            // The exception is attached to ERR:00217 here, and the
                                            // per-candidate catch further down does the same. The
                                            // unresolved path after the last candidate adds the
                                            // same entry without one.
                                            ErrorInfo.AddError(String.Format("ERR:00217-{0}", (int)Device["Key"]), Exception, 310, string.Empty, Device);
                                        }
                                        // The first EWS name resolution or the first Graph user is
                                        // taken as the room mailbox. Its address is written back
                                        // to the conference room as SMTPAddress, so later passes
                                        // try it directly.
                                        if ((Resources != null && Resources.Any()) || (ResourceUsers != null && ResourceUsers.Value.Any()))
                                        {
                                            if (IsExchange)
                                            {
                                                Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:Resource resolved", Resources.First().Mailbox);
                                                Device["ID"] = Resources.First().Mailbox.Address;
                                                Device["SlaveObject"] = Resources.First().Mailbox;
                                                ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "SMTPAddress", Resources.First().Mailbox.Address);
                                                // A successful resolution clears ERR:00217 even if
                                                // the calendar step after it fails. That later
                                                // failure is reported separately, either as
                                                // ERR:00218 or only through Reachable False.
                                                ErrorInfo.RemoveError(String.Format("ERR:00217-{0}", (int)Device["Key"]));
                                            }
                                            else if (IsGraph)
                                            {
                                                Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:Calendar found", ResourceUsers.Value.First().Mail);
                                                // The first user in the response is taken. The room
                                                // query sets no ordering, so when there are several
                                                // matches, such as two users sharing a display name,
                                                // the service decides which one comes first.
                                                Device["ID"] = ResourceUsers.Value.First().Mail;
                                                Device["SlaveObject"] = ResourceUsers.Value.First();
                                                ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "SMTPAddress", ResourceUsers.Value.First().Mail);
                                                ErrorInfo.RemoveError(String.Format("ERR:00217-{0}", (int)Device["Key"]));
                                            }
                                            #region Calender
                                            // Everything in this region runs only when a refresh
                                            // is due. Otherwise the room stays resolved but its
                                            // next conference fields are left untouched.
                                            if (AddConferences)
                                            {
                                                // Every exception from the calendar work is caught
                                                // by the two handlers below. The break after this
                                                // region is therefore still reached, and the
                                                // remaining candidates are not tried after a
                                                // calendar failure.
                                                try
                                                {
                                                    // dynamic holds either an EWS
                                                    // FindItemsResults<Appointment> or a Graph
                                                    // List<Event>. Counting and enumeration differ
                                                    // between the two, hence the TotalCount and Count
                                                    // checks below.
                                                    dynamic Appointments = null;
                                                    if (IsExchange)
                                                    {
                                                        Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateExchangeServer:Binding to calendar");
                                                        // Binds to the room mailbox's Calendar folder with
                                                        // an empty property set, which is only used to run
                                                        // FindAppointments. A CalendarView expands recurring
                                                        // series into single occurrences between now and 14
                                                        // days ahead.
                                                        FolderId RoomCalendarId = new FolderId(WellKnownFolderName.Calendar, Resources.First().Mailbox.Address);
                                                        // Bind makes its own request. It fails with a
                                                        // ServiceResponseException when the service account
                                                        // has no access to the room's calendar, and the
                                                        // first catch below reports that as access denied.
                                                        CalendarFolder Calendar = CalendarFolder.Bind(LegacyService, RoomCalendarId, new PropertySet());
                                                        Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateExchangeServer:Searching for appointments");
                                                        // This window uses local now, while the Graph branch
                                                        // builds its window from UtcNow; the EWS managed API
                                                        // sends these as times in the service's time zone. A
                                                        // calendar view returns items that overlap the
                                                        // window, so a meeting already in progress is
                                                        // included until it ends.
                                                        CalendarView CalendarView = new CalendarView(DateTime.Now, DateTime.Now.AddDays(14));
                                                        // The EWS result exposes TotalCount, which is what
                                                        // the check below reads for this case.
                                                        Appointments = Calendar.FindAppointments(CalendarView);
                                                    }
                                                    if (IsGraph)
                                                    {
                                                        Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateExchangeServer:Searching for appointments");
                                                        // Graph calendarView for the room user over the next
                                                        // 14 days. Start and end are sent as UTC values in
                                                        // sortable "s" format, for example
                                                        // 2024-01-01T08:00:00, without an offset.
                                                        EventCollectionResponse AppointmentsPage = GraphService.Users[ResourceUsers.Value.First().Id].CalendarView.GetAsync((RequestConfiguration) =>
                                                        {
                                                            // $count adds a total to the response, which the
                                                            // code below does not read; it counts the gathered
                                                            // list instead.
                                                            RequestConfiguration.QueryParameters.Count = true;
                                                            RequestConfiguration.QueryParameters.StartDateTime = DateTime.UtcNow.ToString("s");
                                                            RequestConfiguration.QueryParameters.EndDateTime = DateTime.UtcNow.AddDays(14).ToString("s");
                                                            // This explicit ordering by start is what makes the
                                                            // first matching event in the loop below the
                                                            // earliest one.
                                                            RequestConfiguration.QueryParameters.Orderby = new string[] { "start/dateTime" };
                                                        }).GetAwaiter().GetResult();
                                                        // A missing Value is replaced by an empty list, so
                                                        // the copy, the paging below and the Count check do
                                                        // not run into null.
                                                        List<Event> GraphAppointments = new List<Event>(AppointmentsPage.Value ?? new List<Event>());
                                                        // Follows each @odata.nextLink until a page has
                                                        // none, appending every page. WithUrl reuses the
                                                        // full next-page link, so the window, count and
                                                        // ordering of the first request carry over. Each
                                                        // page is a separate blocking round trip.
                                                        while (!string.IsNullOrEmpty(AppointmentsPage.OdataNextLink))
                                                        {
                                                            AppointmentsPage = GraphService.Users[ResourceUsers.Value.First().Id].CalendarView.WithUrl(AppointmentsPage.OdataNextLink).GetAsync().GetAwaiter().GetResult();
                                                            GraphAppointments.AddRange(AppointmentsPage.Value ?? new List<Event>());
                                                        }
                                                        // From here on, Appointments holds a List<Event>,
                                                        // whose Count the check below reads.
                                                        Appointments = GraphAppointments;
                                                    }
                                                    // Counts matches over the whole list. Zero after the
                                                    // loop triggers the reset of all next-conference
                                                    // fields. Any other value is shown in Info, and only
                                                    // the first match fills fields.
                                                    Int32 MatchingAppointments = 0;
                                                    // EWS needs a second call to load body, attendees
                                                    // and the other listed properties. FindAppointments
                                                    // returns only part of these, and the matching below
                                                    // reads them all.
                                                    if (Appointments != null && ((IsExchange && Appointments.TotalCount > 0) || (IsGraph && Appointments.Count > 0)))
                                                    {
                                                        if (IsExchange)
                                                        {
                                                            Tracing.Default.LogObject(Level.Message, string.Format("QueueController::DeviceInfo:UpdateExchangeServer:{0} appointments found, retrieving details...", Appointments.TotalCount), Appointments);
                                                            // The explicit list names the properties the loop
                                                            // below reads: subject, start, end, body, duration,
                                                            // location, the meeting flag and the three attendee
                                                            // lists.
                                                            PropertySet Properties = new PropertySet(BasePropertySet.FirstClassProperties, new PropertyDefinitionBase[]{ 
                                                                    ItemSchema.Subject,
                                                                    AppointmentSchema.Start,
                                                                    AppointmentSchema.End,
                                                                    ItemSchema.Body,
                                                                    AppointmentSchema.Duration,
                                                                    AppointmentSchema.Location,
                                                                    AppointmentSchema.IsMeeting,
                                                                    AppointmentSchema.RequiredAttendees,
                                                                    AppointmentSchema.OptionalAttendees,
                                                                    AppointmentSchema.Resources
                                                                });
                                                            // The body is requested as plain text so the PIN
                                                            // pattern is not broken up by HTML markup.
                                                            Properties.RequestedBodyType = BodyType.Text;
                                                            // LoadPropertiesForItems loads the set for all found
                                                            // items in one batch request and fills the same
                                                            // Appointment objects. The loop below therefore
                                                            // reads the loaded values from Appointments without
                                                            // another call.
                                                            LegacyService.LoadPropertiesForItems((Appointments as FindItemsResults<Appointment>).Cast<Item>().Select(item => item), Properties);
                                                            Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateExchangeServer:Details retrieved");
                                                        }
                                                        if (IsGraph)
                                                            Tracing.Default.LogObject(Level.Message, string.Format("QueueController::DeviceInfo:UpdateExchangeServer:{0} appointments found, retrieving details...", Appointments.Count), Appointments);
                                                        // Each appointment is dynamic, so member names are
                                                        // bound at run time. A member missing on the actual
                                                        // type fails only when reached and ends in the
                                                        // general calendar catch below.
                                                        foreach (dynamic Appointment in Appointments)
                                                        {
                                                            // EWS keeps only meetings. Graph drops drafts,
                                                            // cancelled events and events shown as tentative.
                                                            // Other Graph events, including those without
                                                            // attendees, are still checked.
                                                            if (IsExchange && ((Appointment as Microsoft.Exchange.WebServices.Data.Appointment).IsMeeting == false))
                                                                continue;
                                                            // Events shown as Tentative are skipped, so a
                                                            // booking still awaiting acceptance does not count
                                                            // as the next conference. Other ShowAs values are
                                                            // kept.
                                                            if (IsGraph && (((Appointment as Event).IsDraft == true) || ((Appointment as Event).IsCancelled == true) || (((Appointment as Event).ShowAs == Microsoft.Graph.Models.FreeBusyStatus.Tentative))))
                                                                continue;
                                                            // Working values for one appointment, reset on every
                                                            // iteration so that nothing carries over from the
                                                            // previous one.
                                                            String AppointmentSubject = String.Empty;
                                                            String AppointmentBody = String.Empty;
                                                            String AppointmentLocation = String.Empty;
                                                            String AppointmentPIN = String.Empty;
                                                            Boolean AppointmentListenOnly = false;
                                                            Boolean IsMatchingAppointment = false;
                                                            dynamic AppointmentOrganizer = null;
                                                            dynamic AppointmentRequiredAttendees = null;
                                                            dynamic AppointmentOptionalAttendees = null;
                                                            dynamic AppointmentResourceAttendees = null;
                                                            dynamic AppointmentAttendees = null;
                                                            if (IsExchange)
                                                            {
                                                                Tracing.Default.LogObject(Level.Message, string.Format("QueueController::DeviceInfo:UpdateExchangeServer:Appointment:{0} Location:{1}", Appointment.Subject, Appointment.Location), Appointment);
                                                                Tracing.Default.LogObject(Level.Verbose, "QueueController::DeviceInfo:UpdateExchangeServer:Body", Appointment.Body);
                                                                // Subject, body text and location fall back to empty
                                                                // strings. The regex searches and Contains calls
                                                                // below therefore work on strings even when the
                                                                // service left a property unset.
                                                                AppointmentSubject = Appointment == null ? String.Empty : (Appointment.Subject ?? string.Empty);
                                                                AppointmentBody = Appointment == null || Appointment.Body == null ? String.Empty : (Appointment.Body.Text ?? string.Empty);
                                                                AppointmentLocation = Appointment == null ? String.Empty : (Appointment.Location ?? string.Empty);
                                                                // The PIN is five digits after "PIN:", with at most
                                                                // one whitespace character allowed between them. For
                                                                // example, "PIN: 12345" captures " 12345", and the
                                                                // leading space is trimmed when stored. The subject
                                                                // is searched before the body, and the first match
                                                                // in each wins. A Group that did not match gives an
                                                                // empty string, so the ?? fallback never applies.
                                                                AppointmentPIN = Regex.Match(AppointmentSubject, @"PIN:(?<PIN>[\s]?[\d]{5})").Groups["PIN"].Value ?? string.Empty;
                                                                // The body is searched only if the subject gave
                                                                // nothing. Neither pattern bounds the digits on the
                                                                // right, so PIN:1234567 yields 12345. PIN:1234, or
                                                                // PIN: followed by two spaces and 12345, gives no
                                                                // match.
                                                                if (string.IsNullOrWhiteSpace(AppointmentPIN))
                                                                    AppointmentPIN = Regex.Match(AppointmentBody, @"PIN:(?<PIN>[\s]?[\d]{5})").Groups["PIN"].Value ?? string.Empty;
                                                                // The "ListenOnly" category, compared
                                                                // case-insensitively, decides whether the PIN is
                                                                // stored as NextConferencePIN or as
                                                                // NextConferencePINListenOnly.
                                                                AppointmentListenOnly = (Appointment as Microsoft.Exchange.WebServices.Data.Appointment).Categories.Contains("ListenOnly", StringComparer.OrdinalIgnoreCase);
                                                                Tracing.Default.LogString(Level.Verbose, "QueueController::DeviceInfo:UpdateExchangeServer:PIN", AppointmentPIN);
                                                                // The organizer is traced but takes no part in
                                                                // matching or in the attendee list below.
                                                                AppointmentOrganizer = Appointment == null ? null : Appointment.Organizer;
                                                                AppointmentRequiredAttendees = Appointment == null ? null : Appointment.RequiredAttendees;
                                                                AppointmentOptionalAttendees = Appointment == null ? null : Appointment.OptionalAttendees;
                                                                AppointmentResourceAttendees = Appointment == null ? null : Appointment.Resources;
                                                                // Union gives required attendees first and then
                                                                // optional ones, without duplicates. Contact
                                                                // resolution below walks this merged list.
                                                                AppointmentAttendees = ((AttendeeCollection)AppointmentRequiredAttendees).Union((AttendeeCollection)AppointmentOptionalAttendees);
                                                                // For the match test below, take a meeting with
                                                                // subject Planning PIN:12345 whose location reads
                                                                // Board Room, Floor 2. It matches a room whose
                                                                // mailbox name is Board Room even if the room was
                                                                // not invited, because the location only has to
                                                                // contain the name.
                                                                Tracing.Default.LogObject(Level.Verbose, "QueueController::DeviceInfo:UpdateExchangeServer:Organizer", AppointmentOrganizer);
                                                                Tracing.Default.LogCollection(Level.Verbose, "QueueController::DeviceInfo:UpdateExchangeServer:Resources", ((IEnumerable<Attendee>)AppointmentResourceAttendees).Select(Entry => Entry.Name + " " + Entry.Address).ToList());
                                                                Tracing.Default.LogCollection(Level.Verbose, "QueueController::DeviceInfo:UpdateExchangeServer:RequiredAttendees", ((IEnumerable<Attendee>)AppointmentRequiredAttendees).Select(Entry => Entry.Name + " " + Entry.Address).ToList());
                                                                Tracing.Default.LogCollection(Level.Verbose, "QueueController::DeviceInfo:UpdateExchangeServer:OptionalAttendees", ((IEnumerable<Attendee>)AppointmentOptionalAttendees).Select(Entry => Entry.Name + " " + Entry.Address).ToList());
                                                                // An appointment matches only when it has a PIN and
                                                                // the room appears either as a resource attendee by
                                                                // mailbox address or inside the location text by
                                                                // mailbox name.
                                                                if (!string.IsNullOrWhiteSpace(AppointmentPIN) && (((IEnumerable<Attendee>)AppointmentResourceAttendees).Any(Entry => Entry.Address.Equals(Resources.First().Mailbox.Address, StringComparison.OrdinalIgnoreCase)) || AppointmentLocation.Contains(Resources.First().Mailbox.Name, StringComparison.OrdinalIgnoreCase)))
                                                                    IsMatchingAppointment = true;
                                                            }
                                                            else if (IsGraph)
                                                            {
                                                                Tracing.Default.LogObject(Level.Message, string.Format("QueueController::DeviceInfo:UpdateExchangeServer:Appointment:{0} Location:{1} Start:{2}/{3} End:{4}/{5}", Appointment.Subject, Appointment.Location.DisplayName, Appointment.Start.DateTime, Appointment.Start.TimeZone, Appointment.End.DateTime, Appointment.End.TimeZone), Appointment);
                                                                Tracing.Default.LogObject(Level.Verbose, "QueueController::DeviceInfo:UpdateExchangeServer:Body", Appointment.BodyPreview);
                                                                AppointmentSubject = Appointment == null ? String.Empty : (Appointment.Subject ?? string.Empty);
                                                                AppointmentBody = Appointment == null ? String.Empty : (Appointment.BodyPreview ?? string.Empty);
                                                                // Graph events carry only BodyPreview here, so a PIN
                                                                // placed far into a long body may not be found.
                                                                AppointmentLocation = Appointment == null ? String.Empty : (Appointment.Location.DisplayName ?? string.Empty);
                                                                // The PIN is tried in this order: PIN: in the
                                                                // subject, PIN: in the body preview, # in the
                                                                // subject, # in the body preview. For example, a
                                                                // subject Call #12345 with a preview holding
                                                                // PIN:54321 yields 54321, since both PIN: searches
                                                                // run before any # search.
                                                                AppointmentPIN = Regex.Match(AppointmentSubject, @"PIN:(?<PIN>[\s]?[\d]{5})").Groups["PIN"].Value ?? string.Empty;
                                                                if (string.IsNullOrWhiteSpace(AppointmentPIN))
                                                                    AppointmentPIN = Regex.Match(AppointmentBody, @"PIN:(?<PIN>[\s]?[\d]{5})").Groups["PIN"].Value ?? string.Empty;
                                                                // Graph also accepts "#12345" as a PIN form, but
                                                                // only after both "PIN:" searches have failed. The
                                                                // EWS branch does not check this form.
                                                                if (string.IsNullOrWhiteSpace(AppointmentPIN))
                                                                    AppointmentPIN = Regex.Match(AppointmentSubject, @"#(?<PIN>[\s]?[\d]{5})").Groups["PIN"].Value ?? string.Empty;
                                                                if (string.IsNullOrWhiteSpace(AppointmentPIN))
                                                                    AppointmentPIN = Regex.Match(AppointmentBody, @"#(?<PIN>[\s]?[\d]{5})").Groups["PIN"].Value ?? string.Empty;
                                                                // Same ListenOnly rule as in the EWS branch, read
                                                                // from the event's category list.
                                                                AppointmentListenOnly = (Appointment as Event).Categories.Contains("ListenOnly", StringComparer.OrdinalIgnoreCase);
                                                                Tracing.Default.LogString(Level.Verbose, "QueueController::DeviceInfo:UpdateExchangeServer:PIN", AppointmentPIN);
                                                                AppointmentOrganizer = Appointment == null ? null : Appointment.Organizer;
                                                                // Attendees are split by Graph type into three
                                                                // views. These are deferred Where queries over the
                                                                // event's attendee list, not copies.
                                                                AppointmentRequiredAttendees = Appointment is Event ? ((Event)Appointment).Attendees.Where(Entry => Entry.Type == Microsoft.Graph.Models.AttendeeType.Required) : null;
                                                                if (AppointmentRequiredAttendees == null)
                                                                {
                                                                    AppointmentRequiredAttendees = new List<Microsoft.Graph.Models.Attendee>();
                                                                }
                                                                AppointmentOptionalAttendees = Appointment is Event ? ((Event)Appointment).Attendees.Where(Entry => Entry.Type == Microsoft.Graph.Models.AttendeeType.Optional) : null;
                                                                if (AppointmentOptionalAttendees == null)
                                                                {
                                                                    AppointmentOptionalAttendees = new List<Microsoft.Graph.Models.Attendee>();
                                                                }
                                                                AppointmentResourceAttendees = Appointment is Event ? ((Event)Appointment).Attendees.Where(Entry => Entry.Type == Microsoft.Graph.Models.AttendeeType.Resource) : null;
                                                                if (AppointmentResourceAttendees == null)
                                                                {
                                                                    AppointmentResourceAttendees = new List<Microsoft.Graph.Models.Attendee>();
                                                                }

                                                                // Resource-type attendees stay out of the merged
                                                                // list, so rooms and equipment are not resolved as
                                                                // contacts. The result is another deferred query
                                                                // that reruns the Where filters whenever it is
                                                                // enumerated.
                                                                AppointmentAttendees = ((IEnumerable<Microsoft.Graph.Models.Attendee>)AppointmentRequiredAttendees).Union((IEnumerable<Microsoft.Graph.Models.Attendee>)AppointmentOptionalAttendees);

                                                                Tracing.Default.LogObject(Level.Verbose, "QueueController::DeviceInfo:UpdateExchangeServer:Organizer", AppointmentOrganizer);
                                                                Tracing.Default.LogCollection(Level.Verbose, "QueueController::DeviceInfo:UpdateExchangeServer:Resources", ((IEnumerable<Microsoft.Graph.Models.Attendee>)AppointmentResourceAttendees).Select(Entry => Entry.EmailAddress.Name + " " + Entry.EmailAddress.Address).ToList());
                                                                Tracing.Default.LogCollection(Level.Verbose, "QueueController::DeviceInfo:UpdateExchangeServer:RequiredAttendees", ((IEnumerable<Microsoft.Graph.Models.Attendee>)AppointmentRequiredAttendees).Select(Entry => Entry.EmailAddress.Name + " " + Entry.EmailAddress.Address).ToList());
                                                                Tracing.Default.LogCollection(Level.Verbose, "QueueController::DeviceInfo:UpdateExchangeServer:OptionalAttendees", ((IEnumerable<Microsoft.Graph.Models.Attendee>)AppointmentOptionalAttendees).Select(Entry => Entry.EmailAddress.Name + " " + Entry.EmailAddress.Address).ToList());
                                                                // Graph matching requires a PIN. The room is then
                                                                // found through a resource attendee whose address
                                                                // equals the resolved mailbox address, or whose name
                                                                // equals the device name, or through the location
                                                                // containing the device name.
                                                                if (!string.IsNullOrWhiteSpace(AppointmentPIN) && (((IEnumerable<Microsoft.Graph.Models.Attendee>)AppointmentResourceAttendees).Any(Entry => Entry.EmailAddress.Address.Equals(ResourceUsers.Value.First().Mail, StringComparison.OrdinalIgnoreCase) || Entry.EmailAddress.Name.Equals((string)Device["Name"], StringComparison.OrdinalIgnoreCase)) || AppointmentLocation.Contains((string)Device["Name"], StringComparison.OrdinalIgnoreCase)))
                                                                    IsMatchingAppointment = true;
                                                            }
                                                            // Fields are filled only for the first match; later
                                                            // matches only add to the count.
                                                            if (IsMatchingAppointment)
                                                            {
                                                                if (IsExchange)
                                                                    Tracing.Default.LogCollection(Level.Message, String.Format("QueueController::DeviceInfo:UpdateExchangeServer:Matching appointment found PIN:{0} ListenOnly:{1}", AppointmentPIN, AppointmentListenOnly), ((IEnumerable<Attendee>)AppointmentResourceAttendees).Select(Entry => Entry.Name).ToList());
                                                                if (IsGraph)
                                                                    Tracing.Default.LogCollection(Level.Message, String.Format("QueueController::DeviceInfo:UpdateExchangeServer:Matching appointment found PIN:{0} ListenOnly:{1}", AppointmentPIN, AppointmentListenOnly), ((IEnumerable<Microsoft.Graph.Models.Attendee>)AppointmentResourceAttendees).Select(Entry => Entry.EmailAddress.Name).ToList());
                                                                // Appointments are returned in start order, so only
                                                                // the first matching one fills the room's next
                                                                // conference fields. Later matches are only counted
                                                                // for the Info text.
                                                                if (MatchingAppointments == 0)
                                                                {
                                                                    // Attendees are keyed by address, ignoring case.
                                                                    // Calling Add with an address already present may
                                                                    // throw, and the per-attendee catch would then skip
                                                                    // that attendee.
                                                                    DictionaryEx<String, Contact> NextConferenceAttendees = new DictionaryEx<string, Contact>(StringComparer.OrdinalIgnoreCase);
                                                                    // Attendees come required first, then optional. Each
                                                                    // one costs one or more directory calls, so a
                                                                    // meeting with many attendees slows this room and
                                                                    // every room after it in the pass.
                                                                    foreach (dynamic Attendee in AppointmentAttendees)
                                                                    {
                                                                        // Per-attendee guard: an exception drops only this
                                                                        // attendee from the dictionary, and the loop goes on
                                                                        // with the next one.
                                                                        try
                                                                        {
                                                                            if (IsExchange)
                                                                            {
                                                                                // Each attendee is resolved through the directory
                                                                                // and then contacts, and the first hit that has
                                                                                // contact data is used. Without one, an "External"
                                                                                // placeholder keeps the attendee in the list with no
                                                                                // phone numbers.
                                                                                NameResolution NameResolution = LegacyService.ResolveName((Attendee as Microsoft.Exchange.WebServices.Data.Attendee).Address, ResolveNameSearchLocation.DirectoryThenContacts, true).FirstOrDefault(Entry => Entry.Contact != null);
                                                                                // FirstOrDefault keeps only a resolution that came
                                                                                // with contact details. A hit without a Contact
                                                                                // therefore falls through to the External
                                                                                // placeholder.
                                                                                if (NameResolution != null && NameResolution.Contact != null)
                                                                                {
                                                                                    Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:Contact resolved", NameResolution.Contact);
                                                                                    Contact Contact = new Contact();
                                                                                    Contact.Name = NameResolution.Contact.DisplayName;
                                                                                    Contact.Address = Attendee.Address;
                                                                                    // The type is Required when this attendee object is
                                                                                    // in the required collection, otherwise Optional.
                                                                                    // The merged list holds only required and optional
                                                                                    // attendees, so these two types cover every entry
                                                                                    // here.
                                                                                    Contact.Type = AppointmentRequiredAttendees.Contains(Attendee) ? ContactType.Required : ContactType.Optional;
                                                                                    String PhoneNumber = string.Empty;
                                                                                    // Phone numbers are gathered in the order business,
                                                                                    // business 2, mobile, primary, car. Empty values are
                                                                                    // skipped, and each kept number is passed through
                                                                                    // CleanPhoneNumber.
                                                                                    if (NameResolution.Contact.PhoneNumbers.TryGetValue(PhoneNumberKey.BusinessPhone, out PhoneNumber) && !string.IsNullOrEmpty(PhoneNumber))
                                                                                        Contact.PhoneNumbers.Add(PhoneNumber.CleanPhoneNumber());
                                                                                    // The same number stored under two keys is added
                                                                                    // twice. For example, a contact with a business
                                                                                    // number, a mobile number and an empty business 2
                                                                                    // gets two entries, business first.
                                                                                    if (NameResolution.Contact.PhoneNumbers.TryGetValue(PhoneNumberKey.BusinessPhone2, out PhoneNumber) && !string.IsNullOrEmpty(PhoneNumber))
                                                                                        Contact.PhoneNumbers.Add(PhoneNumber.CleanPhoneNumber());
                                                                                    if (NameResolution.Contact.PhoneNumbers.TryGetValue(PhoneNumberKey.MobilePhone, out PhoneNumber) && !string.IsNullOrEmpty(PhoneNumber))
                                                                                        Contact.PhoneNumbers.Add(PhoneNumber.CleanPhoneNumber());
                                                                                    if (NameResolution.Contact.PhoneNumbers.TryGetValue(PhoneNumberKey.PrimaryPhone, out PhoneNumber) && !string.IsNullOrEmpty(PhoneNumber))
                                                                                        Contact.PhoneNumbers.Add(PhoneNumber.CleanPhoneNumber());
                                                                                    if (NameResolution.Contact.PhoneNumbers.TryGetValue(PhoneNumberKey.CarPhone, out PhoneNumber) && !string.IsNullOrEmpty(PhoneNumber))
                                                                                        Contact.PhoneNumbers.Add(PhoneNumber.CleanPhoneNumber());
                                                                                    // The resolved mailbox address is used as the key,
                                                                                    // while the contact's Address keeps the attendee's
                                                                                    // own address. The two can differ.
                                                                                    NextConferenceAttendees.Add(NameResolution.Mailbox.Address, Contact);
                                                                                }
                                                                                else
                                                                                {
                                                                                    // An unresolved attendee, such as an outside
                                                                                    // address, keeps a place in the list under its own
                                                                                    // address, so every attendee still appears.
                                                                                    Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:Contact not found, creating dummy...", Attendee);
                                                                                    Contact Contact = new Contact();
                                                                                    Contact.Name = "External";
                                                                                    Contact.Address = Attendee.Address;
                                                                                    Contact.Type = ContactType.External;
                                                                                    NextConferenceAttendees.Add(Contact.Address, Contact);
                                                                                }
                                                                            }
                                                                            // Graph tries the directory user first, then the
                                                                            // organization's contact, then falls back to an
                                                                            // "External" placeholder. Errors in the first two
                                                                            // lookups are swallowed so the next step still runs.
                                                                            if (IsGraph)
                                                                            {
                                                                                // Stays null until a lookup produces a contact, and
                                                                                // each later step checks it to decide whether to
                                                                                // run.
                                                                                Contact Contact = null;
                                                                                // Try the User as Contact
                                                                                try
                                                                                {
                                                                                    Tracing.Default.LogString(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:Resolving user...", Attendee.EmailAddress.Address);
                                                                                    // Single quotes in the address are doubled for the
                                                                                    // OData filter.
                                                                                    String FilterAddress = ((string)Attendee.EmailAddress.Address)?.Replace("'", "''");
                                                                                    // A plain eq filter on UserPrincipalName and Mail is
                                                                                    // a basic users query, so no ConsistencyLevel header
                                                                                    // or count is sent, unlike in the room lookup.
                                                                                    var ResolvedUser = GraphService.Users.GetAsync((RequestConfiguration) =>
                                                                                    {
                                                                                        RequestConfiguration.QueryParameters.Filter = String.Format("UserPrincipalName eq '{0}' or Mail eq '{1}'", FilterAddress, FilterAddress);
                                                                                    }).GetAwaiter().GetResult();
                                                                                    // A response with a null Value makes Any throw, and
                                                                                    // the empty catch then moves on to the
                                                                                    // organizational contact lookup.
                                                                                    if (((IEnumerable<Microsoft.Graph.Models.User>)ResolvedUser.Value).Any())
                                                                                    {
                                                                                        var NameResolution = ((IEnumerable<Microsoft.Graph.Models.User>)ResolvedUser.Value).First();
                                                                                        Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:User resolved", NameResolution);
                                                                                        Contact = new Contact();
                                                                                        Contact.Name = NameResolution.DisplayName;
                                                                                        // Contact is assigned before the phones are added
                                                                                        // and before the Add call. If any of these throw,
                                                                                        // the empty catch leaves Contact non-null, so the
                                                                                        // contact lookup and the placeholder are skipped and
                                                                                        // the attendee is missing from the list. Here the
                                                                                        // address and the key both use the directory Mail.
                                                                                        Contact.Address = NameResolution.Mail;
                                                                                        // Required or Optional is decided by whether this
                                                                                        // attendee object is in the required-type view.
                                                                                        // Anything else, including attendees of resource
                                                                                        // type, is marked Optional.
                                                                                        Contact.Type = ((IEnumerable<Microsoft.Graph.Models.Attendee>)AppointmentRequiredAttendees).Contains((Microsoft.Graph.Models.Attendee)Attendee) ? ContactType.Required : ContactType.Optional;
                                                                                        // All non-empty business phones come first, in the
                                                                                        // order Graph returns them, followed by the mobile
                                                                                        // phone.
                                                                                        foreach (var PhoneNumber in NameResolution.BusinessPhones.Where(Entry => !string.IsNullOrEmpty(Entry)))
                                                                                            Contact.PhoneNumbers.Add(PhoneNumber.CleanPhoneNumber());
                                                                                        if (!string.IsNullOrEmpty(NameResolution.MobilePhone))
                                                                                            Contact.PhoneNumbers.Add(NameResolution.MobilePhone.CleanPhoneNumber());
                                                                                        NextConferenceAttendees.Add(Contact.Address, Contact);
                                                                                    }
                                                                                }
                                                                                catch (Exception)
                                                                                {
                                                                                }
                                                                                if (Contact == null)
                                                                                {
                                                                                    // Try the Contact as Contact
                                                                                    try
                                                                                    {
                                                                                        Tracing.Default.LogString(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:User not found, trying as contact...", Attendee.EmailAddress.Address);
                                                                                        String FilterAddress = ((string)Attendee.EmailAddress.Address)?.Replace("'", "''");
                                                                                        // GraphService.Contacts reads the tenant's
                                                                                        // organizational contacts, not a mailbox's personal
                                                                                        // contacts folder.
                                                                                        var ResolvedUser = GraphService.Contacts.GetAsync((RequestConfiguration) =>
                                                                                        {
                                                                                            // The org-contact query filters on Mail only, since
                                                                                            // org contacts have no UserPrincipalName.
                                                                                            RequestConfiguration.QueryParameters.Filter = String.Format("Mail eq '{0}'", FilterAddress);
                                                                                        }).GetAwaiter().GetResult();
                                                                                        // As in the user lookup, a null Value throws into
                                                                                        // the empty catch, and the placeholder below then
                                                                                        // takes over.
                                                                                        if (((IEnumerable<Microsoft.Graph.Models.OrgContact>)ResolvedUser.Value).Any())
                                                                                        {
                                                                                            var NameResolution = ((IEnumerable<Microsoft.Graph.Models.OrgContact>)ResolvedUser.Value).First();
                                                                                            Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:Contact resolved", NameResolution);
                                                                                            Contact = new Contact();
                                                                                            Contact.Name = NameResolution.DisplayName;
                                                                                            Contact.Address = NameResolution.Mail;
                                                                                            Contact.Type = ((IEnumerable<Microsoft.Graph.Models.Attendee>)AppointmentRequiredAttendees).Contains((Microsoft.Graph.Models.Attendee)Attendee) ? ContactType.Required : ContactType.Optional;
                                                                                            // Every org-contact phone that has a number is kept,
                                                                                            // whatever its type, in the order listed.
                                                                                            foreach (var PhoneNumber in NameResolution.Phones.Where(Entry => !string.IsNullOrEmpty(Entry.Number)))
                                                                                                Contact.PhoneNumbers.Add(PhoneNumber.Number.CleanPhoneNumber());
                                                                                            NextConferenceAttendees.Add(Contact.Address, Contact);
                                                                                        }
                                                                                    }
                                                                                    catch (Exception)
                                                                                    {
                                                                                    }
                                                                                }
                                                                                if (Contact == null)
                                                                                {
                                                                                    // Fall back to Contact
                                                                                    Tracing.Default.LogString(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:Contact not found, creating dummy...", Attendee.EmailAddress.Address);
                                                                                    // Same placeholder as in the EWS branch: name
                                                                                    // External, type External, no phone numbers, keyed
                                                                                    // by the attendee address.
                                                                                    Contact = new Contact();
                                                                                    Contact.Name = "External";
                                                                                    Contact.Address = Attendee.EmailAddress.Address;
                                                                                    Contact.Type = ContactType.External;
                                                                                    NextConferenceAttendees.Add(Contact.Address, Contact);
                                                                                }
                                                                            }
                                                                        }
                                                                        catch (Exception Exception)
                                                                        {
                                                                            Tracing.Default.LogException("QueueController::DeviceInfo:UpdateExchangeServer:Error accessing contact", Exception);
                                                                        }
                                                                    }
                                                                    Tracing.Default.LogCollection(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:Next conference attendees", NextConferenceAttendees);
                                                                    if (IsExchange)
                                                                    {
                                                                        // The EWS id of the first matching occurrence is
                                                                        // stored. Its start, end and duration are taken
                                                                        // straight from the loaded appointment.
                                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceID", Appointment.Id.UniqueId);
                                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceSubject", AppointmentSubject.Trim());
                                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceAttendees", NextConferenceAttendees);
                                                                        // Only one of the two PIN fields is written, and the
                                                                        // other keeps its earlier value, because both are
                                                                        // cleared only when nothing matched. For example, if
                                                                        // a listen-only PIN was stored on an earlier pass
                                                                        // and the new first match is a normal meeting,
                                                                        // NextConferencePINListenOnly still holds the old
                                                                        // PIN.
                                                                        if (!AppointmentListenOnly)
                                                                            ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferencePIN", AppointmentPIN.Trim());
                                                                        else
                                                                            ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferencePINListenOnly", AppointmentPIN.Trim());
                                                                        // EWS has already converted Start and End to the
                                                                        // service's time zone, so they are stored as
                                                                        // returned. The Graph branch converts from UTC
                                                                        // itself.
                                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceStartDate", Appointment.Start);
                                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceEndDate", Appointment.End);
                                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceDuration", Appointment.Duration);
                                                                    }
                                                                    if (IsGraph)
                                                                    {
                                                                        // calendarView returns each occurrence of a
                                                                        // recurring series with its own id, so the stored id
                                                                        // refers to that single occurrence.
                                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceID", Appointment.Id);
                                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceSubject", AppointmentSubject.Trim());
                                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceAttendees", NextConferenceAttendees);
                                                                        if (!AppointmentListenOnly)
                                                                            ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferencePIN", AppointmentPIN.Trim());
                                                                        else
                                                                            ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferencePINListenOnly", AppointmentPIN.Trim());
                                                                        // The Graph start and end strings are parsed and
                                                                        // converted from UTC to local time, since the
                                                                        // calendarView query returns times in UTC unless a
                                                                        // time zone preference is sent. Duration is end
                                                                        // minus start. For example, 09:00 to 10:30 gives
                                                                        // 01:30.
                                                                        DateTime AppointmentStart = TimeZoneInfo.ConvertTimeFromUtc(DateTime.Parse(Appointment.Start.DateTime), TimeZoneInfo.Local);
                                                                        // DateTime.Parse of a string without an offset gives
                                                                        // Kind Unspecified, which ConvertTimeFromUtc treats
                                                                        // as UTC. A value with Kind Local would make it
                                                                        // throw.
                                                                        DateTime AppointmentEnd = TimeZoneInfo.ConvertTimeFromUtc(DateTime.Parse(Appointment.End.DateTime), TimeZoneInfo.Local);
                                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceStartDate", AppointmentStart);
                                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceEndDate", AppointmentEnd);
                                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceDuration", AppointmentEnd.Subtract(AppointmentStart));
                                                                    }
                                                                }
                                                                // Every match is counted, the first included, so a
                                                                // single match shows 1 in Info.
                                                                MatchingAppointments++;
                                                            }
                                                        }
                                                    }
                                                    else
                                                        Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateExchangeServer:No appointments found");
                                                    // When no meeting matches, every next conference
                                                    // field is reset: empty strings, empty attendees, a
                                                    // start at MinValue, an end at MaxValue and a zero
                                                    // duration. A room with no meeting within 14 days
                                                    // keeps no details from an older one.
                                                    if (MatchingAppointments == 0)
                                                    {
                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceID", String.Empty);
                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceSubject", String.Empty);
                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceAttendees", new DictionaryEx<string, Contact>());
                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferencePIN", String.Empty);
                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferencePINListenOnly", String.Empty);
                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceStartDate", DateTime.MinValue);
                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceEndDate", DateTime.MaxValue);
                                                        ConferenceInfo.SetConferenceRoomProperty((string)ConferenceRoom["Number"], "NextConferenceDuration", TimeSpan.Zero);
                                                    }
                                                    // Info shows the number of matching appointments
                                                    // within the 14 days, not only the one stored.
                                                    Device["Info"] = String.Format("{0} {1}", MatchingAppointments, VelvodexResources.InfoAppointments);
                                                    // A room whose calendar was read, with or without
                                                    // matches, becomes reachable and loses ERR:00218. A
                                                    // resolved room with no refresh due keeps its
                                                    // previous Reachable and Info.
                                                    Device["Reachable"] = TriState.True;
                                                    ErrorInfo.RemoveError(String.Format("ERR:00218-{0}", (int)Device["Key"]));

                                                }
                                                catch (ServiceResponseException Exception)
                                                {
                                                    // ServiceResponseException is the EWS error type, so
                                                    // only EWS calendar errors are reported as access
                                                    // denied with ERR:00218. Graph errors fall through
                                                    // to the next catch.
                                                    Tracing.Default.LogException("QueueController::DeviceInfo:UpdateExchangeServer:Error accessing resource calendar", Exception);
                                                    Device["Info"] = "access denied";
                                                    Device["Reachable"] = TriState.False;
                                                    ErrorInfo.AddError(String.Format("ERR:00218-{0}", (int)Device["Key"]), null, 310, string.Empty, Device);
                                                }
                                                catch (Exception Exception)
                                                {
                                                    // Other failures, including all Graph errors, mark
                                                    // the room unreachable without changing Info or
                                                    // adding an error entry, so an earlier ERR:00218
                                                    // stays as it was.
                                                    Tracing.Default.LogException("QueueController::DeviceInfo:UpdateExchangeServer:Error accessing resource calendar", Exception);
                                                    Device["Reachable"] = TriState.False;
                                                }
                                                // LastTriggered and Refresh are stored on the server
                                                // after each room's calendar is read, whether or not
                                                // the read succeeded. Rooms handled later in the
                                                // same pass already see the new LastTriggered, but
                                                // AddConferences was computed once before the room
                                                // loop, so it does not change mid-pass.
                                                using (new Lock(LockDevices, LockType.Writer))
                                                {
                                                    // Written once per resolved room when a refresh is
                                                    // due, in two separate lock scopes. If no room
                                                    // resolves on a refresh pass, neither value is
                                                    // written, so Refresh stays true and the next pass
                                                    // reads the calendars again.
                                                    SetDevicePropertyInternal(Server, "LastTriggered", DateTime.Now);
                                                }
                                                using (new Lock(LockDevices, LockType.Writer))
                                                {
                                                    SetDevicePropertyInternal(Server, "Refresh", false);
                                                }
                                            }
                                            #endregion
                                            // Stops trying the remaining candidates once one has
                                            // resolved.
                                            break;
                                        }
                                        else if (ResolvableEntry == ResolvableEntries.Last())
                                        {
                                            // Reached only for the last candidate. Distinct above
                                            // makes the entries unique, so this string comparison
                                            // singles out the final one. Intermediate marks a name
                                            // that no candidate resolved, unlike False for a
                                            // lookup that threw, and this error entry carries no
                                            // exception.
                                            Tracing.Default.LogString(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer:Resource not resolved", (string)Device["Name"]);
                                            Device["ID"] = String.Empty;
                                            Device["Info"] = "unresolved";
                                            Device["SlaveObject"] = null;
                                            Device["Reachable"] = TriState.Intermediate;
                                            ErrorInfo.AddError(String.Format("ERR:00217-{0}", (int)Device["Key"]), null, 310, string.Empty, Device);
                                        }
                                    }
                                    catch (Exception Exception)
                                    {
                                        Tracing.Default.LogException("QueueController::DeviceInfo:UpdateExchangeServer:Error resolving resource", Exception);
                                        Device["ID"] = String.Empty;
                                        Device["Info"] = "unresolved";
                                        Device["SlaveObject"] = null;
                                        Device["Reachable"] = TriState.False;
                                        ErrorInfo.AddError(String.Format("ERR:00217-{0}", (int)Device["Key"]), Exception, 310, string.Empty, Device);
                                    }
                                }
                            }
                            using (new Lock(LockDevices, LockType.Writer))
                            {
                                // Info on the server shows the number of managed rooms, whether or
                                // not each one resolved.
                                SetDevicePropertyInternal(Server, "Info", String.Format("{0} {1}", ConferenceRooms.Count, VelvodexResources.InfoResources));
                            }
                        }
                        // ERR:00215 is cleared for this server once it passes the ping. Reachable
                        // is set and ERR:00216 is cleared only when its client object exists.
                        ErrorInfo.RemoveError(String.Format("ERR:00215-{0}", (int)Server["Key"]));
                        // Checked again after the room work, because the construction attempt
                        // earlier in this iteration may have just stored a client or may have
                        // failed.
                        if (Server["MasterObject"] is ExchangeService || Server["MasterObject"] is GraphServiceClient)
                        {
                            using (new Lock(LockDevices, LockType.Writer))
                            {
                                SetDevicePropertyInternal(Server, "Reachable", TriState.True);
                            }
                            ErrorInfo.RemoveError(String.Format("ERR:00216-{0}", (int)Server["Key"]));
                        }
                    }
                    // Sweeps every Microsoft resource device still flagged after all servers are
                    // handled. This covers rooms that are no longer managed and servers whose
                    // config entry no longer matches the query above. It also covers devices under
                    // servers whose client object was never created, since they were neither
                    // flagged nor cleared on this pass.
                    foreach (DataRow Device in DevicesTable.Select("IsDeleted And Vendor = 'Microsoft' And Type = 'Exchange-Resource'"))
                        DeleteDevice((int)Device["Key"]);
                }
                catch (Exception Exception)
                {
                    // Any failure not handled further in is logged, and the loop waits for the
                    // next pass instead of ending the thread.
                    Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateExchangeServer", Exception);
                }
            } while (!Globals.UpdateExchangeServersThreadEvent.WaitOrExit(60000));
            // Reached when WaitOrExit returns true and ends the loop; closes the trace scope
            // opened at the start of the thread.
            Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::DeviceInfo:UpdateExchangeServer");
        }
    }
}
