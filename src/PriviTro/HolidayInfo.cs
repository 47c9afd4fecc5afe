using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Npgsql;
using PlugInInterface.Enums;
using Trace;

namespace PriviTro
{
    /// <summary>
    /// The holidays of queues, of users and of all queues (Global), entered on the pages or
    /// imported from iCalendar files (External), each with the action a queue takes on it. They
    /// are kept in the database tables THolidays and THolidayActions, one row each per holiday,
    /// whose columns HolidayInfoFields names; StartDateInMs and EndDateInMs are the dates in
    /// milliseconds since 1970 (UTC). A holiday lasts from its start to its end and, with a
    /// Recurrence (an iCalendar RRULE: FREQ DAILY, WEEKLY, MONTHLY or YEARLY, INTERVAL, COUNT,
    /// UNTIL), again in each later period.
    /// </summary>
    public static class HolidayInfo
    {
        /// <summary>The columns of a holiday, with the table that keeps each and its type.</summary>
        private static readonly Dictionary<string, (string Table, Type Type)> Fields = new Dictionary<string, (string, Type)>(StringComparer.OrdinalIgnoreCase)
        {
            { HolidayInfoFields.Global, ("tholidays", typeof(bool)) }, { HolidayInfoFields.External, ("tholidays", typeof(bool)) },
            { HolidayInfoFields.Enabled, ("tholidays", typeof(bool)) }, { HolidayInfoFields.QueueName, ("tholidays", typeof(string)) },
            { HolidayInfoFields.QueueID, ("tholidays", typeof(string)) }, { HolidayInfoFields.UserID, ("tholidays", typeof(string)) },
            { HolidayInfoFields.Recurrence, ("tholidays", typeof(string)) }, { HolidayInfoFields.Description, ("tholidays", typeof(string)) },
            { HolidayInfoFields.AllDay, ("tholidays", typeof(bool)) }, { HolidayInfoFields.StartDate, ("tholidays", typeof(DateTime)) },
            { HolidayInfoFields.EndDate, ("tholidays", typeof(DateTime)) },
            { HolidayInfoFields.ActionName, ("tholidayactions", typeof(string)) }, { HolidayInfoFields.ActionID, ("tholidayactions", typeof(string)) },
            { HolidayInfoFields.ActionParameters, ("tholidayactions", typeof(string)) }, { HolidayInfoFields.Scope, ("tholidayactions", typeof(string)) },
            { HolidayInfoFields.SourceName, ("tholidayactions", typeof(string)) }, { HolidayInfoFields.Source, ("tholidayactions", typeof(string)) },
            { HolidayInfoFields.UID, ("tholidayactions", typeof(string)) }, { HolidayInfoFields.IsDeleted, ("tholidayactions", typeof(bool)) },
        };

        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>The holidays that match the filter, sorted (by start unless a sorter is given) and cut to the columns named.</summary>
        public static DataTable GetHolidays(string Filter, string Columns, string Sorter)
        {
            var Holidays = new DataTable("Holidays");
            var Select = "SELECT h.id AS \"" + HolidayInfoFields.ID + "\", " + string.Join(", ", Fields.Select(Field => $"{(Field.Value.Table == "tholidays" ? "h" : "a")}.{Field.Key.ToLowerInvariant()} AS \"{Field.Key}\"")) + " FROM tholidays h JOIN tholidayactions a ON a.id = h.id";
            Database.Execute(DatabaseConnectionType.PersistentData, Connection =>
            {
                using (var Adapter = new NpgsqlDataAdapter(new NpgsqlCommand(Select, Connection)))
                    Adapter.Fill(Holidays);
            });
            Holidays.Columns.Add(HolidayInfoFields.StartDateInMs, typeof(long));
            Holidays.Columns.Add(HolidayInfoFields.EndDateInMs, typeof(long));
            foreach (DataRow Holiday in Holidays.Rows)
            {
                Holiday[HolidayInfoFields.StartDateInMs] = (long)(((DateTime)Holiday[HolidayInfoFields.StartDate]).ToUniversalTime() - Epoch).TotalMilliseconds;
                Holiday[HolidayInfoFields.EndDateInMs] = (long)(((DateTime)Holiday[HolidayInfoFields.EndDate]).ToUniversalTime() - Epoch).TotalMilliseconds;
            }
            return QueueInfo.Select(Holidays, Filter, string.IsNullOrEmpty(Sorter) ? HolidayInfoFields.StartDate : Sorter, Columns);
        }

