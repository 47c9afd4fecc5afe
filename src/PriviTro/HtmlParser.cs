/*
 * Handles individual web-request actions on calls, queues, group memberships, user status and
 * stored data, each taking the query string already parsed into a dictionary of parameter names to
 * values. Every handler first checks its required keys and returns a failure code before changing
 * anything: MissingParameter or NotOK for RESULT handlers, an empty string or a text code for
 * string handlers. It then fills optional values with defaults. Handlers that act for a user build
 * a "client address (client user)" audit text and, when the user name maps to a non-default PBX
 * plug-in, reduce it to that plug-in's base name before delegating. The real work is done by
 * QueueInfo, CallInfo, UserInfo, GroupInfo and Database, and these methods keep no state of their
 * own.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using SharedExtensions;
using Trace;
using Gurock.SmartInspect;


using PriviTro.EmbeddedResources;
using PriviTro.ExternalDevicesInterop;
using PlugInInterface.Enums;
using PlugInInterface.Definitions;

namespace PriviTro
{
    public static partial class HtmlParser
	{
		/// <summary>
		/// Picks up a queued call for a destination taken from the query. QueueID and CallID are
		/// required, while the destination may stay empty; the result of QueueInfo.PickupCall is
		/// returned unchanged.
		/// </summary>
		private static RESULT ActionPickupCall( Dictionary<string, string> Query )
		{
			string PickupDestination = string.Empty;

			if( !Query.TryGetValue( "QueueID", out string QueueID ) ||
				!Query.TryGetValue( "CallID", out string CallID ) )
				return RESULT.MissingParameter;

			// OwnName is read first so that a PickupDestination key, when also present, overrides
			// it; with neither key the destination stays empty.
			if( Query.ContainsKey( "OwnName" ) )
				PickupDestination = Query["OwnName"];

			// support new parameter
			if( Query.ContainsKey( "PickupDestination" ) )
				PickupDestination = Query["PickupDestination"];

			// Logs the value after the override, which is the value actually handed to PickupCall.
			Tracing.HtmlParser.LogString( Level.Message, "QueueController::HtmlParser:ActionPickupCall:Pickup destination", PickupDestination );

			return QueueInfo.PickupCall( QueueID, CallID, PickupDestination );
		}

		/// <summary>
		/// Marks a queued call as aborting by setting its Status and localised StatusDisplay
		/// properties only. It does not end the call here, and it returns OK once both IDs are
		/// present.
		/// </summary>
		private static RESULT ActionCancelCall( Dictionary<string, string> Query )
		{
			if( !Query.TryGetValue( "QueueID", out string QueueID ) ||
				!Query.TryGetValue( "CallID", out string CallID ) )
				return RESULT.MissingParameter;

			QueueInfo.SetCallProperty( QueueID, CallID, "Status", "Aborting" );
			QueueInfo.SetCallProperty( QueueID, CallID, "StatusDisplay", Language.StatusAborting );

			return RESULT.OK;
		}

		/// <summary>
		/// Reorders a call within its queue according to the Action value. Values other than Up,
		/// Down or Top match no case, so nothing moves, yet OK is still returned.
		/// </summary>
		private static RESULT ActionMoveCall( Dictionary<string, string> Query )
		{
			if( !Query.TryGetValue( "QueueID", out string QueueID ) ||
				!Query.TryGetValue( "CallID", out string CallID ) )
				return RESULT.MissingParameter;

			switch( Query["Action"] )
			{
				case "Up":
					QueueInfo.MoveCall( QueueID, CallID, Direction.Up );
					break;

				case "Down":
					QueueInfo.MoveCall( QueueID, CallID, Direction.Down );
					break;

				case "Top":
					QueueInfo.MoveCall( QueueID, CallID, Direction.Top );
					break;
			}

			return RESULT.OK;
		}

		/// <summary>
		/// Ends a pending pickup of the call; the outcome of QueueInfo.PickupAbort is returned as
		/// is.
		/// </summary>
		private static RESULT ActionPickupAbort( Dictionary<string, string> Query )
		{
			if( !Query.TryGetValue( "QueueID", out string QueueID ) ||
				!Query.TryGetValue( "CallID", out string CallID ) )
				return RESULT.MissingParameter;

			return QueueInfo.PickupAbort( QueueID, CallID );
		}

		/// <summary>
		/// Removes a call from view. With Global set it works on the call list by CallID alone;
		/// otherwise it works inside one queue, and the flags Active, Callback, Lost and Voicemail
		/// select what kind of entry is being removed.
		/// </summary>
		private static RESULT ActionRemoveCall( Dictionary<string, string> Query, bool Global )
		{
			if( Global )
			{
				if( !Query.TryGetValue( "CallID", out string CallID ) )
					return RESULT.MissingParameter;

				// cancel call if it is still connected
				if( (bool)CallInfo.GetCallProperty( CallID, "IsConnected", false ) )
				{
					// A still-connected call is cancelled through the admin facade, which needs
					// CallID to be a decimal number that fits a uint for uint.Parse. The method
					// returns OK whatever Result holds.
					CDSInfo.AdminFacade.CancelCall( uint.Parse( CallID ), out int Result );
				}
				else
				if( (bool)CallInfo.GetCallProperty( CallID, "IsVirtualConferencePlanned", false ) )
				{
					// The states are tested in order, so a call flagged as connected is cancelled
					// and never reaches this branch; a planned virtual conference is only hidden.
					CallInfo.SetCallProperty( CallID, "IsVisible", false );
				}
				else
				if( (bool)CallInfo.GetCallProperty( CallID, "IsDisconnected", false ) )
				{
					// A disconnected call is both marked deleted and hidden; a call matching none
					// of the three states is left untouched and OK is still returned.
					CallInfo.SetCallProperty( CallID, "IsDeleted", true );
					CallInfo.SetCallProperty( CallID, "IsVisible", false );
				}
			}
			else
			{
				// Queue-scoped removal needs both IDs. Each flag counts as set only when its value
				// is exactly "1", and a missing flag defaults to "0".
				if( !Query.TryGetValue( "QueueID", out string QueueID ) ||
					!Query.TryGetValue( "CallID", out string CallID ) )
					return RESULT.MissingParameter;

				if( !Query.TryGetValue( "Active", out string Active ) ) Active = "0";
				if( !Query.TryGetValue( "Callback", out string Callback ) ) Callback = "0";
				if( !Query.TryGetValue( "Lost", out string Lost ) ) Lost = "0";
				if( !Query.TryGetValue( "Voicemail", out string Voicemail ) ) Voicemail = "0";
				// OwnName defaults to empty and is forwarded as the acting user to the Remove*
				// calls below.
				if( !Query.TryGetValue( "OwnName", out string OwnName ) ) OwnName = string.Empty;

				string IPAddress = string.Empty;

				// The client user name is appended only when ClientIPAddress exists and
				// ClientUserName is non-empty, turning A and U into "A (U)". Without
				// ClientIPAddress, TryGetValue sets IPAddress to null, replacing the empty initial
				// value.
				if( Query.TryGetValue("ClientIPAddress", out IPAddress) && Query.ContainsKey("ClientUserName") && !string.IsNullOrEmpty(Query["ClientUserName"]) )
					IPAddress = IPAddress + " (" + Query["ClientUserName"] + ")";

				// Any pending pickup of the call is aborted first, whichever removal follows; its
				// result does not affect the return value.
				QueueInfo.PickupAbort( QueueID, CallID );

				// This block stands apart from the Lost/Active/Voicemail chain below. With
				// Callback "1" and the other flags "0", the final else branch also marks the call
				// deleted.
				if( Callback == "1" )
				{
					string CallerNumber = (string)QueueInfo.GetCallProperty( QueueID, CallID, "CallbackCallerNumber", string.Empty );

					// With a stored callback number, RemoveCallbackCalls receives it together with
					// the acting user and audit text; without one, the entry is only un-flagged
					// and hidden.
					if( !string.IsNullOrEmpty( CallerNumber ) )
					{
						QueueInfo.SetCallProperty( QueueID, CallID, "IsManualCallback", false );
						QueueInfo.SetCallProperty( QueueID, CallID, "IsVisible", false );
						QueueInfo.RemoveCallbackCalls( QueueID, CallID, CallerNumber, OwnName, IPAddress );
					}
					else
					{
						QueueInfo.SetCallProperty( QueueID, CallID, "IsManualCallback", false );
						QueueInfo.SetCallProperty( QueueID, CallID, "IsVisible", false );
					}
				}

				// Exactly one of the following branches runs, in the priority Lost, Active,
				// Voicemail, then the default. For example, Lost "1" together with Active "1"
				// takes only the lost path.
				if( Lost == "1" )
				{
					string CallerNumber = (string)QueueInfo.GetCallProperty( QueueID, CallID, "CallerNumber", string.Empty );

					// Lost entries with a caller number are handed to RemoveLostCalls with that
					// number; without a number, only this entry's IsLost flag is cleared and it is
					// hidden.
					if( !string.IsNullOrEmpty( CallerNumber ) )
						QueueInfo.RemoveLostCalls( QueueID, CallID, CallerNumber, OwnName, IPAddress );
					else
					{
						QueueInfo.SetCallProperty( QueueID, CallID, "IsLost", false );
						QueueInfo.SetCallProperty( QueueID, CallID, "IsVisible", false );
					}
				}
				else
				if( Active == "1" )
				{
					// For an active entry the IsDisconnected flag is cleared instead of setting
					// IsDeleted, and the entry is hidden.
					QueueInfo.SetCallProperty( QueueID, CallID, "IsDisconnected", false );
					QueueInfo.SetCallProperty( QueueID, CallID, "IsVisible", false );
				}
				else
				// only mark as deleted, but hide from user
				if( Voicemail == "1" )
				{
					// mark as deleted
					QueueInfo.SetCallProperty( QueueID, CallID, "IsDeleted", true );
					QueueInfo.SetCallProperty( QueueID, CallID, "IsVisible", false );
					// (re)move voicemail
					QueueInfo.RemoveVoicemails( QueueID, CallID, OwnName, IPAddress );
				}
				else
				{
					// Default for a plain queue entry: mark it deleted and hide it, the same two
					// properties the voicemail branch sets but without removing voicemails.
					QueueInfo.SetCallProperty( QueueID, CallID, "IsDeleted", true );
					QueueInfo.SetCallProperty( QueueID, CallID, "IsVisible", false );
				}
			}

			return RESULT.OK;
		}

		/// <summary>
		/// Adds a user to a group by raising a membership change through GroupInfo.Groups_Changed.
		/// UserName and GroupName are required, while MaxMembers, Logging and Administrative
		/// default to 0, true and false.
		/// </summary>
		private static RESULT ActionAddUserToGroup( Dictionary<string, string> Query )
		{
			bool Logging = true;
			bool Administrative = false;
			int MaxMembers = 0;

			if( !Query.TryGetValue( "OwnName", out string OwnName ) )
				OwnName = string.Empty;

			if( !Query.TryGetValue( "UserName", out string UserName ) ||
				!Query.TryGetValue( "GroupName", out string GroupName ) )
				return RESULT.MissingParameter;

			if( Query.ContainsKey( "MaxMembers" ) )
				MaxMembers = Query["MaxMembers"].ToInt32();

			// Logging and Administrative become true only for the exact value "1", so once the key
			// is present, values such as "true" or "yes" count as false.
			if( Query.ContainsKey( "Logging" ) )
				Logging = Query["Logging"].Equals( "1" );

			if( Query.ContainsKey( "Administrative" ) )
				Administrative = Query["Administrative"].Equals( "1" );

			string IPAddress = string.Empty;

			if( Query.TryGetValue("ClientIPAddress", out IPAddress) && Query.ContainsKey("ClientUserName") && !string.IsNullOrEmpty(Query["ClientUserName"]) )
				IPAddress = IPAddress + " (" + Query["ClientUserName"] + ")";

			GroupAction Action = GroupAction.Add;

			// For users of a non-default PBX plug-in the action becomes AddVirtual, and both names
			// are reduced to base names using the user's plug-in. PlugIn is put into the event
			// arguments whichever way the lookup went.
			if( PlugInInfo.TryGetPbxPlugInFromUserName( UserName, out PlugInEntry PlugIn ) && !PlugInEntry.IsDefault( PlugIn ) )
			{
				Action = GroupAction.AddVirtual;
				UserName = UserInfo.GetUserBaseName( UserName, PlugIn );
				GroupName = GroupInfo.GetGroupBaseName( GroupName, PlugIn );
			}

			// MinMembers is fixed at 0 for an add; the removal handler mirrors this by fixing
			// MaxMembers at 0.
			MembershipEventArgs MembershipEventArgs = new MembershipEventArgs
			{
				UserName = UserName,
				GroupName = GroupName,
				MinMembers = 0,
				MaxMembers = MaxMembers,
				Logging = Logging,
				Administrative = Administrative,
				ChangedBy = OwnName,
				ChangedFrom = IPAddress,
				Action = Action,
				PlugIn = PlugIn
			};

			GroupInfo.Groups_Changed( MembershipEventArgs, true );

			return RESULT.OK;
		}

		/// <summary>
		/// Mirror of ActionAddUserToGroup with the same defaults and plug-in handling, except that
		/// it reads MinMembers instead of MaxMembers and uses Remove or RemoveVirtual.
		/// </summary>
		private static RESULT ActionRemoveUserFromGroup( Dictionary<string, string> Query )
		{
			bool Logging = true;
			bool Administrative = false;
			int MinMembers = 0;

			if( !Query.TryGetValue( "OwnName", out string OwnName ) )
				OwnName = string.Empty;

			if( !Query.TryGetValue( "UserName", out string UserName ) ||
				!Query.TryGetValue( "GroupName", out string GroupName ) )
				return RESULT.MissingParameter;

			if( Query.ContainsKey( "MinMembers" ) )
				MinMembers = Query["MinMembers"].ToInt32();

			if( Query.ContainsKey( "Logging" ) )
				Logging = Query["Logging"].Equals( "1" );

			if( Query.ContainsKey( "Administrative" ) )
				Administrative = Query["Administrative"].Equals( "1" );

			string IPAddress = string.Empty;

			if( Query.TryGetValue("ClientIPAddress", out IPAddress) && Query.ContainsKey("ClientUserName") && !string.IsNullOrEmpty(Query["ClientUserName"]) )
				IPAddress = IPAddress + " (" + Query["ClientUserName"] + ")";

			GroupAction Action = GroupAction.Remove;

			if( PlugInInfo.TryGetPbxPlugInFromUserName( UserName, out PlugInEntry PlugIn ) && !PlugInEntry.IsDefault( PlugIn ) )
			{
				Action = GroupAction.RemoveVirtual;
				UserName = UserInfo.GetUserBaseName( UserName, PlugIn );
				GroupName = GroupInfo.GetGroupBaseName( GroupName, PlugIn );
			}

			MembershipEventArgs MembershipEventArgs = new MembershipEventArgs
			{
				UserName = UserName,
				GroupName = GroupName,
				MinMembers = MinMembers,
				MaxMembers = 0,
				Logging = Logging,
				Administrative = Administrative,
				ChangedBy = OwnName,
				ChangedFrom = IPAddress,
				Action = Action,
				PlugIn = PlugIn
			};

			GroupInfo.Groups_Changed( MembershipEventArgs, true );

			return RESULT.OK;
		}

		/// <summary>
		/// Adds the user to every group through AddRemoveUserToOrFromAllGroups, with false as the
		/// removal flag. Set defaults to "1" and is passed on as text. This handler returns OK
		/// whatever the callee returns, while the removal handler returns the callee's result.
		/// </summary>
		private static RESULT ActionAddUserToAllGroups( Dictionary<string, string> Query )
		{
			bool Logging = true;
			bool Administrative = false;

			if( !Query.TryGetValue( "OwnName", out string OwnName ) )
				OwnName = string.Empty;

			if( !Query.TryGetValue( "UserName", out string UserName ) )
				return RESULT.MissingParameter;

			if( !Query.TryGetValue( "Set", out string Set ) )
				Set = "1";

			if( Query.ContainsKey( "Logging" ) )
				Logging = Query["Logging"].Equals( "1" );

			if( Query.ContainsKey( "Administrative" ) )
				Administrative = Query["Administrative"].Equals( "1" );

			string IPAddress = string.Empty;

			if( Query.TryGetValue("ClientIPAddress", out IPAddress) && Query.ContainsKey("ClientUserName") && !string.IsNullOrEmpty(Query["ClientUserName"]) )
				IPAddress = IPAddress + " (" + Query["ClientUserName"] + ")";

			// Only the user name is reduced to a base name, since no group name is involved here.
			if( PlugInInfo.TryGetPbxPlugInFromUserName( UserName, out PlugInEntry PlugIn ) && !PlugInEntry.IsDefault( PlugIn ) )
				UserName = UserInfo.GetUserBaseName( UserName, PlugIn );

			UserInfo.AddRemoveUserToOrFromAllGroups( UserName, Set, false, Logging, Administrative, OwnName, IPAddress, PlugIn );

			return RESULT.OK;
		}

		/// <summary>
		/// Takes the same inputs as the add-to-all handler; the third argument true selects
		/// removal, and the callee's RESULT is returned directly.
		/// </summary>
		private static RESULT ActionRemoveUserFromAllGroups( Dictionary<string, string> Query )
		{
			bool Logging = true;
			bool Administrative = false;
			
			if( !Query.TryGetValue( "OwnName", out string OwnName ) )
				OwnName = string.Empty;

			if( !Query.TryGetValue( "UserName", out string UserName ) )
				return RESULT.MissingParameter;

			if( !Query.TryGetValue( "Set", out string Set ) )
				Set = "1";

			if( Query.ContainsKey( "Logging" ) )
				Logging = Query["Logging"].Equals( "1" );

			if( Query.ContainsKey( "Administrative" ) )
				Administrative = Query["Administrative"].Equals( "1" );

			string IPAddress = string.Empty;

			if( Query.TryGetValue("ClientIPAddress", out IPAddress) && Query.ContainsKey("ClientUserName") && !string.IsNullOrEmpty(Query["ClientUserName"]) )
				IPAddress = IPAddress + " (" + Query["ClientUserName"] + ")";

			if( PlugInInfo.TryGetPbxPlugInFromUserName( UserName, out PlugInEntry PlugIn ) && !PlugInEntry.IsDefault( PlugIn ) )
				UserName = UserInfo.GetUserBaseName( UserName, PlugIn );

			return UserInfo.AddRemoveUserToOrFromAllGroups( UserName, Set, true, Logging, Administrative, OwnName, IPAddress, PlugIn );
		}

		/// <summary>
		/// Enables a user's mobile extensions. This handler and the disable handler differ only in
		/// the fifth argument to EnableDisableUserMobileExtensions, false here and true there; the
		/// two empty strings and the first false are fixed values in both.
		/// </summary>
		private static RESULT ActionEnableMobileExtension( Dictionary<string, string> Query )
		{
			bool Logging = true;

			if( !Query.TryGetValue( "OwnName", out string OwnName ) )
				OwnName = string.Empty;

			if( !Query.TryGetValue( "UserName", out string UserName ) )
				return RESULT.MissingParameter;

			if( Query.ContainsKey( "Logging" ) )
				Logging = Query["Logging"].Equals( "1" );

			string IPAddress = string.Empty;

			if( Query.TryGetValue("ClientIPAddress", out IPAddress) && Query.ContainsKey("ClientUserName") && !string.IsNullOrEmpty(Query["ClientUserName"]) )
				IPAddress = IPAddress + " (" + Query["ClientUserName"] + ")";

			if( PlugInInfo.TryGetPbxPlugInFromUserName( UserName, out PlugInEntry PlugIn ) && !PlugInEntry.IsDefault( PlugIn ) )
				UserName = UserInfo.GetUserBaseName( UserName, PlugIn );

			return UserInfo.EnableDisableUserMobileExtensions( UserName, string.Empty, string.Empty, false, false, Logging, OwnName, IPAddress, PlugIn );
		}

		/// <summary>
		/// Disable counterpart of ActionEnableMobileExtension, passing true as the fifth argument.
		/// </summary>
		private static RESULT ActionDisableMobileExtension( Dictionary<string, string> Query )
		{
			bool Logging = true;

			if( !Query.TryGetValue( "OwnName", out string OwnName ) )
				OwnName = string.Empty;

			if( !Query.TryGetValue( "UserName", out string UserName ) )
				return RESULT.MissingParameter;

			if( Query.ContainsKey( "Logging" ) )
				Logging = Query["Logging"].Equals( "1" );

			string IPAddress = string.Empty;

			if( Query.TryGetValue("ClientIPAddress", out IPAddress) && Query.ContainsKey("ClientUserName") && !string.IsNullOrEmpty(Query["ClientUserName"]) )
				IPAddress = IPAddress + " (" + Query["ClientUserName"] + ")";

			if( PlugInInfo.TryGetPbxPlugInFromUserName( UserName, out PlugInEntry PlugIn ) && !PlugInEntry.IsDefault( PlugIn ) )
				UserName = UserInfo.GetUserBaseName( UserName, PlugIn );

			return UserInfo.EnableDisableUserMobileExtensions( UserName, string.Empty, string.Empty, false, true, Logging, OwnName, IPAddress, PlugIn );
		}

		/// <summary>
		/// Opening and closing a queue need only QueueID and return QueueInfo's result unchanged.
		/// </summary>
		private static RESULT ActionOpenQueue( Dictionary<string, string> Query )
		{
			if( !Query.TryGetValue( "QueueID", out string QueueID ) )
				return RESULT.MissingParameter;

			return QueueInfo.OpenQueue( QueueID );
		}

		private static RESULT ActionCloseQueue( Dictionary<string, string> Query )
		{
			if( !Query.TryGetValue( "QueueID", out string QueueID ) )
				return RESULT.MissingParameter;

			return QueueInfo.CloseQueue( QueueID );
		}

		/// <summary>
		/// Creates a default queue that is not bound to a user; without QueueSize the size is
		/// int.MaxValue. The whole query is forwarded to CreateQueue, and the two booleans are
		/// false, true here against true, false for user queues.
		/// </summary>
		private static RESULT ActionCreateDefaultQueue( Dictionary<string, string> Query )
		{
			int QueueSize = int.MaxValue;

			if( !Query.TryGetValue( "QueueID", out string QueueID ) )
				return RESULT.MissingParameter;

			if( !Query.TryGetValue( "QueueName", out string QueueName ) )
				return RESULT.MissingParameter;

			if( Query.ContainsKey( "QueueSize" ) )
				QueueSize = Query["QueueSize"].ToInt32();

			return QueueInfo.CreateQueue( QueueID, QueueName, string.Empty, string.Empty, string.Empty, QueueSize, false, true, Query );
		}

		/// <summary>
		/// Creates a queue bound to a user; UserName, UserID and QueueID are all required.
		/// </summary>
		private static RESULT ActionCreateUserQueue( Dictionary<string, string> Query )
		{
			int QueueSize = int.MaxValue;

			if( !Query.TryGetValue( "QueueID", out string QueueID ) )
				return RESULT.MissingParameter;

			if( !Query.TryGetValue( "UserName", out string UserName ) )
				return RESULT.MissingParameter;

			if( !Query.TryGetValue( "UserID", out string UserID ) )
				return RESULT.MissingParameter;

			if( Query.ContainsKey( "QueueSize" ) )
				QueueSize = Query["QueueSize"].ToInt32();

			// The out argument overwrites UserName, so the query's UserName serves only as a
			// presence check. If no name is found for UserID, nothing is created and NotOK is
			// returned.
			if( !UserInfo.TryGetUserNameFromUserID( UserID, out UserName ) )
				return RESULT.NotOK;

			return QueueInfo.CreateQueue( QueueID, string.Empty, UserName, UserID, string.Empty, QueueSize, true, false, Query );
		}

		/// <summary>
		/// Unlike the create and edit handlers, a missing QueueID yields NotOK here rather than
		/// MissingParameter.
		/// </summary>
		private static RESULT ActionCloneQueue( Dictionary<string, string> Query )
		{
			if( !Query.TryGetValue( "QueueID", out string QueueID ) )
				return RESULT.NotOK;

			return QueueInfo.CloneQueue( QueueID );
		}

		/// <summary>
		/// Returns the queue's stored Blob property as text, or an empty string when it has none. A
		/// missing QueueID or FileName instead returns the name of RESULT.NotOK as the response
		/// text.
		/// </summary>
		private static string ActionDownloadDefaultQueueConfiguration( Dictionary<string, string> Query )
		{
			if( !Query.TryGetValue( "QueueID", out string QueueID ) )
				return RESULT.NotOK.ToString();

			if( !Query.TryGetValue( "FileName", out string FileName ) )
				return RESULT.NotOK.ToString();

			return (string)QueueInfo.GetQueueProperty( QueueID, "Blob", string.Empty );
		}

		/// <summary>
		/// Edits a default queue with the same size default as creation, passing the user name and
		/// ID as empty.
		/// </summary>
		private static RESULT ActionEditDefaultQueue( Dictionary<string, string> Query )
		{
			int QueueSize = int.MaxValue;

			if( !Query.TryGetValue( "QueueID", out string QueueID ) )
				return RESULT.MissingParameter;

			if( !Query.TryGetValue( "QueueName", out string QueueName ) )
				return RESULT.MissingParameter;

			if( Query.ContainsKey( "QueueSize" ) )
				QueueSize = Query["QueueSize"].ToInt32();

			return QueueInfo.EditQueue( QueueID, QueueName, string.Empty, string.Empty, QueueSize, Query );
		}

		/// <summary>
		/// As in user-queue creation, the query's UserName is replaced by the name found for
		/// UserID, and the edit fails with NotOK when that lookup fails.
		/// </summary>
		private static RESULT ActionEditUserQueue( Dictionary<string, string> Query )
		{
			int QueueSize = int.MaxValue;

			if( !Query.TryGetValue( "QueueID", out string QueueID ) )
				return RESULT.MissingParameter;

			if( !Query.TryGetValue( "UserName", out string UserName ) )
				return RESULT.MissingParameter;

			if( !Query.TryGetValue( "UserID", out string UserID ) )
				return RESULT.MissingParameter;

			if( Query.ContainsKey( "QueueSize" ) )
				QueueSize = Query["QueueSize"].ToInt32();

			if( !UserInfo.TryGetUserNameFromUserID( UserID, out UserName ) )
				return RESULT.NotOK;

			return QueueInfo.EditQueue( QueueID, string.Empty, UserName, UserID, QueueSize, Query );
		}

		/// <summary>
		/// Deletes a queue and passes the whole query along to DeleteQueue; a missing QueueID gives
		/// NotOK.
		/// </summary>
		private static RESULT ActionDeleteQueue( Dictionary<string, string> Query )
		{
			if( !Query.TryGetValue( "QueueID", out string QueueID ) )
				return RESULT.NotOK;

			return QueueInfo.DeleteQueue( QueueID, Query );
		}

		/// <summary>
		/// Sets one named queue property to a text value. All three keys are required and any
		/// missing one gives NotOK; the empty string and true are fixed arguments.
		/// </summary>
		private static RESULT ActionSetQueueProperty( Dictionary<string, string> Query )
		{
			if( !Query.TryGetValue( "QueueID", out string QueueID ) )
				return RESULT.NotOK;

			if( !Query.TryGetValue( "PropertyName", out string PropertyName ) )
				return RESULT.NotOK;

			if( !Query.TryGetValue( "PropertyValue", out string PropertyValue ) )
				return RESULT.NotOK;

			return QueueInfo.SetQueueProperty( QueueID, PropertyName, PropertyValue, string.Empty, true, Query );
		}

		/// <summary>
		/// Starts post-processing time for a user; only UserName is required.
		/// </summary>
		private static RESULT ActionSetPostProcessingTime( Dictionary<string, string> Query )
		{
			bool Logging = true;
			int PostProcessingTime;
			PostProcessingCause PostProcessingCause = PostProcessingCause.Unknown;

			if( !Query.TryGetValue( "OwnName", out string OwnName ) )
				OwnName = string.Empty;

			if( !Query.TryGetValue( "UserName", out string UserName ) )
				return RESULT.MissingParameter;

			// A missing or non-integer PostProcessingTime falls back to 60, so "abc" gives 60 and
			// "90" gives 90.
			if( !Query.TryGetValue( "PostProcessingTime", out string PostProcessingTimeString ) )
				PostProcessingTime = 60;
			else
			if( !int.TryParse( PostProcessingTimeString, out PostProcessingTime ) )
				PostProcessingTime = 60;

			// Enum.TryParse accepts member names and numeric strings, case-sensitively; anything
			// else leaves the cause Unknown.
			if( !Query.TryGetValue( "PostProcessingCause", out string PostProcessingCauseString ) )
				PostProcessingCause = PostProcessingCause.Unknown;
			else
			if( !Enum.TryParse<PostProcessingCause>( PostProcessingCauseString, out PostProcessingCause ) )
				PostProcessingCause = PostProcessingCause.Unknown;

			if( !Query.TryGetValue( "StatusText", out string StatusText ) )
				StatusText = string.Empty;

			if( Query.ContainsKey( "Logging" ) )
				Logging = Query["Logging"].Equals( "1" );

			string IPAddress = string.Empty;

			if( Query.TryGetValue("ClientIPAddress", out IPAddress) && Query.ContainsKey("ClientUserName") && !string.IsNullOrEmpty(Query["ClientUserName"]) )
				IPAddress = IPAddress + " (" + Query["ClientUserName"] + ")";

			if( PlugInInfo.TryGetPbxPlugInFromUserName( UserName, out PlugInEntry PlugIn ) && !PlugInEntry.IsDefault( PlugIn ) )
				UserName = UserInfo.GetUserBaseName( UserName, PlugIn );

			// The two empty strings are fixed arguments, and StatusText defaults to empty when
			// absent.
			return UserInfo.SetPostProcessingTime( UserName,
												   string.Empty,
												   PostProcessingTime,
												   PostProcessingCause,
												   string.Empty,
												   StatusText,
												   Logging,
												   OwnName,
												   IPAddress,
												   PlugIn );
		}

		/// <summary>
		/// Ends post-processing for a user; only UserName is required, and Logging defaults to
		/// true.
		/// </summary>
		private static RESULT ActionClearPostProcessingTime( Dictionary<string, string> Query )
		{
			bool Logging = true;

			if( !Query.TryGetValue( "OwnName", out string OwnName ) )
				OwnName = string.Empty;

			if( !Query.TryGetValue( "UserName", out string UserName ) )
				return RESULT.MissingParameter;

			if( Query.ContainsKey( "Logging" ) )
				Logging = Query["Logging"].Equals( "1" );

			string IPAddress = string.Empty;

			if( Query.TryGetValue("ClientIPAddress", out IPAddress) && Query.ContainsKey("ClientUserName") && !string.IsNullOrEmpty(Query["ClientUserName"]) )
				IPAddress = IPAddress + " (" + Query["ClientUserName"] + ")";

			if( PlugInInfo.TryGetPbxPlugInFromUserName( UserName, out PlugInEntry PlugIn ) && !PlugInEntry.IsDefault( PlugIn ) )
				UserName = UserInfo.GetUserBaseName( UserName, PlugIn );

			return UserInfo.ClearPostProcessingTime( UserName,
													 string.Empty,
													 Logging,
													 OwnName,
													 IPAddress,
													 PlugIn );
		}

		/// <summary>
		/// Stores a persistent key/value entry through Database.SetPersistentProperty. No key is
		/// required, because every text parameter defaults to empty, so this handler never returns
		/// MissingParameter itself.
		/// </summary>
		private static RESULT ActionSetPersistentProperty( Dictionary<string, string> Query )
		{
			int LifeTime;

			if( !Query.TryGetValue( "OwnName", out string OwnName ) )
				OwnName = string.Empty;

			if( !Query.TryGetValue( "DataGroup", out string DataGroup ) )
				DataGroup = string.Empty;

			if( !Query.TryGetValue( "DataKey", out string DataKey ) )
				DataKey = string.Empty;

			if( !Query.TryGetValue( "DataValue", out string DataValue ) )
				DataValue = string.Empty;

			if( !Query.TryGetValue( "AssociatedGroup", out string AssociatedGroup ) )
				AssociatedGroup = string.Empty;

			if( !Query.TryGetValue( "AssociatedUser", out string AssociatedUser ) )
				AssociatedUser = string.Empty;

			if( !Query.TryGetValue( "AssociatedQueueID", out string AssociatedQueueID ) )
				AssociatedQueueID = string.Empty;

			if( !Query.TryGetValue( "AssociatedCallID", out string AssociatedCallID ) )
				AssociatedCallID = string.Empty;

			// The user name falls back to OwnName when UserName is absent, and then to empty; this
			// resolved name is the one checked for a PBX plug-in below.
			if( !Query.TryGetValue( "UserName", out string UserName ) )
				if( !Query.TryGetValue( "OwnName", out UserName ) )
					UserName = string.Empty;

			// LifeTime defaults to 86400 when the key is absent or its value is not an integer.
			if( !Query.TryGetValue( "LifeTime", out string LifeTimeString ) )
				LifeTime = 86400;
			else
			if( !int.TryParse( LifeTimeString, out LifeTime ) )
				LifeTime = 86400;

			string IPAddress = string.Empty;

			if( Query.TryGetValue("ClientIPAddress", out IPAddress) && Query.ContainsKey("ClientUserName") && !string.IsNullOrEmpty(Query["ClientUserName"]) )
				IPAddress = IPAddress + " (" + Query["ClientUserName"] + ")";

			if( PlugInInfo.TryGetPbxPlugInFromUserName( UserName, out PlugInEntry PlugIn ) && !PlugInEntry.IsDefault( PlugIn ) )
				UserName = UserInfo.GetUserBaseName( UserName, PlugIn );

			return Database.SetPersistentProperty( DataGroup,
												   DataKey,
												   DataValue,
												   AssociatedGroup,
												   AssociatedUser,
												   AssociatedQueueID,
												   AssociatedCallID,
												   UserName,
												   LifeTime,
												   OwnName,
												   IPAddress,
												   PlugIn );
		}

		/// <summary>
		/// Attaches call information text to a call; CallID and CallInfo are required, while
		/// QueueID may be empty. Inside this method the name CallInfo refers to the local string,
		/// not to the CallInfo class used in ActionRemoveCall.
		/// </summary>
		private static RESULT ActionSetCallInfo( Dictionary<string, string> Query )
		{
			if( !Query.TryGetValue( "QueueID", out string QueueID ) )
				QueueID = string.Empty;

			if( !Query.TryGetValue( "CallID", out string CallID ) )
				return RESULT.MissingParameter;

			// Without an explicit OriginationNumber, the stored call property is used, looked up
			// with QueueID even when QueueID is empty.
			if( !Query.TryGetValue( "OriginationNumber", out string OriginationNumber ) )
				OriginationNumber = (string)QueueInfo.GetCallProperty( QueueID, CallID, "OriginationNumber", string.Empty );

			// UserName falls back to OwnName and then to empty, as in ActionSetPersistentProperty.
			if( !Query.TryGetValue( "UserName", out string UserName ) )
				if( !Query.TryGetValue( "OwnName", out UserName ) )
					UserName = string.Empty;

			if( !Query.TryGetValue( "CallInfo", out string CallInfo ) )
				return RESULT.MissingParameter;

			string IPAddress = string.Empty;

			if( Query.TryGetValue("ClientIPAddress", out IPAddress) && Query.ContainsKey("ClientUserName") && !string.IsNullOrEmpty(Query["ClientUserName"]) )
				IPAddress = IPAddress + " (" + Query["ClientUserName"] + ")";

			if( PlugInInfo.TryGetPbxPlugInFromUserName( UserName, out PlugInEntry PlugIn ) && !PlugInEntry.IsDefault( PlugIn ) )
				UserName = UserInfo.GetUserBaseName( UserName, PlugIn );

			return Database.SetCallInfo( QueueID, CallID, OriginationNumber, UserName, CallInfo, IPAddress, Query, PlugIn );
		}

		/// <summary>
		/// Returns the stored call-information entries for a call as one string, with entries
		/// joined by Environment.NewLine; a missing CallID gives an empty string. Field selects
		/// which stored field is read and defaults to "CallInfo".
		/// </summary>
		private static string ActionGetCallInfo( Dictionary<string, string> Query )
		{
			if( !Query.TryGetValue( "CallID", out string CallID ) )
				return string.Empty;

			if( !Query.TryGetValue( "UserName", out string UserName ) )
				if( !Query.TryGetValue( "OwnName", out UserName ) )
					UserName = string.Empty;

			if( !Query.TryGetValue( "Field", out string Field ) )
				Field = "CallInfo";

			if( PlugInInfo.TryGetPbxPlugInFromUserName( UserName, out PlugInEntry PlugIn ) && !PlugInEntry.IsDefault( PlugIn ) )
				UserName = UserInfo.GetUserBaseName( UserName, PlugIn );

			return string.Join( Environment.NewLine, Database.GetCallInfoEntries( CallID, UserName, Field, PlugIn ) );
		}

		/// <summary>
		/// Records that a user played a voicemail and returns "true". It returns an empty string
		/// when QueueID or CallID is missing or no OwnName is given.
		/// </summary>
		private static string ActionPlayVoicemail( Dictionary<string, string> Query, bool Manual = true )
		{
			if( !Query.TryGetValue( "QueueID", out string QueueID ) ||
				!Query.TryGetValue( "CallID", out string CallID ) )
				return string.Empty;

			if( !Query.TryGetValue( "OwnName", out string OwnName ) )
				OwnName = string.Empty;

			// The name is reduced to its plug-in base name before the emptiness check and before
			// it is added to the history.
			if( PlugInInfo.TryGetPbxPlugInFromUserName( OwnName, out PlugInEntry PlugIn ) && !PlugInEntry.IsDefault( PlugIn ) )
				OwnName = UserInfo.GetUserBaseName( OwnName, PlugIn );

			if( !string.IsNullOrEmpty( OwnName ) )
			{
				string StatusDisplaySuffix = string.Empty;
				// The history queue is taken from the call, or a new empty one is used when the
				// call has none; it is written back below so that the first play also stores it.
				ConcurrentQueue<KeyValuePair<DateTime, string>> VoicemailOwnerHistory = (ConcurrentQueue<KeyValuePair<DateTime, string>>)QueueInfo.GetCallProperty( QueueID, CallID, "VoicemailOwnerHistory", new ConcurrentQueue<KeyValuePair<DateTime, string>>() );

				// Each play appends a (time, user) pair, so repeated plays by the same user add
				// repeated entries.
				VoicemailOwnerHistory.Enqueue( new KeyValuePair<DateTime, string>( DateTime.Now, OwnName ) );

				// Builds an HTML fragment in which each entry becomes its time in the long time
				// pattern, the localised owner label, the HTML-encoded name, and then "<br>"
				// unless its timestamp equals the newest entry's. Because of the space before the
				// fourth placeholder, two entries give "t1 label n1 <br>t2 label n2 ".
				foreach( KeyValuePair<DateTime, string> _ in VoicemailOwnerHistory )
					StatusDisplaySuffix += string.Format( "{0:T} {1} {2} {3}", _.Key, Language.StatusVoicemailOwner, System.Net.WebUtility.HtmlEncode( _.Value ), _.Key != VoicemailOwnerHistory.Last().Key ? "<br>" : string.Empty );

				// VoicemailOwner stores the name that UserInfo.GetUserName returns for the base
				// name and plug-in, while the history keeps the base name itself.
				QueueInfo.SetCallProperty( QueueID, CallID, "VoicemailOwner", UserInfo.GetUserName( OwnName, PlugIn ) );
				QueueInfo.SetCallProperty( QueueID, CallID, "VoicemailOwnerHistory", VoicemailOwnerHistory );
				QueueInfo.SetCallProperty( QueueID, CallID, "VoicemailStatusDisplay", Language.StatusVoicemailPlayed );
				QueueInfo.SetCallProperty( QueueID, CallID, "VoicemailStatusSuffix", StatusDisplaySuffix );
				
				return "true";
			}
			return string.Empty;
		}
	}
}
