// Stand-in for the PBX host's call object (IpPbxSrv PBXScriptCall of SwyxWare), which these
// machines lack: one simulated call, driven by what the caller does (the keys pressed in order, the
// moment of hanging up) and by the users of the PBX configuration. Prompts last their file's length,
// a destination user who is logged on and free answers, one who is busy does not (busy), anyone else
// rings until the timeout. Everything the call does is written to its course.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using SWConfigDataClientLib;

namespace IpPbxSrv
{
    public class PBXScriptCall : IPBXScriptCall
    {
        private static int LastCallId;
        private readonly PbxHost Host;
        private readonly Stopwatch Clock = Stopwatch.StartNew();
        private readonly TimeSpan HangUpAfter;
        private readonly Queue<char> Keys;
        private readonly ManualResetEvent Ended = new ManualResetEvent(false);
        private int Disconnected;
        private PbxUser Agent;
        private PbxUserState AgentState;

        /// <summary>What happened during the call, one line per step, with the second it happened.</summary>
        public readonly List<string> Course = new List<string>();

        /// <summary>The value the call-routing script ended the call with.</summary>
        public int ReturnValue { get; internal set; }

        internal PBXScriptCall(PbxHost Host, PBXCallRequest Request)
        {
            this.Host = Host;
            CallId = Interlocked.Increment(ref LastCallId);
            CallingPartyNumber = Request.CallerNumber ?? string.Empty;
            CallingPartyName = Request.CallerName ?? string.Empty;
            CalledPartyNumber = DialedNumber = Request.CalledNumber ?? string.Empty;
            CallingDeviceType = Request.CallingDeviceType ?? string.Empty;
            HangUpAfter = TimeSpan.FromSeconds(Request.HangUpAfter);
            Keys = new Queue<char>(Request.Keys ?? string.Empty);
            Log($"Call {CallId} from {CallingPartyName} ({CallingPartyNumber}) to {CalledPartyNumber}");
        }

        internal void Log(string Text)
        {
            lock (Course)
                Course.Add($"{Clock.Elapsed.TotalSeconds,7:0.0} s  {Text}");
        }

        /// <summary>Waits, and tells whether the caller has hung up by the end of the wait.</summary>
        private bool Wait(TimeSpan Time)
        {
            var Until = HangUpAfter - Clock.Elapsed < Time ? HangUpAfter : Clock.Elapsed + Time;
            for (var Left = Until - Clock.Elapsed; Left > TimeSpan.Zero && !Ended.WaitOne(Left); Left = Until - Clock.Elapsed) { }
            if (Clock.Elapsed < HangUpAfter && !Ended.WaitOne(0))
                return false;
            End("Caller hangs up");
            return true;
        }

        private bool Gone => Wait(TimeSpan.Zero);

        /// <summary>Ends the call once; a connected user is free again.</summary>
        internal void End(string Text)
        {
            lock (Course)
            {
                if (Disconnected != 0)
                    return;
                Disconnected = 1;
                Log(Text);
            }
            Ended.Set();
            if (Agent != null)
                lock (Host.Data)
                    Agent.State = AgentState;
        }

        /// <summary>The users an address rings: a user by name or number, or the members of a group.</summary>
        private List<PbxUser> Users(string Address)
        {
            var Numbers = Host.Data.InternalNumbers.Where(n => n.Number == Address).ToList();
            var UserIDs = Numbers.Select(n => n.UserID).Concat(Host.Data.PublicNumbers.Where(n => n.Number == Address).Select(n => n.UserID));
            var Group = Host.Data.Groups.FirstOrDefault(g => string.Equals(g.Name, Address, StringComparison.OrdinalIgnoreCase) || Numbers.Any(n => n.GroupID == g.GroupID && g.GroupID != 0));
            if (Group != null)
                UserIDs = Group.MembershipEntryCollection.OrderBy(m => m.Position).Select(m => m.UserID);
            return UserIDs.Select(ID => Host.Data.Users.FirstOrDefault(u => u.UserID == ID && ID != 0))
                .Concat(Host.Data.Users.Where(u => string.Equals(u.Name, Address, StringComparison.OrdinalIgnoreCase)))
                .Where(u => u != null).Distinct().ToList();
        }

