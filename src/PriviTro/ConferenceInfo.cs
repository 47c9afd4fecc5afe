using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Gurock.SmartInspect;
using PlugInInterface.Enums;
using SharedExtensions;
using Trace;

namespace PriviTro
{
    /// <summary>
    /// The conference rooms: one per internal number of the PBX's conference user, in
    /// ConferenceRoomsTable with its Name, State (Open or Closed), IsManaged ("1" when the program
    /// manages the room; the licence's conference option limits how many), SMTPAddress (its
    /// calendar) and its next conference (NextConferenceID, Subject, Description, Attendees, PIN,
    /// PINListenOnly, StartDate, EndDate, Duration); other properties get a column on first write.
    /// The rooms follow the conference user's numbers; their settings are kept in
    /// Config\Conferences\&lt;Number&gt;.ini. Changes need the conference option licensed.
    /// </summary>
    public static class ConferenceInfo
    {
        public static readonly DataTable ConferenceRoomsTable;
        private static readonly ReaderWriterLockSlim LockConferenceRooms = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        static ConferenceInfo()
        {
            ConferenceRoomsTable = new DataTable("ConferenceRooms") { CaseSensitive = false };
            foreach (var Name in new[] { "Number", "Name", "SMTPAddress", "NextConferenceID", "NextConferenceSubject", "NextConferenceDescription", "NextConferencePIN", "NextConferencePINListenOnly" })
                ConferenceRoomsTable.Columns.Add(Name, typeof(string)).DefaultValue = string.Empty;
            ConferenceRoomsTable.Columns.Add("State", typeof(string)).DefaultValue = "Open";
            ConferenceRoomsTable.Columns.Add("IsManaged", typeof(string)).DefaultValue = "0";
            ConferenceRoomsTable.Columns.Add("NextConferenceAttendees", typeof(object));
            ConferenceRoomsTable.Columns.Add("NextConferenceStartDate", typeof(DateTime)).DefaultValue = DateTime.MinValue;
            ConferenceRoomsTable.Columns.Add("NextConferenceEndDate", typeof(DateTime)).DefaultValue = DateTime.MaxValue;
            ConferenceRoomsTable.Columns.Add("NextConferenceDuration", typeof(TimeSpan)).DefaultValue = TimeSpan.Zero;
            ConferenceRoomsTable.PrimaryKey = new[] { ConferenceRoomsTable.Columns["Number"] };
        }

        private static string RoomFile(string Number) => Path.Combine(Application.StartupPath, "Config", "Conferences", NumberInfo.GetNumber(Number) + ".ini");

        /// <summary>Makes the rooms of the conference user's numbers.</summary>
        public static void Init()
        {
            Tracing.Default.EnterThreadEx(Level.Message, "QueueController::ConferenceInfo:Init");
            UpdateConferenceRooms();
            Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::ConferenceInfo:Init");
        }

        public static void Dispose()
        {
            using (new Lock(LockConferenceRooms, LockType.Writer))
                ConferenceRoomsTable.Clear();
        }

        /// <summary>Adds the rooms of new numbers of the conference user (with their saved settings) and drops those of numbers it no longer has.</summary>
        private static void UpdateConferenceRooms()
        {
            var Numbers = NumberInfo.GetAllConferenceRooms();
            using (new Lock(LockConferenceRooms, LockType.Writer))
            {
                foreach (var Room in ConferenceRoomsTable.Rows.Cast<DataRow>().Where(Room => !Numbers.Contains((string)Room["Number"])).ToList())
                    ConferenceRoomsTable.Rows.Remove(Room);
                foreach (var Number in Numbers.Where(Number => ConferenceRoomsTable.Rows.Find(Number) == null))
                {
                    var Room = ConferenceRoomsTable.NewRow();
                    Room["Number"] = Number;
                    Room["Name"] = Number;
                    if (File.Exists(RoomFile(Number)))
                        foreach (var Value in QueueInfo.ReadProfileSection(RoomFile(Number), "Room"))
                            if (ConferenceRoomsTable.Columns.Contains(Value.Key) && ConferenceRoomsTable.Columns[Value.Key].DataType == typeof(string))
                                Room[Value.Key] = Value.Value;
                            else if (!ConferenceRoomsTable.Columns.Contains(Value.Key))
                                QueueInfo.SetValue(Room, Value.Key, Value.Value);
                    ConferenceRoomsTable.Rows.Add(Room);
                }
            }
        }

        /// <summary>A copy of the rooms that match the filter, sorted (by number unless a sorter is given) and cut to the columns named.</summary>
        public static DataTable GetConferenceRooms(string Filter, string Columns, string Sorter)
        {
            UpdateConferenceRooms();
            using (new Lock(LockConferenceRooms, LockType.Reader))
                return QueueInfo.Select(ConferenceRoomsTable, Filter, string.IsNullOrEmpty(Sorter) ? "Number" : Sorter, Columns);
        }

        /// <summary>The rooms the program manages.</summary>
        public static int CountManagedRooms
        {
            get
            {
                using (new Lock(LockConferenceRooms, LockType.Reader))
                    return ConferenceRoomsTable.Select("IsManaged = '1'").Length;
            }
        }

