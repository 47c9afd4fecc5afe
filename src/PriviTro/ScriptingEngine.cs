/*
 * Runs one queued PBX call through a chain of steps, each chosen by the previous one. ProcessCall
 * starts at the license check and loops, dispatching on NextAction to a Block method. The Block
 * methods shown here each set NextAction, and the loop ends once it is Finished. The blocks share
 * the queue and call ids, the Call row, the Parameters dictionary and ReturnValue, which records
 * outcome codes such as 99, 98, 91, 92, 44 and 70. After each block, unless the call was
 * cancelled, the loop re-reads the PBX call id and records any change. An exception anywhere marks
 * the call as failed in the queue data and terminates it.
 */
using IpPbxSrv;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Trace;
using Gurock.SmartInspect;
using System.Net.Mail;
using System.Drawing;
using System.Configuration;
using SharedExtensions;
using Extensions;
using PlugInInterface.Enums;

namespace PriviTro
{
    public partial class ScriptingEngine : IDisposable
    {
        Thread ThreadScripting;
        /// <summary>
        /// PbxCall supplies the caller, called and dialed numbers and the call type, and
        /// PbxUser.Name supplies the called name used in logs and CDR fields.
        /// </summary>
        public PBXScript PbxScript;
        public PBXScriptCall PbxCall;
        public PBXScriptUser PbxUser;
        /// <summary>
        /// Both flags are read from the queue's properties in BlockCreateQueue.
        /// BlockSetCallProperties copies them onto the call, and they choose which wording the
        /// queue log lines use.
        /// </summary>
        bool IsUserQueue;
        bool IsDefaultQueue;
        bool IsDisconnected;
        /// <summary>
        /// Key under which QueueInfo stores this queue; every queue and call property call passes
        /// it.
        /// </summary>
        public string QueueID;
        string QueueName;
        /// <summary>
        /// CallID addresses the call's queue properties, while CDRCallID is used for the CDR state,
        /// start, end and destination properties. CallIDUpdated holds the latest id returned by
        /// TryGetCallId other than "0".
        /// </summary>
        public string CallID;
        public string CDRCallID;
        public string CallIDUpdated;
        /// <summary>
        /// Row filled by the out parameter of QueueInfo.AddCallToQueue and passed to every later
        /// SetCallProperty. It is unassigned until BlockAddCallToQueue has run.
        /// </summary>
        DataRow Call;
        public bool PropertiesChanged;
        Destination CurrentSequentialDestination;
        /// <summary>
        /// Outcome code set by the blocks, for example 99 for a license error, 98 when the queue
        /// cannot be created for licensing reasons, 91 when queue creation fails, 92 when adding
        /// the call fails, 44 when the queue size is exceeded and 70 when the queue is closed.
        /// </summary>
        public int ReturnValue;
        object Dummy;
        int CustomActionBackupReturnValue;
        string NumberConvertionReplacementExpression;
        string NumberConvertionReplacementString;

