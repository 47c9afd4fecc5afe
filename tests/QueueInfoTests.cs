/*
 * Tests queues and their calls through QueueInfo's static methods. Each test instance has its own
 * queue ID, and Dispose deletes that queue. The constructor sets the base licence to Standard, and
 * Dispose sets it back to invalid. Positions come from GetCallPosition: a call that is no longer
 * waiting gets 0. Some steps poll because cleanup and CDR writes depend on later state changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PlugInInterface.Enums;
using Xunit;

namespace PriviTro.Tests
{
    public class QueueInfoTests : IDisposable
    {
        static QueueInfoTests() { QueueInfo.Init(); Database.Init(); }

        /// <summary>
        /// A fresh ID per test keeps calls and the queue's config file apart from other tests.
        /// </summary>
        readonly string Q = Guid.NewGuid().ToString("N");
        readonly Dictionary<string, string> None = new Dictionary<string, string>();

        public QueueInfoTests()
        {
            LicenseInfo.BaseMode = LicenseType.Standard;
            // The other tests create queues with this at zero, and only the licence test sets an
            // explicit limit.
            LicenseInfo.BaseLicensedQueues = 0;
        }

        public void Dispose()
        {
            // Tests that already deleted the queue make this a harmless NotFound.
            QueueInfo.DeleteQueue(Q, None);
            LicenseInfo.BaseMode = LicenseType.Invalid;
        }

        int Position(string CallID) => QueueInfo.GetCallPosition(null, Q, CallID, out _);

        [Fact]
        public void QueuesAreCreatedClosedOpenedAndDeletedWithTheirConfiguration()
        {
            var File = Path.Combine(Application.StartupPath, "Config", "Queues", Q + ".ini");
            Assert.Equal(RESULT.OK, QueueInfo.CreateQueue("", "", "", "", "", -1, false, true, None));
            // A second create with the same ID returns AlreadyExists, yet the name "Sales 2" is
            // what the queue shows afterwards.
            Assert.Equal(RESULT.Created, QueueInfo.CreateQueue(Q, "Sales", "", "", "", 5, false, true, None));
            Assert.Equal(RESULT.AlreadyExists, QueueInfo.CreateQueue(Q, "Sales 2", "", "", "", 5, false, true, None));
            Assert.Equal(RESULT.OK, QueueInfo.CloseQueue(Q));
            Assert.Equal("Closed", QueueInfo.GetQueueProperty(Q, "State", "Open"));
            // The state is also persisted to the queue's ini file, and deleting the queue removes
            // that file.
            Assert.Contains("State=Closed", System.IO.File.ReadAllText(File));
            Assert.Equal(RESULT.OK, QueueInfo.OpenQueue(Q));
            var Row = QueueInfo.GetQueues("", "", "", true, Q).Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal("Sales 2", QueueInfo.GetQueueProperty(Row, Q, "Name", "", true));
            Assert.True(QueueInfo.TryGetQueueIDFromQueueName("Sales 2", out var ID) && ID == Q);
            Assert.Equal(RESULT.OK, QueueInfo.DeleteQueue(Q, None));
            Assert.Equal(RESULT.NotFound, QueueInfo.OpenQueue(Q));
            Assert.False(System.IO.File.Exists(File));
        }

        [Fact]
        public void CallsAreAddedMovedPickedUpAndRemoved()
        {
            QueueInfo.CreateQueue(Q, "Support", "", "", "", 10, false, false, None);
            foreach (var C in new[] { "c1", "c2", "c3" })
                Assert.Equal(RESULT.OK, QueueInfo.AddCallToQueue(Q, C, "0", new Dictionary<string, string> { { "CallerNumber", "123" } }, out _));
            Assert.Equal(RESULT.OK, QueueInfo.MoveCall(Q, "c3", Direction.Top));
            Assert.Equal(RESULT.OK, QueueInfo.MoveCall(Q, "c1", Direction.Down));
            // Order after the moves: c3 to the top gives c3,c1,c2; c1 down gives c3,c2,c1.
            Assert.Equal(new[] { 1, 2, 3 }, new[] { "c3", "c2", "c1" }.Select(Position));
            Assert.Equal(RESULT.OK, QueueInfo.PickupCall(Q, "c2", "200"));
            Assert.Equal("200", QueueInfo.GetCallProperty(Q, "c2", "PickupDestination", ""));
            QueueInfo.PickupAbort(Q, "c2");
            Assert.Equal("", QueueInfo.GetCallProperty(Q, "c2", "PickupDestination", null));
            QueueInfo.SetCallProperty(Q, "c3", "Status", "Connected");
            // A connected call is no longer waiting, so it has position 0. c2 becomes first, with
            // c2 and c1 waiting.
            Assert.Equal(0, Position("c3"));
            Assert.Equal(1, QueueInfo.GetCallPosition(null, Q, "c2", out var Waiting));
            Assert.Equal(2, Waiting);
            QueueInfo.SetCallProperty(Q, "c2", "IsDeleted", true);
            QueueInfo.SetCallProperty(Q, "c1", "Status", "Disconnected");
            QueueInfo.SetCallProperty(Q, "c1", "DisconnectTimeout", "1");
            // Removing the deleted call and the disconnected one after its one-unit timeout takes
            // time, so this polls up to 4 s.
            for (int i = 0; i < 40 && QueueInfo.GetCalls(Q, QueueCallType.Queued, "", "", "", "").Rows.Count > 1; i++)
                Thread.Sleep(100);
            Assert.Equal(new[] { "c3" }, QueueInfo.GetCalls(Q, QueueCallType.Queued, "", "", "CallID", "").Rows.Cast<System.Data.DataRow>().Select(R => (string)R["CallID"]));
        }

        [Fact]
        public void AQueueHoldsCallsInPriorityOrderAndTellsWhenItIsClosedOrFull()
        {
            QueueInfo.CreateQueue(Q, "Hotline", "", "", "", 2, false, false, None);
            QueueInfo.AddCallToQueue(Q, "low", "1", None, out _);
            // Priority 5 ranks ahead of the earlier priority-1 call.
            Assert.Equal(RESULT.OK, QueueInfo.AddCallToQueue(Q, "high", "5", None, out var High));
            Assert.Equal(1, QueueInfo.GetCallPosition(High, Q, "high", out _));
            Assert.Equal(RESULT.SizeExceeded, QueueInfo.AddCallToQueue(Q, "third", "1", None, out _));
            QueueInfo.CloseQueue(Q);
            // A closed queue still places the call and reports QueueClosed; its position is 4.
            Assert.Equal(RESULT.QueueClosed, QueueInfo.AddCallToQueue(Q, "fourth", "1", None, out var Fourth));
            Assert.Equal(4, QueueInfo.GetCallPosition(Fourth, Q, "fourth", out _));
            var Before = (DateTime)QueueInfo.GetCallProperty(High, Q, "high", "TriggerTime", null);
            Thread.Sleep(20);
            // Setting any property renews TriggerTime; the 20 ms pause makes the later time
            // measurable.
            QueueInfo.SetCallProperty(High, Q, "high", "Tag", "x");
            Assert.True((DateTime)QueueInfo.GetCallProperty(High, Q, "high", "TriggerTime", null) > Before);
        }

        [Fact]
        public void LostCallsOfACallerAreRemovedTogether()
        {
            QueueInfo.CreateQueue(Q, "Lost", "", "", "", 9, false, false, None);
            foreach (var C in new[] { "a", "b", "c" })
                QueueInfo.AddCallToQueue(Q, C, "0", new Dictionary<string, string> { { "CallerNumber", C == "c" ? "2" : "1" }, { "Status", "Lost" } }, out _);
            // Calls a and b share caller number 1 and both become invisible. Call c, from caller
            // 2, stays visible.
            QueueInfo.RemoveLostCalls(Q, "a", "1", "Tester", "127.0.0.1");
            Assert.Equal(new[] { false, false, true }, new[] { "a", "b", "c" }.Select(C => (bool)QueueInfo.GetCallProperty(Q, C, "IsVisible", null)));
        }

        [Fact]
        public void TheLicenceAndItsQueueCountLimitWhatMayBeDone()
        {
            // One more than the current count allows exactly this one creation; every further
            // create, including the empty-ID form, returns NotAllowed.
            LicenseInfo.BaseLicensedQueues = QueueInfo.CountQueues + 1;
            Assert.Equal(RESULT.Created, QueueInfo.CreateQueue(Q, "Only", "", "", "", 1, false, true, None));
            Assert.Equal(RESULT.NotAllowed, QueueInfo.CreateQueue("", "", "", "", "", -1, false, true, None));
            Assert.Equal(RESULT.NotAllowed, QueueInfo.CreateQueue(Q + "x", "Other", "", "", "", 1, false, true, None));
            LicenseInfo.BaseMode = LicenseType.Invalid;
            Assert.Equal(RESULT.NotLicensed, QueueInfo.OpenQueue(Q));
            // Without a licence the property reads "" instead of the default, unless the last
            // argument is true.
            Assert.Equal("", QueueInfo.GetQueueProperty(Q, "IsDefault", false));
            Assert.Equal(true, QueueInfo.GetQueueProperty(Q, "IsDefault", false, true));
            LicenseInfo.BaseMode = LicenseType.Standard;
        }

        [Fact]
        public void ACallsCDRRowsReachTheDatabaseWhenItIsDisconnected()
        {
            var C = Guid.NewGuid().ToString("N");
            QueueInfo.CreateQueue(Q, "CDR", "", "", "", 9, false, false, None);
            QueueInfo.AddCallToQueue(Q, C, "0", None, out var Call);
            QueueInfo.SetCallProperty(Call, Q, C, "CDRState", "Queued");
            QueueInfo.SetCallProperty(Call, Q, C, "CDRCalledNumber", "100");
            // No CDR row is written while the call is only queued. Disconnecting writes both
            // states in order, with @p bound to the call ID.
            Assert.Empty(DatabaseTests.Rows("SELECT cdrstate FROM cdr WHERE cdrcallid = @p", C));
            QueueInfo.SetCallProperty(Call, Q, C, "CDRState", "Disconnected");
            Assert.Equal(new[] { "Queued", "Disconnected" }, DatabaseTests.Rows("SELECT cdrstate FROM cdr WHERE cdrcallid = @p AND cdrcallednumber = '100' AND cdrtypequeue ORDER BY id", C));
            Assert.Equal("Disconnected", QueueInfo.GetCallProperty(Call, Q, C, "CDRState", ""));
        }
    }
}
