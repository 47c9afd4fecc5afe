using System;
using System.Runtime.Caching;
using PlugInInterface.Definitions;
using System.Collections.Generic;
using System.Net;
using System.Security.Principal;
using System.Globalization;
using SharedExtensions;
using PlugInInterface.Enums;
using Gurock.SmartInspect;
using System.Data;
using static Trace.TracingExtensionMethods;
using static Trace.Tracing;

namespace PriviTro {
    /// <summary>
    /// Stateless apart from RemoteCache. Every request is built and sent synchronously on the
    /// calling thread, so callers block for up to Server.Timeout per call.
    /// </summary>
    public static class RemoteInfo {

        /// <summary>
        /// Process-wide cache shared by the three lookup methods. Keys always end in the endpoint
        /// URI, so a user lookup and a group lookup for the same name, or the same name on two
        /// servers, land in separate entries. The stored object itself is handed back on a hit, so
        /// a caller that changes a returned table or dictionary changes what later callers get.
        /// </summary>
        public static readonly MemoryCache RemoteCache = new MemoryCache("Remote");
        public static bool TryGetRemoteUserInfo(RemoteServer Server, string NameOrNumber, out DataTable Users) {
            EnterThreadEx(Trace.Tracing.Default, Level.Verbose, "QueueController::RemoteInfo:TryGetRemoteUserInfo");
            Trace.Tracing.Default.LogMessage("QueueController::RemoteInfo:TryGetRemoteUserInfo:RemoteServer:{0} NameOrNumber:{1}", Server, NameOrNumber);
            // Licensing gate compares the enum values as integers; any mode ordered below Expired
            // skips the request entirely.
            if ((int)LicenseInfo.BaseMode < (int)LicenseType.Expired) {
                Users = UserInfo.UsersTable.Clone();
                return false;
            }
            if (string.IsNullOrEmpty(NameOrNumber)) {
                Users = UserInfo.UsersTable.Clone();
                return false;
            }
            Users = null;
            var FromCache = true;
            try {
                var URI = "http://" + Server.Name + "/GetRemoteUserInfo.xml?PostType=Dictionary";
                var Key = NameOrNumber + "|" + URI;
                Users = (DataTable)RemoteCache.Get(Key);
                if (Users is null) {
                    FromCache = false;
                    // A fresh clone per request gives ReadXml a table with the expected schema to
                    // load rows into, and keeps the shared UsersTable untouched.
                    Users = UserInfo.UsersTable.Clone();
                    var Values = new SerializableDictionary<string, string>();
                    Values[nameof(NameOrNumber)] = NameOrNumber;
                    var Request = WebRequest.Create(URI);
                    var Bytes = Values.ToXML(true);
                    // WebRequest.Timeout is in milliseconds, so Server.Timeout is read in
                    // milliseconds here.
                    Request.Timeout = Server.Timeout;
                    Request.ImpersonationLevel = TokenImpersonationLevel.Anonymous;
                    Request.Method = "POST";
                    // ContentLength has to be set before GetRequestStream is called;
                    // HttpWebRequest rejects changes to it once the stream has been opened.
                    Request.ContentLength = Bytes.Length;
                    Request.GetRequestStream().Write(Bytes, 0, Bytes.Length);
                    Trace.Tracing.Default.LogObject(Level.Verbose, "QueueController::RemoteInfo:TryGetRemoteUserInfo:Request", Request);
                    WebResponse Response = Request.GetResponse();
                    Trace.Tracing.Default.LogObject(Level.Verbose, "QueueController::RemoteInfo:TryGetRemoteUserInfo:Response", Response);
                    Users.ReadXml(Response.GetResponseStream());
                    Response.Close();
                    // Absolute expiry of now plus RefreshPageTimeout seconds. MemoryCache.Add does
                    // not overwrite, so if another thread stored the same key first, that earlier
                    // entry is kept and this table is still returned to the caller.
                    RemoteCache.Add(Key, Users, DateTime.Now.AddSeconds(Globals.RefreshPageTimeout));
                }
            }
            catch (Exception ex) {
                TryLogException(Trace.Tracing.Default, "QueueController::RemoteInfo:TryGetRemoteUserInfo", ex);
            }
            finally {
                if (Users is object)
                    Trace.Tracing.Default.LogDataTable(Level.Verbose, "QueueController::RemoteInfo:TryGetRemoteUserInfo:Users" + (FromCache ? " (cached)" : string.Empty), Users);
                LeaveThreadEx(Trace.Tracing.Default, Level.Verbose, "QueueController::RemoteInfo:TryGetRemoteUserInfo");
            }
            // The result depends on the row count, not on whether an exception occurred, so an
            // empty reply and a failed request both return false.
            return Users is object && !(Users.Rows.Count == 0);
        }

