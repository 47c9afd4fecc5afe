/*
 * Checks that an entry added to the PBX's shared phonebook appears in PhonebookInfo's listing and
 * that a rename replaces it. Both steps poll, since the listing only changes once the update
 * thread has run.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using Xunit;

namespace PriviTro.Tests
{
    public class PhonebookInfoTests
    {
        static PhonebookInfoTests()
        {
            ExternalDevicesInterop.PlugInInfo.Init();
            CDSInfo.Init();
            PhonebookInfo.Init();
        }

        private static DataRow Entry(string Name) =>
            PhonebookInfo.GetPhonebook().Rows.Cast<DataRow>().FirstOrDefault(Row => (string)Row["Name"] == Name);

        // The web pages add names to the PBX's shared phonebook; the update thread brings them back.
        [Fact]
        public void AnEntryAddedToTheSharedPhonebookIsListedAndARenameReplacesIt()
        {
            PhonebookInfo.AddGlobalPhonebookEntry(string.Empty, "Phonebook Test", "+49 30 5550100");
            // Polls for up to about 10 s, 100 × 100 ms.
            for (int i = 0; i < 100 && Entry("Phonebook Test") == null; i++)
                Thread.Sleep(100);
            Assert.Equal("+49 30 5550100", (string)Entry("Phonebook Test")["Number"]);

            // The first argument names the entry to replace; after renaming, the old name must be
            // gone and the new one present.
            PhonebookInfo.AddGlobalPhonebookEntry("Phonebook Test", "Phonebook Test Renamed", "+49 30 5550100");
            for (int i = 0; i < 100 && Entry("Phonebook Test") != null; i++)
                Thread.Sleep(100);
            Assert.Null(Entry("Phonebook Test"));
            Assert.NotNull(Entry("Phonebook Test Renamed"));
        }
    }
}
