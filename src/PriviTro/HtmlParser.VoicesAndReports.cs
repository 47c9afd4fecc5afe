/*
 * Implements two HtmlParser handlers that write their output into the query dictionary under the
 * key passed as Tagging. VoicesList looks up a text-to-speech device and serializes its voice list
 * as JSON, using the query's Callback and ResultType values. QueueReport first triggers report
 * generation for a name, either over HTTP to a host or by flagging registry entries. It then
 * throttles that trigger per name through Globals.ReportsLastRunCache. Finally it returns report
 * content from Globals.ReportsCache, or builds it from an HTML or CSV file under the reporting
 * install folder and caches it. Both caches are shared across threads and are only touched inside
 * lock blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.Caching;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Gurock.SmartInspect;
using Microsoft.Win32;
using SharedExtensions;
using Extensions;
using Trace;

namespace PriviTro
{
  public static partial class HtmlParser
  {
    /// <summary>
    /// Result goes to Query[Tagging]; the query must contain "Callback" and "ResultType", otherwise
    /// the lookup throws KeyNotFoundException, which is logged and rethrown.
    /// </summary>
    static void VoicesList(string Tagging, Dictionary<string, string> Query)
    {
      Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, $"QueueController::HtmlParser:{nameof(VoicesList)}");
      try {
        try {
          Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, $"QueueController::HtmlParser:{nameof(VoicesList)}:Query", Query);
          // Voices stays null when the device lookup fails or returns a null or DBNull row;
          // otherwise the row's MasterObject column is cast, and that cast throws if it holds
          // another type.
          var Voices = ExternalDevicesInterop.DeviceInfo.TryGetDeviceByVendorAndType("Google", "Text-To-Speech-Service", string.Empty, string.Empty, string.Empty, out DataRow Device, true) && !Device.IsOneOf(null, DBNull.Value)
            ? (ExternalDevicesInterop.GoogleTextToSpeechVoices)Device["MasterObject"]
            : null;
          // A missing voice collection is serialized as an empty list, so the caller gets an empty
          // JSON list rather than nothing.
          Query[Tagging] = Voices.IsOneOf(null, DBNull.Value)
            ? new List<ExternalDevicesInterop.GoogleTextToSpeechVoice>().ToJSON(Query["Callback"], Query["ResultType"])
            : Voices.ToJSON(Query["Callback"], Query["ResultType"]);
        }
        catch (Exception Exception) {
          Trace.Tracing.HtmlParser.TryLogException($"QueueController::HtmlParser:{nameof(VoicesList)}", Exception);
          // Rethrown after logging; the finally block still records the thread leave.
          throw;
        }
      }
      finally {
        Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, $"QueueController::HtmlParser:{nameof(VoicesList)}");
      }
    }

    /// <summary>
    /// The report name comes from the regex group "Filter". Output is written to Query[Tagging] and
    /// Query["ReportDate"]; every return path shown yields string.Empty.
    /// </summary>
    static string QueueReport(Match SingleMatch, string Tagging, Dictionary<string, string> Query)
    {
      Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, $"QueueController::HtmlParser:{nameof(QueueReport)}");
      try {
        try {
          var Name = SingleMatch.Groups["Filter"].Value;
          // Defaults when keys are absent: empty description, type "1", interval 60 seconds, size
          // limit 524288 bytes and split character ";". A missing Host stays null.
          if (!Query.TryGetValue("ReportDescription", out string Description))
            Description = string.Empty;
          if (!Query.TryGetValue("ReportType", out string ReportType))
            ReportType = "1";
          Query.TryGetValue("Host", out string Host);
          if (!Query.TryGetValue("ReportInterval", out string sInterval))
            sInterval = "60";
          var Interval = sInterval.ToInt32();
          if (!Query.TryGetValue("ReportSize", out string sSize))
            sSize = "524288";
          // A non-numeric ReportSize throws FormatException, which is not an IOException and is
          // therefore rethrown by the outer catch.
          var Size = long.Parse(sSize);
          if (!Query.TryGetValue("ReportSplitCharacter", out string SplitCharacter))
            SplitCharacter = ";";
          Trace.Tracing.HtmlParser.LogString(Level.Message, $"QueueController::HtmlParser:{nameof(QueueReport)}:Name", Name);
          Trace.Tracing.HtmlParser.LogString(Level.Message, $"QueueController::HtmlParser:{nameof(QueueReport)}:Description", Description);
          Trace.Tracing.HtmlParser.LogInt(Level.Message, $"QueueController::HtmlParser:{nameof(QueueReport)}:Interval", Interval);
          Trace.Tracing.HtmlParser.LogLong(Level.Message, $"QueueController::HtmlParser:{nameof(QueueReport)}:Size", Size);
          Trace.Tracing.HtmlParser.LogString(Level.Message, $"QueueController::HtmlParser:{nameof(QueueReport)}:Split character", SplitCharacter);
          // Reads the install path from the 32-bit registry view; ReportsPath stays null when the
          // key is absent, which disables both the registry trigger and file loading.
          var ReportsConfiguration = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"SOFTWARE\valdaNo\Reporting Services");
          string ReportsPath = null;
          if (ReportsConfiguration != null)
            ReportsPath = ReportsConfiguration.GetValue("InstallPath", string.Empty).ToString();
          string LastRun;
          // ReportsLastRunCache works as a throttle: an entry for Name means the interval has not
          // yet elapsed, and its stored value is never read.
          lock (Globals.ReportsLastRunCache)
            LastRun = (string)Globals.ReportsLastRunCache.Get(Name);
          if (LastRun == null) {
            Trace.Tracing.HtmlParser.LogMessage($"QueueController::HtmlParser:{nameof(QueueReport)}:Report interval elapsed, execute report:Name:{Name} Description:{Description}");
            if (!string.IsNullOrEmpty(Host)) {
              var ReportUrl = string.Empty;
              // Only types "1" and "2" build a URL; any other type sends no request but still
              // records the run below.
              if (ReportType == "1")
                ReportUrl = $"http://{Host}:5083/Actions.html?Action=GenerateReport&Type=1&Name={Name}";
              else if (ReportType == "2")
                ReportUrl = $"http://{Host}:5083/Actions.html?Action=GenerateReport&Type=2&Name={Name}&TaskId={Name}&FileName={Description}";
              if (ReportUrl != string.Empty) {
                var ReportRequest = WebRequest.Create(ReportUrl);
                // 5000 ms timeout. A timeout or error status makes GetResponse throw a
                // WebException, which is rethrown, and the last-run entry is then not added, so
                // the next call tries again.
                ReportRequest.Timeout = 5000;
                Trace.Tracing.HtmlParser.LogString(Level.Message, $"QueueController::HtmlParser:{nameof(QueueReport)}:Schedule report by web request", ReportUrl);
                var ReportResponse = ReportRequest.GetResponse();
                ReportResponse.Close();
              }
              // The entry expires Interval seconds from now; with the default 60, requests within
              // the next minute skip triggering.
              lock (Globals.ReportsLastRunCache)
                Globals.ReportsLastRunCache.Add(Name, string.Empty, DateTime.Now.AddSeconds(Interval));
            }
            else if (!string.IsNullOrEmpty(ReportsPath)) {
              // Fallback when no host is given: scans every subkey under Reports, opened writable,
              // and sets RunNow=1 on each one whose Name value matches, so duplicate names are all
              // flagged.
              var ReportsNames = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"SOFTWARE\valdaNo\Reporting Services\Reports");
              if (ReportsNames != null)
                foreach (string ReportsName in ReportsNames.GetSubKeyNames()) {
                  var ReportConfiguration = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"SOFTWARE\valdaNo\Reporting Services\Reports\" + ReportsName, true);
                  if (ReportConfiguration == null)
                    continue;
                  if (ReportConfiguration.GetValue("Name", string.Empty).ToString() != Name)
                    continue;
                  Trace.Tracing.HtmlParser.LogMessage($"QueueController::HtmlParser:{nameof(QueueReport)}:Report found and scheduled for execution:Name:{Name} Description:{Description}");
                  ReportConfiguration.SetValue("RunNow", 1, RegistryValueKind.DWord);
                }
              // Recorded even when no matching subkey exists, so the scan is also throttled.
              lock (Globals.ReportsLastRunCache)
                Globals.ReportsLastRunCache.Add(Name, string.Empty, DateTime.Now.AddSeconds(Interval));
            }
            else
              Trace.Tracing.HtmlParser.LogMessage($"QueueController::HtmlParser:{nameof(QueueReport)}:Reporting services registry keys not found");
          }
          // Content cache entries hold a KeyValuePair of rendered content and report date, keyed
          // by Name + Description.
          object Report;
          lock (Globals.ReportsCache) {
            Report = Globals.ReportsCache.Get(Name + Description);
          }
          if (Report == null) {
            Trace.Tracing.HtmlParser.LogMessage($"QueueController::HtmlParser:{nameof(QueueReport)}:Report not found in cache, convert report to html:Name:{Name} Description:{Description}");
            if (!string.IsNullOrEmpty(ReportsPath)) {
              // FilePath is only used in the not-found message.
              string FilePath = Path.Combine(ReportsPath, "Reports", Description + ".csv/.html");
              string FileNameCsv = Path.Combine(ReportsPath, "Reports", Description + ".csv");
              string FileNameHtml = Path.Combine(ReportsPath, "Reports", Description + ".html");
              // Containment check: the resolved CSV path must start with the Reports folder plus a
              // trailing separator. For example, a Description containing "..\" that resolves
              // elsewhere throws IOException; the IOException catch logs and swallows it, leaving
              // Query[Tagging] unset.
              string ReportsFolder = Path.GetFullPath(Path.Combine(ReportsPath, "Reports")) + Path.DirectorySeparatorChar;
              if (!Path.GetFullPath(FileNameCsv).StartsWith(ReportsFolder, StringComparison.OrdinalIgnoreCase))
                throw new IOException("Report description is not valid");
              var Html = new HtmlBuilder();
              Html.SetTableName("QueueReport", Query);
              // An HTML file takes precedence over a CSV file with the same description.
              if (File.Exists(FileNameHtml)) {
                var FileInfo = new FileInfo(FileNameHtml);
                // The report date is the file's last write time, formatted in the current thread's
                // culture.
                Query["ReportDate"] = FileInfo.LastWriteTime.ToString(Thread.CurrentThread.CurrentCulture);
                // Oversized files render an error table instead and are not cached. For example, a
                // 600000-byte file with the default 524288 limit is re-checked on every request.
                if (FileInfo.Length > Size) {
                  Trace.Tracing.HtmlParser.LogLong(Level.Message, $"QueueController::HtmlParser:{nameof(QueueReport)}:Reporting file exceeded max report size", FileInfo.Length);
                  Html.AddTableHeader("Error");
                  Html.RenderTableHeader(Query, Tagging, false);
                  Html.AddTableText("Error", "Error", string.Empty, string.Empty, "Report cannot be displayed. File size exceeded maximum report size.");
                  Html.RenderTableBodyLine();
                  Html.AddTableText("Error", "Error", string.Empty, string.Empty, "Change ReportSize parameter in html file to increase this value!");
                  Html.RenderTableBodyLine();
                  Html.Render();
                  Query[Tagging] = Html.Html;
                  Html.Dispose();
                }
                else {
                  // HTML files are returned verbatim, decoded as UTF-8.
                  Query[Tagging] = File.ReadAllText(FileNameHtml, Encoding.UTF8);
                  Html.Dispose();
                  // The entry never expires by time; the HostFileChangeMonitor evicts it when the
                  // file changes, so regenerated reports are picked up.
                  var CachePolicy = new CacheItemPolicy { AbsoluteExpiration = ObjectCache.InfiniteAbsoluteExpiration };
                  CachePolicy.ChangeMonitors.Add((new HostFileChangeMonitor(new List<string> { FileNameHtml })));
                  lock (Globals.ReportsCache)
                    Globals.ReportsCache.Add(Name + Description, new KeyValuePair<string, string>(Query[Tagging], Query["ReportDate"]), CachePolicy);
                }
              }
              else if (File.Exists(FileNameCsv)) {
                var FileInfo = new FileInfo(FileNameCsv);
                Query["ReportDate"] = FileInfo.LastWriteTime.ToString(Thread.CurrentThread.CurrentCulture);
                if (FileInfo.Length > Size) {
                  Trace.Tracing.HtmlParser.LogLong(Level.Message, $"QueueController::HtmlParser:{nameof(QueueReport)}:Reporting file exceeded max report size", FileInfo.Length);
                  Html.AddTableHeader("Error");
                  Html.RenderTableHeader(Query, Tagging, false);
                  Html.AddTableText("Error", "Error", string.Empty, string.Empty, "Report cannot be displayed. File size exceeded maximum report size.");
                  Html.RenderTableBodyLine();
                  Html.AddTableText("Error", "Error", string.Empty, string.Empty, "Change ReportSize parameter in html file to increase this value!");
                  Html.RenderTableBodyLine();
                  Html.Render();
                  Query[Tagging] = Html.Html;
                  Html.Dispose();
                }
                else {
                  // The first line is the header and each later line is a body row. Columns are
                  // keyed "0", "1", … by position, NUL characters are stripped, and splitting
                  // ignores quoting. For example, the header "Id;Name" yields headers 0=Id and
                  // 1=Name.
                  using (var Reader = new StreamReader(FileNameCsv, Encoding.Default)) {
                    var Index = 0;
                    if (!Reader.EndOfStream) {
                      foreach (var Header in Reader.ReadLine().Split(new[] { SplitCharacter }, StringSplitOptions.None))
                        Html.AddTableHeader((Index++).ToString(CultureInfo.InvariantCulture), Header.Replace("\0", ""));
                      // When the header cannot be rendered, the method returns early without
                      // setting Query[Tagging] or caching anything.
                      if (!Html.RenderTableHeader(Query, Tagging, false))
                        return string.Empty;
                    }
                    while (!Reader.EndOfStream) {
                      Index = 0;
                      foreach (var Column in Reader.ReadLine().Split(new[] { SplitCharacter }, StringSplitOptions.None))
                        Html.AddTableText((Index++).ToString(CultureInfo.InvariantCulture), string.Empty, string.Empty, string.Empty, Column.Replace("\0", ""));
                      Html.RenderTableBodyLine();
                    }
                  }
                  Html.Render();
                  Query[Tagging] = Html.Html;
                  Html.Dispose();
                  var CachePolicy = new CacheItemPolicy { AbsoluteExpiration = ObjectCache.InfiniteAbsoluteExpiration };
                  // The CSV entry is likewise evicted when the CSV file changes.
                  CachePolicy.ChangeMonitors.Add((new HostFileChangeMonitor(new List<string> { FileNameCsv })));
                  lock (Globals.ReportsCache)
                    Globals.ReportsCache.Add(Name + Description, new KeyValuePair<string, string>(Html.Html, Query["ReportDate"]), CachePolicy);
                }
              }
              else {
                // A missing file yields a warning table cached for 10 seconds with an empty date,
                // so the disk is probed again only after that window.
                Trace.Tracing.HtmlParser.LogString(Level.Message, $"QueueController::HtmlParser:{nameof(QueueReport)}:Reporting file not found", FilePath);
                Html.AddTableHeader("Error");
                Html.RenderTableHeader(Query, Tagging, false);
                Html.AddTableText("Error", "Warning", string.Empty, string.Empty, $"Report file '{FilePath}' cannot be found.");
                Html.RenderTableBodyLine();
                Html.AddTableText("Error", "Warning", string.Empty, string.Empty, "Maybe report file has not been generated by reporting services yet. Waiting...");
                Html.RenderTableBodyLine();
                Html.Render();
                Query[Tagging] = Html.Html;
                Html.Dispose();
                lock (Globals.ReportsCache)
                  Globals.ReportsCache.Add(Name + Description, new KeyValuePair<string, string>(Html.Html, string.Empty), DateTime.Now.AddSeconds(10));
              }
            }
            else {
              // Caches empty content for 10 seconds; on this call Query[Tagging] is not assigned.
              Trace.Tracing.HtmlParser.LogMessage($"QueueController::HtmlParser:{nameof(QueueReport)}:Reporting install folder not found");
              lock (Globals.ReportsCache)
                Globals.ReportsCache.Add(Name + Description, new KeyValuePair<string, string>(string.Empty, string.Empty), DateTime.Now.AddSeconds(10));
            }
          }
          else {
            Trace.Tracing.HtmlParser.LogMessage($"QueueController::HtmlParser:{nameof(QueueReport)}:Report found in cache:Name:{Name} Description:{Description}");
            // Cache hit: content and report date are unpacked from the stored pair.
            Query[Tagging] = ((KeyValuePair<string, string>)Report).Key;
            Query["ReportDate"] = ((KeyValuePair<string, string>)Report).Value;
          }
        }
        catch (IOException Exception) {
          Trace.Tracing.HtmlParser.TryLogException($"QueueController::HtmlParser:{nameof(QueueReport)}", Exception);
        }
        catch (Exception Exception) {
          Trace.Tracing.HtmlParser.TryLogException($"QueueController::HtmlParser:{nameof(QueueReport)}", Exception);
          throw;
        }
      }
      finally {
        Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, $"QueueController::HtmlParser:{nameof(QueueReport)}");
      }
      return string.Empty;
    }
  }
}
