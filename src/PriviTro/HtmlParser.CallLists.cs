/*
 * Turns the queue calls, one call's properties, the telephone system's calls and the conference
 * rooms into HTML tables stored in Query[Tagging], or into JSON there when Query["IsJSON"] is "1".
 * The four queue lists first ask CallsListSettings for the queue, key, filter, columns, sorter,
 * details page and OwnName. In JSON mode it writes the answer itself and returns null, which ends
 * the list. Otherwise each list counts the shown actions from its Hide keys and lets
 * AddCallsListHeaders add the headers. It stops if RenderTableHeader returns false, and otherwise
 * fills each call's row through AddCallsListCallCells, AddCallsListCallInfo, PageActionLink and
 * CallsListDetailsLink before RenderTableBodyLine. Query is both the source of the settings and
 * the place the result goes, and its keys IsJSON, Callback and ResultType are read by indexer, so
 * they must be present.
 */
using Extensions;
using Gurock.SmartInspect;
using PlugInInterface.Enums;
using SharedExtensions;
using PriviTro.EmbeddedResources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Trace;

namespace PriviTro
{
    public static partial class HtmlParser
    {
        // QueueInfo.GetCalls does not select the calls by their type, so each list below adds the
        // statuses that QueueInfo.GetQueues counts for its kind (CountActive, CountVoicemails,
        // CountLost, CountCallbacks) to the filter of the page.

        private static void QueueActiveCallsList(string Tagging, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery)
        {
            // The trace scope opened here is closed in the finally block, so it is left on every
            // path: the early returns after CallsListSettings and RenderTableHeader, the normal
            // end, and a rethrown exception.
            Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:QueueActiveCallsList");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:QueueActiveCallsList:Query", Query);

                // A tag starting "QueueActiveCallsList" shows the queue Query["QueueID"] under
                // that key; any other tag, such as "QueueAllActiveCallsList", shows every queue
                // ("All"). The statuses go in front of the page's own filter, so a page filter X
                // becomes "Status IN ('Connected', 'Destination script') AND (X)". A null result
                // means JSON was asked for and is already in Query[Tagging].
                var Settings = CallsListSettings("ActiveCallsList", Tagging, QueueCallType.Active, "Status IN ('Connected', 'Destination script')", Query, ParametersQuery);
                if (Settings == null) return;
                // The tuple's Queue element lands in Filter, so Filter holds the queue ID or
                // "All", while CallsListFilter holds the combined status filter;
                // AddCallsListHeaders and GetCalls below take them in those roles.
                var (Filter, QueueIdKeyName, CallsListFilter, CallsListColumns, CallsListSorter, QueueCallDetailsURL, OwnName) = Settings.Value;
                var HtmlTable = new HtmlBuilder();

                // ActionsCount counts the action cells each row will get and becomes the span of
                // the Actions header; each action adds one unless its key holds exactly "1". With
                // HideCancel "1" and HideAddInfo absent it is 1; with both "1" it is 0 and the
                // Actions header is left out.
                var ActionsCount = 0;
                var HideAddInfo = false;
                var HideCancel = false;
                string HtmlTableValue;
                // The keys carry the list's key as prefix, such as
                // "QueueActiveCallsListHideAddInfo" or "QueueAllActiveCallsListHideAddInfo", so
                // the single-queue and the all-queues form are configured apart.
                if (Query.TryGetValue(QueueIdKeyName + "HideAddInfo", out HtmlTableValue) && (HtmlTableValue == "1")) HideAddInfo = true; else ActionsCount++;
                if (Query.TryGetValue(QueueIdKeyName + "HideCancel", out HtmlTableValue) && (HtmlTableValue == "1")) HideCancel = true; else ActionsCount++;

                // Every cell added for a row names one of these headers. With Filter "All" a queue
                // column goes first, which moves the HiddenColumns numbers of these headers up by
                // one.
                AddCallsListHeaders(HtmlTable, Query, QueueIdKeyName, Filter, ActionsCount, Language.HeaderTag, Language.HeaderCaller, Language.HeaderStarted, Language.HeaderDuration, Language.HeaderStatus, Language.HeaderActions, Language.HeaderDetails);

                // When RenderTableHeader returns false the method ends here, before any call is
                // read and without storing HtmlTable.Html in Query[Tagging].
                if (!HtmlTable.RenderTableHeader(Query, Tagging)) return;

