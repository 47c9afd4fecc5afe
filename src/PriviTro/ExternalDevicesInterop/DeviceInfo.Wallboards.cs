/*
 * Runs three background polling loops that keep the device rows in DevicesTable current, plus a
 * path check the wallboard loop uses before it writes files. Each loop first waits, one second at
 * a time, until CDSInfo.IsInitialized is true. It then makes a pass over its devices and repeats
 * the pass as long as its Globals event's WaitOrExit returns false. The wallboard loop fetches
 * configurations over WebServer.ExecuteWebRequest, saves each wallboard page and image under
 * Html\Custom\Options\Wallboard, and deletes entry rows that were not confirmed. The
 * external-device loop binds Pbx and Status devices to plug-in assemblies from the Plugins folder
 * and then mirrors each plug-in's reachability. The web-site loop only probes each device for
 * reachability. All row changes go through SetDevicePropertyInternal under a writer Lock on
 * LockDevices, and failures are recorded in ErrorInfo under keys that end with the device key.
 */
#region Using ...

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.DirectoryServices.AccountManagement;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Extensions;
using Gurock.SmartInspect;
using IpPbx.Configuration.Model;
using SharedExtensions;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using PriviTro.EmbeddedResources;
using Trace;

#endregion

namespace PriviTro.ExternalDevicesInterop;

public static partial class DeviceInfo
{
    #region Private Methods ...

