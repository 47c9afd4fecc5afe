using System;
using System.Collections.Generic;
using Gurock.SmartInspect;
using PlugInInterface.Enums;
using Trace;

namespace PriviTro
{
    /// <summary>
    /// The states of the users of a group (or of one user), as the PBX reports them to UserInfo.
    /// </summary>
    public static class CachedUserStates
    {
        /// <summary>
        /// Asks for fresh states on the next update; the update clears it.
        /// </summary>
        public static bool ForceUpdate;

        /// <summary>
        /// Fills Users with an entry per user of the group or user NameOrNumber (all of them, as
        /// FilterType.All asks); false when the name is neither a user nor a group.
        /// </summary>
        public static bool UpdateUserStates(string NameOrNumber, FilterType Filter, ref Dictionary<string, UserInfoEntry> Users)
        {
            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::CachedUserStates:UpdateUserStates");
            try
            {
                var Names = new List<string>();
                if (CachedUsers.UpdateUsers(NameOrNumber, ref Names, false) == 9)
                    return false;
                foreach (var Name in Names)
                    Users[Name] = new UserInfoEntry { Name = Name, State = UserInfo.GetState(Name) };
                ForceUpdate = false;
                return true;
            }
            catch (Exception ex)
            {
                Tracing.Controller.TryLogException("QueueController::CachedUserStates:UpdateUserStates", ex);
                return false;
            }
            finally
            {
                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::CachedUserStates:UpdateUserStates");
            }
        }
    }
}
