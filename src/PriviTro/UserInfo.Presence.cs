/*
 * Keeps per-user presence, status text and post-processing values in the shared UserInfo store,
 * and writes a user's configuration to disk. SetExternalState takes a state reported by a plug-in
 * and stores it in UsersStateTable under the internal user name. For a Status plug-in it then
 * pushes free text and presence flags to the phone client in a background task and opens or closes
 * a virtual call. For a Pbx plug-in it opens or closes a virtual call, updates the ready date and
 * writes a group log entry. The other accessors wrap SetUserProperty and GetUserProperty with a
 * fixed property name and the default returned when nothing is stored. The post-processing setter
 * and getters switch from the virtual name to the raw number when the name is not a known user, so
 * callers must pass the same pair to reach the same entry.
 */
using System;
using System.Data;
using System.IO;
using System.Threading.Tasks;

using SharedExtensions;

using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using Trace;



namespace PriviTro
{
	public static partial class UserInfo
	{
		/// <summary>
		/// Returns NotOK for an empty name, NotFound when no user row matches, NotOK when anything
		/// in the body throws, and OK otherwise. The state table is read under two keys: the
		/// internal name holds the last external state and the virtual name holds the user's own
		/// state.
		/// </summary>
		static public RESULT SetExternalState(string VirtualNameOrMailAddress, UserStateEx State, string StateText, PlugInEntry PlugIn = null)
		{
			Trace.Tracing.Default.EnterThreadEx(Gurock.SmartInspect.Level.Debug, "QueueController::UserInfo:SetExternalState");
			Trace.Tracing.Default.LogVerbose($"QueueController::UserInfo:SetExternalState:Name:{VirtualNameOrMailAddress} State:{State} StateText:{StateText} PlugIn:{PlugIn}");

			// Error stays NotOK unless the try block runs to its end; exceptions are logged and
			// swallowed, so NotOK is all the caller sees of a failure.
			RESULT Error = RESULT.NotOK;

			if (string.IsNullOrEmpty(VirtualNameOrMailAddress)) return RESULT.NotOK;

			// Either a virtual name or a mail address can find the row; the VirtualName column of
			// that row is then used as the user's key everywhere below.
			if (!TryGetUser(VirtualNameOrMailAddress, out DataRow dataRow, PlugIn)) return RESULT.NotFound;

			try
			{
				string VirtualName = (string)dataRow["VirtualName"];
				// InternalName is the UsersStateTable key for the external state, separate from
				// the VirtualName key read for ActiveState.
				string InternalName = GetUserName(VirtualName, PlugIn);
				string PublicNumber = (string)dataRow["PublicNumber"];
				string UserID = String.Empty;
				// These are direct casts, so a DBNull in any of the three columns throws
				// InvalidCastException and the method returns NotOK through the catch block.
				string ActiveStateText = (string)dataRow["FreeStatusText"];

				if (!UsersStateTable.TryGetValue(InternalName, out UserStateEx ActiveExternalState))
					ActiveExternalState = UserStateEx.UserStateUnavailable;

				// ActiveState is the user's own state; the background task uses it only to skip
				// presence updates that would change nothing.
				if (!UsersStateTable.TryGetValue(VirtualName, out UserStateEx ActiveState))
					ActiveState = UserStateEx.UserStateUnavailable;

				// The new state is stored at once, before the background task runs, so the next
				// call compares against this value.
				UsersStateTable[InternalName] = State;

				// Status path: runs only when the external state or the free text differs from
				// what was stored and a numeric user ID can be resolved for the virtual name;
				// UserID is captured by the task below.
				if (!PlugInEntry.IsNullOrDefault(PlugIn) &&
					 PlugIn.Type == PlugInType.Status &&
					 (ActiveExternalState != State || ActiveStateText != StateText) &&
					 TryGetUserIDFromUserName(VirtualName, out UserID))
				{
					// The task is not awaited, so the method can return OK before the phone client
					// is updated, and exceptions thrown inside the task do not reach the catch
					// block below.
					Task.Run(() =>
					{
						TriState Away = TriState.NotSet;
						TriState DND = TriState.NotSet;
						Boolean Modified = false;

						Trace.Tracing.Default.LogMessage($"QueueController::UserInfo:SetExternalState:State for User:{VirtualName} changed from:{ActiveExternalState} ({ActiveStateText}) to:{State} ({StateText})");

						// The free text is compared with the value read from the row before the
						// task started; it is sent to the phone client and stored back on the
						// user.
						if (ActiveStateText != StateText)
						{
							CDSInfo.PhoneClientFacade.SetUserFreeText(UserID.ToInt32(), StateText);
							SetUserProperty(VirtualName, "FreeStatusText", StateText);
						}

						if (ActiveExternalState == UserStateEx.UserStateExternalDoNotDisturb && State == UserStateEx.UserStateExternalAvailable)
						{
							DND = TriState.False;
							StateText = String.Empty;
							Modified = true;
						}
						else if (ActiveExternalState == UserStateEx.UserStateExternalBusy && State == UserStateEx.UserStateExternalAvailable)
						{
							DND = TriState.False;
							StateText = String.Empty;
							Modified = true;
						}
						else if (ActiveExternalState == UserStateEx.UserStateExternalAway && State == UserStateEx.UserStateExternalAvailable)
						{
							Away = TriState.False;
							StateText = String.Empty;
							Modified = true;
						}
						else if (ActiveExternalState == UserStateEx.UserStateExternalSpeaking && State == UserStateEx.UserStateExternalAvailable)
						{
							DND = TriState.False;
							StateText = String.Empty;
							Modified = true;
						}
						else if (ActiveExternalState == UserStateEx.UserStateExternalPresenting && State == UserStateEx.UserStateExternalAvailable)
						{
							DND = TriState.False;
							StateText = String.Empty;
							Modified = true;
						}
						else if (ActiveExternalState == UserStateEx.UserStateExternalUnavailable && State == UserStateEx.UserStateExternalAvailable)
						{
							DND = TriState.False;
							StateText = String.Empty;
							Modified = true;
						}
						else if (ActiveExternalState == UserStateEx.UserStateExternalUnavailable && State == UserStateEx.UserStateExternalAvailable)
						{
							Away = TriState.False;
							StateText = String.Empty;
							Modified = true;
						}
						else if (State == UserStateEx.UserStateExternalAway)
						{
							Away = TriState.True;
							Modified = true;
						}
						else if (State == UserStateEx.UserStateExternalAway)
						{
							DND = TriState.False;
							StateText = String.Empty;
							Modified = true;
						}
						else if (State == UserStateEx.UserStateExternalBusy)
						{
							DND = TriState.False;
							Modified = true;
						}
						else if (State == UserStateEx.UserStateExternalDoNotDisturb)
						{
							DND = TriState.True;
							Modified = true;
						}
						else if (State == UserStateEx.UserStateExternalSpeaking)
						{
							DND = TriState.True;
							Modified = true;
						}
						else if (State == UserStateEx.UserStateExternalPresenting)
						{
							DND = TriState.True;
							Modified = true;
						}
						else if (State == UserStateEx.UserStateExternalOffline)
						{
							DND = TriState.False;
							Modified = true;
						}
						else if (State == UserStateEx.UserStateExternalOffline)
						{
							Away = TriState.False;
							Modified = true;
						}
						else if (State == UserStateEx.UserStateExternalUnavailable)
						{
							DND = TriState.False;
							Modified = true;
						}
						else if (State == UserStateEx.UserStateExternalUnavailable)
						{
							Away = TriState.False;
							Modified = true;
						}

						// A report that matches no branch, for example ExternalAvailable following
						// ExternalAvailable with only the text changed, ends here after the text
						// update.
						if (!Modified)
							return;

						// The checks are tried in order against the user's own state. Example:
						// DND=True while ActiveState is UserStateDoNotDisturb logs and sends
						// nothing. Clearing DND or Away is skipped when the user is not in that
						// state. When DND is NotSet, only the two Away checks can apply.
						if (DND == TriState.True && ActiveState == UserStateEx.UserStateDoNotDisturb)
						{
							Trace.Tracing.Default.LogMessage($"QueueController::UserInfo:SetExternalState:Setting state for User:" + VirtualName + " skipped as user is already do not disturb");
						}
						else if (DND == TriState.False && ActiveState != UserStateEx.UserStateDoNotDisturb)
						{
							Trace.Tracing.Default.LogMessage($"QueueController::UserInfo:SetExternalState:Re-Setting state for User:" + VirtualName + " skipped as user is not do not disturb");
						}
						else if (Away == TriState.True && ActiveState == UserStateEx.UserStateAway)
						{
							Trace.Tracing.Default.LogMessage($"QueueController::UserInfo:SetExternalState:Setting state for User:" + VirtualName + " skipped as user is already away");
						}
						else if (Away == TriState.False && ActiveState != UserStateEx.UserStateAway)
						{
							Trace.Tracing.Default.LogMessage($"QueueController::UserInfo:SetExternalState:Re-Setting state for User:" + VirtualName + " skipped as user is not away");
						}
						else
						{
							Trace.Tracing.Default.LogMessage($"QueueController::UserInfo:SetExternalState:Setting state for User:{VirtualName} Away:{Away} DND:{DND}");

							// When DND is set, the away argument is false; the Away call is made
							// only when DND was left NotSet.
							if (DND != TriState.NotSet)
								CDSInfo.PhoneClientFacade.SetUserPresenceData(UserID.ToInt32(), false, DND == TriState.True, new SWConfigDataClientLib.Proxies.ComplexDataTypes.SDateTime(DateTime.MaxValue));
							else if (Away != TriState.NotSet)
								CDSInfo.PhoneClientFacade.SetUserPresenceData(UserID.ToInt32(), Away == TriState.True, false, new SWConfigDataClientLib.Proxies.ComplexDataTypes.SDateTime(DateTime.MaxValue));
						}
					});

					if (State.IsOneOf(UserStateEx.UserStateExternalSpeaking,
												 UserStateEx.UserStateExternalPresenting,
												 UserStateEx.UserStateExternalInCall,
												 UserStateEx.UserStateSpeakingExternal,
												 UserStateEx.UserStatePresenting) &&
						 !ActiveExternalState.IsOneOf(UserStateEx.UserStateExternalSpeaking,
				                                  UserStateEx.UserStateExternalPresenting,
				                                  UserStateEx.UserStateExternalInCall,
				                                  UserStateEx.UserStateSpeakingExternal,
				                                  UserStateEx.UserStatePresenting))
					{
						Trace.Tracing.Default.LogMessage($"QueueController::UserInfo:SetExternalState:Creating virtual call for User:{InternalName}");
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "State", "Connected", true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "StartTime", DateTime.Now, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "ConnectTime", DateTime.Now, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "UnresolvedOriginationName", VirtualName, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "OriginationName", string.Empty, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "OriginationDeviceName", PlugIn.Source, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "DestinationDeviceName", PlugIn.Source, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "Duration", TimeSpan.Zero, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "IsActive", true, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "IsConnected", true, true, PlugIn);
					}

					// Closes the same virtual call when the state leaves the call-like group. The
					// two conditions exclude each other, so at most one of these blocks runs. A
					// move inside the group, such as Speaking to Presenting, leaves the call open.
					if (ActiveExternalState.IsOneOf(UserStateEx.UserStateExternalSpeaking,
																			UserStateEx.UserStateExternalPresenting,
																			UserStateEx.UserStateExternalInCall,
																			UserStateEx.UserStateSpeakingExternal,
																			UserStateEx.UserStatePresenting) &&
						 !State.IsOneOf(UserStateEx.UserStateExternalSpeaking,
				                    UserStateEx.UserStateExternalPresenting,
				                    UserStateEx.UserStateExternalInCall,
				                    UserStateEx.UserStateSpeakingExternal,
				                    UserStateEx.UserStatePresenting))
					{
						Trace.Tracing.Default.LogMessage($"QueueController::UserInfo:SetExternalState:Disconnecting virtual call for User:{InternalName}");
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "State", "Disconnected", true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "DisconnectTime", DateTime.Now, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "IsActive", false, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "IsConnected", false, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "IsDisconnected", true, true, PlugIn);
					}
				}

