/*
 * Integration tests for the tables that mirror the PBX configuration. They cover the users,
 * numbers and groups that CDSInfo and GroupInfo load, and changes that travel between the PBX and
 * those tables. The static constructor starts these services once, before any test runs. Updates
 * arrive asynchronously, so the tests poll with Eventually or their own loop rather than asserting
 * at once. The expected user IDs, numbers and group names are fixed PBX data.
 */
using System;
using System.Linq;
using System.Threading;
using PlugInInterface.Enums;
using SharedExtensions;
using SWConfigDataClientLib.Data;
using SWConfigDataClientLib.Proxies.Groups;
using SWConfigDataClientLib.Proxies.Users;
using Xunit;

namespace PriviTro.Tests
{
    public class UsersAndGroupsTests
    {
        // The program's start: the PBX configuration into the tables, then the group worker.
        static UsersAndGroupsTests()
        {
            ExternalDevicesInterop.PlugInInfo.Init();
            CDSInfo.Init();
            GroupInfo.Init();
        }

        private static bool Eventually(Func<bool> Condition)
        {
            // Polls up to 100 times, 100 ms apart (about 10 seconds), then evaluates the condition
            // one last time, so the result reflects the latest state.
            for (int i = 0; i < 100 && !Condition(); i++)
                Thread.Sleep(100);
            return Condition();
        }

        private static GroupEntry PbxGroup(string Name)
        {
            // Reads the group straight from the PBX configuration, not from the program's tables;
            // the name filter loads matching entries into the local collection before the lookup
            // by name.
            var Groups = CDSInfo.LibManager.GetGroupEnum();
            Groups.ExecuteNameFilter(Name, new OrderByList());
            return Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(Name);
        }

        [Fact]
        public void ThePbxsUsersGroupsAndNumbersReachTheTables()
        {
            // The user ID comes back as a string, here "4".
            Assert.True(UserInfo.TryGetUserIDFromUserName("Clara Diaz", out string ClaraID));
            Assert.Equal("4", ClaraID);
            Assert.Equal("203", UserInfo.GetInternalNumber("Clara Diaz"));
            Assert.True(UserInfo.TryGetUserNameFromUserNumber("204", out string David));
            Assert.Equal("David Evans", David);

            Assert.True(GroupInfo.ContainsGroupName("Support"));
            // Membership is filled in by the group worker after startup, hence Eventually;
            // GetGroupProperty returns the given empty ListEx when no value is present.
            Assert.True(Eventually(() => ((ListEx<string>)GroupInfo.GetGroupProperty("Support", GroupType.Normal, "Members", new ListEx<string>())).Contains("Clara Diaz")));
            // The companion group "Sales (logged off)" is the LoggedOff column set of the Sales row.
            Assert.Contains("Clara Diaz", (ListEx<string>)GroupInfo.GetGroupProperty("Sales", GroupType.LoggedOff, "Members", new ListEx<string>()));
            // The overload without a GroupType reads the queue's base row.
            Assert.Equal("220", GroupInfo.GetGroupProperty("Support", "InternalNumber", string.Empty));
        }

        // A queue's companion groups in the PBX are named after it; the table keeps one row per queue.
        [Fact]
        public void CompanionGroupNamesMapToTheQueueAndTheirType()
        {
            Assert.Equal("Sales (logged off)", GroupInfo.GetGroupName("Sales", GroupType.LoggedOff));
            Assert.Equal(GroupType.LoggedOff, GroupInfo.GetGroupType("Sales (logged off)"));
            Assert.Equal("Sales", GroupInfo.GetGroupBaseName("Sales (logged off)"));
            var PlugIn = new PlugInInterface.Definitions.PlugInEntry { Identifier = Guid.NewGuid() };
            var Name = GroupInfo.GetGroupName("Sales", GroupType.Sorted, PlugIn);
            // A plug-in's companion group puts the identifier in braces (the "B" format) after the
            // queue name and an underscore, before the type suffix; GetGroupBaseName with the same
            // plug-in strips both.
            Assert.Equal("Sales_" + PlugIn.Identifier.ToString("B") + " (sorted)", Name);
            Assert.Equal("Sales", GroupInfo.GetGroupBaseName(Name, PlugIn));
        }

        [Fact]
        public void AChangeInThePbxReachesTheTables()
        {
            var Users = CDSInfo.LibManager.GetUserEnum();
            Users.ExecuteNameFilter("David Evans", new OrderByList());
            var User = Users.PrimaryCollection.GetEntryFromLocalCollectionByName("David Evans");
            // Update(true) writes the comment to the PBX; once the change notification arrives,
            // the user table exposes it as Description.
            User.Comment = "Team lead support";
            User.Update(true);

            Assert.True(Eventually(() => (string)UserInfo.GetUserProperty("David Evans", "Description", string.Empty) == "Team lead support"));

            // Adding to the collection and calling Update creates the user in the PBX; filtering
            // to that name and clearing the collection deletes it again.
            Users.PrimaryCollection.Add(new UserEntry { Name = "Erik Fischer" });
            Users.Update();
            Assert.True(Eventually(() => UserInfo.ContainsUserName("Erik Fischer")));
            Users.ExecuteNameFilter("Erik Fischer", new OrderByList());
            Users.PrimaryCollection.Clear();
            Users.Update();
            Assert.True(Eventually(() => !UserInfo.ContainsUserName("Erik Fischer")));
        }

        // The presence thread runs for the stand-in PBX's version (13) and walks the users about
        // every 30 seconds.
        [Fact]
        public void AFreeStatusTextChangedInThePbxReachesTheTables()
        {
            // This test relies on the PBX reporting version 13; on any other version this
            // assertion fails first.
            Assert.Equal(VelvodexVersion.Version13, VelvodexWareVersion.IpPbxServerVersion);
            var Text = "Back at " + DateTime.Now.Ticks;
            // The text goes to user ID 2, whose status is read back below; the ticks suffix makes
            // it differ on every run, so an old value can't pass.
            CDSInfo.PhoneClientFacade.SetUserFreeText(2, Text);
            // Up to 400 sleeps of 100 ms (about 40 seconds) leave room for at least one 30-second
            // walk of the presence thread.
            for (int i = 0; i < 400 && UserInfo.GetFreeStatusText("Anna Berger") != Text; i++)
                Thread.Sleep(100);
            Assert.Equal(Text, UserInfo.GetFreeStatusText("Anna Berger"));
        }

        [Fact]
        public void ALogOnThroughGroupInfoBecomesAMembershipInThePbx()
        {
            // A log-on raised through Groups_Changed is expected to add the membership in the PBX,
            // which shows up as the entry keyed (2, 3).
            GroupInfo.Groups_Changed(new MembershipEventArgs { UserName = "Anna Berger", GroupName = "Support", Action = GroupAction.Add }, true);

            Assert.True(Eventually(() => PbxGroup("Support").MembershipEntryCollection.ContainsObjectByPrimaryKey(2, 3)));
            // The companion logged-off group is expected not to hold the entry keyed (2, 5).
            Assert.False(PbxGroup("Support (logged off)").MembershipEntryCollection.ContainsObjectByPrimaryKey(2, 5));
            // The PBX's notification brings the new member back into the program's group table.
            Assert.True(Eventually(() => ((ListEx<string>)GroupInfo.GetGroupProperty("Support", GroupType.Normal, "Members", new ListEx<string>())).Contains("Anna Berger")));
        }
    }
}
