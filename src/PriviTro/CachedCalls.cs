/*
 * Keeps an in-memory picture of the PBX's active calls and a cache of display names for the phone
 * numbers in them. Init starts two background threads. UpdateActiveCalls polls once a second
 * through GetActiveCalls, rewrites conference entries, applies cached names, sorts every call into
 * outgoing, incoming or internal, and handles calls that vanished since the last poll. It also
 * feeds each number it sees to Numbers_Added, whose queue ResolveNumbers drains by looking names
 * up over LDAP or an HTTP search service, as GetMetaServicesState decides. LockCalls guards the
 * call collections and LockResolvedNumbers the name cache; the public TryGet and Contains methods
 * read them under read locks from other threads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.DirectoryServices.Protocols;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using Extensions;
using Gurock.SmartInspect;
using Microsoft.Win32;
using Trace;
using PlugInInterface.Enums;

namespace PriviTro
{
    /// <summary>
    /// Static, so every collection below is process-wide state shared by the two worker threads and
    /// by any caller of the public readers.
    /// </summary>
    public static class CachedCalls
    {
        /// <summary>
        /// Created once with the class; Init starts each thread only while it is still unstarted,
        /// so each worker runs at most once per process.
        /// </summary>
        private static readonly Thread UpdateActiveCallsThread = new Thread(UpdateActiveCalls);
        private static readonly Thread ResolveNumbersThread = new Thread(ResolveNumbers);
        /// <summary>
        /// The three direction lists are cleared and refilled on every poll, and each entry of the
        /// latest poll is added to exactly one of them.
        /// </summary>
        private static readonly List<ActiveCallEntryEx> ActiveOutgoingCalls = new List<ActiveCallEntryEx>();
        private static readonly List<ActiveCallEntryEx> ActiveIncomingCalls = new List<ActiveCallEntryEx>();
        private static readonly List<ActiveCallEntryEx> ActiveInternalCalls = new List<ActiveCallEntryEx>();
        /// <summary>
        /// Origination name as first seen for each call ID, kept before any resolved-name rewrite;
        /// only the first value is stored, and the ended-call handling uses it to find the user's
        /// ini file.
        /// </summary>
        private static readonly Dictionary<uint, string> OriginalOriginationName = new Dictionary<uint, string>();
        /// <summary>
        /// Call ID mapped to true for calls seen connected in the outgoing list and false for calls
        /// seen connected in the internal list; incoming calls never get an entry here.
        /// </summary>
        private static readonly Dictionary<uint, bool> ConnectedCalls = new Dictionary<uint, bool>();
        /// <summary>
        /// Holds only the calls of the latest poll, because it is cleared before each rebuild.
        /// </summary>
        private static readonly Dictionary<uint, ActiveCallEntryEx> ActiveCalls = new Dictionary<uint, ActiveCallEntryEx>();
        /// <summary>
        /// Calls found in AllCalls but missing from the latest poll; they are filled under
        /// LockCalls and cleared once the ended-call handling has run.
        /// </summary>
        private static readonly Dictionary<uint, ActiveCallEntryEx> EndedCalls = new Dictionary<uint, ActiveCallEntryEx>();
        /// <summary>
        /// Every call seen and not yet handled as ended; comparing it with ActiveCalls after a poll
        /// yields EndedCalls.
        /// </summary>
        private static readonly Dictionary<uint, ActiveCallEntryEx> AllCalls = new Dictionary<uint, ActiveCallEntryEx>();
        /// <summary>
        /// Number to resolved name, compared case-insensitively; ResolveNumbers writes it and each
        /// poll prunes numbers no longer shown in any call.
        /// </summary>
        private static readonly Dictionary<string, string> ResolvedNumbers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Pending resolution requests; every access locks on the queue object itself rather than
        /// on a ReaderWriterLockSlim.
        /// </summary>
        private static readonly QueueEx<NumberResolutionEventArgs> ResolveNumbersExecutionQueue = new QueueEx<NumberResolutionEventArgs>();
        /// <summary>
        /// Every number used by the latest poll's calls, once each; it decides which cached names
        /// survive the pruning step.
        /// </summary>
        private static readonly List<string> DisplayedNumbers = new List<string>();
        /// <summary>
        /// Raw entries of the latest fetch, written by GetActiveCalls and read by
        /// UpdateActiveCalls, both under the LockCalls write lock; not readonly because Dispose
        /// sets it to null.
        /// </summary>
        private static List<ActiveCallEntryEx> ActiveCallPrimaryCollection = new List<ActiveCallEntryEx>();
        private static IpPbxSrvRCW.SClPbx ActiveCallsFacade;
        /// <summary>
        /// Both locks are non-recursive, so code holding one must not call a public reader that
        /// takes the same lock; in this class LockResolvedNumbers is only ever taken inside
        /// LockCalls, never the reverse.
        /// </summary>
        private static readonly ReaderWriterLockSlim LockCalls = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        private static readonly ReaderWriterLockSlim LockResolvedNumbers = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        #region CachedCalls

        /// <summary>
        /// Connects the call facade to the local server, then starts both worker threads. A failed
        /// facade construction is only logged, leaving ActiveCallsFacade null, so each later poll
        /// logs the exception from GetActiveCalls instead. Calling Init again starts nothing new
        /// because of the Unstarted checks.
        /// </summary>
        public static void Init()
        {
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CachedCalls:Init");

            Tracing.Controller.LogMessage("QueueController::CachedCalls:Init:Initializing Active calls cache");

            try
            {
                ActiveCallsFacade = new IpPbxSrvRCW.SClPbx("localhost");
            }
            catch (Exception ex)
            {
                Tracing.Controller.TryLogException("QueueController::CachedCalls:Init", ex);
            }

            try
            {
                if (UpdateActiveCallsThread.ThreadState == ThreadState.Unstarted)
                {
                    // Background threads, so their endless loops do not keep the process alive at
                    // shutdown.
                    UpdateActiveCallsThread.IsBackground = true;
                    UpdateActiveCallsThread.Start();
                }
                if (ResolveNumbersThread.ThreadState == ThreadState.Unstarted)
                {
                    ResolveNumbersThread.IsBackground = true;
                    ResolveNumbersThread.Start();
                }
            }
            catch (Exception ex)
            {
                Tracing.Controller.TryLogException("QueueController::CachedCalls:Init", ex);
            }

            Tracing.Controller.LogMessage("QueueController::CachedCalls:Init:Active calls cache initialized");

            Tracing.Controller.LeaveThread(Level.Message, "QueueController::CachedCalls:Init");
        }

        /// <summary>
        /// Endless polling loop run on UpdateActiveCallsThread. Each pass fetches the calls,
        /// rebuilds every derived collection under the LockCalls write lock, queues name lookups,
        /// and then handles calls that ended. Any exception is logged and the loop sleeps one
        /// second before trying again; only a thread abort ends it.
        /// </summary>
        public static void UpdateActiveCalls()
        {
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CachedCalls:UpdateActiveCalls");

            while (true)
            {
                try
                {
                    var numbersAddedList = new List<NumberResolutionEventArgs>();

                    // Conference detection and the known-number tests below depend on CDSCache, so
                    // nothing happens until it reports it is ready.
                    if (!CDSCache.IsInitialized)
                    {
                        Tracing.Controller.LogMessage("QueueController::CachedCalls:UpdateActiveCalls:Swyx lib manager not initialized, waiting...");
                        Thread.Sleep(1000);
                        continue;
                    }

                    Tracing.Controller.LogMessage("QueueController::CachedCalls:UpdateActiveCalls:Get active calls from SwyxWare");

                    // The fetch runs on its own thread so a hanging facade call can be cut off
                    // after one second. On timeout the thread is aborted and the thrown
                    // TimeoutException skips the rest of this cycle; the outer catch logs it and
                    // the loop sleeps before the next try.
                    var getActiveCallsThread = new Thread(GetActiveCalls) { IsBackground = true };
                    getActiveCallsThread.Start();
                    if (getActiveCallsThread.Join(1000) == false)
                    {
                        Tracing.Controller.LogMessage("QueueController::CachedCalls:UpdateActiveCalls:Function did not return in time, aborting thread...");
                        getActiveCallsThread.Abort();
                        getActiveCallsThread = null;
                        throw new System.ServiceProcess.TimeoutException("Timeout on getting active calls");
                    }
                    getActiveCallsThread = null;

                    // Acquire a lock
                    try
                    {
                        // Held across the whole rebuild so readers never see the lists
                        // half-filled, and so a later fetch cannot replace the primary collection
                        // while this loop walks it.
                        LockCalls.EnterWriteLock();

                        // Log active calls primary collection
                        Tracing.Controller.LogCollection(Level.Message, "QueueController::CachedCalls:UpdateActiveCalls:Calls", ActiveCallPrimaryCollection);

                        // Only these collections are rebuilt from scratch; AllCalls,
                        // ConnectedCalls, EndedCalls and OriginalOriginationName carry over
                        // between polls.
                        ActiveOutgoingCalls.Clear();
                        ActiveIncomingCalls.Clear();
                        ActiveInternalCalls.Clear();
                        ActiveCalls.Clear();
                        DisplayedNumbers.Clear();
                        foreach (var activeCallPrimaryEntry in ActiveCallPrimaryCollection)
                        {
                            // Stores the name only the first time a call ID is seen, before any
                            // resolved name overwrites OriginationName on this or a later poll.
                            if (!OriginalOriginationName.ContainsKey(activeCallPrimaryEntry.CallID))
                            {
                                OriginalOriginationName[activeCallPrimaryEntry.CallID] = activeCallPrimaryEntry.OriginationName;
                            }
                            var conferenceCall = false;
                            var invalidConferenceCall = false;
                            // A call counts as a conference call when either the called or the
                            // destination name equals CDSCache.ConferenceUser; conferenceCall is
                            // set whether or not one of the placeholder tests below matches.
                            if (activeCallPrimaryEntry.CalledName == CDSCache.ConferenceUser || activeCallPrimaryEntry.DestinationName == CDSCache.ConferenceUser)
                            {
                                // The entry is marked invalid when the called or destination
                                // number is a placeholder: '(Conference)', '((Conference))', or
                                // the conference user's name either bare or in brackets. Example:
                                // with ConferenceUser 'Conf' and CalledNumber '(Conf)', the fifth
                                // test matches.
                                if (activeCallPrimaryEntry.CalledNumber == "(Conference)")
                                {
                                    invalidConferenceCall = true;
                                }
                                else if (activeCallPrimaryEntry.CalledNumber == "((Conference))")
                                {
                                    invalidConferenceCall = true;
                                }
                                else if (activeCallPrimaryEntry.DestinationNumber == "(Conference)")
                                {
                                    invalidConferenceCall = true;
                                }
                                else if (activeCallPrimaryEntry.DestinationNumber == "((Conference))")
                                {
                                    invalidConferenceCall = true;
                                }
                                else if (activeCallPrimaryEntry.CalledNumber == string.Format("({0})", CDSCache.ConferenceUser))
                                {
                                    invalidConferenceCall = true;
                                }
                                else if (activeCallPrimaryEntry.CalledNumber == string.Format("{0}", CDSCache.ConferenceUser))
                                {
                                    invalidConferenceCall = true;
                                }
                                else if (activeCallPrimaryEntry.DestinationNumber == string.Format("({0})", CDSCache.ConferenceUser))
                                {
                                    invalidConferenceCall = true;
                                }
                                else if (activeCallPrimaryEntry.DestinationNumber == string.Format("{0}", CDSCache.ConferenceUser))
                                {
                                    invalidConferenceCall = true;
                                }
                                conferenceCall = true;
                            }
                            // Invalid conference entries get the conference user as both names and
                            // empty numbers, which keeps the placeholders out of name resolution
                            // and out of the displayed numbers.
                            if (invalidConferenceCall)
                            {
                                activeCallPrimaryEntry.CalledName = CDSCache.ConferenceUser;
                                activeCallPrimaryEntry.CalledNumber = string.Empty;
                                activeCallPrimaryEntry.DestinationName = CDSCache.ConferenceUser;
                                activeCallPrimaryEntry.DestinationNumber = string.Empty;
                            }
                            else if (conferenceCall)
                            {
                                activeCallPrimaryEntry.CalledName = CDSCache.ConferenceUser;
                                activeCallPrimaryEntry.CalledNumber = activeCallPrimaryEntry.DestinationNumber;
                                activeCallPrimaryEntry.DestinationName = CDSCache.ConferenceUser;
                            }
                            // All three name and number pairs are queued after the conference
                            // rewrite. Empty numbers are dropped later by ResolveNumbers, and
                            // lookups finish asynchronously, so a newly seen number keeps its PBX
                            // name until a later poll finds it cached.
                            numbersAddedList.Add(new NumberResolutionEventArgs
                                                      {
                                                          Name = activeCallPrimaryEntry.OriginationName,
                                                          Number = activeCallPrimaryEntry.OriginationNumber,
                                                          Action = ResolveAction.Resolve
                                                      });
                            numbersAddedList.Add(new NumberResolutionEventArgs
                            {
                                Name = activeCallPrimaryEntry.CalledName,
                                Number = activeCallPrimaryEntry.CalledNumber,
                                Action = ResolveAction.Resolve
                            });
                            numbersAddedList.Add(new NumberResolutionEventArgs
                            {
                                Name = activeCallPrimaryEntry.DestinationName,
                                Number = activeCallPrimaryEntry.DestinationNumber,
                                Action = ResolveAction.Resolve
                            });
                            // Applies names cached by earlier cycles. Each successful fetch brings
                            // fresh entries, so the rewrite starts again from the PBX names. A
                            // '(call routing)' marker in the PBX name is kept in front: '(call
                            // routing) 200' with cached name 'Front Desk' becomes '(call routing)
                            // Front Desk'. An empty cached name leaves the PBX name unchanged.
                            string resolvedName;
                            if (!string.IsNullOrEmpty(activeCallPrimaryEntry.OriginationNumber) &&
                                TryGetResolvedNumber(activeCallPrimaryEntry.OriginationNumber, out resolvedName) &&
                                !string.IsNullOrEmpty(resolvedName))
                            {
                                activeCallPrimaryEntry.OriginationName = activeCallPrimaryEntry.OriginationName.IndexOf("(call routing)", StringComparison.OrdinalIgnoreCase) != -1 ? "(call routing) " + resolvedName : resolvedName;
                            }
                            if (!string.IsNullOrEmpty(activeCallPrimaryEntry.CalledNumber) &&
                                TryGetResolvedNumber(activeCallPrimaryEntry.CalledNumber, out resolvedName) &&
                                !string.IsNullOrEmpty(resolvedName))
                            {
                                activeCallPrimaryEntry.CalledName = activeCallPrimaryEntry.CalledName.IndexOf("(call routing)", StringComparison.OrdinalIgnoreCase) != -1 ? "(call routing) " + resolvedName : resolvedName;
                            }
                            if (!string.IsNullOrEmpty(activeCallPrimaryEntry.DestinationNumber) &&
                                TryGetResolvedNumber(activeCallPrimaryEntry.DestinationNumber, out resolvedName) &&
                                !string.IsNullOrEmpty(resolvedName))
                            {
                                activeCallPrimaryEntry.DestinationName = activeCallPrimaryEntry.DestinationName.IndexOf("(call routing)", StringComparison.OrdinalIgnoreCase) != -1 ? "(call routing) " + resolvedName : resolvedName;
                            }
                            // Null and empty numbers are collected too; the list is only used to
                            // decide which cached names to keep.
                            if (!DisplayedNumbers.Contains(activeCallPrimaryEntry.OriginationNumber))
                            {
                                DisplayedNumbers.Add(activeCallPrimaryEntry.OriginationNumber);
                            }
                            if (!DisplayedNumbers.Contains(activeCallPrimaryEntry.CalledNumber))
                            {
                                DisplayedNumbers.Add(activeCallPrimaryEntry.CalledNumber);
                            }
                            if (!DisplayedNumbers.Contains(activeCallPrimaryEntry.DestinationNumber))
                            {
                                DisplayedNumbers.Add(activeCallPrimaryEntry.DestinationNumber);
                            }

                            // AllCalls keeps the entry after the call disappears, while
                            // ActiveCalls holds only this poll's calls; the difference between the
                            // two marks calls as ended.
                            AllCalls[activeCallPrimaryEntry.CallID] = activeCallPrimaryEntry;
                            ActiveCalls[activeCallPrimaryEntry.CallID] = activeCallPrimaryEntry;

                            // Direction depends on whether CDSCache knows the origination and
                            // destination numbers and on whether Charges holds a non-zero amount.
                            // For invalid conference entries, a known origin gives internal, then
                            // any charges give outgoing, and anything else gives incoming. For
                            // valid conference calls, a known origin gives internal and anything
                            // else gives incoming.
                            if (invalidConferenceCall &&
                                CDSCache.ContainsKnownNumber(activeCallPrimaryEntry.OriginationNumber, true))
                            {
                                ActiveInternalCalls.Add(activeCallPrimaryEntry);
                            }
                            else
                            {
                                // Non-digits are stripped and a '0' is put in front, so an empty
                                // or text-only Charges parses as 0. Example: '1,25' becomes
                                // '0125', which is 125 and counts as charged; '0.00' becomes
                                // '000', which is 0. A known origin was already taken above, so
                                // only the charges test can pick this branch.
                                if ((invalidConferenceCall &&
                                     (CDSCache.ContainsKnownNumber(activeCallPrimaryEntry.OriginationNumber, true) ||
                                      int.Parse("0" + Regex.Replace(activeCallPrimaryEntry.Charges, @"[^\d]", string.Empty)) > 0)))
                                {
                                    ActiveOutgoingCalls.Add(activeCallPrimaryEntry);
                                }
                                else if (invalidConferenceCall &&
                                         !CDSCache.ContainsKnownNumber(activeCallPrimaryEntry.OriginationNumber, true))
                                {
                                    ActiveIncomingCalls.Add(activeCallPrimaryEntry);
                                }
                                else if (conferenceCall &&
                                         CDSCache.ContainsKnownNumber(activeCallPrimaryEntry.OriginationNumber, true))
                                {
                                    ActiveInternalCalls.Add(activeCallPrimaryEntry);
                                }
                                else if (conferenceCall &&
                                         !CDSCache.ContainsKnownNumber(activeCallPrimaryEntry.OriginationNumber, true))
                                {
                                    ActiveIncomingCalls.Add(activeCallPrimaryEntry);
                                }
                                else if (activeCallPrimaryEntry.IsDestinationNumberNull ||
                                         string.IsNullOrEmpty(activeCallPrimaryEntry.DestinationNumber))
                                {
                                    ActiveInternalCalls.Add(activeCallPrimaryEntry);
                                }
                                else if (CDSCache.ContainsKnownNumber(activeCallPrimaryEntry.OriginationNumber, true) &&
                                         !CDSCache.ContainsKnownNumber(activeCallPrimaryEntry.DestinationNumber, true) ||
                                         int.Parse("0" + Regex.Replace(activeCallPrimaryEntry.Charges, @"[^\d]", string.Empty)) > 0)
                                {
                                    ActiveOutgoingCalls.Add(activeCallPrimaryEntry);
                                }
                                else if (!CDSCache.ContainsKnownNumber(activeCallPrimaryEntry.OriginationNumber, true) &&
                                         CDSCache.ContainsKnownNumber(activeCallPrimaryEntry.DestinationNumber, true))
                                {
                                    ActiveIncomingCalls.Add(activeCallPrimaryEntry);
                                }
                                else if (CDSCache.ContainsKnownNumber(activeCallPrimaryEntry.OriginationNumber, true) &&
                                         CDSCache.ContainsKnownNumber(activeCallPrimaryEntry.DestinationNumber, true))
                                {
                                    ActiveInternalCalls.Add(activeCallPrimaryEntry);
                                }
                                else
                                {
                                    ActiveInternalCalls.Add(activeCallPrimaryEntry);
                                }
                            }
                            
                            // Try set CDR properties 
                            CDRInfo.SetCDRProperty(activeCallPrimaryEntry, false);
                        }

                        // Connected calls are remembered with a flag: true for outgoing, false for
                        // internal. The flag is overwritten on each poll, so a call that moves
                        // between lists keeps the latest one. Incoming calls get no entry and
                        // therefore never reach post-processing when they end.
                        foreach (var activeInternalCall in ActiveInternalCalls)
                        {
                            if (activeInternalCall.CallStatus == SWConfigDataClientLib.Proxies.Admin.CallStatus.Connected)
                            {
                                ConnectedCalls[activeInternalCall.CallID] = false;
                            }
                        }
                        foreach (var activeOutgoingCall in ActiveOutgoingCalls)
                        {
                            if (activeOutgoingCall.CallStatus == SWConfigDataClientLib.Proxies.Admin.CallStatus.Connected)
                            {
                                ConnectedCalls[activeOutgoingCall.CallID] = true;
                            }
                        }

                        // Any call remembered in AllCalls but absent from this poll has ended; it
                        // is copied to EndedCalls and handled after LockCalls is released.
                        foreach (var allCall in AllCalls)
                        {
                            if (!ActiveCalls.ContainsKey(allCall.Key))
                            {
                                EndedCalls[allCall.Key] = allCall.Value;
                            }
                        }

                        // Drops cached names for numbers that no longer appear in any current
                        // call, so the cache only covers numbers on screen. Keys are collected
                        // first because a Dictionary cannot be modified while it is being
                        // enumerated.
                        try
                        {
                            LockResolvedNumbers.EnterWriteLock();
                            var removeList = new List<string>();
                            foreach (var resolvedNumber in ResolvedNumbers)
                            {
                                if (!DisplayedNumbers.Contains(resolvedNumber.Key))
                                {
                                    removeList.Add(resolvedNumber.Key);
                                }
                            }
                            foreach (var add in removeList)
                            {
                                ResolvedNumbers.Remove(add);
                            }
                        }
                        finally
                        {
                            LockResolvedNumbers.TryExitWriteLock();
                        }

                        // Log dictionaries
                        Tracing.Controller.LogDictionary(Level.Message, "QueueController::CachedCalls:UpdateActiveCalls:Active calls", ActiveCalls);
                        Tracing.Controller.LogDictionary(Level.Message, "QueueController::CachedCalls:UpdateActiveCalls:Connected calls", ConnectedCalls);
                        Tracing.Controller.LogDictionary(Level.Message, "QueueController::CachedCalls:UpdateActiveCalls:Ended calls", EndedCalls);
                        Tracing.Controller.LogCollection(Level.Message, "QueueController::CachedCalls:UpdateActiveCalls:Outgoing calls", ActiveOutgoingCalls);
                        Tracing.Controller.LogCollection(Level.Message, "QueueController::CachedCalls:UpdateActiveCalls:Incoming calls", ActiveIncomingCalls);
                        Tracing.Controller.LogCollection(Level.Message, "QueueController::CachedCalls:UpdateActiveCalls:Internal calls", ActiveInternalCalls);
                    }
                    catch (Exception ex)
                    {
                        Tracing.Controller.TryLogException("QueueController::CachedCalls:UpdateActiveCalls", ex);
                    }
                    finally
                    {
                        LockCalls.TryExitWriteLock();
                    }

                    // Queued after LockCalls is released so the resolver thread is not held up by
                    // the rebuild. It also runs when the rebuild failed, with whatever requests
                    // were collected before the failure.
                    Numbers_Added(numbersAddedList);

                    try
                    {
                        // Runs outside LockCalls. Each ended call gets a final CDR update, has its
                        // stored call info removed and leaves AllCalls, so later polls do not
                        // report it as ended again.
                        foreach (var endedCall in EndedCalls)
                        {
                            // Try set CDR properties
                            CDRInfo.SetCDRProperty(endedCall.Value, true);

                            // Remove call info
                            Database.RemoveCallInfo(endedCall.Value.ToString());

                            AllCalls.Remove(endedCall.Key);

                            bool connected;
                            // Only calls seen connected as outgoing or internal get
                            // post-processing. OriginalOriginationName has an entry for every call
                            // that reached AllCalls, so the indexer lookup finds one.
                            if (ConnectedCalls.TryGetValue(endedCall.Key, out connected))
                            {
                                ConnectedCalls.Remove(endedCall.Key);

                                var originalOriginationName = OriginalOriginationName[endedCall.Value.CallID];
                                // Post-processing applies only when the original origination name
                                // is a user name known to CDSCache; otherwise the ended call is
                                // only logged.
                                if (CDSCache.ContainsUserName(originalOriginationName, true))
                                {
                                    if (connected)
                                    {
                                        Tracing.Controller.LogString(Level.Message, "QueueController::CachedCalls:UpdateActiveCalls:Ended external call for user name", originalOriginationName);
                                    }
                                    else
                                    {
                                        Tracing.Controller.LogString(Level.Message, "QueueController::CachedCalls:UpdateActiveCalls:Ended internal call for user name", originalOriginationName);
                                    }

                                    var iniFile = Path.Combine(Path.Combine(Application.StartupPath, @"Config\Users"), originalOriginationName + ".ini");

                                    var postProcessingActive = new StringBuilder(255);
                                    var postProcessingDuration = new StringBuilder(255);
                                    var postProcessingExternalCalls = new StringBuilder(255);
                                    var postProcessingInternalCalls = new StringBuilder(255);
                                    var postProcessingLogging = new StringBuilder(255);

                                    Globals.GetPrivateProfileStringEx("PostProcessing", "Active", "0", postProcessingActive, 255, iniFile);
                                    Globals.GetPrivateProfileStringEx("PostProcessing", "Duration", "60", postProcessingDuration, 255, iniFile);
                                    Globals.GetPrivateProfileStringEx("PostProcessing", "ExternalCalls", "1", postProcessingExternalCalls, 255, iniFile);
                                    Globals.GetPrivateProfileStringEx("PostProcessing", "InternalCalls", "0", postProcessingInternalCalls, 255, iniFile);
                                    Globals.GetPrivateProfileStringEx("PostProcessing", "Logging", "1", postProcessingLogging, 255, iniFile);

                                    // Post-processing needs Active set to "1" and the flag
                                    // matching the call: ExternalCalls "1" for a connected
                                    // outgoing call, or InternalCalls "1" for a connected internal
                                    // call. With the defaults (Active "0"), nothing is set.
                                    if (postProcessingActive.ToString() == "1" && ((postProcessingExternalCalls.ToString() == "1" && (connected != false)) || (postProcessingInternalCalls.ToString() == "1" && !connected)))
                                    {
                                        int parsedInt;
                                        // A non-numeric Duration becomes 0 seconds. Example:
                                        // Active=1, ExternalCalls=1, Duration=60 and an ended
                                        // outgoing call lead to SetPostProcessingTime(user, 60,
                                        // Outgoing, callId, 1). The cause passed is
                                        // PostProcessingCause.Outgoing for both flag values.
                                        if (!int.TryParse(postProcessingDuration.ToString(), out parsedInt))
                                        {
                                            parsedInt = 0;
                                        }
                                        Tracing.Controller.LogMessage("QueueController::CachedCalls:UpdateActiveCalls:" + string.Format("Setting postprocessing time for {0} ({1}) to: {2} seconds", originalOriginationName, endedCall.Value.OriginationNumber, parsedInt));
                                        CDSCache.SetPostProcessingTime(originalOriginationName, parsedInt, PostProcessingCause.Outgoing, endedCall.Key.ToString(), 1);
                                    }
                                }
                                else
                                {
                                    Tracing.Controller.LogString(Level.Message, "QueueController::CachedCalls:UpdateActiveCalls:Ended call but no internal user", originalOriginationName);
                                }
                            }
                        }
                        // Cleared only after every entry has been handled. If an exception stops
                        // the loop midway, EndedCalls stays as it is until a later cycle clears
                        // it, and until then ContainsEndedCall reports those IDs.
                        EndedCalls.Clear();
                    }
                    catch (ThreadAbortException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        Tracing.Controller.TryLogException("QueueController::CachedCalls:UpdateActiveCalls", ex);
                    }

                }

                catch (ThreadAbortException)
                {
                    Tracing.Controller.LogMessage("QueueController::CachedCalls:UpdateActiveCalls:Exit thread");
                    break;
                }
                catch (Exception ex)
                {
                    Tracing.Controller.TryLogException("QueueController::CachedCalls:UpdateActiveCalls", ex);
                }

                // One-second pause between polls, also after a failed cycle.
                Thread.Sleep(1000);
            }

            Tracing.Controller.LeaveThread(Level.Message, "QueueController::CachedCalls:UpdateActiveCalls");
        }

        /// <summary>
        /// Body of the short-lived fetch thread started by each poll. It copies the facade's
        /// active-calls DataSet into new ActiveCallEntryEx objects in ActiveCallPrimaryCollection.
        /// The Unresolved names keep the PBX name with '(call routing)' removed and trimmed, for
        /// example '(call routing) 200' becomes '200'. Exceptions, including the abort on timeout,
        /// are logged; if the failure comes before the clear, the previous poll's collection stays
        /// in place.
        /// </summary>
        private static void GetActiveCalls()
        {
            try
            {
                var activeCalls = new IpPbxSrvRCW.DataSetActiveCalls();
                // The remote fetch happens before LockCalls is taken, so readers are blocked only
                // while the rows are copied, not during the call to the server.
                ActiveCallsFacade.GetActiveCalls(ref activeCalls);
                try
                {
                    LockCalls.EnterWriteLock();
                    ActiveCallPrimaryCollection.Clear();
                    foreach (IpPbxSrvRCW.DataSetActiveCalls.ActiveCallsRow activeCallRow in activeCalls.ActiveCalls.Rows)
                    {
                        Tracing.Controller.LogObject(Level.Verbose, "QueueController::CachedCalls:UpdateActiveCalls:Call entry", activeCallRow);

                        var activeCallPrimaryEntry = new ActiveCallEntryEx();
                        activeCallPrimaryEntry.CalledName = activeCallRow.CalledName;
                        activeCallPrimaryEntry.UnresolvedCalledName = activeCallRow.CalledName.Replace("(call routing)", string.Empty).Trim();
                        activeCallPrimaryEntry.CalledNumber = activeCallRow.CalledNumber;
                        activeCallPrimaryEntry.DestinationName = activeCallRow.DestinationName;
                        activeCallPrimaryEntry.UnresolvedDestinationName = activeCallRow.DestinationName.Replace("(call routing)", string.Empty).Trim();
                        activeCallPrimaryEntry.DestinationNumber = activeCallRow.DestinationNumber;
                        activeCallPrimaryEntry.OriginationName = activeCallRow.OriginationName;
                        activeCallPrimaryEntry.UnresolvedOriginationName = activeCallRow.OriginationName.Replace("(call routing)", string.Empty).Trim();
                        activeCallPrimaryEntry.OriginationNumber = activeCallRow.OriginationNumber;
                        activeCallPrimaryEntry.CallID = activeCallRow.CallID;
                        // The facade's numeric call status is cast by value to the config
                        // library's CallStatus enum, which the connected-call checks compare
                        // against.
                        activeCallPrimaryEntry.CallStatus = (SWConfigDataClientLib.Proxies.Admin.CallStatus)activeCallRow.CallStatus;
                        activeCallPrimaryEntry.Charges = activeCallRow.Charges;
                        activeCallPrimaryEntry.Duration = activeCallRow.Duration;
                        activeCallPrimaryEntry.OriginationDeviceName = activeCallRow.OriginationDeviceName;
                        activeCallPrimaryEntry.DestinationDeviceName = activeCallRow.DestinationDeviceName;
                        activeCallPrimaryEntry.ProjectNumber = activeCallRow.ProjectNumber;
                        activeCallPrimaryEntry.Start = new SWConfigDataClientLib.Proxies.ComplexDataTypes.SDateTime(activeCallRow.Start);

                        ActiveCallPrimaryCollection.Add(activeCallPrimaryEntry);
                    }
                }
                finally
                {
                    LockCalls.TryExitWriteLock();
                }
            }
            catch (ThreadAbortException)
            {
                Tracing.Controller.LogMessage("QueueController::CachedCalls:UpdateActiveCalls:Terminate thread due to timeout");
            }
            catch (Exception ex)
            {
                Tracing.Controller.TryLogException("QueueController::CachedCalls:UpdateActiveCalls", ex);
            }
        }

        /// <summary>
        /// Returns a new list holding the same entry objects, taken under the read lock so it is
        /// never seen mid-rebuild. The result is true only when there is at least one call; the out
        /// list is set, possibly empty, in both cases.
        /// </summary>
        public static bool TryGetOutgoingCalls(out List<ActiveCallEntryEx> OutgoingCalls)
        {
            try
            {
                LockCalls.EnterReadLock();
                OutgoingCalls = new List<ActiveCallEntryEx>(ActiveOutgoingCalls);
                return (ActiveOutgoingCalls.Count == 0 ? false : true);
            }
            finally
            {
                LockCalls.TryExitReadLock();
            }
        }

        /// <summary>
        /// Same snapshot pattern as TryGetOutgoingCalls, for the incoming list.
        /// </summary>
        public static bool TryGetIncomingCalls(out List<ActiveCallEntryEx> IncomingCalls)
        {
            try
            {
                LockCalls.EnterReadLock();
                IncomingCalls = new List<ActiveCallEntryEx>(ActiveIncomingCalls);
                return (ActiveIncomingCalls.Count == 0 ? false : true);
            }
            finally
            {
                LockCalls.TryExitReadLock();
            }
        }

        /// <summary>
        /// Same snapshot pattern as TryGetOutgoingCalls, for the internal list.
        /// </summary>
        public static bool TryGetInternalCalls(out List<ActiveCallEntryEx> InternalCalls)
        {
            try
            {
                LockCalls.EnterReadLock();
                InternalCalls = new List<ActiveCallEntryEx>(ActiveInternalCalls);
                return (ActiveInternalCalls.Count == 0 ? false : true);
            }
            finally
            {
                LockCalls.TryExitReadLock();
            }
        }


        /// <summary>
        /// True when the call ID was part of the latest completed poll.
        /// </summary>
        public static bool ContainsActiveCall(uint CallID)
        {
            try
            {
                LockCalls.EnterReadLock();
                return ActiveCalls.ContainsKey(CallID);
            }
            finally
            {
                LockCalls.TryExitReadLock();
            }
        }

        /// <summary>
        /// True only between the poll that marked the call as ended and the end of that cycle's
        /// ended-call handling, which clears EndedCalls.
        /// </summary>
        public static bool ContainsEndedCall(uint CallID)
        {
            try
            {
                LockCalls.EnterReadLock();
                return EndedCalls.ContainsKey(CallID);
            }
            finally
            {
                LockCalls.TryExitReadLock();
            }
        }

        /// <summary>
        /// Case-insensitive lookup in the name cache. A true result can still carry an empty name
        /// when a directory lookup matched but produced no text, which is why UpdateActiveCalls
        /// also checks the name. A null Number makes the Dictionary throw, hence the IsNullOrEmpty
        /// guards at the callers in UpdateActiveCalls.
        /// </summary>
        public static bool TryGetResolvedNumber(string Number, out string Name)
        {
            try
            {
                LockResolvedNumbers.EnterReadLock();
                return ResolvedNumbers.TryGetValue(Number, out Name);
            }
            finally
            {
                LockResolvedNumbers.TryExitReadLock();
            }
        }

        /// <summary>
        /// Lets ResolveNumbers skip numbers that already have a cached name.
        /// </summary>
        public static bool ContainsResolvedNumber(string Number)
        {
            try
            {
                LockResolvedNumbers.EnterReadLock();
                return ResolvedNumbers.ContainsKey(Number);
            }
            finally
            {
                LockResolvedNumbers.TryExitReadLock();
            }
        }

        /// <summary>
        /// Decides which lookup path ResolveNumbers may use, from the directory service's registry
        /// key, its installed executable and file version, and the state of its Windows service.
        /// Any exception is logged and reported as NotInstalled. The finally block runs on every
        /// return, so EnterThread and LeaveThread are always paired.
        /// </summary>
        private static MetaServicesState GetMetaServicesState()
        {
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CachedCalls:GetMetaServicesState");

            try
            {
                var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\valdaNo\Metaservices for SwyxWare");
                if (key != null)
                {
                    var metaServicesState = MetaServicesState.NotReady;
                    var metaServerInstallPath = key.GetValue("InstallPath", string.Empty).ToString();
                    // No InstallPath value, or no executable in that folder, means NotInstalled.
                    if (metaServerInstallPath == string.Empty || File.Exists(Path.Combine(metaServerInstallPath, @"SwyxMetaServices.exe")) == false)
                    {
                        return MetaServicesState.NotInstalled;
                    }
                    var fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(Path.Combine(metaServerInstallPath, @"SwyxMetaServices.exe"));

                    var fileVersion = new Version(fileVersionInfo.FileVersion);
                    if (fileVersion >= new Version("4.00"))
                    {
                        // From 4.0 upward, MetaServicesDisabled set to 0, or absent, gives
                        // RunningHigher4; any other value gives Deactivated.
                        metaServicesState = ((int)key.GetValue("MetaServicesDisabled", 0) == 0 ? MetaServicesState.RunningHigher4 : MetaServicesState.Deactivated);
                    }
                    if (fileVersion < new Version("4.00"))
                    {
                        // Before 4.0, resolution is treated as deactivated when number resolution
                        // is switched off or when both search stages are off; absent values count
                        // as enabled.
                        if ((int)key.GetValue("EnableResolveNumberAgainstMetadirectory", 1) == 0)
                        {
                            return MetaServicesState.Deactivated;
                        }
                        if ((int)key.GetValue("SearchStage1Enabled", 1) == 0 && (int)key.GetValue("SearchStage2Enabled", 1) == 0)
                        {
                            return MetaServicesState.Deactivated;
                        }
                        // The LDAP field list is loaded only once per process, from
                        // Config\LDAPFields.xml in the install folder. Each DatabaseField's
                        // LDAPField attribute becomes a result column, and fields whose
                        // NumberSearchField child is "1" are also used to rank phonebook hits.
                        // ResolveNumbersLDAP relies on this list and is only called for
                        // RunningSmaller4, which is set right after loading.
                        if (Globals.LDAPFields == null)
                        {
                            Globals.LDAPFields = new List<string>();
                            Globals.LDAPFieldsNumber = new List<string>();

                            var xmldoc = new XmlDocument();
                            xmldoc.Load(Path.Combine(metaServerInstallPath, @"Config\LDAPFields.xml"));

                            var root = xmldoc.DocumentElement;
                            if (root != null)
                            {
                                var entryNodes = root.SelectNodes("/LDAP-Field-Settings/DatabaseField");
                                if (entryNodes != null)
                                {
                                    foreach (XmlNode xmlentry in entryNodes)
                                    {
                                        var databaseLDAPField = xmlentry.Attributes["LDAPField"].InnerText;
                                        Globals.LDAPFields.Add(databaseLDAPField);
                                        if (xmlentry["NumberSearchField"].InnerText == "1")
                                        {
                                            Globals.LDAPFieldsNumber.Add(databaseLDAPField);
                                        }
                                    }
                                }
                            }
                            Tracing.Controller.LogCollection(Level.Message, "QueueController::CachedCalls:GetMetaServicesState:LDAPFields", Globals.LDAPFields);
                            Tracing.Controller.LogCollection(Level.Message, "QueueController::CachedCalls:GetMetaServicesState:LDAPFields for number search", Globals.LDAPFieldsNumber);
                        }
                        metaServicesState = MetaServicesState.RunningSmaller4;
                    }
                    // A usable state is downgraded to Stopped when the Windows service exists but
                    // is not running; if no service with that name is registered, the state
                    // stands. An exception while listing services gives NotReady.
                    if (metaServicesState >= MetaServicesState.RunningSmaller4)
                    {
                        try
                        {
                            var services = ServiceController.GetServices();
                            var metaServices = services.Where(Service => Service.ServiceName == "SwyxMetaServices").ToList();
                            return metaServices.Count != 0 && (metaServices[0].Status != ServiceControllerStatus.Running) ? MetaServicesState.Stopped : metaServicesState;
                        }
                        catch (Exception)
                        {
                            return MetaServicesState.NotReady;
                        }
                    }
                }
                return MetaServicesState.NotInstalled;
            }
            catch (Exception ex)
            {
                Tracing.Controller.TryLogException("QueueController::CachedCalls:GetMetaServicesState", ex);
            }
            finally
            {
                Tracing.Controller.LeaveThread(Level.Message, "QueueController::CachedCalls:GetMetaServicesState");
            }
            return MetaServicesState.NotInstalled;
        }

        /// <summary>
        /// Queues resolution requests from UpdateActiveCalls or other callers. Requests whose Name
        /// starts with "##" are skipped; all others, including ones with empty numbers, are
        /// enqueued under the queue lock. Setting ResolveNumbersEvent wakes the resolver, and since
        /// it empties the whole queue on each wake-up, batches queued before it runs are handled
        /// together.
        /// </summary>
        public static void Numbers_Added(IEnumerable<NumberResolutionEventArgs> e)
        {
            Tracing.Controller.EnterMethod(Level.Verbose, "QueueController::CachedCalls:NumbersAdded");
            Tracing.Controller.LogObject(Level.Message, "QueueController::CachedCalls:NumbersAdded:Multiple numbers received, enqueing event", e);

            lock (ResolveNumbersExecutionQueue)
            {
                foreach (var number in e)
                {
                    if (!number.Name.StartsWith("##"))
                    {
                        ResolveNumbersExecutionQueue.Enqueue(number, true);
                    }
                }
            }

            Globals.ResolveNumbersEvent.Set();

            Tracing.Controller.LeaveMethod(Level.Verbose, "QueueController::CachedCalls:NumbersAdded");
        }

        /// <summary>
        /// Endless loop run on ResolveNumbersThread. It sleeps until Numbers_Added signals, then
        /// processes the queue head by head, caching a name for each number. Exceptions are logged
        /// and the thread waits for the next signal; only a thread abort ends the loop.
        /// </summary>
        private static void ResolveNumbers()
        {
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CachedCalls:ResolveNumbers");
            while (true)
            {
                try
                {
                    Globals.ResolveNumbersEvent.WaitOne();

                    lock (ResolveNumbersExecutionQueue)
                    {
                        Tracing.Controller.LogCollection(Level.Message, "QueueController::CachedCalls:ResolveNumbers:Resolving numbers", ResolveNumbersExecutionQueue);
                    }

                    // The state is read again on every wake-up, so starting, stopping or
                    // reconfiguring the directory service takes effect with the next batch.
                    var MetaServicesState = GetMetaServicesState();
                    Tracing.Controller.LogString(Level.Message, "QueueController::CachedCalls:ResolveNumbers:MetaServices version", string.Empty + MetaServicesState);

                    // Below RunningSmaller4 nothing is looked up and the queued requests are
                    // discarded rather than kept; numbers of calls still in progress are queued
                    // again by the next poll anyway.
                    if (MetaServicesState < MetaServicesState.RunningSmaller4)
                    {
                        Tracing.Controller.LogMessage("QueueController::CachedCalls:ResolveNumbers:MetaServices not ready, clear queue...");
                        lock (ResolveNumbersExecutionQueue)
                        {
                            ResolveNumbersExecutionQueue.Clear();
                        }
                        continue;
                    }

                    // Peek first and dequeue only when done: the item stays at the head while it
                    // is being resolved, so an exception such as a failed HTTP request leaves it
                    // queued, and it is tried again after the next signal.
                    while (ResolveNumbersExecutionQueue.Count > 0)
                    {
                        NumberResolutionEventArgs numberResolutionEventArgs;
                        lock (ResolveNumbersExecutionQueue)
                        {
                            numberResolutionEventArgs = ResolveNumbersExecutionQueue.Peek();
                        }
                        // Empty numbers, such as the blanked numbers of invalid conference
                        // entries, are dropped without a lookup.
                        if (string.IsNullOrEmpty(numberResolutionEventArgs.Number))
                        {
                            Tracing.Controller.LogMessage("QueueController::CachedCalls:ResolveNumbers:Number is empty, removing from queue...");
                            lock (ResolveNumbersExecutionQueue)
                            {
                                ResolveNumbersExecutionQueue.Dequeue();
                                continue;
                            }
                        }
                        // Numbers already cached are dropped; this keeps a number from being
                        // looked up again on every poll while its call lasts.
                        if (ContainsResolvedNumber(numberResolutionEventArgs.Number))
                        {
                            lock (ResolveNumbersExecutionQueue)
                            {
                                ResolveNumbersExecutionQueue.Dequeue();
                            }
                            continue;
                        }
                        // Internal user and group names and numbers are never looked up or cached;
                        // the PBX already shows their names.
                        if (CDSCache.ContainsUserName(numberResolutionEventArgs.Number, true) || CDSCache.ContainsGroupName(numberResolutionEventArgs.Number, true) || CDSCache.ContainsInternalUserNumber(numberResolutionEventArgs.Number, true) || CDSCache.ContainsInternalGroupNumber(numberResolutionEventArgs.Number, true))
                        {
                            lock (ResolveNumbersExecutionQueue)
                            {
                                ResolveNumbersExecutionQueue.Dequeue();
                            }
                            continue;
                        }
                        // Whatever Name holds after the lookup is cached. That is the resolved
                        // name, or the name that came with the request when nothing was found or
                        // when the state was neither RunningSmaller4 nor RunningHigher4. Example:
                        // request ('0301234', '0301234') with no LDAP hit caches '0301234' as its
                        // own name.
                        if (numberResolutionEventArgs.Action == ResolveAction.Resolve)
                        {
                            if (MetaServicesState == MetaServicesState.RunningSmaller4)
                            {
                                ResolveNumbersLDAP(ref numberResolutionEventArgs);
                            }
                            else if (MetaServicesState == MetaServicesState.RunningHigher4)
                            {
                                ResolveNumbersXML(ref numberResolutionEventArgs);
                            }
                            try
                            {
                                LockResolvedNumbers.EnterWriteLock();
                                ResolvedNumbers[numberResolutionEventArgs.Number] = numberResolutionEventArgs.Name;
                            }
                            finally
                            {
                                LockResolvedNumbers.TryExitWriteLock();
                            }
                        }
                        else if (numberResolutionEventArgs.Action == ResolveAction.Remove)
                        {
                            try
                            {
                                LockResolvedNumbers.EnterWriteLock();
                                ResolvedNumbers.Remove(numberResolutionEventArgs.Number);
                            }
                            finally
                            {
                                LockResolvedNumbers.TryExitWriteLock();
                            }
                        }
                        lock (ResolveNumbersExecutionQueue)
                        {
                            ResolveNumbersExecutionQueue.Dequeue();
                        }
                    }
                    lock (ResolveNumbersExecutionQueue)
                    {
                        Tracing.Controller.LogCollection(Level.Message, "QueueController::CachedCalls:ResolveNumbers:Completed", ResolveNumbersExecutionQueue);
                    }
                }
                catch (ThreadAbortException)
                {
                    Tracing.Controller.LogMessage("QueueController::CachedCalls:ResolveNumbers:Exit thread");
                    break;
                }
                catch (Exception ex)
                {
                    Tracing.Controller.TryLogException("QueueController::CachedCalls:ResolveNumbers", ex);
                }
            }

            Tracing.Controller.LeaveThread(Level.Message, "QueueController::CachedCalls:ResolveNumbers");
        }

        /// <summary>
        /// Looks a number up in the LDAP directory and, on a hit, replaces the request's Name with
        /// text built by GetName from the best row. Settings come from the directory service's
        /// registry key, with the defaults given here for absent values. LDAP errors on one search
        /// base are logged and skipped; other exceptions reach ResolveNumbers.
        /// </summary>
        private static void ResolveNumbersLDAP(ref NumberResolutionEventArgs NumberResolutionEventArgs)
        {
            var ldapSearchParameters = new LDAPSearchParameters();
            LdapDirectoryIdentifier identifier = null;
            LdapConnection connection = null;
            // The two searches run in this order, and the loop breaks at the first search type
            // that produced rows, so the phonebook base is searched only when the number search
            // finds nothing.
            var searchTypes = new[] {SearchType.ServerNumberResolution, SearchType.ServerPublicPhonebookResolution};
            var metaServerKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\valdaNo\Metaservices for SwyxWare");
            if (metaServerKey != null)
            {
                ldapSearchParameters.LDAPServer = (string) metaServerKey.GetValue("LDAPServer", "localhost");
                ldapSearchParameters.LDAPPort = (int) metaServerKey.GetValue("LDAPPort", 389);
                ldapSearchParameters.LDAPDC = (string) metaServerKey.GetValue("SearchBaseStage1", "valdanoserver");
                ldapSearchParameters.LDAPDCPhonebook = (string) metaServerKey.GetValue("SearchBaseStage2", "valdanophonebook");
                ldapSearchParameters.LDAPDisplayString = (string) metaServerKey.GetValue("LDAPDisplayString", "\"%sn!', '%%givenname!%%' ('company')'%%' 'streetaddress' '%%postalcode' - '%%l%\";\"%displayname!%%' ('company')'%%' 'streetaddress' '%%postalcode' - '%%l%\";\"%company!%%' ('department')'%%' 'streetaddress' '%%postalcode' - '%%l%\"");
                ldapSearchParameters.LDAPSearchTimeLimit = (int) metaServerKey.GetValue("LDAPTimeout", 3);
                ldapSearchParameters.LDAPSearchSizeLimit = (int) metaServerKey.GetValue("LDAPSearchLimit", 5);
            }
            Tracing.Controller.LogObject(Level.Message, "QueueController::CachedCalls:ResolveNumbers:LDAP search parameters", ldapSearchParameters);
            foreach (var searchType in searchTypes)
            {
                // The phonebook pass reuses the same parameters and only swaps in the second-stage
                // search base.
                if (searchType == SearchType.ServerPublicPhonebookResolution)
                {
                    ldapSearchParameters.LDAPDC = ldapSearchParameters.LDAPDCPhonebook;
                }

                // An empty search base skips that search type without contacting the server.
                if (ldapSearchParameters.LDAPDC == string.Empty)
                {
                    Tracing.Controller.LogMessage("QueueController::CachedCalls:ResolveNumbers:No DC found");
                    continue;
                }

                // The number is escaped before being put into the filter, giving for example
                // '(searchnumber=0301234)'.
                var searchString = string.Format(@"(searchnumber={0})", EscapeLDAPFilterValue(NumberResolutionEventArgs.Number));
                // A fresh table per search type, with one column for each configured LDAP field,
                // so the row chosen below only sees that pass's hits.
                var searchResultDataTable = new DataTable("SearchResults");
                foreach (var add in Globals.LDAPFields)
                {
                    searchResultDataTable.Columns.Add(add);
                }

                // LDAPDC may list several bases separated by ';'. Each becomes DistinguishedName
                // 'dc=<base>', and all their hits are collected in the same table.
                foreach (var searchbase in ldapSearchParameters.LDAPDC.Split(';'))
                {
                    Tracing.Controller.LogString(Level.Message, "QueueController::CachedCalls:ResolveNumbers:LDAP search base", searchbase);
                    Tracing.Controller.LogString(Level.Message, "QueueController::CachedCalls:ResolveNumbers:LDAP search string", searchString);
                    // One anonymous LDAPv3 connection is created on first use and reused by the
                    // second pass; its timeout and each request's time limit both use
                    // LDAPSearchTimeLimit seconds.
                    if (identifier == null && connection == null)
                    {
                        Tracing.Controller.LogString(Level.Message, "QueueController::CachedCalls:ResolveNumbers:Connecting to LDAP server", ldapSearchParameters.LDAPServer);
                        identifier = new LdapDirectoryIdentifier(ldapSearchParameters.LDAPServer, ldapSearchParameters.LDAPPort);
                        connection = new LdapConnection(identifier) { AuthType = AuthType.Anonymous };
                        connection.SessionOptions.ProtocolVersion = 3;
                        connection.Timeout = new TimeSpan(0, 0, 0, ldapSearchParameters.LDAPSearchTimeLimit);
                        Tracing.Controller.LogObject(Level.Message, "QueueController::CachedCalls:ResolveNumbers:LDAP server connected", connection);
                    }

                    var searchRequest = new SearchRequest
                        {
                            DistinguishedName = "dc=" + searchbase,
                            Filter = searchString,
                            SizeLimit = ldapSearchParameters.LDAPSearchSizeLimit,
                            TimeLimit = new TimeSpan(0, 0, 0, ldapSearchParameters.LDAPSearchTimeLimit)
                        };
                    searchRequest.Scope = SearchScope.Subtree;
                    Tracing.Controller.LogObject(Level.Message, "QueueController::CachedCalls:ResolveNumbers:Search request", searchRequest);

                    SearchResponse searchResponse;
                    SearchResultEntryCollection searchResultEntryCollection;
                    try
                    {
                        // An empty result or an LdapException or DirectoryOperationException only
                        // skips the current base; the next base is still searched.
                        searchResponse = (SearchResponse)connection.SendRequest(searchRequest);
                        searchResultEntryCollection = searchResponse.Entries;

                        if (searchResultEntryCollection.Count == 0)
                        {
                            continue;
                        }
                        Tracing.Controller.LogInt(Level.Message, "QueueController::CachedCalls:ResolveNumbers:Search results found", searchResultEntryCollection.Count);
                    }
                    catch (LdapException ex)
                    {
                        Tracing.Controller.LogString(Level.Message, "QueueController::CachedCalls:GetSearchResults:Search error", ex.Message);
                        continue;
                    }
                    catch (DirectoryOperationException ex)
                    {
                        Tracing.Controller.LogString(Level.Message, "QueueController::CachedCalls:GetSearchResults:Search error", ex.Message);
                        continue;
                    }


                    // Only attributes named in LDAPFields are copied, and only their first value
                    // as a string; other columns stay DBNull, which ToString turns into an empty
                    // string for the counts below.
                    foreach (SearchResultEntry searchResultEntry in searchResultEntryCollection)
                    {
                        var dataRow = searchResultDataTable.NewRow();
                        foreach (DictionaryEntry dictionaryEntry in searchResultEntry.Attributes)
                        {
                            if (Globals.LDAPFields.Contains((string)dictionaryEntry.Key))
                            {
                                var value = searchResultEntry.Attributes[(string)dictionaryEntry.Key].GetValues(typeof (string)).GetValue(0).ToString();
                                dataRow[(string)dictionaryEntry.Key] = value;
                            }
                        }
                        searchResultDataTable.Rows.Add(dataRow);
                    }

                    Tracing.Controller.LogDataTable(Level.Message, "QueueController::CachedCalls:ResolveNumbers:Search result", searchResultDataTable);
                }

                if (searchResultDataTable.Rows.Count != 0)
                {
                    if (searchType == SearchType.ServerNumberResolution)
                    {
                        // Number search: the row with the most non-empty columns wins, and the
                        // strict > keeps the first of equal rows. Example: rows with 2, 4 and 4
                        // filled columns pick the second. If every row is empty, none is chosen
                        // and GetName returns an empty string, which is then cached.
                        var maximumAttributes = 0;
                        var index = 0;
                        DataRow searchResultEntry = null;
                        foreach (DataRow row in searchResultDataTable.Rows)
                        {
                            var numberOfAttributes = 0;
                            index++;
                            foreach (DataColumn column in searchResultDataTable.Columns)
                            {
                                if (row[column].ToString() != string.Empty)
                                {
                                    numberOfAttributes++;
                                }
                            }
                            Tracing.Controller.LogVerbose(string.Format("QueueController::CachedCalls:ResolveNumbers:Search result {0}/{1} has {2} attributes", index, searchResultDataTable.Rows.Count, numberOfAttributes));
                            if (numberOfAttributes > maximumAttributes)
                            {
                                maximumAttributes = numberOfAttributes;
                                searchResultEntry = row;
                            }
                        }
                        NumberResolutionEventArgs.Name = GetName(ldapSearchParameters.LDAPDisplayString, searchResultEntry);
                        Tracing.Controller.LogString(Level.Message, "QueueController::CachedCalls:ResolveNumbers:Number search result", NumberResolutionEventArgs.Name);
                        break;
                    }
                    if (searchType == SearchType.ServerPublicPhonebookResolution)
                    {
                        // Phonebook search: the row holding the longest non-empty value in any
                        // number-search field wins, and ties keep the earlier row. Example: row
                        // A's longest such value has 6 characters and row B's has 10, so B is
                        // chosen.
                        var longestValue = 0;
                        DataRow searchResultEntry = null;
                        foreach (DataRow row in searchResultDataTable.Rows)
                        {
                            foreach (var fieldNumber in Globals.LDAPFieldsNumber)
                            {
                                if (row[fieldNumber].ToString() != string.Empty && row[fieldNumber].ToString().Length > longestValue)
                                {
                                    searchResultEntry = row;
                                    longestValue = row[fieldNumber].ToString().Length;
                                }
                            }
                        }

                        NumberResolutionEventArgs.Name = GetName(ldapSearchParameters.LDAPDisplayString, searchResultEntry);
                        Tracing.Controller.LogString(Level.Message, "QueueController::CachedCalls:ResolveNumbers:Phonebook search result", NumberResolutionEventArgs.Name);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Escapes the characters that have meaning in an LDAP search filter as a backslash plus
        /// two hex digits, so a number cannot change the filter's structure. Example: '+49 (30) 1*'
        /// becomes '+49 \2830\29 1\2a'. Null and empty values come back unchanged.
        /// </summary>
        private static string EscapeLDAPFilterValue(string Value)
        {
            if (string.IsNullOrEmpty(Value))
            {
                return Value;
            }
            var escaped = new StringBuilder();
            foreach (var c in Value)
            {
                switch (c)
                {
                    case '\\':
                        escaped.Append(@"\5c");
                        break;
                    case '*':
                        escaped.Append(@"\2a");
                        break;
                    case '(':
                        escaped.Append(@"\28");
                        break;
                    case ')':
                        escaped.Append(@"\29");
                        break;
                    case '\0':
                        escaped.Append(@"\00");
                        break;
                    default:
                        escaped.Append(c);
                        break;
                }
            }
            return escaped.ToString();
        }

        /// <summary>
        /// Asks the directory service's HTTP endpoint for a name by POSTing the number and current
        /// name as an XML-serialized dictionary. A non-empty response body is deserialized into a
        /// string that replaces Name. Timeouts and HTTP errors are not caught here and reach
        /// ResolveNumbers.
        /// </summary>
        private static void ResolveNumbersXML(ref NumberResolutionEventArgs NumberResolutionEventArgs)
        {
            var metaServer = "localhost";
            var metaServerPort = 3082;
            // Host and port come from the controller's own registry key; without it, or without
            // those values, localhost and 3082 are used.
            var updateServerKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\valdaNo\CallQueue Controller for SwyxWare");
            if (updateServerKey != null)
            {
                metaServer = (string)updateServerKey.GetValue("MetaServer", "localhost");
                metaServerPort = (int)updateServerKey.GetValue("MetaServerPort", 3082);
            }
            var service = string.Format("http://{0}:{1}/GetSearchResults?PostType=Dictionary", metaServer, metaServerPort);
            // SearchKey carries the number and SearchName the name known so far; SearchNode and
            // SearchType identify the caller as 'QueueController'.
            var postData = new SerializableDictionary<string, string> { { "SearchKey", NumberResolutionEventArgs.Number }, { "SearchName", NumberResolutionEventArgs.Name }, { "SearchNode", "QueueController" }, { "SearchType", "QueueController" } };
            var serviceRequest = WebRequest.Create(service);
            var postDataBytes = postData.ToXML(true);
            serviceRequest.Method = @"POST";
            // Five-second limit for the request; when it is exceeded, WebRequest throws.
            serviceRequest.Timeout = 5000;
            serviceRequest.ContentLength = postDataBytes.Length;
            using (var requestStream = serviceRequest.GetRequestStream())
            {
                requestStream.Write(postDataBytes, 0, postDataBytes.Length);
            }
            Tracing.Controller.LogObject(Level.Verbose, "QueueController::CachedCalls:ResolveNumbers:Get search result", serviceRequest);
            using (var serviceResponse = serviceRequest.GetResponse())
            {
                Tracing.Controller.LogObject(Level.Verbose, "QueueController::CachedCalls:ResolveNumbers:Get search response", serviceResponse);
                if (serviceResponse != null)
                {
                    // Zero content length means no match, and Name is left as it was. A response
                    // whose length is unknown (-1) is still read.
                    if (serviceResponse.ContentLength == 0)
                    {
                        Tracing.Controller.LogMessage("QueueController::CachedCalls:ResolveNumbers:No search result found");
                        return;
                    }
                    NumberResolutionEventArgs.Name = (string)serviceResponse.GetResponseStream().ToObject(typeof(string));
                }
            }
            Tracing.Controller.LogString(Level.Message, "QueueController::CachedCalls:ResolveNumbers:Number search result", NumberResolutionEventArgs.Name);
        }

        /// <summary>
        /// Builds a display name from one LDAP result row using a small template language. The
        /// template holds alternatives in double quotes; the first one that yields non-empty text
        /// with no required field missing is used. Inside an alternative, %field% inserts a column
        /// value, a trailing ! marks the field as required, and text in single quotes inside the %
        /// pair is a prefix or suffix printed only when the value is non-empty. Example with the
        /// default template: sn 'X', givenname 'Y', company 'Z' and the rest empty give 'X, Y (Z)'.
        /// </summary>
        private static string GetName(string LDAPDisplayString, DataRow SearchResultEntry)
        {
            Tracing.Controller.LogString(Level.Verbose, "QueueController::CachedCalls:GetName:Display string", LDAPDisplayString);
            var doubleQuote = false;
            var ignoreString = false;
            var ldapTribute = false;
            var quote = false;
            var textBuffer = string.Empty;
            var textBuffer1 = string.Empty;
            var textBuffer3 = string.Empty;
            var textBuffer2 = string.Empty;
            var result = string.Empty;
            var escapeNextChar = false;

            // No row means no name; this happens when the ranking in ResolveNumbersLDAP found no
            // non-empty row.
            if (SearchResultEntry == null)
            {
                return string.Empty;
            }

            foreach (var c in LDAPDisplayString)
            {
                // Skips the single character after a closing double quote, which is the ';'
                // separating alternatives.
                if (escapeNextChar)
                {
                    escapeNextChar = false;
                }
                else if (c == '%' && !ldapTribute)
                {
                    ldapTribute = true;
                    quote = false;
                }
                else if (c == '%' && ldapTribute)
                {
                    ldapTribute = false;
                    quote = false;
                    var searchKey = textBuffer.Replace("!", string.Empty);
                    if (SearchResultEntry.Table.Columns.Contains(searchKey))
                    {
                        textBuffer2 = SearchResultEntry[searchKey].ToString();
                    }
                    Tracing.Controller.LogString(Level.Verbose, "QueueController::CachedCalls:GetName:LDAP field " + textBuffer, textBuffer2);
                    if (!string.IsNullOrEmpty(textBuffer2))
                    {
                        result += textBuffer1 + textBuffer2 + textBuffer3;
                    }
                    if (textBuffer.Contains("!") && textBuffer2 == string.Empty)
                    {
                        ignoreString = true;
                    }
                    textBuffer = string.Empty;
                    textBuffer1 = string.Empty;
                    textBuffer3 = string.Empty;
                    textBuffer2 = string.Empty;
                }
                else if (c == '\'' && ldapTribute)
                {
                    quote = !quote;
                }
                else if (c == '"' && !doubleQuote)
                {
                    doubleQuote = true;
                }
                else if (c == '"' && doubleQuote)
                {
                    doubleQuote = false;
                    escapeNextChar = true;
                    if (result.Trim() != string.Empty && !ignoreString)
                    {
                        break;
                    }
                    result = string.Empty;
                    textBuffer = string.Empty;
                    textBuffer1 = string.Empty;
                    textBuffer3 = string.Empty;
                    textBuffer2 = string.Empty;
                    ignoreString = false;
                }
                else if (ldapTribute && !quote)
                {
                    textBuffer = textBuffer + c;
                }
                else if (ldapTribute && quote)
                {
                    if (textBuffer.Trim() == string.Empty)
                    {
                        textBuffer1 = textBuffer1 + c;
                    }
                    else
                    {
                        textBuffer3 = textBuffer3 + c;
                    }
                }
                else
                {
                    result = result + c;
                }
            }

            // Trimming removes the spacing that prefixes and suffixes leave at the edges.
            result = result.Trim();
            Tracing.Controller.LogString(Level.Verbose, "QueueController::CachedCalls:GetName:Name", result);
            return result;
        }

        /// <summary>
        /// Only clears the reference to the primary collection; both worker threads are left
        /// running, and as background threads they end with the process.
        /// </summary>
        public static void Dispose()
        {
            Tracing.Controller.EnterMethod(Level.Verbose, "QueueController::CachedCalls:Destructor");

            try
            {
                ActiveCallPrimaryCollection = null;
            }
            catch (Exception ex)
            {
                Tracing.Controller.TryLogException("QueueController::CachedCalls:Destructor", ex);
            }

            Tracing.Controller.LeaveMethod(Level.Verbose, "QueueController::CachedCalls:Destructor");
        }
        #endregion

        #region LDAPSearchParameters

        /// <summary>
        /// Connection and search settings for one ResolveNumbersLDAP call, read from the registry
        /// each time it runs.
        /// </summary>
        private class LDAPSearchParameters
        {
            public string LDAPServer;

            public int LDAPPort;

            /// <summary>
            /// One or more search bases separated by ';', each used as 'dc=&lt;base&gt;'; it is
            /// replaced by LDAPDCPhonebook for the phonebook pass.
            /// </summary>
            public string LDAPDC;

            public string LDAPDCPhonebook;

            /// <summary>
            /// Template handed to GetName: double-quoted alternatives separated by ';', with
            /// %field% placeholders.
            /// </summary>
            public string LDAPDisplayString;

            /// <summary>
            /// Seconds, used both as the connection timeout and as each request's time limit.
            /// </summary>
            public int LDAPSearchTimeLimit;

            /// <summary>
            /// Maximum number of entries the server is asked to return per search base.
            /// </summary>
            public int LDAPSearchSizeLimit;
        }
        #endregion
    }
}
