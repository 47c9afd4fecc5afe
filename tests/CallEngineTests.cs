using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IpPbxSrv;
using PlugInInterface.Enums;
using Xunit;

namespace PriviTro.Tests
{
    /// <summary>
    /// Calls placed on the stand-in PBX to the queue users 300 (Sales: Anna free, Ben away) and 301
    /// (Support); those to Support name their agents: 201 Anna (free), 203 Clara (logged off),
    /// 204 David (do not disturb).
    /// </summary>
    public class CallEngineTests : IDisposable
    {
        // The program's start: database, queues, plug-ins and the PBX configuration, whose groups
        // are read in the background.
        static CallEngineTests()
        {
            Database.Init();
            QueueInfo.Init();
            ExternalDevicesInterop.PlugInInfo.Init();
            CDSInfo.Init();
            // Polls every 100 ms for at most 100 rounds, about 10 seconds, until Sales reports a
            // member. The && keeps Members.Count from being read when the group is not found, and
            // if no member appears in time the tests start anyway.
            for (int i = 0; i < 100 && !(GroupInfo.TryGetGroupMembersFromGroupName("Sales", out var Members) && Members.Count > 0); i++)
                Thread.Sleep(100);
        }

        const string SalesQueue = "8d3c1f4e-0000-4000-8000-000000000300";
        /// <summary>
        /// Random.Next excludes its upper bound, so this gives six digits from 100000 to 999998, a
        /// caller number of this instance that the cdr queries and mail texts can be filtered on.
        /// </summary>
        readonly string Caller = "+49231555" + new Random().Next(100000, 999999);

        public CallEngineTests()
        {
            // xUnit builds a new instance for each test, so every test starts with a Standard
            // license and no base licensed queues, whatever the test before it set.
            LicenseInfo.BaseMode = LicenseType.Standard;
            LicenseInfo.BaseLicensedQueues = 0;
        }

        public void Dispose() => LicenseInfo.BaseMode = LicenseType.Invalid;

        /// <summary>A quick call: one second between rounds, no welcome, the caller hangs up after the seconds given.</summary>
        PBXScriptCall Call(string Number, double HangUpAfter, string Keys = "", params string[] Overrides)
        {
            var Request = new PBXCallRequest { CallerNumber = Caller, CallerName = "Max Example", CalledNumber = Number, Keys = Keys, HangUpAfter = HangUpAfter };
            Request.Parameters["HoldTime"] = "1";
            Request.Parameters["AnnouncementWelcome"] = "0";
            // Overrides are read as name, value pairs after the defaults, so they can also replace
            // HoldTime or AnnouncementWelcome. An odd count leaves a last name without a value,
            // and reading Overrides[i + 1] then throws.
            for (int i = 0; i < Overrides.Length; i += 2)
                Request.Parameters[Overrides[i]] = Overrides[i + 1];
            return PBXScriptHost.PlaceCall(Request);
        }

        /// <summary>
        /// A line counts if it contains the text anywhere, so a check for "Connect to" also matches
        /// every longer line that starts that way.
        /// </summary>
        static bool Course(PBXScriptCall Call, string Text) => Call.Course.Any(Line => Line.Contains(Text));

        List<string> CdrStates(string Column = "cdrstate") => DatabaseTests.Rows($"SELECT {Column} FROM cdr WHERE cdroriginationnumber = @p AND cdrtypequeue ORDER BY id", Caller);

        [Fact]
        public void ACallFileEndsWithItsLogAndUnlicensedWithTheNotLicensedCode()
        {
            // Runs unlicensed. The call reaches the program as a JSON file in the Calls folder,
            // and the result is read from the .log file of the same name.
            LicenseInfo.BaseMode = LicenseType.Invalid;
            var Folder = Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Calls")).FullName;
            var Name = Path.Combine(Folder, Guid.NewGuid().ToString("N"));
            File.WriteAllText(Name + ".json", $"{{ \"CallerNumber\": \"{Caller}\", \"CalledNumber\": \"300\", \"HangUpAfter\": 10 }}");
            for (int i = 0; i < 100 && !File.Exists(Name + ".log"); i++)
                Thread.Sleep(100);
            // The log may exist before its last lines are in it; the extra 200 ms gives them time
            // to arrive before the whole file is read.
            Thread.Sleep(200);
            var Log = File.ReadAllText(Name + ".log");
            Assert.Contains("Call routing of Queue Sales", Log);
            Assert.Contains("CallQueue returns 99", Log);
        }

