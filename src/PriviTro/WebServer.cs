using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Gurock.SmartInspect;
using Newtonsoft.Json;
using PlugInInterface.Enums;
using PriviTro.ExternalDevicesInterop;
using SharedExtensions;
using Trace;

namespace PriviTro
{
    /// <summary>
    /// The program's web server, an HttpListener on port 81. A request for a template (an .html,
    /// .htm, .inc or .json file under Html, one under Html\Custom taking its place) goes with its
    /// parameters to HtmlParser.GetPage: an action's answer is sent as it is, else each tag
    /// {&lt;Name&gt;} or {&lt;Name:Filter&gt;} of the template is replaced by its value (a tag
    /// {&lt;Set:Name:Value&gt;} sets a parameter and is dropped). Other files are sent as they are,
    /// /UserImage.img and .svg give a user's image, and the .xml calls of RemoteInfo are answered
    /// from UserInfo and GroupInfo. With members in the administrators' group, pages need a user
    /// of one of the access profiles (Basic authentication, see SecurityInfo); the .xml calls stay
    /// open. ExecuteWebRequest is its outbound side: the requests that the device workers and the
    /// pages send to wallboard servers, IFTTT-style triggers and the pages those name.
    /// </summary>
    public static partial class WebServer
    {
        public const int Port = 81;
        private static readonly Regex TagExpression = new Regex(@"\{<(?:(?<Set>Set):)?(?<Name>\w+)(?::(?<Filter>[^>]*))?>\}");
        private static readonly string[] TemplateExtensions = { ".html", ".htm", ".inc", ".json" };
        private static readonly string[] RemoteCalls = { "/GetRemoteUserInfo.xml", "/GetRemoteGroupInfo.xml", "/GetRemoteGroupMembersFromGroupName.xml", "/SetRemotePostProcessing.xml", "/SetRemoteLastActivity.xml", "/SetRemoteDeliveryAttempts.xml" };
        private static HttpListener Listener;

        public static void Init()
        {
            Tracing.WebServer.EnterThreadEx(Level.Message, "QueueController::WebServer:Init");
            SecurityInfo.Init();
            Listener = new HttpListener { AuthenticationSchemes = AuthenticationSchemes.Basic | AuthenticationSchemes.Anonymous };
            Listener.Prefixes.Add($"http://*:{Port}/");
            try
            {
                Listener.Start();
                new Thread(Listen) { IsBackground = true, Name = "WebServer" }.Start();
            }
            catch (Exception ex)
            {
                Tracing.WebServer.TryLogException("QueueController::WebServer:Init", ex);
            }
            Tracing.WebServer.LeaveThreadEx(Level.Message, "QueueController::WebServer:Init");
        }

        public static void Dispose() => Listener?.Close();

        private static void Listen()
        {
            while (Listener.IsListening)
                try
                {
                    var Context = Listener.GetContext();
                    ThreadPool.QueueUserWorkItem(State => Answer(Context));
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                }
        }

