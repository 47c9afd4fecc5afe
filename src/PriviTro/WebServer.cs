using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Gurock.SmartInspect;
using Newtonsoft.Json;
using PlugInInterface.Enums;
using PriviTro.ExternalDevicesInterop;
using SharedExtensions;
using Trace;

namespace PriviTro
{
    /// <summary>
    /// The program's web server. ExecuteWebRequest is its outbound side: the requests that the
    /// device workers and the pages send to wallboard servers, IFTTT-style triggers and the pages
    /// those name.
    /// </summary>
    public static partial class WebServer
    {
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