        /// <summary>
        /// Same flow as TryGetRemoteUserInfo, using GroupInfo.GroupsTable as the schema and the
        /// GetRemoteGroupInfo endpoint; true only when at least one group row comes back.
        /// </summary>
        public static bool TryGetRemoteGroupInfo(RemoteServer Server, string NameOrNumber, out DataTable Groups) {
            EnterThreadEx(Trace.Tracing.Default, Level.Verbose, "QueueController::RemoteInfo:TryGetRemoteGroupInfo");
            Trace.Tracing.Default.LogMessage("QueueController::RemoteInfo:TryGetRemoteGroupInfo:RemoteServer:{0} NameOrNumber:{1}", Server, NameOrNumber);
            if ((int)LicenseInfo.BaseMode < (int)LicenseType.Expired) {
                Groups = GroupInfo.GroupsTable.Clone();
                return false;
            }
            if (string.IsNullOrEmpty(NameOrNumber)) {
                Groups = GroupInfo.GroupsTable.Clone();
                return false;
            }
            Groups = null;
            var FromCache = true;
            try {
                var URI = "http://" + Server.Name + "/GetRemoteGroupInfo.xml?PostType=Dictionary";
                // Keyed on the lookup value and this endpoint's URI, so group results never
                // collide with user results for the same value.
                var Key = NameOrNumber + "|" + URI;
                Groups = (DataTable)RemoteCache.Get(Key);
                if (Groups is null) {
                    FromCache = false;
                    Groups = GroupInfo.GroupsTable.Clone();
                    var Values = new SerializableDictionary<string, string>();
                    Values[nameof(NameOrNumber)] = NameOrNumber;
                    var Request = WebRequest.Create(URI);
                    var Bytes = Values.ToXML(true);
                    Request.Timeout = Server.Timeout;
                    Request.ImpersonationLevel = TokenImpersonationLevel.Anonymous;
                    Request.Method = "POST";
                    Request.ContentLength = Bytes.Length;
                    Request.GetRequestStream().Write(Bytes, 0, Bytes.Length);
                    Trace.Tracing.Default.LogObject(Level.Verbose, "QueueController::RemoteInfo:TryGetRemoteGroupInfo:Request", Request);
                    WebResponse Response = Request.GetResponse();
                    Trace.Tracing.Default.LogObject(Level.Verbose, "QueueController::RemoteInfo:TryGetRemoteGroupInfo:Response", Response);
                    // ReadXml loads into the cloned GroupsTable, so the reply has to match that
                    // table's schema for rows to appear.
                    Groups.ReadXml(Response.GetResponseStream());
                    Response.Close();
                    RemoteCache.Add(Key, Groups, DateTime.Now.AddSeconds(Globals.RefreshPageTimeout));
                }
            }
            catch (Exception ex) {
                TryLogException(Trace.Tracing.Default, "QueueController::RemoteInfo:TryGetRemoteGroupInfo", ex);
            }
            finally {
                if (Groups is object)
                    Trace.Tracing.Default.LogDataTable(Level.Message, "QueueController::RemoteInfo:TryGetRemoteGroupInfo:Groups" + (FromCache ? " (cached)" : string.Empty), Groups);
                LeaveThreadEx(Trace.Tracing.Default, Level.Verbose, "QueueController::RemoteInfo:TryGetRemoteGroupInfo");
            }
            return Groups is object && !(Groups.Rows.Count == 0);
        }

