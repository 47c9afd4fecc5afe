using System;
using System.Collections.Generic;
using System.Linq;
using PlugInInterface.Definitions;
using PriviTro.ExternalDevicesInterop;
using SharedExtensions;

namespace PriviTro
{
    /// <summary>
    /// Where a queue delivers its calls, resolved from the parameter ForwardingDestination:
    /// destination sets separated by '|'; in a set, destinations separated by ',' and then, after
    /// ';', the set's settings as Name=Value (see DestinationSet). A destination is a user, group
    /// or number, or several joined by '+' that are rung together, optionally followed by
    /// '=' and its threshold for the size and time modes; a number may end in '/' and a state
    /// checking mode (Remote1 … Remote19 deliver through the queue's remote servers). A group on its
    /// own stands for its members, each a destination of its own. Example:
    /// "Sales=3,Support;AutoLogOff=LogOffOn2TimeOuts|201+202/Always". The parameter DeliveryMode
    /// names the delivery mode (Simple when it names none).
    /// </summary>
    class DestinationSets : List<DestinationSet>
    {
        public Dictionary<string, string> Parameters;
        public DeliveryModes DeliveryMode = DeliveryModes.Simple;
        public DeliveryMappingModes DeliveryMappingMode;
        public StateCheckingModes StateCheckingMode;
        public RecordingModes RecordingMode;
        public int DeliveryTimeout;
        public int CallTimeout;
        public int DeadCallTriggerTimeout;
        public readonly List<RemoteServer> RemoteServers = new List<RemoteServer>();
        public readonly Dictionary<string, PlugInEntry> ResolvedGroups = new Dictionary<string, PlugInEntry>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, PlugInEntry> ResolvedUsers = new Dictionary<string, PlugInEntry>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Per set (by its unresolved text) the destinations already tried by LongestWaitingAdv2.</summary>
        public readonly Dictionary<string, Destinations> CheckedDestinations = new Dictionary<string, Destinations>();
        /// <summary>All destinations of all sets in order; for the sequential and rotary modes led by the null end entry.</summary>
        public readonly Destinations Destinations = new Destinations();

        public string Logging => $"Delivery mode: {DeliveryMode}, destination sets: {Count}, destinations: {Destinations.Count(Destination => Destination != null)}, users: {ResolvedUsers.Count}";

        public void Resolve()
        {
            Clear();
            Destinations.Clear();
            ResolvedGroups.Clear();
            ResolvedUsers.Clear();
            DeliveryMode = Parameters.TryGetValue("DeliveryMode", out var Mode) && Enum.TryParse(Mode, true, out DeliveryModes Value) && Value != DeliveryModes.Unknown ? Value : DeliveryModes.Simple;

            foreach (var Unresolved in Parameters["ForwardingDestination"].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var Parts = Unresolved.Split(';');
                var Set = new DestinationSet { DestinationSets = this, DestinationSetIndex = Count + 1, UnresolvedDestinationSet = Unresolved, SupplementaryParameters = string.Join(";", Parts.Skip(1)) };
                foreach (var Pair in Parts.Skip(1).Select(Part => Part.Split('=')).Where(Pair => Pair.Length == 2))
                    Set.SetSupplementaryParameter(Pair[0].Trim(), Pair[1].Trim());
                if (!CheckedDestinations.ContainsKey(Unresolved))
                    CheckedDestinations[Unresolved] = new Destinations();

                foreach (var Item in Parts[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Item => Item.Split('=')))
                {
                    var DeliveryValue = Item.Length > 1 && int.TryParse(Item[1], out var Threshold) ? Threshold : int.MaxValue;
                    var Numbers = Item[0].Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries).Select(Number => Number.Trim()).ToList();
                    var Destination = NewDestination(Set, DeliveryValue);
                    foreach (var Number in Numbers)
                    {
                        var Entry = NewEntry(Destination, Number, Set.StateCheckingMode);
                        if (Numbers.Count == 1 && Entry.NumberType.IsOneOf(NumberTypes.Group, NumberTypes.RemoteGroup))
                        {
                            IEnumerable<KeyValuePair<string, PlugInEntry>> Members;
                            if (Entry.NumberType == NumberTypes.Group)
                            {
                                ResolvedGroups[Entry.Name] = Entry.PlugIn;
                                Members = GroupInfo.TryGetGroupMembersFromGroupName(Entry.Name, out var GroupMembers, true, Entry.PlugIn) ? GroupMembers : Enumerable.Empty<KeyValuePair<string, PlugInEntry>>();
                            }
                            else
                                Members = RemoteInfo.GetRemoteGroupMembersFromGroupName(Entry.RemoteServer, Entry.Name);
                            foreach (var Member in Members)
                            {
                                var MemberDestination = NewDestination(Set, DeliveryValue);
                                AddEntry(MemberDestination, NewEntry(MemberDestination, Member.Key + (Entry.NumberType == NumberTypes.RemoteGroup ? "/" + Entry.StateCheckingMode : string.Empty), Entry.StateCheckingMode));
                                Set.AddBase(MemberDestination);
                            }
                            continue;
                        }
                        AddEntry(Destination, Entry);
                    }
                    if (Destination.Any())
                        Set.AddBase(Destination);
                }
                Add(Set);
            }

