/*
 * Adapts calls to the configuration client library for a PBX on localhost: it builds a configured
 * library manager, checks user credentials, reads and sets user passwords, and replays or removes
 * a user's stored phone call entries. The phone call method is the only one with state across
 * steps; it retries for up to sixty one-second passes until every requested call ID has been
 * handled, so entries that show up in the user's call list later are still picked up.
 */
using System;
using System.Collections.Generic;
using IpPbx.Configuration.Model.Info;
using SharedExtensions;
using SWConfigDataClientLib;
using SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions;
using SWConfigDataClientLib.Proxies.IppbxServer;
using SWConfigDataClientLib.Proxies.Users;
using Trace;
using Gurock.SmartInspect;
using System.Threading;
using UserEntry = SWConfigDataClientLib.Proxies.Users.UserEntry;
using IppbxServer = SWConfigDataClientLib.Proxies.IppbxServer;

namespace PriviTro
{
	public static class Version13Wrapper
	{
		/// <summary>
		/// Returns a manager configured for user authentication over HTTP against localhost, typed
		/// as object so callers don't need the library's types to hold it.
		/// </summary>
		public static object GetLibManager()
		{
			LibManager LibManager = new LibManager(true);
			LibManager.AuthenticationMode = SProxyObject.AuthenticationMode.USER_AUTHENTICATION;
			LibManager.BaseProtocol = SProxyObject.BaseProtocol.HTTP;
			LibManager.WSBaseUrl = "localhost";
			return LibManager;
		}

		public static bool VerifyCredentials(string UserName, string Password)
		{
			// The check is made against localhost; any result type other than Success, not just a
			// failed password, yields false.
			UserLoginResult Result = LibManager.VerifyCredentials("localhost", UserName, Password);
			return Result.ResultType == IpPbx.Configuration.Model.Info.UserCredentialsAuthenticationResultType.Success;
		}

		/// <summary>The user's PBX password in plain text; empty when the user has none.</summary>
		public static string GetDecryptedUserPassword(UserEntry UserEntry) => UserEntry.IsIpPbxPasswordNull ? string.Empty : UserEntry.IpPbxPasswordDecrypted;

		/// <summary>Whether the user belongs to the access profile and the password is the user's PBX password.</summary>
		public static bool CheckAccess(Profile Profile, string UserName, string Password) =>
			Profile.IpPbxUserNameToPassword.TryGetValue(UserName, out string Stored) && Stored != string.Empty && Stored == Password;

		public static void SetUserPassword(UserEnum UserEnum, UserEntry UserEntry, string Password)
		{
			// Credentials are set by user ID and the entry's current name, so only the password is
			// meant to change.
			UserEnum.SetUserCredentials(UserEntry.UserID, UserEntry.Name, Password, false);
		}

		/// <summary>
		/// Handles each ID in CallIDs and removes it from the caller's list once handled, so after
		/// the call the list holds only IDs that were never found. For example, with {"5","7"}
		/// where only 5 exists, pass one handles 5 and logs 7, then each later pass retries 7
		/// alone.
		/// </summary>
		public static void ChangeSpecificUserPhoneCallEntries(IppbxServerFacade ServerFacade, LibManager LibManager, UserEnum Users, string UserName, string ConnectedName, PhoneCallEntryActions Action, List<string> CallIDs)
		{
			// Created lazily on the first Change action and then reused for every later pass of
			// this call.
			DataCache DataCache = null;
			List<string> List = new List<string>();
			int i = 0;
			do
			{
				try
				{
					// The user entry and its call list are fetched again on every pass so that
					// entries added since the previous pass become visible.
					UserEntry UserEntry = Users.PrimaryCollection.GetEntryFromLocalCollectionByName(UserName);
					UserPhoneCallListPrimaryCollection UserPhoneCallList = UserEntry.GetUserPhoneCallList();
					foreach (string Item in CallIDs)
					{
						if (UserPhoneCallList.ContainsObjectByPrimaryKey(Item.ToInt32()))
						{
							UserPhoneCallListEntry Entry = UserPhoneCallList.GetObjectByPrimaryKey(Item.ToInt32());
							if (Action == PhoneCallEntryActions.Remove)
							{
								using (new Lock(GroupInfo.LockGroups, LockType.Writer, true))
								{
									UserEntry.DeleteUserPhoneCall(Item.ToInt32());
									UserEntry.Update(true);
								}

								Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry:Phone call entry " + Item + " deleted for " + UserName, Entry);
							}
							else if (Action == PhoneCallEntryActions.Change)
							{
								if (DataCache == null)
								{
									DataCache = new DataCache();
									DataCache.InitLibManager(LibManager, true);
								}

								using (new Lock(GroupInfo.LockGroups, LockType.Writer, true))
								{
									IppbxServer.UserEntry IppbxUser = DataCache.GetUserEntry(UserEntry.UserID);
									CallParty Caller = new CallParty(Entry.CallingNumber, Entry.CallingNumber, Entry.CallingName);
									CallParty Called = new CallParty(Entry.CalledNumber, Entry.CalledNumber, Entry.CalledName);
									CallParty Connected = new CallParty(Entry.ConnectedNumber, Entry.ConnectedNumber, Entry.ConnectedName);
									IppbxUser.AddPhoneCall(ServerFacade, Entry.IpPbxPhoneCallID, Caller, SPCState.SPC_CALL_STATE_CONNECTED, Entry.StartTimeUTC, Called, Connected, Entry.DateTimeUTC, Entry.EndTimeUTC);
								}

								Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry:Phone call entry " + Item + " changed for " + UserName, Entry);
							}

							// Any found ID counts as handled whatever the action; IDs are
							// collected here because removing them from CallIDs inside the foreach
							// would break the enumeration.
							List.Add(Item);
						}
						else
							Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry:Phone call entry not found, trying...", Item);
					}

					foreach (string Remove in List)
						CallIDs.Remove(Remove);

					List.Clear();
					if (CallIDs.Count == 0)
						break;
				}
				catch (Exception Exc)
				{
					// Any exception ends the retries at once instead of waiting out the remaining
					// passes.
					Tracing.Default.TryLogException("QueueController::UserInfo:ChangeSpecificUserPhoneCallEntry", Exc);
					break;
				}

				// Pauses one second between passes, so an ID that never appears keeps the caller
				// blocked for about a minute.
				Thread.Sleep(1000);
				i++;
			} while (i < 60);
		}
	}
}
