/*
 * Decides what happens to a queued call after the caller's selection, reading string flags from
 * the shared Parameters dictionary. The first option connects the call to a selection destination.
 * If that is not configured or the connect fails, a chain of fallbacks follows: a special
 * voicemail, default voicemail, one of three callback kinds, or plain disconnect. Each path writes
 * display properties under CallID and record (CDR) properties under CDRCallID through
 * QueueInfo.SetCallProperty. Each path then sets NextAction, and most also set ReturnValue, for
 * the surrounding engine to act on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using SharedExtensions;
using PlugInInterface.Enums;

namespace PriviTro
{
    public partial class ScriptingEngine : IDisposable
    {
        /// <summary>
        /// The destination branch returns only when ConnectToEx succeeds. A failed connect drops
        /// through to the fallback chain at the voicemail test, with ReturnValue already set to 61.
        /// </summary>
        void BlockSelection()
        {
            LogString("Call queue selection", false);
            // Both checks must pass: a destination that is not zero or empty and a validity flag
            // of exactly "1". Otherwise the method goes straight to the fallback chain.
            if (!(Parameters["SelectionDestination"].IsZeroOrEmpty()) && Parameters["SelectionDestinationIsValid"] == "1")
            {
                LogString(true, "Connect to call queue selection destination", true);
                // The display shows "connecting to" plus the raw destination text before dialling.
                // It is overwritten with the resolved connected name only if the connect succeeds.
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Connected");
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", EmbeddedResources.Language.StatusConnected);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedName", EmbeddedResources.Language.StatusConnectingTo + Parameters["SelectionDestination"]);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNameSuffix", EmbeddedResources.Language.StatusSuffixSelection);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", Parameters["SelectionStyleSheet"]);

                // The record is marked Alerting with the converted destination number. On a failed
                // connect these values stay and later branches add to them.
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Alerting");
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", "Selection destination");
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", GetConvertedNumber(Parameters["SelectionDestination"]));
                QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDeliveredDate", DateTime.Now);

                // Set before dialling, so it stays 61 if the connect fails and the call later ends
                // in the disconnect branch, which never sets ReturnValue. Voicemail sets 62 and
                // callback sets 64, replacing it.
                ReturnValue = 61;
                LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                // Passed by ref to ConnectToEx in whichever of the two connect calls runs.
                object returnValue = null;
                // There are two connect modes. With "1", ConnectToEx gets 1 as its fourth
                // argument, accepts PBXDestinationScriptStarted or PBXSuccess, and ends with
                // Action.End. With anything else it gets 0, accepts only PBXSuccess, and ends with
                // Action.WaitForDisconnect.
                if (Parameters["SelectionProceedWithDestinationScript"] == "1")
                {
                    // Activation is attempted before dialling, and only when ActivateCallOnExit is
                    // exactly "1".
                    if (Parameters["ActivateCallOnExit"] == "1")
                        TryActivateCall();

                    LogString(false, "Connecting call " + CallIdentifier + " from queue " + QueueIdentifier + " to " + Parameters["SelectionDestination"] + " for " + Parameters["SelectionDestinationTimeout"] + " seconds", Color.DarkSeaGreen);
                    // int.Parse throws FormatException if SelectionDestinationTimeout is not an
                    // integer string, so the timeout must always be a plain number of seconds.
                    if ((PbxCall.ConnectToEx((string)(Parameters["SelectionDestination"]), int.Parse(Parameters["SelectionDestinationTimeout"]), 1, "", "", ref returnValue, 4294967295)).IsOneOf(IpPbxSrv.PBXResult.PBXDestinationScriptStarted, IpPbxSrv.PBXResult.PBXSuccess))
                    {
                        bool selectionDestinationExists;
                        PlugInInterface.Definitions.PlugInEntry selectionDestinationPlugInEntry;
                        // Runs before the steps below read ConnectedName, ConnectedNumber and
                        // ConnectedPlugIn from Parameters.
                        GetConnectedNameAndNumber(Parameters, out selectionDestinationExists, out selectionDestinationPlugInEntry);
                        // Stored on the engine so the suffix shown after the call disconnects
                        // marks it as a selection connection.
                        this.ConnectedNameSuffixAfterDisconnect  = EmbeddedResources.Language.StatusSuffixAfterDisconnectSelection;

                        LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " is connected to " + Parameters["ConnectedName"] + " (" + Parameters["ConnectedNumber"] + ") wait while call has ended...", true);
                        // In this mode the display status is "Destination script" instead of
                        // "Connected", and StatusSuffix is cleared.
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Destination script");
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", EmbeddedResources.Language.StatusDestinationScript);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", "");
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", Parameters["SelectionStyleSheet"]);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedName", Parameters["ConnectedName"]);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNameSuffix", EmbeddedResources.Language.StatusSuffixSelection);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNumber", Parameters["ConnectedNumber"]);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedPlugIn", Parameters["ConnectedPlugIn"]);

                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Destination script");
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedName", "Selection  destination");
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedNumber", Parameters["ConnectedNumber"]);
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectDate", DateTime.Now);

                        // Action.End rather than WaitForDisconnect: in script mode this method
                        // does not wait for the connected call to finish.
                        NextAction = Action.End;
                        return;
                    }
                }
                else
                {
                    if (Parameters["ActivateCallOnExit"] == "1")
                        TryActivateCall();

                    LogString(false, "Connecting call " + CallIdentifier + " from queue " + QueueIdentifier + " to " + Parameters["SelectionDestination"] + " for " + Parameters["SelectionDestinationTimeout"] + " seconds", Color.DarkSeaGreen);
                    // Only PBXSuccess counts here; any other result, including a started
                    // destination script, falls through to the fallbacks.
                    if (PbxCall.ConnectToEx((string)(Parameters["SelectionDestination"]), int.Parse(Parameters["SelectionDestinationTimeout"]), 0, "", "", ref returnValue, 4294967295) ==  IpPbxSrv.PBXResult.PBXSuccess)
                    {
                        bool selectionDestinationExists;
                        PlugInInterface.Definitions.PlugInEntry selectionDestinationPlugInEntry;
                        GetConnectedNameAndNumber(Parameters, out selectionDestinationExists, out selectionDestinationPlugInEntry);
                        this.ConnectedNameSuffixAfterDisconnect  = EmbeddedResources.Language.StatusSuffixAfterDisconnectSelection;

                        LogString(true, "Call " + CallIdentifier + " from queue " + QueueIdentifier + " is connected to " + Parameters["ConnectedName"] + " (" + Parameters["ConnectedNumber"] + ") wait while call has ended...", true);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Connected");
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", EmbeddedResources.Language.StatusConnected);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", "");
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", Parameters["SelectionStyleSheet"]);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedName", Parameters["ConnectedName"]);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNameSuffix", EmbeddedResources.Language.StatusSuffixSelection);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNumber", Parameters["ConnectedNumber"]);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedPlugIn", Parameters["ConnectedPlugIn"]);

                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Connected");
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedName", "Selection destination");
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedNumber", Parameters["ConnectedNumber"]);
                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectDate", DateTime.Now);

                        // The engine waits for the connected call to end before clearing it.
                        NextAction = Action.WaitForDisconnect;
                        return;
                    }
                }
            }

            // Reached when no valid destination exists or its connect failed. Voicemail takes
            // priority over every callback kind.
            if (!(Parameters["SelectionVoicemail"].IsZeroOrEmpty()))
            {
                // A configured file list means a special selection voicemail is played here.
                // Without it, the engine's default voicemail action handles the call.
                if (!(Parameters["SelectionVoicemailFile"].IsZeroOrEmpty()))
                {
                    LogString(true, "Connect to special selection voicemail", true);
                    // Parameters gets the "finished" text while the display gets the "started"
                    // text. Later steps that read Parameters see the finished wording.
                    Parameters["ConnectedName"] = EmbeddedResources.Language.StatusVoicemailFinished;

                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Voicemail");
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", EmbeddedResources.Language.StatusVoicemail);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "VoicemailStatusDisplay", EmbeddedResources.Language.StatusVoicemailRecorded);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "VoicemailStatusSuffix", EmbeddedResources.Language.StatusDurationZero);
                    // Duration and its suffix start at zero before recording begins.
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "VoicemailDuration", 0);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedName", EmbeddedResources.Language.StatusVoicemailStarted);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "ConnectedNameSuffix", EmbeddedResources.Language.StatusSuffixSelectionSpecialVoicemail);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", Parameters["VoicemailStyleSheet"]);

                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Voicemail");
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", "Special selection voicemail");
                    // The record uses the number the caller dialled, since there is no separate
                    // destination number for this voicemail.
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDeliveredDate", DateTime.Now);
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedName", "Special selection voicemail");
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectedNumber", PbxCall.CalledPartyNumber);
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRConnectDate", DateTime.Now);

                    LogString(true, "Playing selection voicemail file: " + Parameters["SelectionVoicemailFile"], true);
                    // Files are separated by '|', and empty entries are dropped. For example,
                    // "a.wav||b.wav" plays a.wav, then b.wav.
                    foreach (string voicemailFile in Parameters["SelectionVoicemailFile"].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                        PbxCall.PlayMessage(voicemailFile);

                    // Recording and the voicemail mail happen only when CheckSituationAndSendMail
                    // returns false for this call.
                    if (!CheckSituationAndSendMail(true, MailNotifications.None, null))
                        RecordVoicemailAndSendMail(Parameters["SelectionVoicemailSenderAddress"], Parameters["SelectionVoicemailAddress"], Parameters["SelectionVoicemailSubject"], Parameters["SelectionVoicemailBody"]);

                    // ReturnValue is 62 whether or not a recording was made.
                    ReturnValue = 62;
                    LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                    NextAction = Action.Clear;
                }
                else
                {
                    // Default voicemail is the choice unless CheckSituationAndSendMail returns
                    // true, in which case the call is cleared instead.
                    NextAction = Action.DefaultVoicemail;

                    if (CheckSituationAndSendMail(true, MailNotifications.None, null))
                        NextAction = Action.Clear;
                }
            }

            else if (!(Parameters["SelectionSimpleCallback"].IsZeroOrEmpty()) || !(Parameters["SelectionAdvancedCallback"].IsZeroOrEmpty()) || !(Parameters["SelectionCustomCallback"].IsZeroOrEmpty()))
            {

                // When several flags are set, simple wins over custom, and custom over advanced.
                // Only "1" or "2" selects a kind. A value such as "3" passes the outer test,
                // matches none of these, yet still reaches number collection below.
                if (Parameters["SelectionSimpleCallback"].IsOneOf("1", "2"))
                {
                    LogString(true, "Simple callback has been requested", true);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Callback");
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", EmbeddedResources.Language.StatusCallback);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackStatusDisplay", EmbeddedResources.Language.StatusCallback);

                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "SimpleCallbackRequested");
                    // Simple and custom callbacks both record "callback created" group info and
                    // the SimpleCallbackRequested CDR state. The advanced callback writes neither.
                    Database.SetGroupsInfo(String.Empty, UserInfo.QueueControllerHotlinesUserName, String.Empty, "callback created", 0, PostProcessingCause.None, CallID);
                }
                else if (Parameters["SelectionCustomCallback"].IsOneOf("1", "2"))
                {
                    LogString(true, "Custom callback has been requested", true);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Custom callback");
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", EmbeddedResources.Language.StatusCallback);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackStatusDisplay", EmbeddedResources.Language.StatusCallback);

                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "SimpleCallbackRequested");
                    Database.SetGroupsInfo(String.Empty, UserInfo.QueueControllerHotlinesUserName, String.Empty, "callback created", 0, PostProcessingCause.None, CallID);
                }
                else if (Parameters["SelectionAdvancedCallback"].IsOneOf("1", "2"))
                {
                    LogString(true, "Advanced callback has been requested", true);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Callback requested");
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", EmbeddedResources.Language.StatusCallbackRequested);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackStatusDisplay", EmbeddedResources.Language.StatusCallbackRequested);

                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "AdvancedCallbackRequested");
                }

                // Applied to every callback kind after the kind-specific status.
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackStatusSuffix", string.Empty);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", "ColorSetActiveConnection");
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackStyleSheet", "ColorSetActiveConnection");

                // Starts from the caller's own number, converted.
                String callbackNumber = GetConvertedNumber(PbxCall.CallingPartyNumber);
                // The prompt runs when the number is empty or contains "anonymous", or when any
                // flag is "2". It never runs when SelectionCustomCallback is "1". Example: custom
                // "1" with an anonymous caller skips the prompt and keeps the converted caller
                // number.
                if ((String.IsNullOrEmpty(callbackNumber) || callbackNumber.Contains("anonymous") || Parameters["SelectionSimpleCallback"] == "2" || Parameters["SelectionAdvancedCallback"] == "2" || Parameters["SelectionCustomCallback"] == "2") && Parameters["SelectionCustomCallback"] != "1")
                {
                    LogString(true, "Callback number is not present or number request has been forced, asking for callback number", true);
                    object digit = null;
                    // The first digit is read with the configured announcement. Every later digit
                    // is read with Beep.wav. If the first read fails, no digits are collected.
                    if (PbxCall.GetDtmfInput(Parameters["SelectionCallbackRequestAnnouncement"], 0, 0, "0123456789#", 30, ref digit, 0) == IpPbxSrv.PBXResult.PBXSuccess)
                    {
                        LogString(true, "Digit collected: " + digit, true);
                        callbackNumber = digit.ToString();
                        while (PbxCall.GetDtmfInput("Beep.wav", 0, 0, "0123456789#", 30, ref digit, 0) == IpPbxSrv.PBXResult.PBXSuccess)
                        {
                            LogString(true, "Digit collected: " + digit, true);
                            // '#' ends entry without being added to the number. A failed read also
                            // ends the loop.
                            if (digit.ToString() == "#")
                                break;
                            callbackNumber += digit.ToString();
                            // Starting from one digit, the loop stops once the number reaches 31
                            // characters.
                            if (callbackNumber.Length > 30)
                                break;
                        }
                    }
                    // "0" is prepended before conversion. For example, entered digits 301234
                    // become "0301234" before GetConvertedNumber.
                    callbackNumber = GetConvertedNumber("0" + callbackNumber);
                }
                else
                    callbackNumber = GetConvertedNumber(callbackNumber);

                // Both the PBX call and Parameters now carry the callback number, so later steps
                // and notifications use it instead of the original caller number.
                PbxCall.CallingPartyNumber = callbackNumber;
                Parameters["CallerNumber"] = callbackNumber;

                // An empty result ends the callback: the connection is shown as inactive, and the
                // call is cleared with ReturnValue 64.
                if (String.IsNullOrEmpty(callbackNumber))
                {
                    LogString(true, "No callback number has been entered", true);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", "ColorSetInactiveConnection");
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackStyleSheet", "ColorSetInactiveConnection");
                    ReturnValue = 64;
                    LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                    NextAction = Action.Clear;
                }
                else
                {
                    LogString(true, "Callback number has been entered: " + callbackNumber, true);

                    // Custom callbacks skip the announcement, callback display fields, record
                    // origin and callback mail, and only log.
                    if (!Parameters["SelectionCustomCallback"].IsOneOf("1", "2"))
                    {
                        // The "callback registered" announcement plays only when
                        // CheckSituationAndSendMail returns false.
                        if (!CheckSituationAndSendMail(true, MailNotifications.None, null))
                            PbxCall.PlayMessage(Parameters["SelectionCallbackRegisteredAnnouncement"]);

                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", "ColorSetCallbackRequested");
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackStyleSheet", "ColorSetCallbackRequested");
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallerNumber", callbackNumber);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackCallerName", Parameters["CallerName"]);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackCallerNumber", callbackNumber);
                        QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackProjectCode", Parameters["SelectionCallbackProjectCode"]);

                        QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDROriginationNumber", callbackNumber);

                        // A callback notification is requested, with %callbacknumber% mapped to
                        // the collected number.
                        CheckSituationAndSendMail(false, MailNotifications.Callback, new Dictionary<String, String> { { "%callbacknumber%", callbackNumber } });
                    }
                    else
                        LogString(true, "Custom callback, skipping callback registered announcement and exit queue", true);

                    // 64 is used for both custom and regular callbacks, the same value as the
                    // empty-number path.
                    ReturnValue = 64;
                    LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);
                    NextAction = Action.Clear;
                }
            }
            else
            {
                // No destination, voicemail or callback applies, so the call is shown as
                // disconnected in all status views and cleared. ReturnValue is left as it was,
                // which is 61 if a destination connect was attempted.
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Disconnected");
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", EmbeddedResources.Language.StatusDisconnected);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "VoicemailStatusDisplay", EmbeddedResources.Language.StatusDisconnected);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackStatusDisplay", EmbeddedResources.Language.StatusDisconnected);
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", "");
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackStatusSuffix", "");
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", "ColorSetInactiveConnection");
                QueueInfo.SetCallProperty(Call, QueueID, CallID, "CallbackStyleSheet", "ColorSetInactiveConnection");
                NextAction = Action.Clear;
            }
        }
    }
}