        /// <summary>
        /// Thread body for one call: a loop that runs one block per pass until a block sets
        /// NextAction to Finished. The finally block always signals EventInterruptOrFinished, so
        /// whatever waits on this call is released on both normal and failed ends.
        /// </summary>
        public void ProcessCall()
        {
            Tracing.ScriptingEngine.EnterThreadEx(Level.Message, CallID + ": QueueScriptingEngine::ProcessCall");

            Tracing.ScriptingEngine.LogInt(Level.Message, CallID + ": QueueScriptingEngine::ProcessCall:Thread started", Thread.CurrentThread.ManagedThreadId);

            try
            {
                // Every call begins with the license check; later steps are reached only through
                // the NextAction values the blocks set.
                NextAction = Action.CheckLicense;

                do
                {
                    // LastAction keeps the block that ran in this pass, since the block itself
                    // overwrites NextAction.
                    LastAction = NextAction;

                    // The two escalation actions reuse other blocks: EscalationDestinationScript
                    // runs BlockEnd, and EscalationEndOfScriptWithDestinationScript runs
                    // BlockWaitForDisconnect, as their log labels show.
                    switch (NextAction)
                    {
                        case Action.CheckLicense:
                            {
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightGreen, CallID + ": BlockCheckLicense");
                                BlockCheckLicense();
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightCoral, CallID + ": BlockCheckLicense");
                                break;
                            }
                        case Action.CreateQueue:
                            {
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightGreen, CallID + ": BlockCreateQueue");
                                BlockCreateQueue();
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightCoral, CallID + ": BlockCreateQueue");
                                break;
                            }
                        case Action.AddCallToQueue:
                            {
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightGreen, CallID + ": BlockAddCallToQueue");
                                BlockAddCallToQueue();
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightCoral, CallID + ": BlockAddCallToQueue");
                                break;
                            }
                        case Action.SetCallProperties:
                            {
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightGreen, CallID + ": BlockSetCallProperties");
                                BlockSetCallProperties();
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightCoral, CallID + ": BlockSetCallProperties");
                                break;
                            }
                        case Action.ProcessCall:
                            {
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightGreen, CallID + ": BlockProcessCall");
                                BlockProcessCall();
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightCoral, CallID + ": BlockProcessCall");
                                break;
                            }
                        case Action.WaitForDisconnect:
                            {
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightGreen, CallID + ": BlockWaitForDisconnect");
                                BlockWaitForDisconnect();
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightCoral, CallID + ": BlockWaitForDisconnect");
                                break;
                            }
                        case Action.LoggedOff:
                            {
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightGreen, CallID + ": BlockLoggedOff");
                                BlockLoggedOff();
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightCoral, CallID + ": BlockLoggedOff");
                                break;
                            }
                        case Action.Closed:
                            {
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightGreen, CallID + ": BlockClosed");
                                BlockClosed();
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightCoral, CallID + ": BlockClosed");
                                break;
                            }
                        case Action.Escalation:
                            {
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightGreen, CallID + ": BlockEscalation");
                                BlockEscalation();
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightCoral, CallID + ": BlockEscalation");
                                break;
                            }
                        case Action.EscalationDestinationScript:
                            {
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightGreen, CallID + ": BlockEnd");
                                BlockEnd();
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightCoral, CallID + ": BlockEnd");
                                break;
                            }
                        case Action.EscalationEndOfScriptWithDestinationScript:
                            {
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightGreen, CallID + ": BlockWaitForDisconnect");
                                BlockWaitForDisconnect();
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightCoral, CallID + ": BlockWaitForDisconnect");
                                break;
                            }
                        case Action.Selection:
                            {
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightGreen, CallID + ": BlockSelection");
                                BlockSelection();
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightCoral, CallID + ": BlockSelection");
                                break;
                            }
                        case Action.QueueVoicemail:
                            {
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightGreen, CallID + ": BlockQueueVoicemail");
                                BlockQueueVoicemail();
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightCoral, CallID + ": BlockQueueVoicemail");
                                break;
                            }
                        case Action.DefaultVoicemail:
                            {
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightGreen, CallID + ": BlockDefaultVoicemail");
                                BlockDefaultVoicemail();
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightCoral, CallID + ": BlockDefaultVoicemail");
                                break;
                            }
                        case Action.End:
                            {
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightGreen, CallID + ": BlockEnd");
                                BlockEnd();
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightCoral, CallID + ": BlockEnd");
                                break;
                            }
                        case Action.Clear:
                            {
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightGreen, CallID + ": BlockClear");
                                BlockClear();
                                Tracing.ScriptingEngine.LogColored(Level.Message, Color.LightCoral, CallID + ": BlockClear");
                                break;
                            }
                    }

                    // Once the call is cancelled the id is no longer re-read. Otherwise it is
                    // checked after every block, because a block may have changed the PBX call and
                    // given it a new id.
                    if (EventType != HookSignaling.Cancelled)
                    {
                        var s = TryGetCallId();

                        if (s != CallIDUpdated)
                        {
                            Tracing.ScriptingEngine.LogMessage("{0}: QueueScriptingEngine::ProcessCall:CallId has changed from {1} to {2}", CallID, CallIDUpdated, s);

                            LogString("CallId has changed from " + CallIDUpdated + " to " + s, false);

                            // A "0" result is logged as a change but not adopted. For example,
                            // with CallIDUpdated "17" and s "0", the change is logged,
                            // CallIDUpdated stays "17", CallIdentifier becomes "(17)" and "0" is
                            // added to the history. Because the stored id is still "17", this
                            // repeats on each pass while the PBX reports "0".
                            if (s != "0")
                                CallIDUpdated = s;

                            CallIdentifier = "(" + CallIDUpdated + ")";

                            // The history keeps each distinct id seen once, in the order first
                            // seen.
                            if (!CallIDHistory.Contains(s))
                                CallIDHistory.Add(s);
                        }
                    }
                } while (NextAction != Action.Finished);
            }
            catch (Exception ex)
            {
                // Any exception from a block ends the loop here; the call is then hidden and
                // marked deleted so it leaves the visible queue.
                Tracing.ScriptingEngine.TryLogException(CallID + ": QueueScriptingEngine::ProcessCall:Unhandled error occurred, terminate call", ex);

                Tracing.Scripting.Color = Color.DarkRed;

                Tracing.Scripting.TryLogException(CallID + ": Error occurred, terminating call", ex);

                QueueInfo.TrySetCallProperty(Call, QueueID, CallID, "IsDeleted", true);
                QueueInfo.TrySetCallProperty(Call, QueueID, CallID, "IsVisible", false);

                QueueInfo.TrySetCallProperty(Call, QueueID, CallID, "State", "Failed");

                // CDRState is written twice: Failed first, then Disconnected just below, so
                // Disconnected is the value left. The end date is written under CDRCallID, unlike
                // the other properties here.
                QueueInfo.TrySetCallProperty(Call, QueueID, CallID, "CDRState", "Failed");
                QueueInfo.TrySetCallProperty(Call, QueueID, CDRCallID, "CDREndDate", DateTime.Now);
                QueueInfo.TrySetCallProperty(Call, QueueID, CallID, "CDRState", "Disconnected");

                // Terminates the PBX call with a failure result after the queue data has been
                // updated.
                TryTerminateCall(PBXResult.PBXFailure);
            }
            finally
            {
                // A Cancelled state set elsewhere is kept; any other state becomes Finished, so
                // observers can tell a cancelled call from one that ran to its end or failed.
                if (EventType != HookSignaling.Cancelled)
                    EventType = HookSignaling.Finished;

                EventInterruptOrFinished.TrySet(CallID + ": QueueScriptingEngine::ProcessCall");

                Tracing.ScriptingEngine.LogInt(Level.Message, CallID + ": QueueScriptingEngine::ProcessCall:Thread ended", Thread.CurrentThread.ManagedThreadId);

                Tracing.ScriptingEngine.LeaveThreadEx(Level.Message, CallID + ": QueueScriptingEngine::ProcessCall");
            }
        }

        /// <summary>
        /// Continues to queue creation only for the Standard, Professional, CallCenter, Cloud and
        /// Evaluation modes. Any other mode sets ReturnValue 99, finishes the call and returns
        /// before the caller details are logged.
        /// </summary>
        void BlockCheckLicense()
        {
            LogString("Getting queue controller version information", false);

            if (LicenseInfo.BaseMode.IsOneOf(LicenseType.Standard, LicenseType.Professional, LicenseType.CallCenter, LicenseType.Cloud, LicenseType.Evaluation))
            {
                LogString(true, string.Format("License: {0}", LicenseInfo.BaseMode), false);
                LogString(true, "Installed Queue Controller version: " + QueueControllerVersion.VersionLabel, false);
                LogString(true, string.Format("Licensed Queue Controller version: {0}", LicenseInfo.BaseLicensedVersion), false);
                LogString(true, string.Format("VelvodexWare version: {0} {1} ({2})", VelvodexWareVersion.VelvodexProductName, VelvodexWareVersion.VelvodexProductVersion, VelvodexWareVersion.IpPbxServerFileVersion), false);
                LogString(true, string.Format("Installed date: {0}", LicenseInfo.BaseInstalledDate), false);
                LogString(true, string.Format("Service start time: {0}", VelvodexWareVersion.StartTime), false);

                NextAction = Action.CreateQueue;
            }
            else
            {
                LogString(true, string.Format("License error: {0}", LicenseInfo.BaseMode), false);

                ReturnValue = 99;

                NextAction = Action.Finished;

                LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);

                return;
            }

            // The caller number is logged after conversion through GetConvertedNumber, the same
            // conversion BlockSetCallProperties stores in CallerNumber and CDROriginationNumber.
            LogString("Caller information", true);

            LogString(true, "Called name: " + PbxUser.Name.CleanCallRouting(), Color.LightGoldenrodYellow, true);
            LogString(true, "Called number: " + PbxCall.CalledPartyNumber, Color.LightGoldenrodYellow, true);
            LogString(true, "Caller name: " + PbxCall.CallingPartyName, Color.LightGoldenrodYellow, true);
            LogString(true, "Caller number: " + GetConvertedNumber(PbxCall.CallingPartyNumber), Color.LightGoldenrodYellow, true);
            LogDictionary(true, "Call parameters", Parameters, Color.LightGoldenrodYellow, false);

            // A true result overrides the CreateQueue step chosen above and sends the call to
            // BlockClear instead. The same check ends each of the blocks in this file.
            if (CheckSituationAndSendMail(true, MailNotifications.None))
                NextAction = Action.Clear;
        }

        /// <summary>
        /// Creates the queue, or finds it already present, then reads its IsDefault and IsUser
        /// flags in every outcome so the log wording matches the queue kind.
        /// </summary>
        void BlockCreateQueue()
        {
            LogString("Creating queue " + QueueIdentifier, false);

            var d = new Dictionary<string, string>();

            // A Size parameter that is not an integer makes int.Parse throw, and ProcessCall's
            // catch then ends the call as failed.
            var result = QueueInfo.CreateQueue(QueueID, QueueName, string.Empty, string.Empty, CallID, int.Parse(Parameters["Size"]), false, false, d);

            switch (result)
            {
                // SizeExceeded is treated like success here because the queue itself exists; the
                // size limit is handled again when the call is added.
                case RESULT.Created:
                case RESULT.AlreadyExists:
                case RESULT.SizeExceeded:
                    {
                        IsDefaultQueue = (bool)QueueInfo.GetQueueProperty(QueueID, "IsDefault", false, true);
                        IsUserQueue = (bool)QueueInfo.GetQueueProperty(QueueID, "IsUser", false, true);

                        // User is tested before default, so a queue flagged as both is logged as a
                        // user queue.
                        if (IsUserQueue)
                            LogString(true, "User call queue " + QueueIdentifier + " created", false);
                        else if (IsDefaultQueue)
                            LogString(true, "Default call queue " + QueueIdentifier + " created", false);
                        else
                            LogString(true, "Call queue " + QueueIdentifier + " created", false);

                        NextAction = Action.AddCallToQueue;

                        break;
                    }
                case RESULT.NotAllowed:
                case RESULT.NotLicensed:
                    {
                        IsDefaultQueue = (bool)QueueInfo.GetQueueProperty(QueueID, "IsDefault", false, true);
                        IsUserQueue = (bool)QueueInfo.GetQueueProperty(QueueID, "IsUser", false, true);

                        if (IsUserQueue)
                            LogString(true, "User call queue " + QueueIdentifier + " could not be created, number of maximum licensed user queues exceeded", false);
                        else if (IsDefaultQueue)
                            LogString(true, "Default call queue " + QueueIdentifier + " could not be created, number of maximum licensed default queues exceeded", false);
                        else
                            LogString(true, "Call queue " + QueueIdentifier + " could not be created, number of maximum licensed queues exceeded", false);

                        // Licensing refusals end the call with 98 and skip the closing mail check
                        // because of the return.
                        ReturnValue = 98;

                        NextAction = Action.Finished;

                        LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);

                        return;
                    }
                default:
                    {
                        IsDefaultQueue = (bool)QueueInfo.GetQueueProperty(QueueID, "IsDefault", false, true);
                        IsUserQueue = (bool)QueueInfo.GetQueueProperty(QueueID, "IsUser", false, true);

                        if (IsUserQueue)
                            LogString(true, "Error creating user call queue " + QueueIdentifier, false);
                        else if (IsDefaultQueue)
                            LogString(true, "Error creating default call queue " + QueueIdentifier, false);
                        else
                            LogString(true, "Error creating call queue " + QueueIdentifier, false);

                        // Any other result ends the call with 91.
                        ReturnValue = 91;

                        NextAction = Action.Finished;

                        LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);

                        return;
                    }
            }

            if (CheckSituationAndSendMail(true, MailNotifications.None))
                NextAction = Action.Clear;
        }

        /// <summary>
        /// Adds the call to the queue with its priority and forwarding destination, and fills Call
        /// with the resulting row.
        /// </summary>
        void BlockAddCallToQueue()
        {
            LogString("Adding call " + CallIdentifier + " to queue " + QueueIdentifier, false);

            var d = new Dictionary<string, string>();

            // ForwardingDestination is the only parameter passed to the queue at add time; the
            // rest are written in BlockSetCallProperties.
            d["ForwardingDestination"] = Parameters["ForwardingDestination"];

            // The out argument assigns the shared Call field, which every later property write
            // depends on.
            var result = QueueInfo.AddCallToQueue(QueueID, CallID, Parameters["Priority"], d, out Call);

            switch (result)
            {
                case RESULT.OK:
                    {
                        LogString(true, "Call " + CallIdentifier + " successfully added to queue " + QueueIdentifier, false);

                        NextAction = Action.SetCallProperties;

                        break;
                    }
                // A full queue still keeps the call, temporarily, and continues to property setup;
                // ReturnValue 44 records the condition for later steps.
                case RESULT.SizeExceeded:
                    {
                        LogString(true, "Queue size exceeded. Call " + CallIdentifier + " has been temporarily added to queue " + QueueIdentifier, false);

                        ReturnValue = 44;

                        NextAction = Action.SetCallProperties;

                        break;
                    }
                // A closed queue also keeps the call temporarily and continues, with ReturnValue
                // 70, which is logged here while the 44 above is not.
                case RESULT.QueueClosed:
                    {
                        LogString(true, "Queue is closed. Call " + CallIdentifier + " has been temporarily added to queue " + QueueIdentifier, false);

                        ReturnValue = 70;

                        NextAction = Action.SetCallProperties;

                        LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);

                        break;
                    }
                default:
                    {
                        LogString(true, "Error adding call " + CallIdentifier + " to queue " + QueueIdentifier, false);

                        // Only unexpected results stop the call at this stage, with 92.
                        ReturnValue = 92;

                        NextAction = Action.Finished;

                        LogString(true, "Call queue return value: " + ReturnValue.ToString(), false);

                        return;
                    }
            }

            if (CheckSituationAndSendMail(true, MailNotifications.None))
                NextAction = Action.Clear;
        }

        /// <summary>
        /// Copies PBX call data and starting flags into Parameters, writes the status and CDR
        /// fields onto the call, then stores the whole Parameters dictionary with one
        /// SetCallProperties call.
        /// </summary>
        void BlockSetCallProperties()
        {
            LogString("Setting parameters for call " + CallIdentifier + " in queue " + QueueIdentifier, false);

            // These entries reach the queue only through the bulk SetCallProperties call further
            // down, so they must be set before it.
            Parameters["CallerName"] = PbxCall.CallingPartyName;
            Parameters["CallerNameSuffix"] = CallerNameSuffix;
            Parameters["CallerNumber"] = GetConvertedNumber(PbxCall.CallingPartyNumber);
            Parameters["ConnectedName"] = string.Empty;
            Parameters["ConnectedNumber"] = string.Empty;
            Parameters["CalledName"] = PbxUser.Name.CleanCallRouting();
            Parameters["CallType"] = PbxCall.CallType;
            Parameters["DialedNumber"] = PbxCall.DialedNumber;
            Parameters["CDROriginationName"] = PbxCall.CallingPartyName;
            Parameters["CDROriginationNumber"] = GetConvertedNumber(PbxCall.CallingPartyNumber);
            Parameters["CDRCalledName"] = PbxUser.Name.CleanCallRouting();
            Parameters["CDRCalledNumber"] = PbxCall.CalledPartyNumber;
            Parameters["CDRDestinationName"] = PbxUser.Name.CleanCallRouting();
            Parameters["CDRDestinationNumber"] = PbxCall.CalledPartyNumber;
            // The forwarding destination, tag and name are copied into custom CDR fields.
            Parameters["CDRCustom0"] = Parameters["ForwardingDestination"];
            Parameters["CDRCustom1"] = Parameters["Tag"];
            Parameters["CDRCustom3"] = Parameters["Name"];
            // The original forwarding destination is kept here so it is still available if
            // ForwardingDestination is changed later.
            Parameters["OriginalForwardingDestination"] = Parameters["ForwardingDestination"];
            Parameters["SequenceCompleted"] = "0";
            // Both flags start at "1", meaning "all" until evidence to the contrary, and
            // SequenceCompleted starts at "0".
            Parameters["AllDestinationsLoggedOff"] = "1";
            Parameters["AllDestinationsBusy"] = "1";

            // A value such as "queue|busy" becomes CustomDelivery "queue" with
            // CustomDeliveryStatusFilter "busy". A value without '|' is left as it is and no
            // filter entry is set. Parts after the second are dropped.
            var customDelivery = Parameters["CustomDelivery"].Split('|');

            if (customDelivery.Length > 1)
            {
                Parameters["CustomDelivery"] = customDelivery[0];
                Parameters["CustomDeliveryStatusFilter"] = customDelivery[1];
            }

            QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Queued");
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusSuffix", string.Empty);

            // Only this write passes the engine itself. If it returns Error, the method returns
            // without setting NextAction, so NextAction is still SetCallProperties and the loop
            // runs this block again on the next pass.
            if (QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Queued", this) == RESULT.Error)
                return;

            // The CDR start time is taken at the moment the call is marked Queued, after the add
            // has succeeded.
            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRStartDate", DateTime.Now);
            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationName", PbxUser.Name.CleanCallRouting());
            QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRDestinationNumber", PbxCall.CalledPartyNumber);
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "IsDefault", IsDefaultQueue);
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "IsUser", IsUserQueue);
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "QueueName", QueueName);
            // Writes the full Parameters dictionary, including the fields filled in at the top of
            // this method, onto the call.
            QueueInfo.SetCallProperties(QueueID, CallID, Parameters, true);

            LogDictionary(true, "Parameters successfully set for call " + CallIdentifier + " in queue " + QueueIdentifier, Parameters, false);

            // Moves on to BlockProcessCall unless the mail check below diverts the call to
            // BlockClear.
            NextAction = Action.ProcessCall;

            if (CheckSituationAndSendMail(true, MailNotifications.None))
                NextAction = Action.Clear;
        }
    }
}
