/*
 * Builds the HTML (or, for JSON requests, the serialized data) for a conference room's call list
 * and for its next-conference summary, and stores the result in the request dictionary under the
 * key passed as Tagging. Both renderers read the room number from Query["Number"], drop Number and
 * Name from ParametersQuery before BuildParameters runs, and fill an HtmlBuilder in a fixed order:
 * table name, headers, RenderTableHeader, one cell per column, RenderTableBodyLine, Render, then
 * Html. Call rows come from CallInfo.GetCalls, filtered by an OR expression over every number
 * NumberInfo returns for the room. Values placed into inline onclick handlers go through
 * EncodeConferenceScriptArgument. Exceptions are traced and rethrown, and thread enter and leave
 * tracing brackets each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;

using Trace;






using SharedExtensions;
using Extensions;

using PlugInInterface.Enums;

using PriviTro.EmbeddedResources;

namespace PriviTro
{
    public static partial class HtmlParser
    {
        /// <summary>
        /// Makes a value fit inside a single-quoted JavaScript argument within a double-quoted HTML
        /// attribute. A null value gives an empty string.
        /// </summary>
        private static String EncodeConferenceScriptArgument(String Value)
        {
            StringBuilder Builder = new StringBuilder();
            foreach (Char Character in Value ?? String.Empty)
            {
                if (Character == '\\' || Character == '\'' || Character == '"' || Character == '<' || Character == '>' || Character == '&' || Character < ' ' || Character == '\u2028' || Character == '\u2029')
                    Builder.AppendFormat("\\u{0:x4}", (Int32)Character);
                else
                    Builder.Append(Character);
            }
            return WebUtility.HtmlEncode(Builder.ToString());
        }
        /// <summary>
        /// Renders a one-row, one-column table with the room's next conference description. If no
        /// description is set, Query[Tagging] receives the Html of a builder that was never
        /// rendered.
        /// </summary>
        private static void ConferenceRoomSummary(String Tagging, Dictionary<String, String> Query, Dictionary<String, String> ParametersQuery)
        {
            Trace.Tracing.HtmlParser.EnterThreadEx(Gurock.SmartInspect.Level.Message, "QueueController::HtmlParser:ConferenceRoomSummary");
            try
            {
                try
                {
                    Trace.Tracing.HtmlParser.LogDictionary(Gurock.SmartInspect.Level.Verbose, "QueueController::HtmlParser:ConferenceRoomSummary:Query", Query);

                    // The indexer throws KeyNotFoundException when Number is absent, and the catch
                    // below traces and rethrows it.
                    String DialedNumber = Query["Number"];

                    Trace.Tracing.HtmlParser.LogString(Gurock.SmartInspect.Level.Verbose, "QueueController::HtmlParser:ConferenceRoomSummary:FilterValue", DialedNumber);

                    String FilterValue = String.Join(" Or ", NumberInfo.GetConferenceRoomNumbers(DialedNumber).Select((RoomNumber) => { String EscapedNumber = (RoomNumber ?? String.Empty).Replace("'", "''"); return "CalledNumber = '" + EscapedNumber + "' Or DestinationNumber = '" + EscapedNumber + "'"; }));

                    HtmlBuilder htmlBuilder = new HtmlBuilder();

                    if (!Query.TryGetValue("OwnName", out String OwnName))
                        OwnName = String.Empty;

                    // Number and Name are removed so that BuildParameters does not carry them into
                    // the parameters it builds from ParametersQuery.
                    ParametersQuery.Remove("Number");

                    ParametersQuery.Remove("Name");

                    HtmlParser.BuildParameters(Query, ParametersQuery);

                    // The description is HTML-encoded before it is added to the cell, because it
                    // is inserted into the markup as is.
                    String Description = (String)ConferenceInfo.GetConferenceRoomProperty(DialedNumber, "NextConferenceDescription", String.Empty, true);
                    if (!String.IsNullOrEmpty(Description))
                    {
                        htmlBuilder.SetTableName("ConferenceRoomSummary", Query);

                        htmlBuilder.AddTableHeader("Summary");

                        // A false result ends the method before Query[Tagging] is written, so that
                        // key keeps whatever value it already had.
                        if (!htmlBuilder.RenderTableHeader(Query, Tagging, true))
                            return;

                        htmlBuilder.AddTableText("Summary", string.Empty, string.Empty, string.Empty, WebUtility.HtmlEncode(Description));

                        htmlBuilder.RenderTableBodyLine();
                        htmlBuilder.Render();
                    }
                    
                    Query[Tagging] = htmlBuilder.Html;
                    htmlBuilder.Dispose();

                } catch (Exception Exception) {
                    Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:ConferenceRoom", Exception);
                    throw;
                }
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Gurock.SmartInspect.Level.Message, "QueueController::HtmlParser:ConferenceRoom");
            }
        }

        /// <summary>
        /// Lists every call in the conference room, either as JSON (headers or calls) or as an HTML
        /// table with one row per call and the action links this viewer may use.
        /// </summary>
        private static void ConferenceRoom(String Tagging, Dictionary<String, String> Query, Dictionary<String, String> ParametersQuery)
        {
            Trace.Tracing.HtmlParser.EnterThreadEx(Gurock.SmartInspect.Level.Message, "QueueController::HtmlParser:ConferenceRoom");
            try
            {
                try
                {
                    Trace.Tracing.HtmlParser.LogDictionary(Gurock.SmartInspect.Level.Verbose, "QueueController::HtmlParser:ConferenceRoom:Query", Query);

                    String DialedNumber = Query["Number"];

                    // Only the first number of the room's list is kept here. The filter below uses
                    // all of them.
                    String DialedNumberComplete = NumberInfo.GetConferenceRoomNumbers(DialedNumber).FirstOrDefault();

                    Trace.Tracing.HtmlParser.LogString(Gurock.SmartInspect.Level.Verbose, "QueueController::HtmlParser:ConferenceRoom:FilterValue", DialedNumber);

                    // Each room number matches on either called or destination number, and single
                    // quotes are doubled to suit DataTable filter syntax. For numbers 100 and
                    // +49100 this gives "CalledNumber = '100' Or DestinationNumber = '100' Or
                    // CalledNumber = '+49100' Or DestinationNumber = '+49100'".
                    String FilterValue = String.Join(" Or ", NumberInfo.GetConferenceRoomNumbers(DialedNumber).Select((RoomNumber) => { String EscapedNumber = (RoomNumber ?? String.Empty).Replace("'", "''"); return "CalledNumber = '" + EscapedNumber + "' Or DestinationNumber = '" + EscapedNumber + "'"; }));
                    
                    if (!Query.TryGetValue("ConferenceRoomSorter", out String Order))
                        Order = String.Empty;
                    
                    // IsJSON, Callback and ResultType must all be present, or the indexers throw.
                    // If ReturnHeaders is present but is not "1", neither JSON branch runs, and
                    // the method still returns at the IsJSON check with Query[Tagging] unchanged.
                    if (Query["IsJSON"] == "1" && Query.ContainsKey("ReturnHeaders") && Query["ReturnHeaders"] == "1")
                        Query[Tagging] = CallInfo.GetHeaders(CallType.VirtualConference, FilterValue, String.Empty, String.Empty, Order, FilterType.None, DialedNumber).ToJSON(Query["Callback"], Query["ResultType"]);

                    if (Query["IsJSON"] == "1" && !Query.ContainsKey("ReturnHeaders"))
                        Query[Tagging] = CallInfo.GetCalls(CallType.VirtualConference, FilterValue, String.Empty, String.Empty, Order, FilterType.None, DialedNumber).ToJSON(Query["Callback"], Query["ResultType"]);
                    
                    if (Query["IsJSON"] == "1")
                        return;
                    
                    HtmlBuilder htmlBuilder = new HtmlBuilder();

                    if (!Query.TryGetValue("OwnName", out String OwnName))
                        OwnName = String.Empty;

                    ParametersQuery.Remove("Number");

                    ParametersQuery.Remove("Name");

                    HtmlParser.BuildParameters(Query, ParametersQuery);

                    // Counts the action cells that will be shown, one for each of the three
                    // actions not hidden. It becomes the column span of the Actions header. For
                    // example, hiding only AddInfo gives 2.
                    Int32 hiddenCount = 0;

                    Boolean hideAddInfo = false;
                    Boolean hideRemoveCall = false;
                    Boolean hideEditPhonebook = false;
                    
                    
                    // An action is hidden only by the exact value "1". A missing key or any other
                    // value leaves the action visible.
                    if (Query.TryGetValue("ConferenceRoomHideAddInfo", out String Hide) && Hide == "1")
                        hideAddInfo = true;
                    else
                        hiddenCount++;

                    if (Query.TryGetValue("ConferenceRoomHideRemoveCall", out Hide) && Hide == "1")
                        hideRemoveCall = true;
                    else
                        hiddenCount++;

                    if (Query.TryGetValue("ConferenceRoomHideEditPhonebook", out Hide) && Hide == "1")
                        hideEditPhonebook = true;
                    else
                        hiddenCount++;

                    // Gathers the values of every query key that begins with
                    // ConferenceRoomHiddenColumns. Each value "1" through "6" stands for one
                    // header, in the order the headers are added below.
                    List<String> hiddenColumn = Query.Where((Parameter) => { return Parameter.Key.StartsWith("ConferenceRoomHiddenColumns"); }).Select((Parameter) => { return Parameter.Value; }).ToList();
                    
                    htmlBuilder.SetTableName("ConferenceRoom", Query);

                    if (!hiddenColumn.Contains("1")) htmlBuilder.AddTableHeader(Language.HeaderCallingParty);
                    if (!hiddenColumn.Contains("2")) htmlBuilder.AddTableHeader(Language.HeaderStatus);
                    if (!hiddenColumn.Contains("3")) htmlBuilder.AddTableHeader(Language.HeaderStarted);
                    if (!hiddenColumn.Contains("4")) htmlBuilder.AddTableHeader(Language.HeaderDuration);
                    if (!hiddenColumn.Contains("5")) htmlBuilder.AddTableHeader(Language.HeaderCallID);
                    if (!hiddenColumn.Contains("6")) htmlBuilder.AddTableHeader(Language.HeaderActions, hiddenCount);

                    if (!htmlBuilder.RenderTableHeader(Query, Tagging, true))
                        return;

                    // Without conferencing authentication, or for a local request, the viewer may
                    // cancel connected calls. Query["IsLocal"] must be present.
                    Boolean OwnAuthenticatedGroupsRoom = !SecurityInfo.ConferencingAuthenticationEnabled || Query["IsLocal"] == "1"; 

                    // With authentication on, a non-local request gets rights only through its
                    // group string. Global conference admin or admin of this room grants them, and
                    // a user entry of this room leaves them off. If no group matches, the value
                    // stays false. The checks are substring tests on the raw AuthenticatedGroups
                    // value.
                    if (SecurityInfo.ConferencingAuthenticationEnabled && Query.ContainsKey("AuthenticatedGroups") && Query["IsLocal"] == "0")
                    {
                        if (Query["AuthenticatedGroups"].Contains(GroupInfo.ConferenceAdministrator.Key))
                            OwnAuthenticatedGroupsRoom = true;
                        else if (Query["AuthenticatedGroups"].Contains(String.Format(GroupInfo.ConferenceAdministratorPrefix, DialedNumber)))
                            OwnAuthenticatedGroupsRoom = true;
                        else if (Query["AuthenticatedGroups"].Contains(String.Format(GroupInfo.ConferenceUserPrefix, DialedNumber)))
                            OwnAuthenticatedGroupsRoom = false;
                    }

                    // The same query as the JSON path runs again. Any failed row aborts the whole
                    // table, because the per-row catch rethrows.
                    foreach(DataRow Row in CallInfo.GetCalls(CallType.VirtualConference, FilterValue, String.Empty, String.Empty, Order, FilterType.None, DialedNumber).Rows)
                    {
                        try
                        {
                            // CallKey stays empty, so every handler below receives an empty first
                            // argument.
                            var CallKey = String.Empty;

                            var CallID  = Row["CallID"].ToString();
                            // These direct casts throw InvalidCastException when a column holds
                            // DBNull, so Name and Number are never null past this point.
                            var Name    = (String)Row["OriginationName"];
                            var Number  = (String)Row["OriginationNumber"];

                            var State           = Row["State"].ToString();
                            var ConferenceState = (String)Row["StateConference"];
                            var StartTime       = (DateTime)Row["StartTime"];
                            var Duration        = (Double)Row["Duration"];

                            var IsIncoming                  = (Boolean)Row["IsIncoming"];
                            var IsVirtualConferencePlanned  = (Boolean)Row["IsVirtualConferencePlanned"];
                            var IsConnected                 = (Boolean)Row["IsConnected"];
                            var IsDisconnected              = (Boolean)Row["IsDisconnected"];
                            var IsCallInfoAdded             = (Boolean)Row["IsCallInfoAdded"];

                            var ColorSet = "ColorSetVirtualConference";

                            // OnHold is tested before any conference state, so a held call always
                            // shows as on hold. Values that match no branch are shown as they are.
                            if (State == "OnHold")
                                State = Language.StatusCallOnHold;

                            else if (ConferenceState.StartsWith("EnterPIN"))
                            {
                                // The digits after EnterPIN give the attempt count, for example
                                // EnterPIN3 gives 3. A missing or non-numeric suffix leaves
                                // TryCount at 0.
                                Int32.TryParse(ConferenceState.Replace("EnterPIN", String.Empty), out Int32 TryCount);

                                // Counts below 2 show the plain entering-PIN text. From 2 up, the
                                // try text is appended and formatted with the count.
                                State = TryCount < 2 ? Language.StatusConferenceEnteringPIN : String.Format(Language.StatusConferenceEnteringPIN + Language.StatusConferenceEnteringPINTry, TryCount);
                            }
                            else if (ConferenceState == "Announcement")
                                State = Language.StatusConferencePlayingAnnouncement;

                            else if (ConferenceState == "Connected")
                                State = Language.StatusConferenceConnected;
                            else if (ConferenceState == "ConnectedListenOnly")
                                State = Language.StatusConferenceConnectedListenOnly;
                            else if (ConferenceState == "ConnectedModerator")
                                State = Language.StatusConferenceConnectedModerator;
                            else if (ConferenceState == "WaitingForModerator")
                                State = Language.StatusConferenceWaitingForModerator;
                            else if (ConferenceState == "Planned")
                                State = Language.StatusConferencePlanned;
                            else if (ConferenceState == "Ended")
                                State = Language.StatusConferencePlanned;
                            else if (State == "Connecting")
                                State = Language.StatusCallConnecting;
                            else if (State == "Connected")
                                State = Language.StatusCallConnected;
                            else if (State == "Transferred")
                                State = Language.StatusCallTransferred;
                            else if (State == "Disconnected")
                                State = Language.StatusCallDisconnected;

                            // A planned attendee has no live call, so the Call ID column shows
                            // "-". That same "-" is what the action links below would carry.
                            if (ConferenceState == "Planned"  & IsVirtualConferencePlanned)
                            {
                                CallID = "-";
                                ColorSet = "ColorSetVirtualConferencePlanned";
                            }

                            // Tested after the planned case, so a disconnected row always gets the
                            // inactive color set.
                            if (IsDisconnected)
                                ColorSet = "ColorSetInactiveConnection";

                            var HtmlName    = WebUtility.HtmlEncode(Name);
                            var HtmlNumber  = WebUtility.HtmlEncode(Number);
                            // These script-encoded values are for onclick arguments only. The
                            // plain HtmlName and HtmlNumber are used in visible text and hrefs.
                            var ScriptName      = EncodeConferenceScriptArgument(Name);
                            var ScriptNumber    = EncodeConferenceScriptArgument(Number);
                            var ScriptOwnName   = EncodeConferenceScriptArgument(OwnName);

                            // Four cases: name with linked number in brackets, name alone, linked
                            // number alone, or an empty cell. The link is the number appended to
                            // DialHandler.
                            if (Name != String.Empty && Number != String.Empty)
                                htmlBuilder.AddTableText(Language.HeaderCallingParty, ColorSet, String.Empty, String.Empty, HtmlName + " <a href=\"" + VelvodexWareVersion.DialHandler + HtmlNumber + "\">[" + HtmlNumber + "]</a>");
                            else if (Name != String.Empty && Number == String.Empty)
                                htmlBuilder.AddTableText(Language.HeaderCallingParty, ColorSet, String.Empty, String.Empty, HtmlName);
                            else if (Name == String.Empty && Number != String.Empty)
                                htmlBuilder.AddTableText(Language.HeaderCallingParty, ColorSet, String.Empty, String.Empty, "<a href=\"" + VelvodexWareVersion.DialHandler + HtmlNumber + "\">" + HtmlNumber + "</a>");
                            else
                                htmlBuilder.AddTableText(Language.HeaderCallingParty, ColorSet, String.Empty, String.Empty, String.Empty);

                            htmlBuilder.AddTableText(Language.HeaderStatus, ColorSet, String.Empty, String.Empty, State);

                            // The "T" format gives the long time pattern of the current culture.
                            // DateTime.MinValue marks an unknown start and shows "-".
                            htmlBuilder.AddTableText(Language.HeaderStarted, ColorSet, String.Empty, String.Empty, (StartTime != DateTime.MinValue) ? String.Format("{0:T}", StartTime) : "-");

                            // Duration is in seconds and is formatted through TimeSpanFormatter
                            // with the c7 specifier. A zero duration shows "-".
                            htmlBuilder.AddTableText(Language.HeaderDuration, ColorSet, String.Empty, String.Empty, (Duration != 0d) ? String.Format((IFormatProvider)new TimeSpanFormatter(), "{0:c7}", TimeSpan.FromSeconds(Duration)) : "-");

                            htmlBuilder.AddTableText(Language.HeaderCallID, ColorSet, String.Empty, String.Empty, (CallID));

                            // Three add-info variants: available-info icon when the CallInfo
                            // database is open and info already exists, plain add icon when the
                            // database is open, and a disabled icon with no link otherwise.
                            if (!hideAddInfo)
                            {
                                if (Database.GetConnectionState(DatabaseConnectionType.CallInfo).HasFlag(ConnectionState.Open) & IsCallInfoAdded)
                                    htmlBuilder.AddTableText(Language.HeaderActions, ColorSet, String.Empty, String.Empty, "<a href=\"#\" onclick=\"AddCallInfo('" + CallKey + "', '" + CallID + "', '" + ScriptNumber + "', '" + ScriptOwnName + "', event);event.stopPropagation();return false;\" title=\"" + Language.ActionAddCallInfo + "\"><i class=\"material-icons active\" style=\"display:none\">speaker_notes</i><img src=\"/QueueController/Images/CallAddInfoAvailable.gif\" border=\"0\"></a>");
                                else if (Database.GetConnectionState(DatabaseConnectionType.CallInfo).HasFlag(ConnectionState.Open))
                                    htmlBuilder.AddTableText(Language.HeaderActions, ColorSet, String.Empty, String.Empty, "<a href=\"#\" onclick=\"AddCallInfo('" + CallKey + "', '" + CallID + "', '" + ScriptNumber + "', '" + ScriptOwnName + "', event);event.stopPropagation();return false;\" title=\"" + Language.ActionAddCallInfo + "\"><i class=\"material-icons mdl-button--primary disabled\" style=\"display:none\">speaker_notes</i><img src=\"/QueueController/Images/CallAddInfo.gif\" border=\"0\"></a>");
                                else
                                    htmlBuilder.AddTableText(Language.HeaderActions, ColorSet, String.Empty, String.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionAddCallInfoDisabled + "\">speaker_notes</i><img src=\"/QueueController/Images/CallAddInfoDisabled.gif\" border=\"0\" title=\"" + Language.ActionAddCallInfoDisabled + "\">");
                            }

                            if (!hideEditPhonebook)
                            {
                                // Adding to the phonebook is offered only for incoming calls with
                                // a number whose name is empty or begins with "+".
                                if (IsIncoming && (Name == String.Empty || Name.StartsWith("+")) && Number != String.Empty)
                                    htmlBuilder.AddTableText(Language.HeaderActions, ColorSet, String.Empty, String.Empty, "<a href=\"#\" onclick=\"EditPhonebook('" + CallKey + "', '" + CallID + "', '" + ScriptName + "', '" + ScriptNumber + "', '" + Language.StringConferenceAddToPhonebook + "', '" + Language.StringHtmlSave + "', '" + Language.StringHtmlCancel + "', event);return false;\" title=\"" + Language.ActionEditPhonebook + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">edit</i><img src=\"/QueueController/Options/Conferencing/Images/ConferenceEdit.gif\" border=\"0\"></a>");
                                else
                                    htmlBuilder.AddTableText(Language.HeaderActions, ColorSet, String.Empty, String.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionEditPhonebookDisabled + "\">edit</i><img src=\"/QueueController/Options/Conferencing/Images/ConferenceEditDisabled.gif\" border=\"0\" title=\"" + Language.ActionEditPhonebookDisabled + "\"></a>");
                            }                            
                            
                            if (!hideRemoveCall)
                            {
                                // The order of these checks matters. A connected call can be
                                // cancelled by a viewer with room rights. Any disconnected,
                                // unplanned row can be removed by anyone. Planned attendees and
                                // all other rows get a disabled icon, with a message that differs
                                // for viewers who hold rights.
                                if (OwnAuthenticatedGroupsRoom & IsConnected)
                                    htmlBuilder.AddTableText(Language.HeaderActions, ColorSet, String.Empty, String.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=RemoveGlobal&CallID=" + CallID + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Language.ActionCancelCall + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">cancel</i><img src=\"/QueueController/Images/CallCancel.gif\" border=\"0\"></a>");
                                else if (IsDisconnected & !IsVirtualConferencePlanned)
                                    htmlBuilder.AddTableText(Language.HeaderActions, ColorSet, String.Empty, String.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=RemoveGlobal&CallID=" + CallID + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Language.ActionRemoveCall + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">cancel</i><img src=\"/QueueController/Images/CallCancel.gif\" border=\"0\"></a>");
                                else if (OwnAuthenticatedGroupsRoom & IsVirtualConferencePlanned)
                                    htmlBuilder.AddTableText(Language.HeaderActions, ColorSet, String.Empty, String.Empty, "<i class=\"material-icons disabled\" style=\"display:none\">cancel</i><img src=\"/QueueController/Images/CallCancelDisabled.gif\" border=\"0\" title=\"" + Language.ActionRemoveAttendeeDisabled + "\">");
                                else
                                    htmlBuilder.AddTableText(Language.HeaderActions, ColorSet, String.Empty, String.Empty, "<i class=\"material-icons disabled\" style=\"display:none\">cancel</i><img src=\"/QueueController/Images/CallCancelDisabled.gif\" border=\"0\" title=\"" + Language.ActionRemoveCallDisabled + "\">");
                            }

                            
                            
                            // Every cell added for this row, including each action cell under the
                            // shared Actions header, is written out as one table row.
                            htmlBuilder.RenderTableBodyLine();

                        } catch (Exception Exception) {
                            Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:ConferenceRoom", Exception);
                            throw;
                        }
                    }

                    // Render runs after all rows are added, and only then does Html hold the
                    // complete table for Query[Tagging].
                    htmlBuilder.Render();

                    Query[Tagging] = htmlBuilder.Html;
                    htmlBuilder.Dispose();
                }
                catch (Exception Exception)
                {
                    Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:ConferenceRoom", Exception);
                    throw;
                }
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Gurock.SmartInspect.Level.Message, "QueueController::HtmlParser:ConferenceRoom");
            }
        }
    }
}