            foreach (var Set in this)
                for (int i = 0; i < Set.Count; i++)
                {
                    Set[i].DestinationIndex = i + 1;
                    Set[i].DestinationIndexGlobal = Destinations.Count + 1;
                    Destinations.AddBase(Set[i]);
                }
            if (Destinations.Any() && (DeliveryMode.ToString().StartsWith("Sequential") || DeliveryMode.ToString().StartsWith("Rotary")))
                Destinations.Insert(0, null);
        }

        private Destination NewDestination(DestinationSet Set, int DeliveryValue) =>
            new Destination { DestinationSet = Set, DestinationSetIndex = Set.DestinationSetIndex, DeliveryTimeout = DeliveryTimeout, DeliveryValue = DeliveryValue, ProceedWithDestinationScript = Set.ProceedWithDestinationScript };

        /// <summary>Resolves a number (or name) of the forwarding destination into an entry with the numbers to dial.</summary>
        private DestinationEntry NewEntry(Destination Destination, string Number, StateCheckingModes StateCheckingMode)
        {
            var Entry = new DestinationEntry { Destination = Destination, UnresolvedName = Number, UnresolvedNumber = Number, StateCheckingMode = StateCheckingMode };
            Entry.Resolve();
            // A remote number is looked up once its server is known.
            if (Entry.NumberType == NumberTypes.RemoteUnresolved && Entry.RemoteServer != null)
                Entry.Resolve();
            string InternalNumber = Entry.Number, AlternativeNumber = Entry.Number;
            if (Entry.NumberType == NumberTypes.User)
            {
                PlugInInfo.TryGetPbxPlugInFromUserName(Entry.Name, out Entry.PlugIn);
                UserInfo.TryGetUserNumberFromUserName(Entry.Name, out InternalNumber, out AlternativeNumber, Entry.PlugIn);
                ResolvedUsers[Entry.Name] = Entry.PlugIn ?? PlugInEntry.Default;
            }
            else if (Entry.NumberType == NumberTypes.Group)
                GroupInfo.TryGetGroupNumberFromGroupName(Entry.Name, out InternalNumber, out AlternativeNumber, Entry.PlugIn);
            Entry.PlugIn = Entry.PlugIn ?? PlugInEntry.Default;
            Entry.InternalNumber = InternalNumber ?? Entry.Number;
            Entry.AlternativeNumber = AlternativeNumber ?? Entry.Number;
            Entry.DialedNumber = (Entry.RemoteServer?.DialPrefix ?? string.Empty) + (RecordingMode == RecordingModes.Recording ? Entry.InternalNumber : Entry.AlternativeNumber);
            return Entry;
        }

        private static void AddEntry(Destination Destination, DestinationEntry Entry)
        {
            Destination.AddBase(Entry);
            Entry.DeliveryTimeout = Destination.DeliveryTimeout;
            Destination.Name = string.Join(" + ", Destination.Select(e => e.Name));
            Destination.InternalNumber = string.Join(";", Destination.Select(e => e.InternalNumber));
            Destination.AlternativeNumber = string.Join(";", Destination.Select(e => e.AlternativeNumber));
            Destination.DialedNumber = string.Join(";", Destination.Select(e => e.DialedNumber));
        }
    }
}