        [Fact]
        public void AFreeAgentAnswersTheWaitingCallAndItsCdrIsWritten()
        {
            // The call runs on a task so that the test can look into the Sales queue while the
            // caller is still on the line.
            var Running = Task.Run(() => Call("300", 5, "", "PlayWelcomeBeforeConnect", "0"));
            var Seen = false;
            // At most 50 checks, 100 ms apart. The loop stops once this caller's row is among the
            // queued calls or the call has ended, whichever comes first.
            for (int i = 0; i < 50 && !Seen && !Running.IsCompleted; i++, Thread.Sleep(100))
                Seen = QueueInfo.GetCalls(SalesQueue, QueueCallType.Queued, "CallerNumber = '" + Caller + "'", "", "", "").Rows.Count == 1;
            var Result = Running.Result;
            Assert.True(Seen);
            Assert.Equal(41, Result.ReturnValue);
            Assert.True(Course(Result, "Anna Berger (201) answers"));
            Assert.False(Course(Result, "Connect to 202"));
            Assert.Equal("Disconnected", CdrStates().Last());
            Assert.Contains("Anna Berger", CdrStates("cdrconnectedname"));
        }

        [Fact]
        public void TheSelectionKeyLeadsToVoicemailWhichIsMailed()
        {
            var Mails = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mails");
            // Key 1 answers the selection offered before the first connect. 204 is David, who does
            // not disturb, so no agent takes the call first.
            var Result = Call("301", 9, "1", "ForwardingDestination", "204", "SelectionBeforeFirstConnect", "1");
            Assert.Equal(62, Result.ReturnValue);
            Assert.True(Course(Result, "Play Voicemail Support.wav"));
            Assert.True(Course(Result, "Record a message"));
            // Single fails both on no match and on more than one, so exactly one mail may name
            // this caller's voicemail.
            var Mail = Directory.GetFiles(Mails, "*.eml").Select(File.ReadAllText).Single(Text => Text.Contains("Voicemail from " + Caller));
            Assert.Contains("support@example.com", Mail);
            Assert.Contains("attachment; filename=Call", Mail);
            // Without a voicemail file of its own, the selection leads to the queue's voicemail,
            // which mails that the call was not connected.
            Call("301", 9, "1", "ForwardingDestination", "204", "SelectionBeforeFirstConnect", "1", "SelectionVoicemailFile", "");
            // Any matching mail in the folder passes, so mails from earlier tests and runs may lie
            // beside this one.
            Assert.Contains(Directory.GetFiles(Mails, "*.eml").Select(File.ReadAllText), Text => Text.Contains($"Call from {Caller} to queue Support not connected"));
        }

        [Fact]
        public void AQueueWithoutLoggedOnAgentsTakesTheLoggedOffBranch()
        {
            // 203 is Clara, who is logged off, so the queue has no logged-on agent to connect to.
            var Result = Call("301", 20, "", "ForwardingDestination", "203");
            Assert.Equal(45, Result.ReturnValue);
            Assert.False(Course(Result, "Connect to"));
            Assert.Contains("Offline", CdrStates());
        }

        [Fact]
        public void AClosedQueueReturnsTheClosedCode()
        {
            // Sales is created under its fixed ID before it is closed. The finally block reopens
            // it even when an assertion fails, because later tests call the same queue.
            QueueInfo.CreateQueue(SalesQueue, "Sales", "", "", "", 10, false, false, new Dictionary<string, string>());
            QueueInfo.CloseQueue(SalesQueue);
            try
            {
                var Result = Call("300", 20);
                Assert.Equal(70, Result.ReturnValue);
                Assert.Contains("QueueClosed", CdrStates());
            }
            finally
            {
                QueueInfo.OpenQueue(SalesQueue);
            }
        }

        [Fact]
        public void TheEscalationDestinationIsTriedAfterTheEscalationTimeout()
        {
            // David (204) does not disturb, so after the 2 s escalation timeout the call goes to
            // 201, where Anna answers within the 8 s before the caller hangs up.
            var Result = Call("301", 8, "", "ForwardingDestination", "204", "EscalationTimeout", "2", "EscalationDestination", "201", "PlayWelcomeBeforeConnect", "0");
            Assert.Equal(21, Result.ReturnValue);
            Assert.True(Course(Result, "Connect to 201 for 20 s"));
            Assert.True(Course(Result, "Anna Berger (201) answers"));
            Assert.Contains("EscalationTimeout", CdrStates());
        }

