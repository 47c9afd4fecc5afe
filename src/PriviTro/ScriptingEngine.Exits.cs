using System;
using System.Linq;
using Extensions;
using IpPbxSrv;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using PriviTro.EmbeddedResources;
using SharedExtensions;

namespace PriviTro
{
    public partial class ScriptingEngine
    {
        #region Blocks

        /// <summary>Waits until the connected call has ended, records the agents' last activity and post-processing, and clears.</summary>
        void BlockWaitForDisconnect()
        {
            LogString("Call " + CallIdentifier + " from queue " + QueueIdentifier + " is connected, waiting for the call to end", false);
            PbxCall.WaitForDisconnect();
            LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " has ended", true);
            foreach (var Entry in CurrentDestination?.ConnectedDestinationEntries ?? new DestinationEntries())
            {
                var PostProcessingTime = CurrentDestination.DestinationSet.PostProcessingTime;
                if (Entry.RemoteServer != null)
                {
                    RemoteInfo.SetRemoteLastActivity(Entry.RemoteServer, Entry.Name);
                    if (PostProcessingTime > 0) { RemoteInfo.SetRemotePostProcessingTime(Entry.RemoteServer, Entry.Name, PostProcessingTime, PostProcessingCause.CallRouting, CallID, null, true, "Call Routing"); }
                }
                else if (UserInfo.ContainsUserName(Entry.Name, Entry.PlugIn))
                {
                    UserInfo.SetLastActivity(Entry.Name, Entry.InternalNumber, true, Entry.PlugIn);
                    if (PostProcessingTime > 0) { UserInfo.SetPostProcessingTime(Entry.Name, string.Empty, PostProcessingTime, PostProcessingCause.CallRouting, CallID, string.Empty, true, "Call Routing", string.Empty, Entry.PlugIn); }
                }
            }
            if (ConnectedNameSuffixAfterDisconnect != string.Empty) { ConnectedNameSuffix = ConnectedNameSuffixAfterDisconnect; }
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Disconnected", null, true);
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusDisconnected, null, true);
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty, null, true);
            NextAction = Action.Clear;
        }

        void BlockLoggedOff()
        {
            LeaveQueue("all destinations are logged off", Language.StatusDestinationOffline, MailNotifications.LoggedOff);
        }

        void BlockClosed()
        {
            LeaveQueue("the queue is closed", Language.StatusQueueClosed, MailNotifications.Closed);
        }

        void BlockQueueVoicemail()
        {
            LeaveQueue("no destination took the call", ReturnValue == 45 ? Language.StatusDestinationBusy : Language.StatusDisconnected, MailNotifications.NotConnected);
        }

        void BlockDefaultVoicemail() => BlockQueueVoicemail();

        /// <summary>
        /// The call leaves the queue without having been connected and goes back to the script
        /// with its return value; the notification's mail is sent.
        /// </summary>
        void LeaveQueue(string Reason, string Display, MailNotifications Notification)
        {
            LogString("Call " + CallIdentifier + " leaves queue " + QueueIdentifier + ", " + Reason, false);
            Parameters["ConnectedName"] = Display;
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Disconnected", null, true);
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusDisconnected, null, true);
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty, null, true);
            CheckSituationAndSendMail(false, Notification);
            NextAction = Action.Clear;
        }

        /// <summary>The script (or the destination's) has the call now: the queue's part and the CDR end here.</summary>
        void BlockEnd()
        {
            LogString("Call " + CallIdentifier + " leaves queue " + QueueIdentifier + " to the call routing", false);
            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDREndDate", DateTime.Now, null, true);
            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Disconnected", null, true);
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "IsDeleted", true, null, true);
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "IsVisible", false, null, true);
            NextAction = Action.Finished;
        }

        #endregion

        #region Destinations

        /// <summary>
        /// Checks the entries of a destination: selects those the set alerts (the available ones,
        /// with FreeAndBusy also the busy ones, with All every one), counts the set's available
        /// members and clears AllDestinationsLoggedOff / AllDestinationsBusy when an entry is
        /// logged on / available. Returns the best LoginStateValues found.
        /// </summary>
        int CheckLogonState(DestinationSet DestinationSet, Destination Destination)
        {
            Destination.SelectedDestinationEntries.Clear();
            var Result = LoginStateValues.Unknown;
            foreach (var Entry in Destination)
            {
                var State = GetLoginState(Destination, Entry, Entry.StateCheckingMode != StateCheckingModes.Unknown ? Entry.StateCheckingMode : DestinationSet.StateCheckingMode);
                if (State != LoginStateValues.Offline) { Parameters["AllDestinationsLoggedOff"] = "0"; }
                if (State == LoginStateValues.Online) { Parameters["AllDestinationsBusy"] = "0"; DestinationSet.FreeMembers = (DestinationSet.FreeMembers ?? 0) + 1; }
                if (DestinationSet.Alerting == AlertingType.All || State == LoginStateValues.Online || State == LoginStateValues.Busy && DestinationSet.Alerting == AlertingType.FreeAndBusy) { Destination.SelectedDestinationEntries.AddBase(Entry); }
                Result = new[] { LoginStateValues.Online, LoginStateValues.Busy, LoginStateValues.Offline }.FirstOrDefault(Value => Value == State || Value == Result);
            }
            LogString(true, $"Log on state of {Destination.Name} ({Destination.DialedNumber}): {Result}");
            return (int)Result;
        }

        /// <summary>
        /// The state of one entry as the mode checks it. Numbers whose state this server does not
        /// know (external, remote) and the Always and Pickup modes count as available; a group
        /// has the best state of its members; a user's state is asked from the PBX, and a user in
        /// post-processing is busy.
        /// </summary>
        LoginStateValues GetLoginState(Destination Destination, DestinationEntry Entry, StateCheckingModes Mode)
        {
            if (Entry.NumberType == NumberTypes.Group)
            {
                var States = Destination.ResolveGroup(Entry).Select(Member => GetLoginState(Destination, Member, Mode)).ToList();
                return States.Contains(LoginStateValues.Online) ? LoginStateValues.Online : States.Contains(LoginStateValues.Busy) ? LoginStateValues.Busy : LoginStateValues.Offline;
            }
            if (Entry.NumberType != NumberTypes.User || Mode.IsOneOf(StateCheckingModes.Always, StateCheckingModes.AlwaysButExitOnLoggedOff, StateCheckingModes.Pickup))
                return LoginStateValues.Online;
            var State = PlugInEntry.IsNullOrDefault(Entry.PlugIn) ? UserInfo.SetState(Entry.Name, null, out _, out _) : UserInfo.GetResultingState(Entry.Name, out _, true, Entry.PlugIn);
            if (State.IsOneOf(UserStateEx.UserStateUnavailable, UserStateEx.UserStateLoggedOff))
                return LoginStateValues.Offline;
            var Available = Mode == StateCheckingModes.Logged
                || State == UserStateEx.UserStateLoggedOn && !UserInfo.GetPostProcessing(Entry.Name, Entry.InternalNumber, Entry.PlugIn)
                || Mode == StateCheckingModes.StrictWithAlerting && State == UserStateEx.UserStateAlerting
                || Mode == StateCheckingModes.StrictWithInternalCalls && State == UserStateEx.UserStateSpeakingInternal
                || Mode == StateCheckingModes.StrictWithExternalCalls && State == UserStateEx.UserStateSpeakingExternal
                || Mode == StateCheckingModes.StrictWithAwayOrDoNotDisturb && State.IsOneOf(UserStateEx.UserStateAway, UserStateEx.UserStateDoNotDisturb);
            return Available ? LoginStateValues.Online : LoginStateValues.Busy;
        }

        /// <summary>
        /// Counts an unanswered delivery to the user; when the count reaches the set's limit
        /// (LogOffOnNTimeOuts), the user is logged off from the queue's groups, the count starts
        /// again and the AutoLogOff mail is sent.
        /// </summary>
        void CheckMembersToLogOff(AutoLogOffModes AutoLogOff, DestinationEntry Entry)
        {
            if (AutoLogOff == AutoLogOffModes.DoNotLogOff || Entry.RemoteServer != null)
                return;
            var Attempts = (int)UserInfo.GetUserProperty(Entry.Name, "DeliveryAttempts", 0, true, Entry.PlugIn) + 1;
            UserInfo.SetUserProperty(Entry.Name, "DeliveryAttempts", Attempts < (int)AutoLogOff ? Attempts : 0, true, Entry.PlugIn);
            if (Attempts < (int)AutoLogOff)
                return;
            LogString(true, $"Logging off {Entry.Name} after {Attempts} unanswered calls", true);
            foreach (var Group in DestinationSets.ResolvedGroups)
                GroupInfo.Groups_Changed(new MembershipEventArgs { UserName = Entry.Name, GroupName = Group.Key, Action = GroupAction.Remove, Logging = true, ChangedBy = "Call Routing", PlugIn = Group.Value }, true);
            CheckSituationAndSendMail(false, MailNotifications.AutoLogOff, new System.Collections.Generic.Dictionary<string, string> { { "%username%", Entry.Name } });
        }

        #endregion
    }
}
