/*
 * Builds the queued-calls view for either one queue or all queues, and counts logged-on or
 * logged-off queue members, writing each result into Query under the Tagging key. QueueCallsList
 * either serializes QueueInfo data to JSON or assembles an HtmlBuilder table: it adds headers
 * whose hidden-column indexes shift by one depending on whether the queue column is present, then
 * adds one row per call with caller, status, action and details cells. Optional call-info
 * drop-down content is loaded from files under Config\Queues, and GetQueuesConfigFilePath only
 * returns paths that resolve inside that folder. QueueMembersLoggedOnOffCount strips brace-wrapped
 * GUID suffixes from a regex-captured group name before reading its member count.
 */
using Extensions;
using Gurock.SmartInspect;
using PlugInInterface.Enums;
using SharedExtensions;
using PriviTro.EmbeddedResources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Trace;

namespace PriviTro
{
    public static partial class HtmlParser
    {
        /// <summary>
        /// Fills Query[Tagging] with either JSON or rendered HTML for queued calls. A Tagging that
        /// starts with "QueueCallsList" lists one queue and requires Query["QueueID"]; any other
        /// Tagging lists all queues under the "QueueAllCallsList" key prefix. Query must contain
        /// "IsJSON", and in the JSON path also "Callback" and "ResultType", because the dictionary
        /// indexer throws on a missing key. ParametersQuery is changed in place before
        /// BuildParameters runs.
        /// </summary>
        private static void QueueCallsList(string Tagging, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery)
        {
            // The matching LeaveThreadEx sits in the finally block, so enter and leave stay paired
            // even when an exception is rethrown.
            Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:QueueCallsList");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:QueueCallsList:Query", Query);

                // "All" is both the filter passed to QueueInfo and the marker that switches on the
                // QueueID column and the 1-based hidden-column numbering below.
                var Filter = "All";
                var QueueIdKeyName = "QueueAllCallsList";
                // QueueIdKeyName is the prefix for every per-table option that follows, for
                // example "QueueCallsListFilter" or "QueueAllCallsListHideCancel".
                if (Tagging.StartsWith("QueueCallsList", StringComparison.OrdinalIgnoreCase))
                {
                    Filter = Query["QueueID"];
                    QueueIdKeyName = "QueueCallsList";
                }
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:QueueCallsList:FilterValue", Filter);

                // Missing filter, column and sorter options default to empty strings, which are
                // passed unchanged to QueueInfo.GetCalls and GetCallsHeaders.
                string CallsListFilter;
                if (!Query.TryGetValue(QueueIdKeyName + "Filter", out CallsListFilter)) CallsListFilter = string.Empty;
                string CallsListColumns;
                if (!Query.TryGetValue(QueueIdKeyName + "Columns", out CallsListColumns)) CallsListColumns = string.Empty;
                string CallsListSorter;
                if (!Query.TryGetValue(QueueIdKeyName + "Sorter", out CallsListSorter)) CallsListSorter = string.Empty;

                // With IsJSON "1" and ReturnHeaders "1", only the header description is returned.
                // If ReturnHeaders is present with any other value, neither JSON branch assigns
                // Query[Tagging] and the method still returns at the IsJSON check.
                if ((Query["IsJSON"] == "1") && (Query.ContainsKey("ReturnHeaders")) && (Query["ReturnHeaders"] == "1"))
                    Query[Tagging] = QueueInfo.GetCallsHeaders(Filter, QueueCallType.Queued, CallsListFilter, string.Empty, CallsListColumns, CallsListSorter).ToJSON(Query["Callback"], Query["ResultType"]);
                // The call data is serialized only when the base license is Standard or higher, or
                // when the admin-center module is licensed. Otherwise the license mode itself is
                // serialized in its place.
                if ((Query["IsJSON"] == "1") && (!Query.ContainsKey("ReturnHeaders")))
                    Query[Tagging] = (LicenseInfo.BaseMode >= LicenseType.Standard || LicenseInfo.IsAdminCenterModuleLicensed)
                                      ? QueueInfo.GetCalls(Filter, QueueCallType.Queued, CallsListFilter, string.Empty, CallsListColumns, CallsListSorter).ToJSON(Query["Callback"], Query["ResultType"])
                                      : LicenseInfo.BaseMode.ToJSON(Query["Callback"], Query["ResultType"]);
                // All JSON requests end here, so none of the HTML options below are read for them.
                if (Query["IsJSON"] == "1") return;

