/*
 * Handles one web request for the queue controller. If the query names an Action, it runs the
 * matching handler and returns that handler's result text at once. Otherwise, or when a licence
 * check or an unknown action breaks out of the switch, it walks the template tags found by a
 * regular expression and writes a value for each tag into the Query dictionary, then calls
 * BuildParameters. Action handlers, tag fillers and BuildParameters all read and write that same
 * Query dictionary. On the page-rendering path it is the only way values reach the caller, because
 * that path ends by returning null. Exceptions are caught and logged, and also end in a null
 * return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;
using Gurock.SmartInspect;
using PlugInInterface.Enums;
using PriviTro.EmbeddedResources;
using PriviTro.ExternalDevicesInterop;

namespace PriviTro
{
	using Trace;

	public static partial class HtmlParser
	{
		/// <summary>
		/// Matches holds the regex matches of the page template; the Set and Filter groups are read
		/// from each match. Query carries the request values in and the tag values out, since
		/// entries are added and overwritten in place. ParametersQuery is only passed on to the
		/// list builders and BuildParameters. The return value is the action's response text when
		/// an action returns, and null in every other case, including after an exception.
		/// </summary>
		public static string GetPage(MatchCollection Matches, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery)
		{
			// Paired with LeaveThreadEx in the finally block, so every exit leaves the thread
			// trace: each early return inside the switch, the normal fall-through and each caught
			// exception.
			Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:GetPage");

			// The four well-known request keys, where null means the key was absent. QueueID and
			// CallID are used again in the tag loop to allow QueueProperty and CallProperty tags
			// only when those keys are present.
			string QueueID;
			string CallID;
			string Action;
			string UserID;

			try
			{
				// TryGetValue already leaves the out value at null for a missing string key; the
				// explicit assignment keeps the null-means-absent rule visible at each line.
				if (!Query.TryGetValue("QueueID", out QueueID)) QueueID = null;
				if (!Query.TryGetValue("CallID", out CallID)) CallID = null;
				if (!Query.TryGetValue("Action", out Action)) Action = null;
				if (!Query.TryGetValue("UserID", out UserID)) UserID = null;

				// Logs the request as received, before the tag loop adds empty entries. Comparing
				// this with the second LogDictionary call after BuildParameters shows what the
				// tags and parameters added.
				Trace.Tracing.HtmlParser.LogDictionary(Level.Message, "QueueController::HtmlParser:GetPage:Settings", Query);
				Trace.Tracing.HtmlParser.LogDictionary(Level.Message, "QueueController::HtmlParser:GetPage:Parameters", ParametersQuery);

				Trace.Tracing.HtmlParser.LogVerbose("QueueController::HtmlParser:GetPage:Checking for actions");

				// A missing Action key or a null value skips the whole switch and goes straight to
				// tag rendering.
				if (Action != null)
				{
					// Holds the RESULT that most handlers return. Its enum name is the response
					// text, so RESULT.OK is sent as "OK".
					RESULT Result;

					// Matching is on the lowercased name, so "PickUp" and "pickup" reach the same
					// case. A name with no case reaches default and falls through to tag rendering
					// instead of returning an error, as do the licence-gated cases that use break.
					switch (Action.ToLower())
					{
						// Actions for queue controlling

						case "pickup":
							// Picks up a call from the queue.
							// Result (OK, NotLicensed, QueueNotValid)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Pickup action found");

							// The handler gets the whole Query and reads its own keys from it;
							// only its RESULT name is returned.
							Result = ActionPickupCall(Query);

							// A return inside the try block still runs the finally block, so the
							// thread trace is closed before the text goes out; the null return at
							// the end of the method is not reached.
							return Result.ToString();

						case "cancel":
							// Cancels a queued call
							// Result (OK, CallNotValid)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Cancel call action found");

							// Same pattern as pickup: the handler reads the call from Query, and
							// the enum name is the reply.
							Result = ActionCancelCall(Query);

							return Result.ToString();

						case "top":
							// Moves a queued call to the top
							// (Call and queue are valid)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Move call to top action found");

							// Top, up and down all make the same call with only Query; no
							// direction argument is passed here, and Query still holds the Action
							// value that chose this case.
							Result = ActionMoveCall(Query);

							return Result.ToString();

						case "up":
							// Moves a queued call one position up
							// (Call and queue are valid)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Move call up action found");

							Result = ActionMoveCall(Query);

							return Result.ToString();

						case "down":
							// Moves a queued call one position down
							// (Call and queue are valid)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Move call down action found");

							Result = ActionMoveCall(Query);

							return Result.ToString();

						case "pickupabort":
							// Rejects a queued call
							// (Call valid, no queue check needed)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Pickup abort action found");

							// The pickup-abort handler gets only Query; its RESULT name becomes
							// the reply.
							Result = ActionPickupAbort(Query);

							return Result.ToString();

						case "remove":
							// Removes a call from queue
							// (Called or ommited device is used)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Remove action found");

							// The false flag keeps the removal tied to the queue in the request;
							// the removeglobal case below passes true with the same Query.
							Result = ActionRemoveCall(Query, false);

							return Result.ToString();

						case "removeglobal":
							// Removes a call from queue field
							// (Given QueueID is ignored)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Global call remove action found");

							// The true flag is the only difference from the remove case above.
							Result = ActionRemoveCall(Query, true);

							return Result.ToString();

						case "addusertogroup":
							// Adds a user to a dispatching group.

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:AddUserToGroup action found");

							// The group-membership handlers in the next four cases each take only
							// Query and answer with a RESULT name.
							Result = ActionAddUserToGroup(Query);

							return Result.ToString();

						case "removeuserfromgroup":
							// Removes a user from a dispatching group 

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:RemoveUserFromGroup action found");

							Result = ActionRemoveUserFromGroup(Query);

							return Result.ToString();

						case "addusertoallgroups":
							// Adds a user to all dispatching groups

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:AddUserToAllGroups action found");

							Result = ActionAddUserToAllGroups(Query);

							return Result.ToString();

						case "removeuserfromallgroups":
							// Removes a user from all dispatching groups 

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:RemoveUserFromAllGroups action found");

							Result = ActionRemoveUserFromAllGroups(Query);

							return Result.ToString();

						case "enablemobileextension":
							// Enables the mobile extension

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:EnableMobileExtension action found");

							// The mobile-extension enable and disable cases follow the same
							// single-Query, RESULT-name pattern.
							Result = ActionEnableMobileExtension(Query);

							return Result.ToString();

						case "disablemobileextension":
							// Disables the mobile extension

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:DisableMobileExtension action found");

							Result = ActionDisableMobileExtension(Query);

							return Result.ToString();

						case "openqueue":
							// Opens a closed queue

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:OpenQueue action found");

							// The queue open and close cases likewise pass only Query.
							Result = ActionOpenQueue(Query);

							return Result.ToString();

						case "closequeue":
							// Closes an opened queue

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:CloseQueue action found");

							Result = ActionCloseQueue(Query);

							return Result.ToString();

						// Actions for control portal
						case "createdefaultqueue":
							// Creates the default queues.
							// Result (OK, QueueNameMissing, QueueAlreadyExists, FileNotFound, UnableToLoad, QueueNotValid)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:CreateDefaultQueue action found");

							// The three creation cases (default, user, clone) take only Query; the
							// possible replies are the RESULT names already listed above each
							// case.
							Result = ActionCreateDefaultQueue(Query);

							return Result.ToString();

						case "createuserqueue":
							// Creates the user queue.
							// Result (OK, QueueNameMissing, QueueAlreadyExists, FileNotFound, UnableToLoad, QueueNotValid)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:CreateUserQueue action found");

							Result = ActionCreateUserQueue(Query);

							return Result.ToString();

						case "clonequeue":
							// Clones a queue from an existing queue.
							// Result (OK, QueueNameMissing, QueueAlreadyExists, FileNotFound, UnableToLoad, QueueNotValid)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:CloneQueue action found");

							Result = ActionCloneQueue(Query);

							return Result.ToString();

						case "downloaddefaultqueueconfiguration":
							// Downloads the default queue configuration as XML.

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:DownloadDefaultQueueConfiguration action found");

							// Unlike most cases, the handler's string is returned as it is, so the
							// response body is whatever the handler produced rather than an enum
							// name.
							string DefaultQueueConfiguration = ActionDownloadDefaultQueueConfiguration(Query);

							return DefaultQueueConfiguration;

						case "editdefaultqueue":
							// Edits the default with a new configuration.
							// (Default queue is valid)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:EditDefaultQueue action found");

							// The default-queue and user-queue edit cases take only Query and
							// return a RESULT name.
							Result = ActionEditDefaultQueue(Query);

							return Result.ToString();

						case "edituserqueue":
							// Edits a user queue with a new configuration.
							// (Queue is valid)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:EditUserQueue action found");

							Result = ActionEditUserQueue(Query);

							return Result.ToString();

						case "deletequeue":
							// Deletes a queue.
							// Result (OK, QueueNotValid)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:DeleteQueue action found");

							// The delete and set-property cases that follow keep the single-Query,
							// RESULT-name pattern.
							Result = ActionDeleteQueue(Query);

							return Result.ToString();

						case "setqueueproperty":
							// Sets a queue property.
							// Result (OK, QueueNotValid)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:SetQueueProperty action found");

							Result = ActionSetQueueProperty(Query);

							return Result.ToString();

						case "setpostprocessingtime":
							// Sets a queue post processing time.
							// Result (OK)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:SetPostProcessingTime action found");

							// Setting and clearing the post-processing time are separate handlers,
							// both driven only by Query.
							Result = ActionSetPostProcessingTime(Query);

							return Result.ToString();

						case "clearpostprocessingtime":
							// Clears a queue post processing time.
							// Result (OK)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:ClearPostProcessingTime action found");

							Result = ActionClearPostProcessingTime(Query);

							return Result.ToString();

						case "moveusertop":
							// Moves a user to the top
							// Result (OK, UserNotValid)

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Move user to top action found");

							// User moves pass the direction as a literal ("Top", "Up", "Down",
							// "Bottom") together with Query, unlike the call moves above, which
							// receive only Query.
							Result = ActionMoveUser("Top", Query);

							return Result.ToString();

						case "moveuserup":
							// Moves a user one position up
							// Result (OK, UserNotValid)

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Move user up action found");

							Result = ActionMoveUser("Up", Query);

							return Result.ToString();

						case "moveuserdown":
							// Moves a user one position down
							// Result (OK, UserNotValid)

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Move user down action found");

							Result = ActionMoveUser("Down", Query);

							return Result.ToString();

						case "moveuserbottom":
							// Moves a user to the bottom
							// Result (OK, UserNotValid)

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Move user bottom action found");

							Result = ActionMoveUser("Bottom", Query);

							return Result.ToString();

						case "deleteuser":
							// Deletes a quser
							// Result (OK, UserNotValid)...

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Delete user action found");

							// The user to delete is taken from Query by the handler; its RESULT
							// name is the reply.
							Result = ActionDeleteUser(Query);

							return Result.ToString();

						// Actions for external controlling

						case "setpersistentproperty":
							// Sets a persistent property.

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:SetPersistentProperty action found");

							// The persistent-property and call-info setters that follow both take
							// only Query and return a RESULT name.
							Result = ActionSetPersistentProperty(Query);

							return Result.ToString();

						// Actions for external controlling

						case "setcallinfo":
							// Sets a call info property.

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:SetCallInfo action found");

							Result = ActionSetCallInfo(Query);

							return Result.ToString();

						case "getcallinfo":
							// Gets a call info property.

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:GetCallInfo action found");

							// The call info string goes back unchanged rather than as a RESULT
							// name.
							string CallInfo = ActionGetCallInfo(Query);

							return CallInfo;

						case "playvoicemail":
							// Plays a voicemail.

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Play voicemail action found");

							// The true argument is fixed for this web path; the reply is the text
							// form of whatever the handler returns.
							return ActionPlayVoicemail(Query, true).ToString();

						// Actions for license version

						case "executemanualcallback":
							// Executes a callback manually

							if (LicenseInfo.BaseMode < LicenseType.Standard) break;

							// The licence check sits before this trace line. Below Standard the
							// case breaks without logging "action found", and the request falls
							// through to tag rendering, which ends in a null return.
							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Execute manual callback action found");

							// The handler's string is returned directly, not a RESULT name.
							string ManualCallbackSuccessful = ActionExecuteCallback(Query, true);

							return ManualCallbackSuccessful;

						// Actions for conference module

						case "openconferenceroom":
							// Opens a conference room

							if (LicenseInfo.IsConferenceModuleLicensed == false) break;

							// Without the conference licence, this case and the next two break out
							// of the switch. The request then renders tags like a page request and
							// returns null rather than NotLicensed.
							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:OpenConferenceRoom action found");

							Result = ActionOpenConferenceRoom(Query);

							return Result.ToString();

						case "closeconferenceroom":
							// Closes a conference room

							if (LicenseInfo.IsConferenceModuleLicensed == false) break;

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:CloseConferenceRoom action found");

							Result = ActionCloseConferenceRoom(Query);

							return Result.ToString();

						case "addphonebookentry":
							// Adds a phonebook entry to a conference room

							if (LicenseInfo.IsConferenceModuleLicensed == false) break;

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:AddPhonebookEntry action found");

							Result = ActionAddPhonebookEntry(Query);

							return Result.ToString();

						case "setconferenceroomattributes":
							// Sets the conference room attributes

							if (LicenseInfo.IsConferenceModuleLicensed == false) break;

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:SetConferenceRoomAttributes action found");

							// Also licence-gated by break, so an unlicensed request falls through
							// to tag rendering.
							Result = ActionSetConferenceRoomAttributes(Query);
							
							return Result.ToString();

						case "getlanguages":
							// Query for supported Languages

							if (LicenseInfo.IsConferenceModuleLicensed == false) return Extensions.ExtensionMethodsEx.ToJSON(string.Empty, "", "String");

							// Unlicensed requests get an empty string passed through ToJSON with
							// an empty callback and type "String". Callers still receive a reply
							// rather than the null of the fall-through path; getconferencerooms
							// below does the same.
							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:GetLanguages action found");

							string LanguagesReturn = ActionGetLanguages(Query);

							return LanguagesReturn;

						case "getconferencerooms":
							// Query for conference rooms

							if (LicenseInfo.IsConferenceModuleLicensed == false) return Extensions.ExtensionMethodsEx.ToJSON(string.Empty, "", "String");

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:GetConferenceRooms action found");

							string ConferenceRoomsReturn = ActionGetConferenceRooms(Query);

							return ConferenceRoomsReturn;

						case "downloadconferenceappointment":
							// Downloads an .ics-file with the conference room appointment

							if (LicenseInfo.IsConferenceModuleLicensed == false) return string.Empty;

							// Unlicensed requests get an empty string here, not JSON and not
							// NotLicensed.
							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:DownloadConferenceAppointment action found");

							string DownloadAppointmentPath = ActionDownloadConferenceAppointment(Query);

							return DownloadAppointmentPath;

						case "uploadconferencescripts":
							// Uploads the conference scripts

							if (LicenseInfo.IsConferenceModuleLicensed == false) return RESULT.NotLicensed.ToString();

							// This case and the two below answer NotLicensed explicitly instead of
							// falling through.
							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:UploadConferenceScripts action found");

							// No result from the upload is checked, so a licensed request always
							// answers OK once this call returns without throwing.
							CDSInfo.UploadConferenceFiles();

							return RESULT.OK.ToString();

						case "uploaduserqueuescripts":
							// Uploads the user queue scripts

							if (LicenseInfo.IsUserQueuesModuleLicensed == false) return RESULT.NotLicensed.ToString();

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:UploadUserQueueScripts action found");

							// UserID is read again at this point; a request without it gets
							// MissingParameter before any upload starts. The restore case below
							// uses the same check.
							if (Query.TryGetValue("UserID", out UserID) == false)
								return RESULT.MissingParameter.ToString();

							CDSInfo.UploadUserQueueFiles(UserID);

							return RESULT.OK.ToString();

						case "restorecallroutingscripts":
							// Restores the call routing scripts

							if (LicenseInfo.IsUserQueuesModuleLicensed == false) return RESULT.NotLicensed.ToString();

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:RestoreCallRoutingScripts action found");

							if (Query.TryGetValue("UserID", out UserID) == false)
								return RESULT.MissingParameter.ToString();

							// As with the uploads, OK is returned once the call returns; nothing
							// from it is inspected.
							CDSInfo.RestoreUserCallRoutingFiles(UserID);

							return RESULT.OK.ToString();

						case "uploadfile":
							// Uploads a file to document management

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:UploadFile action found");

							// The file upload and download handlers that follow take only Query;
							// the download returns the handler's string directly.
							Result = ActionUploadFile(Query);

							return Result.ToString();

						case "downloadfile":
							// Downloads a file from document management

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:DownloadFile action found");

							string DownloadPath = ActionDownloadFile(Query);

							return DownloadPath;

						case "registernewbridge":
							// Registers a new Philips Hue Bridge

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:RegisterNewBridge action found");

							// The bridge registration is driven only by Query and answers with a
							// RESULT name.
							Result = ActionRegisterNewBridge(Query);

							return Result.ToString();

						case "setdeviceproperties":
							// Sets VELVODEX ICM device properties

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:SetDeviceProperties action found");

							// Callback and ResultType are read with the indexer, so both keys must
							// be present. Without them a KeyNotFoundException reaches the final
							// catch, an error is recorded and the method returns null. The
							// isholiday case below has the same requirement.
							return Extensions.ExtensionMethodsEx.ToJSON((object)ActionSetDeviceProperties(Query), Query["Callback"], Query["ResultType"]);

						case "deletedevice":
							// Deletes a device

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:DeleteDevice action found");

							// The device delete, attribute and sync cases take only Query and
							// return a RESULT name.
							Result = ActionDeleteDevice(Query);

							return Result.ToString();

						case "setdeviceattributes":
							// Sets the device attributes

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:SetDeviceAttributes action found");

							Result = ActionSetDeviceAttributes(Query);

							return Result.ToString();

						case "syncdevice":
							// Syncs the device

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:SyncDevice action found");

							Result = ActionSyncDevice(Query);

							return Result.ToString();

						case "setholidayattributes":
							// Sets the holiday attributes

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:SetHolidayAttributes action found");

							// The holiday attribute and delete cases follow the same single-Query
							// pattern.
							Result = ActionSetHolidayAttributes(Query);

							return Result.ToString();

						case "deleteholiday":
							// Deletes the holiday

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:DeleteHoliday action found");

							Result = ActionDeleteHoliday(Query);

							return Result.ToString();

						case "isholiday":
							// Checks whether the given date is a holiday

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:IsHoliday action found");

							return Extensions.ExtensionMethodsEx.ToJSON(ActionIsHoliday(Query), Query["Callback"], Query["ResultType"]);

						case "executewebrequest":
							// Executes a web request

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:ExecuteWebRequest action found");

							Exception ex;

							// ExecuteWebRequest fills UserID through its out parameter, replacing
							// the value read at the top, and also fills the result object and an
							// exception. Neither the exception nor UserID is examined afterwards
							// in this case.
							Result = WebServer.ExecuteWebRequest(Query, out UserID, out object WebRequestResult, out ex, false);

							// A non-OK result is answered with its enum name. On OK the result
							// object is cast to string; a non-string object would throw
							// InvalidCastException into the final catch.
							return (Result != RESULT.OK) ? Result.ToString() : (string)WebRequestResult;

						case "getagentreport":
							// Gets the agent report.

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Get agent report action found");

							// Both report cases return the handler's string unchanged.
							string AgentReport = ActionGetAgentReport(Query);

							return AgentReport;

						case "getqueuereport":
							// Gets the queue report.

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Get queue report action found");

							string QueueReport = ActionGetQueueReport(Query);

							return QueueReport;

						case "resettrialperiod":
							// Resets the trial period.

							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:Reset trial period action found");

							// The trial-period reset takes only Query and answers with a RESULT
							// name.
							Result = ActionResetTrialPeriod(Query);

							return Result.ToString();

						default:

							// An unknown action is only logged here; execution continues to the
							// tag loop, as it does for a missing Action.
							Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:GetPage:No action found");

							// No action: Query pages

							break;
					}
				}

				// Replace other tags if provided
				foreach (Match match in Matches.Cast<Match>().Where(Match => (string.IsNullOrEmpty(Match.Groups["Set"].Value) == true)))
				{
					// Only matches whose Set group is empty or absent are filled here. The else-if
					// chain after the tag name uses StartsWith, so the first prefix that matches
					// wins and a longer name must stay above any shorter name that is its prefix.
					// QueueListHeaders sits above QueueList, ErrorListCount above ErrorList,
					// ConferenceRoomList and ConferenceRoomSummary above ConferenceRoom, and
					// GlobalPhonebookHeaders above GlobalPhonebook. Moving a shorter prefix up
					// would send the longer tags to the wrong builder.
					Trace.Tracing.HtmlParser.LogObject(Level.Verbose, "QueueController::HtmlParser:GetPage:Parsing tag", match);

					// A tag name sits between two-character delimiters at each end, so a match of
					// 4 characters or fewer holds no name, and below 4 the Substring call would
					// get a negative length.
					if (match.Value.Length <= 4) continue; // Reg.Exp. issue: Empty tag {<>} will be processed.

					// Drops two characters at each end: an 8-character match such as "{<Date>}"
					// gives Substring(2, 4) = "Date". The next line adds an empty entry only for
					// unknown keys, so remote values survive unless a branch overwrites them.
					// ReportDate is matched exactly and skipped before the Report prefix, so it
					// never reaches QueueReport. Report needs Standard, QueueProperty needs
					// QueueID, and CallProperty needs QueueID and CallID; a tag failing its guard
					// keeps its entry. StringHtml and StringJavaScript build the resource key from
					// the Filter group, not from the tag.
					string Tag = match.Value.Substring(2, match.Value.Length - 4);

					// Create entry with empty value if not exists (do not change Query values from remote)
					if (Query.ContainsKey(Tag) == false) Query[Tag] = string.Empty;


					// Queue tables

					if		(Tag.StartsWith("QueueListHeaders",									StringComparison.OrdinalIgnoreCase	)) QueueList(								Tag, Query, ParametersQuery,	true	);
					else if (Tag.StartsWith("QueueList",										StringComparison.OrdinalIgnoreCase	)) QueueList(								Tag, Query, ParametersQuery,	false	);

					// Replacements for (hide-)button display state
					
					else if (Tag.StartsWith("CreateDefaultQueueEnabled",						StringComparison.OrdinalIgnoreCase	)) Query[Tag] = QueueInfo.CreateQueue(string.Empty, string.Empty, string.Empty, string.Empty,
																																								  string.Empty, -1,  false, true, Query) != RESULT.OK ? "disabled" : string.Empty;

					else if (Tag.StartsWith("CreateUserQueueEnabled",							StringComparison.OrdinalIgnoreCase	)) Query[Tag] = QueueInfo.CreateQueue(string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                                                                                                  string.Empty, -1, true, false, Query) != RESULT.OK ? "disabled" : string.Empty;

					// Error Messages

					else if (Tag.StartsWith("ErrorListCount",									StringComparison.OrdinalIgnoreCase	)) ErrorListCount(							Tag, Query										);
					else if (Tag.StartsWith("ErrorList",										StringComparison.OrdinalIgnoreCase	)) ErrorList(								Tag, Query										);

					// Queue tables

					else if (Tag.StartsWith("QueueCallsList",									StringComparison.OrdinalIgnoreCase	)) QueueCallsList(							Tag, Query, ParametersQuery						);

					else if (Tag.StartsWith("QueueActiveCallsList",								StringComparison.OrdinalIgnoreCase	)) QueueActiveCallsList(					Tag, Query, ParametersQuery						); 

					else if (Tag.StartsWith("QueueVoicemailsList",								StringComparison.OrdinalIgnoreCase	)) QueueVoicemailsList(						Tag, Query, ParametersQuery						);

					else if (Tag.StartsWith("QueueLostCallsList",								StringComparison.OrdinalIgnoreCase	)) QueueLostCallsList(						Tag, Query, ParametersQuery						);

					else if (Tag.StartsWith("QueueCallbackCallsList",							StringComparison.OrdinalIgnoreCase	)) QueueCallbackCallsList(					Tag, Query, ParametersQuery						);

					else if (Tag.StartsWith("QueueAllCallsList",								StringComparison.OrdinalIgnoreCase	)) QueueCallsList(							Tag, Query, ParametersQuery						);

					else if (Tag.StartsWith("QueueAllActiveCallsList",							StringComparison.OrdinalIgnoreCase	)) QueueActiveCallsList(					Tag, Query, ParametersQuery						); 

					else if (Tag.StartsWith("QueueAllVoicemailsList",							StringComparison.OrdinalIgnoreCase	)) QueueVoicemailsList(						Tag, Query, ParametersQuery						);

					else if (Tag.StartsWith("QueueAllLostCallsList",							StringComparison.OrdinalIgnoreCase	)) QueueLostCallsList(						Tag, Query, ParametersQuery						);

					else if (Tag.StartsWith("QueueAllCallbackCallsList",						StringComparison.OrdinalIgnoreCase	)) QueueCallbackCallsList(					Tag, Query, ParametersQuery						);

					// Queue details

					else if (Tag.StartsWith("QueueCallDetails",									StringComparison.OrdinalIgnoreCase	)) QueueCallDetails(						Tag, Query, ParametersQuery						);
					
					else if (Tag.StartsWith("InternalMemoryOverview",							StringComparison.OrdinalIgnoreCase	)) MemoryPage(								Tag, Query, ParametersQuery						);

					else if (Tag.StartsWith("UserOrGroup",										StringComparison.OrdinalIgnoreCase	)) UserOrGroupState(						Query											);

					// Dispatching groups list and details

					else if (Tag.StartsWith("GroupListHeaders",									StringComparison.OrdinalIgnoreCase	)) GroupList(								Tag, Query, ParametersQuery,	true	);
					else if (Tag.StartsWith("GroupList",										StringComparison.OrdinalIgnoreCase	)) GroupList(								Tag, Query, ParametersQuery,	false	);

					else if (Tag.StartsWith("QueueMembersLoggedOnListHeaders",					StringComparison.OrdinalIgnoreCase	)) QueueMembersLoggedOnOffList(		match,	Tag, Query, ParametersQuery,	true	);
					else if (Tag.StartsWith("QueueMembersLoggedOnList",							StringComparison.OrdinalIgnoreCase	)) QueueMembersLoggedOnOffList(		match,	Tag, Query, ParametersQuery,	false	);

					else if (Tag.StartsWith("QueueMembersLoggedOffListHeaders",					StringComparison.OrdinalIgnoreCase	)) QueueMembersLoggedOnOffList(		match,	Tag, Query, ParametersQuery,	true	);
					else if (Tag.StartsWith("QueueMembersLoggedOffList",						StringComparison.OrdinalIgnoreCase	)) QueueMembersLoggedOnOffList(		match,	Tag, Query, ParametersQuery,	false	);

					else if (Tag.StartsWith("QueueMembersLoggedOnOffListHeaders",				StringComparison.OrdinalIgnoreCase	)) QueueMembersLoggedOnOffList(		match,	Tag, Query, ParametersQuery,	true	);
					else if (Tag.StartsWith("QueueMembersLoggedOnOffList",						StringComparison.OrdinalIgnoreCase	)) QueueMembersLoggedOnOffList(		match,	Tag, Query, ParametersQuery,	false	);

					else if (Tag.StartsWith("QueueMembersLoggedOnOwnListHeaders",				StringComparison.OrdinalIgnoreCase	)) QueueMembersLoggedOnOffList(		match,	Tag, Query, ParametersQuery,	true	);
					else if (Tag.StartsWith("QueueMembersLoggedOnOwnList",						StringComparison.OrdinalIgnoreCase	)) QueueMembersLoggedOnOffList(		match,	Tag, Query, ParametersQuery,	false	);

					else if (Tag.StartsWith("QueueMembersLoggedOnOffSortedListHeaders",			StringComparison.OrdinalIgnoreCase	)) QueueMembersLoggedOnOffList(		match,	Tag, Query, ParametersQuery,	true	);
					else if (Tag.StartsWith("QueueMembersLoggedOnOffSortedList",				StringComparison.OrdinalIgnoreCase	)) QueueMembersLoggedOnOffList(		match,	Tag, Query, ParametersQuery,	false	);

					else if (Tag.StartsWith("QueueMembersCustomListHeaders",					StringComparison.OrdinalIgnoreCase	)) QueueMembersLoggedOnOffList(		match,	Tag, Query, ParametersQuery,	true	);
					else if (Tag.StartsWith("QueueMembersCustomList",							StringComparison.OrdinalIgnoreCase	)) QueueMembersLoggedOnOffList(		match,	Tag, Query, ParametersQuery,	false	);

					else if (Tag.StartsWith("QueueMembersListHeaders",							StringComparison.OrdinalIgnoreCase	)) QueueMembersLoggedOnOffList(		match,	Tag, Query, ParametersQuery,	true	);
					else if (Tag.StartsWith("QueueMembersList",									StringComparison.OrdinalIgnoreCase	)) QueueMembersLoggedOnOffList(		match,	Tag, Query, ParametersQuery,	false	);

					else if (Tag.StartsWith("QueueMembersLoggedOnCount",						StringComparison.OrdinalIgnoreCase	)) QueueMembersLoggedOnOffCount(	match,	Tag, Query										);
					else if (Tag.StartsWith("QueueMembersLoggedOffCount",						StringComparison.OrdinalIgnoreCase	)) QueueMembersLoggedOnOffCount(	match,	Tag, Query										);

					// All calls list

					else if (Tag.StartsWith("GlobalAllOutgoingCallsList",						StringComparison.OrdinalIgnoreCase	)) GlobalAllCallsList(						match,	Tag, Query, ParametersQuery						);
					else if (Tag.StartsWith("GlobalAllIncomingCallsList",						StringComparison.OrdinalIgnoreCase	)) GlobalAllCallsList(						match,	Tag, Query, ParametersQuery						);
					else if (Tag.StartsWith("GlobalAllInternalCallsList",						StringComparison.OrdinalIgnoreCase	)) GlobalAllCallsList(						match,	Tag, Query, ParametersQuery						);
					else if (Tag.StartsWith("GlobalAllCallsList",								StringComparison.OrdinalIgnoreCase	)) GlobalAllCallsList(						match,	Tag, Query, ParametersQuery						);

					// Conference room

					else if (Tag.StartsWith("ConferenceRoomList",								StringComparison.OrdinalIgnoreCase	)) ConferenceRoomList(						Tag, Query, ParametersQuery						);
					else if (Tag.StartsWith("ConferenceRoomSummary",							StringComparison.OrdinalIgnoreCase	)) ConferenceRoomSummary(					Tag, Query, ParametersQuery						);
					else if (Tag.StartsWith("ConferenceRoom",									StringComparison.OrdinalIgnoreCase	)) ConferenceRoom(							Tag, Query, ParametersQuery						);

					else if (Tag.StartsWith("DevicesListHeaders",								StringComparison.OrdinalIgnoreCase	)) DevicesList(								Tag, Query, ParametersQuery,	true	);
					else if (Tag.StartsWith("DevicesList",										StringComparison.OrdinalIgnoreCase	)) DevicesList(								Tag, Query, ParametersQuery,	false	);

					else if (Tag.StartsWith("AddGoogleAPIServicesEnabled",						StringComparison.OrdinalIgnoreCase	)) Query[Tag] = DeviceInfo.GetDevices("Google", "API-Services", "", "", "", false).Rows.Count != 0 ? "disabled" : string.Empty;

					else if (Tag.StartsWith("HolidaysListHeaders",								StringComparison.OrdinalIgnoreCase	)) HolidaysList(							Tag, Query, ParametersQuery,	true	);
					else if (Tag.StartsWith("HolidaysList",										StringComparison.OrdinalIgnoreCase	)) HolidaysList(							Tag, Query, ParametersQuery,	false	);

					else if (Tag.StartsWith("GlobalPhonebookHeaders",							StringComparison.OrdinalIgnoreCase	)) GlobalPhonebook(							Tag, Query, ParametersQuery,	true	);
					else if (Tag.StartsWith("GlobalPhonebook",									StringComparison.OrdinalIgnoreCase	)) GlobalPhonebook(							Tag, Query, ParametersQuery,	false	);

					else if (Tag.StartsWith("GlobalParameters",									StringComparison.OrdinalIgnoreCase	)) GlobalParametersList(					Tag, Query										);

					else if (Tag.StartsWith("AnnouncementsList",								StringComparison.OrdinalIgnoreCase	)) AnnouncementsList(						Tag, Query, false, false, false					);
					else if (Tag.StartsWith("GlobalAnnouncementsList",							StringComparison.OrdinalIgnoreCase	)) AnnouncementsList(						Tag, Query, true, false, false					);
					else if (Tag.StartsWith("HotlineAnnouncementsList",							StringComparison.OrdinalIgnoreCase	)) AnnouncementsList(						Tag, Query, false, true, false					);	
					else if (Tag.StartsWith("MusicOnHoldList",									StringComparison.OrdinalIgnoreCase	)) AnnouncementsList(						Tag, Query, false, false, true					);	

					else if (Tag.StartsWith("LanguagesList",									StringComparison.OrdinalIgnoreCase	)) LanguagesList(							Tag, Query										);
					else if (Tag.StartsWith("VoicesList",										StringComparison.OrdinalIgnoreCase	)) VoicesList(								Tag, Query										);

					else if (Tag.StartsWith("NumbersList",										StringComparison.OrdinalIgnoreCase	)) NumbersList(								Tag, Query,		false							);
					else if (Tag.StartsWith("HotlineNumbersList",								StringComparison.OrdinalIgnoreCase	)) NumbersList(								Tag, Query,		true							);

					// License status

					else if (Tag.StartsWith("LicenseParameters",								StringComparison.OrdinalIgnoreCase	)) LicenseParametersList(					Tag, Query										);

					else if (Tag.Equals("LicenseCustomerInformation",							StringComparison.OrdinalIgnoreCase	)) LicensePage(								Tag, Query										);
					else if (Tag.Equals("LicenseSystemInformation",								StringComparison.OrdinalIgnoreCase	)) LicensePage(								Tag, Query										);
					else if (Tag.Equals("LicenseInformation",									StringComparison.OrdinalIgnoreCase	)) LicensePage(								Tag, Query										);
					else if (Tag.Equals("LicenseOptionAdminCenterInformation",					StringComparison.OrdinalIgnoreCase	)) LicensePage(								Tag, Query										);
					else if (Tag.Equals("LicenseOptionOperatorBoardInformation",				StringComparison.OrdinalIgnoreCase	)) LicensePage(								Tag, Query										);
					else if (Tag.Equals("LicenseOptionSkillMatrixInformation",					StringComparison.OrdinalIgnoreCase	)) LicensePage(								Tag, Query										);
					else if (Tag.Equals("LicenseOptionGoogleAPIServicesInformation",			StringComparison.OrdinalIgnoreCase	)) LicensePage(								Tag, Query										);
					else if (Tag.Equals("LicenseOptionConferenceInformation",					StringComparison.OrdinalIgnoreCase	)) LicensePage(								Tag, Query										);
					else if (Tag.Equals("LicenseOptionWallboardInformation",					StringComparison.OrdinalIgnoreCase	)) LicensePage(								Tag, Query										);
					else if (Tag.Equals("LicenseOptionUserQueuesInformation",					StringComparison.OrdinalIgnoreCase	)) LicensePage(								Tag, Query										);
					else if (Tag.Equals("LicenseOptionPlugInsInformation",						StringComparison.OrdinalIgnoreCase	)) LicensePage(								Tag, Query										);
					else if (Tag.Equals("ReportDate",											StringComparison.OrdinalIgnoreCase	)) continue;
					else if (Tag.StartsWith("Report",											StringComparison.OrdinalIgnoreCase	) && LicenseInfo.BaseMode >= LicenseType.Standard) QueueReport(	match, Tag, Query								);	
					else if (Tag.StartsWith("PersistentProperty",								StringComparison.OrdinalIgnoreCase	)) PersistentProperty(						match, Tag, Query								);
					else if (Tag.StartsWith("GlobalProperty",									StringComparison.OrdinalIgnoreCase	)) GlobalProperty(							match, Tag, Query								);
					else if (Tag.StartsWith("QueueProperty",									StringComparison.OrdinalIgnoreCase	) && QueueID != null) QueueProperty(		match, Tag, Query								);

					else if (Tag.StartsWith("CallProperty",										StringComparison.OrdinalIgnoreCase	) && (QueueID != null) && (CallID != null)) CallProperty(
																																											match, Tag, Query										    );

					else if (Tag.Equals("ReloadValue",											StringComparison.OrdinalIgnoreCase	)) Query["ReloadValue"] = Globals.RefreshPageTimeout.ToString(CultureInfo.InvariantCulture);
					else if (Tag.Equals("MetaRefreshValue",										StringComparison.OrdinalIgnoreCase	)) Query["MetaRefreshValue"] = Globals.RefreshMetaTimeout.ToString(CultureInfo.InvariantCulture);
					else if (Tag.Equals("Date",													StringComparison.OrdinalIgnoreCase	)) Query["Date"] = DateTime.Now.ToLongDateString();
					else if (Tag.Equals("Time",													StringComparison.OrdinalIgnoreCase	)) Query["Time"] = DateTime.Now.ToShortTimeString();
					else if (Tag.Equals("Year",													StringComparison.OrdinalIgnoreCase	)) Query["Year"] = DateTime.Now.Year.ToString(CultureInfo.InvariantCulture);
					else if (Tag.Equals("DialHandler",											StringComparison.OrdinalIgnoreCase	)) Query["DialHandler"] = VelvodexWareVersion.DialHandler;
					else if (Tag.Equals("License",												StringComparison.OrdinalIgnoreCase	)) Query["License"] = LicenseInfo.BaseMode.ToString();
					else if (Tag.Equals("LicensedVersion",										StringComparison.OrdinalIgnoreCase	)) Query["LicensedVersion"] = LicenseInfo.BaseLicensedVersion.ToString();
					else if (Tag.Equals("InstalledVersion",										StringComparison.OrdinalIgnoreCase	)) Query["InstalledVersion"] = QueueControllerVersion.Version.ToString();
					else if (Tag.Equals("LicensedOptionPacks",									StringComparison.OrdinalIgnoreCase	)) Query["LicensedOptionPacks"] = string.Join(";", LicenseInfo.BaseLicensedOptionPacks);
					else if (Tag.Equals("LicensedKey",											StringComparison.OrdinalIgnoreCase	)) Query["LicensedKey"] = (LicenseInfo.BaseMode == LicenseType.Evaluation) ? "Evaluation" : LicenseInfo.BaseLicensedKey;
					else if (Tag.Equals("LicensedQueues",										StringComparison.OrdinalIgnoreCase	)) Query["LicensedQueues"] = (LicenseInfo.BaseLicensedQueues == int.MaxValue) ? "unlimited" : LicenseInfo.BaseLicensedQueues.ToString(CultureInfo.InvariantCulture);
					else if (Tag.Equals("LicensedUserQueues",									StringComparison.OrdinalIgnoreCase	)) Query["LicensedUserQueues"] = (LicenseInfo.OptionUserQueuesLicensedUsers == int.MaxValue) ? "unlimited" : LicenseInfo.OptionUserQueuesLicensedUsers.ToString(CultureInfo.InvariantCulture);
					else if (Tag.Equals("InstalledDate",										StringComparison.OrdinalIgnoreCase	)) Query["InstalledDate"] = LicenseInfo.BaseInstalledDate.ToString(CultureInfo.InvariantCulture);
					else if (Tag.Equals("ExpirationDate",										StringComparison.OrdinalIgnoreCase	)) Query["ExpirationDate"] = (LicenseInfo.BaseMode == LicenseType.Evaluation) ? LicenseInfo.BaseExpirationDate.ToString(CultureInfo.InvariantCulture) : "never";
					else if (Tag.Equals("Version",												StringComparison.OrdinalIgnoreCase	)) Query["Version"] = QueueControllerVersion.VersionLabel;
					else if (Tag.Equals("FileVersion",											StringComparison.OrdinalIgnoreCase	)) Query["FileVersion"] = QueueControllerVersion.FileVersion;
					else if (Tag.Equals("VolumeID",												StringComparison.OrdinalIgnoreCase	)) Query["VolumeID"] = LicenseInfo.InstalledVolumeID;
					else if (Tag.Equals("DNSServerName",										StringComparison.OrdinalIgnoreCase	)) Query["DNSServerName"] = LicenseInfo.InstalledDNSServerName;
					else if (Tag.Equals("Language",												StringComparison.OrdinalIgnoreCase	)) Query["Language"] = Globals.Culture.Name;
					else if (Tag.Equals("VersionAndUpdates",									StringComparison.OrdinalIgnoreCase	)) VersionAndUpdates(						Tag, Query										);
					else if (Tag.StartsWith("StringHtml",										StringComparison.OrdinalIgnoreCase	)) Query[Tag] = Language.ResourceManager.GetString("StringHtml" + match.Groups["Filter"].Value);
					else if (Tag.StartsWith("StringJavaScript",									StringComparison.OrdinalIgnoreCase	)) Query[Tag] = Language.ResourceManager.GetString("StringJavaScript" + match.Groups["Filter"].Value);
				}

				// Runs after every tag has its entry, so BuildParameters sees the finished Query.
				// The ...Enabled tags hold "disabled" or empty, and unlimited licence counts
				// (int.MaxValue) read "unlimited".
				BuildParameters(Query, ParametersQuery);

				// Logged after filling, for comparison with the incoming request logged at the
				// top.
				Trace.Tracing.HtmlParser.LogDictionary(Level.Message, "QueueController::HtmlParser:GetPage:Query", Query);
			}
			catch (ApplicationException		Exception)																		{ Trace.Tracing.HtmlParser.TryLogException( "QueueController::HtmlParser:GetPage", Exception); }
			catch (NullReferenceException	Exception)																		{ Trace.Tracing.HtmlParser.TryLogException( "QueueController::HtmlParser:GetPage", Exception); }
			catch (InvalidOperationException Exception)																		{ Trace.Tracing.HtmlParser.TryLogException( "QueueController::HtmlParser:GetPage", Exception); }
			catch (ArgumentNullException	Exception)																		{ Trace.Tracing.HtmlParser.TryLogException( "QueueController::HtmlParser:GetPage", Exception); }
			catch (TypeInitializationException	Exception) 																	{ Trace.Tracing.HtmlParser.TryLogException( "QueueController::HtmlParser:GetPage", Exception); ErrorInfo.AddError("ERR:00031", Exception, 0, "", null, null); }
			catch (Exception Exception)																						{ Trace.Tracing.HtmlParser.TryLogException( "QueueController::HtmlParser:GetPage", Exception); ErrorInfo.AddError("ERR:00101", Exception, 60, "", null, null); }
			finally
			{
				// Runs on every exit, including the early returns from the action switch and any
				// caught exception.
				Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:GetPage");
			}

			// Reached after page rendering and after any caught exception, so both give null and
			// page values travel only through Query. A handler that throws also ends here instead
			// of returning a RESULT name. TypeInitializationException and exceptions of types not
			// caught separately are also recorded through ErrorInfo.AddError; the four specific
			// exception types are only logged.
			return null;
		}
    }
}
