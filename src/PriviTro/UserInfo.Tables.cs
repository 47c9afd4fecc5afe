using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Caching;
using System.Threading;

using Gurock.SmartInspect;
using SharedExtensions;
using Trace;

using PlugInInterface.Definitions;
using PlugInInterface.Enums;

namespace PriviTro
{
    public static partial class UserInfo
    {
        #region --- Fields ---

        /// <summary>
        /// One row per user, keyed by Name (GetUserName of the virtual name and add-on). Each column
        /// has a default that the readers' casts survive; the few without one (SMTPAddress, Image,
        /// Object, Devices, MobileIdendificationNumbers, PostProcessingReadyDate) stay DBNull until
        /// set, which GetUserProperty answers with the caller's default.
        /// </summary>
        public static readonly DataTable UsersTable;

        /// <summary>
        /// The state of each user name; a plug-in's state is kept under its own user name.
        /// </summary>
        public static readonly ConcurrentDictionary<string, UserStateEx> UsersStateTable = new ConcurrentDictionary<string, UserStateEx>();

        public static readonly KeyValuePair<ReaderWriterLockSlim, string> LockUsers = new KeyValuePair<ReaderWriterLockSlim, string>(new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion), "LockUsers");

        /// <summary>
        /// The views built by GetUsers, each kept for RefreshPageTimeout seconds.
        /// </summary>
        public static readonly MemoryCache UsersCache = new MemoryCache("Users");

        /// <summary>
        /// One lock per GetUsers query being built, so equal queries are built once.
        /// </summary>
        public static readonly ConcurrentDictionary<string, ReaderWriterLockSlim> LockUserQueriesCache = new ConcurrentDictionary<string, ReaderWriterLockSlim>();

        public static readonly ConcurrentDictionary<string, DataRow> UsersTableNameHelper = new ConcurrentDictionary<string, DataRow>();
        public static readonly ConcurrentDictionary<string, DataRow> UsersTableMailAddressHelper = new ConcurrentDictionary<string, DataRow>(StringComparer.OrdinalIgnoreCase);

        public static readonly ConcurrentDictionary<string, string> UserIDToUserName = new ConcurrentDictionary<string, string>();
        public static readonly ConcurrentDictionary<string, string> UserNameToUserID = new ConcurrentDictionary<string, string>();
        public static readonly ConcurrentDictionary<string, PlugInEntry> UserNameToPlugIn = new ConcurrentDictionary<string, PlugInEntry>();

        // Numbers are keyed and stored in the form of NumberInfo.GetNumber.
        public static readonly ConcurrentDictionary<string, string> UserInternalNumberToUserName = new ConcurrentDictionary<string, string>();
        public static readonly ConcurrentDictionary<string, string> UserAlternativeNumberToUserName = new ConcurrentDictionary<string, string>();
        public static readonly ConcurrentDictionary<string, string> UserExternalNumberToUserName = new ConcurrentDictionary<string, string>();
        public static readonly ConcurrentDictionary<string, string> UserPublicNumberToUserName = new ConcurrentDictionary<string, string>();
        public static readonly ConcurrentDictionary<string, string> UserNameToUserInternalNumber = new ConcurrentDictionary<string, string>();
        public static readonly ConcurrentDictionary<string, ListEx<string>> UserNameToUserInternalNumbers = new ConcurrentDictionary<string, ListEx<string>>();
        public static readonly ConcurrentDictionary<string, string> UserNameToUserAlternativeNumber = new ConcurrentDictionary<string, string>();
        public static readonly ConcurrentDictionary<string, string> UserNameToUserExternalNumber = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// The user of the queue controller itself, under whose name its hotline announcements and
        /// numbers are kept; the older code knew it by this name (CDSCache.Users.cs).
        /// </summary>
        public static string QueueControllerHotlinesUserName = "QueueController";

        /// <summary>
        /// The PBX's conference user, as CDSInfo finds it when it reads the users.
        /// </summary>
        public static string ConferenceUserName => CDSInfo.ConferenceUser;

        // Special users of the PBX that nothing names yet.
        public static string CTIPlusUserName = string.Empty;
        public static string MobileExtensionManagerUserName = string.Empty;

        #endregion