                var HtmlTable = new HtmlBuilder();
                object HiddenPage = null;
                string QueueCallDetailsURL;
                // The details link target defaults to the built-in details page when the request
                // does not supply one.
                if (!Query.TryGetValue("QueueCallDetailsURL", out QueueCallDetailsURL)) QueueCallDetailsURL = "/QueueController/QueueCallDetails.html";
                string PickupDestination;
                if (!Query.TryGetValue("PickupDestination", out PickupDestination)) PickupDestination = string.Empty;
                string OwnName;
                if (!Query.TryGetValue("OwnName", out OwnName)) OwnName = string.Empty;
                string DenyPickupAbort;
                // DenyPickupAbort compares against "1" only, so any other value, including a
                // missing key, leaves the abort link enabled.
                if (!Query.TryGetValue(QueueIdKeyName + "DenyPickupAbort", out DenyPickupAbort)) DenyPickupAbort = "0";
                string CallInfoFile;
                if (!Query.TryGetValue(QueueIdKeyName + "CallInfoFile", out CallInfoFile)) CallInfoFile = string.Empty;

                // When no explicit pickup destination is given, the caller's own name is used. If
                // both are empty, the pickup cell later shows the "not set" status.
                PickupDestination = (PickupDestination != string.Empty) ? PickupDestination : OwnName;
                // HiddenPage holds the drop-down option content for the add-info cell. It stays
                // null when no file is configured or when the path resolves outside the queue
                // config folder.
                if (CallInfoFile != string.Empty)
                {
                    var CallInfoFilePath = GetQueuesConfigFilePath(CallInfoFile);
                    if (CallInfoFilePath != null) HiddenPage = Globals.GetFileContentFromCache(CallInfoFilePath);
                }

                // Action, QueueID and CallID are removed before BuildParameters, so these per-call
                // keys are not part of the parameters it receives from ParametersQuery.
                ParametersQuery.Remove("Action");
                ParametersQuery.Remove("QueueID");
                ParametersQuery.Remove("CallID");
                BuildParameters(Query, ParametersQuery);

                // ActionsCount counts the six action cells that are not hidden by a "1" option and
                // is passed as the width of the Actions header. For example, setting HideMoveTop
                // and HideMoveUp to "1" leaves 4.
                var ActionsCount = 0;
                var HideMoveTop = false;
                var HideMoveUp = false;
                var HideMoveDown = false;
                var HidePickup = false;
                var HideCancel = false;
                var HideAddInfo = false;
                string HtmlTableValue;
                if (Query.TryGetValue(QueueIdKeyName + "HideMoveTop", out HtmlTableValue) && (HtmlTableValue == "1")) HideMoveTop = true; else ActionsCount++;
                if (Query.TryGetValue(QueueIdKeyName + "HideMoveUp", out HtmlTableValue) && (HtmlTableValue == "1")) HideMoveUp = true; else ActionsCount++;
                if (Query.TryGetValue(QueueIdKeyName + "HideMoveDown", out HtmlTableValue) && (HtmlTableValue == "1")) HideMoveDown = true; else ActionsCount++;
                if (Query.TryGetValue(QueueIdKeyName + "HidePickup", out HtmlTableValue) && (HtmlTableValue == "1")) HidePickup = true; else ActionsCount++;
                if (Query.TryGetValue(QueueIdKeyName + "HideCancel", out HtmlTableValue) && (HtmlTableValue == "1")) HideCancel = true; else ActionsCount++;
                if (Query.TryGetValue(QueueIdKeyName + "HideAddInfo", out HtmlTableValue) && (HtmlTableValue == "1")) HideAddInfo = true; else ActionsCount++;