        /// <summary>
        /// Never returns null: with no license, on any exception, or when nothing was read, the
        /// caller gets a new empty dictionary. Unlike the two Try methods, there is no empty-name
        /// guard here. A null GroupName concatenates as an empty string, giving the key "|" plus
        /// the URI, and is still posted.
        /// </summary>
        public static DictionaryEx<string, PlugInEntry> GetRemoteGroupMembersFromGroupName(RemoteServer Server, string GroupName) {
            EnterThreadEx(Trace.Tracing.Default, Level.Verbose, "QueueController::RemoteInfo:GetRemoteGroupMembersFromGroupName");
            Trace.Tracing.Default.LogMessage("QueueController::RemoteInfo:GetRemoteGroupMembersFromGroupName:RemoteServer:{0} GroupName:{1}", Server, GroupName);
            if ((int)LicenseInfo.BaseMode < (int)LicenseType.Expired)
                return new DictionaryEx<string, PlugInEntry>();
            DictionaryEx<string, PlugInEntry> Members = null;
            var FromCache = true;
            try {
                var URI = "http://" + Server.Name + "/GetRemoteGroupMembersFromGroupName.xml?PostType=Dictionary";
                var Key = GroupName + "|" + URI;
                // The cast cannot meet a DataTable from the other lookups because the URI in the
                // key differs per endpoint.
                Members = (DictionaryEx<string, PlugInEntry>)RemoteCache.Get(Key);
                if (Members is null) {
                    FromCache = false;
                    var Values = new SerializableDictionary<string, string>();
                    // This endpoint receives the value under the key "Name", not under the
                    // parameter's own name as the other requests do.
                    Values["Name"] = GroupName;
                    var Request = WebRequest.Create(URI);
                    var Bytes = Values.ToXML(true);
                    Request.Timeout = Server.Timeout;
                    Request.ImpersonationLevel = TokenImpersonationLevel.Anonymous;
                    Request.Method = "POST";
                    Request.ContentLength = Bytes.Length;
                    Request.GetRequestStream().Write(Bytes, 0, Bytes.Length);
                    Trace.Tracing.Default.LogObject(Level.Verbose, "QueueController::RemoteInfo:GetRemoteGroupMembersFromGroupName:Request", Request);
                    WebResponse Response = Request.GetResponse();
                    Trace.Tracing.Default.LogObject(Level.Verbose, "QueueController::RemoteInfo:GetRemoteGroupMembersFromGroupName:Response", Response);
                    Members = (DictionaryEx<string, PlugInEntry>)Response.GetResponseStream().ToObject(typeof(DictionaryEx<string, PlugInEntry>));
                    Response.Close();
                    // Only replies that deserialized successfully reach this line and get cached.
                    RemoteCache.Add(Key, Members, DateTime.Now.AddSeconds(Globals.RefreshPageTimeout));
                }
            }
            catch (Exception ex) {
                TryLogException(Trace.Tracing.Default, "QueueController::RemoteInfo:GetRemoteGroupMembersFromGroupName", ex);
            }
            finally {
                if (Members is object)
                    Trace.Tracing.Default.LogCollection(Level.Message, "QueueController::RemoteInfo:GetRemoteGroupMembersFromGroupName:Members" + (FromCache ? " (cached)" : string.Empty), Members);
                LeaveThreadEx(Trace.Tracing.Default, Level.Verbose, "QueueController::RemoteInfo:GetRemoteGroupMembersFromGroupName");
            }
            // A cached or fetched dictionary is returned as the stored instance; the empty
            // fallback is a new instance each call.
            return Members ?? new DictionaryEx<string, PlugInEntry>();
        }

