/*
 * Runs one queued call through repeated passes until it is connected, sent elsewhere or gone. Each
 * pass reads the call's queue time and position and applies any parameter changes returned by the
 * custom delivery hook. It then rebuilds remote servers, destinations, hold music, announcements,
 * selection menus and color sets, but only where a staleness flag asks for it. Next it tests the
 * exit conditions: closed queue, size exceeded, abort, call and escalation timeouts, and
 * logged-off destinations. A destination is chosen by pickup, last agent or the configured
 * delivery mode, and PbxCall.ConnectToEx tries it; each PBX result is mapped to call properties,
 * CDR fields and mail notifications. When the call stays queued, it plays welcome messages,
 * periodic announcements and the DTMF menu, holds the caller and sleeps before the next pass,
 * sharing state with the class through Parameters, ParametersChanged, ParametersLocked,
 * DestinationSets, CurrentDestination and the EventType/EventProceed handshake.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading;
using SWConfigDataClientLib.Proxies.Files;
using SharedExtensions;
using SWConfigDataClientLib.Proxies.GlobalConfig;
using Trace;
using PriviTro.EmbeddedResources;
using PriviTro.ExternalDevicesInterop;
using Extensions;
using IpPbxSrv;
using System.Net.Mail;
using PlugInInterface.Enums;
using PlugInInterface.Definitions;
using System.Runtime.ExceptionServices;

namespace PriviTro
{
    public partial class ScriptingEngine : IDisposable
    {
        /// <summary>
        /// Every pass of the do loop works on the same locals, so values such as
        /// ResolveDestinations, SetPerCallDefaultValues, InitialHoldTime and NextPosition carry
        /// decisions from one pass into the next. Most exits are a break out of the loop after
        /// ReturnValue and NextAction are set. Early returns happen when a mail check reports true,
        /// when a CDRState write returns RESULT.Error, or when a sequential mode ends its sequence.
        /// </summary>
        private void BlockProcessCall()
        {
            #region Declarations

            int HoldTime;
            // Hold time in seconds between passes; a missing or unparseable value falls back to 5.
            // It is multiplied by 1000 for the sleep at the end of a pass. After a failed connect
            // it is added to the current queue time to delay the next standard or instant attempt.
            // A custom delivery change reparses it with the same default.
            if (!int.TryParse(Parameters["HoldTime"], out HoldTime)) { HoldTime = 5; }
            int AnnouncementTimeout;
            // Zero means no periodic announcement: every scheduling test below requires
            // AnnouncementTimeout != 0 before choosing ActionType.Announcement.
            if (!int.TryParse(Parameters["AnnouncementTimeout"], out AnnouncementTimeout)) { AnnouncementTimeout = 0; }
            int SelectionTimeout;
            if (!int.TryParse(Parameters["SelectionTimeout"], out SelectionTimeout)) { SelectionTimeout = 0; }
            int SelectionDTMFTimeout;
            // Seconds the selection menu waits for a DTMF digit, default 3. It is also added to
            // the selection file length when DeadCallTriggerTimeout is computed, so a 12-second
            // menu with the default counts as 15.
            if (!int.TryParse(Parameters["SelectionDTMFTimeout"], out SelectionDTMFTimeout)) { SelectionDTMFTimeout = 3; }
            int EscalationTimeout;
            // Escalation is off while this stays 0. Otherwise the call leaves with ReturnValue 47
            // and Action.Escalation on the first pass whose queue time has reached this many
            // seconds.
            if (!int.TryParse(Parameters["EscalationTimeout"], out EscalationTimeout)) { EscalationTimeout = 0; }

            // CallLength is the call's queue time in seconds, taken from the Duration call
            // property. It is re-read before each decision that depends on time, because
            // announcements, DTMF input and connect attempts block for a while.
            int CallLength = 0;
            int InitialCallTimeout = 0;
            int Position, Positions;
            int InitialCallsInQueue = 0;
            int AnnouncementCounter = 0;
            // Earliest queue time at which standard or instant delivery may try again. It starts
            // at 0 and becomes CallLength + HoldTime after a rejected, timed-out, busy,
            // unreachable, failed or unhandled attempt. Example: a busy result at 50 s with
            // HoldTime 5 holds off the next attempt until the call has waited 55 s.
            int InitialHoldTime = 0;
            // Queue time in seconds at which the action in NextPosition becomes due. After the
            // first scheduling, every later scheduling computes it as the current CallLength plus
            // the relevant timeout.
            int NextPositionTimeout = 0;
            int LoggedInState;
            ActionType NextPosition = ActionType.None;
            // Gates the custom delivery hook so it runs at most once per full pass. It is cleared
            // after the hook has run and set again only at the end of a pass that went through
            // delivery, media and sleep. A pass that stops at the logged-on check therefore does
            // not trigger the hook again.
            bool Reset = true;
            // These flags mark cached data as stale. All of them start true, so the first pass
            // resolves destinations, checks logons and reads remote servers, hold music and the
            // per-call files. Each block clears its own flag when done; parameter changes or a
            // restricted-recording selection set them again.
            bool ResolveDestinations = true;
            bool InitialLoginCheck = true;
            bool SetCommonQueueInformation = true;
            bool SetLastRoundTimeout = true;
            bool SetPerCallDefaultValues = true;
            bool IsConnected;
            // Becomes true at the end of the first pass that reaches the delivery branch. Until
            // then the final sleep is skipped, PlayHoldMusicOnConnect can suppress hold music, and
            // SelectionAfterFirstConnect is not yet acted on.
            bool FirstLoopCompleted = false;
            // Tracks whether the caller has already been answered or given audio (silence, hold
            // music or alerting), so the early-accept and silence steps run only once.
            bool AnsweredCallCreated = false;
            // Set as soon as a connect attempt is made, or at the end of the first pass that made
            // none. The CDRCustom8 write near the end of the loop happens only while it is still
            // false.
            bool FirstConnect = false;
            // Start time for the 60-second recheck of logged-on destinations; InitialLoginCheck
            // forces the first check regardless of this time.
            DateTime LastLoginCheck = DateTime.Now;

            // Chooses the first timed action: an announcement if a file and a nonzero
            // AnnouncementTimeout exist, otherwise a selection menu if one is configured. The
            // timeouts are used as absolute queue times here because the call has only just
            // entered the queue. Example: AnnouncementTimeout 20 makes the first announcement due
            // when CallLength reaches 20. If none of the three tests matches, NextPosition keeps
            // ActionType.None.
            if (!Parameters["AnnouncementFile"].IsZeroOrEmpty() && AnnouncementTimeout != 0)
            {
                NextPosition = ActionType.Announcement;
                NextPositionTimeout = AnnouncementTimeout;
            }
            else if ((Parameters["AnnouncementFile"] == "0" || AnnouncementTimeout == 0) && !Parameters["SelectionFile"].IsZeroOrEmpty() && SelectionTimeout != 0)
            {
                NextPosition = ActionType.Selection;
                NextPositionTimeout = SelectionTimeout;
            }
            else if (Parameters["SelectionFile"] == "0" && SelectionTimeout == 0 && Parameters["AnnouncementFile"] == "0" && AnnouncementTimeout == 0)
            {
                NextPosition = ActionType.None;
            }

            #endregion

            // Each iteration is one pass: refresh call data, apply changes, refresh cached
            // configuration and test exit conditions. It then either rechecks logons or tries
            // delivery and plays media. Besides the breaks, the loop also stops when a pass leaves
            // NextAction at End, Clear or Finished.
            do
            {
                LogString("List event timing and status information for call " + QueueIdentifier, Color.SandyBrown);

                #region Read event timing and status information

                // The previous CallLength is passed as the fallback value of the Duration lookup.
                // The result is cast to int, so the property must hold an int.
                CallLength = (int)QueueInfo.GetCallProperty(Call, QueueID, CallID, "Duration", CallLength);
                // Position is this call's place in the queue and Positions the total count.
                // Standard delivery needs position 1, and position 0 triggers the emergency
                // delivery branch further down.
                Position = QueueInfo.GetCallPosition(Call, QueueID, CallID, out Positions);
                // Refreshes the queue name and reads the queue's initial call timeout and the
                // number of calls in the queue. The Size and LongestWaitingAdv3 modes compare
                // InitialCallsInQueue with each destination's DeliveryValue.
                QueueInfo.GetQueueAttributes(QueueID, ref QueueName, ref InitialCallTimeout, ref InitialCallsInQueue);
                // Caller data is re-read from the PBX call on every pass, so a transfer that
                // changes the calling party is reflected. The converted number is also what
                // last-agent lookup and lost-call removal use.
                Parameters["CallerName"] = PbxCall.CallingPartyName;
                Parameters["CallerNumber"] = GetConvertedNumber(PbxCall.CallingPartyNumber);
                Parameters["CallingDeviceType"] = PbxCall.CallingDeviceType;
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallerName", Parameters["CallerName"]);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallerNumber", Parameters["CallerNumber"]);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackCallerName", Parameters["CallerName"]);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackCallerNumber", Parameters["CallerNumber"]);
                // CDR fields are keyed by CDRCallID and display fields by CallID throughout this
                // method; keep that split when adding properties.
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRCallsInQueue", InitialCallsInQueue);
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDROriginationName", Parameters["CallerName"]);
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDROriginationNumber", Parameters["CallerNumber"]);

                LogString(true, $"Queue time: {CallLength} Position: {Position} ({Positions}) Next action: {NextPosition} Next action timeout: {NextPositionTimeout} Welcome before connect: {Parameters["PlayWelcomeBeforeConnect"]} Selection before connect: {Parameters["SelectionBeforeFirstConnect"]} Selection after connect: {Parameters["SelectionAfterFirstConnect"]}", Color.SandyBrown);
                LogString(true, "Caller name: " + Parameters["CallerName"] + " Caller number: " + Parameters["CallerNumber"] + " Calling device: " + Parameters["CallingDeviceType"], Color.SandyBrown);

                #endregion

                #region Handle parameters changed

                // Clears the per-pass choices. CurrentDestination, DeliveryMappingMode and
                // StateCheckingMode are set again only by the pickup or last-agent code of the
                // same pass, so such a target never carries into the next pass. Sequential and
                // Rotary delivery keep their position elsewhere: in CurrentSequentialDestination
                // and in a global property.
                CurrentDestination = null;
                DestinationSets.Parameters = Parameters;
                DestinationSets.DeliveryMappingMode = DeliveryMappingModes.None;
                DestinationSets.StateCheckingMode = StateCheckingModes.Unknown;
                // Recording mode follows PreventRecording on every pass. The pickup and last-agent
                // code below dials the internal number while recording is allowed and the
                // alternative number when it is not. A RestrictRecording selection sets
                // PreventRecording and forces a new resolve.
                DestinationSets.RecordingMode = Parameters["PreventRecording"] == "1" ? RecordingModes.NoRecording : RecordingModes.Recording;

                #region Custom delivery

                // The hook runs only when CustomDelivery parses as an odd integer and Reset allows
                // it. For example, "1" and "3" both pass the bit test. The later checks that add
                // extra dead-call time and enforce the 2-second minimum sleep compare the text
                // with "1" exactly.
                if (int.TryParse(Parameters["CustomDelivery"], out int CustomDelivery) && (CustomDelivery & 1) == 1 && Reset)
                {
                    LogString("Custom delivery mode, calling custom delivery function", false);

                    // Handshake with the custom delivery function. ParametersChanged is emptied so
                    // that it lists only what the function changes, EventType tells the other side
                    // what is requested, and EventInterruptOrFinished wakes it. This thread then
                    // waits on EventProceed.
                    ParametersChanged.Clear();
                    EventType = HookSignaling.CustomAction1;
                    EventInterruptOrFinished.Set();

                    // Waits at most Globals.CustomDeliveryTimeout seconds. On a timeout, the
                    // current EventType decides the outcome. An EventType other than the two
                    // handled below falls through, and the changes are processed as if the
                    // function had returned.
                    if (!EventProceed.WaitOne(Globals.CustomDeliveryTimeout * 1000, false))
                    {
                        // The function never acknowledged the request, so the call is marked lost
                        // and leaves the loop with ReturnValue 42 and Action.Clear. EventType is
                        // switched to Cancelled before the break.
                        if (EventType == HookSignaling.CustomAction1)
                        {
                            LogString(true, "Custom delivery mode, custom delivery function returned with timeout!!! Aborting call...", false);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Lost");
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusLost);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackStatusDisplay", Language.StatusLost);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", "ColorSetLostConnection");
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "CustomDeliveryTimeout");
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);
                            ReturnValue = 42;
                            NextAction = Action.Clear;
                            LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                            EventType = HookSignaling.Cancelled;
                            break;
                        }
                        else if (EventType == HookSignaling.Cancelled)
                        {
                            // Cancelled means the caller hung up during the wait. No status
                            // properties are written, and the loop ends with Action.Finished
                            // instead of Clear.
                            LogString(true, "Custom delivery mode, custom delivery function did not return. Caller has terminated the call.", false);
                            ReturnValue = 42;
                            NextAction = Action.Finished;
                            LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                            EventType = HookSignaling.Cancelled;
                            break;
                        }
                    }

                    #region Log parameters changed

                    // Builds a case-insensitive map from changed names to their current values for
                    // the log. A name that is no longer in Parameters is shown with an empty
                    // value.
                    Dictionary<string, string> ParametersChangedList = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (string Parameter in ParametersChanged)
                    {
                        ParametersChangedList[Parameter] = Parameters.ContainsKey(Parameter) ? Parameters[Parameter] : string.Empty;
                    }
                    LogDictionary(true, "Custom delivery mode, custom delivery function returned, list changed parameters", ParametersChangedList, Color.LightSteelBlue);

                    #endregion

                    #region Check incoming call mails

                    // A true result from this mail check ends the method at once, without setting
                    // ReturnValue or NextAction. The same pattern follows each blocking step
                    // below.
                    if (CheckSituationAndSendMail(true, MailNotifications.Disconnect)) { return; }

                    #endregion

                    #region Save new custom destination

                    // A new forwarding destination forces a resolve only when
                    // ForwardingDestinationChanged is "1". That flag and SequenceCompleted are
                    // reset, so sequential and rotary modes start over on the new destination.
                    if (ParametersChanged.Contains("ForwardingDestination"))
                    {
                        if (Parameters["ForwardingDestinationChanged"] == "1")
                        {
                            Parameters["SequenceCompleted"] = "0";
                            Parameters["ForwardingDestinationChanged"] = "0";
                            ResolveDestinations = true;
                        }
                        ParametersChanged.Remove("ForwardingDestination");
                    }

                    #endregion

                    #region Check welcome announcement changed

                    // A changed welcome, announcement, selection or color set only flags the
                    // per-call block to rebuild its lists. Each of these names is removed from
                    // ParametersChanged once handled.
                    if (ParametersChanged.Contains("AnnouncementWelcome"))
                    {
                        ParametersChanged.Remove("AnnouncementWelcome");
                        SetPerCallDefaultValues = true;
                    }

                    #endregion

                    #region Check announcement changed

                    if (ParametersChanged.Contains("AnnouncementFile"))
                    {
                        ParametersChanged.Remove("AnnouncementFile");
                        SetPerCallDefaultValues = true;
                    }

                    #endregion

                    #region Check selection changed

                    if (ParametersChanged.Contains("SelectionFile"))
                    {
                        ParametersChanged.Remove("SelectionFile");
                        SetPerCallDefaultValues = true;
                    }

                    #endregion

                    #region Check hold music changed

                    // HoldMusic stays in ParametersChanged. After the hold music block has
                    // recomputed the file, the step that restarts hold music on a held call looks
                    // for this name and removes it there.
                    if (ParametersChanged.Contains("HoldMusic")) { SetLastRoundTimeout = true; }

                    #endregion

                    #region Check colorset changed

                    if (ParametersChanged.Contains("ColorSchema"))
                    {
                        ParametersChanged.Remove("ColorSchema");
                        SetPerCallDefaultValues = true;
                    }

                    #endregion

                    #region Check connect time changed

                    if (ParametersChanged.Contains("ConnectTime"))
                    {
                        // A missing or unparseable ConnectTime falls back to 15 seconds. Pickup
                        // and last-agent destinations built later in the pass take their
                        // DeliveryTimeout from this value.
                        if (!int.TryParse(Parameters["ConnectTime"], out DestinationSets.DeliveryTimeout)) { DestinationSets.DeliveryTimeout = 15; }
                    }

                    #endregion

                    #region Check call hold time changed

                    if (ParametersChanged.Contains("HoldTime"))
                    {
                        // Same parsing and default as at the start, so a changed HoldTime affects
                        // the next sleep and the next InitialHoldTime computation.
                        if (!int.TryParse(Parameters["HoldTime"], out HoldTime)) { HoldTime = 5; }
                    }

                    #endregion

                    #region Check announcement timeout changed

                    if (ParametersChanged.Contains("AnnouncementTimeout"))
                    {
                        if (!int.TryParse(Parameters["AnnouncementTimeout"], out AnnouncementTimeout)) { AnnouncementTimeout = 0; }
                    }

                    #endregion

                    #region Check selection timeout changed

                    if (ParametersChanged.Contains("SelectionTimeout"))
                    {
                        if (!int.TryParse(Parameters["SelectionTimeout"], out SelectionTimeout)) { SelectionTimeout = 0; }
                    }

                    #endregion

                    #region Check selection DTMF timeout changed

                    if (ParametersChanged.Contains("SelectionDTMFTimeout"))
                    {
                        if (!int.TryParse(Parameters["SelectionDTMFTimeout"], out SelectionDTMFTimeout)) { SelectionDTMFTimeout = 3; }
                    }

                    #endregion

                    #region Check escalation timeout changed

                    if (ParametersChanged.Contains("EscalationTimeout"))
                    {
                        if (!int.TryParse(Parameters["EscalationTimeout"], out EscalationTimeout)) { EscalationTimeout = 0; }
                    }

                    #endregion

                    #region Check call timeout changed

                    if (ParametersChanged.Contains("CallTimeout"))
                    {
                        // A CallTimeout that does not parse becomes int.MaxValue, which the
                        // call-timeout test can never reach. Color sets without a threshold
                        // inherit this value the next time they are rebuilt.
                        if (!int.TryParse(Parameters["CallTimeout"], out DestinationSets.CallTimeout)) { DestinationSets.CallTimeout = int.MaxValue; }
                    }

                    #endregion

                    #region Handle next position changes

                    // When either timeout changes, the next action is rescheduled relative to the
                    // current queue time, switching to the other kind of action where possible.
                    // Example: NextPosition Announcement, CallLength 40 and SelectionTimeout 30
                    // give Selection due at 70.
                    if (ParametersChanged.Contains("AnnouncementTimeout") || ParametersChanged.Contains("SelectionTimeout"))
                    {
                        CallLength = (int)QueueInfo.GetCallProperty(Call, QueueID, CallID, "Duration", CallLength);
                        if (!Parameters["SelectionFile"].IsZeroOrEmpty() && SelectionTimeout != 0 && NextPosition.IsOneOf(ActionType.Announcement, ActionType.None))
                        {
                            NextPosition = ActionType.Selection;
                            NextPositionTimeout = CallLength + SelectionTimeout;
                        }
                        else if (!Parameters["AnnouncementFile"].IsZeroOrEmpty() && AnnouncementTimeout != 0 && NextPosition.IsOneOf(ActionType.Selection, ActionType.None))
                        {
                            NextPosition = ActionType.Announcement;
                            NextPositionTimeout = CallLength + AnnouncementTimeout;
                        }
                        else if (Parameters["SelectionFile"] == "0" && SelectionTimeout == 0 && Parameters["AnnouncementFile"] == "0" && AnnouncementTimeout == 0)
                        {
                            NextPosition = ActionType.None;
                        }
                    }

                    #endregion

                    // Returns EventType to Unknown after the handshake and clears Reset, so the
                    // hook is not run again until a full pass completes.
                    EventType = HookSignaling.Unknown;
                    Reset = false;
                }

                #endregion

                #endregion

                #region Get remote servers

                // Remote servers are parsed once per call, because SetCommonQueueInformation is
                // never set again in this method. DestinationSets.RemoteServers is cleared first,
                // so a rebuild does not duplicate entries.
                if (SetCommonQueueInformation)
                {
                    LogString("List possible remote servers for queue " + QueueIdentifier);

                    DestinationSets.RemoteServers.Clear();

                    if (!Parameters["RemoteServers"].IsZeroOrEmpty())
                    {
                        int i = 1;
                        // The format is name,prefix[,timeout] with entries separated by '|'; empty
                        // entries are dropped. Example: "A,9,500|B,8" yields A with timeout 500
                        // and B with the RemoteServer default timeout.
                        foreach (string RemoteServersEntry in Parameters["RemoteServers"].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            RemoteServer Entry = new RemoteServer();
                            string[] RemoteServerValues = RemoteServersEntry.Split(new[] { ',' }, StringSplitOptions.None);

                            // Entries with fewer than two fields are skipped without using up an
                            // index, because || short-circuits before i++. Each accepted entry
                            // needs a StateCheckingModes member named Remote1, Remote2 and so on.
                            // Once the enum has no member for the next index, that entry and every
                            // later one are skipped.
                            if (RemoteServerValues.Length < 2 || !Enum.IsDefined(typeof(StateCheckingModes), "Remote" + i++))
                            {
                                continue;
                            }

                            Entry.Name = RemoteServerValues[0];
                            Entry.DialPrefix = RemoteServerValues[1];

                            // The timeout field is read only when there are exactly three fields;
                            // a non-numeric value becomes 1000.
                            if (RemoteServerValues.Length == 3)
                            {
                                if (!int.TryParse(RemoteServerValues[2], out Entry.Timeout)) { Entry.Timeout = 1000; }
                            }

                            DestinationSets.RemoteServers.Add(Entry);
                        }
                    }

                    foreach (RemoteServer RemoteServer in DestinationSets.RemoteServers)
                    {
                        LogObject(true, $"Remote server: {RemoteServer.Name}, Dial prefix: {RemoteServer.DialPrefix}, Timeout: {RemoteServer.Timeout}", RemoteServer);
                    }

                    if (!DestinationSets.RemoteServers.Any())
                    {
                        LogString(true, "No remote server(s) found");
                    }

                    SetCommonQueueInformation = false;
                }
                #endregion

                #region Log group changes

                // Logged before the resolve test, so group changes are visible even when none of
                // them touches a resolved group.
                if (GroupsChanged.Any()) { LogDictionary("Group changed event received...", GroupsChanged); }

                #endregion

                #region Get destinations

                // Re-resolves when forced, when user properties changed, or when a changed group
                // matches a group already resolved for this queue by both key and value. Changes
                // to groups this queue never resolved are only logged and leave the destinations
                // as they are.
                if (ResolveDestinations || PropertiesChanged || GroupsChanged.Count(x => DestinationSets.ResolvedGroups.Any(y => x.Key == y.Key && x.Value == y.Value)) != 0)
                {
                    if (ResolveDestinations)
                    {
                        LogString("List possible destinations for " + QueueIdentifier, true);
                    }
                    else if (PropertiesChanged)
                    {
                        LogString("Update possible destinations due to property changes for " + QueueIdentifier, true);
                    }
                    else if (GroupsChanged.Count(x => DestinationSets.ResolvedGroups.Any(y => x.Key == y.Key && x.Value == y.Value)) != 0)
                    {
                        LogDictionary("Update possible destinations due to group changes for " + QueueIdentifier, DestinationSets.ResolvedGroups, true);
                    }
                    else
                    {
                        LogString("Updates possible destinations for " + QueueIdentifier, true);
                    }

                    LogString(true, "ForwardingDestination: " + Parameters["ForwardingDestination"]);
                    // Resolve rebuilds the destination sets from Parameters, which were assigned
                    // to DestinationSets at the start of this pass.
                    DestinationSets.Resolve();
                    LogObject(true, DestinationSets.Logging, DestinationSets);

                    // If the call's IsManuallyResolvedUsers property is true, its ResolvedUsers
                    // property is left alone. Otherwise it is replaced with the resolved user keys
                    // joined by '|'.
                    bool IsManuallyResolvedUsers = (bool)QueueInfo.GetCallProperty(Call, QueueID, CallID, "IsManuallyResolvedUsers", false);
                    if (!IsManuallyResolvedUsers) { QueueInfo.SetCallProperty(Call, QueueID, CallID, "ResolvedUsers", string.Join("|", DestinationSets.ResolvedUsers.Keys)); }

                    foreach (DestinationSet DestinationSet in DestinationSets)
                    {
                        LogObject(true, $"Destinationset: {DestinationSet.DestinationSetIndex}, Unresolved destination: {DestinationSet.UnresolvedDestinationSet}, State checking: {DestinationSet.StateCheckingMode}, Supplemental parameters: [{DestinationSet.SupplementaryParameters}], DeadCallTriggerTimeout: {DestinationSets.DeadCallTriggerTimeout}", DestinationSet, true);
                        foreach (Destination Destination in DestinationSet)
                        {
                            // Destinations with a single entry are logged on one line from that
                            // entry. Multi-entry destinations get a header line plus one indented
                            // line per entry.
                            if (Destination.Count == 1)
                            {
                                LogObject(true, $"Number: {Destination.First().DialedNumber}, Name: {Destination.Name}, NumberType: {Destination.First().NumberType}, State checking: {Destination.First().StateCheckingMode}, Set: {Destination.DestinationSetIndex}, Index: {Destination.DestinationIndex}, Timeout: {Destination.First().DeliveryTimeout}, Threshold: {Destination.DeliveryValue}, PlugIn: {Destination.First().PlugIn.Source}", Destination, Color.Tan, true);
                            }
                            else
                            {
                                LogObject(true, $"Number: {Destination.DialedNumber}, Name: {Destination.Name}, Set: {Destination.DestinationSetIndex}, Index: {Destination.DestinationIndex}, Threshold: {Destination.DeliveryValue}", Destination, Color.Tan, true);
                                foreach (DestinationEntry DestinationEntry in Destination)
                                {
                                    LogObject(true, $"    Entry Number: {DestinationEntry.DialedNumber}, Name: {DestinationEntry.Name}, NumberType: {DestinationEntry.NumberType}, State checking: {DestinationEntry.StateCheckingMode}, Timeout: {DestinationEntry.DeliveryTimeout}, PlugIn: {DestinationEntry.PlugIn.Source}", DestinationEntry, Color.Snow, true);
                                }
                            }
                        }
                        if (!DestinationSet.Any())
                        {
                            LogString(true, "No destination(s) found");
                        }
                    }
                    // Both triggers are reset only here, so each resolve consumes them.
                    ResolveDestinations = false;
                    PropertiesChanged = false;
                }
                // AssignedUsers is updated on every pass, whether or not the destinations were
                // resolved again.
                StatisticInfo.SetStatisticalValue(StatisticType.Queue, QueueID, "AssignedUsers", StatisticAction.Update, DateTime.Now, DateTime.Now, DestinationSets.ResolvedUsers.Keys);
                // GroupsChanged is emptied on every pass, so group changes that matched no
                // resolved group are not looked at again.
                GroupsChanged.Clear();

                #endregion

                #region Get hold music

                // Hold music is settled once, and again whenever HoldMusic has changed. "*hold*"
                // keeps the PBX default, while "*random*" and a '|' list pick one entry at random
                // and store it in Parameters, so later passes keep the same choice. An empty value
                // or "*none*" becomes "0", which later steps read as no hold music.
                if (SetLastRoundTimeout)
                {
                    LogString("List possible hold music for queue " + QueueIdentifier);

                    // This branch only logs and needs CDSInfo.GlobalConfigEntry. Without that
                    // entry, "*hold*" falls through to the later tests.
                    if (Parameters["HoldMusic"] == "*hold*" && CDSInfo.GlobalConfigEntry != null)
                    {
                        LogString(true, "Default hold music: " + CDSInfo.GlobalConfigEntry.HoldMusicFile);
                    }
                    else if (Parameters["HoldMusic"] == "*random*" && CDSInfo.FilesFacade != null)
                    {
                        // Lists hold-music files from both the PBX and the embedded scopes.
                        // Random.Next(Count) returns an index from 0 to Count - 1.
                        FileListPrimaryCollection HoldMusicList = CDSInfo.FilesFacade.GetFileList("%", FileScope.ShPbx | FileScope.Embedded, PreDefinedFileCategory.HoldMusic);
                        int i = new Random().Next(HoldMusicList.Count);
                        Parameters["HoldMusic"] = HoldMusicList[i].Name;

                        LogString(true, "Random hold music: " + Parameters["HoldMusic"]);
                    }
                    else if (Parameters["HoldMusic"].Contains("|"))
                    {
                        // Example: "a.wav|b.wav" picks one of the two names, and the choice
                        // replaces the list in Parameters.
                        List<string> HoldMusicList = new List<string>(Parameters["HoldMusic"].Split(new Char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                        int i = new Random().Next(HoldMusicList.Count);
                        Parameters["HoldMusic"] = HoldMusicList[i];

                        LogString(true, "Random hold music: " + Parameters["HoldMusic"]);
                    }
                    else if (Parameters["HoldMusic"].IsZeroOrEmpty() || Parameters["HoldMusic"] == "*none*")
                    {
                        LogString(true, "No hold music");
                        Parameters["HoldMusic"] = "0";
                    }
                    else
                    {
                        LogString(true, "Simple hold music: " + Parameters["HoldMusic"]);
                    }

                    SetLastRoundTimeout = false;
                }

                #endregion

                #region Get announcements and selections

                // Rebuilds the welcome, announcement and selection lists, the color sets and
                // DeadCallTriggerTimeout. It runs on the first pass and after a custom delivery
                // change to any of those parameters.
                if (SetPerCallDefaultValues)
                {
                    LogString("List possible welcome announcements for queue " + QueueIdentifier);

                    WelcomeAnnouncementFiles.Clear();
                    if (!Parameters["AnnouncementWelcome"].IsZeroOrEmpty())
                    {
                        // Each welcome entry is file[,position[,prefix]]. A nonempty position
                        // later makes the welcome also announce the queue position, using that
                        // value and prefix.
                        foreach (string AnnouncementWelcomeEntry in Parameters["AnnouncementWelcome"].Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] AnnouncementWelcomeParameters = AnnouncementWelcomeEntry.Split(new[] { ',' }, StringSplitOptions.None);
                            AnnouncementFile AnnouncementFile = new AnnouncementFile();
                            if (AnnouncementWelcomeParameters.Length >= 1) { AnnouncementFile.Name = AnnouncementWelcomeParameters[0]; }
                            if (AnnouncementWelcomeParameters.Length >= 2) { AnnouncementFile.Position = AnnouncementWelcomeParameters[1]; }
                            if (AnnouncementWelcomeParameters.Length >= 3) { AnnouncementFile.Prefix = AnnouncementWelcomeParameters[2]; }
                            WelcomeAnnouncementFiles.Add(AnnouncementFile);
                        }
                    }

                    int i = 1;
                    foreach (AnnouncementFile WelcomeAnnouncementFile in WelcomeAnnouncementFiles)
                    {
                        int AudioFileLength = PbxScript.GetAudioFileLength(WelcomeAnnouncementFile.Name);
                        // DeadCallTriggerTimeout keeps the longest audio length seen; the final
                        // value is written to the call further below.
                        DestinationSets.DeadCallTriggerTimeout = Math.Max(DestinationSets.DeadCallTriggerTimeout, AudioFileLength);
                        LogString(true, $"Welcome announcement {i++} ({(Parameters["PlayWelcomeBeforeConnect"] == "1" ? "before connect" : "after connect")}): {WelcomeAnnouncementFile.Name} Length: {AudioFileLength} Position announcement: {WelcomeAnnouncementFile.Position} Dead call trigger timeout: {DestinationSets.DeadCallTriggerTimeout}");
                    }

                    if (!WelcomeAnnouncementFiles.Any())
                    {
                        LogString(true, "No welcome announcement(s) found");
                    }

                    LogString("List possible announcements for queue " + QueueIdentifier);

                    AnnouncementCounter = 0;
                    // Rebuilding the announcement list also restarts the rotation at the first
                    // file.
                    AnnouncementFiles.Clear();
                    if (!Parameters["AnnouncementFile"].IsZeroOrEmpty())
                    {
                        foreach (string AnnouncementEntry in Parameters["AnnouncementFile"].Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] AnnouncementFileEntryParameters = AnnouncementEntry.Split(new[] { ',' }, StringSplitOptions.None);
                            AnnouncementFile AnnouncementFile = new AnnouncementFile();
                            if (AnnouncementFileEntryParameters.Length >= 1) { AnnouncementFile.Name = AnnouncementFileEntryParameters[0]; }
                            if (AnnouncementFileEntryParameters.Length >= 2) { AnnouncementFile.Position = AnnouncementFileEntryParameters[1]; }
                            if (AnnouncementFileEntryParameters.Length >= 3) { AnnouncementFile.Prefix = AnnouncementFileEntryParameters[2]; }
                            AnnouncementFiles.Add(AnnouncementFile);
                        }
                    }

                    i = 1;
                    foreach (AnnouncementFile AnnouncementFile in AnnouncementFiles)
                    {
                        int AudioFileLength = PbxScript.GetAudioFileLength(AnnouncementFile.Name);
                        DestinationSets.DeadCallTriggerTimeout = Math.Max(DestinationSets.DeadCallTriggerTimeout, AudioFileLength);
                        LogString(true, $"Announcement {i++}: {AnnouncementFile.Name} Length: {AudioFileLength} Position announcement: {AnnouncementFile.Position} Dead call trigger timeout: {DestinationSets.DeadCallTriggerTimeout}");
                    }

                    if (!AnnouncementFiles.Any())
                    {
                        LogString(true, "No announcement(s) found");
                    }

                    LogString("List possible selections for queue " + QueueIdentifier);

                    SelectionFiles.Clear();
                    if (!Parameters["SelectionFile"].IsZeroOrEmpty())
                    {
                        // Unlike the other lists, empty entries are kept here and only the file
                        // name is read. Later, only the first selection file is played.
                        foreach (string SelectionEntry in Parameters["SelectionFile"].Split(new[] { '|' }, StringSplitOptions.None))
                        {
                            string[] SelectionEntryParameters = SelectionEntry.Split(new[] { ',' }, StringSplitOptions.None);
                            AnnouncementFile SelectionFile = new AnnouncementFile();
                            if (SelectionEntryParameters.Length >= 1) { SelectionFile.Name = SelectionEntryParameters[0]; }
                            SelectionFiles.Add(SelectionFile);
                        }
                    }

                    i = 1;
                    foreach (AnnouncementFile SelectionFile in SelectionFiles)
                    {
                        // A selection occupies the caller for the menu plus the DTMF wait, so both
                        // count toward the dead-call timeout. Example: a 12-second file with
                        // SelectionDTMFTimeout 3 counts as 15.
                        int AudioFileLength = PbxScript.GetAudioFileLength(SelectionFile.Name) + SelectionDTMFTimeout;
                        DestinationSets.DeadCallTriggerTimeout = Math.Max(DestinationSets.DeadCallTriggerTimeout, AudioFileLength);
                        LogString(true, $"Selection {i++} ({(Parameters["SelectionBeforeFirstConnect"] == "1" ? "before connect" : "after connect")}): {SelectionFile.Name} Length: {AudioFileLength} Dead call trigger timeout: {DestinationSets.DeadCallTriggerTimeout}");
                    }

                    if (!SelectionFiles.Any()) { LogString(true, "No selection(s) found"); }

                    // Logs the action and destination configured for keys 0 to 9, *, # and
                    // timeout. The selection step looks up the same SelectionKey parameter names.
                    for (i = 0; i <= 9; i++)
                    {
                        LogString(true, $"Selection {i}: {Parameters["SelectionKey" + i]} Destination: {Parameters["SelectionKey" + i + "Destination"]}");
                    }
                    LogString(true, "Selection *: " + Parameters["SelectionKeyAsterisk"] + " Destination: " + Parameters["SelectionKeyAsteriskDestination"]);
                    LogString(true, "Selection #: " + Parameters["SelectionKeyHash"] + " Destination: " + Parameters["SelectionKeyHashDestination"]);
                    LogString(true, "Selection (timeout): " + Parameters["SelectionKeyTimeout"] + " Destination: " + Parameters["SelectionKeyTimeoutDestination"]);

                    LogString("List possible colorsets for queue " + QueueIdentifier);

                    ColorSets.Clear();
                    if (!Parameters["ColorSchema"].IsZeroOrEmpty())
                    {
                        // Each color set is stylesheet[,threshold[,color]]. Sets are kept in
                        // configured order, and the first one whose threshold is still above the
                        // queue time wins.
                        foreach (string ColorSetEntry in Parameters["ColorSchema"].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] ColorSetParameters = ColorSetEntry.Split(new[] { ',' }, StringSplitOptions.None);
                            ColorSet ColorSet = new ColorSet();
                            ColorSet.Threshold = DestinationSets.CallTimeout;
                            if (ColorSetParameters.Length >= 1) { ColorSet.StyleSheet = ColorSetParameters[0]; }
                            if (ColorSetParameters.Length >= 2) { if (!int.TryParse(ColorSetParameters[1], out ColorSet.Threshold)) { ColorSet.Threshold = DestinationSets.CallTimeout; } }
                            if (ColorSetParameters.Length >= 3) { ColorSet.Color = ColorSetParameters[2]; }
                            // A missing, unparseable or zero threshold becomes CallTimeout, so
                            // such a set applies until the call times out.
                            if (ColorSet.Threshold == 0) { ColorSet.Threshold = DestinationSets.CallTimeout; }
                            ColorSets.Add(ColorSet);
                        }
                    }

                    i = 1;
                    foreach (ColorSet ColorSet in ColorSets)
                    {
                        LogString(true, $"Color {i++}: {ColorSet.StyleSheet} Timeout: {ColorSet.Threshold}");
                    }

                    if (!ColorSets.Any()) { LogString(true, "No colorset(s) found"); }

                    // The final dead-call timeout is the largest of the file lengths, HoldTime and
                    // SelectionDTMFTimeout, plus 10, plus 30 more when CustomDelivery is exactly
                    // "1". Example: longest file 25, HoldTime 5 and DTMF 3 give 35, or 65 with
                    // custom delivery. The starting value is the previous DeadCallTriggerTimeout,
                    // so each rebuild adds the margins again.
                    DestinationSets.DeadCallTriggerTimeout = Math.Max(DestinationSets.DeadCallTriggerTimeout, HoldTime);
                    DestinationSets.DeadCallTriggerTimeout = Math.Max(DestinationSets.DeadCallTriggerTimeout, SelectionDTMFTimeout);
                    DestinationSets.DeadCallTriggerTimeout = DestinationSets.DeadCallTriggerTimeout + 10;
                    if (Parameters["CustomDelivery"] == "1") { DestinationSets.DeadCallTriggerTimeout = DestinationSets.DeadCallTriggerTimeout + 30; }

                    LogString($"Setting timeout for call {CallIdentifier} in queue {QueueIdentifier} to {DestinationSets.DeadCallTriggerTimeout}");
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "DeadCallTriggerTimeout", DestinationSets.DeadCallTriggerTimeout);

                    // Check call mails
                    if (CheckSituationAndSendMail(true, MailNotifications.Disconnect)) { return; }

                    SetPerCallDefaultValues = false;
                }

                #endregion

                #region Get current color

                // These defaults apply when no color set matches: none is configured, or the queue
                // time is already at or past every threshold. Example: with sets A at 30 and B at
                // 60, at 45 seconds A is skipped and B is used; at 60 the default returns.
                string StyleSheet = "ColorSetDefault";
                string StyleSheetColor = DeviceInfo.EmptyQueueColor;
                {
                    foreach (ColorSet ColorSet in ColorSets)
                    {
                        if (CallLength >= ColorSet.Threshold) { continue; }
                        StyleSheet = ColorSet.StyleSheet;
                        StyleSheetColor = ColorSet.Color;
                        break;
                    }
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", StyleSheet);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheetColor", StyleSheetColor);
                }
                #endregion

                #region Early call acceptance and instant setup/welcome for embedded and SIP/COM clients after first connect

                // Calls arriving from a phone, COM client or SIP client are accepted at once:
                // alerting is skipped and 200 ms of silence is played. AnsweredCallCreated makes
                // this happen only once and stops the later silence step from repeating it.
                if (!AnsweredCallCreated && PbxCall.CallingDeviceType.IsOneOf("Phone", "COMClient", "SIPClient"))
                {
                    LogString("Accept call " + CallIdentifier + " from queue " + QueueIdentifier + " immediately because call is coming via device type: " + PbxCall.CallingDeviceType);
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRScriptConnectDate", DateTime.Now);
                    PbxCall.SkipAlerting();
                    PbxCall.PlayMessage(@"Announcements/Silence_200ms.wav");
                    AnsweredCallCreated = true;
                }

                #endregion

                #region Check queue state

                // A closed queue ends the call with ReturnValue 70 and Action.Closed. Default and
                // user queues are the exception: they first consult their office-hours settings in
                // the queue Blob.
                if ((string)QueueInfo.GetQueueProperty(QueueID, "State", "Open") == "Closed")
                {
                    LogString("Queue " + QueueIdentifier + " is closed", true);
                    if (!IsDefaultQueue && !IsUserQueue)
                    {
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "QueueClosed");
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);
                        ReturnValue = 70;
                        NextAction = Action.Closed;
                        LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                        break;
                    }
                    else
                    {
                        // The Blob is parsed with fastJSON and cast to a dictionary. If the
                        // closed-file scope is present and is anything but forwarding_destination,
                        // the call ends as closed. If it is absent or forwarding_destination,
                        // LoggedOffOverride is cleared and the call stays in the queue.
                        string Blob = (string)QueueInfo.GetQueueProperty(QueueID, "Blob", string.Empty);
                        Dictionary<string, object> Values = (Dictionary<string, object>)fastJSON.JSON.Parse(Blob);
                        if (Values.TryGetValue("OfficeHours.ClosedFile.value.scope", out object Scope) && (string)Scope != "forwarding_destination")
                        {
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "QueueClosed");
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);
                            ReturnValue = 70;
                            NextAction = Action.Closed;
                            LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                            break;
                        }
                        else
                        {
                            Parameters["LoggedOffOverride"] = "0";
                        }
                    }
                }

                #endregion

                #region Initial check for size exceeded

                // Nothing earlier in this method assigns 44. The test reacts to a ReturnValue that
                // already holds it, keeps the value and ends the loop with Action.QueueVoicemail
                // after filling in the CDR.
                if (ReturnValue == 44)
                {
                    LogString("Call " + CallIdentifier + " from queue " + QueueIdentifier + " has exceeded maximum queue size", true);
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "SizeExceeded");
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);
                    ReturnValue = 44;
                    NextAction = Action.QueueVoicemail;
                    LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                    break;
                }

                #endregion

                #region Handle aborting calls

                // An IsAborting flag on the call ends it with ReturnValue 48 and Action.Clear; no
                // CDR destination is written on this path.
                if ((bool)QueueInfo.GetCallProperty(Call, QueueID, CallID, "IsAborting", false))
                {
                    LogString("Call " + CallIdentifier + " from queue " + QueueIdentifier + " has been canceled by agent", true);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Aborted");
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusAborted);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", "ColorSetInactiveConnection");
                    ReturnValue = 48;
                    NextAction = Action.Clear;
                    LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                    break;
                }

                #endregion

                #region Handle call timeout

                // A CallTimeout of 0 disables this test. Example: CallTimeout 300 ends the call
                // with ReturnValue 46 and Action.QueueVoicemail on the first pass where CallLength
                // is 300 or more.
                if (CallLength >= DestinationSets.CallTimeout && DestinationSets.CallTimeout != 0)
                {
                    LogString("Call " + CallIdentifier + " from queue " + QueueIdentifier + " has reached call timeout", true);
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "CallTimeout");
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);
                    ReturnValue = 46;
                    NextAction = Action.QueueVoicemail;
                    LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                    break;
                }

                #endregion

                #region Handle escalation timeout

                // Checked after the call timeout, so when both limits are reached in the same
                // pass, the call-timeout outcome wins.
                if (CallLength >= EscalationTimeout && EscalationTimeout != 0)
                {
                    LogString("Call " + CallIdentifier + " from queue " + QueueIdentifier + " has reached escalation timeout", true);
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "EscalationTimeout");
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);
                    ReturnValue = 47;
                    NextAction = Action.Escalation;
                    LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                    break;
                }

                #endregion

                #region Log in queue check

                // Runs on the first pass and then at most every 60 seconds. A pass that runs it
                // does nothing else, because delivery, media and the sleep are all in the else
                // branch. The loop therefore goes straight into the next pass, which attempts
                // delivery.
                if (InitialLoginCheck || DateTime.Now.Subtract(LastLoginCheck).TotalSeconds >= 60)
                {
                    if (InitialLoginCheck)
                    {
                        LogString("Initial delivery, check for logged on destinations for " + QueueIdentifier, true);
                    }
                    else
                    {
                        LogString("Re-Check for logged on destinations for " + QueueIdentifier, true);
                    }

                    // LoggedInState starts at 9 and stops at the first destination that is neither
                    // Offline nor Unknown. Both loops break on that condition, so one logged-on
                    // destination is enough. InitialDelivery is set to "1" before each
                    // CheckLogonState call.
                    LoggedInState = 9;
                    foreach (DestinationSet DestinationSet in DestinationSets)
                    {
                        foreach (Destination Destination in DestinationSet)
                        {
                            Parameters["InitialDelivery"] = "1";
                            LoggedInState = CheckLogonState(DestinationSet, Destination);
                            if (!LoggedInState.IsOneOf((int)LoginStateValues.Offline, (int)LoginStateValues.Unknown)) { break; }
                        }
                        if (!LoggedInState.IsOneOf((int)LoginStateValues.Offline, (int)LoginStateValues.Unknown)) { break; }
                    }

                    // LoggedOffOverride "1" forces the logged-off exit (ReturnValue 45,
                    // Action.LoggedOff) even when destinations are logged on. A closed default or
                    // user queue can clear it above.
                    if (Parameters["LoggedOffOverride"] == "1")
                    {
                        LogString(true, "Logged off condition overwritten by parameter, proceed with logged off condition", true);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Destination offline");
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusDestinationOffline);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Offline");
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);
                        ReturnValue = 45;
                        NextAction = Action.LoggedOff;
                        LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                        break;
                    }
                    else if (LoggedInState.IsOneOf((int)LoginStateValues.Offline, (int)LoginStateValues.Unknown) && Parameters["StayIfUserLoggedOff"] == "0")
                    {
                        // With StayIfUserLoggedOff "0", a queue with nobody logged on ends the
                        // call the same way as the override. Otherwise the next branch keeps the
                        // call waiting and only updates its status.
                        LogString(true, "All destinations are logged off, proceed with logged off condition", true);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Destination offline");
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusDestinationOffline);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Offline");
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);
                        ReturnValue = 45;
                        NextAction = Action.LoggedOff;
                        LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                        break;
                    }
                    else if (LoggedInState.IsOneOf((int)LoginStateValues.Offline, (int)LoginStateValues.Unknown))
                    {
                        LogString(true, "All destinations are logged off, waiting for destination logging on");
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Destination offline");
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusDestinationOffline);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);
                        // This CDRState write uses the overload that also receives this engine,
                        // and a RESULT.Error from it ends the method at once. Every CDRState write
                        // of that form below follows the same rule.
                        if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Offline", this) == RESULT.Error) { return; }
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);
                    }
                    else
                    {
                        LogString(true, "At least one destination is logged on");
                    }

                    // The timer restarts after every full check, including when the call keeps
                    // waiting.
                    LastLoginCheck = DateTime.Now;
                    InitialLoginCheck = false;
                }

                #endregion

                #region Last agent delivery (overwrites current destination which will be disconnected)

                else
                {
                    // Otherwise this pass can deliver. A non-empty PickupDestination on the call
                    // takes precedence: the call is routed to that user or group through a
                    // one-entry destination set built here.
                    string PickupDestination = (string)QueueInfo.GetCallProperty(Call, QueueID, CallID, "PickupDestination", string.Empty);
                    if (PickupDestination != string.Empty)
                    {
                        LogString("Call " + CallIdentifier + " from queue " + QueueIdentifier + " has been picked up to destination " + PickupDestination, true);

                        PlugInInfo.TryGetPbxPlugInFromUserName(PickupDestination, out PlugInEntry PlugIn);
                        PickupDestination = UserInfo.GetUserBaseName(PickupDestination, PlugIn);

                        // StateCheckingMode Pickup is what the delivery chain below tests to
                        // connect this call immediately, and what selects the pickup branch of the
                        // connect step.
                        DestinationSets.StateCheckingMode = StateCheckingModes.Pickup;

                        // DestinationSet
                        DestinationSet DestinationSet = new DestinationSet();
                        DestinationSet.Alerting = AlertingType.All;
                        DestinationSet.AutoLogOff = AutoLogOffModes.DoNotLogOff;
                        DestinationSet.DestinationDevices = DeviceTypes.All;
                        DestinationSet.StateCheckingMode = StateCheckingModes.Pickup;
                        // Post-processing time comes from the first resolved destination set's
                        // PickupPostProcessingTime, so at least one set must exist.
                        DestinationSet.PostProcessingTime = DestinationSets.First().PickupPostProcessingTime;

                        // Destination
                        CurrentDestination = new Destination();
                        CurrentDestination.DestinationSet = DestinationSet;
                        CurrentDestination.DeliveryTimeout = DestinationSets.DeliveryTimeout;
                        CurrentDestination.Name = PickupDestination;
                        CurrentDestination.InternalNumber = PickupDestination;
                        CurrentDestination.AlternativeNumber = PickupDestination;
                        CurrentDestination.DialedNumber = PickupDestination;

                        // DestinationEntry
                        DestinationEntry DestinationEntry = new DestinationEntry();
                        DestinationEntry.Destination = CurrentDestination;
                        DestinationEntry.Name = PickupDestination;
                        DestinationEntry.InternalNumber = PickupDestination;
                        DestinationEntry.AlternativeNumber = PickupDestination;
                        DestinationEntry.DeliveryTimeout = CurrentDestination.DeliveryTimeout;
                        DestinationEntry.NumberType = NumberTypes.User;
                        DestinationEntry.DialedNumber = PickupDestination;
                        DestinationEntry.StateCheckingMode = StateCheckingModes.Pickup;
                        DestinationEntry.PlugIn = PlugIn;

                        // Add DestinationSet and Destination slightly similar to Resolve()
                        DestinationSet.AddBase(CurrentDestination);
                        CurrentDestination.AddBase(DestinationEntry);

                        // The name is tried as a user first and then as a group; if neither
                        // matches, the raw pickup name stays as the internal, alternative and
                        // dialed number. The dialed number is the internal number while recording
                        // is allowed and the alternative number when it is not.
                        if (UserInfo.TryGetUserNumberFromUserName(PickupDestination, out string InternalNumber, out string AlternativeNumber, PlugIn))
                        {
                            CurrentDestination.InternalNumber = NumberInfo.GetBaseNumber(InternalNumber, PlugIn);
                            CurrentDestination.AlternativeNumber = NumberInfo.GetBaseNumber(AlternativeNumber, PlugIn);
                            CurrentDestination.DialedNumber = DestinationSets.RecordingMode == RecordingModes.Recording ? NumberInfo.GetBaseNumber(InternalNumber, PlugIn) : NumberInfo.GetBaseNumber(AlternativeNumber, PlugIn);
                            // Now for caller in DestinationEntry too (instead of Resolve())
                            DestinationEntry.InternalNumber = NumberInfo.GetBaseNumber(InternalNumber, PlugIn);
                            DestinationEntry.AlternativeNumber = NumberInfo.GetBaseNumber(AlternativeNumber, PlugIn);
                            DestinationEntry.DialedNumber = DestinationSets.RecordingMode == RecordingModes.Recording ? NumberInfo.GetBaseNumber(InternalNumber, PlugIn) : NumberInfo.GetBaseNumber(AlternativeNumber, PlugIn);
                        }
                        else if (GroupInfo.TryGetGroupNumberFromGroupName(PickupDestination, out InternalNumber, out AlternativeNumber, PlugIn))
                        {
                            CurrentDestination.InternalNumber = NumberInfo.GetBaseNumber(InternalNumber, PlugIn);
                            CurrentDestination.AlternativeNumber = NumberInfo.GetBaseNumber(AlternativeNumber, PlugIn);
                            CurrentDestination.DialedNumber = DestinationSets.RecordingMode == RecordingModes.Recording ? NumberInfo.GetBaseNumber(InternalNumber, PlugIn) : NumberInfo.GetBaseNumber(AlternativeNumber, PlugIn);
                            DestinationEntry.InternalNumber = NumberInfo.GetBaseNumber(InternalNumber, PlugIn);
                            DestinationEntry.AlternativeNumber = NumberInfo.GetBaseNumber(AlternativeNumber, PlugIn);
                            DestinationEntry.DialedNumber = DestinationSets.RecordingMode == RecordingModes.Recording ? NumberInfo.GetBaseNumber(InternalNumber, PlugIn) : NumberInfo.GetBaseNumber(AlternativeNumber, PlugIn);
                        }

                        // Handle destination
                        CheckLogonState(DestinationSet, CurrentDestination);
                    }
                    else if (Parameters["LastAgentDelivery"].FirstOrDefault().IsOneOf('1', '2', '3', '4') && !Parameters["CallerNumber"].IsZeroOrEmpty() && Parameters["CallerNumber"] != "sip:anonymous@anonymous.invalid")
                    {
                        // Last-agent routing needs a usable caller number; an empty one or the
                        // anonymous SIP address skips it.
                        string LastDeliveryMode = "Agent";
                        // The first character of LastAgentDelivery selects the mode: 1 Agent, 2
                        // Employee, 3 QueueAgent, 4 QueueEmployee. The whole parameter is also
                        // handed to GetLastAgent below.
                        if (Parameters["LastAgentDelivery"].FirstOrDefault() == '1') { LastDeliveryMode = "Agent"; } else if (Parameters["LastAgentDelivery"].FirstOrDefault() == '2') { LastDeliveryMode = "Employee"; } else if (Parameters["LastAgentDelivery"].FirstOrDefault() == '3') { LastDeliveryMode = "QueueAgent"; } else if (Parameters["LastAgentDelivery"].FirstOrDefault() == '4') { LastDeliveryMode = "QueueEmployee"; }

                        LogString("Last " + LastDeliveryMode.ToLower() + " delivery mode, checking caller id " + Parameters["CallerNumber"]);

                        List<Tuple<string, string, PlugInEntry>> LastAgents = new List<Tuple<string, string, PlugInEntry>>();
                        foreach (string Entry in Parameters["LastAgentDelivery"].Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            LastAgents.Add(new Tuple<string, string, PlugInEntry>(string.Empty, Entry, PlugInEntry.Default));
                        }
                        // The remaining '|' fields are fixed numbers that are checked before the
                        // stored last agent. The first field, which is the mode, is removed, and a
                        // found agent is appended at the end. Example: "2|201|202" checks 201,
                        // then 202, then the caller's last employee.
                        LastAgents.RemoveAt(0);

                        // Only a successful lookup for this queue and caller number adds a
                        // candidate, with its name and plug-in.
                        if (QueueInfo.GetLastAgent(Parameters["LastAgentDelivery"], QueueID, Parameters["CallerNumber"], out string AgentName, out string AgentNumber, out PlugInEntry AgentPlugIn))
                        {
                            LogString(true, "Caller " + Parameters["CallerNumber"] + " was connected to " + LastDeliveryMode + ":" + AgentName + " (" + AgentNumber + ")", true);
                            LastAgents.Add(new Tuple<string, string, PlugInEntry>(AgentName, AgentNumber, AgentPlugIn));
                        }

                        if (LastAgents.Any())
                        {
                            LogCollection(true, "Checking list of last agents", LastAgents.Select(Entry => Entry.Item2).ToList());
                            foreach (Tuple<string, string, PlugInEntry> Entry in LastAgents)
                            {
                                // The mapping mode is what the delivery chain tests. It is set
                                // even when every candidate turns out to be unavailable;
                                // CurrentDestination is then null, so the chain falls through to
                                // normal delivery.
                                DestinationSets.DeliveryMappingMode = LastDeliveryMode.IsOneOf("Agent", "QueueAgent") ? DeliveryMappingModes.PickupToLastAgent : DeliveryMappingModes.PickupToLastEmployee;

                                // DestinationSet
                                DestinationSet DestinationSet = new DestinationSet();
                                DestinationSet.Alerting = AlertingType.All;
                                DestinationSet.AutoLogOff = AutoLogOffModes.DoNotLogOff;
                                DestinationSet.DestinationDevices = DeviceTypes.All;
                                // StrictLogonStateChecking "1" selects the strict logged-on check
                                // for both the set and the entry.
                                DestinationSet.StateCheckingMode = Parameters["StrictLogonStateChecking"] == "1" ? StateCheckingModes.Logged_Strict : StateCheckingModes.Logged;

                                // Destination
                                CurrentDestination = new Destination();
                                CurrentDestination.DestinationSet = DestinationSet;
                                CurrentDestination.DeliveryTimeout = DestinationSets.DeliveryTimeout;
                                CurrentDestination.Name = Entry.Item1;
                                CurrentDestination.InternalNumber = Entry.Item2;
                                CurrentDestination.AlternativeNumber = Entry.Item2;
                                CurrentDestination.DialedNumber = Entry.Item2;

                                // DestinationEntry
                                DestinationEntry DestinationEntry = new DestinationEntry();
                                DestinationEntry.Destination = CurrentDestination;
                                DestinationEntry.Name = Entry.Item1;
                                DestinationEntry.InternalNumber = Entry.Item2;
                                DestinationEntry.AlternativeNumber = Entry.Item2;
                                DestinationEntry.DeliveryTimeout = CurrentDestination.DeliveryTimeout;
                                DestinationEntry.NumberType = NumberTypes.User;
                                DestinationEntry.DialedNumber = Entry.Item2;
                                DestinationEntry.StateCheckingMode = Parameters["StrictLogonStateChecking"] == "1" ? StateCheckingModes.Logged_Strict : StateCheckingModes.Logged;
                                DestinationEntry.PlugIn = Entry.Item3;

                                // Add DestinationSet and Destination slightly similar to Resolve()
                                DestinationSet.AddBase(CurrentDestination);
                                CurrentDestination.AddBase(DestinationEntry);

                                if (UserInfo.TryGetUserNumberFromUserName(Entry.Item1, out string InternalNumber, out string AlternativeNumber, Entry.Item3))
                                {
                                    CurrentDestination.InternalNumber = NumberInfo.GetBaseNumber(InternalNumber, Entry.Item3);
                                    CurrentDestination.AlternativeNumber = NumberInfo.GetBaseNumber(AlternativeNumber, Entry.Item3);
                                    CurrentDestination.DialedNumber = DestinationSets.RecordingMode == RecordingModes.Recording ? NumberInfo.GetBaseNumber(InternalNumber, Entry.Item3) : NumberInfo.GetBaseNumber(AlternativeNumber, Entry.Item3);
                                    // Now for caller in DestinationEntry too (instead of Resolve())
                                    DestinationEntry.InternalNumber = NumberInfo.GetBaseNumber(InternalNumber, Entry.Item3);
                                    DestinationEntry.AlternativeNumber = NumberInfo.GetBaseNumber(AlternativeNumber, Entry.Item3);
                                    DestinationEntry.DialedNumber = DestinationSets.RecordingMode == RecordingModes.Recording ? NumberInfo.GetBaseNumber(InternalNumber, Entry.Item3) : NumberInfo.GetBaseNumber(AlternativeNumber, Entry.Item3);
                                }
                                else if (GroupInfo.TryGetGroupNumberFromGroupName(Entry.Item1, out InternalNumber, out AlternativeNumber, Entry.Item3))
                                {
                                    CurrentDestination.InternalNumber = NumberInfo.GetBaseNumber(InternalNumber, Entry.Item3);
                                    CurrentDestination.AlternativeNumber = NumberInfo.GetBaseNumber(AlternativeNumber, Entry.Item3);
                                    CurrentDestination.DialedNumber = DestinationSets.RecordingMode == RecordingModes.Recording ? NumberInfo.GetBaseNumber(InternalNumber, Entry.Item3) : NumberInfo.GetBaseNumber(AlternativeNumber, Entry.Item3);
                                    DestinationEntry.InternalNumber = NumberInfo.GetBaseNumber(InternalNumber, Entry.Item3);
                                    DestinationEntry.AlternativeNumber = NumberInfo.GetBaseNumber(AlternativeNumber, Entry.Item3);
                                    DestinationEntry.DialedNumber = DestinationSets.RecordingMode == RecordingModes.Recording ? NumberInfo.GetBaseNumber(InternalNumber, Entry.Item3) : NumberInfo.GetBaseNumber(AlternativeNumber, Entry.Item3);
                                }

                                // Handle destination
                                if (CheckLogonState(DestinationSet, CurrentDestination) == 2)
                                {
                                    LogString(true, "Caller " + Parameters["CallerNumber"] + " will be connected to " + LastDeliveryMode.ToLower() + ": " + CurrentDestination.Name + " (" + CurrentDestination.DialedNumber + ")", true);
                                    break;
                                }
                                else
                                {
                                    LogString(true, LastDeliveryMode + " " + CurrentDestination.Name + " (" + CurrentDestination.InternalNumber + ") is logged off or busy", true);
                                    // A candidate for which CheckLogonState does not return 2 is
                                    // dropped, and the next one is tried. After the last
                                    // candidate, CurrentDestination stays null.
                                    CurrentDestination = null;
                                }
                            }
                        }
                        else
                        {
                            LogString(true, "No " + LastDeliveryMode.ToLower() + " found for caller " + Parameters["CallerNumber"]);
                        }
                    }
                    #endregion

                    #region Check call delivery

                    LogString("Check call delivery for call " + CallIdentifier + " from queue " + QueueIdentifier, true);

                    // Queue time and position are re-read because the pickup and last-agent checks
                    // may have taken time.
                    CallLength = (int)QueueInfo.GetCallProperty(Call, QueueID, CallID, "Duration", CallLength);
                    Position = QueueInfo.GetCallPosition(Call, QueueID, CallID, out Positions);

                    #region Pickup delivery

                    // The delivery reasons are tested in this order, and the first match decides.
                    // Pickup always connects; last agent and last employee need no welcome or
                    // selection still pending before the first connect; with no destinations the
                    // attempt is dropped. Instant delivery ignores the position, standard delivery
                    // needs position 1, and position 0 always tries. Instant and standard delivery
                    // also wait until CallLength reaches InitialHoldTime.
                    if (CurrentDestination != null && DestinationSets.StateCheckingMode == StateCheckingModes.Pickup)
                    {
                        LogString(true, "Pickup delivery, call has been picked up");
                        IsConnected = true;
                    }

                    #endregion

                    #region Last agent delivery

                    else if (CurrentDestination != null && DestinationSets.DeliveryMappingMode == DeliveryMappingModes.PickupToLastAgent && Parameters["PlayWelcomeBeforeConnect"] == "0" && Parameters["SelectionBeforeFirstConnect"] == "0")
                    {
                        LogString(true, "Last agent delivery, call will be delivered to last agent");
                        IsConnected = true;
                    }

                    #endregion

                    #region Last employee delivery

                    else if (CurrentDestination != null && DestinationSets.DeliveryMappingMode == DeliveryMappingModes.PickupToLastEmployee && Parameters["PlayWelcomeBeforeConnect"] == "0" && Parameters["SelectionBeforeFirstConnect"] == "0")
                    {
                        LogString(true, "Last employee delivery, call will be delivered to last employee");
                        IsConnected = true;
                    }

                    #endregion

                    #region Destinations

                    else if (DestinationSets.Destinations.Count == 0)
                    {
                        // This test comes before instant, standard and emergency delivery, so
                        // whenever those set IsConnected, the destination list has at least one
                        // entry. The delivery-mode switch relies on that.
                        LogString(true, "Call cannot be delivered, no destinations found, aborting delivery");
                        IsConnected = false;
                    }

                    #endregion

                    #region Instant delivery

                    else if (Parameters["InstantDelivery"] == "1" && Parameters["PlayWelcomeBeforeConnect"] == "0" && Parameters["SelectionBeforeFirstConnect"] == "0" && CallLength >= InitialHoldTime)
                    {
                        // Instant delivery here only allows the search for a free destination. The
                        // block after the switch still compares the queue position with the number
                        // of free members.
                        LogString(true, "Instant delivery, call should be delivered independent of queue position, checking free members");
                        IsConnected = true;
                    }

                    #endregion

                    #region Standard delivery

                    else if (Position == 1 && Parameters["PlayWelcomeBeforeConnect"] == "0" && Parameters["SelectionBeforeFirstConnect"] == "0" && CallLength >= InitialHoldTime)
                    {
                        // Example: with HoldTime 5 and a failed attempt at 50 s, a call on
                        // position 1 is offered again once CallLength reaches 55.
                        LogString(true, "Standard delivery, call is on position 1 and queue time has reached hold time");
                        IsConnected = true;
                    }

                    #endregion

                    #region Emergency delivery

                    else if (Position == 0)
                    {
                        // Position 0 is tried even when a welcome or selection before connect is
                        // still pending.
                        LogString(true, "Emergency delivery, call is on position 0, unexpected state!");
                        IsConnected = true;
                    }

                    #endregion

                    #region No delivery reason

                    else
                    {
                        LogString(true, "No delivery reason calculated");
                        IsConnected = false;
                    }

                    #endregion

                    #region Get current destination

                    // The destination search and the instant-delivery check run only when a
                    // delivery reason applied. Otherwise the pass continues with the transfer
                    // checks and media steps.
                    if (IsConnected)
                    {
                        #region CurrentDestination null

                        // No pickup or last-agent target exists, so a destination is chosen
                        // according to DestinationSets.DeliveryMode. Free-member counts are
                        // cleared first, for every set and for the flat destination list.
                        if (CurrentDestination == null)
                        {
                            foreach (DestinationSet DestinationSet in DestinationSets)
                            {
                                DestinationSet.ClearFreeMembers();
                            }
                            DestinationSets.Destinations.ClearFreeMembers();

                            // Both flags start at "1" here, and nothing in this method lowers
                            // them, so the tests after the switch see another value only if a
                            // CheckLogonState call changes them. IsConnected is reset, so only a
                            // destination confirmed by a mode below connects.
                            Parameters["AllDestinationsLoggedOff"] = "1";
                            Parameters["AllDestinationsBusy"] = "1";

                            IsConnected = false;

                            // Most cases leave CurrentDestination at the last destination they
                            // looked at, even when nothing was free; the longest-waiting case sets
                            // it only on success. IsConnected tells whether that destination may
                            // be called. A break directly inside a case leaves the switch, not the
                            // pass loop.
                            switch (DestinationSets.DeliveryMode)
                            {
                                #region Simple

                                case DeliveryModes.Simple:
                                    // Simple mode only ever tries the first destination of the
                                    // flat list.
                                    CurrentDestination = DestinationSets.Destinations.First();
                                    LoggedInState = CheckLogonState(CurrentDestination.DestinationSet, CurrentDestination);
                                    if (LoggedInState == (int)LoginStateValues.Online) { IsConnected = true; }
                                    break;

                                #endregion

                                #region .Size/.SizeAdv1/.SizeAdv2

                                case DeliveryModes.Size:
                                case DeliveryModes.SizeAdv1:
                                case DeliveryModes.SizeAdv2:
                                    foreach (Destination Destination in DestinationSets.Destinations)
                                    {
                                        CurrentDestination = Destination;
                                        // Size modes skip destinations whose DeliveryValue is at
                                        // or below the number of calls in the queue. Example: 3
                                        // queued calls and thresholds 2, 5 and 10 skip the first
                                        // destination and check the second. Size stops at the
                                        // first offline or busy destination, SizeAdv1 only at a
                                        // busy one, and SizeAdv2 keeps searching past both.
                                        if (InitialCallsInQueue >= Destination.DeliveryValue) { continue; }
                                        LoggedInState = CheckLogonState(CurrentDestination.DestinationSet, CurrentDestination);
                                        if (LoggedInState == (int)LoginStateValues.Offline && DestinationSets.DeliveryMode == DeliveryModes.Size) { break; }
                                        if (LoggedInState == (int)LoginStateValues.Busy && DestinationSets.DeliveryMode == DeliveryModes.Size) { break; }
                                        if (LoggedInState == (int)LoginStateValues.Busy && DestinationSets.DeliveryMode == DeliveryModes.SizeAdv1) { break; }
                                        if (LoggedInState != (int)LoginStateValues.Online) { continue; }
                                        IsConnected = true;
                                        break;
                                    }
                                    break;

                                #endregion

                                #region .Time/.TimeAdv1/.TimeAdv2

                                case DeliveryModes.Time:
                                case DeliveryModes.TimeAdv1:
                                case DeliveryModes.TimeAdv2:
                                    foreach (Destination Destination in DestinationSets.Destinations)
                                    {
                                        CurrentDestination = Destination;
                                        // Same pattern as the size modes, but DeliveryValue is
                                        // compared with the queue time. Example: thresholds 30 and
                                        // 120 with CallLength 45 skip the first destination; from
                                        // 120 seconds on, every destination is skipped and nothing
                                        // connects.
                                        if (CallLength >= Destination.DeliveryValue) { continue; }
                                        LoggedInState = CheckLogonState(CurrentDestination.DestinationSet, CurrentDestination);
                                        if (LoggedInState == (int)LoginStateValues.Offline && DestinationSets.DeliveryMode == DeliveryModes.Time) { break; }
                                        if (LoggedInState == (int)LoginStateValues.Busy && DestinationSets.DeliveryMode == DeliveryModes.Time) { break; }
                                        if (LoggedInState == (int)LoginStateValues.Busy && DestinationSets.DeliveryMode == DeliveryModes.TimeAdv1) { break; }
                                        if (LoggedInState != (int)LoginStateValues.Online) { continue; }
                                        IsConnected = true;
                                        break;
                                    }
                                    break;

                                #endregion

                                #region .Preferred

                                case DeliveryModes.Preferred:
                                    // Preferred mode walks the sets in order, and each set's
                                    // destinations in order, taking the first destination that is
                                    // online.
                                    foreach (DestinationSet DestinationSet in DestinationSets)
                                    {
                                        foreach (Destination Destination in DestinationSet)
                                        {
                                            CurrentDestination = Destination;
                                            LoggedInState = CheckLogonState(DestinationSet, CurrentDestination);
                                            if (LoggedInState != (int)LoginStateValues.Online) { continue; }
                                            IsConnected = true;
                                            break;
                                        }
                                        if (IsConnected) { break; }
                                    }
                                    break;

                                #endregion

                                #region .LongestWaiting/.LongestWaitingAdv1/.LongestWaitingAdv2/.LongestWaitingAdv3

                                case DeliveryModes.LongestWaiting:
                                case DeliveryModes.LongestWaitingAdv1:
                                case DeliveryModes.LongestWaitingAdv2:
                                case DeliveryModes.LongestWaitingAdv3:
                                    // Longest-waiting modes rank destination entries by last
                                    // activity, oldest first and then by name. They take the first
                                    // row whose destination gets 2 from CheckLogonState. The table
                                    // holds the Destination and DestinationEntry objects
                                    // themselves, so the chosen row leads straight back to its
                                    // destination.
                                    DataTable DataTable = new DataTable("LongestWaiting");
                                    DataTable.Columns.Add("Name").DataType = typeof(string);
                                    DataTable.Columns.Add("Number").DataType = typeof(string);
                                    DataTable.Columns.Add("LastActivity").DataType = typeof(DateTime);
                                    DataTable.Columns.Add("Destination").DataType = typeof(Destination);
                                    DataTable.Columns.Add("DestinationEntry").DataType = typeof(DestinationEntry);

                                    foreach (DestinationSet DestinationSet in DestinationSets)
                                    {
                                        // Plain LongestWaiting ranks every destination across all
                                        // sets in one table and stops after the first set
                                        // iteration. The Adv variants rank one set at a time and
                                        // move on to the next set only if nothing in the current
                                        // one was free.
                                        foreach (Destination Destination in DestinationSets.DeliveryMode == DeliveryModes.LongestWaiting ? DestinationSets.Destinations : DestinationSet)
                                        {
                                            // LongestWaitingAdv2 skips destinations already
                                            // recorded in CheckedDestinations for this set, except
                                            // in the last set. Recording happens in the ranking
                                            // loop below, and only for sets that already have a
                                            // CheckedDestinations key.
                                            if (DestinationSets.DeliveryMode == DeliveryModes.LongestWaitingAdv2 && DestinationSets.CheckedDestinations.ContainsKey(DestinationSet.UnresolvedDestinationSet) && DestinationSet != DestinationSets.Last() && DestinationSets.CheckedDestinations[DestinationSet.UnresolvedDestinationSet].Contains(Destination, new DestinationComparer())) { continue; }
                                            // LongestWaitingAdv3 applies the size rule:
                                            // destinations whose DeliveryValue is at or below the
                                            // number of queued calls are left out.
                                            if (DestinationSets.DeliveryMode == DeliveryModes.LongestWaitingAdv3 && InitialCallsInQueue >= Destination.DeliveryValue) { continue; }
                                            // Collect last activity, skip entries with empty internal number
                                            foreach (DestinationEntry DestinationEntry in Destination)
                                            {
                                                // Entries without an internal number get no row.
                                                // Remote users and groups take their last activity
                                                // from the remote server; all others use the local
                                                // user store.
                                                if (DestinationEntry.InternalNumber == string.Empty) { continue; }
                                                DataRow DataRow = DataTable.NewRow();
                                                DataRow["Name"] = DestinationEntry.Name;
                                                DataRow["Number"] = DestinationEntry.DialedNumber;
                                                if (DestinationEntry.NumberType.IsOneOf(NumberTypes.RemoteUser, NumberTypes.RemoteGroup)) { DataRow["LastActivity"] = RemoteInfo.GetRemoteLastActivity(DestinationEntry.RemoteServer, DestinationEntry.Name); }
                                                else { DataRow["LastActivity"] = UserInfo.GetLastActivity(DestinationEntry.Name, DestinationEntry.InternalNumber, true, DestinationEntry.PlugIn); }
                                                DataRow["Destination"] = Destination;
                                                DataRow["DestinationEntry"] = DestinationEntry;
                                                DataTable.Rows.Add(DataRow);
                                                LogString(true, $"Longest waiting delivery mode, destination: {DestinationEntry.Name} ({DestinationEntry.InternalNumber}) Last activity: {DataRow["LastActivity"]}");
                                            }
                                        }

                                        // Sort by last activity (oldest first), name (A..Z)
                                        DataTable DataTableSortedByLastActivity = DataTable.Select(string.Empty, "LastActivity ASC, Name ASC").ToDataTable(DataTable);
                                        LogDataTable(true, "Longest waiting delivery mode table", DataTableSortedByLastActivity);

                                        // Select with an empty filter keeps every row and sorts
                                        // it, and ToDataTable copies the rows into a table with
                                        // the same schema. Example: an entry last active an hour
                                        // ago is tried before one active a minute ago.
                                        foreach (DataRow DataRow in DataTableSortedByLastActivity.Rows)
                                        {
                                            // In Adv2, every row examined up to and including the
                                            // chosen one is added to the set's
                                            // CheckedDestinations, so a later ranking skips those
                                            // destinations.
                                            if (DestinationSets.DeliveryMode == DeliveryModes.LongestWaitingAdv2 && DestinationSets.CheckedDestinations.ContainsKey(DestinationSet.UnresolvedDestinationSet) && !DestinationSets.CheckedDestinations[DestinationSet.UnresolvedDestinationSet].Contains((Destination)DataRow["Destination"], new DestinationComparer())) { DestinationSets.CheckedDestinations[DestinationSet.UnresolvedDestinationSet].AddBase((Destination)DataRow["Destination"]); }

                                            if (CheckLogonState(((Destination)DataRow["Destination"]).DestinationSet, (Destination)DataRow["Destination"]) != 2) { continue; }
                                            CurrentDestination = (Destination)DataRow["Destination"];
                                            IsConnected = true;
                                            break;
                                        }
                                        DataTableSortedByLastActivity.Dispose();
                                        // After each set, the sorted copy is disposed and the
                                        // shared table is emptied, so the next set is ranked on
                                        // its own rows only.
                                        DataTable.Clear();

                                        if (IsConnected) { break; }
                                        if (DestinationSets.DeliveryMode == DeliveryModes.LongestWaiting) { break; }
                                    }
                                    DataTable.Dispose();
                                    break;

                                #endregion

                                #region .Sequential/.Sequential Rotate/.Sequential Abort/.Sequential Abort and Keep/.Sequential Rotate and Abort/.Sequential Rotate and Keep/.Sequential Endless

                                case DeliveryModes.Sequential:
                                case DeliveryModes.SequentialAdv1:
                                case DeliveryModes.SequentialAdv2:
                                case DeliveryModes.SequentialAdv3:
                                case DeliveryModes.SequentialAdv4:
                                case DeliveryModes.SequentialAdv5:
                                case DeliveryModes.SequentialAdv6:
                                case DeliveryModes.SequentialAdv7:
                                    // Sequential modes continue from the destination this call
                                    // tried last, kept in CurrentSequentialDestination across
                                    // passes. Without one, the list is rotated once. With one, the
                                    // list is rotated to that destination and then once more, so
                                    // checking starts with the destination after it.
                                    if (CurrentSequentialDestination == null)
                                    {
                                        LogString(true, "Sequential delivery mode, previous destination found (last entry)");
                                        DestinationSets.Destinations.Rotate(); // Rotate - Check if next user is available and use next entry (faster than previously)
                                    }
                                    else
                                    {
                                        CurrentDestination = CurrentSequentialDestination;
                                        LogObject(true, "Sequential delivery mode, previous destination", CurrentDestination);
                                        DestinationSets.Destinations.RotateTo(CurrentDestination); // Don't rotate - Check if last user is available and use last entry (faster than previously)
                                        DestinationSets.Destinations.Rotate(); // Rotate - Check if next user is available and use next entry (faster than previously)
                                    }
                                    LogCollection(true, "Sequential delivery mode table", DestinationSets.Destinations);

                                    foreach (Destination Destination in DestinationSets.Destinations)
                                    {
                                        CurrentDestination = Destination;
                                        // The position is saved before the null test, so reaching
                                        // the end marker stores null, and the next pass again
                                        // starts from a single rotation.
                                        CurrentSequentialDestination = CurrentDestination;

                                        if (Destination != null)
                                        {
                                            LogString(true, $"Sequential delivery mode, checking destination: {CurrentDestination.InternalNumber} ({CurrentDestination.DestinationIndexGlobal}/{DestinationSets.Destinations.Count - 1})");
                                            if (CheckLogonState(CurrentDestination.DestinationSet, CurrentDestination) == 2)
                                            {
                                                IsConnected = true;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // A null element marks that the sequence has gone
                                            // round. SequentialAdv4 and Adv5 end the method with
                                            // ReturnValue 46 and Action.QueueVoicemail through
                                            // return, skipping all later steps. Adv2 and Adv3 fall
                                            // back to the list's LastDestination and keep looping,
                                            // Adv6 and Adv7 set SequenceCompleted and stop, and
                                            // the other sequential modes just continue.
                                            if (DestinationSets.DeliveryMode.IsOneOf(DeliveryModes.SequentialAdv4, DeliveryModes.SequentialAdv5))
                                            {
                                                LogString(true, "Sequential delivery mode, sequence completed, exit queue...");
                                                ReturnValue = 46;
                                                NextAction = Action.QueueVoicemail;
                                                LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                                                return;
                                            }
                                            else if (DestinationSets.DeliveryMode.IsOneOf(DeliveryModes.SequentialAdv2, DeliveryModes.SequentialAdv3))
                                            {
                                                LogString(true, "Sequential delivery mode, sequence completed, keep destination...");
                                                CurrentDestination = DestinationSets.Destinations.LastDestination;
                                            }
                                            else if (DestinationSets.DeliveryMode.IsOneOf(DeliveryModes.SequentialAdv6, DeliveryModes.SequentialAdv7))
                                            {
                                                LogString(true, "Sequential delivery mode, sequence completed, set sequence completed flag...");
                                                Parameters["SequenceCompleted"] = "1";
                                                break;
                                            }
                                        }
                                    }

                                    // Be sure, that last destination is rotated to first entry
                                    DestinationSets.Destinations.RotateTo(CurrentDestination, true);
                                    break;

                                #endregion

                                #region .Rotary/.Rotary Abort/.Rotary Rotate and Abort/.Rotary Endless

                                case DeliveryModes.Rotary:
                                case DeliveryModes.RotaryAdv1:
                                case DeliveryModes.RotaryAdv6:
                                case DeliveryModes.RotaryAdv7:
                                    // Rotary modes share their position across calls: the last
                                    // destination is a global property keyed by the forwarding
                                    // destination. The default "not found" tells a missing
                                    // property apart from a stored null, which is what reaching
                                    // the end marker leaves. Both rotate once, while a stored
                                    // Destination is rotated to and then past.
                                    object LastDestination = GlobalInfo.GetGlobalProperty("GroupDelivery:Rotary:" + Parameters["ForwardingDestination"], "not found");

                                    if (LastDestination is string StringLastDestination && StringLastDestination == "not found")
                                    {
                                        LogString(true, "Rotary delivery mode, previous destination not found");
                                        DestinationSets.Destinations.Rotate(); // Rotate - Check if next user is available and use next entry (faster than previously)
                                    }
                                    else if (LastDestination == null)
                                    {
                                        LogString(true, "Rotary delivery mode, previous destination found (last entry)");
                                        DestinationSets.Destinations.Rotate(); // Rotate - Check if next user is available and use next entry (faster than previously)
                                    }
                                    else if (LastDestination is Destination DestinationLastDestination)
                                    {
                                        CurrentDestination = DestinationLastDestination;
                                        LogObject(true, "Rotary delivery mode, previous destination", CurrentDestination);
                                        DestinationSets.Destinations.RotateTo(CurrentDestination); // Don't rotate - Check if last user is available and use last entry (faster than previously)
                                        DestinationSets.Destinations.Rotate(); // Rotate - Check if next user is available and use next entry (faster than previously)
                                    }
                                    LogCollection(true, "Rotary delivery mode table", DestinationSets.Destinations);

                                    foreach (Destination Destination in DestinationSets.Destinations)
                                    {
                                        CurrentDestination = Destination;
                                        // The global position is written before each check,
                                        // including for the null end marker, so the next call
                                        // starts after the last destination this call examined.
                                        GlobalInfo.SetGlobalProperty("GroupDelivery:Rotary:" + Parameters["ForwardingDestination"], CurrentDestination);

                                        if (Destination != null)
                                        {
                                            LogString(true, $"Rotary delivery mode, checking destination: {CurrentDestination.InternalNumber} ({CurrentDestination.DestinationIndexGlobal}/{DestinationSets.Destinations.Count - 1})");
                                            if (CheckLogonState(CurrentDestination.DestinationSet, CurrentDestination) == 2)
                                            {
                                                IsConnected = true;
                                                break;
                                            }
                                        }
                                        else if (DestinationSets.DeliveryMode.IsOneOf(DeliveryModes.RotaryAdv6, DeliveryModes.RotaryAdv7))
                                        {
                                            // Only RotaryAdv6 and RotaryAdv7 stop at the end
                                            // marker and set SequenceCompleted; the other rotary
                                            // modes continue with the next element.
                                            LogString(true, "Rotary delivery mode, sequence completed, set sequence completed flag...");
                                            Parameters["SequenceCompleted"] = "1";
                                            break;
                                        }
                                    }
                                    break;

                                #endregion

                                #region .Random, .RandomAdv1

                                case DeliveryModes.Random:
                                case DeliveryModes.RandomAdv1:
                                    List<Destination> CheckedDestinations = new List<Destination>();
                                    Random Random = new Random();

                                    while (true)
                                    {
                                        // Random modes draw indexes with replacement, and a
                                        // destination already found unavailable is skipped when
                                        // drawn again. The loop ends at the first online
                                        // destination or once every destination has been found
                                        // unavailable. Example: with three destinations and one of
                                        // them online, the same offline one may be drawn several
                                        // times first.
                                        int i = Random.Next(DestinationSets.Destinations.Count);
                                        CurrentDestination = DestinationSets.Destinations[i];
                                        LogString(true, $"Random delivery mode, checking destination: {CurrentDestination.InternalNumber} ({i + 1}/{DestinationSets.Destinations.Count})");

                                        if (!CheckedDestinations.Contains(CurrentDestination))
                                        {
                                            LoggedInState = CheckLogonState(CurrentDestination.DestinationSet, CurrentDestination);
                                            if (LoggedInState != (int)LoginStateValues.Online) { CheckedDestinations.Add(CurrentDestination); }
                                            if (LoggedInState == (int)LoginStateValues.Online)
                                            {
                                                IsConnected = true;
                                                break;
                                            }
                                        }

                                        if (DestinationSets.Destinations.Count == CheckedDestinations.Count) { break; }
                                    }
                                    break;

                                #endregion
                            }

                            // && binds tighter than ||, so LoggedOffOverride "1" alone triggers
                            // this exit. Otherwise the call leaves as logged off only when the
                            // logged-off flag is still "1", the sequence is not complete and
                            // StayIfUserLoggedOff is "0".
                            if (Parameters["AllDestinationsLoggedOff"] == "1" && Parameters["SequenceCompleted"] == "0" && Parameters["StayIfUserLoggedOff"] == "0" || Parameters["LoggedOffOverride"] == "1")
                            {
                                LogString(true, "All destinations are logged off, proceed with logged off condition", true);
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Destination offline");
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusDestinationOffline);
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Offline");
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);
                                ReturnValue = 45;
                                NextAction = Action.LoggedOff;
                                LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                                break;
                            }
                            else if (Parameters["AllDestinationsBusy"] == "1" && Parameters["SequenceCompleted"] == "0" && Parameters["StayIfUserBusy"] == "0")
                            {
                                // All-busy is tested after all-logged-off. With StayIfUserBusy
                                // "0", the call ends with ReturnValue 45 but Action.QueueVoicemail
                                // instead of LoggedOff.
                                LogString(true, "All destinations are busy, proceed with queue voicemail", true);
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Destination busy");
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusDestinationBusy);
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Busy");
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);
                                ReturnValue = 45;
                                NextAction = Action.QueueVoicemail;
                                LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                                break;
                            }
                            else if (Parameters["AllDestinationsLoggedOff"] == "1" && Parameters["SequenceCompleted"] == "0")
                            {
                                // With StayIfUserLoggedOff set, the call keeps waiting; only the
                                // status and CDR show the offline state.
                                LogString(true, "All destinations are logged off, waiting for destination logging on", false);
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Destination offline");
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusDestinationOffline);
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);
                                if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Offline", this) == RESULT.Error) { return; }
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);
                            }
                        }

                        #endregion

                        #region CurrentDestination not null: Instant delivery - call will be delivered independent of queue position

                        // Instant delivery connects only while the call's position fits within the
                        // free members of the chosen destination's set. Example: 2 free members
                        // connect the calls at positions 1 and 2, while the call at position 3
                        // waits. This check overrides a positive result of the switch above, and a
                        // null FreeMembers also makes the call wait.
                        if (CurrentDestination != null && !DestinationSets.StateCheckingMode.IsOneOf(StateCheckingModes.Pickup) && !DestinationSets.DeliveryMappingMode.IsOneOf(DeliveryMappingModes.PickupToLastAgent, DeliveryMappingModes.PickupToLastEmployee) && Parameters["SequenceCompleted"] == "0" && Parameters["InstantDelivery"] == "1" && Parameters["PlayWelcomeBeforeConnect"] == "0" && Parameters["SelectionBeforeFirstConnect"] == "0")
                        {
                            Position = QueueInfo.GetCallPosition(Call, QueueID, CallID, out Positions);
                            if (CurrentDestination.DestinationSet.FreeMembers != null && Position <= (int)CurrentDestination.DestinationSet.FreeMembers)
                            {
                                LogString(true, $"Instant delivery, call will be delivered independent of queue position, number of free members: {CurrentDestination.DestinationSet.FreeMembers}");
                                IsConnected = true;
                            }
                            else
                            {
                                LogString(true, $"Instant delivery, only {CurrentDestination.DestinationSet.FreeMembers}/{Position} free members for instant delivery, waiting for members to become free...");
                                IsConnected = false;
                            }
                        }

                        #endregion
                    }

                    #endregion

                    #region Handle transferred calls

                    #region Wait for transfer status (some PBXs don't update call status during transfers while some do)

                    // Waits up to 10 seconds, checking once a second, for the calling party number
                    // to change. The flag is cleared first, so each request causes only one wait.
                    if (Parameters["WaitForTransferComplete"] == "1")
                    {
                        LogString("Waiting for transfer complete...");

                        Parameters["WaitForTransferComplete"] = "0";
                        int i = 0;
                        do
                        {
                            if (InitialCallingPartyNumber != PbxCall.CallingPartyNumber) { break; }
                            i++;
                            Thread.Sleep(1000);
                        }
                        while (i < 10);
                    }

                    #endregion

                    #region Update call associated user for reporting purposes

                    // A changed calling party number counts as a transfer.
                    // Language.StatusForwardedFrom plus the previous party's name is appended to
                    // the caller suffix, separated from earlier entries by <br>. The new number
                    // becomes the reference, so the same transfer is not reported twice.
                    if (InitialCallingPartyNumber != PbxCall.CallingPartyNumber)
                    {
                        LogString(true, "Calling party number changed, transfer detected");
                        if (CallerNameSuffix == string.Empty) { CallerNameSuffix = Language.StatusForwardedFrom + InitialCallingPartyName.CleanCallRouting().Trim(); } else { CallerNameSuffix = CallerNameSuffix + "<br>" + Language.StatusForwardedFrom + InitialCallingPartyName.CleanCallRouting().Trim(); }
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallerNameSuffix", CallerNameSuffix);
                        InitialCallingPartyNumber = PbxCall.CallingPartyNumber;
                    }

                    #endregion

                    #endregion

                    #region Reset variables if call will be connected

                    // A connect is attempted only with a chosen destination that has selected
                    // entries, and only while SequenceCompleted is "0". SelectedDestinationEntries
                    // is read here but not set in this method.
                    if (IsConnected && CurrentDestination != null && CurrentDestination.SelectedDestinationEntries != null && CurrentDestination.SelectedDestinationEntries.Any() && Parameters["SequenceCompleted"] == "0")
                    {
                        PBXResult IPBXScriptDestinationScriptResult;
                        PlugInEntry PlugIn;
                        object Value = null;

                        // With PlayHoldMusicOnConnect "0", a held call is taken off hold before
                        // dialing.
                        if (Parameters["PlayHoldMusicOnConnect"] == "0" && PbxCall.IsOnHold != 0) { PbxCall.Activate(); }

                        if (DestinationSets.StateCheckingMode == StateCheckingModes.Pickup)
                        {
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Pickup");
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusPickup + CurrentDestination.DialedNumber);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);
                            if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Pickup", this) == RESULT.Error) { return; }
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", CurrentDestination.SelectedDestinationEntries.Name);
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", GetConvertedNumber(CurrentDestination.SelectedDestinationEntries.InternalNumber));
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDeliveredDate", DateTime.Now);
                            LogCollection(false, "Picking up call " + CallIdentifier + " from queue " + QueueIdentifier + " to " + CurrentDestination.SelectedDestinationEntries.Name + " (" + CurrentDestination.SelectedDestinationEntries.DialedNumber + ")...", CurrentDestination.SelectedDestinationEntries, Color.DarkSeaGreen, true);

                            // Pickup dials without proceeding to a destination script (third
                            // argument 0) and on all devices (uint.MaxValue).
                            IPBXScriptDestinationScriptResult = PbxCall.ConnectToEx(CurrentDestination.SelectedDestinationEntries.DialedNumber, CurrentDestination.SelectedDestinationEntries.DeliveryTimeout, 0, string.Empty, string.Empty, ref Value, uint.MaxValue);

                            // Reset post processing time after pickup
                            PickupDestination = (string)QueueInfo.GetCallProperty(Call, QueueID, CallID, "PickupDestination", string.Empty);
                            // After the attempt, the pickup target's post-processing is reset with
                            // cause PickupFinished for every user row matching its base name.
                            // PickupDestination is then cleared, so the next pass does not pick up
                            // again.
                            PlugInInfo.TryGetPbxPlugInFromUserName(PickupDestination, out PlugIn);
                            foreach (DataRow DataRow in UserInfo.GetUsers(UserInfo.GetUserBaseName(PickupDestination, PlugIn), FilterType.Number, string.Empty, string.Empty, string.Empty, string.Empty, false, false, PlugIn).Rows)
                            {
                                UserInfo.SetPostProcessing((string)DataRow["VirtualName"], string.Empty, 0, PostProcessingCause.PickupFinished, string.Empty, true, PlugIn);
                            }
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "PickupDestination", string.Empty);

                            FirstConnect = true;
                        }
                        else
                        {
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Alerting");
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusAlerting + " (" + CurrentDestination.SelectedDestinationEntries.DialedNumber + ")");
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);
                            if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Alerting", this) == RESULT.Error) { return; }
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", CurrentDestination.SelectedDestinationEntries.DisplayName);
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", GetConvertedNumber(CurrentDestination.SelectedDestinationEntries.InternalNumber));
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDeliveredDate", DateTime.Now);
                            LogCollection(false, $"Connecting call {CallIdentifier} from queue {QueueIdentifier} to {CurrentDestination.SelectedDestinationEntries.DisplayName} ({CurrentDestination.SelectedDestinationEntries.DialedNumber}) for {CurrentDestination.SelectedDestinationEntries.DeliveryTimeout} seconds (Devices:{CurrentDestination.DestinationSet.DestinationDevices})", CurrentDestination.SelectedDestinationEntries, Color.DarkSeaGreen, true);
                            // The third argument asks the PBX to proceed with the destination's
                            // script when ProceedWithDestinationScript is set. The device mask is
                            // the set's DestinationDevices, or all devices when that value is 0.
                            IPBXScriptDestinationScriptResult = PbxCall.ConnectToEx(CurrentDestination.SelectedDestinationEntries.DialedNumber, CurrentDestination.SelectedDestinationEntries.DeliveryTimeout, CurrentDestination.ProceedWithDestinationScript ? 1 : 0, string.Empty, string.Empty, ref Value, CurrentDestination.DestinationSet.DestinationDevices == 0 ? uint.MaxValue : (uint)CurrentDestination.DestinationSet.DestinationDevices);
                            FirstConnect = true;
                        }

                        // Connected
                        if (IPBXScriptDestinationScriptResult.IsOneOf(PBXResult.PBXSuccess))
                        {
                            // GetConnectedNameAndNumber receives Parameters, and the
                            // ConnectedName, ConnectedNumber and ConnectedPlugIn entries read
                            // below come from Parameters after this call; of its out values only
                            // the plug-in is used.
                            GetConnectedNameAndNumber(Parameters, out _, out PlugInEntry ConnectedPlugIn);

                            ConnectedNameSuffix = Language.StatusSuffixAfterDisconnectConnect;

                            #region Check two queue situation (add remote destination for agent accounting which will be located on another queue server)

                            // If there are remote destinations in selection => DestinationSet contains remote destination as well
                            foreach (DestinationEntry SelectedDestinationEntry in CurrentDestination.SelectedDestinationEntries.Where(DestinationEntry => DestinationEntry.RemoteServer != null))
                            {
                                CurrentDestination.ConnectedDestinationEntries.AddBase(SelectedDestinationEntry);
                            }
                            // cover groups
                            if (!CurrentDestination.ConnectedDestinationEntries.Any())
                            {
                                // When no selected entry is remote, ConnectedDestinationEntries
                                // gets one entry built from the connected name and number, with
                                // the number completed by the connected plug-in.
                                CurrentDestination.ConnectedDestinationEntries.AddBase(new DestinationEntry { Name = Parameters["ConnectedName"], InternalNumber = Parameters["ConnectedNumber"], DialedNumber = ConnectedPlugIn.ToCompleteNumber(Parameters["ConnectedNumber"]), PlugIn = ConnectedPlugIn });
                            }

                            #endregion

                            #region Generate DestinationSets log

                            LogCollection(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " is connected to " + Parameters["ConnectedName"] + " (" + Parameters["ConnectedNumber"] + ") wait while call has ended...", CurrentDestination.ConnectedDestinationEntries, true);

                            #endregion

                            #region Remove database phone call entries

                            // Groups among the selected entries are expanded with ResolveGroup,
                            // and only users and remote users are kept.
                            // DeletePhoneCallEntryOnConnect wins over
                            // ChangePhoneCallEntryOnConnect when both are "1". All ids in
                            // CallIDHistory are passed, so the history collected at the end of
                            // each pass matters here.
                            foreach (DestinationEntry DestinationEntry in CurrentDestination.SelectedDestinationEntries.SelectMany(SelectedDestinationEntry => CurrentDestination.ResolveGroup(SelectedDestinationEntry), (SelectedDestinationEntry, DestinationEntry) => new { SelectedDestinationEntry, DestinationEntry }).Where(e => e.DestinationEntry.NumberType.IsOneOf(NumberTypes.User, NumberTypes.RemoteUser)).Select(e => e.DestinationEntry))
                            {
                                if (Parameters["DeletePhoneCallEntryOnConnect"] == "1" || Parameters["ChangePhoneCallEntryOnConnect"] == "1")
                                {
                                    if (Parameters["DeletePhoneCallEntryOnConnect"] == "1") { LogString(true, "Delete phone call entries"); } else if (Parameters["ChangePhoneCallEntryOnConnect"] == "1") { LogString(true, "Change phone call entries"); }
                                    LogString(true, "Phone call user entry: " + DestinationEntry.Name);
                                    if (Parameters["DeletePhoneCallEntryOnConnect"] == "1") { UserInfo.ChangeUserPhoneCallEntry(DestinationEntry.Name, Parameters["ConnectedName"], CallIDHistory, PhoneCallEntryActions.Remove, DestinationEntry.PlugIn); } else if (Parameters["ChangePhoneCallEntryOnConnect"] == "1") { UserInfo.ChangeUserPhoneCallEntry(DestinationEntry.Name, Parameters["ConnectedName"], CallIDHistory, PhoneCallEntryActions.Change, DestinationEntry.PlugIn); }
                                }
                            }

                            #endregion

                            #region Set queue statistics

                            QueueInfo.PickupAbort(QueueID, CallID);

                            #region Set call properties

                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedName", Parameters["ConnectedName"]);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNumber", Parameters["ConnectedNumber"]);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedPlugIn", Parameters["ConnectedPlugIn"]);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "InitialConnectedName", Parameters["ConnectedName"]);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "InitialConnectedNumber", Parameters["ConnectedNumber"]);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNameSuffix", Language.StatusSuffixConnected);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Connected");
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusConnected);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", "ColorSetActiveConnection");
                            if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Connected", this) == RESULT.Error) { return; }
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedName", UserInfo.GetUserName(Parameters["ConnectedName"], Parameters["ConnectedPlugIn"]));
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedNumber", Parameters["ConnectedNumber"]);
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectDate", DateTime.Now);
                            CallInfo.SetCallProperty(CallID, "ConnectTime", DateTime.Now);
                            #endregion

                            #region Remove lost calls
                            // Earlier lost calls from the same caller number are removed from the
                            // queue, with "Call Routing" passed as the source.
                            QueueInfo.RemoveLostCalls(QueueID, CallID, Parameters["CallerNumber"], "Call Routing");
                            #endregion
                            // A successful connect ends the loop with ReturnValue 41 and
                            // Action.WaitForDisconnect. WaitForDisconnect is not in the loop's
                            // stop condition, so the break is what ends the loop.
                            ReturnValue = 41;
                            NextAction = Action.WaitForDisconnect; // leave queue for this call
                            LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                            break;
                            #endregion
                        }

                        // Destination script
                        if (IPBXScriptDestinationScriptResult.IsOneOf(PBXResult.PBXDestinationScriptStarted))
                        {
                            LogCollection(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " is connected to " + CurrentDestination.SelectedDestinationEntries.DisplayName + " (" + CurrentDestination.SelectedDestinationEntries.DialedNumber + "), stop queue processing", CurrentDestination.SelectedDestinationEntries, true);

                            // When the PBX hands the call to a destination script, no connected
                            // party is known. The selected entries' display name and dialed number
                            // are recorded, and the plug-in is the empty GUID in braces format.
                            // The loop ends with ReturnValue 41 but Action.Clear.
                            Parameters["ConnectedName"] = CurrentDestination.SelectedDestinationEntries.DisplayName;
                            Parameters["ConnectedNumber"] = CurrentDestination.SelectedDestinationEntries.DialedNumber;
                            Parameters["ConnectedPlugIn"] = Guid.Empty.ToString("B");

                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedName", Parameters["ConnectedName"]);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNumber", Parameters["ConnectedNumber"]);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedPlugIn", Parameters["ConnectedPlugIn"]);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "InitialConnectedName", Parameters["ConnectedName"]);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "InitialConnectedNumber", Parameters["ConnectedNumber"]);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Connected");
                            if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Connected", this) == RESULT.Error) { return; }
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedName", UserInfo.GetUserName(Parameters["ConnectedName"], Parameters["ConnectedPlugIn"]));
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedNumber", Parameters["ConnectedNumber"]);
                            ReturnValue = 41;
                            NextAction = Action.Clear;
                            LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                            break;
                        }

                        // Deadcall
                        if (IPBXScriptDestinationScriptResult == PBXResult.PBXCallTermOriginatorDisconnected)
                        {
                            LogString(true, $"Call {CallIdentifier} from queue {QueueIdentifier} originator has been disconnected while connecting to destination ({IPBXScriptDestinationScriptResult})", true);

                            // The caller hung up during the attempt: the call is marked lost, and
                            // the loop ends without this branch setting ReturnValue or NextAction.
                            // A true mail result returns instead of breaking.
                            IsDisconnected = true;

                            #region Set queue statistics
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Lost");
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusLost);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackStatusDisplay", Language.StatusLost);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", "ColorSetLostConnection");
                            if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Lost", this) == RESULT.Error) { return; }
                            #endregion

                            // Check call mails
                            if (CheckSituationAndSendMail(true, MailNotifications.Disconnect, null, CurrentDestination.SelectedDestinationEntries)) { return; }
                            break;
                        }

                        // Rejected
                        else if (IPBXScriptDestinationScriptResult == PBXResult.PBXCallTermReject)
                        {
                            LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " has been rejected", true);

                            #region Set queue statistics

                            if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Rejected", this) == RESULT.Error) { return; }
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", CurrentDestination.SelectedDestinationEntries.DisplayName);
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", GetConvertedNumber(CurrentDestination.SelectedDestinationEntries.InternalNumber));
                            CallLength = (int)QueueInfo.GetCallProperty(Call, QueueID, CallID, "Duration", CallLength);
                            // Rejected, timed-out, busy, unreachable, failed and unhandled
                            // attempts all push the next standard or instant attempt to CallLength
                            // + HoldTime, and the loop continues. Example: a rejection at 80 s
                            // with HoldTime 5 allows the next attempt from 85 s.
                            InitialHoldTime = CallLength + HoldTime;
                            #endregion

                            // Send mail
                            CheckSituationAndSendMail(false, MailNotifications.Failure, new Dictionary<string, string> { { "%reason%", "Rejected" }, { "%deliverednumber%", GetConvertedNumber(CurrentDestination.SelectedDestinationEntries.InternalNumber) }, { "%deliveredtime%", CallLength.ToString(CultureInfo.InvariantCulture) } }, CurrentDestination.SelectedDestinationEntries);
                        }

                        // Call deflected
                        else if (IPBXScriptDestinationScriptResult == PBXResult.PBXCallTermDeflected)
                        {
                            // The deflection target reported by the PBX is stored in Parameters.
                            // Any target except "voicemail" is dialed with
                            // LoggedOffDestinationTimeout as the timeout, scripts allowed and all
                            // devices. Success ends the loop with ReturnValue 40 and Action.Clear.
                            Parameters["DeflectionAddress"] = PbxCall.DeflectionAddress;

                            if (Parameters["DeflectionAddress"] != "voicemail")
                            {
                                LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " has been deflected to " + Parameters["DeflectionAddress"] + ", transfer call to deflection address and stop queue processing", true);

                                #region Set queue statistics
                                if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Deflected", this) == RESULT.Error) { return; }
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", CurrentDestination.SelectedDestinationEntries.DisplayName);
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", GetConvertedNumber(CurrentDestination.SelectedDestinationEntries.InternalNumber));
                                #endregion

                                #region Retrieve call
                                int OnHoldStatus = PbxCall.IsOnHold;
                                if (OnHoldStatus != 0) { PbxCall.Activate(); }
                                #endregion

                                if (PbxCall.ConnectToEx(Parameters["DeflectionAddress"], int.Parse(Parameters["LoggedOffDestinationTimeout"]), 1, string.Empty, string.Empty, ref Value, uint.MaxValue).IsOneOf(PBXResult.PBXDestinationScriptStarted, PBXResult.PBXSuccess))
                                {
                                    GetConnectedNameAndNumber(Parameters, out _, out _);

                                    #region Set queue statistics
                                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Deflected");
                                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedName", Parameters["ConnectedName"]);
                                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNumber", Parameters["ConnectedNumber"]);
                                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedPlugIn", Parameters["ConnectedPlugIn"]);
                                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "InitialConnectedName", Parameters["ConnectedName"]);
                                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "InitialConnectedNumber", Parameters["ConnectedNumber"]);
                                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedName", UserInfo.GetUserName(Parameters["ConnectedName"], Parameters["ConnectedPlugIn"]));
                                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedNumber", Parameters["ConnectedNumber"]);
                                    #endregion

                                    ReturnValue = 40;
                                    NextAction = Action.Clear;
                                    LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                                    break;
                                }
                                else
                                {
                                    LogString(true, "Call deflection not successful");
                                    // If the deflection fails and the call was held before, hold
                                    // music is restarted, provided one is configured.
                                    if (OnHoldStatus != 0 && !Parameters["HoldMusic"].IsZeroOrEmpty()) { PbxCall.Hold(Parameters["HoldMusic"]); }
                                }
                            }
                            else
                            {
                                // A deflection to voicemail is only logged. The call stays in the
                                // queue, and the finalize step below still runs for it.
                                LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " has been deflected to " + Parameters["DeflectionAddress"] + " but deflection to voicemail is not allowed");
                            }
                        }

                        // Timeout
                        else if (IPBXScriptDestinationScriptResult == PBXResult.PBXTimeout)
                        {
                            LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " has timed out", true);

                            #region Set queue statistics

                            if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Timeout", this) == RESULT.Error) { return; }
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", CurrentDestination.SelectedDestinationEntries.DisplayName);
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", GetConvertedNumber(CurrentDestination.SelectedDestinationEntries.InternalNumber));
                            CallLength = (int)QueueInfo.GetCallProperty(Call, QueueID, CallID, "Duration", CallLength);
                            InitialHoldTime = CallLength + HoldTime;
                            #endregion

                            // A timeout, like a rejection, sends a failure mail carrying the
                            // reason, the converted internal number and the queue time.
                            CheckSituationAndSendMail(false, MailNotifications.Failure, new Dictionary<string, string> { { "%reason%", "Timeout" }, { "%deliverednumber%", GetConvertedNumber(CurrentDestination.SelectedDestinationEntries.InternalNumber) }, { "%deliveredtime%", CallLength.ToString(CultureInfo.InvariantCulture) } }, CurrentDestination.SelectedDestinationEntries);
                        }

                        // Destination busy
                        else if (IPBXScriptDestinationScriptResult == PBXResult.PBXCallTermDestinationBusy)
                        {
                            LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " destination is busy", true);

                            #region Set queue statistics

                            // A busy destination gets no failure mail, and the finalize step below
                            // skips the auto log-off check for it.
                            if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Busy", this) == RESULT.Error) { return; }
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", CurrentDestination.SelectedDestinationEntries.DisplayName);
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", GetConvertedNumber(CurrentDestination.SelectedDestinationEntries.InternalNumber));
                            CallLength = (int)QueueInfo.GetCallProperty(Call, QueueID, CallID, "Duration", CallLength);
                            InitialHoldTime = CallLength + HoldTime;
                            #endregion
                        }

                        // Destination unreachable
                        else if (IPBXScriptDestinationScriptResult == PBXResult.PBXCallTermDestinationUnreachable)
                        {
                            LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " destination is unreachable", true);

                            #region Set queue statistics

                            if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Unreachable", this) == RESULT.Error) { return; }
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", CurrentDestination.SelectedDestinationEntries.DisplayName);
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", GetConvertedNumber(CurrentDestination.SelectedDestinationEntries.InternalNumber));
                            CallLength = (int)QueueInfo.GetCallProperty(Call, QueueID, CallID, "Duration", CallLength);
                            InitialHoldTime = CallLength + HoldTime;
                            #endregion
                        }

                        // Call failed
                        else if (IPBXScriptDestinationScriptResult == PBXResult.PBXFailure)
                        {
                            LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " has failed while connecting to destination", true);

                            #region Set queue statistics

                            // The result of this CDRState write is not checked, so unlike the
                            // other outcomes it cannot end the method early.
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Failure");
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", CurrentDestination.SelectedDestinationEntries.DisplayName);
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", GetConvertedNumber(CurrentDestination.SelectedDestinationEntries.InternalNumber));
                            CallLength = (int)QueueInfo.GetCallProperty(Call, QueueID, CallID, "Duration", CallLength);
                            InitialHoldTime = CallLength + HoldTime;
                            #endregion

                        }

                        // Call cancelled
                        else if (IPBXScriptDestinationScriptResult == PBXResult.PBXCallTermCancelled)
                        {
                            LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " has been cancelled by server", true);

                            #region Set queue statistics
                            if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Cancelled", this) == RESULT.Error) { return; }
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);
                            #endregion
                            // A server cancellation ends the loop with ReturnValue 42 and
                            // Action.Clear, so the finalize step is skipped.
                            ReturnValue = 42;
                            NextAction = Action.Clear;
                            LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                            break;
                        }

                        // Call unhandled
                        else
                        {
                            LogString(true, $"Call {CallIdentifier} from queue {QueueIdentifier} returned value: {IPBXScriptDestinationScriptResult}", true);

                            #region Set queue statistics

                            // Any other PBX result is stored as its enum name in CDRState. This
                            // branch records the dialed number, not the internal number, as the
                            // CDR destination.
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", IPBXScriptDestinationScriptResult.ToString());
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", CurrentDestination.SelectedDestinationEntries.DisplayName);
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", GetConvertedNumber(CurrentDestination.SelectedDestinationEntries.DialedNumber));

                            CallLength = (int)QueueInfo.GetCallProperty(Call, QueueID, CallID, "Duration", CallLength);
                            InitialHoldTime = CallLength + HoldTime;
                            #endregion

                            CheckSituationAndSendMail(false, MailNotifications.Failure, new Dictionary<string, string> { { "%reason%", IPBXScriptDestinationScriptResult.ToString() }, { "%deliverednumber%", GetConvertedNumber(CurrentDestination.SelectedDestinationEntries.InternalNumber) }, { "%deliveredtime%", CallLength.ToString(CultureInfo.InvariantCulture) } }, CurrentDestination.SelectedDestinationEntries);
                        }

                        // Finalize destination(s)
                        if (!IPBXScriptDestinationScriptResult.IsOneOf(PBXResult.PBXSuccess, PBXResult.PBXCallTermOriginatorDisconnected))
                        {
                            // Reached by the outcomes that did not end the loop: rejection,
                            // unsuccessful or voicemail deflection, timeout, busy, unreachable,
                            // failure and unhandled results. Each resolved user or remote user
                            // gets its last activity set to now, which moves it behind the others
                            // in longest-waiting rankings.
                            foreach (DestinationEntry DestinationEntry in CurrentDestination.SelectedDestinationEntries.SelectMany(SelectedDestinationEntry => CurrentDestination.ResolveGroup(SelectedDestinationEntry), (SelectedDestinationEntry, DestinationEntry) => new { SelectedDestinationEntry, DestinationEntry }).Where(e => e.DestinationEntry.NumberType.IsOneOf(NumberTypes.User, NumberTypes.RemoteUser)).Select(e => e.DestinationEntry))
                            {
                                #region Record last activity
                                if (DestinationEntry.NumberType.IsOneOf(NumberTypes.RemoteUser, NumberTypes.RemoteGroup)) { LogObject(true, $"Setting last activity for {DestinationEntry.Name} ({DestinationEntry.RemoteServer.DialPrefix + DestinationEntry.InternalNumber}) to: {DateTime.Now}", DestinationEntry); }
                                else { LogObject(true, $"Setting last activity for {DestinationEntry.Name} ({DestinationEntry.InternalNumber}) to: {DateTime.Now}", DestinationEntry); }
                                if (DestinationEntry.NumberType.IsOneOf(NumberTypes.RemoteUser, NumberTypes.RemoteGroup)) { RemoteInfo.SetRemoteLastActivity(DestinationEntry.RemoteServer, DestinationEntry.Name); }
                                else { UserInfo.SetLastActivity(DestinationEntry.Name, DestinationEntry.InternalNumber, true, DestinationEntry.PlugIn); }
                                #endregion

                                #region Post processing
                                // Busy results skip CheckMembersToLogOff. Every other result that
                                // reaches this point passes the set's AutoLogOff mode and the
                                // entry to it.
                                if (!IPBXScriptDestinationScriptResult.IsOneOf(PBXResult.PBXCallTermDestinationBusy)) { CheckMembersToLogOff(CurrentDestination.DestinationSet.AutoLogOff, DestinationEntry); }
                                #endregion

                                #region Post processing for failures
                                // For the listed hard failures, and only while
                                // Globals.FailureOnFailedDeliveryAttemptDisabled is 0, the user is
                                // given 300 seconds of post-processing with cause Failure.
                                // PBXTimeout is not in the list, so plain timeouts do not lock.
                                if (Globals.FailureOnFailedDeliveryAttemptDisabled == 0 && IPBXScriptDestinationScriptResult.IsOneOf(PBXResult.PBXCallTermDestinationUnreachable, PBXResult.PBXCallTermIncompatibleDestination, PBXResult.PBXCallTermNetworkCongestion, PBXResult.PBXCallTermNoAnswer, PBXResult.PBXCallTermNoChannelAvailable, PBXResult.PBXCallTermPermissionDenied, PBXResult.PBXCallTermSecurityNegotiationFailed, PBXResult.PBXCallTermToLate, PBXResult.PBXCallTermWrongNumber, PBXResult.PBXFailure))
                                {
                                    // The same true result that makes other call sites leave the
                                    // method skips the lock here. Remote users are locked on their
                                    // remote server, and local users through UserInfo with their
                                    // plug-in.
                                    if (!CheckSituationAndSendMail(true, MailNotifications.None))
                                    {
                                        LogObject(true, $"Locking user {DestinationEntry.Name} ({DestinationEntry.InternalNumber}) resulting from failed delivery", DestinationEntry, true);
                                        if (DestinationEntry.NumberType == NumberTypes.RemoteUser) { RemoteInfo.SetRemotePostProcessingTime(DestinationEntry.RemoteServer, DestinationEntry.Name, 300, PostProcessingCause.Failure, CallID, null, true, "Call Routing"); }
                                        else if (DestinationEntry.NumberType == NumberTypes.User) { UserInfo.SetPostProcessingTime(DestinationEntry.Name, string.Empty, 300, PostProcessingCause.Failure, CallID, string.Empty, true, "Call Routing", string.Empty, DestinationEntry.PlugIn); }
                                    }
                                    else
                                    {
                                        LogObject(true, $"Skip locking user {DestinationEntry.Name} ({DestinationEntry.InternalNumber}) resulting from failed delivery", DestinationEntry, true);
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                    else
                    {
                        // Reached whenever no connect is attempted in this pass; the call
                        // continues with the media steps.
                        LogString("Aborting connection attempt for call " + CallIdentifier + " from queue " + QueueIdentifier + " no available members found");
                    }

                    #endregion

                    #endregion

                    #region Call will not connect, check call and play announcements from queue statistics

                    // A caller not yet answered and not on hold is accepted with 200 ms of silence
                    // when hold music is configured. It can then wait
                    // Globals.WaitBeforeWelcomeAnnouncement milliseconds before any welcome is
                    // played.
                    if (!AnsweredCallCreated && PbxCall.IsOnHold == 0 && !Parameters["HoldMusic"].IsZeroOrEmpty())
                    {
                        LogString($"Accept call {CallIdentifier} from queue {QueueIdentifier} and wait {Globals.WaitBeforeWelcomeAnnouncement} ms");
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRScriptConnectDate", DateTime.Now);
                        PbxCall.PlayMessage(@"Announcements/Silence_200ms.wav");
                        if (Globals.WaitBeforeWelcomeAnnouncement > 0) { PbxScript.Sleep(Globals.WaitBeforeWelcomeAnnouncement); }
                        AnsweredCallCreated = true;
                    }

                    // Check call mails
                    if (CheckSituationAndSendMail(true, MailNotifications.Disconnect)) { return; }

                    // Restarts hold music when a custom delivery change named HoldMusic: the call
                    // is activated and held again with the new file, and the name is finally
                    // removed from ParametersChanged. The log treats a 0 result from Hold as
                    // success.
                    if (PbxCall.IsOnHold != 0 && ParametersChanged.Contains("HoldMusic"))
                    {
                        LogString("Hold music " + CallIdentifier + " from queue " + QueueIdentifier + " changed to " + Parameters["HoldMusic"]);
                        PbxCall.Activate();
                        LogString(true, PbxCall.Hold(Parameters["HoldMusic"]) == 0 ? "Call " + CallIdentifier + " from queue " + QueueIdentifier + " put on hold" : "Error while putting call " + CallIdentifier + " from queue " + QueueIdentifier + " on hold, trying to proceed...", false);
                        ParametersChanged.Remove("HoldMusic");
                    }

                    // PlayHoldMusicOnWelcome "1" puts the caller on hold before a welcome
                    // announcement is played.
                    if (PbxCall.IsOnHold == 0 && !Parameters["HoldMusic"].IsZeroOrEmpty() && Parameters["PlayHoldMusicOnWelcome"] == "1" && !Parameters["AnnouncementWelcome"].IsZeroOrEmpty())
                    {
                        LogString("Putting call " + CallIdentifier + " from queue " + QueueIdentifier + " on hold (" + Parameters["HoldMusic"] + ") for welcome announcement");
                        LogString(true, PbxCall.Hold(Parameters["HoldMusic"]) == 0 ? "Call " + CallIdentifier + " from queue " + QueueIdentifier + " put on hold" : "Error while putting call " + CallIdentifier + " from queue " + QueueIdentifier + " on hold, trying to proceed...", false);
                        AnsweredCallCreated = true;
                    }

                    if (CheckSituationAndSendMail(true, MailNotifications.Disconnect)) { return; }

                    // Plays every welcome entry in order. The welcome plays only once, because
                    // AnnouncementWelcome and PlayWelcomeBeforeConnect are set to "0" after this
                    // block whether or not anything was played. This also releases the delivery
                    // reasons that wait for PlayWelcomeBeforeConnect "0".
                    if (!Parameters["AnnouncementWelcome"].IsZeroOrEmpty())
                    {
                        foreach (AnnouncementFile WelcomeAnnouncementFile in WelcomeAnnouncementFiles)
                        {
                            LogString("Playing welcome announcement: " + WelcomeAnnouncementFile.Name + " from queue " + QueueIdentifier + " " + (Parameters["PlayWelcomeBeforeConnect"] == "1" ? "before first connection attempt" : string.Empty), true);

                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Playing welcome...");
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusPlayingWelcome);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", "(" + Path.GetFileName(WelcomeAnnouncementFile.Name) + ")");
                            if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "WelcomeAnnouncement", this) == RESULT.Error) { return; }
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);

                            // Without control digits, the file plays to its end. With control
                            // digits, GetDtmfInput plays it, and on success a beep
                            // (AnnouncementWelcomeDTMFControlConfirmation "1") or 200 ms of
                            // silence follows.
                            if (Parameters["AnnouncementWelcomeDTMFControlDigits"] == string.Empty) { PbxCall.PlayMessage(WelcomeAnnouncementFile.Name); } else if (PbxCall.GetDtmfInput(WelcomeAnnouncementFile.Name, 0, 0, Parameters["AnnouncementWelcomeDTMFControlDigits"], 0, ref Dummy) == PBXResult.PBXSuccess)
                            {
                                PbxCall.PlayMessage(Parameters["AnnouncementWelcomeDTMFControlConfirmation"] == "1" ? "Beep.wav" : "Announcements/Silence_200ms.wav");
                            }
                            // A welcome entry with a position value also announces the caller's
                            // current CallPosition property, passing the entry's position and
                            // prefix to AnnounceNumber.
                            if (WelcomeAnnouncementFile.Position != string.Empty) { AnnounceNumber((int)QueueInfo.GetCallProperty(Call, QueueID, CallID, "CallPosition", 0), WelcomeAnnouncementFile.Position, WelcomeAnnouncementFile.Prefix); }
                        }

                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Waiting...");
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusWaiting);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);

                        // After the welcome, the next timed action is rescheduled from the current
                        // queue time, so the first announcement or menu comes a full timeout after
                        // the welcome ended. Example: a welcome that ends at 18 s with
                        // AnnouncementTimeout 30 makes the first announcement due at 48 s.
                        CallLength = (int)QueueInfo.GetCallProperty(Call, QueueID, CallID, "Duration", CallLength);
                        if (!Parameters["AnnouncementFile"].IsZeroOrEmpty() && AnnouncementTimeout != 0)
                        {
                            NextPosition = ActionType.Announcement;
                            NextPositionTimeout = CallLength + AnnouncementTimeout;
                        }
                        else if ((Parameters["AnnouncementFile"] == "0" || AnnouncementTimeout == 0) && !Parameters["SelectionFile"].IsZeroOrEmpty() && SelectionTimeout != 0)
                        {
                            NextPosition = ActionType.Selection;
                            NextPositionTimeout = CallLength + SelectionTimeout;
                        }
                        else if (Parameters["SelectionFile"] == "0" && SelectionTimeout == 0 && Parameters["AnnouncementFile"] == "0" && AnnouncementTimeout == 0)
                        {
                            NextPosition = ActionType.None;
                        }
                    }

                    // reset welcome after first handling
                    Parameters["AnnouncementWelcome"] = "0";
                    ParametersLocked.Add("AnnouncementWelcome");
                    Parameters["PlayWelcomeBeforeConnect"] = "0";
                    ParametersLocked.Add("PlayWelcomeBeforeConnect");

                    // Check call mails
                    if (CheckSituationAndSendMail(true, MailNotifications.Disconnect)) { return; }

                    #endregion

                    #region Play hold music and wait for possible connect from last loop

                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Waiting...");
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusWaiting);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);

                    // With PlayHoldMusicOnConnect "0", the first pass plays no hold music. Later
                    // passes hold the call when hold music exists and the call is not already
                    // held.
                    if (Parameters["PlayHoldMusicOnConnect"] == "0" && !FirstLoopCompleted)
                    {
                        LogString("Skip music on hold for call " + CallIdentifier + " from queue " + QueueIdentifier + " as no music on hold while connecting is set and first loop is not completed");
                    }
                    else if (PbxCall.IsOnHold == 0 && !Parameters["HoldMusic"].IsZeroOrEmpty())
                    {
                        LogString("Putting call " + CallIdentifier + " from queue " + QueueIdentifier + " on hold (" + Parameters["HoldMusic"] + ")");
                        LogString(true, PbxCall.Hold(Parameters["HoldMusic"]) == 0 ? "Call " + CallIdentifier + " from queue " + QueueIdentifier + " put on hold" : "Error while putting call " + CallIdentifier + " from queue " + QueueIdentifier + " on hold, trying to proceed...", false);
                        AnsweredCallCreated = true;
                    }
                    else if (Parameters["HoldMusic"].IsZeroOrEmpty())
                    {
                        // Without hold music, PBX alerting is used instead, after CDRState has
                        // been set to Alerting.
                        LogString("Play alerting for call " + CallIdentifier + " from queue " + QueueIdentifier);
                        if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Alerting", this) == RESULT.Error) { return; }
                        PbxCall.Alerting();
                        AnsweredCallCreated = true;
                    }

                    // Check call mails
                    if (CheckSituationAndSendMail(true, MailNotifications.Disconnect)) { return; }

                    #region Announcement

                    CallLength = (int)QueueInfo.GetCallProperty(Call, QueueID, CallID, "Duration", CallLength);
                    // An announcement is due when NextPosition says so and the queue time has
                    // reached NextPositionTimeout. It is played only while no
                    // welcome-before-connect or selection flags are pending. The rescheduling and
                    // counter update below run either way.
                    if (NextPosition == ActionType.Announcement && CallLength >= NextPositionTimeout)
                    {
                        if (Parameters["PlayWelcomeBeforeConnect"] == "0" && Parameters["SelectionAfterFirstConnect"] == "0" && Parameters["SelectionBeforeFirstConnect"] == "0")
                        {
                            if (!Parameters["AnnouncementFile"].IsZeroOrEmpty() && AnnouncementTimeout != 0)
                            {
                                LogString($"Call {CallIdentifier} from queue {QueueIdentifier} has reached announcement timeout at {CallLength} seconds", true);
                                LogString(true, "Playing announcement: " + AnnouncementFiles[AnnouncementCounter].Name + " from queue " + QueueIdentifier, true);

                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Playing announcement");
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusPlayingAnnouncement);
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", "(" + Path.GetFileName(AnnouncementFiles[AnnouncementCounter].Name) + ")");
                                if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Announcement", this) == RESULT.Error) { return; }
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);

                                // As with the welcome, AnnouncementDTMFControlDigits makes the
                                // file play through GetDtmfInput with those digits, and
                                // AnnouncementDTMFControlConfirmation picks a beep or silence
                                // after a successful input.
                                if (Parameters["AnnouncementDTMFControlDigits"] == string.Empty) { PbxCall.PlayMessage(AnnouncementFiles[AnnouncementCounter].Name); } else if (PbxCall.GetDtmfInput(AnnouncementFiles[AnnouncementCounter].Name, 0, 0, Parameters["AnnouncementDTMFControlDigits"], 0, ref Dummy) == PBXResult.PBXSuccess)
                                {
                                    PbxCall.PlayMessage(Parameters["AnnouncementDTMFControlConfirmation"] == "1" ? "Beep.wav" : "Announcements/Silence_200ms.wav");
                                }
                                if (AnnouncementFiles[AnnouncementCounter].Position != string.Empty) { AnnounceNumber((int)QueueInfo.GetCallProperty(Call, QueueID, CallID, "CallPosition", 0), AnnouncementFiles[AnnouncementCounter].Position, AnnouncementFiles[AnnouncementCounter].Prefix); }

                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Waiting...");
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusWaiting);
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);
                            }
                        }
                        CallLength = (int)QueueInfo.GetCallProperty(Call, QueueID, CallID, "Duration", CallLength);
                        // After an announcement, a configured selection menu is preferred as the
                        // next action, so announcements and menus alternate. Otherwise the next
                        // announcement is scheduled a full AnnouncementTimeout later.
                        if (!Parameters["SelectionFile"].IsZeroOrEmpty() && SelectionTimeout != 0)
                        {
                            NextPosition = ActionType.Selection;
                            NextPositionTimeout = CallLength + SelectionTimeout;
                        }
                        else if (!Parameters["AnnouncementFile"].IsZeroOrEmpty() && AnnouncementTimeout != 0)
                        {
                            NextPosition = ActionType.Announcement;
                            NextPositionTimeout = CallLength + AnnouncementTimeout;
                        }
                        else if (Parameters["SelectionFile"] == "0" && SelectionTimeout == 0 && Parameters["AnnouncementFile"] == "0" && AnnouncementTimeout == 0)
                        {
                            NextPosition = ActionType.None;
                        }

                        // AnnouncementCounter advances through the files. Past the last file,
                        // AnnouncementRepeat "0" turns announcements off by setting
                        // AnnouncementFile to "0" and locking it, "2" keeps replaying the last
                        // file, and any other value starts over. Example: with 3 files, counter 2
                        // moves to 3; repeat "0" stops, "2" sets it back to 2, and anything else
                        // sets 0.
                        if (++AnnouncementCounter > AnnouncementFiles.Count - 1 && Parameters["AnnouncementRepeat"] == "0") // break
                        {
                            AnnouncementCounter = 0;
                            Parameters["AnnouncementFile"] = "0";
                            ParametersLocked.Add("AnnouncementFile");
                        }
                        else if (AnnouncementCounter > AnnouncementFiles.Count - 1 && Parameters["AnnouncementRepeat"] == "2") // repeat last
                        {
                            AnnouncementCounter = AnnouncementFiles.Count - 1;
                        }
                        else if (AnnouncementCounter > AnnouncementFiles.Count - 1) // repeat
                        {
                            AnnouncementCounter = 0;
                        }
                    }
                    #endregion

                    #region Selection

                    CallLength = (int)QueueInfo.GetCallProperty(Call, QueueID, CallID, "Duration", CallLength);
                    // && binds tighter than ||. The menu runs when its scheduled time has come,
                    // whenever SelectionBeforeFirstConnect is "1", or when
                    // SelectionAfterFirstConnect is "1" and a first pass has completed. Both flags
                    // are cleared after this block, so each triggers the menu only once.
                    if ((NextPosition == ActionType.Selection && CallLength >= NextPositionTimeout) || Parameters["SelectionBeforeFirstConnect"] == "1" || Parameters["SelectionAfterFirstConnect"] == "1" && FirstLoopCompleted)
                    {
                        if (!Parameters["SelectionFile"].IsZeroOrEmpty() && SelectionTimeout != 0)
                        {
                            if (Parameters["SelectionAfterFirstConnect"] == "1") { LogString("Call " + CallIdentifier + " from queue " + QueueIdentifier + " has reached selection state after first connect"); } else if (Parameters["SelectionBeforeFirstConnect"] == "1") { LogString("Call " + CallIdentifier + " from queue " + QueueIdentifier + " has reached selection state before first connect"); } else { LogString($"Call {CallIdentifier} from queue {QueueIdentifier} has reached selection timeout at {CallLength} seconds"); }
                            // SelectionValid collects the digits and symbols whose action is not
                            // "Nothing" (compared case-insensitively), and GetDtmfInput accepts
                            // only these. Example: actions on keys 1, 2 and # give "12#".
                            string SelectionValid = string.Empty;
                            string SelectionKey = string.Empty;
                            object Value = null;

                            // Available keys
                            for (int i = 0; i <= 9; i++)
                            {
                                if (!Parameters["SelectionKey" + i].Equals("Nothing", StringComparison.OrdinalIgnoreCase)) { SelectionValid = SelectionValid + i.ToString(); }
                            }
                            if (!Parameters["SelectionKeyAsterisk"].Equals("Nothing", StringComparison.OrdinalIgnoreCase)) { SelectionValid = SelectionValid + "*"; }
                            if (!Parameters["SelectionKeyHash"].Equals("Nothing", StringComparison.OrdinalIgnoreCase)) { SelectionValid = SelectionValid + "#"; }

                            LogString(true, $"Playing selection announcement (wait {SelectionDTMFTimeout} seconds for dtmf digits {SelectionValid}): {SelectionFiles[0].Name}", true);

                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Selection menu");
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusSelection);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", "(" + Path.GetFileName(SelectionFiles[0].Name) + ")");
                            if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "SelectionAnnouncement", this) == RESULT.Error) { return; }
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);

                            // PlayHoldMusicOnSelection "0" takes the call off hold, so the menu is
                            // played without music.
                            if (Parameters["PlayHoldMusicOnSelection"] == "0") { PbxCall.Activate(); }
                            // Only the first selection file is played, and the pressed digit lands
                            // in Value. A beep confirms a successful input when
                            // SelectionDTMFConfirmation is "1".
                            if (PbxCall.GetDtmfInput(SelectionFiles[0].Name, 0, 0, SelectionValid, SelectionDTMFTimeout, ref Value) == PBXResult.PBXSuccess && Parameters["SelectionDTMFConfirmation"] == "1") { PbxCall.PlayMessage(@"Beep.wav"); }

                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Waiting...");
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusWaiting);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);

                            // Check call mails
                            if (CheckSituationAndSendMail(true, MailNotifications.Disconnect)) { return; }

                            // Available destinations
                            switch (Value.ToString())
                            {
                                // Maps the input to the suffix of the SelectionKey parameters.
                                // Digits stay as they are, * becomes Asterisk, # becomes Hash, and
                                // any other value falls to Timeout. Example: pressing 3 reads
                                // SelectionKey3 and SelectionKey3Destination.
                                case "0":
                                    SelectionKey = "0";
                                    break;
                                case "1":
                                    SelectionKey = "1";
                                    break;
                                case "2":
                                    SelectionKey = "2";
                                    break;
                                case "3":
                                    SelectionKey = "3";
                                    break;
                                case "4":
                                    SelectionKey = "4";
                                    break;
                                case "5":
                                    SelectionKey = "5";
                                    break;
                                case "6":
                                    SelectionKey = "6";
                                    break;
                                case "7":
                                    SelectionKey = "7";
                                    break;
                                case "8":
                                    SelectionKey = "8";
                                    break;
                                case "9":
                                    SelectionKey = "9";
                                    break;
                                case "*":
                                    SelectionKey = "Asterisk";
                                    break;
                                case "#":
                                    SelectionKey = "Hash";
                                    break;
                                default:
                                    SelectionKey = "Timeout";
                                    break;
                            }

                            // All selection result flags are reset to "0" before the chosen action
                            // sets its own, so flags from an earlier menu do not carry into the
                            // next step.
                            Parameters["SelectionDestination"] = "0";
                            Parameters["SelectionDestinationIsValid"] = "0";
                            Parameters["SelectionVoicemail"] = "0";
                            Parameters["SelectionSimpleCallback"] = "0";
                            Parameters["SelectionAdvancedCallback"] = "0";
                            Parameters["SelectionCustomCallback"] = "0";
                            Parameters["SelectionCheckDTMF"] = "0";
                            Parameters["SelectionAction"] = Parameters["SelectionKey" + SelectionKey];
                            Parameters["SelectionDestination"] = Parameters["SelectionKey" + SelectionKey + "Destination"];
                            LogString(true, $"Selection menu: (DTMF: {Value} Action: {Parameters["SelectionAction"]} Destination: {Parameters["SelectionDestination"]})", true);
                            // The CDR records DTMF, the digit and "pressed" (for example
                            // DTMF3pressed), or DTMFTimeout when Value is empty.
                            if (!string.IsNullOrEmpty(Value.ToString())) { if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "DTMF" + Value + "pressed", this) == RESULT.Error) { return; } } else { if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "DTMFTimeout", this) == RESULT.Error) { return; } }
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);

                            #region Nothing
                            // Nothing leaves the call in the queue; an action matched by none of
                            // the branches below does the same.
                            if (Parameters["SelectionAction"].Equals("Nothing", StringComparison.OrdinalIgnoreCase))
                            {
                            }
                            #endregion

                            #region Exit
                            else if (Parameters["SelectionAction"].Equals("Exit", StringComparison.OrdinalIgnoreCase))
                            {
                                // Exit returns 65 followed by the key, so pressing 3 gives 653.
                                // "65*" and "65#" do not parse, so they first become 65 and are
                                // then set to 6511 and 6512. The loop ends with Action.End.
                                if (!int.TryParse("65" + Value, out ReturnValue)) { ReturnValue = 65; }
                                if (Value.ToString() == "*") { ReturnValue = 6511; }
                                if (Value.ToString() == "#") { ReturnValue = 6512; }
                                NextAction = Action.End;
                                LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                                break;
                            }
                            #endregion

                            #region Voicemail
                            else if (Parameters["SelectionAction"].Equals("Voicemail", StringComparison.OrdinalIgnoreCase))
                            {
                                // Voicemail, Connect and the callback actions all end the loop
                                // with ReturnValue 49 and Action.Selection. The flag set just
                                // before tells which action was chosen, and SelectionDestination
                                // carries the target.
                                Parameters["SelectionVoicemail"] = "1";
                                ReturnValue = 49;
                                NextAction = Action.Selection;
                                LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                                break;
                            }
                            #endregion

                            #region Connect
                            else if (Parameters["SelectionAction"].Equals("Connect", StringComparison.OrdinalIgnoreCase))
                            {
                                Parameters["SelectionDestinationIsValid"] = "1";
                                ReturnValue = 49;
                                NextAction = Action.Selection;
                                LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                                break;
                            }
                            #endregion

                            #region Callbacks
                            else if (Parameters["SelectionAction"].IsOneOf("simplecallback", "simplecallbackadv1", "advancedcallback", "advancedcallbackadv1", "customcallback", "customcallbackadv1"))
                            {
                                // The plain callback actions set their flag to "1", and the adv1
                                // variants set it to "2".
                                if (Parameters["SelectionAction"].ToLower() == "simplecallback") { Parameters["SelectionSimpleCallback"] = "1"; } else if (Parameters["SelectionAction"].ToLower() == "simplecallbackadv1") { Parameters["SelectionSimpleCallback"] = "2"; } else if (Parameters["SelectionAction"].ToLower() == "advancedcallback") { Parameters["SelectionAdvancedCallback"] = "1"; } else if (Parameters["SelectionAction"].ToLower() == "advancedcallbackadv1") { Parameters["SelectionAdvancedCallback"] = "2"; } else if (Parameters["SelectionAction"].ToLower() == "customcallback") { Parameters["SelectionCustomCallback"] = "1"; } else if (Parameters["SelectionAction"].ToLower() == "customcallbackadv1") { Parameters["SelectionCustomCallback"] = "2"; }
                                ReturnValue = 49;
                                NextAction = Action.Selection;
                                LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                                break;
                            }
                            #endregion

                            #region Private recording/no recording
                            else if (Parameters["SelectionAction"].Equals("RestrictRecording", StringComparison.OrdinalIgnoreCase))
                            {
                                // Restricted recording keeps the call in the queue. The
                                // restriction is marked on the queue and call records under
                                // CDRCallID, and ResolveDestinations makes the next pass rebuild
                                // destinations with RecordingMode NoRecording.
                                Parameters["PreventRecording"] = "1";
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "IsRecordingRestricted", true);
                                CallInfo.SetCallProperty(CDRCallID, "IsRecordingRestricted", true);
                                ResolveDestinations = true;
                            }
                            #endregion

                            #region DTMF (POS, Retail, IVR)
                            else if (Parameters["SelectionAction"].StartsWith("DTMF", StringComparison.OrdinalIgnoreCase))
                            {
                                // The action format is DTMF[,maxdigits[,timeout]], with ',' or '|'
                                // as separator; the defaults are 5 digits and 3 seconds. The digit
                                // that answered the menu is the first collected digit.
                                string[] Values = Parameters["SelectionAction"].Split(new char[] { ',', '|' });
                                object NextDigit = null;
                                string Digits = Value.ToString();
                                int MaxDigits = 5;
                                int Timeout = 3;

                                if (Values.Length > 1)
                                {
                                    if (!int.TryParse(Values[1], out MaxDigits)) { MaxDigits = 5; }
                                }

                                if (Values.Length > 2)
                                {
                                    if (!int.TryParse(Values[2], out Timeout)) { Timeout = 3; }
                                }

                                // Collects more digits until MaxDigits is reached, # is pressed (#
                                // is not added), or GetDtmfInput does not succeed, for example
                                // after Timeout seconds without input.
                                while (Digits.Length < MaxDigits)
                                {
                                    if (PbxCall.GetDtmfInput("Announcements/1_second_silence.wav", 0, 0, "1234567890*#", Timeout, ref NextDigit) != PBXResult.PBXSuccess) { break; }
                                    LogString(true, $"Digit collected: {NextDigit}");
                                    if (NextDigit.ToString() == "#") { break; }
                                    Digits = Digits + NextDigit.ToString();
                                    if (Digits.Length >= MaxDigits) { break; }
                                }
                                // The collected digits are appended to 65. Example: "DTMF,4" with
                                // 1, 2, 3, 4 gives 651234. Input containing *, or input too long
                                // for an int (nine digits make an 11-digit number), does not parse
                                // and yields 65.
                                if (!int.TryParse("65" + Digits, out ReturnValue)) { ReturnValue = 65; }
                                NextAction = Action.End;
                                LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                                break;
                            }
                            #endregion
                        }

                        // After a menu that kept the call in the queue, an announcement is
                        // preferred next, the mirror of the rule after announcements. The last
                        // branch uses IsZeroOrEmpty where the other schedulers compare with "0".
                        CallLength = (int)QueueInfo.GetCallProperty(Call, QueueID, CallID, "Duration", CallLength);
                        if (!Parameters["AnnouncementFile"].IsZeroOrEmpty() && AnnouncementTimeout != 0)
                        {
                            NextPosition = ActionType.Announcement;
                            NextPositionTimeout = CallLength + AnnouncementTimeout;
                        }
                        else if (!Parameters["SelectionFile"].IsZeroOrEmpty() && SelectionTimeout != 0)
                        {
                            NextPosition = ActionType.Selection;
                            NextPositionTimeout = CallLength + SelectionTimeout;
                        }
                        else if (Parameters["SelectionFile"].IsZeroOrEmpty() && SelectionTimeout == 0 && Parameters["AnnouncementFile"].IsZeroOrEmpty() && AnnouncementTimeout == 0)
                        {
                            NextPosition = ActionType.None;
                        }

                        // SelectionRepeat "0" turns the menu off after one run by setting
                        // SelectionFile to "0" and locking it.
                        if (Parameters["SelectionRepeat"] == "0")
                        {
                            Parameters["SelectionFile"] = "0";
                            ParametersLocked.Add("SelectionFile");
                        }
                    }
                    #endregion

                    #region Reset selections

                    // SelectionBeforeFirstConnect is cleared after the first delivery pass, which
                    // also frees the delivery reasons that need it at "0".
                    // SelectionAfterFirstConnect is cleared only once a pass has completed,
                    // matching the menu trigger above.
                    if (Parameters["SelectionBeforeFirstConnect"] == "1")
                    {
                        Parameters["SelectionBeforeFirstConnect"] = "0";
                        ParametersLocked.Add("SelectionBeforeFirstConnect");
                    }
                    else if (Parameters["SelectionAfterFirstConnect"] == "1" && FirstLoopCompleted)
                    {
                        Parameters["SelectionAfterFirstConnect"] = "0";
                        ParametersLocked.Add("SelectionAfterFirstConnect");
                    }

                    #endregion

                    #endregion

                    // Records the queue time in CDRCustom8 only when no connect was attempted
                    // before the end of this pass. A connect attempt or this write sets
                    // FirstConnect, so it happens at most once.
                    if (!FirstConnect)
                    {
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRCustom8", CallLength);
                        FirstConnect = true;
                    }

                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Waiting...");
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", Language.StatusWaiting);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);

                    #region Sleep for hold time

                    // The sleep between passes is HoldTime seconds, at least 2000 ms when
                    // CustomDelivery or InstantDelivery is exactly "1", none when HoldTime is
                    // "-1", and none on the first pass. Example: HoldTime 1 with instant delivery
                    // sleeps 2000 ms; HoldTime 10 sleeps 10000 ms.
                    int WaitTime = HoldTime * 1000;

                    if (Parameters["CustomDelivery"] == "1") { WaitTime = Math.Max(WaitTime, 2000); }
                    if (Parameters["InstantDelivery"] == "1") { WaitTime = Math.Max(WaitTime, 2000); }
                    if (Parameters["HoldTime"] == "-1") { WaitTime = 0; }
                    if (!FirstLoopCompleted) { WaitTime = 0; }

                    LogString($"Sleep for {WaitTime} milliseconds...", false);
                    // Thread.Sleep blocks this thread for the whole wait; parameter changes are
                    // picked up only in the next pass.
                    if (WaitTime != 0) { Thread.Sleep(WaitTime); }

                    #endregion

                    // Re-arms the custom delivery hook for the next pass and marks the first full
                    // pass as done.
                    Reset = true;
                    FirstLoopCompleted = true;

                    #region Log CallId changes

                    // Detects a call id change. The new id is adopted unless it is "0", but the
                    // log entry, the rebuilt CallIdentifier and the history entry happen in either
                    // case. CallIDHistory lists each id once and is later used to change or remove
                    // phone call entries.
                    string TryCallIdentifier = TryGetCallId();
                    if (TryCallIdentifier != CallIDUpdated)
                    {
                        Tracing.ScriptingEngine.LogMessage("{0}: QueueScriptingEngine::BlockProcessCall:CallId has changed from {1} to {2}", CallID, CallIDUpdated, TryCallIdentifier);
                        LogString("CallId has changed from " + CallIDUpdated + " to " + TryCallIdentifier, true);
                        if (TryCallIdentifier != "0") { CallIDUpdated = TryCallIdentifier; }
                        CallIdentifier = "(" + CallIDUpdated + ")";
                        if (!CallIDHistory.Contains(TryCallIdentifier)) { CallIDHistory.Add(TryCallIdentifier); }
                    }

                    #endregion

                    // Check call mails
                    if (CheckSituationAndSendMail(true, MailNotifications.Disconnect)) { return; }
                }
            }
            while (NextAction != Action.End && NextAction != Action.Clear && NextAction != Action.Finished);
        }
    }
}