                HtmlTable.SetTableName(QueueIdKeyName, Query);

                // The QueueID column exists only in the all-queues view, so there it is
                // HiddenColumns1 and every later column shifts up by one. For example, Position is
                // HiddenColumns2 for "All" but HiddenColumns1 for a single queue. A hidden option
                // counts unless its value is exactly "0".
                if (Query.TryGetValue(QueueIdKeyName + "HiddenColumns" + ((Filter == "All") ? "1" : string.Empty), out HtmlTableValue) && (HtmlTableValue != "0")) { /* This member is on the hidden list -> hide it */ }
                else if (Filter == "All") HtmlTable.AddTableHeader(Language.HeaderQueueID);

                if (Query.TryGetValue(QueueIdKeyName + "HiddenColumns" + ((Filter == "All") ? "2" : "1"), out HtmlTableValue) && (HtmlTableValue != "0")) { /* This member is on the hidden list -> hide it */ }
                else HtmlTable.AddTableHeader(Language.HeaderPosition);

                if (Query.TryGetValue(QueueIdKeyName + "HiddenColumns" + ((Filter == "All") ? "3" : "2"), out HtmlTableValue) && (HtmlTableValue != "0")) { /* This member is on the hidden list -> hide it */ }
                else HtmlTable.AddTableHeader(Language.HeaderTag);

                if (Query.TryGetValue(QueueIdKeyName + "HiddenColumns" + ((Filter == "All") ? "4" : "3"), out HtmlTableValue) && (HtmlTableValue != "0")) { /* This member is on the hidden list -> hide it */ }
                else HtmlTable.AddTableHeader(Language.HeaderCaller);

                if (Query.TryGetValue(QueueIdKeyName + "HiddenColumns" + ((Filter == "All") ? "5" : "4"), out HtmlTableValue) && (HtmlTableValue != "0")) { /* This member is on the hidden list -> hide it */ }
                else HtmlTable.AddTableHeader(Language.HeaderStarted);

                if (Query.TryGetValue(QueueIdKeyName + "HiddenColumns" + ((Filter == "All") ? "6" : "5"), out HtmlTableValue) && (HtmlTableValue != "0")) { /* This member is on the hidden list -> hide it */ }
                else HtmlTable.AddTableHeader(Language.HeaderDuration);

                if (Query.TryGetValue(QueueIdKeyName + "HiddenColumns" + ((Filter == "All") ? "7" : "6"), out HtmlTableValue) && (HtmlTableValue != "0")) { /* This member is on the hidden list -> hide it */ }
                else HtmlTable.AddTableHeader(Language.HeaderStatus);

                // The Actions header is also omitted when all six actions are hidden, because
                // ActionsCount is then 0.
                if (((Query.TryGetValue(QueueIdKeyName + "HiddenColumns" + ((Filter == "All") ? "8" : "7"), out HtmlTableValue) && (HtmlTableValue != "0")) || (ActionsCount == 0))) { /* This member is on the hidden list -> hide it */ }
                else HtmlTable.AddTableHeader(Language.HeaderActions, ActionsCount);

                if (Query.TryGetValue(QueueIdKeyName + "HiddenColumns" + ((Filter == "All") ? "9" : "8"), out HtmlTableValue) && (HtmlTableValue != "0")) { /* This member is on the hidden list -> hide it */ }
                else HtmlTable.AddTableHeader(Language.HeaderDetails);

                // If header rendering reports false, the method returns without assigning
                // Query[Tagging].
                if (!HtmlTable.RenderTableHeader(Query, Tagging)) return;

