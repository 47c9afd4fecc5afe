/*
 * Runs end-to-end tests of the device workers. Each test creates or changes a device row and wakes
 * the matching worker through its Globals event. It then polls with Eventually until the worker's
 * result shows up in device rows, light colours, holidays, conference rooms, plug-ins or
 * announcement files. The static constructor prepares the Plugins folder and initialises the
 * subsystems once for the class. Each instance owns an HTTP listener on a random port, so Serve
 * can answer the worker's web requests. Licence modes and the Google credential are static, so
 * Dispose resets them after every test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using SWConfigDataClientLib.Proxies.Files;
using PriviTro.ExternalDevicesInterop;
using Q42.HueApi;
using Q42.HueApi.ColorConverters.HSB;
using Xunit;

namespace PriviTro.Tests
{
    public class DeviceTests : IDisposable
    {
        // The program's start up to the devices, whose workers then run; the stand-in plug-in lies
        // in Plugins beside the program.
        static DeviceTests()
        {
            // The folder must exist before File.Copy can write into it. Overwrite is true so a
            // rerun replaces copies left by an earlier run.
            Directory.CreateDirectory(Path.Combine(Application.StartupPath, "Plugins"));
            // The plug-ins sit beside the test assembly (BaseDirectory), but the program looks
            // under Application.StartupPath, which under a test runner can be the runner's folder.
            foreach (var File in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins")))
                System.IO.File.Copy(File, Path.Combine(Application.StartupPath, "Plugins", Path.GetFileName(File)), true);
            Database.Init();
            QueueInfo.Init();
            PlugInInfo.Init();
            CDSInfo.Init();
            GroupInfo.Init();
            DeviceInfo.Init();
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own listener, port and
        /// Received list.
        /// </summary>
        readonly HttpListener Listener = new HttpListener();
        /// <summary>
        /// Random.Next excludes its upper bound, so the port lies between 20000 and 29999; nothing
        /// checks that it is free.
        /// </summary>
        readonly string Url = $"http://localhost:{new Random().Next(20000, 30000)}/";
        /// <summary>
        /// The Serve thread adds to this list while the test reads it, so every access locks it.
        /// </summary>
        readonly List<string> Received = new List<string>();

        public DeviceTests()
        {
            // The prefix is only registered here; Serve starts listening, so a test that never
            // serves never binds the port.
            Listener.Prefixes.Add(Url);
        }

        public void Dispose()
        {
            // Closing the listener makes the blocked GetContext in Serve throw, and its empty
            // catch then ends the thread.
            Listener.Close();
            // These licence modes and the credential are static and set by some tests, so they go
            // back to invalid and null to keep later tests from inheriting them.
            LicenseInfo.BaseMode = LicenseType.Invalid;
            LicenseInfo.OptionConferenceMode = LicenseType.Invalid;
            LicenseInfo.OptionGoogleAPIServicesMode = LicenseType.Invalid;
            GoogleInterop.Credential = null;
        }

        static bool Eventually(Func<bool> Condition)
        {
            // Checks up to 150 times with 100 ms pauses, about 15 s in all, and stops at the first
            // success. The final call decides the result, so a condition that is already true at
            // once is evaluated twice and must not change state.
            for (int i = 0; i < 150 && !Condition(); i++)
                Thread.Sleep(100);
            return Condition();
        }

        /// <summary>A local page that answers every request with the text and records the bodies it gets.</summary>
        void Serve(string Answer)
        {
            // Start throws if called twice on one listener, so each test can call Serve only once.
            Listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // GetContext blocks until a request arrives, and every request gets the
                        // same answer whatever its path.
                        var Context = Listener.GetContext();
                        lock (Received)
                            Received.Add(new StreamReader(Context.Request.InputStream).ReadToEnd());
                        var Bytes = Encoding.UTF8.GetBytes(Answer);
                        Context.Response.OutputStream.Write(Bytes, 0, Bytes.Length);
                        // Closing the response sends it; without this the worker's request would
                        // wait for the body to end.
                        Context.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        static string LightColor(string Name)
        {
            // Reads the bridge's Token from its device row and uses it as the API key of a fresh
            // client. Single throws unless exactly one light has the given name.
            DeviceInfo.TryGetDeviceByQuery("Vendor = 'PhilipsHue' AND Type = 'Bridge' AND Host = 'localhost'", out var Bridge);
            var Client = new LocalHueClient("localhost");
            Client.Initialize((string)Bridge["Token"]);
            return Client.GetLightsAsync().Result.Single(Light => Light.Name == Name).ToHex();
        }

        [Fact]
        public void AnAgentsHueLightTakesTheColourOfTheAgentsState()
        {
            // Any result other than NotOK counts as success here.
            Assert.NotEqual(RESULT.NotOK, DeviceInfo.RegisterNewBridge("PhilipsHue", "localhost"));
            // Setting the user's state only makes sense once the bridge's worker has created a
            // light device associated with that user.
            Assert.True(Eventually(() => DeviceInfo.TryGetDeviceByQuery("Type = 'Light' AND AssociatedUserName = 'Ben Carter'", out _)));
            UserInfo.SetUserProperty("Ben Carter", "State", UserStateEx.UserStateSpeakingExternal);
            // Each state change must eventually show as the light's hex colour: FF0000 while
            // speaking externally, 00FF00 when logged on, 000000 when logged off.
            Assert.True(Eventually(() => LightColor("Ben Carter") == "FF0000"));
            UserInfo.SetUserProperty("Ben Carter", "State", UserStateEx.UserStateLoggedOn);
            Assert.True(Eventually(() => LightColor("Ben Carter") == "00FF00"));
            UserInfo.SetUserProperty("Ben Carter", "State", UserStateEx.UserStateLoggedOff);
            Assert.True(Eventually(() => LightColor("Ben Carter") == "000000"));
        }

        [Fact]
        public void ATriggerIsSentTheQueueFiguresWhenItsFilterMatches()
        {
            // The trigger worker needs the base licence.
            LicenseInfo.BaseMode = LicenseType.Standard;
            var Queue = Guid.NewGuid().ToString("N");
            QueueInfo.CreateQueue(Queue, "Trigger queue", "", "", "", 10, false, false, new Dictionary<string, string>());
            // One waiting call, so the figure sent should be 1.
            QueueInfo.AddCallToQueue(Queue, "c1", "0", new Dictionary<string, string>(), out _);
            Serve("Congratulations");
            // A new device returns Created. Its ID and its AssociatedQueueID are both the queue,
            // which ties the trigger to that queue's counts.
            Assert.Equal(RESULT.Created, DeviceInfo.SetDeviceProperties("IFTTT", "Trigger", Url + "trigger", Queue, new Dictionary<string, string> { { "Name", Queue }, { "AssociatedQueueID", Queue } }));
            Globals.UpdateWebSitesThreadEvent.Set();
            // The posted body must carry "value1":1, the one waiting call.
            Assert.True(Eventually(() => { lock (Received) return Received.Any(Body => Body.Contains("\"value1\":1")); }));

            DeviceInfo.TryGetDeviceByQuery($"Name = '{Queue}'", out var Device);
            // The filter CountWaiting >= 2 cannot match while only one call waits.
            DeviceInfo.SetDeviceProperties((int)Device["Key"], new Dictionary<string, string> { { "Filter", "CountWaiting >= 2" } });
            var Args = new Dictionary<string, string> { { "Key", Device["Key"].ToString() } };
            lock (Received) Received.Clear();
            // With the last argument false and the filter failing, the result is empty. With true
            // (124) the page's answer comes back anyway.
            Assert.Equal(RESULT.OK, WebServer.ExecuteWebRequest(Args, out _, out var Result, out _, false));
            Assert.Equal("", Result);
            Assert.Equal(RESULT.OK, WebServer.ExecuteWebRequest(Args, out _, out Result, out _, true));
            Assert.Equal("Congratulations", Result);
            DeviceInfo.DeleteDevice((int)Device["Key"]);
            QueueInfo.DeleteQueue(Queue, new Dictionary<string, string>());
        }

        [Fact]
        public void AnICalendarDeviceBecomesHolidays()
        {
            var Token = Guid.NewGuid().ToString("N");
            var File = Path.GetTempFileName();
            // Two events, so the import below should yield exactly two holidays.
            System.IO.File.WriteAllText(File, "BEGIN:VCALENDAR\r\nBEGIN:VEVENT\r\nUID:a\r\nDTSTART;VALUE=DATE:20271224\r\nSUMMARY:Christmas Eve\r\nEND:VEVENT\r\n" +
                "BEGIN:VEVENT\r\nUID:b\r\nDTSTART;VALUE=DATE:20271231\r\nSUMMARY:New Year's Eve\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n");
            Serve(System.IO.File.ReadAllText(File));
            DeviceInfo.SetDeviceProperties("Other", "External-Calendar", Url + "holidays.ics", "", new Dictionary<string, string> { { "Name", "Holidays" }, { "Token", Token } });
            Globals.UpdateCalendarsThreadEvent.Set();
            Assert.True(Eventually(() => HolidayInfo.GetHolidays($"Source = '{Token}'", "", "").Rows.Count == 2));
            DeviceInfo.TryGetDeviceByQuery($"Token = '{Token}'", out var Device);
            // The condition rereads the one DataRow fetched above, so it relies on the worker
            // updating that row in place.
            Assert.True(Eventually(() => (TriState)Device["Reachable"] == TriState.True));
            DeviceInfo.DeleteDevice((int)Device["Key"]);
            foreach (DataRow Holiday in HolidayInfo.GetHolidays($"Source = '{Token}'", "", "").Rows)
                HolidayInfo.DeleteHoliday((int)Holiday["ID"]);
        }

        [Fact]
        public void ThePlugInOfAPbxDeviceRegistersAndReceivesAGroupLogOn()
        {
            var Token = Guid.NewGuid();
            // The host name embeds the token so this PBX device is unique to the run.
            Assert.Equal(RESULT.Created, DeviceInfo.SetDeviceProperties("Other", "Pbx", $"pbx-{Token}.example.com", "", new Dictionary<string, string> { { "Token", Token.ToString() }, { "Name", "Second PBX" } }));
            Globals.UpdateExternalDevicesThreadEvent.Set();
            // The external-devices worker loads the plug-in from the Plugins folder and files it
            // under the device's Token.
            Assert.True(Eventually(() => PlugInInfo.PbxPlugIns.ContainsKey(Token)));
            var PlugIn = PlugInInfo.PbxPlugIns[Token];
            Assert.True(UserInfo.ContainsUserName("Frida Gerber", PlugIn));

            // Reads the plug-in's public Groups field through reflection; the test locks it below
            // while checking membership.
            var Groups = (Dictionary<string, List<string>>)PlugIn.Pbx.GetType().GetField("Groups").GetValue(PlugIn.Pbx);
            GroupInfo.Groups_Changed(new MembershipEventArgs { GroupName = "Sales", Action = GroupAction.CreateVirtual, PlugIn = PlugIn }, true);
            // Creating the virtual group must set its VirtualIdentifier to the plug-in's token
            // before a member is added.
            Assert.True(Eventually(() => (Guid)GroupInfo.GetGroupProperty("Sales", GroupType.Normal, "VirtualIdentifier", Guid.Empty, true, PlugIn) == Token));
            GroupInfo.Groups_Changed(new MembershipEventArgs { GroupName = "Sales", UserName = "Frida Gerber", Action = GroupAction.AddVirtual, PlugIn = PlugIn }, true);
            Assert.True(Eventually(() => { lock (Groups) return Groups.TryGetValue("Sales", out var Members) && Members.Contains("Frida Gerber"); }));
            DeviceInfo.TryGetDeviceByQuery($"Token = '{Token}'", out var Device);
            DeviceInfo.DeleteDevice((int)Device["Key"]);
            // Deleting the device unloads the plug-in and drops its users at once; these asserts
            // do not poll.
            Assert.False(PlugInInfo.PbxPlugIns.ContainsKey(Token));
            Assert.False(UserInfo.ContainsUserName("Frida Gerber", PlugIn));
        }

        static void ManageRoom(string Number, string Name, string SMTPAddress)
        {
            // The licence is set first, because setting IsManaged to 1 without the conference
            // option returns NotLicensed (see HolidayAndConferenceTests).
            LicenseInfo.OptionConferenceMode = LicenseType.Valid;
            ConferenceInfo.SetConferenceRoomProperty(Number, "Name", Name);
            ConferenceInfo.SetConferenceRoomProperty(Number, "SMTPAddress", SMTPAddress);
            ConferenceInfo.SetConferenceRoomProperty(Number, "IsManaged", "1");
        }

        /// <summary>Adds an Exchange server device and waits until its worker has handled the managed rooms.</summary>
        static DataRow ReadExchangeCalendars()
        {
            DeviceInfo.SetDeviceProperties("Microsoft", "Exchange-Server", "localhost", "", new Dictionary<string, string> { { "Name", "Exchange" }, { "UserName", "queuecontroller" }, { "Password", "secret" } });
            DeviceInfo.TryGetDeviceByQuery("Type = 'Exchange-Server'", out var Server);
            Globals.UpdateExchangeServersThreadEvent.Set();
            Assert.True(Eventually(() => !(bool)Server["Refresh"] && (TriState)Server["Reachable"] == TriState.True));
            return Server;
        }

        [Fact]
        public void TheNextMeetingWithAPinInAManagedRoomsExchangeCalendarReachesTheRoom()
        {
            ManageRoom("400", "Conference Room 400", "");
            ConferenceInfo.SetConferenceRoomProperty("401", "IsManaged", "0");
            var Server = ReadExchangeCalendars();

            Assert.Equal("room400@example.com", ConferenceInfo.GetConferenceRoomProperty("400", "SMTPAddress", ""));
            Assert.Equal("Product review", ConferenceInfo.GetConferenceRoomProperty("400", "NextConferenceSubject", ""));
            Assert.Equal("12345", ConferenceInfo.GetConferenceRoomProperty("400", "NextConferencePIN", ""));
            // The next meeting with a PIN starts tomorrow at 09:00 and lasts 90 minutes.
            Assert.Equal(DateTime.Today.AddDays(1).AddHours(9), ConferenceInfo.GetConferenceRoomProperty("400", "NextConferenceStartDate", DateTime.MinValue));
            Assert.Equal(TimeSpan.FromMinutes(90), ConferenceInfo.GetConferenceRoomProperty("400", "NextConferenceDuration", TimeSpan.Zero));
            var Attendees = (DictionaryEx<string, Contact>)ConferenceInfo.GetConferenceRoomProperty("400", "NextConferenceAttendees", null);
            // Keys are sorted before comparing, since the attendee dictionary's order is not
            // relied on.
            Assert.Equal(new[] { "anna.berger@example.com", "ben.carter@example.com", "guest@customer.example" }, Attendees.Keys.OrderBy(Key => Key));
            Assert.Equal(new[] { "+492315550201", "+491705550201" }, Attendees["anna.berger@example.com"].PhoneNumbers);
            Assert.Equal(ContactType.Required, Attendees["ben.carter@example.com"].Type);
            Assert.Equal(ContactType.External, Attendees["guest@customer.example"].Type);
            DeviceInfo.DeleteDevice((int)Server["Key"]);
        }

        // Only meetings with a PIN count (a listen-only one too); a calendar that is not shared and
        // a room that no name resolves are marked on the room's device.
        [Fact]
        public void ExchangeRoomsWithoutSharedCalendarOrMailboxAreMarked()
        {
            ManageRoom("400", "Conference Room 400", "room400@example.com");
            ManageRoom("401", "Conference Room 401", "");
            var Server = ReadExchangeCalendars();
            DeviceInfo.TryGetDeviceByQuery("Type = 'Exchange-Resource' AND Name = 'Conference Room 400'", out var Room);
            Assert.Equal("2 appointments", Room["Info"]);
            DeviceInfo.TryGetDeviceByQuery("Type = 'Exchange-Resource' AND Name = 'Conference Room 401'", out Room);
            Assert.Equal("access denied", Room["Info"]);
            Assert.Equal(TriState.False, (TriState)Room["Reachable"]);

            // Renaming room 401 and saving the server with no changes makes the next pass look up
            // the new name. The old resource must vanish and the new one carry 'unresolved'.
            ManageRoom("401", "Boardroom", "");
            DeviceInfo.SetDeviceProperties((int)Server["Key"], new Dictionary<string, string>());
            Globals.UpdateExchangeServersThreadEvent.Set();
            Assert.True(Eventually(() => DeviceInfo.TryGetDeviceByQuery("Type = 'Exchange-Resource' AND Name = 'Boardroom' AND Info = 'unresolved'", out _)));
            Assert.False(DeviceInfo.TryGetDeviceByQuery("Type = 'Exchange-Resource' AND Name = 'Conference Room 401'", out _));
            DeviceInfo.DeleteDevice((int)Server["Key"]);
            // Restores room 401's name and unmanaged state for other tests.
            ManageRoom("401", "401", "");
            ConferenceInfo.SetConferenceRoomProperty("401", "IsManaged", "0");
        }

        /// <summary>Lets the Google services worker run a pass with the module licensed and credentials at hand.</summary>
        static DataRow RunGoogleServices()
        {
            LicenseInfo.OptionGoogleAPIServicesMode = LicenseType.Valid;
            // Any access token passes; the worker only needs a credential to be present.
            GoogleInterop.Credential = Google.Apis.Auth.OAuth2.GoogleCredential.FromAccessToken("token");
            Globals.UpdateGoogleServicesThreadEvent.Set();
            // A non-empty Info on the translation service marks that a pass has run.
            Assert.True(Eventually(() => DeviceInfo.TryGetDeviceByQuery("Type = 'Translation-Service' AND Info <> ''", out _)));
            DeviceInfo.TryGetDeviceByQuery("Type = 'Text-To-Speech-Service'", out var Service);
            return Service;
        }

        static byte[] Announcement(string Name, out FileListEntry File, int Owner = 0)
        {
            // Single requires exactly one matching announcement for the owner; Owner 0 is the
            // default used for the samples.
            File = CDSInfo.FilesFacade.GetFileList(Name, FileScope.All, PreDefinedFileCategory.Announcements, Owner, true).Cast<FileListEntry>().Single();
            return CDSInfo.FilesFacade.GetIpPbxFileBuffer(File, false);
        }

        [Fact]
        public void EachGoogleVoiceSpeaksItsLanguagesSampleIntoAnAnnouncementFile()
        {
            var Service = RunGoogleServices();
            var Audio = Announcement("en-GB Sample (en-GB-Standard-B).wav", out var File);
            // Bytes 0 to 3 of a WAV file read "RIFF". In the 44-byte canonical header, bytes 40 to
            // 43 hold the data size.
            Assert.Equal("RIFF", Encoding.ASCII.GetString(Audio, 0, 4));
            // The data size is the description's length × 960 × 2; for a 30-character text that is
            // 30 × 960 × 2 = 57,600.
            Assert.Equal(File.Description.Length * 960 * 2, BitConverter.ToInt32(Audio, 40));
            Assert.StartsWith("Thank you", File.Description);
            Announcement("de-DE Sample (de-DE-Wavenet-B).wav", out var German);
            Announcement("fr-FR Sample (fr-FR-Standard-A).wav", out var French);
            // Counter3 must equal the de-DE plus en-GB sample lengths, and Counter4 those plus
            // fr-FR.
            Assert.Equal((double)German.Description.Length + File.Description.Length, Service["Counter3"]);
            Assert.Equal((double)German.Description.Length + File.Description.Length + French.Description.Length, Service["Counter4"]);
            Assert.Equal("5 voices", Service["Info"]);
            DeviceInfo.TryGetDeviceByQuery("Type = 'API-Services'", out var Master);
            // Cleanup removes the API-Services device found by type.
            DeviceInfo.DeleteDevice((int)Master["Key"]);
        }

        // A user's announcement in SSML at double speed is spoken at half the length per character
        // and stored as the user's file; one whose voice the service lacks is marked, the others go on.
        [Fact]
        public void GoogleAnnouncementsFollowTheirSpeedAndUserAndABadVoiceIsMarked()
        {
            var Service = RunGoogleServices();
            foreach (var Voice in new[] { "en-GB-Standard-B", "en-GB-Standard-Z" })
                DeviceInfo.SetDeviceProperties("Google", "Text-To-Speech-Announcement", "", Voice, new Dictionary<string, string> { { "Root", Service["Key"].ToString() }, { "Name", "Welcome " + Voice }, { "Voice", Voice }, { "LanguageCode", "en-GB" },
                    { "Announcement", "<speak>Welcome to Sales.</speak>" }, { "Speed", "200" }, { "AssociatedToUser", "1" }, { "AssociatedUserID", "3" } });
            Globals.UpdateGoogleServicesThreadEvent.Set();
            // The row exists already, since SetDeviceProperties ran synchronously. The poll waits
            // for the worker to mark it unreachable.
            DeviceInfo.TryGetDeviceByQuery("ID = 'en-GB-Standard-Z'", out var Broken);
            Assert.True(Eventually(() => (TriState)Broken["Reachable"] == TriState.False));
            var Audio = Announcement("en-GB Welcome en-GB-Standard-B.wav", out _, 3);
            // At speed 200 each character gets 480 instead of 960; the 17 characters between the
            // speak tags give 17 × 480 × 2 = 16,320.
            Assert.Equal("Welcome to Sales.".Length * 480 * 2, BitConverter.ToInt32(Audio, 40));
            DeviceInfo.TryGetDeviceByQuery("ID = 'en-GB-Standard-B'", out var Spoken);
            // A cleared Refresh shows the good voice was handled even though the other one failed.
            Assert.False((bool)Spoken["Refresh"]);
            DeviceInfo.TryGetDeviceByQuery("Type = 'API-Services'", out var Master);
            DeviceInfo.DeleteDevice((int)Master["Key"]);
        }
    }
}