        /// <summary>One row with the column names of what GetHolidays gives for the same arguments; AltTableName only changes the table name.</summary>
        public static DataTable GetHeaders(string Filter, string Columns, string Sorter, bool AltTableName = false)
        {
            var Headers = new DataTable(AltTableName ? "HolidayHeaders" : "Holidays");
            var Row = Headers.NewRow();
            foreach (DataColumn Column in GetHolidays(Filter, Columns, Sorter).Columns)
            {
                Headers.Columns.Add(Column.ColumnName, typeof(string));
                Row[Column.ColumnName] = Column.ColumnName;
            }
            Headers.Rows.Add(Row);
            return Headers;
        }

        /// <summary>
        /// Sets a column of the holiday ID; with ID 0 (or less) a new holiday is made first and ID
        /// becomes its ID. Dates are read in the program's culture, or as milliseconds through
        /// StartDateInMs and EndDateInMs; yes/no columns take "1" or "true". Other names are ignored
        /// (NotFound).
        /// </summary>
        public static RESULT SetHolidayProperty(ref int ID, string Name, string Value)
        {
            if (Name == HolidayInfoFields.StartDateInMs || Name == HolidayInfoFields.EndDateInMs)
            {
                if (!long.TryParse(Value, out var Milliseconds))
                    return RESULT.WrongParameter;
                Value = Epoch.AddMilliseconds(Milliseconds).ToLocalTime().ToString(Globals.Culture);
                Name = Name == HolidayInfoFields.StartDateInMs ? HolidayInfoFields.StartDate : HolidayInfoFields.EndDate;
            }
            if (!Fields.TryGetValue(Name ?? string.Empty, out var Field))
                return RESULT.NotFound;
            object Converted = Value ?? string.Empty;
            if (Field.Type == typeof(bool))
                Converted = Value == "1" || bool.TryParse(Value, out var Flag) && Flag;
            else if (Field.Type == typeof(DateTime))
            {
                if (!DateTime.TryParse(Value, Globals.Culture, DateTimeStyles.None, out var Date))
                    return RESULT.WrongParameter;
                Converted = Date;
            }
            var Holiday = ID;
            var Result = Database.Execute(DatabaseConnectionType.PersistentData, Connection =>
            {
                if (Holiday <= 0)
                {
                    using (var Command = Database.NewCommand(Connection, "INSERT INTO tholidays DEFAULT VALUES RETURNING id"))
                        Holiday = (int)Command.ExecuteScalar();
                    Database.NonQuery(Connection, "INSERT INTO tholidayactions (id) VALUES (@p0)", Holiday);
                }
                Database.NonQuery(Connection, $"UPDATE {Field.Table} SET {Name.ToLowerInvariant()} = @p1 WHERE id = @p0", Holiday, Converted);
            });
            ID = Holiday;
            return Result;
        }

        public static RESULT DeleteHoliday(int ID)
        {
            var Deleted = 0;
            var Result = Database.Execute(DatabaseConnectionType.PersistentData, Connection =>
            {
                using (var Command = Database.NewCommand(Connection, "DELETE FROM tholidays WHERE id = @p0", ID))
                    Deleted = Command.ExecuteNonQuery();
            });
            return Result == RESULT.OK && Deleted == 0 ? RESULT.NotFound : Result;
        }

