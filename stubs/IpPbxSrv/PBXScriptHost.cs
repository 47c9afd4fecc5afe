// Stand-in for the PBX host's script engine (SwyxWare), which these machines lack: it runs the call
// routing of the user a call is for. For a user with CallQueue parameters in PbxConfiguration.json
// it plays the part of the call-routing script's CallQueue block: it creates the COM object the
// block names, found by its ProgId among the loaded assemblies as CreateObject would, hands it the
// script, the call, the user and the parameters (the call may override some), runs the hook
// function whenever the object asks for it and ends the call with the value the object returns.
// Calls come as JSON files (a PBXCallRequest) dropped into the folder Calls beside the program,
// each answered by a .log file of the same name with the call's course, or through PlaceCall.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Newtonsoft.Json;
using SWConfigDataClientLib;

namespace IpPbxSrv
{
    /// <summary>A call to place.</summary>
    public class PBXCallRequest
    {
        public string CallerNumber = string.Empty;
        public string CallerName = string.Empty;
        public string CalledNumber = string.Empty;
        public string CallingDeviceType = "Trunk";
        /// <summary>The keys the caller presses, in order, one at each prompt that waits for a key.</summary>
        public string Keys = string.Empty;
        /// <summary>Seconds from the start after which the caller hangs up.</summary>
        public double HangUpAfter = 60;
        /// <summary>CallQueue parameters of the called user that this call overrides.</summary>
        public Dictionary<string, string> Parameters = new Dictionary<string, string>();
    }

    public static class PBXScriptHost
    {
        /// <summary>The ProgId the CallQueue block of the call-routing script creates.</summary>
        public const string CallQueueProgId = "PriviTro.CallQueue";

        // The hook values the CallQueue object answers with (custom delivery, changed state).
        private const int CustomDeliveryHook = 0x2, ChangedStateHook = 0x4;

        private static readonly HashSet<string> Started = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Watches the folder Calls beside the program for call files, twice a second.</summary>
        internal static void Start()
        {
            var Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Calls");
            var Watcher = new Thread(() =>
            {
                while (true)
                {
                    if (Directory.Exists(Folder))
                        foreach (var File in Directory.GetFiles(Folder, "*.json").Where(f => !System.IO.File.Exists(Path.ChangeExtension(f, ".log"))))
                            lock (Started)
                                if (Started.Add(File))
                                    new Thread(() => PlaceCall(File)) { IsBackground = true }.Start();
                    Thread.Sleep(500);
                }
            });
            Watcher.IsBackground = true;
            Watcher.Name = "PBX call files";
            Watcher.Start();
        }

        private static void PlaceCall(string File)
        {
            List<string> Course;
            try
            {
                Course = PlaceCall(JsonConvert.DeserializeObject<PBXCallRequest>(System.IO.File.ReadAllText(File))).Course;
            }
            catch (Exception ex)
            {
                Course = new List<string> { "The call could not be placed: " + ex.Message };
            }
            System.IO.File.WriteAllLines(Path.ChangeExtension(File, ".log"), Course);
        }

        /// <summary>Places the call and returns it once it has ended.</summary>
        public static PBXScriptCall PlaceCall(PBXCallRequest Request)
        {
            var Host = PbxHost.Connect("localhost");
            var Call = new PBXScriptCall(Host, Request);
            PbxUser User;
            lock (Host.Data)
            {
                var Numbers = Host.Data.InternalNumbers.Where(n => n.Number == Request.CalledNumber).Select(n => n.UserID).Concat(Host.Data.PublicNumbers.Where(n => n.Number == Request.CalledNumber).Select(n => n.UserID));
                User = Host.Data.Users.FirstOrDefault(u => Numbers.Contains(u.UserID) || string.Equals(u.Name, Request.CalledNumber, StringComparison.OrdinalIgnoreCase));
            }
            var Class = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(t => t.GetCustomAttribute<ProgIdAttribute>()?.Value == CallQueueProgId);
            if (User?.CallQueue == null || Class == null)
            {
                Call.End(User == null ? "Nobody has this number" : User.CallQueue == null ? "The call routing of " + User.Name + " has no CallQueue block" : "No program provides " + CallQueueProgId);
                return Call;
            }
            var Parameters = new Dictionary<string, string>(User.CallQueue, StringComparer.OrdinalIgnoreCase);
            foreach (var Parameter in Request.Parameters ?? new Dictionary<string, string>())
                Parameters[Parameter.Key] = Parameter.Value;
            Call.Log($"Call routing of {User.Name}: CallQueue {CallQueueProgId}");
            var Queue = Activator.CreateInstance(Class);
            try
            {
                object Invoke(string Method, params object[] Arguments) => Class.GetMethod(Method).Invoke(Queue, Arguments);
                var Hook = (int)Invoke("ProcessCall", new PBXScript(), Call, new PBXScriptUser(User.Name, (int)User.State), Parameters);
                while (Hook == CustomDeliveryHook || Hook == ChangedStateHook)
                {
                    Call.Log(Hook == CustomDeliveryHook ? "Custom delivery function" : "Changed state function");
                    Hook = (int)Invoke("Proceed");
                }
                Call.ReturnValue = (int)Class.GetProperty("ReturnValue").GetValue(Queue);
                Call.Log("CallQueue returns " + Call.ReturnValue);
            }
            finally
            {
                (Queue as IDisposable)?.Dispose();
            }
            Call.End("Call ended by the call routing");
            return Call;
        }
    }
}