        private static void Answer(HttpListenerContext Context)
        {
            var Request = Context.Request;
            var Response = Context.Response;
            try
            {
                var Path = Uri.UnescapeDataString(Request.Url.AbsolutePath);
                if (Path.StartsWith("/QueueController/", StringComparison.OrdinalIgnoreCase))
                    Path = Path.Substring("/QueueController".Length);
                var PostData = Request.HasEntityBody ? new StreamReader(Request.InputStream, Request.ContentEncoding).ReadToEnd() : string.Empty;
                Tracing.WebServer.LogMessage("QueueController::WebServer:Answer:{0} {1} from {2}", Request.HttpMethod, Request.Url, Request.RemoteEndPoint);
                if (RemoteCalls.Contains(Path, StringComparer.OrdinalIgnoreCase))
                {
                    Reply(Response, "text/xml", Encoding.UTF8.GetBytes(AnswerRemoteCall(Path, (SerializableDictionary<string, string>)Encoding.UTF8.GetBytes(PostData).ToObject(typeof(SerializableDictionary<string, string>)))));
                    return;
                }

                var ParametersQuery = Request.QueryString.AllKeys.Where(Key => Key != null).ToDictionary(Key => Key, Key => Request.QueryString[Key], StringComparer.OrdinalIgnoreCase);
                var Query = new Dictionary<string, string>(ParametersQuery, StringComparer.OrdinalIgnoreCase);
                if ((Request.ContentType ?? string.Empty).StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                {
                    var Form = HttpUtility.ParseQueryString(PostData);
                    foreach (var Field in Form.AllKeys.Where(Key => Key != null))
                        Query[Field] = Form[Field];
                }
                Query["PostData"] = PostData;
                Query["ClientIPAddress"] = Request.RemoteEndPoint?.Address.ToString() ?? string.Empty;
                Query["ClientUserName"] = Context.User?.Identity.Name ?? string.Empty;
                Query["IsLocal"] = Request.IsLocal ? "1" : "0";
                if (SecurityInfo.GlobalAuthenticationEnabled && !SecurityInfo.CheckAccess(Context, Query, ParametersQuery, GroupInfo.SystemAdministrator.Key, GroupInfo.ConferenceAdministrator.Key, GroupInfo.Operators.Key, GroupInfo.Supervisor.Key, GroupInfo.Agent.Key, GroupInfo.ViewOnly.Key))
                    throw new UnauthorizedAccessException();

                if (Path.StartsWith("/UserImage.", StringComparison.OrdinalIgnoreCase))
                {
                    SendUserImage(Response, Query.TryGetValue("UserName", out var UserName) ? UserName : string.Empty, Path.EndsWith(".svg", StringComparison.OrdinalIgnoreCase));
                    return;
                }

                var File = HtmlFile(Path == "/" ? "/Index.html" : Path);
                // A request with an Action is answered by the action, whatever its path names.
                if (Query.ContainsKey("Action") && (File == null || !TemplateExtensions.Contains(System.IO.Path.GetExtension(File), StringComparer.OrdinalIgnoreCase)))
                    File = HtmlFile("/Actions.html");
                if (File == null)
                {
                    Response.StatusCode = 404;
                    Response.Close();
                    return;
                }
                if (!TemplateExtensions.Contains(System.IO.Path.GetExtension(File), StringComparer.OrdinalIgnoreCase))
                {
                    Reply(Response, MimeMapping.GetMimeMapping(File), System.IO.File.ReadAllBytes(File));
                    return;
                }

                var Template = System.IO.File.ReadAllText(File);
                var Matches = TagExpression.Matches(Template);
                foreach (Match Match in Matches)
                    if (Match.Groups["Set"].Success)
                        Query[Match.Groups["Name"].Value] = Match.Groups["Filter"].Value;
                foreach (var Setting in new[] { ("IsJSON", System.IO.Path.GetExtension(File).Equals(".json", StringComparison.OrdinalIgnoreCase) ? "1" : "0"), ("Callback", string.Empty), ("ResultType", "String") })
                    if (!Query.ContainsKey(Setting.Item1))
                        Query[Setting.Item1] = Setting.Item2;
                var Result = HtmlParser.GetPage(Matches, Query, ParametersQuery);
                if (Result != null)
                {
                    Reply(Response, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(Result));
                    return;
                }
                var Page = TagExpression.Replace(Template, Match => Match.Groups["Set"].Success ? string.Empty : Query.TryGetValue(Match.Value.Substring(2, Match.Value.Length - 4), out var Value) ? Value : string.Empty);
                Reply(Response, MimeMapping.GetMimeMapping(File) + "; charset=utf-8", Encoding.UTF8.GetBytes(Page));
            }
            catch (UnauthorizedAccessException)
            {
                Response.StatusCode = 401;
                Response.AddHeader("WWW-Authenticate", "Basic realm=\"Call Queue Controller\"");
                Response.Close();
            }
            catch (Exception ex)
            {
                Tracing.WebServer.TryLogException("QueueController::WebServer:Answer", ex);
                try
                {
                    Response.StatusCode = 500;
                    Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>The file of the path under Html\Custom, else under Html; null when there is none or the path leaves the folder.</summary>
        private static string HtmlFile(string Path)
        {
            var Html = System.IO.Path.Combine(Application.StartupPath, "Html");
            foreach (var Folder in new[] { System.IO.Path.Combine(Html, "Custom"), Html })
            {
                var File = System.IO.Path.GetFullPath(System.IO.Path.Combine(Folder, Path.TrimStart('/').Replace('/', System.IO.Path.DirectorySeparatorChar)));
                if (File.StartsWith(Folder + System.IO.Path.DirectorySeparatorChar) && System.IO.File.Exists(File))
                    return File;
            }
            return null;
        }

        private static void Reply(HttpListenerResponse Response, string ContentType, byte[] Content)
        {
            Response.ContentType = ContentType;
            Response.ContentLength64 = Content.Length;
            Response.OutputStream.Write(Content, 0, Content.Length);
            Response.Close();
        }

        /// <summary>The user's image (UserInfo's Image), as it is or within an SVG document, kept in Globals.HttpServerCache; 404 without one.</summary>
        private static void SendUserImage(HttpListenerResponse Response, string UserName, bool Svg)
        {
            var Key = (Svg ? "UserImage2-" : "UserImage1-") + UserName;
            if (!(Globals.HttpServerCache.Get(Key) is byte[] Image))
            {
                Image = UserInfo.GetUserProperty(UserName, "Image", null) as byte[] ?? new byte[0];
                if (Svg && Image.Length > 0)
                    Image = Encoding.UTF8.GetBytes($"<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" width=\"96\" height=\"96\"><image width=\"96\" height=\"96\" xlink:href=\"data:image/jpeg;base64,{Convert.ToBase64String(Image)}\"/></svg>");
                Globals.HttpServerCache.Set(Key, Image, DateTimeOffset.Now.AddSeconds(Globals.RefreshPageTimeout));
            }
            if (Image.Length == 0)
            {
                Response.StatusCode = 404;
                Response.Close();
                return;
            }
            Reply(Response, Svg ? "image/svg+xml" : "image/jpeg", Image);
        }

        /// <summary>
        /// Answers a call of RemoteInfo from another server: the users or groups of a name or
        /// number as DataTable XML (their columns of plain values), a group's members as XML, or
        /// sets a user's post-processing time, last activity or delivery attempts.
        /// </summary>
        private static string AnswerRemoteCall(string Path, SerializableDictionary<string, string> Values)
        {
            string Value(string Name) => Values.TryGetValue(Name, out var Text) ? Text : string.Empty;
            switch (Path.Substring(1, Path.Length - 5).ToLowerInvariant())
            {
                case "getremoteuserinfo":
                    return PlainXml(UserInfo.GetUsers(Value("NameOrNumber"), FilterType.Custom, NameOrNumber(Value("NameOrNumber")), SkipUserObjects: true));
                case "getremotegroupinfo":
                    return PlainXml(GroupInfo.GetGroups(NameOrNumber(Value("NameOrNumber"))));
                case "getremotegroupmembersfromgroupname":
                    GroupInfo.TryGetGroupMembersFromGroupName(Value("Name"), out var Members);
                    return (Members ?? new DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>()).ToXML();
                case "setremotepostprocessing":
                    UserInfo.SetPostProcessingTime(Value("UserName"), string.Empty, int.Parse(Value("Duration"), CultureInfo.InvariantCulture), (PostProcessingCause)Enum.Parse(typeof(PostProcessingCause), Value("Cause")), Value("CallID"), Value("StatusText"), Value("Logging") != "False", Value("ChangedBy"), string.Empty);
                    break;
                case "setremotelastactivity":
                    UserInfo.SetLastActivity(Value("UserName"), string.Empty);
                    break;
                case "setremotedeliveryattempts":
                    UserInfo.SetUserProperty(Value("UserName"), "DeliveryAttempts", int.Parse(Value("DeliveryAttempts"), CultureInfo.InvariantCulture));
                    break;
            }
            return string.Empty;
        }

        private static string NameOrNumber(string Value) => $"{QueueInfo.FilterEquals("Name", Value)} OR {QueueInfo.FilterEquals("InternalNumber", Value)}";

        /// <summary>The table as XML without schema, with only its columns of plain values.</summary>
        private static string PlainXml(DataTable Table)
        {
            Table = Table.Copy();
            foreach (var Column in Table.Columns.Cast<DataColumn>().Where(Column => !(Column.DataType.IsPrimitive || Column.DataType.IsEnum || Column.DataType == typeof(string) || Column.DataType == typeof(DateTime) || Column.DataType == typeof(TimeSpan) || Column.DataType == typeof(decimal) || Column.DataType == typeof(Guid))).ToList())
                Table.Columns.Remove(Column);
            var Writer = new StringWriter();
            Table.WriteXml(Writer, XmlWriteMode.IgnoreSchema);
            return Writer.ToString();
        }

        /// <summary>
        /// Sends the web request of a device, found by Key or else by DeviceVendor and DeviceType
        /// (a wallboard by UserName, a trigger by Alias, its name):
        /// 3iMedia Wallboard posts UserName, Password and the queue figures (the queues as
        /// QueueInfo.GetQueues gives them, as XML) to the device's host and gives back the answer;
        /// 3iMedia Wallboard-Entry and Wallboard-Image get StartUrl and Url (relative to the host
        /// of the wallboard entry ID) and give back the page and the image's bytes;
        /// a Trigger posts the figures of its queue (all queues without one) as JSON, value1 the
        /// waiting calls, value2 the connected calls and value3 the longest wait in seconds, to its
        /// host when its Filter on those figures (e.g. "CountWaiting >= 3") matches, always with
        /// Force or the argument Force=1, and gives back the answer (empty when not sent).
        /// Html is the answer's text.
        /// </summary>
        public static RESULT ExecuteWebRequest(Dictionary<string, string> Args, out string Html, out object Result, out Exception Exception, bool Force)
        {
            Tracing.WebServer.EnterThreadEx(Level.Message, "QueueController::WebServer:ExecuteWebRequest");
            Html = string.Empty;
            Result = string.Empty;
            Exception = null;
            try
            {
                Args.TryGetValue("DeviceVendor", out var Vendor);
                Args.TryGetValue("DeviceType", out var Type);
                DataRow Device;
                if (Args.TryGetValue("Key", out var Key) && int.TryParse(Key, out var DeviceKey))
                    DeviceInfo.TryGetDeviceByQuery($"Key = {DeviceKey}", out Device);
                else if (Type == "Wallboard")
                    DeviceInfo.TryGetDeviceByQuery(Entry => (string)Entry["Vendor"] == Vendor && (string)Entry["Type"] == Type && (string)Entry["UserName"] == Args["UserName"], out Device);
                else if (Type.IsOneOf("Wallboard-Entry", "Wallboard-Image"))
                    DeviceInfo.TryGetDeviceByVendorAndType(Vendor, "Wallboard-Entry", string.Empty, string.Empty, Args["ID"], out Device);
                else
                    DeviceInfo.TryGetDeviceByQuery(Entry => (string)Entry["Vendor"] == Vendor && (string)Entry["Type"] == Type && Args.TryGetValue("Alias", out var Alias) && (string)Entry["Name"] == Alias, out Device);
                if (Device == null)
                    return RESULT.NotFound;
                var Host = (string)Device["Host"];
                Tracing.WebServer.LogMessage("QueueController::WebServer:ExecuteWebRequest:Vendor:{0} Type:{1} Host:{2}", Device["Vendor"], Device["Type"], Host);

                switch ((string)Device["Type"])
                {
                    case "Wallboard":
                        Result = Html = Encoding.UTF8.GetString(Send(Host, "application/x-www-form-urlencoded",
                            $"UserName={HttpUtility.UrlEncode((string)Device["UserName"])}&Password={HttpUtility.UrlEncode((string)Device["Password"])}&Queues={HttpUtility.UrlEncode(QueueInfo.GetQueues(string.Empty, string.Empty, string.Empty, true, null).ToXML())}"));
                        break;
                    case "Wallboard-Entry" when Type == "Wallboard-Image":
                        Result = Send(new Uri(new Uri(Host), Args["Url"]).AbsoluteUri, null, null);
                        break;
                    case "Wallboard-Entry":
                        Result = Html = Encoding.UTF8.GetString(Send(new Uri(new Uri(Host), Args["StartUrl"]).AbsoluteUri, null, null));
                        break;
                    default:
                        var QueueID = (string)Device["AssociatedQueueID"];
                        var Queues = QueueInfo.GetQueues(string.Empty, string.Empty, string.Empty, true, QueueID == string.Empty ? null : QueueID);
                        var Figures = new DataTable("Figures");
                        foreach (var Name in new[] { "CountWaiting", "CountActive", "MaxWaitingTime" })
                            Figures.Columns.Add(Name, typeof(int));
                        Figures.Rows.Add(Queues.Rows.Cast<DataRow>().Sum(Queue => (int)Queue["CountWaiting"]), Queues.Rows.Cast<DataRow>().Sum(Queue => (int)Queue["CountActive"]), Queues.Rows.Cast<DataRow>().Select(Queue => (int)Queue["MaxWaitingTime"]).DefaultIfEmpty(0).Max());
                        if (!Force && !(Args.TryGetValue("Force", out var ForceArgument) && ForceArgument == "1") && (string)Device["Filter"] != string.Empty && Figures.Select((string)Device["Filter"]).Length == 0)
                            break;
                        var Values = Figures.Rows[0];
                        Result = Html = Encoding.UTF8.GetString(Send(Host, "application/json", JsonConvert.SerializeObject(new { value1 = Values[0], value2 = Values[1], value3 = Values[2] })));
                        using (new Lock(DeviceInfo.LockDevices, LockType.Writer))
                            Device["LastTriggered"] = DateTime.Now;
                        break;
                }
                return RESULT.OK;
            }
            catch (Exception ex)
            {
                Exception = ex;
                Html = (ex as WebException)?.Response is WebResponse Response ? new StreamReader(Response.GetResponseStream()).ReadToEnd() : ex.Message;
                Tracing.WebServer.TryLogException("QueueController::WebServer:ExecuteWebRequest", ex);
                return RESULT.NotOK;
            }
            finally
            {
                Tracing.WebServer.LeaveThreadEx(Level.Message, "QueueController::WebServer:ExecuteWebRequest");
            }
        }

        /// <summary>Gets the URL, or posts the body of the content type to it, within 5 seconds; the answer's bytes.</summary>
        private static byte[] Send(string Url, string ContentType, string Body)
        {
            var Request = (HttpWebRequest)WebRequest.Create(Url);
            Request.UserAgent = "valdaNo Call Queue Controller " + QueueControllerVersion.VersionLabel;
            Request.Timeout = 5000;
            if (Body != null)
            {
                var Bytes = Encoding.UTF8.GetBytes(Body);
                Request.Method = "POST";
                Request.ContentType = ContentType;
                Request.ContentLength = Bytes.Length;
                using (var Stream = Request.GetRequestStream())
                    Stream.Write(Bytes, 0, Bytes.Length);
            }
            using (var Response = Request.GetResponse())
            using (var Stream = new MemoryStream())
            {
                Response.GetResponseStream().CopyTo(Stream);
                return Stream.ToArray();
            }
        }
    }
}
