// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// the PBX's shared (editable) phonebook. Adding and deleting notify "EditablePhonebook".
using System;
using System.Collections.Generic;
using System.Linq;
using SWConfigDataClientLib.Collection;

namespace SWConfigDataClientLib.Proxies.EditablePhonebook
{
    public class EditablePhonebookEntry
    {
        public int EntryID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Number { get; set; }
        public string SearchNumber { get; set; }
        public bool Hide { get; set; }
    }

    public class EditablePhonebookPrimaryCollection : EntryCollection<EditablePhonebookEntry> { }

    public class EditablePhonebookEnum : EntryEnum<EditablePhonebookEntry, EditablePhonebookPrimaryCollection>
    {
        internal EditablePhonebookEnum(PbxHost Host) : base(Host) { }

        internal override string Table => "EditablePhonebook";
        internal override IEnumerable<EditablePhonebookEntry> Records => Host.Data.Phonebook;
        internal override int GetID(EditablePhonebookEntry Entry) => Entry.EntryID;
        internal override void Write(EditablePhonebookEntry Entry) => Host.Write<EditablePhonebookEntry, EditablePhonebookEntry>(Host.Data.Phonebook, Table, Entry, GetID, (e, ID) => e.EntryID = ID);
        internal override void Delete(int ID) => Host.Delete<EditablePhonebookEntry, EditablePhonebookEntry>(Host.Data.Phonebook, Table, ID, GetID);

        /// <summary>Reads the whole phonebook, ordered by name.</summary>
        public void ExecuteFilter() => Fill(e => true, e => e.Name);

        /// <summary>Finds the entry with the name; EntryID stays 0 when there is none.</summary>
        public void FindEditablePhoneBookEntry(ref string Number, ref string SearchNumber, ref string Description, ref int EntryID, string Name)
        {
            lock (Host.Data)
            {
                var Entry = Host.Data.Phonebook.FirstOrDefault(e => string.Equals(e.Name, Name, StringComparison.OrdinalIgnoreCase));
                if (Entry == null)
                    return;
                Number = Entry.Number;
                SearchNumber = Entry.SearchNumber;
                Description = Entry.Description;
                EntryID = Entry.EntryID;
            }
        }

        public void AddEditablePhoneBookEntry(EditablePhonebookEntry Entry)
        {
            Entry.EntryID = 0;
            Write(Entry);
        }

        public void DeleteEditablePhoneBookEntry(int EntryID) => Delete(EntryID);
    }
}