                // GetCalls is called again with the same arguments as in the JSON branch, so the
                // HTML rows come from a fresh query taken at render time.
                foreach (DataRow Row in QueueInfo.GetCalls(Filter, QueueCallType.Queued, CallsListFilter, string.Empty, CallsListColumns, CallsListSorter).Rows)
                {
                    try
                    {
                        var QueueID = (string)Row["QueueID"];
                        var QueueName = (string)Row["QueueName"];
                        var CallID = (string)Row["CallID"];
                        // Each property is read through GetCallProperty with a fallback value, and
                        // the result is cast directly, so the fallback decides the value when the
                        // property is absent.
                        var IsCallbackRequested = (bool)QueueInfo.GetCallProperty(Row, QueueID, CallID, "IsCallbackRequested", false);
                        var IsDefault = (bool)QueueInfo.GetCallProperty(Row, QueueID, CallID, "IsDefault", false);
                        var IsUser = (bool)QueueInfo.GetCallProperty(Row, QueueID, CallID, "IsUser", false);
                        var IsRecordingRestricted = (bool)QueueInfo.GetCallProperty(Row, QueueID, CallID, "IsRecordingRestricted", false);
                        var CallPosition = (int)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallPosition", 0);
                        var CallsInQueue = (int)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallsInQueue", 0);
                        // A missing StartTime falls back to the current time, so the Duration
                        // column for that call shows a near-zero span.
                        var StartTime = (DateTime)QueueInfo.GetCallProperty(Row, QueueID, CallID, "StartTime", DateTime.Now);
                        var Tag = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "Tag", string.Empty);
                        var CallerName = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallerName", string.Empty);
                        var CallerNameSuffix = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallerNameSuffix", string.Empty);
                        var CallerNumber = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallerNumber", string.Empty);
                        var PickupDestinationRow = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "PickupDestination", string.Empty);
                        var StatusDisplay = "<nobr>" + (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "StatusDisplay", string.Empty);
                        var StatusSuffix = "<nobr>" + (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "StatusSuffix", string.Empty);
                        var StyleSheet = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "StyleSheet", "ColorSetDefault");
                        var IsCallInfoAdded = (bool)QueueInfo.GetCallProperty(Row, QueueID, CallID, "IsCallInfoAdded", false);
                        var CallInfo = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallInfo", string.Empty);
                        var CallInfoCustomFile = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallInfoCustomFile", string.Empty);

                        // A per-call custom file replaces HiddenPage. Because HiddenPage is not
                        // reset between iterations, the replacement content also stays in effect
                        // for the rows after this one.
                        if (CallInfoCustomFile != string.Empty)
                        {
                            var CallInfoCustomFilePath = GetQueuesConfigFilePath(QueueID, CallInfoCustomFile);
                            if (CallInfoCustomFilePath != null) HiddenPage = Globals.GetFileContentFromCache(CallInfoCustomFilePath);
                        }
                        // The extra class name is appended to the row's style, so restricted calls
                        // keep their color set and also receive the RecordingRestricted styling.
                        if (IsRecordingRestricted) StyleSheet = StyleSheet + " RecordingRestricted";

                        HtmlTable.SetRowId(CallID);
                        // Default and user queues show their name shortened through Ellipsis with
                        // a length argument of 15, while every other queue shows its raw QueueID.
                        if (IsDefault) HtmlTable.AddTableText(Language.HeaderQueueID, StyleSheet, string.Empty, string.Empty, QueueName.Ellipsis(15, false), string.Empty, "", "", 0);
                        else if (IsUser) HtmlTable.AddTableText(Language.HeaderQueueID, StyleSheet, string.Empty, string.Empty, QueueName.Ellipsis(15, false), string.Empty, "", "", 0);
                        else HtmlTable.AddTableText(Language.HeaderQueueID, StyleSheet, string.Empty, string.Empty, QueueID, string.Empty, "", "", 0);

                        HtmlTable.AddTableText(Language.HeaderPosition, StyleSheet, string.Empty, string.Empty, CallPosition.ToString(CultureInfo.InvariantCulture), string.Empty, "", "", 0);
                        HtmlTable.AddTableText(Language.HeaderTag, StyleSheet, string.Empty, string.Empty, Tag, string.Empty, string.Empty, string.Empty, 0);

