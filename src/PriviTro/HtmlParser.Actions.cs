/*
 * Request handlers that each take a parsed query dictionary, check it for required keys and pass
 * the values to static info classes for queues, groups, conferences, phonebook, devices, holidays,
 * statistics and licenses. Most handlers return a RESULT code. Handlers that return data serialize
 * it with ToJSON, using the query's Callback and ResultType entries. Upload and download pick
 * their mode the same way: a Section/Key pair goes to global config storage, otherwise a
 * Module/FileName pair is resolved to a file under the application folder through
 * TryGetModuleFilePath. The device and holiday attribute handlers store their values first and
 * then signal Globals thread events so background workers reload.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using PlugInInterface.Definitions;
using PlugInInterface.Enums;

using Extensions;
using SharedExtensions;
using PriviTro.ExternalDevicesInterop;
using PriviTro.EmbeddedResources;
using System.Data.OleDb;
using System.Data;
using System.Data.Common;
using PlugInInterface;

namespace PriviTro
{
    public static partial class HtmlParser
    {
        #region private methods

        /// <summary>
        /// Claims a queued call for callback by the requesting user. It returns "true" when the
        /// claim is recorded and "false" when a callback is already active. It returns an empty
        /// string when QueueID or CallID is missing, when OwnName is absent or empty, or when
        /// Manual is false.
        /// </summary>
        private static string ActionExecuteCallback(Dictionary<string, string> Query, bool Manual = true)
        {
            if (!Query.TryGetValue("QueueID", out string queueid) || !Query.TryGetValue("CallID", out string callid))
                return string.Empty;

            if (!Query.TryGetValue("OwnName", out string username))
                username = string.Empty;
            // For a user belonging to a non-default PBX plugin, the name is reduced to its base
            // name, and the activity check and history below use that base name.
            if (PlugInInfo.TryGetPbxPlugInFromUserName(username, out PlugInEntry plugin) && !PlugInEntry.IsDefault(plugin))
                username = UserInfo.GetUserBaseName(username, plugin);

            if (Manual)
            {
                if (!string.IsNullOrEmpty(username))
                {
                    // A call that already has an active callback is not taken over, so the first
                    // claimant keeps the call until CallbackActive is cleared elsewhere.
                    bool isactive = (bool)QueueInfo.GetCallProperty(queueid, callid, "CallbackActive", false);
                    if (isactive)
                        return "false";

                    string suffix = string.Empty;
                    // The owner history starts as an empty queue the first time. The new claim is
                    // appended to it, and it is stored back below, so the history grows with every
                    // accepted claim on this call.
                    var history = (ConcurrentQueue<KeyValuePair<DateTime, string>>)QueueInfo.GetCallProperty(queueid, callid, "CallbackOwnerHistory", new ConcurrentQueue<KeyValuePair<DateTime, string>>());
                    history.Enqueue(new KeyValuePair<DateTime, string>(DateTime.Now, username));

                    // Builds one display line per history entry: time, owner label and user, with
                    // "<br>" after every entry whose timestamp differs from the last one. For
                    // example, claims at 10:00:00 by userA and 10:05:00 by userB give "10:00:00 L
                    // userA <br>10:05:00 L userB " with L being the label.
                    foreach (var entry in history)
                        suffix += string.Format("{0:T} {1} {2} {3}", entry.Key, Language.StatusCallbackOwner, entry.Value, entry.Key != history.Last().Key ? "<br>" : string.Empty);

                    // Resets the callback to a fresh waiting state, not yet successful, owned by
                    // this user, with the inactive colour set, so the queue view shows the new
                    // claim.
                    QueueInfo.SetCallProperty(queueid, callid, "CallbackActive", true);
                    QueueInfo.SetCallProperty(queueid, callid, "CallbackTime", DateTime.Now);
                    QueueInfo.SetCallProperty(queueid, callid, "CallbackSuccessful", false);
                    QueueInfo.SetCallProperty(queueid, callid, "CallbackOwner", UserInfo.GetUserName(username, plugin));
                    QueueInfo.SetCallProperty(queueid, callid, "CallbackOwnerHistory", history);
                    QueueInfo.SetCallProperty(queueid, callid, "CallbackState", "Waiting");
                    QueueInfo.SetCallProperty(queueid, callid, "CallbackStatusDisplay", Language.StatusWaiting);
                    QueueInfo.SetCallProperty(queueid, callid, "CallbackStatusSuffix", suffix);
                    QueueInfo.SetCallProperty(queueid, callid, "CallbackStyleSheet", "ColorSetInactiveConnection");
                    return "true";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Moves a user within a group in the direction given. Top, Up, Down and Bottom map to the
        /// GroupAction values. Any other direction leaves GroupAction.None, which is still
        /// forwarded, and the method returns OK.
        /// </summary>
        private static RESULT ActionMoveUser(string Direction, Dictionary<string, string> Query)
        {
            GroupAction groupaction = GroupAction.None;

            if (!Query.TryGetValue("UserName", out string username) || !Query.TryGetValue("GroupName", out string groupname))
                return RESULT.MissingParameter;

            switch (Direction)
            {
                case "Top":
                    groupaction = GroupAction.MoveTop;
                    break;

                case "Up":
                    groupaction = GroupAction.MoveUp;
                    break;

                case "Down":
                    groupaction = GroupAction.MoveDown;
                    break;

                case "Bottom":
                    groupaction = GroupAction.MoveBottom;
                    break;
            }
            // Both the user and group names are reduced to base names only for a non-default PBX
            // plugin, so the membership event carries names in that plugin's own form.
            if (PlugInInfo.TryGetPbxPlugInFromUserName(username, out PlugInEntry plugin) && !PlugInEntry.IsDefault(plugin))
            {
                username = UserInfo.GetUserBaseName(username, plugin);
                groupname = GroupInfo.GetGroupBaseName(groupname, plugin);
            }
            var args = new MembershipEventArgs()
            {
                UserName = username,
                GroupName = groupname,
                Action = groupaction,
                PlugIn = plugin
            };
            GroupInfo.Groups_Changed(args, true);

            return RESULT.OK;
        }

        /// <summary>
        /// Requires UserName and returns whatever UserInfo.DeleteUser reports.
        /// </summary>
        private static RESULT ActionDeleteUser(Dictionary<string, string> Query)
        {
            if (!Query.TryGetValue("UserName", out string username))
                return RESULT.MissingParameter;
            return UserInfo.DeleteUser(username);
        }

        /// <summary>
        /// Requires Number, the conference room number, and returns the result of opening it.
        /// </summary>
        private static RESULT ActionOpenConferenceRoom(Dictionary<string, string> Query)
        {
            if (!Query.TryGetValue("Number", out string number))
                return RESULT.MissingParameter;
            return ConferenceInfo.OpenConferenceRoom(number);
        }

        private static RESULT ActionCloseConferenceRoom(Dictionary<string, string> Query)
        {
            if (!Query.TryGetValue("Number", out string number))
                return RESULT.MissingParameter;
            return ConferenceInfo.CloseConferenceRoom(number);
        }

        /// <summary>
        /// Every query entry, including Number itself and any routing keys, is forwarded as a room
        /// property. Filtering keys is left to SetConferenceRoomProperty.
        /// </summary>
        private static RESULT ActionSetConferenceRoomAttributes(Dictionary<string, string> Query)
        {
            if (!Query.TryGetValue("Number", out string number))
                return RESULT.MissingParameter;
            foreach (var entry in Query)
                ConferenceInfo.SetConferenceRoomProperty(number, entry.Key, entry.Value);
            return RESULT.OK;
        }
        /// <summary>
        /// Lists the languages that have conference sound files. Each subfolder name under
        /// Config/Conferences/SoundFiles must be a valid culture name, or the CultureInfo
        /// constructor throws. The result maps culture name to display name, for example "de-DE" to
        /// its localized display text.
        /// </summary>
        private static string ActionGetLanguages(Dictionary<string, string> Query)
        {
            var result = new Dictionary<string, string>();
            var languages = Directory.GetDirectories(Path.Combine(Application.StartupPath, "Config", "Conferences", "SoundFiles"));
            foreach (var path in languages)
            {
                var info = new DirectoryInfo(path);
                var language = new System.Globalization.CultureInfo(info.Name);
                result.Add(language.Name, language.DisplayName);
            }
            // Callback and ResultType are read with the indexer, so both must be present in the
            // query or a KeyNotFoundException is thrown.
            return result.ToJSON(Query["Callback"], Query["ResultType"]);
        }
        private static string ActionGetConferenceRooms(Dictionary<string, string> Query)
        {
            return NumberInfo.GetAllConferenceRooms().ToJSON(Query["Callback"], Query["ResultType"]);
        }

        /// <summary>
        /// Renames the caller shown on a call and can also store the name in the global phonebook.
        /// Number, Name and CallID are required, and PreviousName defaults to empty.
        /// </summary>
        private static RESULT ActionAddPhonebookEntry(Dictionary<string, string> Query)
        {
            bool addentry = false;

            if (!Query.TryGetValue("Number", out string number))
                return RESULT.MissingParameter;
            if (!Query.TryGetValue("Name", out string opponentname))
                return RESULT.MissingParameter;
            if (!Query.TryGetValue("CallID", out string callid))
                return RESULT.MissingParameter;
            if (!Query.TryGetValue("PreviousName", out string opponentinitialname))
                opponentinitialname = string.Empty;
            if (Query.ContainsKey("AddPhonebookEntry"))
                addentry = Query["AddPhonebookEntry"].Equals("1");

            // The call's origination name is set whether or not a phonebook entry is added.
            CallInfo.SetCallProperty(callid, "IsOriginationNameSet", true);
            CallInfo.SetCallProperty(callid, "OriginationName", opponentname);

            if (addentry)
                PhonebookInfo.AddGlobalPhonebookEntry(opponentinitialname, opponentname, number);
            return RESULT.OK;
        }

        /// <summary>
        /// Returns the conference appointment text for the room. It returns an empty string without
        /// Number. ListenOnly counts as true only for "1", and OwnName defaults to empty.
        /// </summary>
        private static string ActionDownloadConferenceAppointment(Dictionary<string, string> Query)
        {
            if (!Query.TryGetValue("Number", out string number))
                return string.Empty;
            if (!Query.TryGetValue("OwnName", out string username))
                username = string.Empty;
            if (!Query.TryGetValue("ListenOnly", out string listenonly))
                listenonly = "0";
            return ConferenceInfo.GetConferenceAppointment(number, username, listenonly == "1");
        }

        /// <summary>
        /// Stores posted text as UTF-8 bytes. A complete Section/Key pair takes precedence over
        /// Module/FileName. A missing PostData gives NotFound, and having neither pair complete
        /// gives NotOK.
        /// </summary>
        private static RESULT ActionUploadFile(Dictionary<string, string> Query)
        {
            if (!Query.TryGetValue("PostData", out string postdata))
                return RESULT.NotFound;

            // subtree
            if (!Query.TryGetValue("Section", out string section))
                section = string.Empty;
            if (!Query.TryGetValue("Key", out string key))
                key = string.Empty;

            // localfolder
            if (!Query.TryGetValue("Module", out string module))
                module = string.Empty;
            if (!Query.TryGetValue("Folder", out string folder))
                folder = string.Empty;
            if (!Query.TryGetValue("FileName", out string filename))
                filename = string.Empty;

            if (!string.IsNullOrEmpty(section) && !string.IsNullOrEmpty(key))
                return CDSInfo.UploadGlobalConfigBinaryItem(section, key, Encoding.UTF8.GetBytes(postdata));

            if (!string.IsNullOrEmpty(module) && !string.IsNullOrEmpty(filename))
            {
                // Only these module folders are accepted; any other Module value is answered with
                // NotFound before a path is built.
                if (!module.IsOneOf("AdminCenter", "Compaigns", "Conferences", "Global", "Groups", "Queues", "Users"))
                    return RESULT.NotFound;

                // Paths that resolve outside the module folder, for example through ".." in Folder
                // or FileName, are refused with NotFound.
                if (!TryGetModuleFilePath(module, folder, filename, out string filepath))
                    return RESULT.NotFound;

                // Creates the file or replaces its whole content. The target folder has to exist
                // already.
                File.WriteAllBytes(filepath, Encoding.UTF8.GetBytes(postdata));
                return RESULT.OK;
            }

            return RESULT.NotOK;
        }

        /// <summary>
        /// Returns stored content decoded as UTF-8 text. Failures are reported as the RESULT name
        /// as a string, for example "NotFound", and an empty string is returned when neither
        /// Section/Key nor Module/FileName is complete.
        /// </summary>
        private static string ActionDownloadFile(Dictionary<string, string> Query)
        {
            byte[] result;

            // subtree
            if (!Query.TryGetValue("Section", out string section))
                section = string.Empty;
            if (!Query.TryGetValue("Key", out string key))
                key = string.Empty;

            // localfolder
            if (!Query.TryGetValue("Module", out string module))
                module = string.Empty;
            if (!Query.TryGetValue("Folder", out string folder))
                folder = string.Empty;
            if (!Query.TryGetValue("FileName", out string filename))
                filename = string.Empty;

            if (!string.IsNullOrEmpty(section) && !string.IsNullOrEmpty(key))
            {
                result = CDSInfo.DownloadGlobalConfigBinaryItem(section, key);
                return Encoding.UTF8.GetString(result);
            }

            if (!string.IsNullOrEmpty(module) && !string.IsNullOrEmpty(filename))
            {
                if (!module.IsOneOf("AdminCenter", "Compaigns", "Conferences", "Global", "Groups", "Queues", "Users"))
                    return RESULT.NotFound.ToString();

                if (!TryGetModuleFilePath(module, folder, filename, out string filepath))
                    return RESULT.NotFound.ToString();

                if (!File.Exists(filepath))
                    return RESULT.NotFound.ToString();

                result = File.ReadAllBytes(filepath);
                return Encoding.UTF8.GetString(result);
            }

            return string.Empty;
        }

        /// <summary>
        /// Resolves module, folder and file name under the application start folder and reports
        /// whether the result stays inside the module folder. For example, with StartupPath C:\App,
        /// module Users, folder ".." and file x.txt, filepath becomes C:\App\x.txt. That does not
        /// start with C:\App\Users\, so the method returns false.
        /// </summary>
        private static bool TryGetModuleFilePath(string module, string folder, string filename, out string filepath)
        {
            string basepath = Path.GetFullPath(Path.Combine(Application.StartupPath, module));
            filepath = Path.GetFullPath(Path.Combine(basepath, folder, filename));
            // The separator is added after filepath is built and only for the prefix test, so a
            // sibling such as C:\App\UsersOld\x.txt does not pass as a file inside C:\App\Users.
            // The comparison ignores case.
            if (!basepath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basepath += Path.DirectorySeparatorChar;
            return filepath.StartsWith(basepath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Both DeviceVendor and Host are required before the bridge registration is passed on.
        /// </summary>
        private static RESULT ActionRegisterNewBridge(Dictionary<string, string> Query)
        {
            if (!Query.TryGetValue("DeviceVendor", out string devicevendor))
            	return RESULT.MissingParameter;
            if (!Query.TryGetValue("Host", out string host))
            	return RESULT.MissingParameter;

            return DeviceInfo.RegisterNewBridge(devicevendor, host);
        }

        private static RESULT ActionDeleteDevice(Dictionary<string, string> Query)
        {
            if (!Query.TryGetValue("Key", out string key))
            	return RESULT.MissingParameter;

            // Key must be an integer string, because int.Parse throws on anything else.
            return DeviceInfo.DeleteDevice(int.Parse(key));
        }

        private static RESULT ActionSyncDevice(Dictionary<string, string> Query)
        {
            if (!Query.TryGetValue("Key", out string key))
            	return RESULT.MissingParameter;

            return DeviceInfo.SyncDevice(int.Parse(key));
        }

        /// <summary>
        /// With a Key, the existing device with that number is updated from the whole query.
        /// Without one, the device is addressed by vendor, type, host and ID, and all four are
        /// required.
        /// </summary>
        private static RESULT ActionSetDeviceProperties(Dictionary<string, string> Query)
        {
            if (Query.TryGetValue("Key", out string key))
                return DeviceInfo.SetDeviceProperties(key.ToInt32(), Query);

            if (!Query.TryGetValue("DeviceVendor", out string devicevendor))
            	return RESULT.MissingParameter;
            if (!Query.TryGetValue("DeviceType", out string devicetype))
            	return RESULT.MissingParameter;
            if (!Query.TryGetValue("Host", out string host))
            	return RESULT.MissingParameter;
            if (!Query.TryGetValue("ID", out string id))
            	return RESULT.MissingParameter;

            return DeviceInfo.SetDeviceProperties(devicevendor, devicetype, host, id, Query);
        }

        /// <summary>
        /// Stores the attributes first and then wakes the background worker responsible for the
        /// device Type. Calendar types wake the calendar thread, Pbx and Status wake the external
        /// devices thread, and API and speech services wake the Google services thread. Exchange
        /// types wake the Exchange thread, Bridge and Light wake the lights thread, Trigger wakes
        /// the web sites thread and wallboard types wake the wallboard thread. A missing or unknown
        /// Type signals nothing and still returns OK.
        /// </summary>
        private static RESULT ActionSetDeviceAttributes(Dictionary<string, string> Query)
        {
            if (!Query.TryGetValue("Key", out string key))
            	return RESULT.MissingParameter;

            DeviceInfo.SetDeviceProperties(key.ToInt32(), Query);

            if (!Query.TryGetValue("Type", out string type))
                return RESULT.OK;

            if (type == "External-Calendar")
            	Globals.UpdateCalendarsThreadEvent.Set();
            if (type == "Imported-Calendar")
            	Globals.UpdateCalendarsThreadEvent.Set();
            if (type == "Pbx")
            	Globals.UpdateExternalDevicesThreadEvent.Set();
            if (type == "Status")
            	Globals.UpdateExternalDevicesThreadEvent.Set();
            if (type == "API-Services")
            	Globals.UpdateGoogleServicesThreadEvent.Set();
            if (type == "Text-To-Speech-Service")
            	Globals.UpdateGoogleServicesThreadEvent.Set();
            if (type == "Text-To-Speech-Announcement")
            	Globals.UpdateGoogleServicesThreadEvent.Set();
            if (type == "Text-To-Speech-Sample-Announcement")
            	Globals.UpdateGoogleServicesThreadEvent.Set();
            if (type == "Translation-Service")
            	Globals.UpdateGoogleServicesThreadEvent.Set();
            if (type == "Speech-Recognition-Service")
            	Globals.UpdateGoogleServicesThreadEvent.Set();
            if (type == "Exchange-Online")
            	Globals.UpdateExchangeServersThreadEvent.Set();
            if (type == "Exchange-Server")
            	Globals.UpdateExchangeServersThreadEvent.Set();
            if (type == "Exchange-Resource")
            	Globals.UpdateExchangeServersThreadEvent.Set();
            if (type == "Bridge")
            	Globals.UpdateLightsThreadEvent.Set();
            if (type == "Light")
            	Globals.UpdateLightsThreadEvent.Set();
            if (type == "Trigger")
            	Globals.UpdateWebSitesThreadEvent.Set();
            if (type == "Wallboard")
            	Globals.UpdateWallboardsThreadEvent.Set();
            if (type == "Wallboard-Entry")
            	Globals.UpdateWallboardsThreadEvent.Set();

            return RESULT.OK;
        }

        private static RESULT ActionSetHolidayAttributes(Dictionary<string, string> Query)
        {
            // A missing ID and an ID that is not an integer are both reported as MissingParameter.
            if (!Query.TryGetValue("ID", out string sid))
                return RESULT.MissingParameter;

            if (!int.TryParse(sid, out int id))
                return RESULT.MissingParameter;

            // The id is passed by reference for each entry, so a value SetHolidayProperty writes
            // back is used for all later entries.
            foreach (var entry in Query)
                HolidayInfo.SetHolidayProperty(ref id, entry.Key, entry.Value);

            // The holiday thread is signalled once, after all properties are stored.
            Globals.UpdateHolidaysThreadEvent.Set();
            return RESULT.OK;
        }

        private static RESULT ActionDeleteHoliday(Dictionary<string, string> Query)
        {
            if (!Query.TryGetValue("ID", out string id))
                return RESULT.MissingParameter;

            // Returns the result of deleting the holiday with the numeric ID.
            return HolidayInfo.DeleteHoliday(id.ToInt32());
        }

        /// <summary>
        /// Checks whether a holiday applies to a queue or user and returns the answer with the
        /// matching action details as JSON.
        /// </summary>
        private static string ActionIsHoliday(Dictionary<string, string> Query)
        {
            if (!Query.TryGetValue("QueueID", out string queueid))
                queueid = string.Empty;
            if (!Query.TryGetValue("UserID", out string userid))
                userid = string.Empty;
            if (!Query.TryGetValue("Filters", out string filters))
                filters = string.Empty;
            // At least one of QueueID or UserID must be present; otherwise MissingParameter is
            // returned in the JSON format the caller asked for.
            if (!Query.TryGetValue("QueueID", out queueid) && !Query.TryGetValue("UserID", out userid))
                return RESULT.MissingParameter.ToJSON(Query["Callback"], Query["ResultType"]);

            string actionname = string.Empty;
            string actionid= string.Empty;
            string actionparameters = string.Empty;
            string scope = string.Empty;
            string description = string.Empty;
            
            Dictionary<string, string> result = new Dictionary<string, string>();
            // The "result" entry holds IsHolidayEx's return value as text. The other entries are
            // filled from the values it writes into the ref arguments, and those stay empty when
            // it writes nothing.
            result["result"] = HolidayInfo.IsHolidayEx(queueid, userid, filters, ref actionname, ref actionid, ref actionparameters, ref scope, ref description).ToString();
            result["ActionName"] = actionname;
            result["ActionID"] = actionid;
            result["ActionParameters"] = actionparameters;
            result["Scope"] = scope;
            result["Description"] = description;

            return result.ToJSON(Query["Callback"], Query["ResultType"]);
        }

        /// <summary>
        /// Requires a non-empty OwnName and returns that user's agent statistic entries as JSON. A
        /// missing name is answered with the plain string "MissingParameter", not JSON.
        /// </summary>
        private static string ActionGetAgentReport(Dictionary<string, string> Query)
        {
            int interval = 60;
            bool force = false;

            if (!Query.TryGetValue("OwnName", out string username) || string.IsNullOrEmpty(username))
                return RESULT.MissingParameter.ToString();
            if (!Query.TryGetValue("Template", out string template))
                template = string.Empty;

            if (Query.ContainsKey("Interval"))
                interval = Query["Interval"].ToInt32();
            if (Query.ContainsKey("Force"))
                force = Query["Force"].ToBoolean();

            return StatisticInfo.GetStatisticEntries(username, StatisticType.Agent).ToJSON(Query["Callback"], Query["ResultType"]);
        }

        /// <summary>
        /// Works like the agent report but requests queue statistics for the same user name.
        /// </summary>
        private static string ActionGetQueueReport(Dictionary<string, string> Query)
        {
            int interval = 60;
            bool force = false;

            if (!Query.TryGetValue("OwnName", out string username) || string.IsNullOrEmpty(username))
                return RESULT.MissingParameter.ToString();
            if (!Query.TryGetValue("Template", out string template))
                template = string.Empty;

            if (Query.ContainsKey("Interval"))
                interval = Query["Interval"].ToInt32();
            if (Query.ContainsKey("Force"))
                force = Query["Force"].ToBoolean();

            return StatisticInfo.GetStatisticEntries(username, StatisticType.Queue).ToJSON(Query["Callback"], Query["ResultType"]);
        }

        /// <summary>
        /// Only the exact, case-sensitive module name "PlugIns" is handled. Its license check
        /// result must be ordered below ExpirationExceeded to give OK; otherwise the answer is
        /// OutOfRange. Any other module gives WrongParameter, and a missing or empty Module gives
        /// MissingParameter.
        /// </summary>
        private static RESULT ActionResetTrialPeriod(Dictionary<string, string> Query)
        {
            if (!Query.TryGetValue("Module", out string module) || string.IsNullOrEmpty(module))
                return RESULT.MissingParameter;

            if (module.Equals("PlugIns"))
                return LicenseInfo.CheckLicense("valdaNo Call Queue Option PlugIns", true, "PlugIns", 10, true, 1) < LicenseType.ExpirationExceeded ? RESULT.OK : RESULT.OutOfRange;

            return RESULT.WrongParameter;
        }

        #endregion

        #region public methods

        #endregion
    }
}
