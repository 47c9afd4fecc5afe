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
            Directory.CreateDirectory(Path.Combine(Application.StartupPath, "Plugins"));
            foreach (var File in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins")))
                System.IO.File.Copy(File, Path.Combine(Application.StartupPath, "Plugins", Path.GetFileName(File)), true);
            Database.Init();
            QueueInfo.Init();
            PlugInInfo.Init();
            CDSInfo.Init();
            GroupInfo.Init();
            DeviceInfo.Init();
        }

        readonly HttpListener Listener = new HttpListener();
        readonly string Url = $"http://localhost:{new Random().Next(20000, 30000)}/";
        readonly List<string> Received = new List<string>();

        public DeviceTests()
        {
            Listener.Prefixes.Add(Url);
        }

        public void Dispose()
        {
            Listener.Close();
            LicenseInfo.BaseMode = LicenseType.Invalid;
        }

        static bool Eventually(Func<bool> Condition)
        {
            for (int i = 0; i < 150 && !Condition(); i++)
                Thread.Sleep(100);
            return Condition();
        }

        /// <summary>A local page that answers every request with the text and records the bodies it gets.</summary>
        void Serve(string Answer)
        {
            Listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var Context = Listener.GetContext();
                        lock (Received)
                            Received.Add(new StreamReader(Context.Request.InputStream).ReadToEnd());
                        var Bytes = Encoding.UTF8.GetBytes(Answer);
                        Context.Response.OutputStream.Write(Bytes, 0, Bytes.Length);
                        Context.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        static string LightColor(string Name)
        {
            DeviceInfo.TryGetDeviceByQuery("Vendor = 'PhilipsHue' AND Type = 'Bridge' AND Host = 'localhost'", out var Bridge);
            var Client = new LocalHueClient("localhost");
            Client.Initialize((string)Bridge["Token"]);
            return Client.GetLightsAsync().Result.Single(Light => Light.Name == Name).ToHex();
        }

        [Fact]
        public void AnAgentsHueLightTakesTheColourOfTheAgentsState()
        {
            Assert.NotEqual(RESULT.NotOK, DeviceInfo.RegisterNewBridge("PhilipsHue", "localhost"));
            Assert.True(Eventually(() => DeviceInfo.TryGetDeviceByQuery("Type = 'Light' AND AssociatedUserName = 'Ben Carter'", out _)));
            UserInfo.SetUserProperty("Ben Carter", "State", UserStateEx.UserStateSpeakingExternal);
            Assert.True(Eventually(() => LightColor("Ben Carter") == "FF0000"));
            UserInfo.SetUserProperty("Ben Carter", "State", UserStateEx.UserStateLoggedOn);
            Assert.True(Eventually(() => LightColor("Ben Carter") == "00FF00"));
            UserInfo.SetUserProperty("Ben Carter", "State", UserStateEx.UserStateLoggedOff);
            Assert.True(Eventually(() => LightColor("Ben Carter") == "000000"));
        }

        [Fact]
        public void ATriggerIsSentTheQueueFiguresWhenItsFilterMatches()
        {
            LicenseInfo.BaseMode = LicenseType.Standard;
            var Queue = Guid.NewGuid().ToString("N");
            QueueInfo.CreateQueue(Queue, "Trigger queue", "", "", "", 10, false, false, new Dictionary<string, string>());
            QueueInfo.AddCallToQueue(Queue, "c1", "0", new Dictionary<string, string>(), out _);
            Serve("Congratulations");
            Assert.Equal(RESULT.Created, DeviceInfo.SetDeviceProperties("IFTTT", "Trigger", Url + "trigger", Queue, new Dictionary<string, string> { { "Name", Queue }, { "AssociatedQueueID", Queue } }));
            Globals.UpdateWebSitesThreadEvent.Set();
            Assert.True(Eventually(() => { lock (Received) return Received.Any(Body => Body.Contains("\"value1\":1")); }));

            DeviceInfo.TryGetDeviceByQuery($"Name = '{Queue}'", out var Device);
            DeviceInfo.SetDeviceProperties((int)Device["Key"], new Dictionary<string, string> { { "Filter", "CountWaiting >= 2" } });
            var Args = new Dictionary<string, string> { { "Key", Device["Key"].ToString() } };
            lock (Received) Received.Clear();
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
            System.IO.File.WriteAllText(File, "BEGIN:VCALENDAR\r\nBEGIN:VEVENT\r\nUID:a\r\nDTSTART;VALUE=DATE:20271224\r\nSUMMARY:Christmas Eve\r\nEND:VEVENT\r\n" +
                "BEGIN:VEVENT\r\nUID:b\r\nDTSTART;VALUE=DATE:20271231\r\nSUMMARY:New Year's Eve\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n");
            Serve(System.IO.File.ReadAllText(File));
            DeviceInfo.SetDeviceProperties("Other", "External-Calendar", Url + "holidays.ics", "", new Dictionary<string, string> { { "Name", "Holidays" }, { "Token", Token } });
            Globals.UpdateCalendarsThreadEvent.Set();
            Assert.True(Eventually(() => HolidayInfo.GetHolidays($"Source = '{Token}'", "", "").Rows.Count == 2));
            DeviceInfo.TryGetDeviceByQuery($"Token = '{Token}'", out var Device);
            Assert.True(Eventually(() => (TriState)Device["Reachable"] == TriState.True));
            DeviceInfo.DeleteDevice((int)Device["Key"]);
            foreach (DataRow Holiday in HolidayInfo.GetHolidays($"Source = '{Token}'", "", "").Rows)
                HolidayInfo.DeleteHoliday((int)Holiday["ID"]);
        }

        [Fact]
        public void ThePlugInOfAPbxDeviceRegistersAndReceivesAGroupLogOn()
        {
            var Token = Guid.NewGuid();
            Assert.Equal(RESULT.Created, DeviceInfo.SetDeviceProperties("Other", "Pbx", $"pbx-{Token}.example.com", "", new Dictionary<string, string> { { "Token", Token.ToString() }, { "Name", "Second PBX" } }));
            Globals.UpdateExternalDevicesThreadEvent.Set();
            Assert.True(Eventually(() => PlugInInfo.PbxPlugIns.ContainsKey(Token)));
            var PlugIn = PlugInInfo.PbxPlugIns[Token];
            Assert.True(UserInfo.ContainsUserName("Frida Gerber", PlugIn));

            var Groups = (Dictionary<string, List<string>>)PlugIn.Pbx.GetType().GetField("Groups").GetValue(PlugIn.Pbx);
            GroupInfo.Groups_Changed(new MembershipEventArgs { GroupName = "Sales", Action = GroupAction.CreateVirtual, PlugIn = PlugIn }, true);
            Assert.True(Eventually(() => GroupInfo.GetGroups($"VirtualIdentifier = '{Token}'").Rows.Count == 1));
            GroupInfo.Groups_Changed(new MembershipEventArgs { GroupName = "Sales", UserName = "Frida Gerber", Action = GroupAction.AddVirtual, PlugIn = PlugIn }, true);
            Assert.True(Eventually(() => { lock (Groups) return Groups.TryGetValue("Sales", out var Members) && Members.Contains("Frida Gerber"); }));
            DeviceInfo.TryGetDeviceByQuery($"Token = '{Token}'", out var Device);
            DeviceInfo.DeleteDevice((int)Device["Key"]);
            Assert.False(PlugInInfo.PbxPlugIns.ContainsKey(Token));
        }
    }
}