        /// <summary>
        /// Fire-and-forget notification: the reply body is never read, and failures are only
        /// logged, so the caller cannot tell whether the remote side applied the change.
        /// </summary>
        public static void SetRemotePostProcessing(RemoteServer Server, string UserName, int Duration, PostProcessingCause Cause, string StatusText = "") {
            EnterThreadEx(Trace.Tracing.Default, Level.Verbose, "QueueController::RemoteInfo:SetRemotePostProcessing");
            Trace.Tracing.Default.LogMessage("QueueController::RemoteInfo:SetRemotePostProcessing:RemoteServer:{0} UserName:{1} Duration:{2} Cause:{3} StatusText:{4}", Server, UserName, Duration, Cause, StatusText);
            if ((int)LicenseInfo.BaseMode < (int)LicenseType.Expired)
                return;
            try {
                var URI = "http://" + Server.Name + "/SetRemotePostProcessing.xml?PostType=Dictionary";
                var Values = new SerializableDictionary<string, string>();
                Values[nameof(UserName)] = UserName;
                // The invariant culture keeps the number free of locale-specific group separators,
                // so the server always receives plain digits.
                Values[nameof(Duration)] = Duration.ToString(CultureInfo.InvariantCulture);
                // Enum values travel as their member names rather than their numbers.
                Values[nameof(Cause)] = Cause.ToString();
                // With the default argument, an empty StatusText is still sent as an explicit
                // entry.
                Values[nameof(StatusText)] = StatusText;
                var Request = WebRequest.Create(URI);
                var Bytes = Values.ToXML(true);
                Request.Timeout = Server.Timeout;
                Request.ImpersonationLevel = TokenImpersonationLevel.Anonymous;
                Request.Method = "POST";
                Request.ContentLength = Bytes.Length;
                Request.GetRequestStream().Write(Bytes, 0, Bytes.Length);
                Trace.Tracing.Default.LogObject(Level.Verbose, "QueueController::RemoteInfo:SetRemotePostProcessing:Request", Request);
                WebResponse Response = Request.GetResponse();
                Trace.Tracing.Default.LogObject(Level.Verbose, "QueueController::RemoteInfo:SetRemotePostProcessing:Response", Response);
                Response.Close();
            }
            catch (Exception ex) {
                TryLogException(Trace.Tracing.Default, "QueueController::RemoteInfo:SetRemotePostProcessing", ex);
            }
            finally {
                LeaveThreadEx(Trace.Tracing.Default, Level.Verbose, "QueueController::RemoteInfo:SetRemotePostProcessing");
            }
        }

        /// <summary>
        /// Posts to the same SetRemotePostProcessing endpoint as SetRemotePostProcessing, with
        /// CallID, Logging and ChangedBy added to the body. Unlike that method, a null Server
        /// returns quietly before any request is built.
        /// </summary>
        public static void SetRemotePostProcessingTime(RemoteServer Server, string UserName, int Duration, PostProcessingCause Cause, string CallID, string StatusText, bool Logging, string ChangedBy) {
            EnterThreadEx(Trace.Tracing.Default, Level.Verbose, "QueueController::RemoteInfo:SetRemotePostProcessingTime");
            Trace.Tracing.Default.LogMessage("QueueController::RemoteInfo:SetRemotePostProcessingTime:RemoteServer:{0} UserName:{1} Duration:{2} Cause:{3} CallID:{4} StatusText:{5} Logging:{6} ChangedBy:{7}", Server, UserName, Duration, Cause, CallID, StatusText, Logging, ChangedBy);
            if ((int)LicenseInfo.BaseMode < (int)LicenseType.Expired)
                return;
            if (Server is null)
                return;
            try {
                var URI = "http://" + Server.Name + "/SetRemotePostProcessing.xml?PostType=Dictionary";
                var Values = new SerializableDictionary<string, string>();
                Values[nameof(UserName)] = UserName;
                Values[nameof(Duration)] = Duration.ToString(CultureInfo.InvariantCulture);
                Values[nameof(Cause)] = Cause.ToString();
                Values[nameof(CallID)] = CallID;
                Values[nameof(StatusText)] = StatusText;
                // bool.ToString yields "True" or "False".
                Values[nameof(Logging)] = Logging.ToString();
                Values[nameof(ChangedBy)] = ChangedBy;
                var Request = WebRequest.Create(URI);
                var Bytes = Values.ToXML(true);
                Request.Timeout = Server.Timeout;
                Request.ImpersonationLevel = TokenImpersonationLevel.Anonymous;
                Request.Method = "POST";
                Request.ContentLength = Bytes.Length;
                Request.GetRequestStream().Write(Bytes, 0, Bytes.Length);
                Trace.Tracing.Default.LogObject(Level.Verbose, "QueueController::RemoteInfo:SetRemotePostProcessing:Request", Request);
                WebResponse Response = Request.GetResponse();
                Trace.Tracing.Default.LogObject(Level.Verbose, "QueueController::RemoteInfo:SetRemotePostProcessing:Response", Response);
                Response.Close();
            }
            catch (Exception ex) {
                TryLogException(Trace.Tracing.Default, "QueueController::RemoteInfo:SetRemotePostProcessingTime", ex);
            }
            finally {
                LeaveThreadEx(Trace.Tracing.Default, Level.Verbose, "QueueController::RemoteInfo:SetRemotePostProcessingTime");
            }
        }

