/*
 * Handles a queued call that has reached escalation by trying up to three outcomes in a fixed
 * order: transfer to the escalation destination, then the special escalation voicemail, and
 * finally marking the call disconnected. Each stage pushes status, display text, style sheet and
 * call-record fields through QueueInfo.SetCallProperty before and after its PBX action. Live
 * display fields are keyed by CallID and call-record fields by CDRCallID. The method reports its
 * outcome only through shared engine state: ReturnValue, NextAction,
 * ConnectedNameSuffixAfterDisconnect and entries written back into Parameters.
 */
using SharedExtensions;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using System;
using System.Linq;
using System.Web;

namespace PriviTro
{
    public partial class ScriptingEngine : IDisposable
    {
        private void BlockEscalation()
        {
            LogString("Call queue escalation", false);
            // The escalation destination is tried only when IsZeroOrEmpty reports false for it. A
            // failed transfer does not end the method: control falls through to the voicemail
            // check below, so the voicemail acts as the fallback.
            if (!Parameters["EscalationDestination"].IsZeroOrEmpty())
            {
                LogString(true, "Connect to call queue escalation destination", true);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Connected", null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", EmbeddedResources.Language.StatusConnected, null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedName", EmbeddedResources.Language.StatusConnectingTo + Parameters["EscalationDestination"], null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNameSuffix", EmbeddedResources.Language.StatusSuffixEscalation, null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", Parameters["EscalationStyleSheet"], null, true);
                // Call-record fields describe the attempt before the PBX is asked to connect:
                // alerting state, destination name, converted number and delivery time.
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Alerting", null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", "Escalation destination", null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", GetConvertedNumber(Parameters["EscalationDestination"]), null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDeliveredDate", DateTime.Now, null, true);
                // ReturnValue is set before the connect attempt, so it keeps this value even if
                // the transfer fails and a later stage does not overwrite it.
                ReturnValue = 21;
                LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                object transferFlags = null;
                // Only the exact string "1" enables the destination script. The same flag later
                // chooses the status text and NextAction, so one setting drives all three.
                var proceedWithScript = Parameters["EscalationProceedWithDestinationScript"] == "1";
                // Activation happens before ConnectToEx, and only when ActivateCallOnExit is
                // exactly "1".
                if (Parameters["ActivateCallOnExit"] == "1") TryActivateCall();
                LogString(false, "Connecting call " + CallIdentifier + " from queue " + QueueIdentifier + " to " + Parameters["EscalationDestination"] + " for " + Parameters["EscalationDestinationTimeout"] + " seconds", System.Drawing.Color.DarkSeaGreen, true);
                // The timeout must parse as an int, or int.Parse throws before any transfer. Both
                // PBXSuccess and PBXDestinationScriptStarted count as connected; any other result
                // falls through to the voicemail stage.
                if (PbxCall.ConnectToEx(Parameters["EscalationDestination"], int.Parse(Parameters["EscalationDestinationTimeout"]), proceedWithScript ? 1 : 0, "", "", ref transferFlags, uint.MaxValue).IsOneOf(IpPbxSrv.PBXResult.PBXDestinationScriptStarted, IpPbxSrv.PBXResult.PBXSuccess))
                {
                    // This call comes before the status updates below that read ConnectedName,
                    // ConnectedNumber and ConnectedPlugIn from Parameters.
                    GetConnectedNameAndNumber(Parameters, out var doNotClearConnectedName, out var connectedPlugIn);
                    // This text is stored for use after the connected party hangs up, so
                    // escalation transfers are labelled differently from ordinary ones.
                    ConnectedNameSuffixAfterDisconnect = EmbeddedResources.Language.StatusSuffixAfterDisconnectEscalation;
                    LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " is connected to " + Parameters["ConnectedName"] + " (" + Parameters["ConnectedNumber"] + ") wait while call has ended...", true);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", proceedWithScript ? "Destination script" : "Connected", null, true);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", proceedWithScript ? EmbeddedResources.Language.StatusDestinationScript : EmbeddedResources.Language.StatusConnected, null, true);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", "", null, true);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", Parameters["EscalationStyleSheet"], null, true);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedName", Parameters["ConnectedName"], null, true);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNameSuffix", EmbeddedResources.Language.StatusSuffixEscalation, null, true);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNumber", Parameters["ConnectedNumber"], null, true);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedPlugIn", Parameters["ConnectedPlugIn"], null, true);
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", proceedWithScript ? "Destination script" : "Connected", null, true);
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedName", "Escalation  destination", null, true);
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedNumber", Parameters["ConnectedNumber"], null, true);
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectDate", DateTime.Now, null, true);
                    // With the script flag "1", NextAction becomes EscalationDestinationScript;
                    // otherwise it becomes EscalationEndOfScriptWithDestinationScript. Returning
                    // here skips the voicemail and disconnect stages.
                    NextAction = proceedWithScript ? Action.EscalationDestinationScript : Action.EscalationEndOfScriptWithDestinationScript;
                    return;
                }
            }
            // Both the voicemail switch and at least one file must be set. A destination without
            // files never reaches the key-press transfer.
            if (!Parameters["EscalationVoicemail"].IsZeroOrEmpty() && !Parameters["EscalationVoicemailFile"].IsZeroOrEmpty())
            {
                LogString(true, "Connect to special escalation voicemail", true);
                // The Parameters entry gets the finished text, while the displayed ConnectedName
                // below shows the started text. The later value is kept in Parameters for what
                // runs after this method.
                Parameters["ConnectedName"] = EmbeddedResources.Language.StatusVoicemailFinished;
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Voicemail", null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", EmbeddedResources.Language.StatusVoicemail, null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "VoicemailStatusDisplay", EmbeddedResources.Language.StatusVoicemailRecorded, null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "VoicemailStatusSuffix", EmbeddedResources.Language.StatusDurationZero, null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "VoicemailDuration", 0, null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedName", EmbeddedResources.Language.StatusVoicemailStarted, null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNameSuffix", EmbeddedResources.Language.StatusSuffixEscalationSpecialVoicemail, null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", Parameters["VoicemailStyleSheet"], null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Voicemail", null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", "Special escalation voicemail", null, true);
                // There is no external destination here, so the call-record numbers use the number
                // the caller dialled on the PBX call.
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber, null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDeliveredDate", DateTime.Now, null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedName", "Special escalation voicemail", null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedNumber", PbxCall.CalledPartyNumber, null, true);
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectDate", DateTime.Now, null, true);
                LogString(true, "Playing escalation voicemail file: " + Parameters["EscalationVoicemailFile"], true);
                // Files are separated by '|' and empty pieces are dropped. For example,
                // "a.wav||b.wav" plays two files. A string made only of separators plays none and
                // goes straight to recording.
                foreach (var voicemailFile in Parameters["EscalationVoicemailFile"].Split(new[] {'|'}, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    // With a voicemail destination configured, the prompt accepts 1–9, * or # and
                    // passes 5 as the limit. Without one, an empty key set and 1 are passed, so a
                    // successful result triggers nothing and the next file plays.
                    if (PbxCall.GetDtmfInput(voicemailFile, 0, 0, Parameters["EscalationVoicemailDestination"].IsZeroOrEmpty() ? "" : "123456789*#", Parameters["EscalationVoicemailDestination"].IsZeroOrEmpty() ? 1 : 5, ref Dummy, 0, null) == IpPbxSrv.PBXResult.PBXSuccess)
                    {
                        // The transfer to the voicemail destination starts only on PBXSuccess from
                        // the prompt and only when a destination exists.
                        if (!Parameters["EscalationVoicemailDestination"].IsZeroOrEmpty())
                        {
                            // The beep plays before the transfer begins, right after the prompt
                            // returns.
                            PbxCall.PlayMessage("Beep.wav", 0, 0, null);
                            LogString(true, "Connect to call queue escalation voicemail destination", true);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Connected", null, true);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", EmbeddedResources.Language.StatusConnected, null, true);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedName", EmbeddedResources.Language.StatusConnectingTo + Parameters["EscalationVoicemailDestination"], null, true);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNameSuffix", EmbeddedResources.Language.StatusSuffixEscalation, null, true);
                            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", Parameters["EscalationStyleSheet"], null, true);
                            // Only this update passes the engine and checks the result. On
                            // RESULT.Error the method returns at once, leaving NextAction
                            // unchanged and skipping recording.
                            if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Alerting", this, true) == RESULT.Error) return;
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", "Escalation voicemail destination", null, true);
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", GetConvertedNumber(Parameters["EscalationVoicemailDestination"]), null, true);
                            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDeliveredDate", DateTime.Now, null, true);
                            // This ReturnValue stays in place if the transfer fails and the loop
                            // moves to the next file. It is overwritten only if the loop ends and
                            // recording follows.
                            ReturnValue = 74;
                            LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                            object transferFlags = null;
                            var proceedWithScript = Parameters["EscalationVoicemailProceedWithDestinationScript"] == "1";
                            if (Parameters["ActivateCallOnExit"] == "1") TryActivateCall();
                            LogString(false, "Connecting call " + CallIdentifier + " from queue " + QueueIdentifier + " to " + Parameters["EscalationVoicemailDestination"] + " for " + Parameters["EscalationVoicemailDestinationTimeout"] + " seconds", System.Drawing.Color.DarkSeaGreen, true);
                            // The same success rule applies as for the main destination. On any
                            // other result the loop continues with the next voicemail file, so
                            // each remaining prompt gives the caller another chance to transfer.
                            if (PbxCall.ConnectToEx(Parameters["EscalationVoicemailDestination"], int.Parse(Parameters["EscalationVoicemailDestinationTimeout"]), proceedWithScript ? 1 : 0, "", "", ref transferFlags, uint.MaxValue).IsOneOf(IpPbxSrv.PBXResult.PBXDestinationScriptStarted, IpPbxSrv.PBXResult.PBXSuccess))
                            {
                                GetConnectedNameAndNumber(Parameters, out var doNotClearConnectedName, out var connectedPlugIn);
                                ConnectedNameSuffixAfterDisconnect = EmbeddedResources.Language.StatusSuffixAfterDisconnectEscalation;
                                LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " is connected to " + Parameters["ConnectedName"] + " (" + Parameters["ConnectedNumber"] + ") wait while call has ended...", true);
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", proceedWithScript ? "Destination script" : "Connected", null, true);
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", proceedWithScript ? EmbeddedResources.Language.StatusDestinationScript : EmbeddedResources.Language.StatusConnected, null, true);
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", "", null, true);
                                // The style sheet here is the fixed active-connection name and not
                                // the configured escalation style.
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", "ColorSetActiveConnection", null, true);
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedName", Parameters["ConnectedName"], null, true);
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNameSuffix", EmbeddedResources.Language.StatusSuffixEscalation, null, true);
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNumber", Parameters["ConnectedNumber"], null, true);
                                QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedPlugIn", Parameters["ConnectedPlugIn"], null, true);
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", proceedWithScript ? "Destination script" : "Connected", null, true);
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedName", "Escalation voicemail destination", null, true);
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedNumber", Parameters["ConnectedNumber"], null, true);
                                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectDate", DateTime.Now, null, true);
                                // The NextAction choice mirrors the main destination branch,
                                // driven by this branch's own proceed flag.
                                NextAction = proceedWithScript ? Action.EscalationDestinationScript : Action.EscalationEndOfScriptWithDestinationScript;
                                return;
                            }
                        }
                    }
                    
                }
                // Recording and mailing run only when CheckSituationAndSendMail returns false. A
                // true result skips them, but ReturnValue and NextAction are still set below.
                if (!CheckSituationAndSendMail(true, MailNotifications.None, null, null))
                    RecordVoicemailAndSendMail(Parameters["EscalationVoicemailSenderAddress"], Parameters["EscalationVoicemailAddress"], Parameters["EscalationVoicemailSubject"], Parameters["EscalationVoicemailBody"]);
                // This point is reached after every prompt file has played without a successful
                // transfer. It also covers the case where the split produced no files.
                ReturnValue = 22;
                LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                // Clear is chosen whether or not a recording was made.
                NextAction = Action.Clear;
                return;
            }
            // This point is reached only when the destination was not configured or its transfer
            // failed, and no voicemail with files is configured. The call is shown as disconnected
            // with an inactive style and then cleared.
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Disconnected", null, true);
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", EmbeddedResources.Language.StatusDisconnected, null, true);
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", "", null, true);
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", "ColorSetInactiveConnection", null, true);
            // ReturnValue is not set on this path, so it keeps the value from a failed destination
            // attempt or whatever it held before.
            NextAction = Action.Clear;
        }
    }
}
