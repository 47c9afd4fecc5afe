// Stand-in for a PBX plug-in of the program (a plug-in of type Pbx for another telephone system,
// which these machines lack). Loaded from the folder Plugins for a device of type Pbx, it registers
// under the device's token, reports the users of its PBX (StandInPbx.json beside it) to the program
// and keeps the groups and memberships the program gives it in memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Gurock.SmartInspect;
using Newtonsoft.Json;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using PlugInInterface.PBXInterop;
using PlugInInterface.QueueControllerInterop;

namespace StandInPbx
{
    public class PlugIn : IPbx
    {
        private class Configuration
        {
            public List<Dictionary<string, string>> Users = new List<Dictionary<string, string>>();
        }

        private readonly IQueueController Controller;
        private readonly Session Trace;
        public readonly PlugInEntry Entry;

        /// <summary>The groups of this PBX, each with its members in order.</summary>
        public readonly Dictionary<string, List<string>> Groups = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public PlugIn(IQueueController Controller, Session Trace, DataRow Device)
        {
            this.Controller = Controller;
            this.Trace = Trace;
            Entry = new PlugInEntry { Identifier = new Guid((string)Device["Token"]), Type = PlugInType.Pbx, Source = "StandInPbx " + Device["Host"], SourceType = "StandInPbx", Pbx = this, Initialized = true, Reachable = TriState.True };
            Controller.Register(Entry);
            var File = Path.Combine(Path.GetDirectoryName(typeof(PlugIn).Assembly.Location), "StandInPbx.json");
            foreach (var User in JsonConvert.DeserializeObject<Configuration>(System.IO.File.ReadAllText(File)).Users)
            {
                Controller.SetUserProperty(User["Name"], "ID", User["ID"], Entry);
                Controller.SetUserProperty(User["Name"], "InternalNumber", User["Number"], Entry);
            }
        }

        public void CreateGroup(string GroupName, GroupType Type, PlugInEntry PlugIn)
        {
            Trace?.LogMessage("StandInPbx:CreateGroup:{0}", GroupName);
            lock (Groups)
                if (!Groups.ContainsKey(GroupName))
                    Groups[GroupName] = new List<string>();
            Controller.SetGroupProperty(GroupName, "Name", GroupName, PlugIn);
        }

        public void DeleteGroup(string GroupName, GroupType Type, PlugInEntry PlugIn)
        {
            lock (Groups)
                if (Type == GroupType.Normal && Groups.Remove(GroupName))
                    Controller.DeleteGroup(GroupName, PlugIn);
        }

        public void SyncCheck(string GroupName, PlugInEntry PlugIn)
        {
        }

        public void LogOnUserToGroup(string GroupName, string UserName, PlugInEntry PlugIn)
        {
            Trace?.LogMessage("StandInPbx:LogOnUserToGroup:{0}:{1}", GroupName, UserName);
            lock (Groups)
                if (Groups.TryGetValue(GroupName, out var Members) && !Members.Contains(UserName))
                    Members.Add(UserName);
        }

        public void LogOffUserFromGroup(string GroupName, string UserName, PlugInEntry PlugIn)
        {
            lock (Groups)
                if (Groups.TryGetValue(GroupName, out var Members))
                    Members.Remove(UserName);
        }

        public void SortGroupMembers(string GroupName, PlugInEntry PlugIn)
        {
            lock (Groups)
                if (Groups.TryGetValue(GroupName, out var Members))
                    Members.Sort(StringComparer.OrdinalIgnoreCase);
        }

        public void Dispose(PlugInEntry PlugIn)
        {
        }
    }
}
