/*
 * Tests the database layer against the logging database that Globals.LoggingConnectionString
 * names: persistent properties across a restart, the broken state of a failing connection, group
 * logging, and the cdr rows and info entries of a call. The static constructor runs Database.Init
 * once before the first test. Keys, users and calls are fresh Guids, so rows from earlier runs do
 * not disturb the checks. Rows reads the database on a connection of its own and also serves
 * CallEngineTests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using PlugInInterface.Enums;
using Xunit;

namespace PriviTro.Tests
{
    public class DatabaseTests
    {
        static DatabaseTests() { Database.Init(); }

        internal static List<string> Rows(string Sql, string Value)
        {
            var Result = new List<string>();
            using (var Connection = new NpgsqlConnection(Globals.LoggingConnectionString))
            {
                Connection.Open();
                using (var Command = new NpgsqlCommand(Sql, Connection))
                {
                    Command.Parameters.AddWithValue("p", Value);
                    using (var Reader = Command.ExecuteReader())
                        while (Reader.Read())
                            Result.Add(Convert.ToString(Reader.GetValue(0)));
                }
            }
            return Result;
        }

        [Fact]
        public void PersistentPropertiesSurviveARestartUntilTheirLifeTimeEnds()
        {
            var Key = Guid.NewGuid().ToString("N");
            Assert.Equal(RESULT.OK, Database.SetPersistentProperty("Notes", Key, "one", "", "", "", "", "Tester", 60, "Tester", "127.0.0.1"));
            // The second write to the same key replaces the first, which is why "two" is expected
            // after the restart.
            Assert.Equal(RESULT.OK, Database.SetPersistentProperty("Notes", Key, "two", "", "", "", "", "Tester", 60, "Tester", "127.0.0.1"));
            // Lifetime 0: this property must read back as empty after the restart.
            Database.SetPersistentProperty("Notes", Key + "x", "gone", "", "", "", "", "Tester", 0, "Tester", "");
            // Dispose followed by Init acts as a restart, so the values below must come back from
            // the database rather than from memory.
            Database.Dispose();
            Database.Init();
            Assert.Equal("two", Database.GetPersistentProperty("Notes", Key, "", "", "", ""));
            Assert.Equal("", Database.GetPersistentProperty("Notes", Key + "x", "", "", "", ""));
        }

        [Fact]
        public void AConnectionThatFailsIsBrokenWithItsErrorUntilOneSucceeds()
        {
            var Saved = Globals.LoggingConnectionString;
            try
            {
                // Port 1 with Timeout=2 makes the connection fail within about two seconds.
                Globals.LoggingConnectionString = "Host=localhost;Port=1;Database=none;Username=none;Password=none;Timeout=2";
                // The failed write reports NotOK, marks the ChangeLog connection Broken and
                // records the error under ERR:00023.
                Assert.Equal(RESULT.NotOK, Database.SetStateInfo("Users", "Tester", "new", "logged on"));
                Assert.Equal(ConnectionState.Broken, Database.GetConnectionState(DatabaseConnectionType.ChangeLog));
                Assert.True(ErrorInfo.ErrorList.ContainsKey("ERR:00023"));
            }
            finally
            {
                // Restored in finally, so a failed assertion cannot leave the unusable string for
                // other tests.
                Globals.LoggingConnectionString = Saved;
            }
            // Once a write succeeds again, the connection is Open and the error entry is gone.
            Assert.Equal(RESULT.OK, Database.SetStateInfo("Users", "Tester", "new", "logged on"));
            Assert.Equal(ConnectionState.Open, Database.GetConnectionState(DatabaseConnectionType.ChangeLog));
            Assert.False(ErrorInfo.ErrorList.ContainsKey("ERR:00023"));
        }

        [Fact]
        public void GroupChangesAreLoggedInBothForms()
        {
            var User = Guid.NewGuid().ToString("N");
            // Both overloads of SetGroupsInfo write to groups_log; ORDER BY id returns the rows in
            // write order.
            Assert.Equal(RESULT.OK, Database.SetGroupsInfo("Sales", User, "logged on", 0, null));
            Assert.Equal(RESULT.OK, Database.SetGroupsInfo("Sales", User, "", "logged off", 0, PostProcessingCause.None, null, null, "Admin", "127.0.0.1"));
            Assert.Equal(new[] { "logged on", "logged off" }, Rows("SELECT state FROM groups_log WHERE user_name = @p ORDER BY id", User));
        }

        [Fact]
        public void ADisconnectedCallWritesItsCDRAndDropsItsCallInfos()
        {
            var C = Guid.NewGuid().ToString("N");
            // SetCallProperty cannot change a call that is not known yet; SetVirtualCallProperty
            // creates it.
            Assert.Equal(RESULT.NotFound, CallInfo.SetCallProperty(C, "State", "Connected"));
            CallInfo.SetVirtualCallProperty(C, "Agent", "State", "Connected", true, null);
            CallInfo.SetVirtualCallProperty(C, "Agent", "Duration", TimeSpan.FromSeconds(3), true, null);
            // A duration set as a TimeSpan of 3 s reads back as the double 3.
            Assert.Equal(3d, CallInfo.GetCallProperty(C, "Duration", 0d));
            Assert.Equal(RESULT.OK, Database.SetCallInfo("", C, "123", "Tester", "call back later", "127.0.0.1", new Dictionary<string, string>()));
            Assert.Equal(new[] { "call back later" }, Database.GetCallInfoEntries(C, "Tester", "CallInfo"));
            Assert.True(CallInfo.ContainsCall(C));
            CallInfo.SetCallProperty(C, "OriginationNumber", "123");
            // Setting Disconnected writes the cdr rows of both states and drops the call's info
            // entries.
            CallInfo.SetCallProperty(C, "State", "Disconnected");
            Assert.Equal(new[] { "Connected", "Disconnected" }, Rows("SELECT cdrstate FROM cdr WHERE cdrcallid = @p AND cdrtypecdr AND cdroriginationnumber = '123' ORDER BY id", C));
            Assert.Empty(Database.GetCallInfoEntries(C, "Tester", "CallInfo"));
            // A call first seen when it has ended still gets its end date.
            var Ended = Guid.NewGuid().ToString("N");
            CallInfo.SetVirtualCallProperty(Ended, "Agent", "State", "Disconnected", true, null);
            // cdrenddate IS NOT NULL keeps only rows that have an end date, so a single
            // Disconnected row shows the end date was set.
            Assert.Equal(new[] { "Disconnected" }, Rows("SELECT cdrstate FROM cdr WHERE cdrcallid = @p AND cdrenddate IS NOT NULL", Ended));
        }
    }
}