        [Fact]
        public void AnAnsweredAndAVoicemailCallAreCountedForTheQueueAndTheAgent()
        {
            // Sums over the hourly rows, so that the counts do not depend on the hour.
            double Sum(DataTable Rows, string Filter, string Field) => Rows.Select($"{Filter} AND IntervalType = 1").Sum(Row => Convert.ToDouble(Row[Field]));
            // Summed in this order: calls, connected, voicemail, waiting time. Before and Added
            // keep the same positions.
            string[] Fields = { StatisticInfoFields.CountCalls, StatisticInfoFields.CountConnected, StatisticInfoFields.CountVoicemail, StatisticInfoFields.WaitingTimeInSeconds };
            const string Support = "ID = '8d3c1f4e-0000-4000-8000-000000000301'", Anna = "Name = 'Anna Berger'";
            LicenseInfo.BaseMode = LicenseType.Professional;
            // The database keeps counts from earlier runs, so only the growth caused by the two
            // calls below is checked.
            var Before = Fields.Select(Field => Sum(StatisticInfo.GetStatistics(), Support, Field)).ToArray();
            var AgentBefore = Sum(StatisticInfo.GetStatistics(), Anna, StatisticInfoFields.CountConnected);
            Assert.Equal(41, Call("301", 5, "", "ForwardingDestination", "201", "PlayWelcomeBeforeConnect", "0").ReturnValue);
            Assert.Equal(62, Call("301", 9, "1", "ForwardingDestination", "204", "SelectionBeforeFirstConnect", "1").ReturnValue);
            var Added = Fields.Select((Field, i) => Sum(StatisticInfo.GetStatistics(), Support, Field) - Before[i]).ToArray();
            // The agent name is matched whole: "Anna Berger" finds Support rows, while "Anna"
            // alone finds none.
            Assert.NotEmpty(StatisticInfo.GetStatisticEntries("Anna Berger", StatisticType.Queue).Select(Support));
            Assert.Empty(StatisticInfo.GetStatisticEntries("Anna", StatisticType.Queue).Select(Support));
            // From the two calls, both count as calls (2), the one Anna answered counts as
            // connected (1), and the one that ended in voicemail counts as voicemail (1). The
            // waiting time only has to grow.
            Assert.Equal(new double[] { 2, 1, 1 }, Added.Take(3));
            Assert.True(Added[3] > 0);
            // The agent count is read before the calls through GetStatistics and after them
            // through Anna Berger's agent entries; only the call she answered adds to it.
            Assert.Equal(1, Sum(StatisticInfo.GetStatisticEntries("Anna Berger", StatisticType.Agent), Anna, StatisticInfoFields.CountConnected) - AgentBefore);
        }

        // Rules the jobs rest on.

        [Fact]
        public void ACallerWhoHangsUpWhileWaitingIsALostCall()
        {
            var Result = Call("301", 3, "", "ForwardingDestination", "204", "PlayWelcomeBeforeConnect", "0");
            Assert.True(Course(Result, "Caller hangs up"));
            // With David (204) not disturbed, the caller hangs up after 3 s while still waiting.
            // Skip(Count - 2) keeps the last two cdr states of this caller, which must be Lost
            // then Disconnected.
            Assert.Equal(new[] { "Lost", "Disconnected" }, CdrStates().Skip(CdrStates().Count - 2));
        }

        [Fact]
        public void TheScriptsHookFunctionsRunForCustomDeliveryAndChangedStates()
        {
            // CustomDelivery 3 is passed as it stands. The test checks only that both hook
            // functions leave course lines and that the call still ends with the same 41 as the
            // plain answered call.
            var Result = Call("300", 4, "", "CustomDelivery", "3", "PlayWelcomeBeforeConnect", "0");
            Assert.Equal(41, Result.ReturnValue);
            Assert.True(Course(Result, "Custom delivery function"));
            Assert.True(Course(Result, "Changed state function"));
        }

        [Fact]
        public void ADestinationNumberMayNameItsStateCheckingMode()
        {
            // The text after the slash names the mode and is cut off the number, so the Unknown
            // default is not used.
            Assert.Equal(StateCheckingModes.Always, NumberInfo.GetStateCheckingMode("201/always", out var Number, StateCheckingModes.Unknown));
            Assert.Equal("201", Number);
            // Here the slash is part of a SIP address: the number stays whole, and the default
            // passed in, Strict, comes back.
            Assert.Equal(StateCheckingModes.Strict, NumberInfo.GetStateCheckingMode("sip:a/b@example.com", out Number, StateCheckingModes.Strict));
            Assert.Equal("sip:a/b@example.com", Number);
        }
    }
}