        /// <summary>
        /// Reuses TryGetRemoteUserInfo with UserName as the lookup value, so it shares that
        /// method's cache entries and returns DateTime.MinValue whenever no user row is available.
        /// </summary>
        public static DateTime GetRemoteLastActivity(RemoteServer Server, string UserName) {
            EnterThreadEx(Trace.Tracing.Default, Level.Verbose, "QueueController::RemoteInfo:GetRemoteLastActivity");
            Trace.Tracing.Default.LogMessage("QueueController::RemoteInfo:GetRemoteLastActivity:RemoteServer:{0} UserName:{1}", Server, UserName);
            if ((int)LicenseInfo.BaseMode < (int)LicenseType.Expired)
                return DateTime.MinValue;
            DateTime LastActivity = DateTime.MinValue;
            try {
                DataTable Users;
                // Only the first row is read, so if the lookup matches several users, the first
                // one returned by the server wins.
                if (TryGetRemoteUserInfo(Server, UserName, out Users))
                    LastActivity = (DateTime)Users.Rows[0]["LastCallActivity"];
            }
            catch (Exception ex) {
                TryLogException(Trace.Tracing.Default, "QueueController::RemoteInfo:GetRemoteLastActivity", ex);
            }
            finally {
                Trace.Tracing.Default.LogDateTime(Level.Message, "QueueController::RemoteInfo:GetRemoteLastActivity:Last activity", LastActivity);
                LeaveThreadEx(Trace.Tracing.Default, Level.Verbose, "QueueController::RemoteInfo:GetRemoteLastActivity");
            }
            return LastActivity;
        }

        /// <summary>
        /// Sends only the user name; the remote side decides what timestamp to record. The reply is
        /// ignored and failures are only logged.
        /// </summary>
        public static void SetRemoteLastActivity(RemoteServer Server, string UserName) {
            EnterThreadEx(Trace.Tracing.Default, Level.Verbose, "QueueController::RemoteInfo:SetRemoteLastActivity");
            Trace.Tracing.Default.LogMessage("QueueController::RemoteInfo:SetRemoteLastActivity:RemoteServer:{0} UserName:{1}", Server, UserName);
            if ((int)LicenseInfo.BaseMode < (int)LicenseType.Expired)
                return;
            try {
                var URI = "http://" + Server.Name + "/SetRemoteLastActivity.xml?PostType=Dictionary";
                var Values = new SerializableDictionary<string, string>();
                Values[nameof(UserName)] = UserName;
                var Request = WebRequest.Create(URI);
                var Bytes = Values.ToXML(true);
                Request.Timeout = Server.Timeout;
                Request.ImpersonationLevel = TokenImpersonationLevel.Anonymous;
                Request.Method = "POST";
                Request.ContentLength = Bytes.Length;
                Request.GetRequestStream().Write(Bytes, 0, Bytes.Length);
                Trace.Tracing.Default.LogObject(Level.Verbose, "QueueController::RemoteInfo:SetRemoteLastActivity:Request", Request);
                WebResponse Response = Request.GetResponse();
                Trace.Tracing.Default.LogObject(Level.Verbose, "QueueController::RemoteInfo:SetRemoteLastActivity:Response", Response);
                Response.Close();
            }
            catch (Exception ex) {
                TryLogException(Trace.Tracing.Default, "QueueController::RemoteInfo:SetRemoteLastActivity", ex);
            }
            finally {
                LeaveThreadEx(Trace.Tracing.Default, Level.Verbose, "QueueController::RemoteInfo:SetRemoteLastActivity");
            }
        }