        public string CallingPartyNumber { get; set; }
        public string CalledPartyNumber { get; }
        public string CallingPartyName { get; set; }
        public string CallingDeviceType { get; }
        public string CallType { get; set; } = "Incoming";
        public string DialedNumber { get; }
        public string PostDialingDigits { get; set; } = string.Empty;
        public string DeflectionAddress => string.Empty;
        public int CallId { get; }
        public int IsOnHold { get; private set; }
        public int IsOriginatorDisconnected => Gone ? 1 : 0;
        public string ConnectedNumber { get; private set; } = string.Empty;
        public string ConnectedName { get; private set; } = string.Empty;
        public PBXEntityType ConnectedEntityType { get; private set; }
        public object PhoneCallListEntry => null;
        public string LastRecordedMessage { get; private set; } = string.Empty;
        public int LastRecordedMessageLength { get; private set; }

        public PBXResult Alerting()
        {
            Log("Alerting");
            return PBXResult.PBXSuccess;
        }

        public PBXResult SkipAlerting()
        {
            Log("Call accepted");
            return PBXResult.PBXSuccess;
        }

        public PBXResult Terminate(PBXResult cause = PBXResult.PBXCallTermNormalCallClearing)
        {
            End("Call terminated (" + cause + ")");
            return PBXResult.PBXSuccess;
        }

        public PBXResult WaitForDisconnect(int iTimeout = 0)
        {
            Wait(iTimeout > 0 ? TimeSpan.FromSeconds(iTimeout) : TimeSpan.MaxValue);
            return PBXResult.PBXSuccess;
        }

        /// <summary>
        /// Rings the addresses (separated by ';' or ',') for the timeout: the first user who is
        /// logged on and free answers and stays connected until the caller hangs up; with
        /// bProceedWithDestinationScript a user with a call routing of its own takes the call.
        /// </summary>
        public PBXResult ConnectToEx(string bstrDestinationAddresses, int nTimeOut, int bProceedWithDestinationScript, string bstrUserDefinedAlertTone, string bstrAbortDTMFDigits, ref object DetectedDigit, uint AllowedDeviceTypes = 0xFFFFFFFFu)
        {
            Log($"Connect to {bstrDestinationAddresses} for {nTimeOut} s");
            if (Gone)
                return PBXResult.PBXCallTermOriginatorDisconnected;
            List<PbxUser> Called;
            lock (Host.Data)
            {
                Called = bstrDestinationAddresses.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).SelectMany(a => Users(a.Trim())).ToList();
                var Script = Called.FirstOrDefault(u => u.CallQueue != null);
                if (bProceedWithDestinationScript != 0 && Script != null)
                {
                    Log($"Call routing of {Script.Name} takes the call");
                    return PBXResult.PBXDestinationScriptStarted;
                }
                Agent = Called.FirstOrDefault(u => u.State == PbxUserState.LoggedOn);
                if (Agent != null)
                {
                    AgentState = Agent.State;
                    Agent.State = Host.Data.InternalNumbers.Any(n => n.Number == CallingPartyNumber) ? PbxUserState.SpeakingInternal : PbxUserState.SpeakingExternal;
                    ConnectedName = Agent.Name;
                    ConnectedNumber = Host.Data.InternalNumbers.FirstOrDefault(n => n.UserID == Agent.UserID && !n.IsFaxNumber)?.Number ?? string.Empty;
                    ConnectedEntityType = PBXEntityType.PBXEntityTypeClient;
                    Log($"{ConnectedName} ({ConnectedNumber}) answers");
                    return PBXResult.PBXSuccess;
                }
            }
            if (Called.Any() && Called.All(u => u.State == PbxUserState.Alerting || u.State == PbxUserState.SpeakingExternal || u.State == PbxUserState.SpeakingInternal))
            {
                Log("Busy");
                return PBXResult.PBXCallTermDestinationBusy;
            }
            if (Wait(TimeSpan.FromSeconds(nTimeOut)))
                return PBXResult.PBXCallTermOriginatorDisconnected;
            Log("No answer");
            return PBXResult.PBXTimeout;
        }

