using System;
using System.Collections.Generic;
using Gurock.SmartInspect;
using Mono.Unix;
using Mono.Unix.Native;
using PriviTro.ExternalDevicesInterop;
using SharedExtensions;
using Trace;

namespace PriviTro
{
    /// <summary>
    /// Runs the service in a console: starts its parts in order, waits for Ctrl+C or SIGTERM,
    /// then disposes them in reverse order.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var stops = new Stack<Action>();

            // Tracing starts first (its static constructor reads the settings and opens the logs)
            // and is disposed last.
            Tracing.Default.LogMessage(Level.Message, "QueueController::Program:Main:Starting");
            stops.Push(Tracing.Dispose);

            // The performance counters and the watchdog's sampling thread.
            PerformanceInfo.Init();
            stops.Push(PerformanceInfo.Dispose);

            LicenseInfo.Init();
            Console.WriteLine($"Licence: {LicenseInfo.BaseMode}; errors: {ErrorInfo.NumberOfErrors()}");

            // The database first: the queue and call stores write their CDRs and call infos to it.
            Database.Init();
            stops.Push(Database.Dispose);
            Console.WriteLine($"Database: {Database.GetConnectionState(DatabaseConnectionType.CDR)}");
            QueueInfo.Init();
            stops.Push(QueueInfo.Dispose);

            // The PBX configuration: users, groups and numbers into the program's tables, then the
            // worker that carries out group log-ons and log-offs.
            PlugInInfo.Init();
            CDSInfo.Init();
            stops.Push(CDSInfo.Dispose);
            GroupInfo.Init();
            stops.Push(GroupInfo.Dispose);

            // The queue statistics, first from the PBX's global copy, and the shared phonebook.
            StatisticInfo.Init(true);
            PhonebookInfo.Init();
            stops.Push(PhonebookInfo.Dispose);
            // The conference rooms: the numbers of the PBX's conference user.
            ConferenceInfo.Init();
            stops.Push(ConferenceInfo.Dispose);

            // The outside devices (lights, wallboards, triggers, calendars, plug-ins), each kind on
            // its own worker.
            DeviceInfo.Init();
            stops.Push(DeviceInfo.Dispose);
            Console.WriteLine($"PBX: {UserInfo.UsersTable.Rows.Count} users, {GroupInfo.GroupsTable.Rows.Count} groups");

            // The web server: the pages, their actions and the calls of other queue servers.
            WebServer.Init();
            stops.Push(WebServer.Dispose);
            Console.WriteLine($"Web server: http://localhost:{WebServer.Port}/");

            // The call engine: the PBX's call-routing scripts hand their calls to VelvodexWareInterop
            // objects; at the stop the scripts of running calls get them back.
            stops.Push(VelvodexWareInterop.DisposeAll);

            Console.WriteLine("PriviTro is running. Press Ctrl+C to stop.");
            UnixSignal.WaitAny(new[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) });

            Console.WriteLine("PriviTro is stopping.");
            // Worker threads waiting through WaitOrExit/SleepOrExit end first.
            WaitHandlesExtensionMethods.ExitEvent.Set();
            while (stops.Count > 0)
                stops.Pop()();
            Console.WriteLine("PriviTro stopped.");
            // Ends the process at once: the worker threads that wait on their events are not
            // woken again now that their parts are gone.
            Environment.Exit(0);
            return 0;
        }
    }
}