        /// <summary>
        /// Whether it is a holiday now for the user, else the queue, else all queues, among the
        /// enabled holidays (with Filters, words separated by ',', ';' or '|', only those whose
        /// description, action or source names one of them); the holiday's action, scope and
        /// description are handed back.
        /// </summary>
        public static bool IsHolidayEx(string QueueID, string UserID, string Filters, ref string ActionName, ref string ActionID, ref string ActionParameters, ref string Scope, ref string Description)
        {
            var Words = (Filters ?? string.Empty).Split(new[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(Word => Word.Trim()).ToList();
            var Now = DateTime.Now;
            var Holiday = GetHolidays($"{HolidayInfoFields.Enabled} = true AND {HolidayInfoFields.IsDeleted} = false", string.Empty, string.Empty).Rows.Cast<DataRow>()
                .Where(Row => !string.IsNullOrEmpty(UserID) && (string)Row[HolidayInfoFields.UserID] == UserID || !string.IsNullOrEmpty(QueueID) && (string)Row[HolidayInfoFields.QueueID] == QueueID || (bool)Row[HolidayInfoFields.Global])
                .Where(Row => !Words.Any() || Words.Any(Word => new[] { HolidayInfoFields.Description, HolidayInfoFields.ActionName, HolidayInfoFields.SourceName }.Any(Column => ((string)Row[Column]).IndexOf(Word, StringComparison.OrdinalIgnoreCase) >= 0)))
                .Where(Row => IsInside((DateTime)Row[HolidayInfoFields.StartDate], (DateTime)Row[HolidayInfoFields.EndDate], (string)Row[HolidayInfoFields.Recurrence], Now))
                .OrderBy(Row => !string.IsNullOrEmpty(UserID) && (string)Row[HolidayInfoFields.UserID] == UserID ? 0 : !string.IsNullOrEmpty(QueueID) && (string)Row[HolidayInfoFields.QueueID] == QueueID ? 1 : 2)
                .FirstOrDefault();
            if (Holiday == null)
                return false;
            ActionName = (string)Holiday[HolidayInfoFields.ActionName];
            ActionID = (string)Holiday[HolidayInfoFields.ActionID];
            ActionParameters = (string)Holiday[HolidayInfoFields.ActionParameters];
            Scope = (string)Holiday[HolidayInfoFields.Scope];
            Description = (string)Holiday[HolidayInfoFields.Description];
            return true;
        }

        /// <summary>Whether the time lies in the holiday from Start to End or in one of its recurrences.</summary>
        private static bool IsInside(DateTime Start, DateTime End, string Recurrence, DateTime Time)
        {
            var Rule = Recurrence.Split(';').Select(Part => Part.Split('=')).Where(Part => Part.Length == 2).GroupBy(Part => Part[0].Trim().ToUpperInvariant()).ToDictionary(Part => Part.Key, Part => Part.First()[1].Trim());
            Rule.TryGetValue("FREQ", out var Frequency);
            var Interval = Rule.TryGetValue("INTERVAL", out var Text) && int.TryParse(Text, out var Number) && Number > 0 ? Number : 1;
            var Count = Rule.TryGetValue("COUNT", out Text) && int.TryParse(Text, out Number) ? Number : int.MaxValue;
            var Until = Rule.TryGetValue("UNTIL", out Text) && TryParseDate(Text, out var Date, out _) ? Date : DateTime.MaxValue;
            var Length = End - Start;
            for (int Occurrence = 0; Occurrence < Count && Start <= Time && Start <= Until; Occurrence++)
            {
                if (Time < Start + Length)
                    return true;
                switch (Frequency?.ToUpperInvariant())
                {
                    case "DAILY": Start = Start.AddDays(Interval); break;
                    case "WEEKLY": Start = Start.AddDays(7 * Interval); break;
                    case "MONTHLY": Start = Start.AddMonths(Interval); break;
                    case "YEARLY": Start = Start.AddYears(Interval); break;
                    default: return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Takes the events (VEVENT) of an iCalendar file as holidays of the queue or user (of all
        /// queues without either) from the source Token (a calendar named Name), with Filter only
        /// those whose summary contains it. An event already taken (same source and UID) is
        /// updated, not added again; holidays of the source whose event is gone are marked
        /// deleted. Returns the number of events taken.
        /// </summary>
        public static int UpdateHolidaysFromICSFile(Stream ICSFile, string Token, string Name, string QueueID, string UserID, string Filter)
        {
            List<Dictionary<string, string>> Events;
            using (var Reader = new StreamReader(ICSFile))
                Events = ReadEvents(Reader.ReadToEnd()).Where(Event => string.IsNullOrEmpty(Filter) || Event.TryGetValue("SUMMARY", out var Summary) && Summary.IndexOf(Filter, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            var Taken = new List<string>();
            foreach (var Event in Events)
            {
                if (!Event.TryGetValue("DTSTART", out var Start) || !TryParseDate(Start, out var StartDate, out var AllDay))
                    continue;
                var EndDate = Event.TryGetValue("DTEND", out var End) && TryParseDate(End, out var Date, out _) ? Date : AllDay ? StartDate.AddDays(1) : StartDate;
                Event.TryGetValue("SUMMARY", out var Summary);
                var UID = Event.TryGetValue("UID", out var EventUID) ? EventUID : Summary + "|" + Start;
                var ID = 0;
                Database.Execute(DatabaseConnectionType.PersistentData, Connection =>
                {
                    using (var Command = Database.NewCommand(Connection, "SELECT id FROM tholidayactions WHERE source = @p0 AND uid = @p1", Token ?? string.Empty, UID))
                        ID = Command.ExecuteScalar() as int? ?? 0;
                });
                if (ID == 0)
                {
                    SetHolidayProperty(ref ID, HolidayInfoFields.External, "1");
                    SetHolidayProperty(ref ID, HolidayInfoFields.Global, (string.IsNullOrEmpty(QueueID) && string.IsNullOrEmpty(UserID)).ToString());
                    SetHolidayProperty(ref ID, HolidayInfoFields.QueueID, QueueID ?? string.Empty);
                    SetHolidayProperty(ref ID, HolidayInfoFields.QueueName, QueueInfo.TryGetQueueNameFromQueueID(QueueID, out var QueueName) ? QueueName : string.Empty);
                    SetHolidayProperty(ref ID, HolidayInfoFields.UserID, UserID ?? string.Empty);
                    SetHolidayProperty(ref ID, HolidayInfoFields.Scope, !string.IsNullOrEmpty(UserID) ? "User" : !string.IsNullOrEmpty(QueueID) ? "Queue" : "Global");
                    SetHolidayProperty(ref ID, HolidayInfoFields.SourceName, Name ?? string.Empty);
                    SetHolidayProperty(ref ID, HolidayInfoFields.Source, Token ?? string.Empty);
                    SetHolidayProperty(ref ID, HolidayInfoFields.UID, UID);
                }
                SetHolidayProperty(ref ID, HolidayInfoFields.Description, Summary ?? string.Empty);
                SetHolidayProperty(ref ID, HolidayInfoFields.AllDay, AllDay.ToString());
                SetHolidayProperty(ref ID, HolidayInfoFields.StartDate, StartDate.ToString(Globals.Culture));
                SetHolidayProperty(ref ID, HolidayInfoFields.EndDate, EndDate.ToString(Globals.Culture));
                SetHolidayProperty(ref ID, HolidayInfoFields.Recurrence, Event.TryGetValue("RRULE", out var Rule) ? Rule : string.Empty);
                SetHolidayProperty(ref ID, HolidayInfoFields.IsDeleted, "0");
                Taken.Add(UID);
            }
            Database.Execute(DatabaseConnectionType.PersistentData, Connection => Database.NonQuery(Connection, "UPDATE tholidayactions SET isdeleted = true WHERE source = @p0 AND NOT (uid = ANY (@p1))", Token ?? string.Empty, Taken.ToArray()));
            Tracing.Default.LogMessage("QueueController::HolidayInfo:UpdateHolidaysFromICSFile:{0} holidays from {1}", Taken.Count, Name);
            return Taken.Count;
        }

        /// <summary>
        /// The properties of each VEVENT, by name (parameters dropped; a date-only DTSTART or DTEND
        /// keeps its VALUE=DATE as ";DATE" behind the value); folded lines are joined and text
        /// escapes undone.
        /// </summary>
        private static IEnumerable<Dictionary<string, string>> ReadEvents(string Text)
        {
            Dictionary<string, string> Event = null;
            foreach (var Line in Text.Replace("\r\n", "\n").Replace("\n ", string.Empty).Replace("\n\t", string.Empty).Split('\n'))
            {
                var Colon = Line.IndexOf(':');
                if (Colon <= 0)
                    continue;
                var Names = Line.Substring(0, Colon).Split(';');
                var Value = Line.Substring(Colon + 1).Trim();
                if (Names[0] == "BEGIN" && Value == "VEVENT")
                    Event = new Dictionary<string, string>();
                else if (Names[0] == "END" && Value == "VEVENT" && Event != null)
                {
                    yield return Event;
                    Event = null;
                }
                else if (Event != null)
                    Event[Names[0].ToUpperInvariant()] = Names.Contains("VALUE=DATE") ? Value + ";DATE" : Value.Replace("\\n", "\n").Replace("\\N", "\n").Replace("\\,", ",").Replace("\\;", ";").Replace("\\\\", "\\");
            }
        }

        /// <summary>An iCalendar date (yyyyMMdd, all day) or time (yyyyMMddTHHmmss, local, or UTC with Z) as local time.</summary>
        private static bool TryParseDate(string Value, out DateTime Date, out bool AllDay)
        {
            Value = Value.Replace(";DATE", string.Empty);
            AllDay = Value.Length == 8;
            var Utc = Value.EndsWith("Z");
            var Parsed = DateTime.TryParseExact(Value.TrimEnd('Z'), AllDay ? "yyyyMMdd" : "yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out Date);
            if (Parsed && Utc)
                Date = DateTime.SpecifyKind(Date, DateTimeKind.Utc).ToLocalTime();
            return Parsed;
        }
    }
}
