// Stand-in for Microsoft.Exchange.WebServices (EWS), the client of an Exchange server (a server
// these machines lack): one plain server, whose directory and calendars are read from
// ExchangeServer.json beside Stubs.dll at each call. A mailbox has a name, an address, phone
// numbers and, when its calendar is shared, its appointments (the day from today, the start time,
// the minutes, the attendees' addresses); binding to a calendar that is not shared is refused.
// Names resolve by the mailbox's name or address, or the start of its name; found appointments
// carry their summary, and loading their properties adds the body, categories, organizer and
// attendees.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>
    /// ResolveName and CalendarFolder.Bind look mailboxes up in MailboxEntry.Directory, and
    /// FindAppointments turns a shared calendar's entries into Appointment items that keep their
    /// entry; LoadPropertiesForItems must then run on those items before Body, Categories,
    /// Organizer or the attendee lists hold anything but null.
    /// </summary>
    public enum ExchangeVersion { Exchange2010 }

    public enum ResolveNameSearchLocation { DirectoryOnly, DirectoryThenContacts }

    public enum WellKnownFolderName { Calendar }

    public enum BasePropertySet { IdOnly, FirstClassProperties }

    public enum BodyType { HTML, Text }

    public enum PhoneNumberKey { BusinessPhone, BusinessPhone2, MobilePhone, PrimaryPhone, CarPhone }

    public abstract class ExchangeCredentials
    {
    }

    public sealed class WebCredentials : ExchangeCredentials
    {
        /// <summary>
        /// Both arguments are ignored in this stub and nothing authenticates, unlike EWS, which
        /// sends the credentials with each request to the server.
        /// </summary>
        public WebCredentials(string username, string password)
        {
        }
    }

    public sealed class ServiceResponseException : Exception
    {
        public ServiceResponseException(string message) : base(message)
        {
        }
    }

    /// <summary>A mailbox of the server's directory as ExchangeServer.json holds it.</summary>
    internal sealed class MailboxEntry
    {
        public string Name;
        public string Address;
        public Dictionary<PhoneNumberKey, string> Phones = new Dictionary<PhoneNumberKey, string>();
        public List<AppointmentEntry> Calendar;

        public static List<MailboxEntry> Directory => JsonConvert.DeserializeObject<List<MailboxEntry>>(File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(MailboxEntry).Assembly.Location), "ExchangeServer.json")));

        public EmailAddress Mailbox => new EmailAddress { Name = Name, Address = Address };
    }

    internal sealed class AppointmentEntry
    {
        public string Subject, Body, Location, Organizer;
        public int Day, Minutes;
        public TimeSpan Start;
        public List<string> Categories = new List<string>(), RequiredAttendees = new List<string>(), OptionalAttendees = new List<string>(), Resources = new List<string>();
    }

    public sealed class ExchangeService
    {
        public ExchangeService(ExchangeVersion requestedServerVersion)
        {
        }

        public ExchangeCredentials Credentials { get; set; }
        public Uri Url { get; set; }

        public NameResolutionCollection ResolveName(string nameToResolve, ResolveNameSearchLocation searchScope, bool returnContactDetails)
        {
            var Result = new NameResolutionCollection();
            // searchScope is ignored in this stub, so only the directory is searched, unlike EWS,
            // which also searches the contacts for DirectoryThenContacts.
            foreach (var Entry in MailboxEntry.Directory.Where(Entry => Entry.Address.Equals(nameToResolve, StringComparison.OrdinalIgnoreCase) || Entry.Name.StartsWith(nameToResolve, StringComparison.OrdinalIgnoreCase)))
                Result.Add(new NameResolution { Mailbox = Entry.Mailbox, Contact = returnContactDetails ? new Contact { DisplayName = Entry.Name, PhoneNumbers = new PhoneNumberDictionary(Entry.Phones) } : null });
            return Result;
        }

        /// <summary>
        /// The property set and its RequestedBodyType are ignored in this stub: every property is
        /// filled and the body keeps its stored text, unlike EWS, which returns only the requested
        /// properties and gives the body in the requested type.
        /// </summary>
        public void LoadPropertiesForItems(IEnumerable<Item> items, PropertySet propertySet)
        {
            var Directory = MailboxEntry.Directory;
            AttendeeCollection Attendees(List<string> Addresses) => new AttendeeCollection(Addresses.Select(Address => new Attendee { Address = Address, Name = Directory.FirstOrDefault(Entry => Entry.Address.Equals(Address, StringComparison.OrdinalIgnoreCase))?.Name ?? Address }));
            foreach (var Item in items.OfType<Appointment>())
            {
                Item.Body = new MessageBody { Text = Item.Entry.Body ?? string.Empty };
                Item.Categories = new StringList(Item.Entry.Categories);
                Item.Organizer = Attendees(new List<string> { Item.Entry.Organizer }).First();
                Item.RequiredAttendees = Attendees(Item.Entry.RequiredAttendees);
                Item.OptionalAttendees = Attendees(Item.Entry.OptionalAttendees);
                Item.Resources = Attendees(Item.Entry.Resources);
            }
        }
    }

    public sealed class NameResolutionCollection : List<NameResolution>
    {
    }

    public sealed class NameResolution
    {
        public EmailAddress Mailbox { get; internal set; }
        public Contact Contact { get; internal set; }
    }

    public class EmailAddress
    {
        public string Name { get; set; }
        public string Address { get; set; }
    }

    public sealed class Attendee : EmailAddress
    {
    }

    public sealed class Contact
    {
        public string DisplayName { get; internal set; }
        public PhoneNumberDictionary PhoneNumbers { get; internal set; }
    }

    public sealed class PhoneNumberDictionary : Dictionary<PhoneNumberKey, string>
    {
        internal PhoneNumberDictionary(IDictionary<PhoneNumberKey, string> Numbers) : base(Numbers)
        {
        }
    }

    public sealed class FolderId
    {
        internal readonly string Mailbox;

        public FolderId(WellKnownFolderName folderName, string mailbox) => Mailbox = mailbox;
    }

    public sealed class CalendarFolder
    {
        private readonly MailboxEntry Owner;

        private CalendarFolder(MailboxEntry Owner) => this.Owner = Owner;

        public static CalendarFolder Bind(ExchangeService service, FolderId id, PropertySet propertySet)
        {
            var Owner = MailboxEntry.Directory.FirstOrDefault(Entry => Entry.Address.Equals(id.Mailbox, StringComparison.OrdinalIgnoreCase));
            if (Owner?.Calendar == null)
                throw new ServiceResponseException($"The calendar of {id.Mailbox} is not shared: access is denied");
            return new CalendarFolder(Owner);
        }

        /// <summary>The appointments that overlap the view, by their start.</summary>
        public FindItemsResults<Appointment> FindAppointments(CalendarView view)
        {
            var Result = new FindItemsResults<Appointment>();
            Result.AddRange(Owner.Calendar.Select((Entry, Index) => new Appointment(Entry, $"{Owner.Address}/{Index}"))
                .Where(Appointment => Appointment.Start < view.EndDate && Appointment.End > view.StartDate).OrderBy(Appointment => Appointment.Start));
            return Result;
        }
    }

    public sealed class CalendarView
    {
        internal readonly DateTime StartDate, EndDate;

        public CalendarView(DateTime startDate, DateTime endDate)
        {
            StartDate = startDate;
            EndDate = endDate;
        }
    }

    public sealed class FindItemsResults<TItem> : List<TItem>
    {
        public int TotalCount => Count;
    }

    public sealed class PropertySet
    {
        public PropertySet()
        {
        }

        public PropertySet(BasePropertySet basePropertySet, params PropertyDefinitionBase[] additionalProperties)
        {
        }

        public BodyType? RequestedBodyType { get; set; }
    }

    public class PropertyDefinitionBase
    {
    }

    public static class ItemSchema
    {
        public static readonly PropertyDefinitionBase Subject = new PropertyDefinitionBase(), Body = new PropertyDefinitionBase();
    }

    public static class AppointmentSchema
    {
        public static readonly PropertyDefinitionBase Start = new PropertyDefinitionBase(), End = new PropertyDefinitionBase(), Duration = new PropertyDefinitionBase(),
            Location = new PropertyDefinitionBase(), IsMeeting = new PropertyDefinitionBase(), RequiredAttendees = new PropertyDefinitionBase(),
            OptionalAttendees = new PropertyDefinitionBase(), Resources = new PropertyDefinitionBase();
    }

    public class Item
    {
        public ItemId Id { get; internal set; }
        public string Subject { get; internal set; }
        /// <summary>
        /// A property that has not been loaded is null in this stub, unlike EWS, which throws
        /// ServiceObjectPropertyException when it is read.
        /// </summary>
        public MessageBody Body { get; internal set; }
        public StringList Categories { get; internal set; }
    }

    public sealed class Appointment : Item
    {
        internal readonly AppointmentEntry Entry;

        internal Appointment(AppointmentEntry Entry, string UniqueId)
        {
            this.Entry = Entry;
            Id = new ItemId { UniqueId = UniqueId };
            Subject = Entry.Subject;
            Location = Entry.Location;
            Start = DateTime.Today.AddDays(Entry.Day).Add(Entry.Start);
            End = Start.AddMinutes(Entry.Minutes);
            IsMeeting = Entry.RequiredAttendees.Count + Entry.OptionalAttendees.Count + Entry.Resources.Count > 0;
        }

        public DateTime Start { get; }
        public DateTime End { get; }
        public TimeSpan Duration => End - Start;
        public string Location { get; }
        public bool IsMeeting { get; }
        public EmailAddress Organizer { get; internal set; }
        public AttendeeCollection RequiredAttendees { get; internal set; }
        public AttendeeCollection OptionalAttendees { get; internal set; }
        public AttendeeCollection Resources { get; internal set; }
    }

    public sealed class ItemId
    {
        public string UniqueId { get; internal set; }
    }

    public sealed class MessageBody
    {
        public string Text { get; internal set; }
    }

    public sealed class StringList : List<string>
    {
        internal StringList(IEnumerable<string> Strings) : base(Strings)
        {
        }
    }

    public sealed class AttendeeCollection : List<Attendee>
    {
        internal AttendeeCollection(IEnumerable<Attendee> Attendees) : base(Attendees)
        {
        }
    }
}