                // GetCalls gets the queue or "All", the type, the status filter, an empty
                // argument, the columns and the sorter, in the same order CallsListSettings uses
                // for the JSON rows.
                foreach (DataRow Row in QueueInfo.GetCalls(Filter, QueueCallType.Active, CallsListFilter, string.Empty, CallsListColumns, CallsListSorter).Rows)
                {
                    var QueueID = (string)Row["QueueID"];
                    var CallID = (string)Row["CallID"];
                    // GetCallProperty is given the row, the queue and call IDs, a property name
                    // and a default. Each cast needs the returned value to be of exactly that
                    // type, so a property stored as another type throws here.
                    var IsRecordingRestricted = (bool)QueueInfo.GetCallProperty(Row, QueueID, CallID, "IsRecordingRestricted", false);
                    // The StartTime default is the current time, so a call without one shows a
                    // duration of about zero.
                    var StartTime = (DateTime)QueueInfo.GetCallProperty(Row, QueueID, CallID, "StartTime", DateTime.Now);
                    var CallerName = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallerName", string.Empty);
                    var CallerNameSuffix = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallerNameSuffix", string.Empty);
                    var CallerNumber = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallerNumber", string.Empty);
                    var ConnectedName = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "ConnectedName", string.Empty);
                    var ConnectedNameSuffix = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "ConnectedNameSuffix", string.Empty);
                    var StatusDisplay = "<nobr>" + (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "StatusDisplay", string.Empty);
                    var StyleSheet = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "StyleSheet", "ColorSetDefault");
                    var IsCallInfoAdded = (bool)QueueInfo.GetCallProperty(Row, QueueID, CallID, "IsCallInfoAdded", false);
                    // The class list is space separated, so a restricted call in the default
                    // colours gets "ColorSetDefault RecordingRestricted" on all its cells.
                    if (IsRecordingRestricted) StyleSheet = StyleSheet + " RecordingRestricted";

                    AddCallsListCallCells(HtmlTable, Row, StyleSheet, CallerName, CallerNumber, CallerNameSuffix);
                    // The duration is measured from the start to now: a call started 150 seconds
                    // ago hands a TimeSpan of 2 minutes 30 seconds to TimeSpanFormatter with the
                    // "c7" format.
                    HtmlTable.AddTableText(Language.HeaderDuration, StyleSheet, string.Empty, string.Empty, string.Format(new TimeSpanFormatter(), "{0:c7}", DateTime.Now.Subtract(StartTime)));
                    // The agent or destination the call is connected to goes below the status.
                    HtmlTable.AddTableText(Language.HeaderStatus, StyleSheet, string.Empty, string.Empty, StatusDisplay, HttpUtility.HtmlEncode(ConnectedName), string.Empty, ConnectedNameSuffix);

                    // The action cells follow in the order the Hide keys were counted, call info
                    // then remove, so their number matches the span ActionsCount gave the Actions
                    // header.
                    if (!HideAddInfo)
                        AddCallsListCallInfo(HtmlTable, StyleSheet, QueueID, CallID, CallerNumber, OwnName, IsCallInfoAdded);
                    // Each value placed in the Actions.html query goes through
                    // Uri.EscapeDataString, so an ID holding "&" or "=" cannot add or change
                    // arguments. Active=1 is this list's marker; the voicemail, lost and callback
                    // lists send Voicemail=1, Lost=1 and Callback=1 in its place.
                    if (!HideCancel)
                        HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, PageActionLink("Action=Remove&QueueID=" + Uri.EscapeDataString(QueueID) + "&CallID=" + Uri.EscapeDataString(CallID) + "&Active=1&OwnName=" + Uri.EscapeDataString(OwnName), Language.ActionRemoveCall, "cancel", "/QueueController/Images/CallCancel.gif"));
                    // The details page opens for this queue and call, built by
                    // CallsListDetailsLink from the URL CallsListSettings checked.
                    HtmlTable.AddTableText(Language.HeaderDetails, StyleSheet, string.Empty, string.Empty, CallsListDetailsLink(QueueCallDetailsURL, QueueID, CallID));

                    HtmlTable.RenderTableBodyLine();
                }

                // Html is read only after Render has completed the table, and stored under the
                // tag's key in Query, replacing what was there. Dispose comes once the text has
                // been copied out.
                HtmlTable.Render();

                Query[Tagging] = HtmlTable.Html;
                HtmlTable.Dispose();
            }
            catch (Exception e)
            {
                // The exception is logged under the method's name and rethrown with "throw;",
                // which keeps its original stack trace for the caller.
                Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:QueueActiveCallsList", e);
                throw;
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:QueueActiveCallsList");
            }
        }

        private static void QueueVoicemailsList(string Tagging, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery)
        {
            Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:QueueVoicemailsList");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:QueueVoicemailsList:Query", Query);

                // Both voicemail types are asked for and the status filter names both statuses, so
                // Voicemail and VoicemailFinished calls share one list.
                var Settings = CallsListSettings("VoicemailsList", Tagging, QueueCallType.Voicemail | QueueCallType.VoicemailFinished, "Status IN ('Voicemail', 'VoicemailFinished')", Query, ParametersQuery);
                if (Settings == null) return;
                var (Filter, QueueIdKeyName, CallsListFilter, CallsListColumns, CallsListSorter, QueueCallDetailsURL, OwnName) = Settings.Value;
                var HtmlTable = new HtmlBuilder();

                var ActionsCount = 0;
                var HidePlay = false;
                var HideAddInfo = false;
                var HideCancel = false;
                string HtmlTableValue;
                // Up to three actions can be shown here, so ActionsCount runs from 0 to 3.
                // HidePlay only removes the play cell; the disabled play icon still counts as a
                // shown cell.
                if (Query.TryGetValue(QueueIdKeyName + "HidePlay", out HtmlTableValue) && (HtmlTableValue == "1")) HidePlay = true; else ActionsCount++;
                if (Query.TryGetValue(QueueIdKeyName + "HideAddInfo", out HtmlTableValue) && (HtmlTableValue == "1")) HideAddInfo = true; else ActionsCount++;
                if (Query.TryGetValue(QueueIdKeyName + "HideCancel", out HtmlTableValue) && (HtmlTableValue == "1")) HideCancel = true; else ActionsCount++;

                AddCallsListHeaders(HtmlTable, Query, QueueIdKeyName, Filter, ActionsCount, Language.HeaderTag, Language.HeaderCaller, Language.HeaderStarted, Language.HeaderDuration, Language.HeaderStatus, Language.HeaderActions, Language.HeaderDetails);

                if (!HtmlTable.RenderTableHeader(Query, Tagging)) return;

                foreach (DataRow Row in QueueInfo.GetCalls(Filter, QueueCallType.Voicemail | QueueCallType.VoicemailFinished, CallsListFilter, string.Empty, CallsListColumns, CallsListSorter).Rows)
                {
                    var QueueID = (string)Row["QueueID"];
                    var CallID = (string)Row["CallID"];
                    var Status = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "Status", string.Empty);
                    var CallerName = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallerName", string.Empty);
                    var CallerNameSuffix = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallerNameSuffix", string.Empty);
                    var CallerNumber = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallerNumber", string.Empty);
                    var VoicemailDuration = Convert.ToDouble(QueueInfo.GetCallProperty(Row, QueueID, CallID, "VoicemailDuration", 0), CultureInfo.InvariantCulture);
                    var VoicemailStatusDisplay = "<nobr>" + (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "VoicemailStatusDisplay", string.Empty);
                    var VoicemailStatusSuffix = "<nobr>" + (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "VoicemailStatusSuffix", string.Empty);
                    var StyleSheet = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "StyleSheet", "ColorSetDefault");
                    var IsCallInfoAdded = (bool)QueueInfo.GetCallProperty(Row, QueueID, CallID, "IsCallInfoAdded", false);

                    AddCallsListCallCells(HtmlTable, Row, StyleSheet, CallerName, CallerNumber, CallerNameSuffix);
                    // The length of the recorded message, in seconds.
                    HtmlTable.AddTableText(Language.HeaderDuration, StyleSheet, string.Empty, string.Empty, string.Format(new TimeSpanFormatter(), "{0:c7}", TimeSpan.FromSeconds(VoicemailDuration)));
                    HtmlTable.AddTableText(Language.HeaderStatus, StyleSheet, string.Empty, string.Empty, VoicemailStatusDisplay, VoicemailStatusSuffix);

                    // A message can be played once its recording has finished, by a known user,
                    // who then becomes its owner.
                    if (!HidePlay)
                    {
                        // When the link is not offered the row still gets one cell, the disabled
                        // play icon, so the number of action cells matches the Actions header span
                        // whatever the status or user.
                        if ((Status == "VoicemailFinished") && (OwnName != string.Empty))
                            HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, PageActionLink("Action=PlayVoicemail&QueueID=" + Uri.EscapeDataString(QueueID) + "&CallID=" + Uri.EscapeDataString(CallID) + "&OwnName=" + Uri.EscapeDataString(OwnName), Language.StatusVoicemail, "play_arrow", "/QueueController/Images/CallPlayVoicemail.gif"));
                        else
                            HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, PageActionDisabled(Language.StatusVoicemail, "play_arrow", "/QueueController/Images/CallPlayVoicemailDisabled.gif"));
                    }
                    if (!HideAddInfo)
                        AddCallsListCallInfo(HtmlTable, StyleSheet, QueueID, CallID, CallerNumber, OwnName, IsCallInfoAdded);
                    // Voicemail=1 is this list's marker in the remove request, where the active
                    // list sends Active=1.
                    if (!HideCancel)
                        HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, PageActionLink("Action=Remove&QueueID=" + Uri.EscapeDataString(QueueID) + "&CallID=" + Uri.EscapeDataString(CallID) + "&Voicemail=1&OwnName=" + Uri.EscapeDataString(OwnName), Language.ActionRemoveCall, "cancel", "/QueueController/Images/CallCancel.gif"));
                    HtmlTable.AddTableText(Language.HeaderDetails, StyleSheet, string.Empty, string.Empty, CallsListDetailsLink(QueueCallDetailsURL, QueueID, CallID));

                    HtmlTable.RenderTableBodyLine();
                }

                HtmlTable.Render();

                Query[Tagging] = HtmlTable.Html;
                HtmlTable.Dispose();
            }
            catch (Exception e)
            {
                Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:QueueVoicemailsList", e);
                throw;
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:QueueVoicemailsList");
            }
        }

        private static void QueueLostCallsList(string Tagging, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery)
        {
            Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:QueueLostCallsList");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:QueueLostCallsList:Query", Query);

                // Only calls with Status "Lost" pass the filter; the page's own filter, if any, is
                // added after it with AND.
                var Settings = CallsListSettings("LostCallsList", Tagging, QueueCallType.Lost, "Status = 'Lost'", Query, ParametersQuery);
                if (Settings == null) return;
                var (Filter, QueueIdKeyName, CallsListFilter, CallsListColumns, CallsListSorter, QueueCallDetailsURL, OwnName) = Settings.Value;
                var HtmlTable = new HtmlBuilder();

                var ActionsCount = 0;
                var HideAddInfo = false;
                var HideCancel = false;
                string HtmlTableValue;
                if (Query.TryGetValue(QueueIdKeyName + "HideAddInfo", out HtmlTableValue) && (HtmlTableValue == "1")) HideAddInfo = true; else ActionsCount++;
                if (Query.TryGetValue(QueueIdKeyName + "HideCancel", out HtmlTableValue) && (HtmlTableValue == "1")) HideCancel = true; else ActionsCount++;

                // Duration is left out of these headers, and the rows add no duration cell. So
                // HiddenColumns numbers count Status as column 4, or 5 in the "All" form.
                AddCallsListHeaders(HtmlTable, Query, QueueIdKeyName, Filter, ActionsCount, Language.HeaderTag, Language.HeaderCaller, Language.HeaderStarted, Language.HeaderStatus, Language.HeaderActions, Language.HeaderDetails);

                if (!HtmlTable.RenderTableHeader(Query, Tagging)) return;

                foreach (DataRow Row in QueueInfo.GetCalls(Filter, QueueCallType.Lost, CallsListFilter, string.Empty, CallsListColumns, CallsListSorter).Rows)
                {
                    var QueueID = (string)Row["QueueID"];
                    var CallID = (string)Row["CallID"];
                    var CallerName = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallerName", string.Empty);
                    var CallerNameSuffix = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallerNameSuffix", string.Empty);
                    var CallerNumber = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallerNumber", string.Empty);
                    var StatusDisplay = "<nobr>" + (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "StatusDisplay", string.Empty);
                    var StatusSuffix = "<nobr>" + (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "StatusSuffix", string.Empty);
                    var StyleSheet = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "StyleSheet", "ColorSetDefault");
                    var IsCallInfoAdded = (bool)QueueInfo.GetCallProperty(Row, QueueID, CallID, "IsCallInfoAdded", false);

                    AddCallsListCallCells(HtmlTable, Row, StyleSheet, CallerName, CallerNumber, CallerNameSuffix);
                    // The status cell follows the start time directly, since this list has no
                    // duration column.
                    HtmlTable.AddTableText(Language.HeaderStatus, StyleSheet, string.Empty, string.Empty, StatusDisplay, StatusSuffix);

                    if (!HideAddInfo)
                        AddCallsListCallInfo(HtmlTable, StyleSheet, QueueID, CallID, CallerNumber, OwnName, IsCallInfoAdded);
                    // Removing a lost call also removes the queue's other lost calls of its caller.
                    if (!HideCancel)
                        HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, PageActionLink("Action=Remove&QueueID=" + Uri.EscapeDataString(QueueID) + "&CallID=" + Uri.EscapeDataString(CallID) + "&Lost=1&OwnName=" + Uri.EscapeDataString(OwnName), Language.ActionRemoveCall, "cancel", "/QueueController/Images/CallCancel.gif"));
                    HtmlTable.AddTableText(Language.HeaderDetails, StyleSheet, string.Empty, string.Empty, CallsListDetailsLink(QueueCallDetailsURL, QueueID, CallID));

                    HtmlTable.RenderTableBodyLine();
                }

                HtmlTable.Render();

                Query[Tagging] = HtmlTable.Html;
                HtmlTable.Dispose();
            }
            catch (Exception e)
            {
                Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:QueueLostCallsList", e);
                throw;
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:QueueLostCallsList");
            }
        }

        private static void QueueCallbackCallsList(string Tagging, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery)
        {
            Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:QueueCallbackCallsList");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:QueueCallbackCallsList:Query", Query);

                // All three callback statuses are kept, and the page's filter is joined after them
                // with AND.
                var Settings = CallsListSettings("CallbackCallsList", Tagging, QueueCallType.Callback, "Status IN ('Callback', 'Callback requested', 'Custom callback')", Query, ParametersQuery);
                if (Settings == null) return;
                var (Filter, QueueIdKeyName, CallsListFilter, CallsListColumns, CallsListSorter, QueueCallDetailsURL, OwnName) = Settings.Value;
                var HtmlTable = new HtmlBuilder();

                var ActionsCount = 0;
                var HideCallback = false;
                var HideAddInfo = false;
                var HideCancel = false;
                string HtmlTableValue;
                // Execute, call info and remove are counted, so the Actions header spans up to
                // three cells.
                if (Query.TryGetValue(QueueIdKeyName + "HideCallback", out HtmlTableValue) && (HtmlTableValue == "1")) HideCallback = true; else ActionsCount++;
                if (Query.TryGetValue(QueueIdKeyName + "HideAddInfo", out HtmlTableValue) && (HtmlTableValue == "1")) HideAddInfo = true; else ActionsCount++;
                if (Query.TryGetValue(QueueIdKeyName + "HideCancel", out HtmlTableValue) && (HtmlTableValue == "1")) HideCancel = true; else ActionsCount++;

                AddCallsListHeaders(HtmlTable, Query, QueueIdKeyName, Filter, ActionsCount, Language.HeaderTag, Language.HeaderCaller, Language.HeaderStarted, Language.HeaderStatus, Language.HeaderActions, Language.HeaderDetails);

                if (!HtmlTable.RenderTableHeader(Query, Tagging)) return;

                foreach (DataRow Row in QueueInfo.GetCalls(Filter, QueueCallType.Callback, CallsListFilter, string.Empty, CallsListColumns, CallsListSorter).Rows)
                {
                    var QueueID = (string)Row["QueueID"];
                    var CallID = (string)Row["CallID"];
                    var CallerName = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallerName", string.Empty);
                    var CallerNumber = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallerNumber", string.Empty);
                    // Without a callback name the caller's name is the default. The callback
                    // number has an empty default and falls back to the caller number only in the
                    // check below.
                    var CallbackCallerName = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallbackCallerName", CallerName);
                    var CallbackCallerNumber = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallbackCallerNumber", string.Empty);
                    var IsCallbackActive = (bool)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallbackActive", false);
                    var CallbackStatusDisplay = "<nobr>" + (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallbackStatusDisplay", string.Empty);
                    var CallbackStatusSuffix = "<nobr>" + (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallbackStatusSuffix", string.Empty);
                    var StyleSheet = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "StyleSheet", "ColorSetDefault");
                    // Without its own style the callback uses the call's style; every cell of this
                    // row is drawn with CallbackStyleSheet.
                    var CallbackStyleSheet = (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "CallbackStyleSheet", StyleSheet);
                    var IsCallInfoAdded = (bool)QueueInfo.GetCallProperty(Row, QueueID, CallID, "IsCallInfoAdded", false);

                    // The number to call back, else the number the call came from.
                    if (CallbackCallerNumber == string.Empty) CallbackCallerNumber = CallerNumber;

                    // The caller cell shows the callback name and number, with no name suffix.
                    AddCallsListCallCells(HtmlTable, Row, CallbackStyleSheet, CallbackCallerName, CallbackCallerNumber, string.Empty);
                    HtmlTable.AddTableText(Language.HeaderStatus, CallbackStyleSheet, string.Empty, string.Empty, CallbackStatusDisplay, CallbackStatusSuffix);

                    // A callback is taken by one user at a time; GetPage executes it only with a
                    // standard licence.
                    if (!HideCallback)
                    {
                        // Any failed condition, such as an empty OwnName or an already active
                        // callback, gives the disabled icon. That icon still takes one action
                        // cell, so the row keeps the count of the header span.
                        if (!IsCallbackActive && (OwnName != string.Empty) && (LicenseInfo.BaseMode >= LicenseType.Standard))
                            HtmlTable.AddTableText(Language.HeaderActions, CallbackStyleSheet, string.Empty, string.Empty, PageActionLink("Action=ExecuteManualCallback&QueueID=" + Uri.EscapeDataString(QueueID) + "&CallID=" + Uri.EscapeDataString(CallID) + "&OwnName=" + Uri.EscapeDataString(OwnName), Language.StringCallback, "phone_callback", "/QueueController/Images/CallExecuteCallback.gif"));
                        else
                            HtmlTable.AddTableText(Language.HeaderActions, CallbackStyleSheet, string.Empty, string.Empty, PageActionDisabled(Language.StringCallback, "phone_callback", "/QueueController/Images/CallExecuteCallbackDisabled.gif"));
                    }
                    // Call info is offered for the number shown in the row, which is the callback
                    // number when one is set.
                    if (!HideAddInfo)
                        AddCallsListCallInfo(HtmlTable, CallbackStyleSheet, QueueID, CallID, CallbackCallerNumber, OwnName, IsCallInfoAdded);
                    // Removing a callback also removes the queue's other callbacks to its number.
                    if (!HideCancel)
                        HtmlTable.AddTableText(Language.HeaderActions, CallbackStyleSheet, string.Empty, string.Empty, PageActionLink("Action=Remove&QueueID=" + Uri.EscapeDataString(QueueID) + "&CallID=" + Uri.EscapeDataString(CallID) + "&Callback=1&OwnName=" + Uri.EscapeDataString(OwnName), Language.ActionRemoveCall, "cancel", "/QueueController/Images/CallRemoveCallback.gif"));
                    HtmlTable.AddTableText(Language.HeaderDetails, CallbackStyleSheet, string.Empty, string.Empty, CallsListDetailsLink(QueueCallDetailsURL, QueueID, CallID));

                    HtmlTable.RenderTableBodyLine();
                }

                HtmlTable.Render();

                Query[Tagging] = HtmlTable.Html;
                HtmlTable.Dispose();
            }
            catch (Exception e)
            {
                Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:QueueCallbackCallsList", e);
                throw;
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:QueueCallbackCallsList");
            }
        }

        /// <summary>
        /// Renders the properties that the call Query["CallID"] of the queue Query["QueueID"] has
        /// a value for as a two-column Name/Details table into Query[Tagging]; as JSON the call's
        /// row.
        /// </summary>
        private static void QueueCallDetails(string Tagging, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery)
        {
            Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:QueueCallDetails");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:QueueCallDetails:Query", Query);

                string QueueID;
                // A missing QueueID or CallID becomes an empty string and is passed on to GetCalls
                // as such.
                if (!Query.TryGetValue("QueueID", out QueueID)) QueueID = string.Empty;
                string CallID;
                if (!Query.TryGetValue("CallID", out CallID)) CallID = string.Empty;

                // Every call type is asked for, and the filter keeps only calls whose CallID
                // equals the one given, so the call is found in any state.
                var Calls = QueueInfo.GetCalls(QueueID, QueueCallType.Queued | QueueCallType.Connected | QueueCallType.Disconnected | QueueCallType.Lost | QueueCallType.Aborted | QueueCallType.Voicemail | QueueCallType.VoicemailFinished | QueueCallType.Callback | QueueCallType.Active,
                                               QueueInfo.FilterEquals("CallID", CallID), string.Empty, string.Empty, string.Empty);

                // With ReturnHeaders "1" the JSON is the list of column names, and the rows are
                // sent only when ReturnHeaders is absent. A ReturnHeaders of any other value
                // writes nothing here before the JSON return.
                if ((Query["IsJSON"] == "1") && (Query.ContainsKey("ReturnHeaders")) && (Query["ReturnHeaders"] == "1"))
                    Query[Tagging] = Calls.Columns.Cast<DataColumn>().Select(Column => Column.ColumnName).ToList().ToJSON(Query["Callback"], Query["ResultType"]);
                // Below the Standard licence the JSON holds the serialised licence mode instead of
                // the call.
                if ((Query["IsJSON"] == "1") && (!Query.ContainsKey("ReturnHeaders")))
                    Query[Tagging] = LicenseInfo.BaseMode >= LicenseType.Standard ? Calls.ToJSON(Query["Callback"], Query["ResultType"]) : LicenseInfo.BaseMode.ToJSON(Query["Callback"], Query["ResultType"]);
                if (Query["IsJSON"] == "1") return;

                var HtmlTable = new HtmlBuilder();

                // No column numbers are checked for this table, so HiddenColumns keys do not apply
                // to it.
                HtmlTable.SetTableName("QueueCallDetails", Query);
                HtmlTable.AddTableHeader(Language.HeaderName);
                HtmlTable.AddTableHeader(Language.HeaderDetails);

                if (!HtmlTable.RenderTableHeader(Query, Tagging)) return;

                // One table line is added for each column that has a value, so a call with 12
                // non-null properties gives 12 lines. If the filter matches more than one row,
                // their lines follow one another.
                foreach (DataRow Row in Calls.Rows)
                    foreach (DataColumn Column in Calls.Columns)
                    {
                        // DBNull columns are skipped, so properties the call has no value for do
                        // not appear.
                        if (Row[Column] == DBNull.Value) continue;

                        // Lists such as the owner histories show one entry a line.
                        var Value = ((Row[Column] is IEnumerable Entries) && !(Row[Column] is string)) ? string.Join(Environment.NewLine, Entries.Cast<object>()) : Convert.ToString(Row[Column], CultureInfo.CurrentCulture);

                        HtmlTable.AddTableText(Language.HeaderName, string.Empty, string.Empty, string.Empty, Column.ColumnName);
                        // The value is HTML-encoded before the line breaks become "<br>". This way
                        // the inserted tags stay markup while any "<" inside the value is escaped;
                        // doing it the other way round would escape the tags too.
                        HtmlTable.AddTableText(Language.HeaderDetails, string.Empty, string.Empty, string.Empty, HttpUtility.HtmlEncode(Value).Replace(Environment.NewLine, "<br>"));
                        HtmlTable.RenderTableBodyLine();
                    }

                HtmlTable.Render();

                Query[Tagging] = HtmlTable.Html;
                HtmlTable.Dispose();
            }
            catch (Exception e)
            {
                Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:QueueCallDetails", e);
                throw;
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:QueueCallDetails");
            }
        }

        /// <summary>
        /// Renders the calls of the telephone system that CallInfo keeps, of the direction the tag
        /// names (all three without one), into Query[Tagging]. The tag's filter names the user or
        /// group whose calls are asked for.
        /// </summary>
        private static void GlobalAllCallsList(Match SingleMatch, string Tagging, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery)
        {
            Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:GlobalAllCallsList");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:GlobalAllCallsList:Query", Query);

                // A tag with none of the three direction prefixes, such as "GlobalAllCallsList",
                // lists all three call types under the key "GlobalAllCallsList".
                var Type = CallType.Internal | CallType.Incoming | CallType.Outgoing;
                var KeyName = "GlobalAllCallsList";
                // The prefixes are compared ignoring case. The chosen key name also prefixes the
                // Filter, Columns, Sorter, Hide and HiddenColumns keys read below.
                if (Tagging.StartsWith("GlobalAllOutgoingCallsList", StringComparison.OrdinalIgnoreCase))
                {
                    Type = CallType.Outgoing;
                    KeyName = "GlobalAllOutgoingCallsList";
                }
                else if (Tagging.StartsWith("GlobalAllIncomingCallsList", StringComparison.OrdinalIgnoreCase))
                {
                    Type = CallType.Incoming;
                    KeyName = "GlobalAllIncomingCallsList";
                }
                else if (Tagging.StartsWith("GlobalAllInternalCallsList", StringComparison.OrdinalIgnoreCase))
                {
                    Type = CallType.Internal;
                    KeyName = "GlobalAllInternalCallsList";
                }
                Trace.Tracing.HtmlParser.LogValue(Level.Message, "QueueController::HtmlParser:GlobalAllCallsList:CallType", Type);

                // The Filter group of the tag's match names the user or group. An empty group
                // gives FilterType.None, so the calls are not narrowed to anyone.
                var FilterValue = SingleMatch.Groups["Filter"].Value;
                var FilterRule = (FilterValue == string.Empty) ? FilterType.None : FilterType.UserOrGroup;
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:GlobalAllCallsList:FilterValue", FilterValue);

                string CallsListFilter;
                if (!Query.TryGetValue(KeyName + "Filter", out CallsListFilter)) CallsListFilter = string.Empty;
                string CallsListColumns;
                if (!Query.TryGetValue(KeyName + "Columns", out CallsListColumns)) CallsListColumns = string.Empty;
                string CallsListSorter;
                if (!Query.TryGetValue(KeyName + "Sorter", out CallsListSorter)) CallsListSorter = string.Empty;

                // Both JSON answers use the page's columns. The rows need the Standard licence or
                // the operator board module; otherwise the licence mode is sent.
                if ((Query["IsJSON"] == "1") && (Query.ContainsKey("ReturnHeaders")) && (Query["ReturnHeaders"] == "1"))
                    Query[Tagging] = CallInfo.GetHeaders(Type, CallsListFilter, FilterValue, CallsListColumns, CallsListSorter, FilterRule, string.Empty).ToJSON(Query["Callback"], Query["ResultType"]);
                if ((Query["IsJSON"] == "1") && (!Query.ContainsKey("ReturnHeaders")))
                    Query[Tagging] = (LicenseInfo.BaseMode >= LicenseType.Standard || LicenseInfo.IsOperatorBoardModuleLicensed)
                                      ? CallInfo.GetCalls(Type, CallsListFilter, FilterValue, CallsListColumns, CallsListSorter, FilterRule, string.Empty).ToJSON(Query["Callback"], Query["ResultType"])
                                      : LicenseInfo.BaseMode.ToJSON(Query["Callback"], Query["ResultType"]);
                if (Query["IsJSON"] == "1") return;

                var HtmlTable = new HtmlBuilder();
                string OwnName;
                if (!Query.TryGetValue("OwnName", out OwnName)) OwnName = string.Empty;

                // Action and CallID are removed before BuildParameters, so they are left out of
                // the parameters built from ParametersQuery.
                ParametersQuery.Remove("Action");
                ParametersQuery.Remove("CallID");
                BuildParameters(Query, ParametersQuery);

                var ActionsCount = 0;
                var HideAddInfo = false;
                var HideCancel = false;
                string HtmlTableValue;
                // Two actions can be shown, so ActionsCount runs from 0 to 2; the key prefix is
                // the direction's key name.
                if (Query.TryGetValue(KeyName + "HideAddInfo", out HtmlTableValue) && (HtmlTableValue == "1")) HideAddInfo = true; else ActionsCount++;
                if (Query.TryGetValue(KeyName + "HideCancel", out HtmlTableValue) && (HtmlTableValue == "1")) HideCancel = true; else ActionsCount++;

                HtmlTable.SetTableName(KeyName, Query);
                // The columns are numbered 1 to 6 in this fixed order, so
                // GlobalAllCallsListHiddenColumns5 set to "1" drops the call ID header.
                if (!IsColumnHidden(Query, KeyName, 1)) HtmlTable.AddTableHeader(Language.HeaderCallingParty);
                if (!IsColumnHidden(Query, KeyName, 2)) HtmlTable.AddTableHeader(Language.HeaderStatus);
                if (!IsColumnHidden(Query, KeyName, 3)) HtmlTable.AddTableHeader(Language.HeaderStarted);
                if (!IsColumnHidden(Query, KeyName, 4)) HtmlTable.AddTableHeader(Language.HeaderDuration);
                if (!IsColumnHidden(Query, KeyName, 5)) HtmlTable.AddTableHeader(Language.HeaderCallID);
                if (!IsColumnHidden(Query, KeyName, 6) && (ActionsCount != 0)) HtmlTable.AddTableHeader(Language.HeaderActions, ActionsCount);

                if (!HtmlTable.RenderTableHeader(Query, Tagging)) return;

                // The columns argument is empty here, unlike the JSON request, while the loop
                // reads fixed columns by name.
                foreach (DataRow Row in CallInfo.GetCalls(Type, CallsListFilter, FilterValue, string.Empty, CallsListSorter, FilterRule, string.Empty).Rows)
                {
                    // CallID is taken through ToString, so its column need not hold a string. The
                    // other fields are cast and must have exactly these types.
                    var CallID = Row["CallID"].ToString();
                    var Name = (string)Row["OriginationName"];
                    var Number = (string)Row["OriginationNumber"];
                    // An empty destination name or number falls back to the called name or number,
                    // each on its own, so a row can mix the two.
                    var DestinationName = ((string)Row["DestinationName"] != string.Empty) ? (string)Row["DestinationName"] : (string)Row["CalledName"];
                    var DestinationNumber = ((string)Row["DestinationNumber"] != string.Empty) ? (string)Row["DestinationNumber"] : (string)Row["CalledNumber"];
                    var State = Row["State"].ToString();
                    var Duration = (double)Row["Duration"];
                    var IsConnected = (bool)Row["IsConnected"];
                    var IsDisconnected = (bool)Row["IsDisconnected"];
                    var IsCallInfoAdded = (bool)Row["IsCallInfoAdded"];

                    // Disconnected wins over connected, and a call that is neither keeps the
                    // default colours.
                    var ColorSet = IsDisconnected ? "ColorSetInactiveConnection" : IsConnected ? "ColorSetActiveConnection" : "ColorSetDefault";

                    // Known states are replaced by their Language texts. Any other state is shown
                    // as it comes, HTML-encoded in the status cell.
                    if (State == "OnHold") State = Language.StatusCallOnHold;
                    else if (State == "Connecting") State = Language.StatusCallConnecting;
                    else if (State == "Connected") State = Language.StatusCallConnected;
                    else if (State == "Transferred") State = Language.StatusCallTransferred;
                    else if (State == "Disconnected") State = Language.StatusCallDisconnected;

                    // The other party of the call goes below its state.
                    var Destination = HttpUtility.HtmlEncode(DestinationName) + ((DestinationName != string.Empty) && (DestinationNumber != string.Empty) ? " " : string.Empty) + ((DestinationNumber != string.Empty) ? "[" + HttpUtility.HtmlEncode(DestinationNumber) + "]" : string.Empty);

                    // The call ID doubles as the row's ID.
                    HtmlTable.SetRowId(CallID);
                    AddCallsListCaller(HtmlTable, Language.HeaderCallingParty, ColorSet, Name, Number, string.Empty);
                    // Destination is the HTML-encoded name and the number in brackets: name
                    // "Reception" and number "100" give "Reception [100]", the number alone gives
                    // "[100]", and neither gives an empty text.
                    HtmlTable.AddTableText(Language.HeaderStatus, ColorSet, string.Empty, string.Empty, HttpUtility.HtmlEncode(State), Destination);
                    // A StartTime that is not a DateTime, such as DBNull, shows "-"; otherwise the
                    // long time pattern of the current culture is used.
                    HtmlTable.AddTableText(Language.HeaderStarted, ColorSet, string.Empty, string.Empty, (Row["StartTime"] is DateTime StartTime) ? string.Format("{0:T}", StartTime) : "-");
                    // A Duration of exactly 0 shows "-"; 90 seconds hands a TimeSpan of 1 minute
                    // 30 seconds to TimeSpanFormatter.
                    HtmlTable.AddTableText(Language.HeaderDuration, ColorSet, string.Empty, string.Empty, (Duration != 0d) ? string.Format(new TimeSpanFormatter(), "{0:c7}", TimeSpan.FromSeconds(Duration)) : "-");
                    HtmlTable.AddTableText(Language.HeaderCallID, ColorSet, string.Empty, string.Empty, HttpUtility.HtmlEncode(CallID));

                    // An empty QueueID is passed, since these rows carry no queue column.
                    if (!HideAddInfo)
                        AddCallsListCallInfo(HtmlTable, ColorSet, string.Empty, CallID, Number, OwnName, IsCallInfoAdded);
                    // RemoveGlobal cancels a connected call and removes a disconnected one.
                    if (!HideCancel)
                    {
                        // The RemoveGlobal link is the same for both states and only its title
                        // differs. A call neither connected nor disconnected gets the disabled
                        // icon, which still fills one action cell.
                        if (IsConnected)
                            HtmlTable.AddTableText(Language.HeaderActions, ColorSet, string.Empty, string.Empty, PageActionLink("Action=RemoveGlobal&CallID=" + Uri.EscapeDataString(CallID), Language.ActionCancelCall, "cancel", "/QueueController/Images/CallCancel.gif"));
                        else if (IsDisconnected)
                            HtmlTable.AddTableText(Language.HeaderActions, ColorSet, string.Empty, string.Empty, PageActionLink("Action=RemoveGlobal&CallID=" + Uri.EscapeDataString(CallID), Language.ActionRemoveCall, "cancel", "/QueueController/Images/CallCancel.gif"));
                        else
                            HtmlTable.AddTableText(Language.HeaderActions, ColorSet, string.Empty, string.Empty, PageActionDisabled(Language.ActionRemoveCallDisabled, "cancel", "/QueueController/Images/CallCancelDisabled.gif"));
                    }

                    HtmlTable.RenderTableBodyLine();
                }

                HtmlTable.Render();

                Query[Tagging] = HtmlTable.Html;
                HtmlTable.Dispose();
            }
            catch (Exception e)
            {
                Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:GlobalAllCallsList", e);
                throw;
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:GlobalAllCallsList");
            }
        }

        /// <summary>
        /// Renders the conference rooms, each linked to its room page, with their state and next
        /// conference into Query[Tagging]. When IsJSON is "1" it writes JSON instead.
        /// </summary>
        private static void ConferenceRoomList(string Tagging, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery)
        {
            Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:ConferenceRoomList");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:ConferenceRoomList:Query", Query);

                string RoomsFilter;
                // These keys have no per-tag prefix, so every room list on a page shares its
                // filter, columns and sorter.
                if (!Query.TryGetValue("ConferenceRoomListFilter", out RoomsFilter)) RoomsFilter = string.Empty;
                string RoomsColumns;
                if (!Query.TryGetValue("ConferenceRoomListColumns", out RoomsColumns)) RoomsColumns = string.Empty;
                string RoomsSorter;
                if (!Query.TryGetValue("ConferenceRoomListSorter", out RoomsSorter)) RoomsSorter = string.Empty;

                if ((Query["IsJSON"] == "1") && (Query.ContainsKey("ReturnHeaders")) && (Query["ReturnHeaders"] == "1"))
                    Query[Tagging] = ConferenceInfo.GetConferenceRooms(RoomsFilter, RoomsColumns, RoomsSorter).Columns.Cast<DataColumn>().Select(Column => Column.ColumnName).ToList().ToJSON(Query["Callback"], Query["ResultType"]);
                // The rows need the conference module licence; without it the licence mode is
                // sent.
                if ((Query["IsJSON"] == "1") && (!Query.ContainsKey("ReturnHeaders")))
                    Query[Tagging] = LicenseInfo.IsConferenceModuleLicensed
                                      ? ConferenceInfo.GetConferenceRooms(RoomsFilter, RoomsColumns, RoomsSorter).ToJSON(Query["Callback"], Query["ResultType"])
                                      : LicenseInfo.BaseMode.ToJSON(Query["Callback"], Query["ResultType"]);
                if (Query["IsJSON"] == "1") return;

                var HtmlTable = new HtmlBuilder();
                string ConferenceRoomURL;
                // A missing ConferenceRoomURL, or one that IsQueueListLink rejects, is replaced by
                // the default room page.
                if (!Query.TryGetValue("ConferenceRoomURL", out ConferenceRoomURL) || !IsQueueListLink(ConferenceRoomURL)) ConferenceRoomURL = "/QueueController/Options/Conferencing/ConferenceRoom.html";
                string OwnName;
                if (!Query.TryGetValue("OwnName", out OwnName)) OwnName = string.Empty;

                // Action, Number and Name are kept out of the parameters built next, since each
                // room link adds its own Number and Name.
                ParametersQuery.Remove("Action");
                ParametersQuery.Remove("Number");
                ParametersQuery.Remove("Name");
                BuildParameters(Query, ParametersQuery);

                // As on the room page: without conferencing authentication, for a local request
                // or for a conference administrator every room may be opened and closed, else
                // only the rooms of which the user is an administrator.
                string AuthenticatedGroups;
                if (!Query.TryGetValue("AuthenticatedGroups", out AuthenticatedGroups)) AuthenticatedGroups = string.Empty;
                string IsLocal;
                // A missing IsLocal counts as "0". AuthenticatedGroups is a single string,
                // searched with Contains for the administrator group's key.
                if (!Query.TryGetValue("IsLocal", out IsLocal)) IsLocal = "0";
                var IsAdministrator = !SecurityInfo.ConferencingAuthenticationEnabled || (IsLocal == "1") || AuthenticatedGroups.Contains(GroupInfo.ConferenceAdministrator.Key);

                var ActionsCount = 0;
                var HideOpenClose = false;
                var HideAppointment = false;
                string HtmlTableValue;
                // The Hide keys have fixed names; two actions can be shown, so ActionsCount runs
                // from 0 to 2.
                if (Query.TryGetValue("ConferenceRoomListHideOpenClose", out HtmlTableValue) && (HtmlTableValue == "1")) HideOpenClose = true; else ActionsCount++;
                if (Query.TryGetValue("ConferenceRoomListHideAppointment", out HtmlTableValue) && (HtmlTableValue == "1")) HideAppointment = true; else ActionsCount++;

                HtmlTable.SetTableName("ConferenceRoomList", Query);
                // The HiddenColumns numbers run from 1 to 5 in this order, and the Actions header
                // is left out when ActionsCount is 0.
                if (!IsColumnHidden(Query, "ConferenceRoomList", 1)) HtmlTable.AddTableHeader(Language.HeaderNumber);
                if (!IsColumnHidden(Query, "ConferenceRoomList", 2)) HtmlTable.AddTableHeader(Language.HeaderName);
                if (!IsColumnHidden(Query, "ConferenceRoomList", 3)) HtmlTable.AddTableHeader(Language.HeaderStatus);
                if (!IsColumnHidden(Query, "ConferenceRoomList", 4)) HtmlTable.AddTableHeader(Language.HeaderTime);
                if (!IsColumnHidden(Query, "ConferenceRoomList", 5) && (ActionsCount != 0)) HtmlTable.AddTableHeader(Language.HeaderActions, ActionsCount);

                if (!HtmlTable.RenderTableHeader(Query, Tagging)) return;

                // The columns argument is empty, while the loop reads fixed columns by name.
                foreach (DataRow Row in ConferenceInfo.GetConferenceRooms(RoomsFilter, string.Empty, RoomsSorter).Rows)
                {
                    var Number = (string)Row["Number"];
                    var Name = (string)Row["Name"];
                    var IsClosed = (string)Row["State"] == "Closed";
                    var Subject = (string)Row["NextConferenceSubject"];
                    // Both dates must be stored as DateTime values in the row, or the casts throw.
                    var StartDate = (DateTime)Row["NextConferenceStartDate"];
                    var EndDate = (DateTime)Row["NextConferenceEndDate"];
                    // A room is planned only when both dates are set. A start of DateTime.MinValue
                    // or an end of DateTime.MaxValue makes it unplanned.
                    var IsPlanned = (StartDate != DateTime.MinValue) && (EndDate != DateTime.MaxValue);
                    // Beyond the administrator cases, a room is the user's own when
                    // AuthenticatedGroups contains the group name made by formatting
                    // ConferenceAdministratorPrefix with the room number.
                    var IsOwnRoom = IsAdministrator || AuthenticatedGroups.Contains(string.Format(GroupInfo.ConferenceAdministratorPrefix, Number));

                    // Closed wins over planned, and planned over the plain conference colours.
                    var ColorSet = IsClosed ? "ColorSetInactiveConnection" : IsPlanned ? "ColorSetVirtualConferencePlanned" : "ColorSetVirtualConference";
                    // RoomArguments is reused by the room link and by the open, close and
                    // appointment actions.
                    var RoomArguments = "Number=" + Uri.EscapeDataString(Number);

                    // The link appends Query["Parameters&"], read by indexer, so that key must
                    // exist when the list is rendered. The URL is attribute-encoded, and the
                    // number and name are escaped.
                    HtmlTable.AddTableText(Language.HeaderNumber, ColorSet, string.Empty, string.Empty, "<a href=\"" + HttpUtility.HtmlAttributeEncode(ConferenceRoomURL) + "?" + RoomArguments + "&Name=" + Uri.EscapeDataString(Name) + Query["Parameters&"] + "\">" + HttpUtility.HtmlEncode(Number) + "</a>");
                    HtmlTable.AddTableText(Language.HeaderName, ColorSet, string.Empty, string.Empty, HttpUtility.HtmlEncode(Name));
                    HtmlTable.AddTableText(Language.HeaderStatus, ColorSet, string.Empty, string.Empty, IsClosed ? Language.StatusQueueClosed : IsPlanned ? Language.StatusConferencePlanned : string.Empty);
                    // A planned room shows its start with date and time and its end with time
                    // only, both in the current culture, with the subject as the second text;
                    // other rooms show "-".
                    HtmlTable.AddTableText(Language.HeaderTime, ColorSet, string.Empty, string.Empty, IsPlanned ? string.Format("{0:g} - {1:t}", StartDate, EndDate) : "-", HttpUtility.HtmlEncode(Subject));

                    if (!HideOpenClose)
                    {
                        // An own closed room gets the open action and an own open room the close
                        // action. Any other room gets a disabled lock, which keeps one action
                        // cell.
                        if (IsOwnRoom && IsClosed)
                            HtmlTable.AddTableText(Language.HeaderActions, ColorSet, string.Empty, string.Empty, PageActionLink("Action=OpenConferenceRoom&" + RoomArguments, string.Empty, "lock_open", "/QueueController/Options/Conferencing/Images/ConferenceOpen.gif"));
                        else if (IsOwnRoom)
                            HtmlTable.AddTableText(Language.HeaderActions, ColorSet, string.Empty, string.Empty, PageActionLink("Action=CloseConferenceRoom&" + RoomArguments, string.Empty, "lock", "/QueueController/Options/Conferencing/Images/ConferenceClose.gif"));
                        else
                            HtmlTable.AddTableText(Language.HeaderActions, ColorSet, string.Empty, string.Empty, PageActionDisabled(string.Empty, "lock", "/QueueController/Options/Conferencing/Images/ConferenceCloseDisabled.gif"));
                    }
                    // The invitation is a file, so it is fetched by the browser, not by Ajax.
                    if (!HideAppointment && IsPlanned)
                        HtmlTable.AddTableText(Language.HeaderActions, ColorSet, string.Empty, string.Empty, "<a href=\"/QueueController/Actions.html?Action=DownloadConferenceAppointment&" + RoomArguments + "&OwnName=" + Uri.EscapeDataString(OwnName) + "\" onclick=\"event.stopPropagation();\" title=\"" + HttpUtility.HtmlAttributeEncode(Subject) + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">event</i><img src=\"/QueueController/Options/Conferencing/Images/ConferenceAppointment.gif\" border=\"0\"></a>");

                    // After the last cell of the room the row is written to the table body.
                    HtmlTable.RenderTableBodyLine();
                }

                HtmlTable.Render();

                Query[Tagging] = HtmlTable.Html;
                HtmlTable.Dispose();
            }
            catch (Exception e)
            {
                Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:ConferenceRoomList", e);
                throw;
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:ConferenceRoomList");
            }
        }

        /// <summary>
        /// The settings of a list of the calls in the statuses given, of the queue QueueID, or of
        /// every queue in the "QueueAll" form of the tag: the queue ("All"), the list's key (the
        /// tag's name, which prefixes its parameters), its filter (the statuses, then the page's
        /// own), columns and sorter, the call details page and OwnName. In JSON the list, or its
        /// headers, goes to Query[Tagging] and there are none; otherwise the page's parameters are
        /// built without Action, QueueID and CallID.
        /// </summary>
        private static (string Queue, string Key, string Filter, string Columns, string Sorter, string DetailsURL, string OwnName)? CallsListSettings(string Name, string Tagging, QueueCallType Type, string Statuses, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery)
        {
            // "All" and the "QueueAll" key are the defaults for every tag that does not start with
            // "Queue" followed by the name.
            var Queue = "All";
            var Key = "QueueAll" + Name;
            // "QueueAllActiveCallsList" does not start with "QueueActiveCallsList", so only the
            // single-queue form of the tag takes this branch; the comparison ignores case.
            if (Tagging.StartsWith("Queue" + Name, StringComparison.OrdinalIgnoreCase))
            {
                // The indexer requires a QueueID in Query for the single-queue form.
                Queue = Query["QueueID"];
                Key = "Queue" + Name;
            }
            Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:Queue" + Name + ":FilterValue", Queue);

            // A missing key gives an empty filter, columns or sorter.
            if (!Query.TryGetValue(Key + "Filter", out var Filter)) Filter = string.Empty;
            if (!Query.TryGetValue(Key + "Columns", out var Columns)) Columns = string.Empty;
            if (!Query.TryGetValue(Key + "Sorter", out var Sorter)) Sorter = string.Empty;
            // The statuses "Status = 'Lost'" and a page filter "Tag = 'VIP'" give "Status = 'Lost'
            // AND (Tag = 'VIP')"; without a page filter the statuses stand alone. The parentheses
            // keep an OR in the page filter from widening the status condition.
            Filter = Statuses + ((Filter != string.Empty) ? " AND (" + Filter + ")" : string.Empty);

            // The JSON rules are the same as in the other lists: headers with ReturnHeaders "1",
            // rows when the key is absent, and nothing for any other value.
            if ((Query["IsJSON"] == "1") && (Query.ContainsKey("ReturnHeaders")) && (Query["ReturnHeaders"] == "1"))
                Query[Tagging] = QueueInfo.GetCallsHeaders(Queue, Type, Filter, string.Empty, Columns, Sorter).ToJSON(Query["Callback"], Query["ResultType"]);
            // The rows need the Standard licence or the admin center module; otherwise the licence
            // mode is sent.
            if ((Query["IsJSON"] == "1") && (!Query.ContainsKey("ReturnHeaders")))
                Query[Tagging] = (LicenseInfo.BaseMode >= LicenseType.Standard || LicenseInfo.IsAdminCenterModuleLicensed)
                                  ? QueueInfo.GetCalls(Queue, Type, Filter, string.Empty, Columns, Sorter).ToJSON(Query["Callback"], Query["ResultType"])
                                  : LicenseInfo.BaseMode.ToJSON(Query["Callback"], Query["ResultType"]);
            // Null tells the list that the answer is already in Query[Tagging], so the settings
            // below are not worked out.
            if (Query["IsJSON"] == "1") return null;

            // A missing QueueCallDetailsURL, or one that IsQueueListLink rejects, falls back to
            // the default details page.
            if (!Query.TryGetValue("QueueCallDetailsURL", out var DetailsURL) || !IsQueueListLink(DetailsURL)) DetailsURL = "/QueueController/QueueCallDetails.html";
            if (!Query.TryGetValue("OwnName", out var OwnName)) OwnName = string.Empty;

            // ParametersQuery is changed in place, so the caller's dictionary loses these three
            // keys before BuildParameters reads it.
            ParametersQuery.Remove("Action");
            ParametersQuery.Remove("QueueID");
            ParametersQuery.Remove("CallID");
            BuildParameters(Query, ParametersQuery);
            // The first element is the queue, which the lists deconstruct into a variable named
            // Filter.
            return (Queue, Key, Filter, Columns, Sorter, DetailsURL, OwnName);
        }

        /// <summary>A column is hidden when the key &lt;KeyName&gt;HiddenColumns&lt;Column&gt; holds anything but "0".</summary>
        private static bool IsColumnHidden(Dictionary<string, string> Query, string KeyName, int Column)
        {
            string Value;
            // "QueueLostCallsListHiddenColumns2" set to "1", or to any other text but "0", hides
            // column 2; "0" or a missing key shows it. The number is formatted with the invariant
            // culture, so the key always ends in plain digits.
            return Query.TryGetValue(KeyName + "HiddenColumns" + Column.ToString(CultureInfo.InvariantCulture), out Value) && (Value != "0");
        }

        /// <summary>
        /// The headers of a queue calls list that are not hidden, the actions spanning their
        /// count and left out without any. With "All" the queue column comes first, and the numbers
        /// of the hidden columns that follow it are one higher.
        /// </summary>
        private static void AddCallsListHeaders(HtmlBuilder HtmlTable, Dictionary<string, string> Query, string Key, string Queue, int ActionsCount, params string[] Headers)
        {
            // The offset moves the header numbers: in the "All" form Tag is column 2, in the
            // single-queue form column 1.
            var Offset = (Queue == "All") ? 1 : 0;
            HtmlTable.SetTableName(Key, Query);
            // The queue header appears only in the "All" form, and only while column 1 is not
            // hidden.
            if ((Queue == "All") && !IsColumnHidden(Query, Key, 1)) HtmlTable.AddTableHeader(Language.HeaderQueueID);
            for (var Column = 0; Column < Headers.Length; Column++)
            {
                // The Actions header is recognised by equality with the Language text.
                var IsActions = Headers[Column] == Language.HeaderActions;
                // The Actions header spans ActionsCount cells and is left out at 0; every other
                // header spans one cell.
                if (!IsColumnHidden(Query, Key, Offset + Column + 1) && (!IsActions || (ActionsCount != 0))) HtmlTable.AddTableHeader(Headers[Column], IsActions ? ActionsCount : 1);
            }
        }

        /// <summary>
        /// The row of a queue call and its first cells: the queue (its name for a default or user
        /// queue), the tag, the caller and the start time.
        /// </summary>
        private static void AddCallsListCallCells(HtmlBuilder HtmlTable, DataRow Row, string StyleSheet, string CallerName, string CallerNumber, string CallerNameSuffix)
        {
            var QueueID = (string)Row["QueueID"];
            var CallID = (string)Row["CallID"];
            // A default or user queue is shown by its name, and any other queue by its ID.
            var IsNamed = (bool)QueueInfo.GetCallProperty(Row, QueueID, CallID, "IsDefault", false) || (bool)QueueInfo.GetCallProperty(Row, QueueID, CallID, "IsUser", false);

            HtmlTable.SetRowId(CallID);
            // The name is shortened with Ellipsis(15, false) before encoding. The queue cell is
            // added in both forms, although its header exists only in the "All" form.
            HtmlTable.AddTableText(Language.HeaderQueueID, StyleSheet, string.Empty, string.Empty, HttpUtility.HtmlEncode(IsNamed ? ((string)Row["QueueName"]).Ellipsis(15, false) : QueueID));
            HtmlTable.AddTableText(Language.HeaderTag, StyleSheet, string.Empty, string.Empty, (string)QueueInfo.GetCallProperty(Row, QueueID, CallID, "Tag", string.Empty));
            AddCallsListCaller(HtmlTable, Language.HeaderCaller, StyleSheet, CallerName, CallerNumber, CallerNameSuffix);
            // A missing StartTime shows the current time, in the long time pattern of the current
            // culture.
            HtmlTable.AddTableText(Language.HeaderStarted, StyleSheet, string.Empty, string.Empty, string.Format("{0:T}", (DateTime)QueueInfo.GetCallProperty(Row, QueueID, CallID, "StartTime", DateTime.Now)));
        }

        /// <summary>The caller's name and number, the number dialable and copyable, with the suffix below.</summary>
        private static void AddCallsListCaller(HtmlBuilder HtmlTable, string Header, string StyleSheet, string Name, string Number, string Suffix)
        {
            var NameHtml = HttpUtility.HtmlEncode(Name);
            var NumberHtml = HttpUtility.HtmlEncode(Number);
            // The number reaches CopyNumber inside a single-quoted script string, passed through
            // EncodeConferenceScriptArgument first.
            var CopyNumber = "<a href=\"#\" onclick=\"CopyNumber('" + EncodeConferenceScriptArgument(Number) + "', event);event.stopPropagation();return false;\" title=\"" + Language.ActionCopyNumber + "\"><img src=\"/QueueController/Images/Copy.png\" border=\"0\"></a>";

            // Name "Reception" and number "100" give "Reception [100]", with the bracketed number
            // as a dial link and the copy icon. A name alone dials the name, a number alone dials
            // and copies the number, and neither gives an empty cell that still carries the
            // suffix.
            if ((Name != string.Empty) && (Number != string.Empty)) HtmlTable.AddTableText(Header, StyleSheet, string.Empty, string.Empty, NameHtml + " <nobr><a href=\"" + VelvodexWareVersion.DialHandler + NumberHtml + "\">[" + NumberHtml + "]</a>" + CopyNumber + "</nobr>", Suffix);
            else if (Name != string.Empty) HtmlTable.AddTableText(Header, StyleSheet, string.Empty, string.Empty, "<a href=\"" + VelvodexWareVersion.DialHandler + NameHtml + "\">" + NameHtml + "</a>", Suffix);
            else if (Number != string.Empty) HtmlTable.AddTableText(Header, StyleSheet, string.Empty, string.Empty, "<nobr><a href=\"" + VelvodexWareVersion.DialHandler + NumberHtml + "\">" + NumberHtml + "</a>" + CopyNumber + "</nobr>", Suffix);
            else HtmlTable.AddTableText(Header, StyleSheet, string.Empty, string.Empty, string.Empty, Suffix);
        }

        /// <summary>The call info action, which needs the call info database connected.</summary>
        private static void AddCallsListCallInfo(HtmlBuilder HtmlTable, string StyleSheet, string QueueID, string CallID, string Number, string OwnName, bool IsCallInfoAdded)
        {
            // The database state is tested with HasFlag for Open. When it is not open, the row
            // gets the disabled icon, which still fills one action cell.
            if (!Database.GetConnectionState(DatabaseConnectionType.CallInfo).HasFlag(ConnectionState.Open))
                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, PageActionDisabled(Language.ActionAddCallInfoDisabled, "speaker_notes", "/QueueController/Images/CallAddInfoDisabled.gif"));
            else
                HtmlTable.AddTableText(Language.HeaderActions, StyleSheet, string.Empty, string.Empty, "<a href=\"#\" onclick=\"AddCallInfo('" + EncodeConferenceScriptArgument(QueueID) + "', '" + EncodeConferenceScriptArgument(CallID) + "', '" + EncodeConferenceScriptArgument(Number) + "', '" + EncodeConferenceScriptArgument(OwnName) + "', event);event.stopPropagation();return false;\" title=\"" + Language.ActionAddCallInfo + "\"><i class=\"material-icons " + (IsCallInfoAdded ? "active" : "mdl-button--primary disabled") + "\" style=\"display:none\">speaker_notes</i><img src=\"/QueueController/Images/" + (IsCallInfoAdded ? "CallAddInfoAvailable.gif" : "CallAddInfo.gif") + "\" border=\"0\"></a>");
        }

        /// <summary>A link that sends the action with its arguments to Actions.html.</summary>
        private static string PageActionLink(string Arguments, string Title, string Icon, string Image)
        {
            // The action is sent as an asynchronous GET to Actions.html. stopPropagation keeps the
            // click from reaching the row, and "return false" stops the "#" link from navigating.
            // Arguments and Title are inserted as given, and the callers escape the argument
            // values.
            return "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?" + Arguments + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Title + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">" + Icon + "</i><img src=\"" + Image + "\" border=\"0\"></a>";
        }

        /// <summary>The disabled look of an action.</summary>
        private static string PageActionDisabled(string Title, string Icon, string Image)
        {
            // Both the icon and the image carry the title, so either form shows it.
            return "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Title + "\">" + Icon + "</i><img src=\"" + Image + "\" border=\"0\" title=\"" + Title + "\">";
        }

        /// <summary>The link to the details page of a queue call.</summary>
        private static string CallsListDetailsLink(string QueueCallDetailsURL, string QueueID, string CallID)
        {
            // The details page opens in a new window. The URL is attribute-encoded, the IDs are
            // escaped, and the CallID is repeated in the title.
            return "<a target=\"_blank\" href=\"" + HttpUtility.HtmlAttributeEncode(QueueCallDetailsURL) + "?QueueID=" + Uri.EscapeDataString(QueueID) + "&CallID=" + Uri.EscapeDataString(CallID) + "\" title=\"" + Language.ActionCallDetails + " (" + HttpUtility.HtmlAttributeEncode(CallID) + ")\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">info</i><img src=\"/QueueController/Images/CallInfo.gif\" border=\"0\"></a>";
        }
    }
}
