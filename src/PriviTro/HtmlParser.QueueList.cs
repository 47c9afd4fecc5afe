/*
 * Builds the queue list for a page request and stores the result in Query under the key named by
 * Tagging. When IsJSON is "1", it picks one of four JSON answers (column headers, or the queue
 * table, which is gated by the license state) and returns early. Otherwise it builds an HTML table
 * through HtmlBuilder. The header cells come from the QueueListHiddenColumns flags, and each queue
 * row comes from QueueInfo.GetQueues. Rows are laid out differently for regular, callback and
 * campaign queues. Two small helpers escape text for inline script arguments and check the
 * optional QueueCallsURL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using Extensions;
using Gurock.SmartInspect;
using SharedExtensions;
using PriviTro.EmbeddedResources;
using Trace;

namespace PriviTro
{
    public static partial class HtmlParser
    {
        /// <summary>
        /// Writes its output into Query[Tagging] and returns nothing. Query must contain IsJSON.
        /// JSON requests also need Callback and ResultType, and HTML requests need Parameters,
        /// because these keys are read with the indexer, which throws KeyNotFoundException when a
        /// key is absent. ParametersQuery is changed in place on the HTML path.
        /// </summary>
        private static void QueueList(string Tagging, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery, bool ReturnHeaders = false)
        {
            // Opens a trace scope for this thread. The finally block closes it on every exit,
            // including the early returns for JSON and for a header render that reports false.
            Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:QueueList");
            // Created before the try so the HTML path can render and dispose it at the end.
            var HtmlBuilder = new HtmlBuilder();
            try
            {
                // Logs the whole incoming query at verbose level before anything is read, so each
                // later decision can be traced back to its inputs.
                Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:QueueList:Query", Query);

                // JSON 1 - Load Data
                if (! Query.TryGetValue("QueueListFilter", out var QueueListFilter)) { QueueListFilter = string.Empty; }
                // Each missing list option falls back to an empty string, so the QueueInfo calls
                // below never receive null for filter, columns, sorter or queue ID.
                if (! Query.TryGetValue("QueueListColumns", out var QueueListColumns)) { QueueListColumns = string.Empty; }
                if (! Query.TryGetValue("QueueListSorter", out var QueueListSorter)) { QueueListSorter = string.Empty; }
                if (! Query.TryGetValue("QueueID", out var QueueID)) { QueueID = string.Empty; }

                // The JSON branches are tried in order and at most one runs. The ReturnHeaders
                // argument wins first and asks for headers with the flag true. Uses the
                // non-short-circuit &, so both operands are evaluated.
                if(Query["IsJSON"] == "1" & ReturnHeaders)
                {
                    // The header table for the current filter, columns and sorter is serialized
                    // with the request's Callback and ResultType.
                    Query[Tagging] = QueueInfo.GetQueuesHeaders(QueueListFilter, QueueListColumns, QueueListSorter, true).ToJSON(Query["Callback"], Query["ResultType"]);
                }
                else if(Query["IsJSON"] == "1" && Query.ContainsKey(nameof(ReturnHeaders)) && Query[nameof(ReturnHeaders)] == "1")
                {
                    // Runs when the caller did not pass ReturnHeaders=true but the query has
                    // ReturnHeaders=1. Headers are fetched with the flag false. If the key is
                    // present with any other value, and no earlier branch matched, none of the
                    // four branches runs and Query[Tagging] is left as it was.
                    Query[Tagging] = QueueInfo.GetQueuesHeaders(QueueListFilter, QueueListColumns, QueueListSorter, false).ToJSON(Query["Callback"], Query["ResultType"]);
                }
                else if(Query["IsJSON"] == "1" && ! Query.ContainsKey(nameof(ReturnHeaders)) && Query.ContainsKey("RemoveBlob"))
                {
                    // Used when the query has no ReturnHeaders key but has a RemoveBlob key,
                    // whatever its value. Queue data is returned only if the integer BaseMode is
                    // at least 4 or the AdminCenter or OperatorBoard module is licensed. Otherwise
                    // BaseMode itself is serialized. The data call passes true and a null queue
                    // ID.
                    Query[Tagging] = (int)(LicenseInfo.BaseMode) >= 4 | (LicenseInfo.IsAdminCenterModuleLicensed | LicenseInfo.IsOperatorBoardModuleLicensed) ? QueueInfo.GetQueues(QueueListFilter, QueueListColumns, QueueListSorter, true, null).ToJSON(Query["Callback"], Query["ResultType"]) : LicenseInfo.BaseMode.ToJSON(Query["Callback"], Query["ResultType"]);
                }
                else if(Query["IsJSON"] == "1" && ! Query.ContainsKey(nameof(ReturnHeaders)))
                {
                    // This default JSON case also admits the Conference module, which the
                    // RemoveBlob case does not. It passes false and the requested QueueID, which
                    // is an empty string when none was given.
                    Query[Tagging] = (int)(LicenseInfo.BaseMode) >= 4 | (LicenseInfo.IsAdminCenterModuleLicensed | LicenseInfo.IsConferenceModuleLicensed | LicenseInfo.IsOperatorBoardModuleLicensed) ? QueueInfo.GetQueues(QueueListFilter, QueueListColumns, QueueListSorter, false, QueueID).ToJSON(Query["Callback"], Query["ResultType"]) : LicenseInfo.BaseMode.ToJSON(Query["Callback"], Query["ResultType"]);
                }
                // Every JSON request stops here, whether or not a branch above set Query[Tagging].
                // Everything below builds HTML.
                if(Query["IsJSON"] == "1") { return; }

                // Queue
                if (! Query.TryGetValue("QueueCallsURL", out var QueueCallsURL) || ! IsQueueListLink(QueueCallsURL)) { QueueCallsURL = "/QueueCalls.html"; }
                // Any QueueCallsURL that is missing or fails IsQueueListLink becomes
                // "/QueueCalls.html". The chosen value is attribute-encoded once here and reused
                // in every callback and campaign row.
                var QueueCallsLink = HttpUtility.HtmlAttributeEncode(QueueCallsURL);
                // QueueID and QueueName are removed from ParametersQuery before BuildParameters
                // runs, so those two keys are not among what it receives. Each row's links add
                // their own queue ID and name.
                ParametersQuery.Remove("QueueID");
                ParametersQuery.Remove("QueueName");
                BuildParameters(Query, ParametersQuery);

                // Computed once per request rather than once per row. The result is only compared
                // against RESULT.OK in the clone-action chain for default queues.
                var EditDefault = QueueInfo.CreateQueue(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, -1, false, true, new Dictionary<string, string>());
                // Same as the call above, but with the two boolean flags swapped. Its result gates
                // the clone action for user queues.
                var EditUser = QueueInfo.CreateQueue(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, -1, true, false, new Dictionary<string, string>());

                // Both hide flags are true only for the exact value "1". A missing key or any
                // other value leaves them false.
                var QueueListHideSize = Query.TryGetValue("QueueListHideSize", out var TryValue) && TryValue == "1";
                var QueueListHideUserImage = Query.TryGetValue("QueueListHideUserImage", out TryValue) && TryValue == "1";

                // The table is named after this method, and Query is passed along with the name.
                HtmlBuilder.SetTableName(nameof(QueueList), Query);
                // A header is added when its QueueListHiddenColumnsN key is missing or equals "0";
                // any other value hides it. For example, QueueListHiddenColumns4=1 drops the
                // waiting-calls header. Only the ID header (here) and the Actions header (flag 11)
                // pass a second number.
                if (Query.TryGetValue("QueueListHiddenColumns1", out TryValue) && TryValue != "0") { } else { HtmlBuilder.AddTableHeader(Language.HeaderID, 3); }
                if (Query.TryGetValue("QueueListHiddenColumns2", out TryValue) && TryValue != "0") { } else { HtmlBuilder.AddTableHeader(Language.HeaderName); }
                if (Query.TryGetValue("QueueListHiddenColumns3", out TryValue) && TryValue != "0") { } else { HtmlBuilder.AddTableHeader(Language.HeaderNumbers); }
                if (Query.TryGetValue("QueueListHiddenColumns4", out TryValue) && TryValue != "0") { } else { HtmlBuilder.AddTableHeader(Language.HeaderWaitingCalls); }
                if (Query.TryGetValue("QueueListHiddenColumns5", out TryValue) && TryValue != "0") { } else { HtmlBuilder.AddTableHeader(Language.HeaderMaxWaitingTime); }
                if (Query.TryGetValue("QueueListHiddenColumns6", out TryValue) && TryValue != "0") { } else { HtmlBuilder.AddTableHeader(Language.HeaderActiveCalls); }
                if (Query.TryGetValue("QueueListHiddenColumns7", out TryValue) && TryValue != "0") { } else { HtmlBuilder.AddTableHeader(Language.HeaderMaxActiveTime); }
                if (Query.TryGetValue("QueueListHiddenColumns8", out TryValue) && TryValue != "0") { } else { HtmlBuilder.AddTableHeader(Language.HeaderCallbacks); }
                if (Query.TryGetValue("QueueListHiddenColumns9", out TryValue) && TryValue != "0") { } else { HtmlBuilder.AddTableHeader(Language.HeaderVoicemails); }
                if (Query.TryGetValue("QueueListHiddenColumns10", out TryValue) && TryValue != "0") { } else { HtmlBuilder.AddTableHeader(Language.HeaderLostCalls); }
                if (Query.TryGetValue("QueueListHiddenColumns11", out TryValue) && TryValue != "0") { } else { HtmlBuilder.AddTableHeader(Language.HeaderActions, 6); }
                // When header rendering returns false, the method returns before any row is built,
                // and Query[Tagging] is not set by this call.
                if(HtmlBuilder.RenderTableHeader(Query, Tagging, true) == false) { return; }

                // The HTML path always asks for the full list with false and a null queue ID. Any
                // QueueID in the query only affects the JSON answer.
                foreach(DataRow Row in QueueInfo.GetQueues(QueueListFilter, QueueListColumns, QueueListSorter, false, null).Rows)
                {
                    // The ID comes straight from the row's ID column. Every later property lookup
                    // uses that ID and the same row, together with the typed default shown in each
                    // call.
                    var QueueQueueID = (string)QueueInfo.GetQueueProperty(Row, (string)Row["ID"], "ID", string.Empty, true);
                    var QueueQueueName = (string)QueueInfo.GetQueueProperty(Row, QueueQueueID, "Name", string.Empty, true);
                    var QueueNumbers = (List<string>)QueueInfo.GetQueueProperty(Row, QueueQueueID, "Numbers", new List<string>(), true);
                    var QueueSize = (int)QueueInfo.GetQueueProperty(Row, QueueQueueID, "Size", 0, true);
                    var QueueCountWaiting = (int)QueueInfo.GetQueueProperty(Row, QueueQueueID, "CountWaiting", 0, true);
                    var QueueCountActive = (int)QueueInfo.GetQueueProperty(Row, QueueQueueID, "CountActive", 0, true);
                    var QueueCountCallbacks = (int)QueueInfo.GetQueueProperty(Row, QueueQueueID, "CountCallbacks", 0, true);
                    var QueueCountVoicemails = (int)QueueInfo.GetQueueProperty(Row, QueueQueueID, "CountVoicemails", 0, true);
                    var QueueCountLost = (int)QueueInfo.GetQueueProperty(Row, QueueQueueID, "CountLost", 0, true);
                    var QueueMaxWaitingTime = (int)QueueInfo.GetQueueProperty(Row, QueueQueueID, "MaxWaitingTime", 0, true);
                    var QueueMaxCallingTime = (int)QueueInfo.GetQueueProperty(Row, QueueQueueID, "MaxCallingTime", 0, true);

                    // State defaults to "Open" when absent. The checks below compare it as an
                    // exact string against "Open", "Closed", "Holiday" and "Paused".
                    var QueueState = (string)QueueInfo.GetQueueProperty(Row, QueueQueueID, "State", "Open", true);
                    var QueueNextEvent = (string)QueueInfo.GetQueueProperty(Row, QueueQueueID, "NextEvent", string.Empty, true);

                    // All seven flags default to false. A row with none of IsCallback or
                    // IsCampaign set is laid out as a regular queue.
                    var QueueIsCallback = (bool)QueueInfo.GetQueueProperty(Row, QueueQueueID, "IsCallback", false, true);
                    var QueueIsCampaign = (bool)QueueInfo.GetQueueProperty(Row, QueueQueueID, "IsCampaign", false, true);
                    var QueueIsUser = (bool)QueueInfo.GetQueueProperty(Row, QueueQueueID, "IsUser", false, true);
                    var QueueIsDefault = (bool)QueueInfo.GetQueueProperty(Row, QueueQueueID, "IsDefault", false, true);
                    var QueueIsFavourite = (bool)QueueInfo.GetQueueProperty(Row, QueueQueueID, "IsFavourite", false, true);
                    var QueueIsIntermediate = (bool)QueueInfo.GetQueueProperty(Row, QueueQueueID, "IsIntermediate", false, true);
                    var QueueIsInvalid = (bool)QueueInfo.GetQueueProperty(Row, QueueQueueID, "IsInvalid", false, true);

                    // The ID, the name and the shared Parameters value are escaped for use inside
                    // single-quoted script arguments in onclick attributes. The visible name is
                    // HTML-encoded separately. Query["Parameters"] is read again for every row.
                    var QueueQueueIDScript = QueueListScriptText(QueueQueueID);
                    var QueueQueueNameScript = QueueListScriptText(QueueQueueName);
                    var QueueQueueNameHtml = HttpUtility.HtmlEncode(QueueQueueName);
                    var QueueListParametersScript = QueueListScriptText(Query["Parameters"]);

                    var QueueColorSet = string.Empty;
                    // For a regular queue, waiting calls make it Busy, otherwise "Open" gives Open
                    // and every other state gives Closed. For example, a regular queue in
                    // "Holiday" with 0 waiting gets ColorSetQueueClosed.
                    if(QueueIsCallback == false & QueueIsCampaign == false) { QueueColorSet = QueueCountWaiting > 0 ? "ColorSetQueueBusy" : QueueState == "Open" ? "ColorSetQueueOpen" : "ColorSetQueueClosed"; }
                    else if(QueueIsCallback) { QueueColorSet = QueueCountWaiting > 0 ? "ColorSetQueueBusy" : QueueState == "Paused" ? "ColorSetQueuePaused" : "ColorSetQueueOpen"; }
                    else if(QueueIsCampaign) { QueueColorSet = QueueCountWaiting > 0 ? "ColorSetQueueBusy" : QueueState == "Paused" ? "ColorSetQueuePaused" : "ColorSetQueueOpen"; }
                    // These two overrides run after the type-based choice. Intermediate replaces
                    // any earlier color, and Invalid is checked last, so a queue flagged both ends
                    // up ColorSetQueueClosed.
                    if(QueueIsIntermediate) { QueueColorSet = "ColorSetQueueIntermediate"; }
                    if(QueueIsInvalid) { QueueColorSet = "ColorSetQueueClosed"; }

                    // Clicking anywhere on the row calls ShowQueueCalls with the escaped ID, name
                    // and parameters. The inline action links below call event.stopPropagation so
                    // that clicking them does not also trigger this row action.
                    HtmlBuilder.SetRowAction($"ShowQueueCalls(event, '{QueueQueueIDScript}', '{QueueQueueNameScript}', '{QueueListParametersScript}')");
                    if(QueueIsCallback == false & QueueIsCampaign == false)
                    {
                        // The favourite toggle sends the opposite of the current value. A
                        // favourite queue gets PropertyValue=false, a filled "star" icon and the
                        // remove title. The doubled braces produce the literal braces of the
                        // script object.
                        HtmlBuilder.AddTableText(Language.HeaderID, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=SetQueueProperty&QueueID={Uri.EscapeDataString(QueueQueueID)}&PropertyName=IsFavourite&PropertyValue={(QueueIsFavourite ? "false" : "true")}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{(QueueIsFavourite ? Language.ActionRemoveFromFavourites : Language.ActionAddToFavourites)}\"><i class=\"material-icons mdl-button--primary\">{(QueueIsFavourite ? "star" : "star_border")}</i></a>", string.Empty, string.Empty, string.Empty, 0);
                        // Only the first matching case adds its ID cells: invalid, then user, then
                        // default, then the plain call-routing label with the HTML-encoded ID. A
                        // user queue adds two cells, an avatar loaded by escaped name plus the
                        // user label.
                        if(QueueIsInvalid) { HtmlBuilder.AddTableText(Language.HeaderID, QueueColorSet, string.Empty, string.Empty, Language.StringInvalid, string.Empty, string.Empty, string.Empty, 3); }
                        else if(QueueIsUser) { HtmlBuilder.AddTableText(Language.HeaderID, QueueColorSet, string.Empty, string.Empty, $"<paper-avatar class=\"avatar\" image-src=\"/QueueController/UserImage.img?UserName={Uri.EscapeDataString(QueueQueueName)}\" mini border=\"0\"></paper-avatar>", string.Empty, string.Empty, string.Empty, 0); HtmlBuilder.AddTableText(Language.HeaderID, QueueColorSet, string.Empty, string.Empty, Language.StringUser, string.Empty, string.Empty, string.Empty, 0); }
                        else if(QueueIsDefault) { HtmlBuilder.AddTableText(Language.HeaderID, QueueColorSet, string.Empty, string.Empty, Language.StringAdminCenter, string.Empty, string.Empty, string.Empty, 2); }
                        else { HtmlBuilder.AddTableText(Language.HeaderID, QueueColorSet, string.Empty, string.Empty, Language.StringCallRouting + $" ({HttpUtility.HtmlEncode(QueueQueueID)})", string.Empty, string.Empty, string.Empty, 2); }
                        // A Name cell is added only for "Open", "Closed" and "Holiday", with
                        // NextEvent and the holiday-events class passed along. A regular queue in
                        // any other state, such as "Paused", gets no Name cell in this row.
                        if(QueueState == "Open") { HtmlBuilder.AddTableText(Language.HeaderName, QueueColorSet, string.Empty, string.Empty, QueueQueueNameHtml, QueueNextEvent, "class:holiday-events", string.Empty, 0); }
                        else if(QueueState == "Closed") { HtmlBuilder.AddTableText(Language.HeaderName, QueueColorSet, string.Empty, string.Empty, QueueQueueNameHtml + $" ({Language.StatusQueueClosed})", QueueNextEvent, "class:holiday-events", string.Empty, 0); }
                        else if(QueueState == "Holiday") { HtmlBuilder.AddTableText(Language.HeaderName, QueueColorSet, string.Empty, string.Empty, QueueQueueNameHtml + $" ({Language.StatusQueueHoliday})", QueueNextEvent, "class:holiday-events", string.Empty, 0); }
                        // At most ten numbers are shown, each HTML-encoded and separated by <br>.
                        // With 12 numbers, the cell shows the first 10 and then "<br>...". Exactly
                        // 10 numbers show no ellipsis, and an empty list gives an empty cell.
                        HtmlBuilder.AddTableText(Language.HeaderNumbers, QueueColorSet, string.Empty, string.Empty, string.Join("<br>", QueueNumbers.Take(10).Select(Number => HttpUtility.HtmlEncode(Number))) + (QueueNumbers.Count > 10 ? "<br>..." : string.Empty), string.Empty, string.Empty, string.Empty, 0);
                        // Only the waiting count is shown when sizes are hidden or the size equals
                        // int.MaxValue. Otherwise it shows count and size, such as "3/20" for 3
                        // waiting calls in a queue of size 20.
                        if(QueueListHideSize || QueueSize == int.MaxValue) { HtmlBuilder.AddTableText(Language.HeaderWaitingCalls, QueueColorSet, string.Empty, string.Empty, QueueCountWaiting.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty,string.Empty, 0); }
                        else { HtmlBuilder.AddTableText(Language.HeaderWaitingCalls, QueueColorSet, string.Empty, string.Empty, $"{QueueCountWaiting}/{QueueSize}", string.Empty, string.Empty, string.Empty, 0); }
                        // The stored maximum is in seconds. For example, 90 becomes a TimeSpan of
                        // 1 minute 30 seconds, which TimeSpanFormatter then renders using the "c7"
                        // format.
                        HtmlBuilder.AddTableText(Language.HeaderMaxWaitingTime, QueueColorSet, string.Empty, string.Empty, string.Format(new TimeSpanFormatter(), "{0:c7}", TimeSpan.FromSeconds(QueueMaxWaitingTime)), string.Empty, string.Empty, string.Empty, 0);
                        // Plain counts use the invariant culture, so digits never depend on the
                        // server's regional settings.
                        HtmlBuilder.AddTableText(Language.HeaderActiveCalls, QueueColorSet, string.Empty, string.Empty, QueueCountActive.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderMaxActiveTime, QueueColorSet, string.Empty, string.Empty, string.Format(new TimeSpanFormatter(), "{0:c7}", TimeSpan.FromSeconds(QueueMaxCallingTime)), string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderCallbacks, QueueColorSet, string.Empty, string.Empty, QueueCountCallbacks.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderVoicemails, QueueColorSet, string.Empty, string.Empty, QueueCountVoicemails.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderLostCalls, QueueColorSet, string.Empty, string.Empty, QueueCountLost.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, string.Empty, 0);
                        // "Open" and "Holiday" offer CloseQueue, and "Closed" offers OpenQueue.
                        // Any other state adds no cell here, so such rows have one fewer Actions
                        // cell. All icons in the Actions column start hidden with display:none.
                        if(QueueState.IsOneOf(new string[] { "Open", "Holiday" })) { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"CloseQueue(event, '{QueueQueueIDScript}', '{QueueQueueNameScript}');\" title=\"{Language.ActionCloseQueue}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">lock</i></a>", string.Empty, string.Empty, string.Empty, 0); }
                        else if(QueueState == "Closed") { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"OpenQueue(event, '{QueueQueueIDScript}', '{QueueQueueNameScript}');\" title=\"{Language.ActionOpenQueue}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">lock_open</i></a>", string.Empty, string.Empty, string.Empty, 0); }
                        // A default queue gets the edit link only with the AdminCenter license,
                        // and a user queue only with the UserQueues license. An unlicensed default
                        // queue shows the no-license title. Every other case, including an
                        // unlicensed user queue, shows the generic disabled title.
                        if(LicenseInfo.IsAdminCenterModuleLicensed & QueueIsDefault) { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"EditDefaultQueue(event, '{QueueQueueIDScript}', '{QueueQueueNameScript}');\" title=\"{Language.ActionEditQueue}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">edit</i></a>", string.Empty, string.Empty, string.Empty, 0); }
                        else if(LicenseInfo.IsUserQueuesModuleLicensed & QueueIsUser) { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"EditUserQueue(event, '{QueueQueueIDScript}', '{QueueQueueNameScript}');\" title=\"{Language.ActionEditQueue}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">edit</i></a>", string.Empty, string.Empty, string.Empty, 0); }
                        else if(! LicenseInfo.IsAdminCenterModuleLicensed & QueueIsDefault) { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<i class=\"material-icons disabled\" style=\"display:none\" title=\"{Language.ActionEditQueueNoLicense}\">edit</i>", string.Empty, string.Empty, string.Empty, 0); }
                        else { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<i class=\"material-icons disabled\" style=\"display:none\" title=\"{Language.ActionEditQueueDisabled}\">edit</i>", string.Empty, string.Empty, string.Empty, 0); }

                        // Cloning also needs the matching CreateQueue check above to have returned
                        // OK. A licensed default or user queue whose check failed shows the
                        // no-license title, as do unlicensed default and user queues. Regular
                        // queues fall to the final generic disabled icon.
                        if(LicenseInfo.IsAdminCenterModuleLicensed & QueueIsDefault & EditDefault == PlugInInterface.Enums.RESULT.OK) { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"CloneDefaultQueue(event, '{QueueQueueIDScript}', '{QueueQueueNameScript}');\" title=\"{Language.ActionCloneQueue}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">add_to_photos</i></a>", string.Empty, string.Empty, string.Empty, 0); }
                        else if(LicenseInfo.IsUserQueuesModuleLicensed & QueueIsUser & EditUser == PlugInInterface.Enums.RESULT.OK) { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"CloneUserQueue(event, '{QueueQueueIDScript}', '{QueueQueueNameScript}');\" title=\"{Language.ActionCloneQueue}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">add_to_photos</i></a>", string.Empty, string.Empty, string.Empty, 0); }
                        else if(LicenseInfo.IsAdminCenterModuleLicensed & QueueIsDefault & EditDefault != PlugInInterface.Enums.RESULT.OK) { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<i class=\"material-icons disabled\" style=\"display:none\" title=\"{Language.ActionEditQueueNoLicense}\">add_to_photos</i>", string.Empty, string.Empty, string.Empty, 0); }
                        else if(LicenseInfo.IsUserQueuesModuleLicensed & QueueIsUser & EditUser != PlugInInterface.Enums.RESULT.OK) { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<i class=\"material-icons disabled\" style=\"display:none\" title=\"{Language.ActionEditQueueNoLicense}\">add_to_photos</i>", string.Empty, string.Empty, string.Empty, 0); }
                        else if(! LicenseInfo.IsAdminCenterModuleLicensed & QueueIsDefault) { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<i class=\"material-icons disabled\" style=\"display:none\" title=\"{Language.ActionEditQueueNoLicense}\">add_to_photos</i>", string.Empty, string.Empty, string.Empty, 0); }
                        else if(! LicenseInfo.IsUserQueuesModuleLicensed & QueueIsUser) { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<i class=\"material-icons disabled\" style=\"display:none\" title=\"{Language.ActionEditQueueNoLicense}\">add_to_photos</i>", string.Empty, string.Empty, string.Empty, 0); }
                        else { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<i class=\"material-icons disabled\" style=\"display:none\" title=\"{Language.ActionEditQueueDisabled}\">add_to_photos</i>", string.Empty, string.Empty, string.Empty, 0); }

                        // Default and user queues both call the same ImportQueue handler when
                        // their module is licensed. The disabled variants follow the same license
                        // split as the edit action.
                        if(LicenseInfo.IsAdminCenterModuleLicensed & QueueIsDefault) { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"ImportQueue(event, '{QueueQueueIDScript}', '{QueueQueueNameScript}');\" title=\"{Language.ActionImportQueue}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">folder</i></a>", string.Empty, string.Empty, string.Empty, 0); }
                        else if(LicenseInfo.IsUserQueuesModuleLicensed & QueueIsUser) { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"ImportQueue(event, '{QueueQueueIDScript}', '{QueueQueueNameScript}');\" title=\"{Language.ActionImportQueue}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">folder</i></a>", string.Empty, string.Empty, string.Empty, 0); }
                        else if(! LicenseInfo.IsAdminCenterModuleLicensed & QueueIsDefault) { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<i class=\"material-icons disabled\" style=\"display:none\" title=\"{Language.ActionEditQueueNoLicense}\">folder</i>", string.Empty, string.Empty, string.Empty, 0); }
                        else if(! LicenseInfo.IsUserQueuesModuleLicensed & QueueIsUser) { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<i class=\"material-icons disabled\" style=\"display:none\" title=\"{Language.ActionEditQueueNoLicense}\">folder</i>", string.Empty, string.Empty, string.Empty, 0); }
                        else { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<i class=\"material-icons disabled\" style=\"display:none\" title=\"{Language.ActionEditQueueDisabled}\">folder</i>", string.Empty, string.Empty, string.Empty, 0); }

                        // Export is offered for default and user queues regardless of license. The
                        // escaped queue ID is used both as the QueueID and as the download
                        // FileName.
                        if(QueueIsDefault | QueueIsUser) { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"event.stopPropagation(); location.href='/QueueController/Options/AdminCenter/QueueConfiguration.cfg?Action=DownloadDefaultQueueConfiguration&QueueID={Uri.EscapeDataString(QueueQueueID)}&FileName={Uri.EscapeDataString(QueueQueueID)}'\" title=\"{Language.ActionExportQueue}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">save</i></a>", string.Empty, string.Empty, string.Empty, 0); }
                        else { HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<i class=\"material-icons disabled\" style=\"display:none\" title=\"{Language.ActionEditQueueDisabled}\">save</i>", string.Empty, string.Empty, string.Empty, 0); }

                        // Every regular-row branch adds a delete link. The two booleans tell
                        // DeleteQueue the kind of queue: true,false for default, false,true for
                        // user, and false,false for any other queue.
                        if(QueueIsDefault){ HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"DeleteQueue(event, true, false, '{QueueQueueIDScript}', '{QueueQueueNameScript}', '{QueueListParametersScript}');\" title=\"{Language.ActionDeleteQueue}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">delete</i></a>", string.Empty, string.Empty, string.Empty, 0); }
                        else if(QueueIsUser){ HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"DeleteQueue(event, false, true, '{QueueQueueIDScript}', '{QueueQueueNameScript}', '{QueueListParametersScript}');\" title=\"{Language.ActionDeleteQueue}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">delete</i></a>", string.Empty, string.Empty, string.Empty, 0); }
                        else{ HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"DeleteQueue(event, false, false, '{QueueQueueIDScript}', '{QueueQueueNameScript}', '{QueueListParametersScript}');\" title=\"{Language.ActionDeleteQueue}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">delete</i></a>", string.Empty, string.Empty, string.Empty, 0); }
                    }
                    else if(QueueIsCallback)
                    {
                        // Callback rows use a fixed ID label instead of the favourite, avatar or
                        // ID text, with invalid taking precedence.
                        if(QueueIsInvalid) { HtmlBuilder.AddTableText(Language.HeaderID, QueueColorSet, string.Empty, string.Empty, Language.StringInvalid, string.Empty, string.Empty, string.Empty, 3); }
                        else { HtmlBuilder.AddTableText(Language.HeaderID, QueueColorSet, string.Empty, string.Empty, Language.StringCallback, string.Empty, string.Empty, string.Empty, 3); }
                        // QueueCallsLink is attribute-encoded once. The ID and name are
                        // data-escaped into the query string, and the visible name is
                        // HTML-encoded. Only the states Open and Paused add a Name cell.
                        if(QueueState == "Open") { HtmlBuilder.AddTableText(Language.HeaderName, QueueColorSet, string.Empty, string.Empty, $"<a href=\"{QueueCallsLink}?QueueID={Uri.EscapeDataString(QueueQueueID)}&QueueName={Uri.EscapeDataString(QueueQueueName)}\">{QueueQueueNameHtml}</a>", string.Empty, string.Empty, string.Empty, 0); }
                        else if(QueueState == "Paused") { HtmlBuilder.AddTableText(Language.HeaderName, QueueColorSet, string.Empty, string.Empty, $"<a href=\"{QueueCallsLink}?QueueID={Uri.EscapeDataString(QueueQueueID)}&QueueName={Uri.EscapeDataString(QueueQueueName)}\">{QueueQueueNameHtml} ({Language.StatusQueuePaused})</a>", string.Empty, string.Empty, string.Empty, 0); }
                        // An empty cell keeps the Numbers column filled for callback rows.
                        HtmlBuilder.AddTableText(Language.HeaderNumbers, QueueColorSet, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0);
                        // Callback rows always show the bare waiting count, ignoring QueueSize and
                        // the hide-size flag.
                        HtmlBuilder.AddTableText(Language.HeaderWaitingCalls, QueueColorSet, string.Empty, string.Empty, QueueCountWaiting.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderMaxWaitingTime, QueueColorSet, string.Empty, string.Empty, string.Format(new TimeSpanFormatter(), "{0:c7}", TimeSpan.FromSeconds(QueueMaxWaitingTime)), string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderActiveCalls, QueueColorSet, string.Empty, string.Empty, QueueCountActive.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderMaxActiveTime, QueueColorSet, string.Empty, string.Empty, string.Format(new TimeSpanFormatter(), "{0:c7}", TimeSpan.FromSeconds(QueueMaxCallingTime)), string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderCallbacks, QueueColorSet, string.Empty, string.Empty, QueueCountCallbacks.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderVoicemails, QueueColorSet, string.Empty, string.Empty, QueueCountVoicemails.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderLostCalls, QueueColorSet, string.Empty, string.Empty, QueueCountLost.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, string.Empty, 0);
                        // The three callback actions fire GET requests to Actions.html for this
                        // queue. Each shows a visible GIF next to a hidden material icon and stops
                        // the click from reaching the row action.
                        HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=PauseAllCallbacks&QueueID={Uri.EscapeDataString(QueueQueueID)}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{Language.ActionPauseAllCallbacks}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">pause_circle_filled</i><img src=\"/QueueController/Images/QueuePause.gif\" border=\"0\"></a>", string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=ResumeAllCallbacks&QueueID={Uri.EscapeDataString(QueueQueueID)}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{Language.ActionResumeAllCallbacks}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">play_circle_filled</i><img src=\"/QueueController/Images/QueueResume.gif\" border=\"0\"></a>", string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=RemoveAllCallbacks&QueueID={Uri.EscapeDataString(QueueQueueID)}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{Language.ActionRemoveAllCallbacks}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">remove_circle</i><img src=\"/QueueController/Images/QueueRemove.gif\" border=\"0\"></a>", string.Empty, string.Empty, string.Empty, 0);
                        // These three empty cells bring a callback row to six Actions cells in
                        // total.
                        HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0);
                    }
                    else if(QueueIsCampaign)
                    {
                        // Campaign rows use the same StringCallback label in the ID column as
                        // callback rows, with invalid taking precedence.
                        if(QueueIsInvalid) { HtmlBuilder.AddTableText(Language.HeaderID, QueueColorSet, string.Empty, string.Empty, Language.StringInvalid, string.Empty, string.Empty, string.Empty, 3); }
                        else { HtmlBuilder.AddTableText(Language.HeaderID, QueueColorSet, string.Empty, string.Empty, Language.StringCallback, string.Empty, string.Empty, string.Empty, 3); }
                        if(QueueState == "Open") { HtmlBuilder.AddTableText(Language.HeaderName, QueueColorSet, string.Empty, string.Empty, $"<a href=\"{QueueCallsLink}?QueueID={Uri.EscapeDataString(QueueQueueID)}&QueueName={Uri.EscapeDataString(QueueQueueName)}\">{QueueQueueNameHtml}</a>", string.Empty, string.Empty, string.Empty, 0); }
                        else if(QueueState == "Paused") { HtmlBuilder.AddTableText(Language.HeaderName, QueueColorSet, string.Empty, string.Empty, $"<a href=\"{QueueCallsLink}?QueueID={Uri.EscapeDataString(QueueQueueID)}&QueueName={Uri.EscapeDataString(QueueQueueName)}\">{QueueQueueNameHtml} ({Language.StatusQueuePaused})</a>", string.Empty, string.Empty, string.Empty, 0); }
                        HtmlBuilder.AddTableText(Language.HeaderNumbers, QueueColorSet, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0);
                        // For campaigns only the hide-size flag decides. QueueSize is shown as it
                        // is, with no int.MaxValue check as in regular rows.
                        if(QueueListHideSize) { HtmlBuilder.AddTableText(Language.HeaderWaitingCalls, QueueColorSet, string.Empty, string.Empty, QueueCountWaiting.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty,string.Empty, 0); }
                        else { HtmlBuilder.AddTableText(Language.HeaderWaitingCalls, QueueColorSet, string.Empty, string.Empty, $"{QueueCountWaiting}/{QueueSize}", string.Empty, string.Empty, string.Empty, 0); }
                        HtmlBuilder.AddTableText(Language.HeaderMaxWaitingTime, QueueColorSet, string.Empty, string.Empty, string.Format(new TimeSpanFormatter(), "{0:c7}", TimeSpan.FromSeconds(QueueMaxWaitingTime)), string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderActiveCalls, QueueColorSet, string.Empty, string.Empty, QueueCountActive.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderMaxActiveTime, QueueColorSet, string.Empty, string.Empty, string.Format(new TimeSpanFormatter(), "{0:c7}", TimeSpan.FromSeconds(QueueMaxCallingTime)), string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderCallbacks, QueueColorSet, string.Empty, string.Empty, QueueCountCallbacks.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderVoicemails, QueueColorSet, string.Empty, string.Empty, QueueCountVoicemails.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderLostCalls, QueueColorSet, string.Empty, string.Empty, QueueCountLost.ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, string.Empty, 0);
                        // Start, pause and end are sent as separate actions for this queue ID. No
                        // state check decides which of them are offered.
                        HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=StartCampaign&QueueID={Uri.EscapeDataString(QueueQueueID)}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{Language.ActionStartCampaign}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">play_circle_filled</i><img src=\"/QueueController/Images/QueueStart.gif\" border=\"0\"></a>", string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=PauseCampaign&QueueID={Uri.EscapeDataString(QueueQueueID)}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{Language.ActionPauseCampaign}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">pause_circle_filled</i><img src=\"/QueueController/Images/QueuePause.gif\" border=\"0\"></a>", string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, $"<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=EndCampaign&QueueID={Uri.EscapeDataString(QueueQueueID)}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{Language.ActionEndCampaign}\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">remove_circle</i><img src=\"/QueueController/Images/QueueRemove.gif\" border=\"0\"></a>", string.Empty, string.Empty, string.Empty, 0);
                        // As with callbacks, three empty cells bring the row to six Actions cells.
                        HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0);
                        HtmlBuilder.AddTableText(Language.HeaderActions, QueueColorSet, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0);
                    }

                    // Closes the current row. It must run after all of the row's cells are added
                    // and before the next row's first cell.
                    HtmlBuilder.RenderTableBodyLine();
                }

                // The order matters: the table is rendered, its Html is copied into the query, and
                // only then is the builder disposed.
                HtmlBuilder.Render();
                Query[Tagging] = HtmlBuilder.Html;
                HtmlBuilder.Dispose();
            }
            catch(TypeInitializationException Exception)
            {
                // A failed type initializer is traced and also recorded under error code ERR:00031
                // before it is rethrown. This catch must stay ahead of the general one, because
                // the compiler rejects a more specific catch placed after a catch for Exception.
                Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:QueueList", Exception);
                ErrorInfo.AddError("ERR:00031", Exception);
                throw;
            }
            catch(Exception Exception)
            {
                // Other exceptions are only traced. The bare throw rethrows the same exception
                // with its original stack trace.
                Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:QueueList", Exception);
                throw;
            }
            finally
            {
                // Runs on every exit path, so each enter on this thread is matched by a leave.
                Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:QueueList");
            }
        }

        /// <summary>
        /// Used wherever a value sits inside single quotes in a double-quoted onclick attribute. A
        /// null value becomes an empty string.
        /// </summary>
        private static string QueueListScriptText(string Value)
        {
            return HttpUtility.JavaScriptStringEncode(Value ?? string.Empty).Replace("\\\"", "\\u0022");
        }

        private static bool IsQueueListLink(string Value)
        {
            // A value that Uri.TryCreate cannot parse, including null, returns false without
            // throwing.
            return Uri.TryCreate(Value, UriKind.RelativeOrAbsolute, out var Link) && (! Link.IsAbsoluteUri || Link.Scheme == Uri.UriSchemeHttp || Link.Scheme == Uri.UriSchemeHttps);
        }
    }
}
