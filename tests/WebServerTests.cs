/*
 * Drives the program's web server over HTTP as a browser would, with basic authentication. A
 * static constructor runs once, before any test: it copies the Html pages under
 * Application.StartupPath, runs the program's Init calls and waits for global authentication.
 * xUnit builds a new instance for each test, which sets a Standard license that Dispose sets back
 * to Invalid. Tests call pages through Get and Actions.html through Action. They check results
 * through the program's info classes, polling with Eventually where a change arrives later. Tests
 * that alter users or devices restore them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using IpPbxSrv;
using PriviTro.ExternalDevicesInterop;
using PlugInInterface.Enums;
using Xunit;

namespace PriviTro.Tests
{
    /// <summary>
    /// The web server at port 81 as a browser uses it; Anna Berger (password anna-201) is in the
    /// stand-in PBX's group Call Queue Administrators, so the pages need her password.
    /// </summary>
    public class WebServerTests : IDisposable
    {
        // The program's start up to the web server, whose pages lie in Html beside the program.
        static WebServerTests()
        {
            foreach (var File in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Html"), "*", SearchOption.AllDirectories))
            {
                // The relative path is the source path minus the base Html folder and its
                // separator (the +1). For example, base\Html\Css\Main.css becomes
                // StartupPath\Html\Css\Main.css.
                var Target = Path.Combine(Application.StartupPath, "Html", File.Substring(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Html").Length + 1));
                // File.Copy throws when the target folder is missing, so nested folders are
                // created first.
                Directory.CreateDirectory(Path.GetDirectoryName(Target));
                // Overwriting lets a later run replace the pages copied by an earlier one.
                System.IO.File.Copy(File, Target, true);
            }
            // These Init calls run once per process, in this order, before the first test sends a
            // request.
            Database.Init();
            QueueInfo.Init();
            ExternalDevicesInterop.PlugInInfo.Init();
            CDSInfo.Init();
            GroupInfo.Init();
            WebServer.Init();
            // Polls for up to about 15 seconds. The result is not checked here, but the tests that
            // expect 401 rely on authentication being on.
            Eventually(() => SecurityInfo.GlobalAuthenticationEnabled);
        }

        /// <summary>
        /// The queue that the call placed on 301 in
        /// AWaitingCallShowsOnTheQueuesCallsPageAndIsPickedUp is found in.
        /// </summary>
        const string SupportQueue = "8d3c1f4e-0000-4000-8000-000000000301";

        public WebServerTests()
        {
            // Each test starts with Standard mode and no extra licensed queues.
            LicenseInfo.BaseMode = LicenseType.Standard;
            LicenseInfo.BaseLicensedQueues = 0;
        }

        public void Dispose() => LicenseInfo.BaseMode = LicenseType.Invalid;

        /// <summary>
        /// Tries the condition up to 150 times, 100 ms apart. It returns one last evaluation, so a
        /// change that lands during the final sleep still counts.
        /// </summary>
        static bool Eventually(Func<bool> Condition)
        {
            for (int i = 0; i < 150 && !Condition(); i++)
                Thread.Sleep(100);
            return Condition();
        }

        /// <summary>The page's status code and text, fetched with the user's password.</summary>
        static (HttpStatusCode Status, string Text) Get(string PathAndQuery, string Password = "anna-201", string User = "Anna Berger", string UserAgent = "Mozilla/5.0")
        {
            // WebServer.Port is the port the server actually listens on, so the requests need no
            // fixed port.
            var Request = (HttpWebRequest)WebRequest.Create($"http://localhost:{WebServer.Port}{PathAndQuery}");
            Request.UserAgent = UserAgent;
            // A null password sends no Authorization header. Tests use this to expect 401, or to
            // test the OwnName route.
            if (Password != null)
                Request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(User + ":" + Password));
            try
            {
                using (var Response = (HttpWebResponse)Request.GetResponse())
                    return (Response.StatusCode, new StreamReader(Response.GetResponseStream()).ReadToEnd());
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse Response)
            {
                // An error status such as 401 or 404 makes GetResponse throw. This returns that
                // status with empty text instead; a WebException without a response still
                // propagates.
                return (Response.StatusCode, string.Empty);
            }
        }

        /// <summary>
        /// Returns only the text, so a refused request shows up as an empty string rather than a
        /// status.
        /// </summary>
        static string Action(string Parameters) => Get("/QueueController/Actions.html?Action=" + Parameters).Text;

        [Fact]
        public void TheIndexAndTheQueueListNeedAnAdministratorsPassword()
        {
            var Index = Get("/");
            Assert.Equal(HttpStatusCode.OK, Index.Status);
            Assert.Contains("<a href=\"/QueueList.html\">", Index.Text);
            // Fails if the sequence {< appears anywhere in the served index text.
            Assert.DoesNotContain("{<", Index.Text);
            var Queues = Get("/QueueList.html");
            Assert.Contains("<table id=\"QueueList\">", Queues.Text);
            Assert.Contains("Support", Queues.Text);
            // A wrong password gets 401, the same as a request without credentials.
            Assert.Equal(HttpStatusCode.Unauthorized, Get("/QueueList.html", "wrong").Status);
            Assert.Equal(HttpStatusCode.Unauthorized, Get("/", null).Status);
            // A path that climbs above the page folder must not serve schema.sql; the answer is
            // 404.
            Assert.Equal(HttpStatusCode.NotFound, Get("/../schema.sql").Status);
        }

        [Fact]
        public void AnAgentLogsOnWithHisPasswordAndTheGroupsAreListedAsJson()
        {
            // Ben Carter is in no administrators' group, only an agent of Sales (sorted).
            Assert.Equal(HttpStatusCode.OK, Get("/", "ben-202", "Ben Carter").Status);
            // A wrong password is refused for an agent as it is for an administrator.
            Assert.Equal(HttpStatusCode.Unauthorized, Get("/", "wrong", "Ben Carter").Status);
            // The group list is served as JSON to a plain agent, and it names groups beyond those
            // he belongs to.
            var Groups = Get("/Javascripts/JSON/GroupList.json", "ben-202", "Ben Carter").Text;
            Assert.Contains("\"Name\":\"Sales\"", Groups);
            Assert.Contains("\"Name\":\"Support\"", Groups);
        }

        [Fact]
        public void AClientNamingItsOwnUserIsLetInOnlyForAUserOfAProfile()
        {
            // With no Authorization header, a client that names its own user through OwnName is
            // let in. Here that is Ben Carter, a user of a profile.
            Assert.Equal(HttpStatusCode.OK, Get("/?OwnName=Ben%20Carter", null, UserAgent: "Teams/1.0").Status);
            // Queue Sales is a PBX user, but of no access profile.
            Assert.Equal(HttpStatusCode.Unauthorized, Get("/?OwnName=Queue%20Sales", null, UserAgent: "Teams/1.0").Status);
        }

        [Fact]
        public void TheAgentsPageEncodesTheParametersAndTheTextsItPutsIntoItsLinks()
        {
            // Default forwarding to 202 makes the page show a tel: link and the redirected text.
            UserInfo.SetUserProperty("David Evans", "IsDefaultForwarding", true);
            UserInfo.SetUserProperty("David Evans", "DefaultForwardingNumber", "202");
            // The ampersand and double quotes test that the free text is HTML-encoded.
            UserInfo.SetFreeStatusText("David Evans", "Lunch & \"back\" at 2");
            try
            {
                // The apostrophe after 1 must come back percent-encoded as %27 in the page's
                // links, not as it was sent.
                var Page = Get("/QueueMembers.html?QueueMembersLogging:Everyone=1'&MemberAddFreeStatusText=1").Text;
                Assert.Contains("&Logging=1%27&Administrative=0'", Page);
                Assert.Contains("Lunch &amp; &quot;back&quot; at 2", Page);
                // The raw quoted text must not appear anywhere; only its encoded form may.
                Assert.DoesNotContain("\"back\"", Page);
                Assert.Contains("<a href=\"tel:202\" title=\"", Page);
                Assert.Contains("Redirected...</a>", Page);
            }
            finally
            {
                // The user data is shared with the other tests, so the forwarding and the text are
                // cleared even when an assert fails.
                UserInfo.SetUserProperty("David Evans", "IsDefaultForwarding", false);
                UserInfo.SetFreeStatusText("David Evans", string.Empty);
            }
        }

        [Fact]
        public void TheDevicesPageShowsTheDevicesReadBackFromTheirFile()
        {
            DeviceInfo.SetDeviceProperties("IFTTT", "Trigger", "http://localhost:9/trigger", "read-back", new Dictionary<string, string> { { "Name", "Read back" } });
            // The device is found by the ID it was given. Its row supplies the table and the Key
            // used for clean-up.
            DeviceInfo.TryGetDeviceByQuery("ID = 'read-back'", out var Device);
            var (Devices, Key) = (Device.Table, (int)Device["Key"]);
            // A copy taken before the test, merged back in the finally block.
            var Kept = Devices.Copy();
            var File = Path.Combine(Application.StartupPath, "Config", "Devices", "Devices.xml");
            try
            {
                // The file as DeviceInfo saves it: without the live objects and the reachability.
                var Saved = Devices.Copy();
                foreach (var Column in new[] { "MasterObject", "SlaveObject", "Reachable" })
                    Saved.Columns.Remove(Column);
                Saved.WriteXml(File);
                // Clearing the table before DeviceInfo.Init means the page can only show the
                // device if Init read it back from the file.
                Devices.Clear();
                DeviceInfo.Init();
                var Page = Get("/DevicesList.html");
                Assert.Equal(HttpStatusCode.OK, Page.Status);
                Assert.Contains("<td>Read back</td>", Page.Text);
            }
            finally
            {
                // Removes the written file, restores the earlier rows, then deletes the test
                // device by its Key.
                System.IO.File.Delete(File);
                Devices.Clear();
                Devices.Merge(Kept);
                DeviceInfo.DeleteDevice(Key);
            }
        }

        [Fact]
        public void AWaitingCallShowsOnTheQueuesCallsPageAndIsPickedUp()
        {
            // A random suffix keeps this caller apart from calls left over from other runs.
            var Caller = "+49231555" + new Random().Next(100000, 999999);
            var Request = new PBXCallRequest { CallerNumber = Caller, CallerName = "Max Example", CalledNumber = "301", HangUpAfter = 20 };
            foreach (var Parameter in new[] { ("HoldTime", "1"), ("AnnouncementWelcome", "0"), ("PlayWelcomeBeforeConnect", "0"), ("ForwardingDestination", "204") })
                Request.Parameters[Parameter.Item1] = Parameter.Item2;
            // PlaceCall returns only when the call is over, so it runs on a task while the test
            // watches the page.
            var Running = Task.Run(() => PBXScriptHost.PlaceCall(Request));
            Assert.True(Eventually(() => Get("/QueueCalls.html?QueueID=" + SupportQueue).Text.Contains(Caller)));
            // The caller number holds only + and digits, so it can be quoted in the filter as it
            // is.
            var CallID = (string)QueueInfo.GetCalls(SupportQueue, QueueCallType.Queued, $"CallerNumber = '{Caller}'", "", "", "").Rows[0]["CallID"];
            Assert.Equal("OK", Action($"Pickup&QueueID={SupportQueue}&CallID={CallID}&PickupDestination=201"));
            // Running.Result waits for the call to finish. The call's course must record the
            // pickup by Anna Berger at 201.
            Assert.Contains(Running.Result.Course, Line => Line.Contains("Anna Berger (201) answers"));
        }

        [Fact]
        public void AnAgentIsLoggedOnAndOffAQueueGroupThroughTheActions()
        {
            Assert.Equal("OK", Action("AddUserToGroup&UserName=Clara Diaz&GroupName=Sales"));
            // Membership changes arrive later, so both checks poll with Eventually.
            Assert.True(Eventually(() => GroupInfo.TryGetGroupMembersFromGroupName("Sales", out var Members) && Members.ContainsKey("Clara Diaz")));
            Assert.Equal("OK", Action("RemoveUserFromGroup&UserName=Clara Diaz&GroupName=Sales"));
            Assert.True(Eventually(() => GroupInfo.TryGetGroupMembersFromGroupName("Sales", out var Members) && !Members.ContainsKey("Clara Diaz")));
            // Without GroupName the action answers MissingParameter instead of OK.
            Assert.Equal("MissingParameter", Action("AddUserToGroup&UserName=Clara Diaz"));
        }

        [Fact]
        public void AQueueIsCreatedEditedClosedAndDeletedThroughTheActions()
        {
            var Queue = Guid.NewGuid().ToString();
            // A new queue ID answers Created, whereas the later actions on it answer OK.
            Assert.Equal("Created", Action($"CreateDefaultQueue&QueueID={Queue}&QueueName=Web"));
            Assert.Equal("OK", Action($"EditDefaultQueue&QueueID={Queue}&QueueName=Web queue"));
            Assert.Equal("Web queue", QueueInfo.GetQueueProperty(Queue, "Name", ""));
            Assert.Equal("OK", Action($"CloseQueue&QueueID={Queue}"));
            // A closed queue stays in the list; its name is followed by " (".
            Assert.Contains("Web queue (", Get("/QueueList.html").Text);
            Assert.Equal("OK", Action($"DeleteQueue&QueueID={Queue}"));
            Assert.DoesNotContain("Web queue", Get("/QueueList.html").Text);
        }

        [Fact]
        public void AHolidaySetThroughTheActionsIsAnsweredByIsHoliday()
        {
            var Queue = Guid.NewGuid().ToString("N");
            // Milliseconds since 1970 in UTC, the form StartDateInMs and EndDateInMs take.
            var Now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            // The holiday runs from an hour before now to an hour after, so IsHoliday is true at
            // once.
            Assert.Equal("OK", Action($"SetHolidayAttributes&ID=0&QueueID={Queue}&Scope=Queue&StartDateInMs={Now - 3600000}&EndDateInMs={Now + 3600000}"));
            // The answer is the JSON text of the result, as a JSON string.
            Assert.Contains("\\\"result\\\":\\\"True\\\"", Action($"IsHoliday&QueueID={Queue}"));
            // The holiday's ID is looked up by its new queue ID, which no other holiday has.
            Assert.Equal("OK", Action($"DeleteHoliday&ID={HolidayInfo.GetHolidays($"QueueID = '{Queue}'", "", "").Rows[0]["ID"]}"));
            Assert.Contains("\\\"result\\\":\\\"False\\\"", Action($"IsHoliday&QueueID={Queue}"));
        }

        [Fact]
        public void ARemoteServerAtThisServerAnswersWithTheUsersData()
        {
            // A remote server that is this program's own web server, with a 5000 timeout.
            var Server = new RemoteServer { Name = $"localhost:{WebServer.Port}", Timeout = 5000 };
            Assert.True(RemoteInfo.TryGetRemoteUserInfo(Server, "202", out var Users));
            Assert.Equal("Ben Carter", Users.Rows[0]["Name"]);
            Assert.True(RemoteInfo.TryGetRemoteGroupInfo(Server, "Support", out var Groups));
            Assert.Contains("Ben Carter", RemoteInfo.GetRemoteGroupMembersFromGroupName(Server, "Support").Keys);
            // A number that no user has, such as 299, makes the lookup return false.
            Assert.False(RemoteInfo.TryGetRemoteUserInfo(Server, "299", out _));
        }
    }
}