				// Pbx path: runs synchronously and only when the external state changed; a change
				// of text alone does nothing here.
				if (!PlugInEntry.IsNullOrDefault(PlugIn) &&
					 PlugIn.Type == PlugInType.Pbx &&
					 ActiveExternalState != State)
				{
					// Pbx reports use a narrower group than the status path: only SpeakingExternal
					// and Presenting open or close the virtual call.
					if (State.IsOneOf(UserStateEx.UserStateSpeakingExternal,
											   UserStateEx.UserStatePresenting) &&
						 !ActiveExternalState.IsOneOf(UserStateEx.UserStateSpeakingExternal,
				                                  UserStateEx.UserStatePresenting))
					{
						Trace.Tracing.Default.LogMessage($"QueueController::UserInfo:SetExternalState:Creating virtual call for User:{InternalName}");
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "State", "Connected", true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "StartTime", DateTime.Now, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "ConnectTime", DateTime.Now, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "UnresolvedOriginationName", VirtualName, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "OriginationName", string.Empty, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "OriginationDeviceName", PlugIn.Source, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "DestinationDeviceName", PlugIn.Source, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "Duration", TimeSpan.Zero, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "IsActive", true, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "IsConnected", true, true, PlugIn);
					}

					if (ActiveExternalState.IsOneOf(UserStateEx.UserStateSpeakingExternal,
																			UserStateEx.UserStatePresenting) &&
						 !State.IsOneOf(UserStateEx.UserStateSpeakingExternal,
				                    UserStateEx.UserStatePresenting))
					{
						Trace.Tracing.Default.LogMessage($"QueueController::UserInfo:SetExternalState:Disconnecting virtual call for User:{InternalName}");
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "State", "Disconnected", true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "DisconnectTime", DateTime.Now, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "IsActive", false, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "IsConnected", false, true, PlugIn);
						CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "IsDisconnected", true, true, PlugIn);

					}

					{
						// The ready date depends on the previous state, not the new one. Leaving a
						// logged-on, speaking, away, do-not-disturb or presenting state sets it to
						// now; leaving LoggedOff sets it to DateTime.MaxValue; any other previous
						// state leaves it unchanged.
						if (ActiveExternalState.IsOneOf(UserStateEx.UserStateLoggedOn,
																				UserStateEx.UserStateSpeakingInternal,
																				UserStateEx.UserStateSpeakingExternal,
																				UserStateEx.UserStateAway,
																				UserStateEx.UserStateDoNotDisturb,
																				UserStateEx.UserStatePresenting))
							SetUserProperty(VirtualName, "PostProcessingReadyDate", DateTime.Now, PlugIn: PlugIn);
						else if (ActiveExternalState.IsOneOf(UserStateEx.UserStateLoggedOff))
							SetUserProperty(VirtualName, "PostProcessingReadyDate", DateTime.MaxValue, PlugIn: PlugIn);

						Trace.Tracing.Default.LogMessage("QueueController::UserInfo:SetExternalState:Log entry User:{0} Old state:{1} New state:{2}", InternalName, ActiveExternalState, State);
						// Writes one group log row per Pbx state change, with the old and new
						// states as strings, zero as the numeric argument and cause None.
						Database.SetGroupsInfo(String.Empty, VirtualName, ActiveExternalState.ToString(), State.ToString(), 0, PostProcessingCause.None, String.Empty, String.Empty, InternalName, PlugIn.Source, PlugIn);
					}
				}

				// For every plug-in type, a call-like new state marks the virtual call active
				// again, even when the same state is reported twice.
				if (State.IsOneOf(UserStateEx.UserStateSpeakingExternal,
											 UserStateEx.UserStatePresenting,

											 UserStateEx.UserStateExternalInCall,
											 UserStateEx.UserStateExternalSpeaking,
											 UserStateEx.UserStateExternalPresenting))
				{
					CallInfo.SetVirtualCallProperty($"{PlugIn.Identifier}-{VirtualName}", VirtualName, "IsActive", true, true, PlugIn);
				}

				Error = RESULT.OK;
			}
			catch (Exception ex)
			{
				Trace.Tracing.Default.TryLogException("QueueController::UserInfo:SetExternalState", ex);
			}
			finally
			{
				Trace.Tracing.Default.LeaveThreadEx(Gurock.SmartInspect.Level.Debug, "QueueController::UserInfo:SetExternalState");
			}

			return Error;
		}

		/// <summary>
		/// Lock and PlugIn are passed straight through to SetUserProperty, as in the other one-line
		/// accessors below.
		/// </summary>
		static public void SetLoginTime(string VirtualName, DateTime LoginTime, Boolean Lock = true, PlugInEntry PlugIn = null) => SetUserProperty(VirtualName, "LoginTime", LoginTime, Lock, PlugIn);

		/// <summary>
		/// Returns DateTime.MaxValue when no login time is stored for the user.
		/// </summary>
		static public DateTime GetLoginTime(string VirtualName, Boolean Lock = true, PlugInEntry PlugIn = null) => (DateTime)GetUserProperty(VirtualName, "LoginTime", DateTime.MaxValue, Lock, PlugIn);

		/// <summary>
		/// A null text is ignored and keeps the stored value; an empty string is stored and so
		/// clears it.
		/// </summary>
		static public void SetFreeStatusText(string VirtualName, string FreeStatusText, Boolean Lock = true, PlugInEntry PlugIn = null)
		{
			if (FreeStatusText != null)
				SetUserProperty(VirtualName, "FreeStatusText", FreeStatusText, Lock, PlugIn);
		}

		static public string GetFreeStatusText(string VirtualName, Boolean Lock = true, PlugInEntry PlugIn = null) => (string)GetUserProperty(VirtualName, "FreeStatusText", string.Empty, Lock, PlugIn);

		/// <summary>
		/// Text and expiration are written only when the text is not null, so a null text also
		/// keeps the previous expiration date.
		/// </summary>
		static public void SetAppointmentText(string VirtualName, string AppointmentText, DateTime ExpirationDate, Boolean Lock = true, PlugInEntry PlugIn = null)
		{
			if (AppointmentText != null)
				SetUserProperty(VirtualName, "AppointmentData", AppointmentText, Lock, PlugIn);
			if (AppointmentText != null)
				SetUserProperty(VirtualName, "AppointmentExpirationDate", ExpirationDate, Lock, PlugIn);
		}

		static public string GetAppointmentText(string VirtualName, Boolean Lock = true, PlugInEntry PlugIn = null) => (string)GetUserProperty(VirtualName, "AppointmentData", string.Empty, Lock, PlugIn);

		/// <summary>
		/// A null value leaves the stored presence data unchanged.
		/// </summary>
		static public void SetPresenceData(string VirtualName, string PresenceData, Boolean Lock = true, PlugInEntry PlugIn = null)
		{
			if (PresenceData != null)
				SetUserProperty(VirtualName, "PresenceData", PresenceData, Lock, PlugIn);
		}

		/// <summary>
		/// Returns an empty string when no presence data is stored.
		/// </summary>
		static public string GetPresenceData(string UserName, Boolean Lock = true, PlugInEntry PlugIn = null) => (string)GetUserProperty(UserName, "PresenceData", string.Empty, Lock, PlugIn);

		/// <summary>
		/// As with the appointment text, both values are written only when the text is not null.
		/// </summary>
		static public void SetAdvancedStatusText(string VirtualName, string AdvancedStatusText, DateTime ExpirationDate, Boolean Lock = true, PlugInEntry PlugIn = null)
		{
			if (AdvancedStatusText != null)
				SetUserProperty(VirtualName, "AdvancedStatusText", AdvancedStatusText, Lock, PlugIn);
			if (AdvancedStatusText != null)
				SetUserProperty(VirtualName, "AdvancedStatusExpirationDate", ExpirationDate, Lock, PlugIn);
		}

		static public string GetAdvancedStatusText(string VirtualName, Boolean Lock = true, PlugInEntry PlugIn = null) => (string)GetUserProperty(VirtualName, "AdvancedStatusText", string.Empty, Lock, PlugIn);

		/// <summary>
		/// When a number is given and the virtual name is not a known user, an entry keyed by that
		/// number is created, marked volatile and named External Destination. All later writes then
		/// go to that entry.
		/// </summary>
		static public RESULT SetPostProcessing(string VirtualName, string Number, int Duration, PostProcessingCause Cause, string StatusText = "", Boolean Lock = true, PlugInEntry PlugIn = null)
		{
			if (!string.IsNullOrEmpty(Number) && !ContainsUserName(VirtualName, PlugIn))
			{
				SetUserProperty(Number, "VirtualName", "External Destination", Lock, PlugIn);
				SetUserProperty(Number, "IsVolatile", true, Lock, PlugIn);
				SetUserProperty(Number, "InternalNumber", Number, Lock, PlugIn);
				VirtualName = Number;
			}

			// Normalises the cause before storing it. Example: Duration -1, cause None and text
			// Lunch give Custom; Duration -1 with Unknown gives Paused; Duration -2 gives Custom
			// whatever was passed; any other Unknown becomes Manual.
			if (Duration == -1 && Cause == PostProcessingCause.None && !string.IsNullOrEmpty(StatusText)) Cause = PostProcessingCause.Custom;
			else if (Duration == -1 && Cause == PostProcessingCause.Unknown) Cause = PostProcessingCause.Paused;
			else if (Duration == -2) Cause = PostProcessingCause.Custom;
			else if (Cause == PostProcessingCause.Unknown) Cause = PostProcessingCause.Manual;

			// A zero duration is refused for Paused, CallRouting, Outgoing and Manual, but only
			// after the External Destination entry above may already have been written. None and
			// Persistent go to the Forced properties and return OK whatever the writes return.
			// Every other cause writes the regular properties and returns only the result of the
			// duration write.
			if (Duration == 0 && Cause.IsOneOf(PostProcessingCause.Paused,
						PostProcessingCause.CallRouting,
				                    PostProcessingCause.Outgoing,
				                    PostProcessingCause.Manual))
				return RESULT.NotAllowed;
			else if (Cause.IsOneOf(PostProcessingCause.None,
					PostProcessingCause.Persistent))
			{
				SetUserProperty(VirtualName, "PostProcessingDurationForced", Duration, Lock, PlugIn);
				SetUserProperty(VirtualName, "PostProcessingStatusTextForced", StatusText, Lock, PlugIn);
				SetUserProperty(VirtualName, "PostProcessingCauseForced", Cause, Lock, PlugIn);
				return RESULT.OK;
			}
			else
			{
				RESULT Error = SetUserProperty(VirtualName, "PostProcessingDuration", Duration, Lock, PlugIn);
				SetUserProperty(VirtualName, "PostProcessingStatusText", StatusText, Lock, PlugIn);
				SetUserProperty(VirtualName, "PostProcessingCause", Cause, Lock, PlugIn);

				return Error;
			}
		}

		/// <summary>
		/// Uses the same number redirect as SetPostProcessing. Defaults when nothing is stored:
		/// duration 0, start MinValue, end MaxValue, ready date the current time, cause Unknown and
		/// an empty text. The return value comes from IsPostProcessing alone, whatever the other
		/// values are.
		/// </summary>
		static public Boolean GetPostProcessing(string VirtualName, string Number, out int Duration, out DateTime StartDate, out DateTime EndDate, out DateTime ReadyDate, out PostProcessingCause Cause, out string StatusText, Boolean Lock = true, PlugInEntry PlugIn = null)
		{
			if (!string.IsNullOrEmpty(Number) && !ContainsUserName(VirtualName, PlugIn)) VirtualName = Number;

			Duration = (int)GetUserProperty(VirtualName, "PostProcessingDuration", 0, Lock, PlugIn);
			StartDate = (DateTime)GetUserProperty(VirtualName, "PostProcessingStartDate", DateTime.MinValue, Lock, PlugIn);
			EndDate = (DateTime)GetUserProperty(VirtualName, "PostProcessingEndDate", DateTime.MaxValue, Lock, PlugIn);
			ReadyDate = (DateTime)GetUserProperty(VirtualName, "PostProcessingReadyDate", DateTime.Now, Lock, PlugIn);
			Cause = (PostProcessingCause)GetUserProperty(VirtualName, "PostProcessingCause", PostProcessingCause.Unknown, Lock, PlugIn);
			StatusText = (string)GetUserProperty(VirtualName, "PostProcessingStatusText", string.Empty, Lock, PlugIn);

			return (Boolean)GetUserProperty(VirtualName, "IsPostProcessing", false, Lock, PlugIn);
		}

		/// <summary>
		/// Reads only the status text and the IsPostProcessing flag, always with locking, after the
		/// same number redirect.
		/// </summary>
		static public Boolean GetPostProcessing(string VirtualName, string Number, out string StatusText, PlugInEntry PlugIn = null)
		{
			if (!string.IsNullOrEmpty(Number) && !ContainsUserName(VirtualName, PlugIn))
			{
				VirtualName = Number;
			}

			StatusText = (string)GetUserProperty(VirtualName, "PostProcessingStatusText", string.Empty, true, PlugIn);

			return (Boolean)GetUserProperty(VirtualName, "IsPostProcessing", false, true, PlugIn);
		}

		/// <summary>
		/// Returns only the IsPostProcessing flag, false when it is not stored, after the same
		/// number redirect.
		/// </summary>
		static public Boolean GetPostProcessing(string VirtualName, string Number, PlugInEntry PlugIn = null)
		{
			if (!string.IsNullOrEmpty(Number) && !ContainsUserName(VirtualName, PlugIn))
			{
				VirtualName = Number;
			}

			return (Boolean)GetUserProperty(VirtualName, "IsPostProcessing", false, true, PlugIn);
		}

		/// <summary>
		/// Writes the table to Config/Users under the application's startup folder. The file name
		/// is the user's internal name with illegal characters removed, plus .xml. WriteSchema
		/// stores the schema with the data, so column types survive a later ReadXml. The FileLock
		/// is held for the whole write. Errors are logged and swallowed, and the caller gets no
		/// result back.
		/// </summary>
		static public void SetUserFileProperties(string VirtualName, DataTable UserConfiguration, PlugInEntry PlugIn = null)
		{
			Trace.Tracing.Default.EnterThreadEx(Gurock.SmartInspect.Level.Debug, "QueueController::UserInfo:SetUserFileProperties");
			Trace.Tracing.Default.LogDataTable(Gurock.SmartInspect.Level.Verbose, "QueueController::UserInfo:SetUserFileProperties:UserName:" + VirtualName, UserConfiguration);

			try
			{
				string FilePath = Path.Combine(System.Windows.Forms.Application.StartupPath, "Config", "Users", GetUserName(VirtualName, PlugIn).RemoveIllegalCharacters() + ".xml");
				using (new FileLock(FilePath, true))
				{
					UserConfiguration.WriteXml(FilePath, XmlWriteMode.WriteSchema);
				}
			}
			catch (Exception ex)
			{
				Trace.Tracing.Default.TryLogException("QueueController::UserInfo:SetUserFileProperties", ex);
			}
			finally
			{
				Trace.Tracing.Default.LeaveThreadEx(Gurock.SmartInspect.Level.Debug, "QueueController::UserInfo:SetUserFileProperties");
			}
		}
	}
}