        public PBXResult PlayMessage(string bstrSoundfile, int nSkipFirstSeconds = 0, int bRepeatAfterHoldOrTransfer = 1, object FileOwner = null)
        {
            Log("Play " + bstrSoundfile);
            return Wait(PBXScript.AudioLength(bstrSoundfile)) ? PBXResult.PBXCallTermOriginatorDisconnected : PBXResult.PBXSuccess;
        }

        /// <summary>
        /// Plays the prompt; the caller's next key ends it if the mask allows it (other keys are
        /// ignored), else the call waits the timeout after the prompt. The key, or "" after a
        /// timeout, comes back in DetectedDigit.
        /// </summary>
        public PBXResult GetDtmfInput(string bstrSoundfile, int nRepetitions, int nRepetitionInterval, string bstrDigitMask, int nTimeOut, ref object DetectedDigit, int bRepeatAfterHoldOrTransfer = 1, object FileOwner = null)
        {
            Log($"Play {bstrSoundfile} and wait {nTimeOut} s for a key of '{bstrDigitMask}'");
            DetectedDigit = string.Empty;
            while (Keys.Count > 0 && !Gone)
            {
                var Key = Keys.Dequeue();
                Log("Caller presses " + Key);
                if (string.IsNullOrEmpty(bstrDigitMask) || bstrDigitMask.IndexOf(Key) >= 0)
                {
                    DetectedDigit = Key.ToString();
                    return PBXResult.PBXSuccess;
                }
            }
            if (Wait(PBXScript.AudioLength(bstrSoundfile) + TimeSpan.FromSeconds(nTimeOut)))
                return PBXResult.PBXCallTermOriginatorDisconnected;
            Log("No key");
            return PBXResult.PBXTimeout;
        }

        /// <summary>
        /// Records until the caller hangs up or the timeout (seconds) passes, into a WAV file
        /// (8 kHz, 8 bit) under Recordings beside the PBX's files, which LastRecordedMessage names.
        /// </summary>
        public PBXResult RecordMessage(double TimeOut)
        {
            Log($"Record a message of up to {TimeOut} s");
            if (Gone)
                return PBXResult.PBXCallTermOriginatorDisconnected;
            var Started = Clock.Elapsed;
            Wait(TimeSpan.FromSeconds(TimeOut));
            var Samples = (int)((Clock.Elapsed - Started).TotalSeconds * 8000);
            var Folder = Path.Combine(Path.GetDirectoryName(PbxHost.DataFile), "Recordings");
            Directory.CreateDirectory(Folder);
            LastRecordedMessage = Path.Combine(Folder, $"Call{CallId}-{DateTime.Now:yyyyMMddHHmmss}.wav");
            using (var Writer = new BinaryWriter(File.Create(LastRecordedMessage)))
            {
                Writer.Write(System.Text.Encoding.ASCII.GetBytes("RIFF"));
                Writer.Write(36 + Samples);
                Writer.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
                Writer.Write(16);
                Writer.Write((short)1);
                Writer.Write((short)1);
                Writer.Write(8000);
                Writer.Write(8000);
                Writer.Write((short)1);
                Writer.Write((short)8);
                Writer.Write(System.Text.Encoding.ASCII.GetBytes("data"));
                Writer.Write(Samples);
                Writer.Write(Enumerable.Repeat((byte)128, Samples).ToArray());
            }
            LastRecordedMessageLength = Samples / 8000;
            Log($"Recorded {LastRecordedMessageLength} s into {Path.GetFileName(LastRecordedMessage)}");
            return PBXResult.PBXSuccess;
        }

        public PBXResult Hold(string bstrHoldMusicFile = "")
        {
            Log("Hold with " + bstrHoldMusicFile);
            IsOnHold = 1;
            return PBXResult.PBXSuccess;
        }

        public PBXResult Activate()
        {
            Log("Retrieved from hold");
            IsOnHold = 0;
            return PBXResult.PBXSuccess;
        }
    }
}