                        // The caller cell has four layouts: name with a bracketed dial link and
                        // copy icon, a name-only dial link, a number-only dial link with copy
                        // icon, or just the suffix. Text in attributes and content goes through
                        // HtmlEncode, and the copy handler's argument goes through
                        // EncodeConferenceScriptArgument.
                        if ((CallerName != string.Empty) && (CallerNumber != string.Empty)) HtmlTable.AddTableText(Language.HeaderCaller, StyleSheet, string.Empty, string.Empty, System.Net.WebUtility.HtmlEncode(CallerName) + " <nobr><a href=\"" + System.Net.WebUtility.HtmlEncode(VelvodexWareVersion.DialHandler + CallerNumber) + "\">[" + System.Net.WebUtility.HtmlEncode(CallerNumber) + "]</a><a href=\"#\" onclick=\"CopyNumber('" + EncodeConferenceScriptArgument(CallerNumber) + "', event);event.stopPropagation();return false;\" title=\"" + Language.ActionCopyNumber + "\"><img src=\"/QueueController/Images/Copy.png\" border=\"0\"></a></nobr>", CallerNameSuffix, string.Empty, string.Empty, 0);
                        else if ((CallerName != string.Empty) && (CallerNumber == string.Empty)) HtmlTable.AddTableText(Language.HeaderCaller, StyleSheet, string.Empty, string.Empty, "<a href=\"" + System.Net.WebUtility.HtmlEncode(VelvodexWareVersion.DialHandler + CallerName) + "\">" + System.Net.WebUtility.HtmlEncode(CallerName) + "</a>", CallerNameSuffix, string.Empty, string.Empty, 0);
                        else if ((CallerName == string.Empty) && (CallerNumber != string.Empty)) HtmlTable.AddTableText(Language.HeaderCaller, StyleSheet, string.Empty, string.Empty, "<nobr><a href=\"" + System.Net.WebUtility.HtmlEncode(VelvodexWareVersion.DialHandler + CallerNumber) + "\">" + System.Net.WebUtility.HtmlEncode(CallerNumber) + "</a><a href=\"#\" onclick=\"CopyNumber('" + EncodeConferenceScriptArgument(CallerNumber) + "', event);event.stopPropagation();return false;\" title=\"" + Language.ActionCopyNumber + "\"><img src=\"/QueueController/Images/Copy.png\" border=\"0\"></a></nobr>", CallerNameSuffix, string.Empty, string.Empty, 0);
                        else HtmlTable.AddTableText(Language.HeaderCaller, StyleSheet, string.Empty, string.Empty, string.Empty, CallerNameSuffix, string.Empty, string.Empty, 0);

                        HtmlTable.AddTableText(Language.HeaderStarted, StyleSheet, string.Empty, string.Empty, string.Format("{0:T}", StartTime), string.Empty, string.Empty, string.Empty, 0);
                        // Duration is measured from StartTime to now at render time and formatted
                        // through TimeSpanFormatter with the "c7" format.
                        HtmlTable.AddTableText(Language.HeaderDuration, StyleSheet, string.Empty, string.Empty, string.Format(new TimeSpanFormatter(), "{0:c7}", DateTime.Now.Subtract(StartTime)), string.Empty, string.Empty, string.Empty, 0);
                        HtmlTable.AddTableText(Language.HeaderStatus, StyleSheet, string.Empty, string.Empty, StatusDisplay, StatusSuffix, string.Empty, string.Empty, 0);