        /// <summary>A property of the room of the number; the default for an unknown room or property, or without licence unless IgnoreLicense.</summary>
        public static object GetConferenceRoomProperty(string Number, string PropertyName, object DefaultValue, bool IgnoreLicense = false)
        {
            if (!IgnoreLicense && !LicenseInfo.IsConferenceModuleLicensed)
                return DefaultValue;
            UpdateConferenceRooms();
            using (new Lock(LockConferenceRooms, LockType.Reader))
                return QueueInfo.GetValue(ConferenceRoomsTable.Rows.Find(NumberInfo.GetNumber(Number)), PropertyName, DefaultValue);
        }

        /// <summary>
        /// Sets a property of the room of the number and saves a text, number or yes/no value in
        /// the room's file. Managing a room (IsManaged "1") beyond the licensed rooms is NotLicensed.
        /// </summary>
        public static RESULT SetConferenceRoomProperty(string Number, string PropertyName, object PropertyValue)
        {
            if (!LicenseInfo.IsConferenceModuleLicensed)
                return RESULT.NotLicensed;
            Tracing.Default.LogVerbose("QueueController::ConferenceInfo:SetConferenceRoomProperty:Number:{0} PropertyName:{1} PropertyValue:{2}", Number, PropertyName, PropertyValue);
            UpdateConferenceRooms();
            using (new Lock(LockConferenceRooms, LockType.Writer))
            {
                var Room = ConferenceRoomsTable.Rows.Find(NumberInfo.GetNumber(Number));
                if (Room == null)
                    return RESULT.NotFound;
                if (PropertyName == "IsManaged" && Convert.ToString(PropertyValue) == "1" && (string)Room["IsManaged"] != "1" && LicenseInfo.OptionConferenceLicensedRooms != 0 && CountManagedRooms >= LicenseInfo.OptionConferenceLicensedRooms)
                    return RESULT.NotLicensed;
                QueueInfo.SetValue(Room, PropertyName, PropertyName == "Number" ? Room["Number"] : PropertyValue);
                if (PropertyValue is IConvertible Value && !(Value is DateTime) && PropertyName != "Number")
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(RoomFile(Number)));
                    Globals.WritePrivateProfileStringEx("Room", PropertyName, Convert.ToString(Value, CultureInfo.InvariantCulture), RoomFile(Number));
                }
                return RESULT.OK;
            }
        }

        public static RESULT OpenConferenceRoom(string Number) => SetConferenceRoomProperty(Number, "State", "Open");

        public static RESULT CloseConferenceRoom(string Number) => SetConferenceRoomProperty(Number, "State", "Closed");

        /// <summary>
        /// The room's next conference as an iCalendar file (an invitation of the user, with the
        /// room's number and PIN, the listen-only PIN with ListenOnly); empty when none is planned.
        /// </summary>
        public static string GetConferenceAppointment(string Number, string UserName, bool ListenOnly)
        {
            var Start = (DateTime)GetConferenceRoomProperty(Number, "NextConferenceStartDate", DateTime.MinValue);
            var End = (DateTime)GetConferenceRoomProperty(Number, "NextConferenceEndDate", DateTime.MaxValue);
            if (Start == DateTime.MinValue || End == DateTime.MaxValue)
                return string.Empty;
            string Text(string Value) => Value.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\n", "\\n");
            string Time(DateTime Value) => Value.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
            var DialNumber = NumberInfo.GetConferenceRoomNumbers(Number).Last();
            var PIN = (string)GetConferenceRoomProperty(Number, ListenOnly ? "NextConferencePINListenOnly" : "NextConferencePIN", string.Empty);
            var Mail = (string)UserInfo.GetUserProperty(UserName ?? string.Empty, "EMailAddress", string.Empty);
            var Appointment = new StringBuilder()
                .Append("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//valdaNo//Call Queue Controller//EN\r\nMETHOD:REQUEST\r\nBEGIN:VEVENT\r\n")
                .Append("UID:").Append(Text((string)GetConferenceRoomProperty(Number, "NextConferenceID", string.Empty) + "@" + Number)).Append("\r\n")
                .Append("DTSTAMP:").Append(Time(DateTime.Now)).Append("\r\n")
                .Append("DTSTART:").Append(Time(Start)).Append("\r\nDTEND:").Append(Time(End)).Append("\r\n")
                .Append("SUMMARY:").Append(Text((string)GetConferenceRoomProperty(Number, "NextConferenceSubject", string.Empty))).Append("\r\n")
                .Append("LOCATION:").Append(Text(DialNumber)).Append("\r\n")
                .Append("DESCRIPTION:").Append(Text(DialNumber + (PIN == string.Empty ? string.Empty : ", PIN " + PIN))).Append("\r\n");
            if (!string.IsNullOrEmpty(Mail))
                Appointment.Append("ATTENDEE;CN=").Append(Text(UserName)).Append(":mailto:").Append(Mail).Append("\r\n");
            return Appointment.Append("END:VEVENT\r\nEND:VCALENDAR\r\n").ToString();
        }
    }

    /// <summary>An attendee of a room's next conference, as NextConferenceAttendees holds them by address.</summary>
    public class Contact
    {
        public string Name;
        public string Address;
        public ContactType Type;
        public List<string> PhoneNumbers = new List<string>();
    }
}