        static UserInfo()
        {
            UsersTable = new DataTable("Users");

            UsersTable.Columns.Add("Name", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("VirtualName", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("ID", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("Description", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("SMTPAddress", typeof(string));
            UsersTable.Columns.Add("EMailAddress", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("Location", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("LocationDescription", typeof(string)).DefaultValue = string.Empty;

            // Add-on (plug-in) origin, see CreateUser
            UsersTable.Columns.Add("IsVirtual", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("IsLicensed", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("IsPersistent", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("IsVolatile", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("Source", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("VirtualNumberPrefix", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("VirtualIdentifier", typeof(Guid)).DefaultValue = Guid.Empty;
            UsersTable.Columns.Add("LastUpdated", typeof(DateTime)).DefaultValue = DateTime.MinValue;
            UsersTable.Columns.Add("IsInternal", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("IsDeleted", typeof(bool)).DefaultValue = false;

            // Numbers
            UsersTable.Columns.Add("InternalNumber", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("AlternativeNumber", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("PublicNumber", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("InternalNumbers", typeof(ListEx<string>));
            UsersTable.Columns.Add("PublicNumbers", typeof(ListEx<string>));

            // State and calls
            UsersTable.Columns.Add("State", typeof(UserStateEx)).DefaultValue = UserStateEx.UserStateUnavailable;
            UsersTable.Columns.Add("ResultingCallType", typeof(CallType)).DefaultValue = CallType.None;
            UsersTable.Columns.Add("InternalCalls", typeof(int)).DefaultValue = 0;
            UsersTable.Columns.Add("IncomingCalls", typeof(int)).DefaultValue = 0;
            UsersTable.Columns.Add("OutgoingCalls", typeof(int)).DefaultValue = 0;
            UsersTable.Columns.Add("ConferenceCalls", typeof(int)).DefaultValue = 0;
            UsersTable.Columns.Add("CallDuration", typeof(double)).DefaultValue = 0d;
            UsersTable.Columns.Add("DeliveryAttempts", typeof(int)).DefaultValue = 0;
            UsersTable.Columns.Add("LastCallActivity", typeof(DateTime)).DefaultValue = DateTime.MinValue;
            UsersTable.Columns.Add("IsMonitored", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("MonitoredBy", typeof(ListEx<string>));

            // Presence
            UsersTable.Columns.Add("LoginTime", typeof(DateTime)).DefaultValue = DateTime.MaxValue;
            UsersTable.Columns.Add("FreeStatusText", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("AppointmentData", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("AppointmentExpirationDate", typeof(DateTime)).DefaultValue = DateTime.MinValue;
            UsersTable.Columns.Add("PresenceData", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("AdvancedStatusText", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("AdvancedStatusExpirationDate", typeof(DateTime)).DefaultValue = DateTime.MinValue;

            // Post processing (wrap-up), see SetUserPropertyInternal
            UsersTable.Columns.Add("PostProcessingCause", typeof(PostProcessingCause)).DefaultValue = PostProcessingCause.None;
            UsersTable.Columns.Add("PostProcessingStatusText", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("PostProcessingDuration", typeof(int)).DefaultValue = 0;
            UsersTable.Columns.Add("PostProcessingStartDate", typeof(DateTime)).DefaultValue = DateTime.MinValue;
            UsersTable.Columns.Add("PostProcessingEndDate", typeof(DateTime)).DefaultValue = DateTime.MaxValue;
            UsersTable.Columns.Add("PostProcessingReadyDate", typeof(DateTime));
            UsersTable.Columns.Add("IsPostProcessing", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("IsPostProcessingAutoLogOff", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("IsPostProcessingFailure", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("IsPostProcessingCallRouting", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("IsPostProcessingCustom", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("IsPostProcessingPersistent", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("IsPostProcessingManual", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("IsPostProcessingOutgoing", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("IsPostProcessingPaused", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("IsPostProcessingPickup", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("IsPostProcessingRating", typeof(bool)).DefaultValue = false;

            // Mobile extension and forwarding
            UsersTable.Columns.Add("IsMobileExtensionEnabled", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("MobileExtensionState", typeof(MobileExtensionState)).DefaultValue = MobileExtensionState.NotInitialized;
            UsersTable.Columns.Add("MobilePhoneNumber", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("MobileIdendificationNumbers", typeof(object));
            UsersTable.Columns.Add("IsDefaultForwarding", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("DefaultForwardingNumber", typeof(string)).DefaultValue = string.Empty;

            // Logins
            UsersTable.Columns.Add("IsIpPbxLoginAllowed", typeof(bool)).DefaultValue = false;
            UsersTable.Columns.Add("IpPbxAccessToken", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("IsWindowsLoginAllowed", typeof(bool)).DefaultValue = false;

            // Objects, dropped from GetUsers views with SkipUserObjects
            UsersTable.Columns.Add("ImageName", typeof(string)).DefaultValue = string.Empty;
            UsersTable.Columns.Add("Image", typeof(byte[]));
            UsersTable.Columns.Add("Devices", typeof(object));
            UsersTable.Columns.Add("Object", typeof(object));

            // A list column gets a list of its own in every new row, as a shared default would be
            // filled by all rows at once.
            UsersTable.TableNewRow += (Sender, Args) =>
            {
                Args.Row["InternalNumbers"] = new ListEx<string>();
                Args.Row["PublicNumbers"] = new ListEx<string>();
                Args.Row["MonitoredBy"] = new ListEx<string>();
            };
        }

        /// <summary>
        /// One row with the column names of the view GetUsers gives for the same arguments.
        /// AltTableName only changes the table name.
        /// </summary>
        public static DataTable GetHeaders(string VirtualNameOrNumber, FilterType FilterType, string FilterExpression = "", string AdditionalFilterExpression = "", string FilterColumns = "", string SortExpression = "", bool CreateSpecialGroups = false, bool SkipUserObjects = false, bool AltTableName = false)
        {
            var UserHeaders = new DataTable(AltTableName ? "UserHeaders" : "Users");
            var Users = GetUsers(VirtualNameOrNumber, FilterType, FilterExpression, AdditionalFilterExpression, FilterColumns, SortExpression, CreateSpecialGroups, SkipUserObjects);
            var UserHeaderRow = UserHeaders.NewRow();

            foreach (DataColumn UserColumn in Users.Columns)
            {
                UserHeaders.Columns.Add(UserColumn.ColumnName, typeof(string));
                UserHeaderRow[UserColumn.ColumnName] = UserColumn.ColumnName;
            }

            UserHeaders.Rows.Add(UserHeaderRow);

            return UserHeaders;
        }

        /// <summary>
        /// The user properties (columns of the users table, including those added by SetUserProperty
        /// for unknown property names) with their types: one row each with Name and Type. Columns
        /// narrows them as in GetUsers ('|' or ','), and SkipUserObjects leaves out Image, Devices
        /// and Object.
        /// </summary>
        public static DataTable GetExtendedProperties(string FilterColumns = "", bool SkipUserObjects = false)
        {
            var Properties = new DataTable("UserProperties");
            Properties.Columns.Add("Name", typeof(string));
            Properties.Columns.Add("Type", typeof(string));

            var Columns = string.IsNullOrEmpty(FilterColumns) ? null : new HashSet<string>(FilterColumns.Split(new char[] { '|', ',' }, StringSplitOptions.RemoveEmptyEntries));

            using (new SharedExtensions.Lock(LockUsers, SharedExtensions.LockType.Reader, true))
            {
                foreach (DataColumn UserColumn in UsersTable.Columns)
                {
                    if (Columns != null && !Columns.Contains(UserColumn.ColumnName)) continue;
                    if (SkipUserObjects && UserColumn.ColumnName.IsOneOf("Image", "Devices", "Object")) continue;

                    Properties.Rows.Add(UserColumn.ColumnName, UserColumn.DataType.Name);
                }
            }

            return Properties;
        }

        /// <summary>
        /// Starts post processing for a user (or, with Number given and the name unknown, for that
        /// number; see SetPostProcessing) and, with Logging, writes a groups log entry on success.
        /// ChangedBy names who asked (user or "Call Routing"), ChangedFrom where from (address).
        /// </summary>
        public static RESULT SetPostProcessingTime(string VirtualName, string Number, int Duration, PostProcessingCause Cause, string CallID, string StatusText, bool Logging, string ChangedBy, string ChangedFrom, PlugInEntry PlugIn = null)
        {
            // Without a licence nothing is changed and nothing is traced.
            if (LicenseInfo.BaseMode < LicenseType.Standard)
                return RESULT.NotAllowed;

            Tracing.Default.EnterThreadEx(Level.Debug, "QueueController::UserInfo:SetPostProcessingTime");
            Tracing.Default.LogMessage("QueueController::UserInfo:SetPostProcessingTime:UserName:{0} Number:{1} Duration:{2} Cause:{3} CallID:{4} Logging:{5} ChangedBy:{6} ChangedFrom:{7} PlugIn:{8}", VirtualName, Number, Duration, Cause, CallID, Logging, ChangedBy, ChangedFrom, PlugIn);

            try
            {
                var Result = SetPostProcessing(VirtualName, Number, Duration, Cause, StatusText ?? string.Empty, true, PlugIn);

                if (Logging && Result == RESULT.OK)
                    Database.SetGroupsInfo(string.Empty, VirtualName, string.Empty, "postprocessing started", Duration, Cause, CallID, null, ChangedBy, ChangedFrom, PlugIn);

                return Result;
            }
            catch (Exception ex)
            {
                Tracing.Default.TryLogException("QueueController::UserInfo:SetPostProcessingTime", ex);
                return RESULT.NotOK;
            }
            finally
            {
                Tracing.Default.LeaveThreadEx(Level.Debug, "QueueController::UserInfo:SetPostProcessingTime");
            }
        }

        /// <summary>
        /// Ends post processing for a user and resets its delivery attempts, so the next call counts
        /// from 0; with Logging, a groups log entry is written.
        /// </summary>
        public static RESULT ClearPostProcessingTime(string VirtualName, string Number, bool Logging, string ChangedBy, string ChangedFrom, PlugInEntry PlugIn = null)
        {
            if (LicenseInfo.BaseMode < LicenseType.Standard)
                return RESULT.NotAllowed;

            Tracing.Default.EnterThreadEx(Level.Debug, "QueueController::UserInfo:ClearPostProcessingTime");
            Tracing.Default.LogMessage("QueueController::UserInfo:ClearPostProcessingTime:UserName:{0} Number:{1} Logging:{2} ChangedBy:{3} ChangedFrom:{4} PlugIn:{5}", VirtualName, Number, Logging, ChangedBy, ChangedFrom, PlugIn);

            try
            {
                var Result = SetPostProcessing(VirtualName, Number, 0, PostProcessingCause.None, string.Empty, true, PlugIn);

                // The same number fallback as SetPostProcessing, which has made the entry by now.
                SetUserProperty(!string.IsNullOrEmpty(Number) && !ContainsUserName(VirtualName, PlugIn) ? Number : VirtualName, "DeliveryAttempts", 0, true, PlugIn);

                if (Logging && Result == RESULT.OK)
                    Database.SetGroupsInfo(string.Empty, VirtualName, string.Empty, "postprocessing finished", 0, PostProcessingCause.None, null, null, ChangedBy, ChangedFrom, PlugIn);

                return Result;
            }
            catch (Exception ex)
            {
                Tracing.Default.TryLogException("QueueController::UserInfo:ClearPostProcessingTime", ex);
                return RESULT.NotOK;
            }
            finally
            {
                Tracing.Default.LeaveThreadEx(Level.Debug, "QueueController::UserInfo:ClearPostProcessingTime");
            }
        }

        /// <summary>
        /// Stamps the user's last call activity with now (LongestWaiting ranks by it). As with
        /// GetPostProcessing, an unknown name with a number given falls back to the number.
        /// </summary>
        public static void SetLastActivity(string VirtualName, string Number, bool Lock = true, PlugInEntry PlugIn = null)
        {
            if (!string.IsNullOrEmpty(Number) && !ContainsUserName(VirtualName, PlugIn)) VirtualName = Number;

            SetUserProperty(VirtualName, "LastCallActivity", DateTime.Now, Lock, PlugIn);
        }

        /// <summary>
        /// The user's last call activity; DateTime.MinValue (waiting longest) when there was none or
        /// the user is unknown.
        /// </summary>
        public static DateTime GetLastActivity(string VirtualName, string Number, bool Lock = true, PlugInEntry PlugIn = null)
        {
            if (!string.IsNullOrEmpty(Number) && !ContainsUserName(VirtualName, PlugIn)) VirtualName = Number;

            return (DateTime)GetUserProperty(VirtualName, "LastCallActivity", DateTime.MinValue, Lock, PlugIn);
        }
    }
}