    /// <summary>
    /// Thread body that handles wallboard devices. It makes one full pass over every matching
    /// device before it waits on UpdateWallboardsThreadEvent. When the wait returns true, the loop
    /// ends and the thread-leave trace is written.
    /// </summary>
    private static void UpdateWallboard()
    {
        Trace.Tracing.Default.EnterThreadEx(Level.Message, "QueueController::DeviceInfo:UpdateWallboard");
        while (!CDSInfo.IsInitialized)
        {
            Trace.Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateWallboard:Velvodex lib manager not initialized, waiting...");
            Thread.Sleep(1000);
        }
        do
        {
            try
            {
                #region Update wallboards ...

                {
                    // Picks the root wallboard devices of the one vendor. The query tests only the
                    // "Wallboard" type, so the "Wallboard-Entry" rows this method creates are not
                    // selected here.
                    TryGetDevicesByQuery(Entry => (string)Entry["Vendor"] == "3iMedia" && ((string)Entry["Type"]).IsOneOf("Wallboard"), out List<DataRow> dtDevices);
                    Trace.Tracing.Default.LogDataTable(Level.Message, "QueueController::DeviceInfo:UpdateWallboard:Wallboards", dtDevices.ToDataTable(DevicesTable));
                    foreach (DataRow rDevice in dtDevices)
                    {
                        #region Ping device ...

                        try
                        {
                            // A failed or timed-out ping skips the device before its entries are
                            // marked for deletion. Its existing wallboard entries therefore
                            // survive the sweep at the end of the pass.
                            if (new Ping().Send((string)rDevice["Host"], 3000).Status != IPStatus.Success)
                            {
                                using (new Lock(LockDevices, LockType.Writer))
                                    SetDevicePropertyInternal(rDevice, "Reachable", TriState.False);
                                ErrorInfo.AddError($"ERR:00204-{(int)rDevice["Key"]}", messageArguments: rDevice);
                                continue;
                            }
                        }
                        catch (Exception pingException)
                        {
                            using (new Lock(LockDevices, LockType.Writer))
                                SetDevicePropertyInternal(rDevice, "Reachable", TriState.False);
                            ErrorInfo.AddError($"ERR:00204-{(int)rDevice["Key"]}", messageArguments: rDevice);
                            Trace.Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateWallboard", pingException);
                            continue;
                        }

                        #endregion

                        #region Delete current wallboards ...

                        // Marks every entry under this root as deleted. Each entry confirmed later
                        // in this pass is reset at the end of its own loop. Whatever stays marked
                        // is removed by the sweep after all devices are done. If the listing
                        // request below fails, every entry of this root stays marked and is
                        // deleted in that pass.
                        using (new Lock(LockDevices, LockType.Writer))
                            foreach (DataRow rEntry in DevicesTable.Select($"Root = {(int)rDevice["Key"]} And Vendor = '3iMedia' And Type = 'Wallboard-Entry'"))
                                rEntry["IsDeleted"] = true;

                        using (new Lock(LockDevices, LockType.Writer))
                            SetDevicePropertyInternal(rDevice, "Name", rDevice["UserName"]);

                        #endregion

                        #region Get custom options ...

                        Trace.Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateWallboard:Updating wallboard from wallboard designer for user:{0}", (string)rDevice["UserName"]);
                        // This argument set is reused for the whole device. Later steps overwrite
                        // the device, wallboard and image keys in place, so each request sees the
                        // values last written to them.
                        Dictionary<string, string> args = new(StringComparer.OrdinalIgnoreCase)
                        {
                            ["DeviceVendor"] = (string)rDevice["Vendor"],
                            ["DeviceType"] = (string)rDevice["Type"],
                            ["Callback"] = string.Empty,
                            ["ResultType"] = "String",
                            ["UserName"] = (string)rDevice["UserName"],
                            ["Password"] = (string)rDevice["Password"]
                        };
                        // The first request uses the root device's vendor, type and credentials.
                        // It returns, as a string, the list of wallboard configurations.
                        if (WebServer.ExecuteWebRequest(args, out string html, out object result, out Exception ex, false) != RESULT.OK)
                        {
                            using (new Lock(LockDevices, LockType.Writer))
                                SetDevicePropertyInternal(rDevice, "Reachable", TriState.False);
                            ErrorInfo.AddError($"ERR:00207-{(int)rDevice["Key"]}", ex, messageArguments: rDevice);
                            continue;
                        }

                        // Each non-greedy CONFIG block is one wallboard. With Singleline a block
                        // can span several lines, and "<CONFIG>a</CONFIG><CONFIG>b</CONFIG>" gives
                        // two matches. The outer tag is matched case-sensitively, while the inner
                        // tags below ignore case.
                        MatchCollection matches = Regex.Matches((string)result, "<CONFIG>(?<Config>.*?)</CONFIG>", RegexOptions.Singleline);
                        foreach (Match match in matches)
                        {
                            // A tag that is missing gives an empty group value rather than null,
                            // so the empty checks below skip that block.
                            args["Title"] = Regex.Match(match.Groups["Config"].Value, "<TITLE>(?<Title>.*?)</TITLE>", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups["Title"].Value;
                            args["StartUrl"] = Regex.Match(match.Groups["Config"].Value, "<STARTURL>(?<Url>.*?)</STARTURL>", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups["Url"].Value;
                            args["ID"] = Regex.Match(match.Groups["Config"].Value, "<ID>(?<ID>.*?)</ID>", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups["ID"].Value;
                            args["Configuration"] = Regex.Match(match.Groups["Config"].Value, "<BASEDONCONFIGSET>(?<Configuration>.*?)</BASEDONCONFIGSET>", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups["Configuration"].Value;
                            if (string.IsNullOrEmpty(args["Title"]))
                                continue;
                            if (string.IsNullOrEmpty(args["StartUrl"]))
                                continue;
                            if (string.IsNullOrEmpty(args["ID"]))
                                continue;
                            if (string.IsNullOrEmpty(args["Configuration"]))
                                continue;
                            // The ID becomes a file name, so it must resolve inside the wallboard
                            // folder. An ID such as "..\x" resolves one folder up and the block is
                            // skipped.
                            if (!IsPathInFolder(Path.Combine(Application.StartupPath, "Html", "Custom", "Options", "Wallboard"), args["ID"] + ".htmlx"))
                                continue;
                            // The image is saved as the ID plus the extension of its URL, so the
                            // ID is also checked against the Images folder.
                            if (!IsPathInFolder(Path.Combine(Application.StartupPath, "Html", "Custom", "Options", "Wallboard", "Images"), args["ID"]))
                                continue;
                            Trace.Tracing.Default.LogSource(Level.Message, "QueueController::DeviceInfo:UpdateWallboard:Configuration found", match.Groups["Config"].Value, SourceId.Xml);

                            #region Update wallboard entry ...

                            DataRow rWallboard;
                            // The lookup and, when needed, the creation and filling of the entry
                            // run under a single writer lock. Other code that takes the lock never
                            // sees a new row that is only half filled.
                            using (new Lock(LockDevices, LockType.Writer))
                            {
                                // An entry is identified by vendor, entry type, the root's host
                                // and the configuration ID. The same ID seen on a later pass
                                // updates the existing row instead of adding a new one.
                                if (!TryGetDeviceByVendorAndType("3iMedia", "Wallboard-Entry", (string)rDevice["Host"], string.Empty, args["ID"], out rWallboard, false))
                                {
                                    Trace.Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateWallboard:New wallboard found", match);
                                    rWallboard = DevicesTable.NewRow();
                                    DevicesTable.Rows.Add(rWallboard);
                                }

                                SetDevicePropertyInternal(rWallboard, "Root", rDevice["Key"]);
                                SetDevicePropertyInternal(rWallboard, "Vendor", rDevice["Vendor"]);
                                SetDevicePropertyInternal(rWallboard, "Type", "Wallboard-Entry");
                                SetDevicePropertyInternal(rWallboard, "Host", rDevice["Host"]);
                                SetDevicePropertyInternal(rWallboard, "Name", args["Title"]);
                                SetDevicePropertyInternal(rWallboard, "ID", args["ID"]);
                                SetDevicePropertyInternal(rWallboard, "Info", args["Configuration"]);
                                // Intermediate marks the entry as found but not yet downloaded. It
                                // becomes True only after the page has been written.
                                SetDevicePropertyInternal(rWallboard, "Reachable", TriState.Intermediate);
                                // These switch the shared arguments from the root device to the
                                // entry type. The request below then fetches this wallboard's page
                                // with its Title, StartUrl, ID and Configuration. They also undo
                                // the image type that the previous block left in the arguments.
                                args["DeviceVendor"] = (string)rWallboard["Vendor"];
                                args["DeviceType"] = (string)rWallboard["Type"];
                            }

                            // When this page request fails, the entry stays marked for deletion
                            // and is removed by the sweep, even if it was created just now.
                            if (WebServer.ExecuteWebRequest(args, out html, out result, out ex, false) != RESULT.OK)
                            {
                                using (new Lock(LockDevices, LockType.Writer))
                                    SetDevicePropertyInternal(rWallboard, "Reachable", TriState.False);
                                ErrorInfo.AddError($"ERR:00207-{(int)rDevice["Key"]}", ex, messageArguments: rDevice);
                                continue;
                            }

                            #endregion

                            #region Update image ...

                            // The same arguments, with the image type and the URL taken from the
                            // page, turn the next request into an image download.
                            args["DeviceVendor"] = (string)rWallboard["Vendor"];
                            args["DeviceType"] = "Wallboard-Image";
                            // Only the first image source in the returned page is taken. When
                            // there is none, the URL is empty, the image request works on an empty
                            // string and the later replacement is skipped.
                            args["Url"] = Regex.Match((string)result, @"<img\s[^>]*?src\s*=\s*['\""]([^'\""]+)['\""]").Groups[1].Value;
                            Directory.CreateDirectory(Path.Combine(Application.StartupPath, "Html", "Custom", "Options", "Wallboard", "Images"));
                            // A failed image download is ignored, and the page is still saved. On
                            // success the result is taken to be a byte array.
                            if (WebServer.ExecuteWebRequest(args, out html, out object fileContent, out ex, false) == RESULT.OK)
                                File.WriteAllBytes(Path.Combine(Application.StartupPath, "Html", "Custom", "Options", "Wallboard", "Images", args["ID"] + Path.GetExtension(args["Url"])), (byte[])fileContent);

                            #endregion

                            #region Update wallboard files ...

                            // The other folders are created just before the page is written; the
                            // images folder was created before the image above.
                            Directory.CreateDirectory(Path.Combine(Application.StartupPath, "Html", "Custom", "Options", "Wallboard"));
                            Directory.CreateDirectory(Path.Combine(Application.StartupPath, "Html", "Custom", "Options", "Wallboard", "CSS"));
                            Directory.CreateDirectory(Path.Combine(Application.StartupPath, "Html", "Custom", "Options", "Wallboard", "Javascripts"));
                            // Rewrites one fixed absolute stylesheet address to the relative CSS
                            // folder, so that the saved page loads its stylesheet from the local
                            // copy.
                            result = ((string)result).Replace("https://wallboard.3imedia-services.de/WBD/Mandanten/00000000/Sets/wallboard6/HTML/3imedia_wallboard_designer.css", "CSS/3imedia_wallboard_designer.css");
                            // Points the image reference at the file saved above. For an ID of
                            // "w1" and a URL ending in ".png", it becomes "Images/w1.png".
                            if (!string.IsNullOrEmpty(args["Url"]))
                                result = ((string)result).Replace(args["Url"], "Images/" + args["ID"] + Path.GetExtension(args["Url"]));
                            // The page is saved as ID plus ".htmlx", the same name the path check
                            // above tested.
                            File.WriteAllText(Path.Combine(Application.StartupPath, "Html", "Custom", "Options", "Wallboard", args["ID"] + ".htmlx"), (string)result);
                            // The entry's viewer address carries the escaped user name as mid and
                            // the ID as sid. A user name "a b" becomes "a%20b".
                            using (new Lock(LockDevices, LockType.Writer))
                                SetDevicePropertyInternal(rWallboard, "SlaveObject", $"/QueueController/Options/Wallboard/wallboard.html?mid={Uri.EscapeDataString((string)rDevice["UserName"])}&sid={Uri.EscapeDataString(args["ID"])}");
                            using (new Lock(LockDevices, LockType.Writer))
                                SetDevicePropertyInternal(rWallboard, "Reachable", TriState.True);
                            // Clearing the mark made before the listing request keeps this entry
                            // out of the deletion sweep.
                            using (new Lock(LockDevices, LockType.Writer))
                                SetDevicePropertyInternal(rWallboard, "IsDeleted", false);

                            #endregion
                        }
                        // This message is logged after the configuration loop for every device
                        // that reached this point, even when blocks were skipped.
                        Trace.Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateWallboard:Wallboards successfully updated");

                        #endregion

                        #region Update device ...

                        // The count covers every CONFIG block returned, including the ones skipped
                        // above. Three blocks, one of them without a title, still show 3.
                        using (new Lock(LockDevices, LockType.Writer))
                            SetDevicePropertyInternal(rDevice, "Info", $"{matches.Count} {Language.InfoWallboards}");
                        using (new Lock(LockDevices, LockType.Writer))
                            SetDevicePropertyInternal(rDevice, "LastTriggered", DateTime.Now);
                        using (new Lock(LockDevices, LockType.Writer))
                            SetDevicePropertyInternal(rDevice, "Refresh", false);
                        using (new Lock(LockDevices, LockType.Writer))
                            SetDevicePropertyInternal(rDevice, "Reachable", TriState.True);
                        // A pass that completes for this device clears both the ping error and the
                        // request error for its key.
                        ErrorInfo.RemoveError($"ERR:00204-{(int)rDevice["Key"]}");
                        ErrorInfo.RemoveError($"ERR:00207-{(int)rDevice["Key"]}");

                        #endregion
                    }

                    #region Delete wallboards ...

                    // This sweep runs once after all root devices. It deletes, by key, every entry
                    // row of any root that is still marked.
                    foreach (DataRow rEntry in DevicesTable.Select($"IsDeleted And Vendor = '3iMedia' And Type = 'Wallboard-Entry'"))
                        DeleteDevice((int)rEntry["Key"]);

                    #endregion
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Any exception that escapes a pass is logged, and the loop goes on to the wait. A
                // single failure therefore does not end the thread.
                Trace.Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateWallboard", ex);
            }
        } while (!Globals.UpdateWallboardsThreadEvent.WaitOrExit(3600000));
        Trace.Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::DeviceInfo:UpdateWallboard");
    }

    /// <summary>
    /// Thread body for Pbx and Status devices of the listed vendors. A device whose MasterObject is
    /// still unset is bound to a plug-in object. Every device that has a plug-in then gets its
    /// reachability and info refreshed. After each pass the thread signals the user check thread.
    /// </summary>
    private static void UpdateExternalDevices()
    {
        Trace.Tracing.Default.EnterThreadEx(Level.Message, "QueueController::DeviceInfo:UpdateExternalDevices");
        while (!CDSInfo.IsInitialized)
        {
            Trace.Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateExternalDevices:Velvodex lib manager not initialized, waiting...");
            Thread.Sleep(1000);
        }
        do
        {
            try
            {
                #region Update devices ...

                {
                    TryGetDevicesByQuery(Entry => ((string)Entry["Vendor"]).IsOneOf("Other", "Innovaphone", "Microsoft") && ((string)Entry["Type"]).IsOneOf("Pbx", "Status"), out List<DataRow> dtDevices);
                    Trace.Tracing.Default.LogDataTable(Level.Message, "QueueController::DeviceInfo:UpdateExternalDevices:External devices", dtDevices.ToDataTable(DevicesTable));
                    foreach (DataRow rDevice in dtDevices)
                    {
                        try
                        {
                            #region Load Devices ...

                            {
                                // The plug-in search runs only while MasterObject is null or
                                // DBNull. Once a plug-in has been bound, later passes go straight
                                // to the update section.
                                if (rDevice["MasterObject"].IsOneOf((object)null, DBNull.Value))
                                {
                                    // The extension test rejects files that the "*.dll" pattern
                                    // can also return with a longer extension. Requiring a length
                                    // above five leaves out names with fewer than two characters
                                    // before ".dll", such as "a.dll".
                                    foreach (string pluginPath in Directory.GetFiles(Path.Combine(Application.StartupPath, "Plugins"), "*.dll", SearchOption.TopDirectoryOnly).Where(PlugInFile => Path.GetExtension(PlugInFile).Equals(".dll", StringComparison.OrdinalIgnoreCase) && Path.GetFileName(PlugInFile).Length > 5))
                                    {
                                        try
                                        {
                                            #region Load plug-in ...

                                            {
                                                // Assemblies are cached by path in
                                                // PlugInInfo.LoadedPlugIns. Each path is loaded only
                                                // the first time any device search finds it, and a
                                                // failed load is logged and retried on the next
                                                // search.
                                                if (PlugInInfo.LoadedPlugIns.ContainsKey(pluginPath))
                                                    continue;
                                                Trace.Tracing.Default.LogString(Level.Message, "QueueController::DeviceInfo:UpdateExternalDevices:Loading plug-in", pluginPath);
                                                Assembly assembly = Assembly.LoadFrom(pluginPath);
                                                PlugInInfo.LoadedPlugIns.TryAdd(pluginPath, assembly);
                                                Trace.Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateExternalDevices:Plug-in loaded", assembly);
                                            }

                                            #endregion
                                        }
                                        catch (Exception ex)
                                        {
                                            Trace.Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateExternalDevices:Error loading plug-in", ex);
                                        }
                                    }
                                    // Every cached assembly is tried in turn, including those
                                    // loaded for other devices, until one produces a plug-in for
                                    // this device.
                                    foreach (KeyValuePair<string, Assembly> plugInEntry in PlugInInfo.LoadedPlugIns)
                                    {
                                        try
                                        {
                                            #region Find device plug-in ...

                                            {
                                                // The expected type is the file name plus ".PlugIn",
                                                // looked up without regard to case. For
                                                // "Plugins\Foo.dll" that is "Foo.PlugIn". A missing
                                                // type throws, and the catch below logs it and moves
                                                // on to the next assembly.
                                                Type? type = plugInEntry.Value.GetType(Path.GetFileNameWithoutExtension(plugInEntry.Key) + ".PlugIn", false, true);
                                                if (type == null)
                                                    throw new EntryPointNotFoundException("Class " + Path.GetFileNameWithoutExtension(plugInEntry.Key) + ".Plugin not found in assembly " + plugInEntry.Key);
                                                // A new QueueController is created for each assembly
                                                // tried and is passed to each of its constructors.
                                                QueueController queueController = new();
                                                foreach (ConstructorInfo constructorInfo in type.GetConstructors())
                                                {
                                                    try
                                                    {
                                                        #region Initialize device ...

                                                        {
                                                            Trace.Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateExternalDevices:Found plug-in constructor", constructorInfo);
                                                            // The arguments are the controller, the plug-in
                                                            // trace and the device row. A constructor with
                                                            // another signature throws here and is logged below
                                                            // as not matching.
                                                            constructorInfo.Invoke(new object[] { queueController, Trace.Tracing.PlugIns, rDevice });
                                                            Trace.Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateExternalDevices:Plug-in constructor called", constructorInfo);
                                                            // Success is judged by whether a plug-in is now
                                                            // registered under the device's Token. A Token that
                                                            // is not in GUID format makes the Guid constructor
                                                            // throw, and that is also logged as a constructor
                                                            // that did not match.
                                                            if (PlugInInfo.TryGetPlugInFromIdentifier(new Guid((string)rDevice["Token"]), out PlugInEntry plugInT))
                                                            {
                                                                Trace.Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateExternalDevices:Plug-in successfully initialized", plugInT);
                                                                using (new Lock(LockDevices, LockType.Writer))
                                                                    SetDevicePropertyInternal(rDevice, "MasterObject", plugInEntry.Value);
                                                                using (new Lock(LockDevices, LockType.Writer))
                                                                    SetDevicePropertyInternal(rDevice, "SlaveObject", plugInT);
                                                                using (new Lock(LockDevices, LockType.Writer))
                                                                    SetDevicePropertyInternal(rDevice, "Info", string.Empty);
                                                                break;
                                                            }
                                                        }

                                                        #endregion
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Trace.Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateExternalDevices:Plug-in constructor did not match");
                                                        Trace.Tracing.PlugIns.LogException("QueueController::DeviceInfo:UpdateExternalDevices:Plug-in constructor did not match", ex);
                                                    }
                                                }
                                                // After a match, this leaves the assembly loop.
                                                // Without it the remaining assemblies would be tried
                                                // for a device that is already bound.
                                                if (rDevice["SlaveObject"] is PlugInEntry)
                                                    break;
                                            }

                                            #endregion
                                        }
                                        catch (Exception ex)
                                        {
                                            Trace.Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateExternalDevices:Error loading plug-in", ex);
                                        }
                                    }
                                }
                            }

                            #endregion

                            #region Update devices ...

                            {
                                // This part runs on every pass for any device with a plug-in. It
                                // copies the plug-in's current reachability onto the row.
                                PlugInEntry? plugIn = rDevice["SlaveObject"] as PlugInEntry;
                                if (plugIn != null)
                                {
                                    using (new Lock(LockDevices, LockType.Writer))
                                        SetDevicePropertyInternal(rDevice, "Reachable", plugIn.Reachable);
                                    switch (plugIn.Reachable)
                                    {
                                        // False and Intermediate both record the device error,
                                        // with the plug-in's own exception attached.
                                        case TriState.False:
                                        case TriState.Intermediate:
                                            ErrorInfo.AddError($"ERR:00206-{(int)rDevice["Key"]}", plugIn.Exception, 0, string.Empty, rDevice);
                                            break;
                                        case TriState.True:
                                            {
                                                // The counts are of users and groups whose
                                                // VirtualIdentifier equals the plug-in's identifier.
                                                // With 4 users and 1 group, Info shows "4 users<br>1
                                                // groups" in the language's wording, split over two
                                                // lines by the HTML break.
                                                int usersOfDevice = UserInfo.GetUsers(string.Empty, FilterType.Custom, $"{nameof(PlugInInterface.Entity.VirtualIdentifier)} = '{plugIn.Identifier}'").Rows.Count;
                                                int groupsOfDevice = GroupInfo.GetGroups($"{nameof(PlugInInterface.Entity.VirtualIdentifier)} = '{plugIn.Identifier}'").Rows.Count;
                                                using (new Lock(LockDevices, LockType.Writer))
                                                    SetDevicePropertyInternal(rDevice, "Info", $"{usersOfDevice} {Language.InfoUsers}<br>{groupsOfDevice} {Language.InfoGroups}");
                                                ErrorInfo.RemoveError($"ERR:00206-{(int)rDevice["Key"]}");
                                                break;
                                            }
                                    }
                                }
                            }

                            #endregion
                        }
                        catch (Exception ex)
                        {
                            // Any failure in loading, binding or updating marks this device
                            // unreachable and records its error, and the loop then moves on to the
                            // next device.
                            using (new Lock(LockDevices, LockType.Writer))
                                SetDevicePropertyInternal(rDevice, "Reachable", TriState.False);
                            ErrorInfo.AddError($"ERR:00206-{(int)rDevice["Key"]}", messageArguments: rDevice);
                            Trace.Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateExternalDevices", ex);
                        }
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                Trace.Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateExternalDevices", ex);
            }

            // The user check thread is signalled after every pass, including a pass that threw, so
            // that it runs after the device states have been refreshed.
            Globals.StartCheckUsersThreadEvent.Set();
        } while (!Globals.UpdateExternalDevicesThreadEvent.WaitOrExit(60000));
        Trace.Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::DeviceInfo:UpdateExternalDevices");
    }
    
    /// <summary>
    /// Thread body for devices of the one web-service vendor. It sends a single request per device
    /// on each pass and uses only the result code to set Reachable and the device's error entry.
    /// </summary>
    private static void UpdateWebSites()
    {
        Trace.Tracing.Default.EnterThreadEx(Level.Message, "QueueController::DeviceInfo:UpdateWebSites");
        while (!CDSInfo.IsInitialized)
        {
            Trace.Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateWebSites:Velvodex lib manager not initialized, waiting...");
            Thread.Sleep(1000);
        }
        do
        {
            try
            {
                #region Update web sites ...

                {
                    TryGetDevicesByQuery(Entry => ((string)Entry["Vendor"]).IsOneOf("IFTTT"), out List<DataRow> dtDevices);
                    Trace.Tracing.Default.LogDataTable(Level.Message, "QueueController::DeviceInfo:UpdateWebSites:Web sites", dtDevices.ToDataTable(DevicesTable));
                    foreach (DataRow rDevice in dtDevices)
                    {
                        // The device name is sent as the alias together with a fixed event name.
                        // The request only serves to test reachability, and its result is not
                        // used.
                        Dictionary<string, string> args = new(StringComparer.OrdinalIgnoreCase)
                        {
                            ["DeviceVendor"] = (string)rDevice["Vendor"],
                            ["DeviceType"] = (string)rDevice["Type"],
                            ["Callback"] = string.Empty,
                            ["ResultType"] = "String",
                            ["Alias"] = (string)rDevice["Name"],
                            ["Event"] = "dummy"
                        };
                        if (WebServer.ExecuteWebRequest(args, out string html, out object result, out Exception ex, false) != RESULT.OK)
                        {
                            using (new Lock(LockDevices, LockType.Writer))
                                SetDevicePropertyInternal(rDevice, "Reachable", TriState.False);
                            // The html returned by the failed request is recorded with the error,
                            // in place of the device row that the other loops attach.
                            ErrorInfo.AddError($"ERR:00205-{(int)rDevice["Key"]}", ex, 0, string.Empty, html);
                            continue;
                        }
                        using (new Lock(LockDevices, LockType.Writer))
                            SetDevicePropertyInternal(rDevice, "Reachable", TriState.True);
                        ErrorInfo.RemoveError($"ERR:00205-{(int)rDevice["Key"]}");
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                Trace.Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateWebSites", ex);
            }
        } while (!Globals.UpdateWebSitesThreadEvent.WaitOrExit(60000));
        Trace.Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::DeviceInfo:UpdateWebSites");
    }

    /// <summary>
    /// Returns true only when fileName, resolved against folder, lies inside that folder. Appending
    /// a separator to the base means a sibling such as "Wallboard2\x" does not pass as inside
    /// "Wallboard". If fileName is rooted, Path.Combine returns it unchanged, so an absolute path
    /// outside the folder returns false. With "..\x.htmlx" the path resolves one level up and the
    /// method also returns false. The comparison ignores case.
    /// </summary>
    private static bool IsPathInFolder(string folder, string fileName)
    {
        string baseFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(Path.Combine(baseFolder, fileName));
        return fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase);
    }

    #endregion
}
