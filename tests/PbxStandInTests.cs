using System;
using System.Linq;
using System.Threading;
using SWConfigDataClientLib;
using SWConfigDataClientLib.Data;
using SWConfigDataClientLib.DBContentChangeManagement;
using SWConfigDataClientLib.Proxies.Groups;
using Xunit;

namespace PriviTro.Tests
{
    public class PbxStandInTests
    {
        // CDSCache refreshes its groups and members when the PBX notifies a "Membership" change.
        [Fact]
        public void UpdatingAGroupsMembersNotifiesMembershipWithTheGroupsID()
        {
            using (var Manager = new LibManager(true) { WSBaseUrl = "localhost" })
            using (var Received = new ManualResetEventSlim())
            {
                DBChangeEventArgs Change = null;
                var Interest = new ChangeInterest();
                Interest.SetTableOfInterest("Membership");
                Interest.TableChanged += (Sender, e) => { Change = e; Received.Set(); };
                Manager.AddInterest(Interest);

                var Groups = Manager.GetGroupEnum();
                Groups.ExecuteNameFilter("Sales", new OrderByList());
                var Sales = Groups.PrimaryCollection.GetEntryFromLocalCollectionByName("Sales");
                Sales.MembershipEntryCollection.Add(new MembershipEntry { UserID = 4, GroupID = Sales.GroupID, Position = 2 });
                Sales.Update(true);

                Assert.True(Received.Wait(5000));
                Assert.Equal("Membership", Change.SubTableNameChanged);
                Assert.Equal(Sales.GroupID, Change.EntryID);
                Assert.False(Change.Deleted);
                Groups.ExecuteNameFilter("Sales", new OrderByList());
                Assert.True(Groups.PrimaryCollection.Single().MembershipEntryCollection.ContainsObjectByPrimaryKey(4, Sales.GroupID));
            }
        }

        // The web server's login checks user name and password against the PBX.
        [Fact]
        public void CredentialsAreCheckedAgainstThePbxsUsers()
        {
            Assert.Equal(IpPbx.Configuration.Model.Info.UserCredentialsAuthenticationResultType.Success, LibManager.VerifyCredentials("localhost", "Anna Berger", "anna-201").ResultType);
            Assert.Equal(IpPbx.Configuration.Model.Info.UserCredentialsAuthenticationResultType.WrongPassword, LibManager.VerifyCredentials("localhost", "Anna Berger", "wrong").ResultType);
        }
    }
}
