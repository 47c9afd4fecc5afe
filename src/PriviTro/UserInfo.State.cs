/*
 * Reads and writes per-user data for the static UserInfo class: column values from user DataRows
 * and presence states held in UsersStateTable, keyed by user name. GetUserProperty takes the
 * LockUsers reader lock, finds the row through TryGetUser and hands it to GetUserPropertyInternal,
 * which also derives computed properties from several post-processing columns. The SetState
 * overloads store a new state and report whether it differs from the stored one. GetResultingState
 * merges the states that several plug-ins hold for one user into a single state by a fixed
 * priority.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gurock.SmartInspect;
using IpPbxSrv;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using SharedExtensions;
using PriviTro.ExternalDevicesInterop;
using Trace;
using static Trace.TracingExtensionMethods;

namespace PriviTro
{
	public static partial class UserInfo
	{
		/// <summary>
		/// Never throws: a missing user or any exception, including a failed cast inside
		/// GetUserPropertyInternal, is logged and the caller gets DefaultValue.
		/// </summary>
		public static object GetUserProperty(string VirtualName, string PropertyName, object DefaultValue, bool Lock = true, PlugInEntry PlugIn = null)
		{
			Tracing.Default.EnterThreadEx(Level.Debug, @"QueueController::UserInfo:GetUserProperty");
			Tracing.Default.LogDebug($@"QueueController::UserInfo:GetUserProperty:UserName:{VirtualName} PropertyName:{
					PropertyName} DefaultValue:{DefaultValue} PlugIn:{PlugIn}");

			// Starting from DefaultValue is what makes every failure path return the default.
			var LocalResult = DefaultValue;

			try
			{
				using (new Lock(LockUsers, LockType.Reader, Lock))
				{
					if (TryGetUser(VirtualName, out var User, PlugIn))
						LocalResult = GetUserPropertyInternal(User, PropertyName, DefaultValue);
					else
						Tracing.Default.LogDebug(@"QueueController::UserInfo:GetUserProperty:User not found");
				}
			}
			catch (Exception Ex)
			{
				Tracing.Default.TryLogException(@"QueueController::UserInfo:GetUserProperty", Ex);
			}
			finally
			{
				Tracing.Default.LogDebug($@"QueueController::UserInfo:GetUserProperty:Result:{LocalResult}");
				Tracing.Default.LeaveThreadEx(Level.Debug, @"QueueController::UserInfo:GetUserProperty");
			}

			return LocalResult;
		}

		/// <summary>
		/// Computed names are handled first. Anything else is read directly from the row's column.
		/// </summary>
		private static object GetUserPropertyInternal(DataRow User, string PropertyName, object DefaultValue)
		{
			switch (PropertyName)
			{
				// True if any flag is set. Failure, Manual, CallRouting and Outgoing count only
				// while PostProcessingEndDate is still in the future. For example,
				// IsPostProcessingManual set with an end date one minute ago gives false unless
				// another flag is set.
				case "IsPostProcessing":
					if ((bool)User["IsPostProcessingPickup"]) return true;
					if ((bool)User["IsPostProcessingRating"]) return true;
					if ((bool)User["IsPostProcessingAutoLogOff"]) return true;
					if ((bool)User["IsPostProcessingFailure"] && (DateTime)User["PostProcessingEndDate"] > DateTime.Now) return true;
					if ((bool)User["IsPostProcessingCustom"]) return true;
					if ((bool)User["IsPostProcessingPersistent"]) return true;
					if ((bool)User["IsPostProcessingPaused"]) return true;
					if ((bool)User["IsPostProcessingManual"] && (DateTime)User["PostProcessingEndDate"] > DateTime.Now) return true;
					if ((bool)User["IsPostProcessingCallRouting"] && (DateTime)User["PostProcessingEndDate"] > DateTime.Now) return true;
					if ((bool)User["IsPostProcessingOutgoing"] && (DateTime)User["PostProcessingEndDate"] > DateTime.Now) return true;
					return false;

				// Uses the same checks in the same order as IsPostProcessing, so the first flag
				// that matches decides the cause. With both Pickup and Manual active the result is
				// PickupStarted. Keep both lists in step.
				case "PostProcessingCause":
					if ((bool)User["IsPostProcessingPickup"]) return PostProcessingCause.PickupStarted;
					if ((bool)User["IsPostProcessingRating"]) return PostProcessingCause.RatingStarted;
					if ((bool)User["IsPostProcessingAutoLogOff"]) return PostProcessingCause.AutoLogOff;
					if ((bool)User["IsPostProcessingFailure"] && (DateTime)User["PostProcessingEndDate"] > DateTime.Now) return PostProcessingCause.Failure;
					if ((bool)User["IsPostProcessingCustom"]) return PostProcessingCause.Custom;
					if ((bool)User["IsPostProcessingPersistent"]) return PostProcessingCause.Persistent;
					if ((bool)User["IsPostProcessingPaused"]) return PostProcessingCause.Paused;
					if ((bool)User["IsPostProcessingManual"] && (DateTime)User["PostProcessingEndDate"] > DateTime.Now) return PostProcessingCause.Manual;
					if ((bool)User["IsPostProcessingCallRouting"] && (DateTime)User["PostProcessingEndDate"] > DateTime.Now) return PostProcessingCause.CallRouting;
					if ((bool)User["IsPostProcessingOutgoing"] && (DateTime)User["PostProcessingEndDate"] > DateTime.Now) return PostProcessingCause.Outgoing;
					return PostProcessingCause.None;

				case "State":
					// Unlike GetState, there is no TryGetValue fallback here for a name missing
					// from UsersStateTable.
					return UsersStateTable[(string)User["Name"]];

				default:
					// Both an unknown column name and a DBNull value give DefaultValue.
					var Result = UsersTable.Columns.Contains(PropertyName) ? User[PropertyName] : DefaultValue;
					return Result == DBNull.Value ? DefaultValue : Result;
			}
		}

		public static void SetInternalNumber(string VirtualName, string InternalNumber, bool Lock = true, PlugInEntry PlugIn = null) =>
			SetUserProperty(VirtualName, "InternalNumber", InternalNumber, Lock, PlugIn);

		/// <summary>
		/// Returns string.Empty when the user is not found or the lookup fails.
		/// </summary>
		public static string GetInternalNumber(string VirtualName, bool Lock = true, PlugInEntry PlugIn = null) =>
			(string)GetUserProperty(VirtualName, "InternalNumber", string.Empty, Lock, PlugIn);

		public static string GetPublicNumber(string VirtualName, bool Lock = true, PlugInEntry PlugIn = null) =>
			(string)GetUserProperty(VirtualName, "PublicNumber", string.Empty, Lock, PlugIn);

		/// <summary>
		/// ActiveState is the previously stored state, or Unavailable if the user has none.
		/// NewState stays Unavailable unless the PBX supplies a state.
		/// </summary>
		public static UserStateEx SetState(string UserName, PBXConfigUser PbxUser, out bool Changed, out UserStateEx ActiveState)
		{
			if (!UsersStateTable.TryGetValue(UserName, out ActiveState))
				ActiveState = UserStateEx.UserStateUnavailable;

			var NewState = UserStateEx.UserStateUnavailable;

			// Without a PBX configuration nothing is stored and no change is reported.
			if (CDSInfo.PBXConfig == null)
			{
				Changed = false;
				return UserStateEx.UserStateUnavailable;
			}

			if (PbxUser == null)
			{
				PBXDispatchCollection PbxUsers = null;
				try
				{
					// If the address matches several PBX users, the last one's state wins. If the
					// lookup throws, NewState stays Unavailable.
					PbxUsers = (PBXDispatchCollection)CDSInfo.PBXConfig.GetUserByAddress(UserName);
					foreach (PBXConfigUser u in PbxUsers)
						NewState = (UserStateEx)u.State;
				}
				catch (Exception Ex)
				{
					Tracing.Default.TryLogException(@"QueueController::UserInfo:UpdateUserStates", Ex);
				}
			}
			else
				NewState = (UserStateEx)PbxUser.State;

			// Task that saves the new state after a delay to make sure we have no late events
			if (ActiveState.IsOneOf(UserStateEx.UserStateSpeakingInternal, UserStateEx.UserStateSpeakingExternal) && ActiveState != NewState)
			{
				// The return value and Changed already reflect NewState, but the table keeps the
				// speaking state until Globals.UserStateRefreshTimeout has passed. A direct write
				// for this user inside that window is replaced when the task runs.
				Task.Run(() =>
				{
					Tracing.Default.LogVerbose(@"QueueController::UserInfo:SetUserState:Delayed saving for user " + UserName);
					Thread.CurrentThread.SleepOrExit(Globals.UserStateRefreshTimeout);
					Tracing.Default.LogVerbose(@"QueueController::UserInfo:SetUserState:Status for user " + UserName + " saved");
					UsersStateTable[UserName] = NewState;
				});
			}
			else
				UsersStateTable[UserName] = NewState;

			// Compares with the state read at entry, not with what the table holds after a
			// deferred write.
			Changed = NewState != ActiveState;
			return NewState;
		}
		/// <summary>
		/// Stores the given state at once, with no delay even when leaving a speaking state.
		/// </summary>
		public static UserStateEx SetState(string UserName, UserStateEx State, out bool Changed, out UserStateEx ActiveState)
		{
			if (!UsersStateTable.TryGetValue(UserName, out ActiveState))
				ActiveState = UserStateEx.UserStateUnavailable;

			UsersStateTable[UserName] = State;
			Changed = State != ActiveState;
			return State;
		}

		/// <summary>
		/// Maps VirtualName to the table key through GetUserName for the given plug-in and falls
		/// back to Unavailable.
		/// </summary>
		public static UserStateEx GetState(string VirtualName, PlugInEntry PlugIn = null) =>
			!UsersStateTable.TryGetValue(GetUserName(VirtualName, PlugIn), out var State) ? UserStateEx.UserStateUnavailable : State;

		public static UserStateEx GetResultingState(string VirtualName, out PlugInEntry StatusPlugIn, bool Routing = false, PlugInEntry PlugIn = null)
		{
			var PresentingState = new System.Collections.Generic.List<PlugInEntry>();
			var DnDState = new System.Collections.Generic.List<PlugInEntry>();
			var BusyState = new System.Collections.Generic.List<PlugInEntry>();
			var AwayState = new System.Collections.Generic.List<PlugInEntry>();
			var LoggedOnState = new System.Collections.Generic.List<PlugInEntry>();
			StatusPlugIn = null;

			System.Collections.Generic.Dictionary<Guid, PlugInEntry> PlugIns;
			// A Status plug-in, a default Pbx plug-in and no plug-in all iterate status plug-ins.
			// Only a non-default Pbx plug-in iterates Pbx plug-ins.
			if (PlugIn?.Type == PlugInType.Status)
				PlugIns = PlugInInfo.GetAllStatusPlugIns(PlugIn);
			else if (PlugIn?.Type == PlugInType.Pbx && PlugInEntry.IsDefault(PlugIn))
				PlugIns = PlugInInfo.GetAllStatusPlugIns(null);
			else if (PlugIn?.Type == PlugInType.Pbx)
				PlugIns = PlugInInfo.GetAllPbxPlugIns(PlugIn);
			else
				PlugIns = PlugInInfo.GetAllStatusPlugIns(null);
			foreach (var StatusPlugIn2 in PlugIns)
			{
				// Assigned before the checks so that an early return reports the plug-in that
				// produced the state. If nothing matches, it is left as the last plug-in iterated
				// rather than null.
				StatusPlugIn = StatusPlugIn2.Value;

				if (!UsersStateTable.TryGetValue(GetUserName(VirtualName, StatusPlugIn2.Value), out var State))
					continue;

				// Call-related and logged-off states end the loop at once, in this order. The
				// External speaking and presenting states map onto their internal counterparts.
				if (State.IsOneOf(UserStateEx.UserStateLoggedOff)) return UserStateEx.UserStateLoggedOff;
				if (State.IsOneOf(UserStateEx.UserStatePresenting)) return UserStateEx.UserStatePresenting;
				if (State.IsOneOf(UserStateEx.UserStateSpeakingExternal)) return UserStateEx.UserStateSpeakingExternal;
				if (State.IsOneOf(UserStateEx.UserStateSpeakingInternal)) return UserStateEx.UserStateSpeakingInternal;
				if (State.IsOneOf(UserStateEx.UserStateAlerting)) return UserStateEx.UserStateAlerting;
				if (State.IsOneOf(UserStateEx.UserStateTransferring)) return UserStateEx.UserStateTransferring;
				if (State.IsOneOf(UserStateEx.UserStateExternalSpeaking)) return UserStateEx.UserStateSpeakingExternal;
				if (State.IsOneOf(UserStateEx.UserStateExternalPresenting)) return UserStateEx.UserStatePresenting;
				if (State.IsOneOf(UserStateEx.UserStateDoNotDisturb, UserStateEx.UserStateExternalDoNotDisturb) && !Routing) DnDState.Add(StatusPlugIn2.Value);
				// When routing, a plug-in flagged IgnoreDoNotDisturbForRouting does not contribute
				// its do-not-disturb state.
				if (State.IsOneOf(UserStateEx.UserStateDoNotDisturb, UserStateEx.UserStateExternalDoNotDisturb) && Routing && !StatusPlugIn2.Value.IgnoreDoNotDisturbForRouting) DnDState.Add(StatusPlugIn2.Value);
				if (State.IsOneOf(UserStateEx.UserStateExternalBusy) && !Routing) BusyState.Add(StatusPlugIn2.Value);
				// External busy under routing is governed by IgnoreAwayForRouting, and it surfaces
				// below as UserStateBusy.
				if (State.IsOneOf(UserStateEx.UserStateExternalBusy) && Routing && !StatusPlugIn2.Value.IgnoreAwayForRouting) BusyState.Add(StatusPlugIn2.Value);
				if (State.IsOneOf(UserStateEx.UserStateAway, UserStateEx.UserStateExternalAway) && !Routing) AwayState.Add(StatusPlugIn2.Value);
				if (State.IsOneOf(UserStateEx.UserStateAway, UserStateEx.UserStateExternalAway) && Routing && !StatusPlugIn2.Value.IgnoreAwayForRouting) AwayState.Add(StatusPlugIn2.Value);
				if (State.IsOneOf(UserStateEx.UserStateLoggedOn)) LoggedOnState.Add(StatusPlugIn2.Value);
			}

			// Priority is DoNotDisturb, then Busy, then Away, then LoggedOn. For the first three
			// the last matching plug-in is reported, for LoggedOn the first. For example, plug-in
			// A Away and plug-in B DoNotDisturb gives DoNotDisturb with B.
			if (DnDState.Any())
			{
				StatusPlugIn = DnDState.Last();
				return UserStateEx.UserStateDoNotDisturb;
			}

			if (BusyState.Any())
			{
				StatusPlugIn = BusyState.Last();
				return UserStateEx.UserStateBusy;
			}

			if (AwayState.Any())
			{
				StatusPlugIn = AwayState.Last();
				return UserStateEx.UserStateAway;
			}

			if (LoggedOnState.Any())
			{
				StatusPlugIn = LoggedOnState.First();
				return UserStateEx.UserStateLoggedOn;
			}

			// Reached when no plug-in has an entry for the user or none of the stored states is
			// checked above.
			return UserStateEx.UserStateUnavailable;
		}
	}
}
