/*
 * Tests holidays and conference rooms against the initialised database and PBX configuration.
 * Holidays are checked through IsHoliday, which asks HolidayInfo.IsHolidayEx for this instance's
 * fresh queue ID, so tests do not see each other's holidays. Holiday dates go in as strings
 * formatted with Globals.Culture, or as epoch milliseconds. The conference tests use rooms 400 and
 * 401 from the configuration and switch the conference licence on as needed. Dispose clears that
 * licence and the room count after each test.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using PlugInInterface.Enums;
using Xunit;

namespace PriviTro.Tests
{
    public class HolidayAndConferenceTests : IDisposable
    {
        // The program's start: the database, the PBX configuration, then the conference rooms.
        static HolidayAndConferenceTests()
        {
            Database.Init();
            ExternalDevicesInterop.PlugInInfo.Init();
            CDSInfo.Init();
            ConferenceInfo.Init();
        }

        /// <summary>
        /// A new ID per test keeps holidays from other tests out of IsHolidayEx's answer.
        /// </summary>
        readonly string Queue = Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            LicenseInfo.OptionConferenceMode = LicenseType.Invalid;
            LicenseInfo.OptionConferenceLicensedRooms = 0;
        }

        /// <summary>
        /// Formats with Globals.Culture so SetHolidayProperty can parse the value back with the
        /// same culture.
        /// </summary>
        static string Date(DateTime Value) => Value.ToString(Globals.Culture);

        bool IsHoliday(string UserID, out string ActionName, out string Scope)
        {
            string ActionID = "", Parameters = "", Description = "";
            // IsHolidayEx takes ref arguments, so all of them start empty before the call fills
            // them.
            ActionName = Scope = "";
            return HolidayInfo.IsHolidayEx(Queue, UserID, "", ref ActionName, ref ActionID, ref Parameters, ref Scope, ref Description);
        }

        [Fact]
        public void AQueuesHolidayHoldsInsideItsDatesUntilItIsDeleted()
        {
            var ID = 0;
            // ID 0 makes the first set create a new holiday and write its key back through the
            // ref.
            Assert.Equal(RESULT.OK, HolidayInfo.SetHolidayProperty(ref ID, HolidayInfoFields.QueueID, Queue));
            Assert.True(ID > 0);
            // The window runs from an hour ago to an hour ahead, so now lies inside it.
            HolidayInfo.SetHolidayProperty(ref ID, HolidayInfoFields.StartDate, Date(DateTime.Now.AddHours(-1)));
            HolidayInfo.SetHolidayProperty(ref ID, HolidayInfoFields.EndDate, Date(DateTime.Now.AddHours(1)));
            HolidayInfo.SetHolidayProperty(ref ID, HolidayInfoFields.ActionName, "Announcement");
            HolidayInfo.SetHolidayProperty(ref ID, HolidayInfoFields.Scope, "Queue");
            Assert.True(IsHoliday("", out var Action, out var Scope));
            Assert.Equal(("Announcement", "Queue"), (Action, Scope));

            // Moving the end to 30 minutes ago puts now outside the window.
            HolidayInfo.SetHolidayProperty(ref ID, HolidayInfoFields.EndDate, Date(DateTime.Now.AddMinutes(-30)));
            Assert.False(IsHoliday("", out _, out _));

            // The end goes back into the future first, so the false answer after deletion comes
            // from the deletion alone. Deleting again returns NotFound.
            HolidayInfo.SetHolidayProperty(ref ID, HolidayInfoFields.EndDate, Date(DateTime.Now.AddHours(1)));
            Assert.Equal(RESULT.OK, HolidayInfo.DeleteHoliday(ID));
            Assert.False(IsHoliday("", out _, out _));
            Assert.Equal(RESULT.NotFound, HolidayInfo.DeleteHoliday(ID));
        }

        [Fact]
        public void ACalendarsEventsBecomeHolidaysOnce()
        {
            var Token = Guid.NewGuid().ToString("N");
            // The first event is an all-day yearly one with an escaped comma. The second is a
            // timed UTC event whose summary is folded onto a continuation line.
            var Calendar = "BEGIN:VCALENDAR\r\nVERSION:2.0\r\n" +
                "BEGIN:VEVENT\r\nUID:new-year@example.com\r\nDTSTART;VALUE=DATE:20270101\r\nDTEND;VALUE=DATE:20270102\r\nSUMMARY:New Year\\, closed\r\nRRULE:FREQ=YEARLY\r\nEND:VEVENT\r\n" +
                "BEGIN:VEVENT\r\nUID:training@example.com\r\nDTSTART:20270315T080000Z\r\nDTEND:20270315T120000Z\r\nSUMMARY:Team\r\n  training\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n";
            int Import() => HolidayInfo.UpdateHolidaysFromICSFile(new MemoryStream(Encoding.UTF8.GetBytes(Calendar)), Token, "Holidays", Queue, "", "");
            DataRow[] Holidays() => HolidayInfo.GetHolidays($"Source = '{Token}'", "", "").Rows.Cast<DataRow>().ToArray();

            // Importing the same calendar twice still yields the two rows checked below, not four.
            Assert.Equal(2, Import());
            Assert.Equal(2, Import());
            var Rows = Holidays();
            // "\," becomes a plain comma. The fold "Team\r\n  training" loses its line break and
            // one leading space, leaving "Team training".
            Assert.Equal(new[] { "New Year, closed", "Team training" }, Rows.Select(Row => (string)Row["Description"]));
            Assert.True((bool)Rows[0]["AllDay"]);
            // The all-day DTEND is the exclusive next day and is stored as given.
            Assert.Equal(new DateTime(2027, 1, 2), (DateTime)Rows[0]["EndDate"]);
            Assert.Equal("FREQ=YEARLY", Rows[0]["Recurrence"]);
            // Times ending in Z are stored converted to local time.
            Assert.Equal(new DateTime(2027, 3, 15, 8, 0, 0, DateTimeKind.Utc).ToLocalTime(), (DateTime)Rows[1]["StartDate"]);
            Assert.All(Rows, Row => Assert.Equal("Queue", Row["Scope"]));
            foreach (var Row in Rows)
                HolidayInfo.DeleteHoliday((int)Row["ID"]);
        }

        // A user's holiday comes before the queue's; a yearly holiday returns each year.
        [Fact]
        public void AUsersHolidayComesFirstAndAYearlyHolidayRecurs()
        {
            int Queues = 0, Users = 0;
            HolidayInfo.SetHolidayProperty(ref Queues, HolidayInfoFields.QueueID, Queue);
            HolidayInfo.SetHolidayProperty(ref Queues, HolidayInfoFields.Scope, "Queue");
            // The window lies three years back, so only the yearly recurrence can make it match
            // today.
            HolidayInfo.SetHolidayProperty(ref Queues, HolidayInfoFields.StartDate, Date(DateTime.Now.AddYears(-3).AddHours(-1)));
            HolidayInfo.SetHolidayProperty(ref Queues, HolidayInfoFields.EndDate, Date(DateTime.Now.AddYears(-3).AddHours(1)));
            HolidayInfo.SetHolidayProperty(ref Queues, HolidayInfoFields.Recurrence, "FREQ=YEARLY");
            Assert.True(IsHoliday("", out _, out var Scope));
            Assert.Equal("Queue", Scope);

            HolidayInfo.SetHolidayProperty(ref Users, HolidayInfoFields.UserID, Queue + "-user");
            HolidayInfo.SetHolidayProperty(ref Users, HolidayInfoFields.Scope, "User");
            // Epoch milliseconds are counted from 1970-01-01 in UTC, which is why UtcNow is used
            // here.
            HolidayInfo.SetHolidayProperty(ref Users, HolidayInfoFields.StartDateInMs, ((long)(DateTime.UtcNow.AddHours(-1) - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString());
            HolidayInfo.SetHolidayProperty(ref Users, HolidayInfoFields.EndDateInMs, ((long)(DateTime.UtcNow.AddHours(1) - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString());
            // With the user given, the user's holiday is reported (scope User) even though the
            // queue's holiday also holds.
            Assert.True(IsHoliday(Queue + "-user", out _, out Scope));
            Assert.Equal("User", Scope);

            // COUNT=2 allows only the occurrences three and two years ago, so this year's falls
            // out.
            HolidayInfo.SetHolidayProperty(ref Queues, HolidayInfoFields.Recurrence, "FREQ=YEARLY;COUNT=2");
            Assert.False(IsHoliday("", out _, out _));
            HolidayInfo.DeleteHoliday(Queues);
            HolidayInfo.DeleteHoliday(Users);
        }

        [Fact]
        public void TheConferenceUsersRoomsAreOpenedClosedAndManaged()
        {
            LicenseInfo.OptionConferenceMode = LicenseType.Valid;
            Assert.Equal(new[] { "400", "401" }, NumberInfo.GetAllConferenceRooms());
            // Room 401 is found by its external number; the list holds the room number followed by
            // that number.
            Assert.Equal(new[] { "401", "+492315550401" }, NumberInfo.GetConferenceRoomNumbers("+492315550401"));

            Assert.Equal(RESULT.OK, ConferenceInfo.CloseConferenceRoom("400"));
            Assert.Equal("Closed", ConferenceInfo.GetConferenceRooms("Number = '400'", "State", "").Rows[0]["State"]);
            Assert.Equal(RESULT.OK, ConferenceInfo.OpenConferenceRoom("400"));
            Assert.Equal("Open", ConferenceInfo.GetConferenceRoomProperty("400", "State", ""));

            Assert.Equal(RESULT.OK, ConferenceInfo.SetConferenceRoomProperty("401", "SMTPAddress", "room401@example.com"));
            Assert.Equal(RESULT.OK, ConferenceInfo.SetConferenceRoomProperty("401", "NextConferenceStartDate", new DateTime(2030, 1, 7, 9, 0, 0)));
            ConferenceInfo.SetConferenceRoomProperty("401", "NextConferenceEndDate", new DateTime(2030, 1, 7, 10, 0, 0));
            ConferenceInfo.SetConferenceRoomProperty("401", "NextConferencePIN", "4711");
            // The appointment text escapes the comma in its DESCRIPTION line.
            Assert.Contains("DESCRIPTION:+492315550401\\, PIN 4711", ConferenceInfo.GetConferenceAppointment("401", "Anna Berger", false));
            // An unknown room returns NotFound.
            Assert.Equal(RESULT.NotFound, ConferenceInfo.SetConferenceRoomProperty("499", "IsManaged", "1"));
        }

        // Managing a room needs the conference option, within its licensed rooms.
        [Fact]
        public void NoMoreRoomsAreManagedThanLicensed()
        {
            // The previous test's Dispose leaves the conference option invalid, so opening a room
            // is refused.
            Assert.Equal(RESULT.NotLicensed, ConferenceInfo.OpenConferenceRoom("400"));
            LicenseInfo.OptionConferenceMode = LicenseType.Valid;
            LicenseInfo.OptionConferenceLicensedRooms = 1;
            // Unmanaging room 400 first means only room 401 uses the single licensed room.
            ConferenceInfo.SetConferenceRoomProperty("400", "IsManaged", "0");
            Assert.Equal(RESULT.OK, ConferenceInfo.SetConferenceRoomProperty("401", "IsManaged", "1"));
            Assert.Equal(RESULT.NotLicensed, ConferenceInfo.SetConferenceRoomProperty("400", "IsManaged", "1"));
            Assert.Equal(1, ConferenceInfo.CountManagedRooms);
            Assert.Equal(new[] { "401" }, ConferenceInfo.GetConferenceRooms("IsManaged = '1'", "Number", "").Rows.Cast<DataRow>().Select(Row => (string)Row["Number"]));
        }
    }
}
