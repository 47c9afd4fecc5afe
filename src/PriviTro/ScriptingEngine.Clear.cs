/*
 * Winds up a queued call: it reads the call's current status, picks one clean-up branch by that
 * status, and writes the end of the call through QueueInfo.SetCallProperty. Display fields go to
 * the live call entry (CallID) and end date, duration and final state go to its detail record
 * (CDRCallID). Per-status timeout parameters decide whether the entry is hidden at once, kept
 * until midnight or left with its configured delay, and some branches also end the PBX call. After
 * the switch, users found through the call's pickup destination are told pickup is finished, the
 * destination is cleared, an optional trace is sent and NextAction is set to Finished.
 */
using System;
using System.Linq;
using System.Data;

using SharedExtensions;

using PriviTro.ExternalDevicesInterop;

using PlugInInterface;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;

namespace PriviTro
{
    public partial class ScriptingEngine
    {
        /// <summary>
        /// Works entirely from instance state shared with the rest of the engine (Call, QueueID,
        /// CallID, CDRCallID, Parameters, ReturnValue) and reports its outcome only through call
        /// properties and NextAction.
        /// </summary>
        private void BlockClear()
        {
            // A missing status comes back as string.Empty and so falls to the default branch; the
            // case labels below are matched exactly and case-sensitively.
            string callStatus = (string)QueueInfo.GetCallProperty(this.Call, QueueID, CallID, "Status", string.Empty, true);
            // Whole seconds since StartTime, truncated by the int cast: a start at 10:00:00 read
            // at 10:02:30.7 gives 150. If StartTime is missing, its default is DateTime.Now, so
            // the result is about 0. Each branch stores this value in CDRCustom2.
            int callTimetotal = (int)DateTime.Now.Subtract((DateTime)QueueInfo.GetCallProperty(this.Call, QueueID, CallID, "StartTime", DateTime.Now, true)).TotalSeconds;

            LogString("Call status: " + callStatus, false);

            switch (callStatus)
            {
                case "Disconnected":
                    // ReturnValue only selects the wording of the log line; the property updates
                    // that follow are the same for all three messages.
                    if (ReturnValue == 44)
                        LogString(true, "Call " + CallIdentifier + " will be removed from queue " + QueueIdentifier + ", queue size exceeded. Removing call from queue in " + this.Parameters["DisconnectTimeout"] + " seconds", false);
                    else if (ReturnValue == 70)
                        LogString(true, "Call " + CallIdentifier + " will be removed from queue " + QueueIdentifier + ", queue is closed. Removing call from queue in " + this.Parameters["DisconnectTimeout"] + " seconds", false);
                    else
                        LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " has been disconnected. Removing call from queue in " + this.Parameters["DisconnectTimeout"] + " seconds", false);
                    // Writes the configured connected name and the engine's suffix onto the call
                    // entry and switches its style sheet to ColorSetInactiveConnection.
                    QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "ConnectedName", this.Parameters["ConnectedName"], null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "ConnectedNameSuffix", this.ConnectedNameSuffix, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "StyleSheet", "ColorSetInactiveConnection", null, true);
                    // These go to CDRCallID rather than CallID, so end date, duration and final
                    // state land on the detail record while the display fields stay on the call
                    // entry.
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDREndDate", DateTime.Now, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRCustom2", callTimetotal, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRState", "Disconnected", null, true);
                    // A timeout of "-1" removes the entry at once by flagging it deleted and
                    // invisible. The comparison is an exact string match, so values such as " -1"
                    // fall through and only appear in the log text.
                    if (this.Parameters["DisconnectTimeout"] == "-1")
                    {
                        QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "IsDeleted", true, null, true);
                        QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "IsVisible", false, null, true);
                    }
                    // "-2" keeps the entry until the next midnight: the stored DisconnectTimeout
                    // is the seconds left in today, e.g. at 22:30:00 it is 5400. Any other value
                    // is used only in the log message and is not written onto the call here.
                    if (this.Parameters["DisconnectTimeout"] == "-2")
                        QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "DisconnectTimeout", (int)DateTime.Today.AddDays(1).Subtract(DateTime.Now).TotalSeconds, null, true);
                    // Only the exact value "1" triggers activation, and this is the only branch
                    // that calls TryActivateCall.
                    if (this.Parameters["ActivateCallOnExit"] == "1")
                        TryActivateCall();
                    break;
                // Uses the same "-1"/"-2" handling as the Disconnected branch but reads
                // AbortTimeout, and unlike Disconnected it ends the PBX call with normal call
                // clearing.
                case "Aborted":
                    LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " has been aborted. Removing call from queue in " + this.Parameters["AbortTimeout"] + " seconds. Terminating call.", false);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "StyleSheet", "ColorSetInactiveConnection", null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRState", "Aborted", null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDREndDate", DateTime.Now, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRCustom2", callTimetotal, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRState", "Disconnected", null, true);
                    if (this.Parameters["AbortTimeout"] == "-1")
                    {
                        QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "IsDeleted", true, null, true);
                        QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "IsVisible", false, null, true);
                    }
                    if (this.Parameters["AbortTimeout"] == "-2")
                        QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "AbortTimeout", (int)DateTime.Today.AddDays(1).Subtract(DateTime.Now).TotalSeconds, null, true);
                    TryTerminateCall(IpPbxSrv.PBXResult.PBXCallTermNormalCallClearing);
                    break;
                // A lost call is not terminated here; besides closing the detail record it adds a
                // group-info entry for this CallID under the queue controller hotlines user name,
                // then applies the LostTimeout rules.
                case "Lost":
                    LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " has been lost. Removing call from queue in " + this.Parameters["LostTimeout"] + " seconds", false);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRState", "Lost", null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDREndDate", DateTime.Now, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRCustom2", callTimetotal, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRState", "Disconnected", null, true);
                    Database.SetGroupsInfo(String.Empty, UserInfo.QueueControllerHotlinesUserName, String.Empty, "lost call created", 0, PostProcessingCause.None, CallID, null, "", "", null);
                    if (this.Parameters["LostTimeout"] == "-1")
                    {
                        QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "IsDeleted", true, null, true);
                        QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "IsVisible", false, null, true);
                    }
                    if (this.Parameters["LostTimeout"] == "-2")
                        QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "LostTimeout", (int)DateTime.Today.AddDays(1).Subtract(DateTime.Now).TotalSeconds, null, true);
                    break;
                // Both statuses share this branch, and it rewrites Status to VoicemailFinished
                // with an empty suffix, so an entry that reaches this block again is already in
                // the finished state.
                case "Voicemail":
                case "VoicemailFinished":
                    LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " has been connected to voicemail. Removing call from queue in " + this.Parameters["VoicemailTimeout"] + " seconds. Terminating call.", false);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "Status", "VoicemailFinished", null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "StatusSuffix", "", null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "ConnectedName", this.Parameters["ConnectedName"], null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDREndDate", DateTime.Now, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRCustom2", callTimetotal, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRState", "Disconnected", null, true);
                    if (this.Parameters["VoicemailTimeout"] == "-1")
                    {
                        QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "IsDeleted", true, null, true);
                        QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "IsVisible", false, null, true);
                    }
                    if (this.Parameters["VoicemailTimeout"] == "-2")
                        QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "VoicemailTimeout", (int)DateTime.Today.AddDays(1).Subtract(DateTime.Now).TotalSeconds, null, true);
                    TryTerminateCall(IpPbxSrv.PBXResult.PBXCallTermNormalCallClearing);
                    break;
                // Callback statuses leave the entry in the queue: IsDeleted and IsVisible are not
                // touched and no timeout parameter is read, only the detail record is closed.
                case "Callback requested":
                case "Callback":
                case "Custom callback":
                    LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " has requested a callback. Leave call in queue. Terminating call", false);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDREndDate", DateTime.Now, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRCustom2", callTimetotal, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRState", "Disconnected", null, true);
                    // "Custom callback" closes the record but leaves the PBX call running; the
                    // other two callback statuses terminate it.
                    if (callStatus != "Custom callback")
                        TryTerminateCall(IpPbxSrv.PBXResult.PBXCallTermNormalCallClearing);
                    break;
                // Cancelled, Deflected and unexpected statuses delete and hide the entry at once
                // without consulting any timeout parameter; of these three, only Cancelled
                // terminates the PBX call.
                case "Cancelled":
                    LogString(true, "Call " + CallIdentifier + " will be removed from queue " + QueueIdentifier + ". Terminating call.", false);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "StyleSheet", "ColorSetInactiveConnection", null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDREndDate", DateTime.Now, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRCustom2", callTimetotal, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRState", "Disconnected", null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "IsDeleted", true, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "IsVisible", false, null, true);
                    TryTerminateCall(IpPbxSrv.PBXResult.PBXCallTermNormalCallClearing);
                    break;
                case "Deflected":
                    LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " has been deflected. Removing call from queue.", false);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "StyleSheet", "ColorSetInactiveConnection", null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDREndDate", DateTime.Now, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRCustom2", callTimetotal, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRState", "Disconnected", null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "IsDeleted", true, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "IsVisible", false, null, true);
                    break;
                // Any status not listed above lands here, including the empty string returned when
                // Status is missing.
                default:
                    LogString(true, "Call " + CallIdentifier + " will be removed from queue " + QueueIdentifier + ", unexpected state." , false);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "StyleSheet", "ColorSetInactiveConnection", null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDREndDate", DateTime.Now, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRCustom2", callTimetotal, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CDRCallID, "CDRState", "Disconnected", null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "IsDeleted", true, null, true);
                    QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "IsVisible", false, null, true);
                    break;
            }

            // Pickup clean-up runs after the switch, whatever the status was.
            string pickupDestination = (string)QueueInfo.GetCallProperty(this.Call, QueueID, CallID, "PickupDestination", string.Empty, true);
            PlugInEntry pbxPlugIn;
            // The success result is not checked; pbxPlugIn is handed as returned to the base-name
            // lookup, the user query and each SetPostProcessing call that follows, and every row
            // of the query gets a PickupFinished post-processing cause.
            PlugInInfo.TryGetPbxPlugInFromUserName(pickupDestination, out pbxPlugIn);
            // Tell group members that pickup is finished.
            foreach (DataRow R in UserInfo.GetUsers(UserInfo.GetUserBaseName(pickupDestination, pbxPlugIn), FilterType.Number, string.Empty, string.Empty, string.Empty, string.Empty, false, false, pbxPlugIn).Rows)
                UserInfo.SetPostProcessing((string)R["VirtualName"], string.Empty, 0, PostProcessingCause.PickupFinished, string.Empty, true, pbxPlugIn);

            // Clearing PickupDestination after the notification means a later read of this call
            // finds no destination left to notify.
            QueueInfo.SetCallProperty(this.Call, QueueID, CallID, "PickupDestination", string.Empty, null, true);

            // SendTrace runs only when SendTraceOnEnd is neither zero nor empty as IsZeroOrEmpty
            // judges it.
            if (!this.Parameters["SendTraceOnEnd"].IsZeroOrEmpty()) SendTrace();

            // Set last, after all property writes, the pickup notice and the optional trace have
            // been made.
            this.NextAction = Action.Finished;
        }
    }
}