                        // The action cells are added in the order top, up, down, pickup, add-info,
                        // cancel, which is the order of the six hide flags counted for
                        // ActionsCount.
                        if (!HideMoveTop)
                        {
                            if (CallPosition > 1)
                                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=Top&QueueID=" + QueueID + "&CallID=" + CallID + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Language.ActionMoveCallToTop + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">keyboard_capslock</i><img src=\"/QueueController/Images/CallTop.gif\" border=\"0\"></a>", string.Empty, string.Empty, string.Empty, 0);
                            else
                                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionMoveCallUpDisabled + "\">keyboard_capslock</i><img src=\"/QueueController/Images/CallTopDisabled.gif\" border=\"0\" title=\"" + Language.ActionMoveCallUpDisabled + "\">", string.Empty, string.Empty, string.Empty, 0);
                        }
                        if (!HideMoveUp)
                        {
                            if (CallPosition > 1)
                                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=Up&QueueID=" + QueueID + "&CallID=" + CallID + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Language.ActionMoveCallUp + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">keyboard_arrow_up</i><img src=\"/QueueController/Images/CallUp.gif\" border=\"0\"></a>", string.Empty, string.Empty, string.Empty, 0);
                            else
                                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionMoveCallUpDisabled + "\">keyboard_arrow_up</i><img src=\"/QueueController/Images/CallUpDisabled.gif\" border=\"0\" title=\"" + Language.ActionMoveCallUpDisabled + "\">", string.Empty, string.Empty, string.Empty, 0);
                        }
                        // Move-down is enabled only while CallPosition is below CallsInQueue. For
                        // a call at position 3 of 3, top and up are links and down is disabled.
                        // With the fallback values 0 and 0, all three move actions are disabled.
                        if (!HideMoveDown)
                        {
                            if (CallPosition < CallsInQueue)
                                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=Down&QueueID=" + QueueID + "&CallID=" + CallID + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Language.ActionMoveCallDown + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">keyboard_arrow_down</i><img src=\"/QueueController/Images/CallDown.gif\" border=\"0\"></a>", string.Empty, string.Empty, string.Empty, 0);
                            else
                                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionMoveCallDownDisabled + "\">keyboard_arrow_down</i><img src=\"/QueueController/Images/CallDownDisabled.gif\" border=\"0\" title=\"" + Language.ActionMoveCallDownDisabled + "\">", string.Empty, string.Empty, string.Empty, 0);
                        }
                        // A pending callback takes priority, followed by a missing pickup
                        // destination. After that, an empty row-level PickupDestination offers a
                        // pickup link, and a non-empty one offers an abort link unless
                        // DenyPickupAbort is "1".
                        if (!HidePickup)
                        {
                            if (IsCallbackRequested)
                                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, Language.StatusCallbackRequested, "", "", "", 0);
                            else if (PickupDestination == string.Empty)
                                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, Language.StatusPickupNotSet, "", "", "", 0);
                            else if (PickupDestinationRow == string.Empty)
                                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=Pickup&QueueID=" + QueueID + "&CallID=" + CallID + "&OwnName=" + Uri.EscapeDataString(PickupDestination) + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\">" + Language.StatusPickupActive + "</a>", string.Empty, PickupDestination, string.Empty, 0);
                            else if ((PickupDestinationRow != string.Empty) && (DenyPickupAbort != "1"))
                                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=PickupAbort&QueueID=" + QueueID + "&CallID=" + CallID + "&OwnName=" + Uri.EscapeDataString(PickupDestination) + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\">" + Language.StatusAbort + "</a>", string.Empty, PickupDestination, string.Empty, 0);
                            else if ((PickupDestinationRow != string.Empty) && (DenyPickupAbort == "1"))
                                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, Language.StatusAbortDenied, string.Empty, PickupDestination, string.Empty, 0);
                        }
                        if (!HideAddInfo)
                        {
                            // These arguments are embedded in double quotes inside the script
                            // handlers. The own name and caller number are escaped with
                            // Uri.EscapeDataString so they form valid query-string values.
                            string InputSetterArguments = "\"Action=SetCallInfo&QueueID=" + QueueID + "&CallID=" + CallID + "&OwnName=" + Uri.EscapeDataString(OwnName) + "&OriginationNumber=" + Uri.EscapeDataString(CallerNumber) + "\"";
                            // When drop-down content is loaded, it is cast to string[] and shown
                            // as a drop-down wired to the focus, click, change and blur handlers.
                            // The drop-down is enabled only while the CallInfo database connection
                            // reports Open.
                            if (HiddenPage != null) HtmlTable.AddDropDown(Language.HeaderActions, string.Empty, (string[])HiddenPage, CallInfo, string.Empty, "ElementFocused(this, " + InputSetterArguments + ", event);event.stopPropagation();", "ElementClicked(this, " + InputSetterArguments + ", event);event.stopPropagation();", "ElementChanged(this, " + InputSetterArguments + ", event);event.stopPropagation();", "ElementBlurred(this, " + InputSetterArguments + ", event);event.stopPropagation();", (Database.GetConnectionState(DatabaseConnectionType.CallInfo)).HasFlag(ConnectionState.Open), 0);
                            else if (((Database.GetConnectionState(DatabaseConnectionType.CallInfo)).HasFlag(ConnectionState.Open)) && (IsCallInfoAdded))
                                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, "<a href=\"#\" onclick=\"AddCallInfo('" + QueueID + "', '" + CallID + "', '" + EncodeConferenceScriptArgument(CallerNumber) + "', '" + EncodeConferenceScriptArgument(OwnName) + "', event);event.stopPropagation();return false;\" title=\"" + Language.ActionAddCallInfo + "\"><i class=\"material-icons active\" style=\"display:none\">speaker_notes</i><img src=\"/QueueController/Images/CallAddInfoAvailable.gif\" border=\"0\"></a>", string.Empty, string.Empty, string.Empty, 0);
                            else if ((Database.GetConnectionState(DatabaseConnectionType.CallInfo)).HasFlag(ConnectionState.Open))
                                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, "<a href=\"#\" onclick=\"AddCallInfo('" + QueueID + "', '" + CallID + "', '" + EncodeConferenceScriptArgument(CallerNumber) + "', '" + EncodeConferenceScriptArgument(OwnName) + "', event);event.stopPropagation();return false;\" title=\"" + Language.ActionAddCallInfo + "\"><i class=\"material-icons mdl-button--primary disabled\" style=\"display:none\">speaker_notes</i><img src=\"/QueueController/Images/CallAddInfo.gif\" border=\"0\"></a>", string.Empty, string.Empty, string.Empty, 0);
                            else
                                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionAddCallInfoDisabled + "\">speaker_notes</i><img src=\"/QueueController/Images/CallAddInfoDisabled.gif\" border=\"0\" title=\"" + Language.ActionAddCallInfoDisabled + "\">", string.Empty, string.Empty, string.Empty, 0);
                        }
                        // Calls with a requested callback get the Remove action instead of Cancel,
                        // using the same icon.
                        if (!HideCancel)
                        {
                            if (!IsCallbackRequested)
                                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=Cancel&QueueID=" + QueueID + "&CallID=" + CallID + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Language.ActionCancelCall + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">cancel</i><img src=\"/QueueController/Images/CallCancel.gif\" border=\"0\"></a>", string.Empty, string.Empty, string.Empty, 0);
                            else
                                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=Remove&QueueID=" + QueueID + "&CallID=" + CallID + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Language.ActionRemoveCall + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">cancel</i><img src=\"/QueueController/Images/CallCancel.gif\" border=\"0\"></a>", string.Empty, string.Empty, string.Empty, 0);
                        }
                        // The details link opens in a new window and adds QueueID and CallID to
                        // QueueCallDetailsURL, which either came from the request or took the
                        // default value.
                        HtmlTable.AddTableText(Language.HeaderDetails, StyleSheet, string.Empty, string.Empty, "<a target=\"_blank\" href=\"" + QueueCallDetailsURL + "?QueueID=" + QueueID + "&CallID=" + CallID + "\" title=\"" + Language.ActionCallDetails + " (" + CallID + ")\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">info</i><img src=\"/QueueController/Images/CallInfo.gif\" border=\"0\"></a>", string.Empty, string.Empty, string.Empty, 0);

                        // Each row is rendered right after its cells are added, so the cells for
                        // the next call start on a new line.
                        HtmlTable.RenderTableBodyLine();
                    }
                    catch (Exception e)
                    {
                        // Any failure in a row is logged here and rethrown, which ends the whole
                        // list. The outer handler then logs the same exception again under the
                        // same label.
                        Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:QueueCallsList", e);
                        throw;
                    }
                }

                // Rendering finishes the table before Html is read and assigned to the tag, and
                // the builder is disposed afterwards.
                HtmlTable.Render();

                Query[Tagging] = HtmlTable.Html;
                HtmlTable.Dispose();
            }
            catch (Exception e)
            {
                Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:QueueCallsList", e);
                throw;
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:QueueCallsList");
            }
        }

        /// <summary>
        /// Resolves a file under the application's Config\Queues folder from one or more path
        /// parts, and returns null when the result lands outside that folder. For example, a part
        /// of "..\x.txt" resolves to Config\x.txt and yields null.
        /// </summary>
        private static string GetQueuesConfigFilePath(params string[] Parts)
        {
            // GetFullPath normalizes the base folder so it can be compared as a plain string
            // prefix with the candidate path.
            var BaseFolder = Path.GetFullPath(Path.Combine(Application.StartupPath, "Config", "Queues"));
            // Path.Combine discards earlier segments when a later part is rooted, and GetFullPath
            // resolves ".." segments. Either can move the result outside BaseFolder, which the
            // prefix check below catches.
            var FullPath = Path.GetFullPath(Path.Combine(BaseFolder, Path.Combine(Parts)));
            // The trailing separator keeps a sibling folder such as "QueuesOld" from passing the
            // prefix test. It also means BaseFolder on its own never matches.
            var Prefix = BaseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? BaseFolder : BaseFolder + Path.DirectorySeparatorChar;
            // The comparison ignores case, in line with case-insensitive Windows paths.
            return FullPath.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase) ? FullPath : null;
        }

        /// <summary>
        /// Writes the logged-on or logged-off member count of the group named by the match's
        /// "Filter" group into Query[Tagging]. The count falls back to 0 when the property is
        /// missing, and a Tagging with neither prefix leaves Query unchanged.
        /// </summary>
        private static void QueueMembersLoggedOnOffCount(Match SingleMatch, string Tagging, Dictionary<string, string> Query)
        {
            Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:QueueMembersLoggedOnOffCount");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:QueueMembersLoggedOnOffCount:Query", Query);

                // Only the named "Filter" capture is used, so the regex that produced SingleMatch
                // must define that group.
                var ValueExpression = SingleMatch.Groups["Filter"].Value;
                // Removes every "_{GUID}" occurrence, a GUID in 8-4-4-4-12 hex form matched
                // without regard to case. For example, "Sales_{GUID}" becomes "Sales", so tags
                // that differ only by such a suffix look up the same group.
                ValueExpression = Regex.Replace(ValueExpression, @"_{\b[A-F0-9]{8}(?:-[A-F0-9]{4}){3}-[A-F0-9]{12}\b}", string.Empty, RegexOptions.IgnoreCase);
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:QueueMembersLoggedOnOffCount:FilterValue", ValueExpression);

                // "QueueMembersLoggedOnCount" reads the Normal group type and
                // "QueueMembersLoggedOffCount" reads LoggedOff. Both use the CountGroup property,
                // and each result is stored as its ToString text.
                if (Tagging.StartsWith("QueueMembersLoggedOnCount", StringComparison.OrdinalIgnoreCase))
                {
                    var LoggedOnCountGroup = GroupInfo.GetGroupProperty(ValueExpression, GroupType.Normal, "CountGroup", 0);
                    Query[Tagging] = LoggedOnCountGroup.ToString();
                }
                else if (Tagging.StartsWith("QueueMembersLoggedOffCount", StringComparison.OrdinalIgnoreCase))
                {
                    // The logged-off branch reads the LoggedOff group type with the same name and
                    // the same 0 fallback.
                    var LoggedOffCountGroup = GroupInfo.GetGroupProperty(ValueExpression, GroupType.LoggedOff, "CountGroup", 0);
                    Query[Tagging] = LoggedOffCountGroup.ToString();
                }
            }
            catch (Exception e)
            {
                Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:QueueMembersLoggedOnOffCount", e);
                throw;
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:QueueMembersLoggedOnOffCount");
            }
        }
    }
}