        /// <summary>
        /// Pushes the attempt count as an invariant-culture string; no result is returned, and
        /// failures are only logged.
        /// </summary>
        public static void SetRemoteDeliveryAttempts(RemoteServer Server, string UserName, int DeliveryAttempts) {
            EnterThreadEx(Trace.Tracing.Default, Level.Verbose, "QueueController::RemoteInfo:SetRemoteDeliveryAttempts");
            Trace.Tracing.Default.LogMessage("QueueController::RemoteInfo:SetRemoteDeliveryAttempts:RemoteServer:{0} UserName:{1} DeliveryAttempts:{2}", Server, UserName, DeliveryAttempts);
            if ((int)LicenseInfo.BaseMode < (int)LicenseType.Expired)
                return;
            try {
                var URI = "http://" + Server.Name + "/SetRemoteDeliveryAttempts.xml?PostType=Dictionary";
                var Values = new SerializableDictionary<string, string>();
                Values[nameof(UserName)] = UserName;
                Values[nameof(DeliveryAttempts)] = DeliveryAttempts.ToString(CultureInfo.InvariantCulture);
                var Request = WebRequest.Create(URI);
                var Bytes = Values.ToXML(true);
                Request.Timeout = Server.Timeout;
                Request.ImpersonationLevel = TokenImpersonationLevel.Anonymous;
                Request.Method = "POST";
                Request.ContentLength = Bytes.Length;
                Request.GetRequestStream().Write(Bytes, 0, Bytes.Length);
                Trace.Tracing.Default.LogObject(Level.Verbose, "QueueController::RemoteInfo:SetRemoteDeliveryAttempts:Request", Request);
                WebResponse Response = Request.GetResponse();
                Trace.Tracing.Default.LogObject(Level.Verbose, "QueueController::RemoteInfo:SetRemoteDeliveryAttempts:Response", Response);
                Response.Close();
            }
            catch (Exception ex) {
                TryLogException(Trace.Tracing.Default, "QueueController::RemoteInfo:SetRemoteDeliveryAttempts", ex);
            }
            finally {
                LeaveThreadEx(Trace.Tracing.Default, Level.Verbose, "QueueController::RemoteInfo:SetRemoteDeliveryAttempts");
            }
        }

        /// <summary>
        /// Chooses the server from the numeric suffix of the mode's name, falling back to a local
        /// "localhost" server marked Local when there is no list or no usable number.
        /// </summary>
        public static RemoteServer GetRemoteServer(List<RemoteServer> RemoteServers, StateCheckingModes StateCheckingMode) {
            if (RemoteServers is null)
                return new RemoteServer() { Name = "localhost", DialPrefix = string.Empty, Local = true };
            Trace.Tracing.Default.LogCollection(Level.Verbose, "QueueController::RemoteInfo:GetRemoteServer:RemoteServers", RemoteServers);
            Trace.Tracing.Default.LogString(Level.Verbose, "QueueController::RemoteInfo:GetRemoteServer:StateCheckingMode", StateCheckingMode.ToString());
            int ServerIndex;
            // Example: a mode named Remote2 becomes "2", ServerIndex 2, and with at least two
            // servers the result is RemoteServers[1]. A mode name without a numeric remainder
            // fails TryParse and falls back to localhost, and so does an index larger than the
            // list count.
            if (int.TryParse(StateCheckingMode.ToString().Replace("Remote", string.Empty), out ServerIndex) && (RemoteServers.Count >= ServerIndex))
                return RemoteServers[ServerIndex - 1];
            else
                return new RemoteServer() { Name = "localhost", DialPrefix = string.Empty, Local = true };
        }
    }
}
