/*
 * Keeps an in-memory cache of the PBX's users and runs three looping worker threads over it.
 * UpdateUsers refreshes the user enumeration under LockUserEnum's write lock, then rebuilds the
 * ID, name and object dictionaries under LockUsers while pruning UserInfo, and hands off to
 * UpdateUserNameKeys through a signal-and-wait event pair. UpdateUserNameKeys rewrites the
 * QueueController user's config blob with name and line keys, then signals the client logon
 * thread. UpdateUserPresenceData polls the admin view and copies login time, free status and
 * appointment text into UserInfo, spreading each cycle over about 30 seconds. The lookup methods
 * read the dictionaries and take LockUsers' read lock only when the caller passes Lock as true, so
 * a caller that already holds it passes false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SWConfigDataClientLib;
using System.Xml.Serialization;
using System.ServiceProcess;
using SWConfigDataClientLib.Proxies.Users;
using SWConfigDataClientLib.DBContentChangeManagement;
using IpPbxBLOB;
using System.Threading;
using SWConfigDataClientLib.Proxies.Admin;
using System.Collections;
using SWConfigDataClientLib.Proxies.ComplexDataTypes;
using System.Diagnostics;
using SWConfigDataClientLib.Data;
using System.Security.AccessControl;
using System.Security.Principal;
using SWConfigDataClientLib.Collection;
using Trace;
using SharedExtensions;

namespace PriviTro
{
	public static partial class CDSInfo
	{
		/// <summary>
		/// Runs one refresh per pass, then sets UpdateUsersThreadFinishedEvent. With more than 3
		/// requests queued it sleeps 3 s before the next pass, with none it blocks on
		/// UpdateUsersThreadEvent, and with 1 to 3 it loops at once. A failed pass logs, sleeps 1 s
		/// and sets its own event so a retry follows; a ThreadAbortException ends the loop.
		/// </summary>
		private static void UpdateUsers()
		{
			Tracing.Controller.EnterThread(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateUsers");

			while (true)
			{
				try
				{
					lock (UpdateUsersExecutionQueue)
					{
						Tracing.Controller.LogCollection(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateUsers:Updating users from VelvodexWare", UpdateUsersExecutionQueue);
					}

					try
					{
						LockUserEnum.EnterWriteLock();

						Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUsers:Execute name filter");

						// Clearing the queue and resetting the event under the same lock means
						// every request queued before this point is served by this pass, while a
						// request queued afterwards sets the event again and causes another pass.
						lock (UpdateUsersExecutionQueue)
						{
							UpdateUsersExecutionQueue.Clear();

							Globals.UpdateUsersThreadEvent.Reset();
						}
						
						// Cleared so that if the refreshed list has no non-conference user named
						// QueueController, UpdateUserNameKeys finds null and skips its run.
						QueueControllerUser = null;

						var d = new ExecuteUserNameFilterDelegate(ExecuteUserNameFilter);
						// The filter runs on a pool thread through the delegate so its wait can be
						// bounded at 20000 ms. On timeout Users is replaced with a fresh
						// enumeration and the thrown exception reaches the outer catch, which
						// schedules a retry; the finally below still releases the write lock.
						IAsyncResult r = d.BeginInvoke(null, new object());
						if (!r.AsyncWaitHandle.WaitOne(20000))
						{
							Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUsers:Function did not return in time, resetting enums...");

							Users = null;
							Users = LibManager.GetUserEnum();

							throw new System.ServiceProcess.TimeoutException("Timeout on getting users");
						}
						// EndInvoke rethrows any exception raised inside ExecuteUserNameFilter, so
						// a failing filter also takes the retry path.
						d.EndInvoke(r);
							 
						Tracing.Controller.LogCollection(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateUsers:Name filter executed", Users.PrimaryCollection);
					}
					finally
					{
						LockUserEnum.TryExitWriteLock();
					}

					try
					{
						// The enumeration read lock keeps Users from being replaced while the maps
						// are rebuilt, and the LockUsers write lock keeps lookups from seeing
						// half-built maps. Both are taken in this order and released in reverse.
						LockUserEnum.EnterReadLock();

						LockUsers.EnterWriteLock();

						// The maps are emptied before refilling, so a user missing from the new
						// list vanishes from every lookup.
						UserIDToUserName.Clear();
						UserNameToUserID.Clear();
						UserNameToUserObject.Clear();

						foreach (UserEntry ue in Users.PrimaryCollection)
						{
							// If several users are flagged as conference users, the last one
							// enumerated wins. A conference user is never taken as
							// QueueControllerUser, even when named QueueController.
							if (ue.ConferenceUser)
							{
								ConferenceUser = ue.Name;
							}
							else if (ue.Name == "QueueController")
							{
								QueueControllerUser = ue;
							}

							// The indexers overwrite, so if two entries share a name or ID the
							// later one wins instead of throwing.
							UserIDToUserName[ue.UserID] = ue.Name;
							UserNameToUserID[ue.Name] = ue.UserID;
							UserNameToUserObject[ue.Name] = ue;

							UserInfo.SetUserProperty(ue.Name, "ID", ue.UserID.ToString());
							UserInfo.SetUserProperty(ue.Name, "Object", ue);
							UserInfo.SetUserProperty(ue.Name, "Description", ue.Comment);

							Tracing.Controller.LogObject(Gurock.SmartInspect.Level.Verbose, "QueueController::CDSCache:UpdateUsers:User:" + ue.Name, ue);
						}

						// Users that the PBX no longer has leave the program's user table; users of
						// plug-ins are not the PBX's.
						foreach (var Gone in UserInfo.GetAllUserNamesAndPlugIns().Where(User => PlugInInterface.Definitions.PlugInEntry.IsDefault(User.Value) && !UserNameToUserID.ContainsKey(User.Key)).Select(User => User.Key).ToList())
						{
							UserInfo.DeleteUser(Gone);
						}

						Tracing.Controller.LogString(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateUsers:Conference user", ConferenceUser);

						if (QueueControllerUser != null)
						{
							Tracing.Controller.LogObject(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateUsers:QueueController user", QueueControllerUser);
						}

						Tracing.Controller.LogDictionary(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateUsers:Users ids", UserIDToUserName);
						Tracing.Controller.LogDictionary(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateUsers:Users names", UserNameToUserID);

						Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUsers:Check queue controller default user");

						// Only a master or standalone server checks the default QueueController
						// user.
						if (IsMasterServer || IsStandAlone)
						{
							CheckUsers("QueueController");
						}
						
						// Because && binds tighter than ||, this runs on every standalone server,
						// but on a master only when callback handling is used; a master without it
						// skips the profile check.
						if (ClientLineManager.IsUsedForCallbackHandling && IsMasterServer || IsStandAlone)
						{
							CheckCallAccessProfiles("Queue (callback profile 1)");
						}
					}
					finally
					{
						LockUsers.TryExitWriteLock();

						LockUserEnum.TryExitReadLock();
					}

					// Exchange reads and clears the flag in one atomic step. When it was 1 it is
					// left at 0 and the internal-number refresh is triggered, so each raised flag
					// causes one refresh.
					if (Interlocked.Exchange(ref UnresolvedUserIDFound, 0) == 1)
					{
						Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUsers:Repeat number refreshing");

						Globals.UpdateInternalNumbersThreadEvent.Set();
					}

					Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUsers:Start update name keys");
					
					// SignalAndWait starts UpdateUserNameKeys and blocks until it sets its
					// finished event, which its finally does on every pass, including skipped
					// ones. This runs only after both locks are released: the name-key thread
					// takes the LockUsers read lock, so holding the write lock here would leave
					// each thread waiting on the other.
					WaitHandle.SignalAndWait(Globals.UpdateUserNameKeysThreadEvent, Globals.UpdateUserNameKeysThreadFinishedEvent);

					// The change subscription is registered only once, on the first pass that gets
					// this far. That same pass starts the file upload on a master or standalone
					// server, or the download on a standby.
					if (UsersChangeInterest == null)
					{
						UsersChangeInterest = new ChangeInterest();
						UsersChangeInterest.SetTableOfInterest("Users");
						UsersChangeInterest.SubscriberText = "Users";
						UsersChangeInterest.TableChanged += new EntryChanged(Users_TableChanged);
						LibManager.AddInterest(UsersChangeInterest);

						Tracing.Controller.LogObject(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateUsers:Users change interest added", UsersChangeInterest);

						if (IsMasterServer || IsStandAlone)
						{
							Globals.UploadFilesThreadEvent.Set();
						}

						if (IsStandbyServer)
						{
							Globals.DownloadFilesThreadEvent.Set();
						}
					}
                    
					lock (UpdateUsersExecutionQueue)
					{
						Tracing.Controller.LogCollection(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateUsers:Completed", UpdateUsersExecutionQueue);
					}
                }
                catch (System.Threading.ThreadAbortException)
				{
					Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUsers:Exit thread");

					break;
				}
				catch (Exception ex)
				{
					Tracing.Controller.TryLogException("QueueController::CDSCache:UpdateUsers", ex);

					Thread.Sleep(1000);

					Globals.UpdateUsersThreadEvent.Set();
				}

				Globals.UpdateUsersThreadFinishedEvent.Set();

				if (UpdateUsersExecutionQueue.Count > 3)
				{
					Thread.Sleep(3000);
				}
				else if (UpdateUsersExecutionQueue.Count == 0)
				{
					Globals.UpdateUsersThreadEvent.WaitOne();
				}
			}

			Tracing.Controller.LeaveThread(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateUsers");
		}

		/// <summary>
		/// Called only through the delegate in UpdateUsers, which bounds it to 20 seconds. It
		/// refreshes Users in place with the filter "%" and an empty ordering.
		/// </summary>
		private static void ExecuteUserNameFilter()
		{
			Users.ExecuteNameFilter("%", new OrderByList());
		}

		/// <summary>
		/// Each lookup below follows the same pattern: with Lock true the read lock is taken inside
		/// try and released in finally; with Lock false the caller must already hold LockUsers. On
		/// a miss, TryGetValue sets the out value to its default, which is null for names and 0 for
		/// IDs.
		/// </summary>
		public static bool TryGetUserNameFromUserID(int UserID, out string UserName, bool Lock)
		{
			try
			{
				if (Lock)
				{
					LockUsers.EnterReadLock();
				}

				return UserIDToUserName.TryGetValue(UserID, out UserName);
			}
			finally
			{
				if (Lock)
				{
					LockUsers.TryExitReadLock();
				}
			}
		}

		public static bool ContainsUserName(string UserName, bool Lock)
		{
			try
			{
				if (Lock)
				{
					LockUsers.EnterReadLock();
				}

				return UserNameToUserID.ContainsKey(UserName);
			}
			finally
			{
				if (Lock)
				{
					LockUsers.TryExitReadLock();
				}
			}
		}

		public static bool TryGetUserIDFromUserName(string UserName, out int UserID, bool Lock)
		{
			try
			{
				if (Lock)
				{
					LockUsers.EnterReadLock();
				}

				return UserNameToUserID.TryGetValue(UserName, out UserID);
			}
			finally
			{
				if (Lock)
				{
					LockUsers.TryExitReadLock();
				}
			}
		}

		public static bool ContainsUserID(int UserID, bool Lock)
		{
			try
			{
				if (Lock)
				{
					LockUsers.EnterReadLock();
				}

				return UserIDToUserName.ContainsKey(UserID);
			}
			finally
			{
				if (Lock)
				{
					LockUsers.TryExitReadLock();
				}
			}
		}

		public static bool TryGetUserObjectFromUserName(string UserName, out UserEntry UserObject, bool Lock)
		{
			try
			{
				if (Lock)
				{
					LockUsers.EnterReadLock();
				}

				return UserNameToUserObject.TryGetValue(UserName, out UserObject);
			}
			finally
			{
				if (Lock)
				{
					LockUsers.TryExitReadLock();
				}
			}
		}

		/// <summary>
		/// Returns a copy of the names, so the list stays valid after a later rebuild clears the
		/// maps. It never fails and is empty while the cache is empty.
		/// </summary>
		public static List<string> TryGetAllUserNames(bool Lock)
		{
			try
			{
				if (Lock)
				{
					LockUsers.EnterReadLock();
				}

				return new List<string>(UserNameToUserID.Keys);
			}
			finally
			{
				if (Lock)
				{
					LockUsers.TryExitReadLock();
				}
			}
		}

		/// <summary>
		/// Returns a copy of the name-to-ID map, unaffected by later rebuilds.
		/// </summary>
		public static Dictionary<string, int> TryGetAllUserNamesAndIDs(bool Lock)
		{
			try
			{
				if (Lock)
				{
					LockUsers.EnterReadLock();
				}

				return new Dictionary<string, int>(UserNameToUserID);
			}
			finally
			{
				if (Lock)
				{
					LockUsers.TryExitReadLock();
				}
			}
		}

		/// <summary>
		/// Each pass waits for UpdateUsers' signal. The continue statements inside try still run
		/// the finally, so the finished event is set on every path and UpdateUsers never stays
		/// blocked in SignalAndWait.
		/// </summary>
		private static void UpdateUserNameKeys()
		{
			Tracing.Controller.EnterThread(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateUserNameKeys");

			while (true)
			{
				try
				{
					Globals.UpdateUserNameKeysThreadEvent.WaitOne();

					Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUserNameKeys:Updating user name keys");

					// A run needs all three: the QueueController user, the user maps and the
					// internal-number map must be filled, otherwise there would be nothing to
					// write or no numbers to dial.
					if (QueueControllerUser == null)
					{
						Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUserNameKeys:Queue Controller user not initialized, exit function");

						continue;
					}
					
					if (UserNameToUserID.Count == 0)
					{
						Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUserNameKeys:Users not initialized, exit function");

						continue;
					}
					if (InternalUserNumberToUserID.Count == 0)
					{
						Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUserNameKeys:Internal numbers not initialized, exit function");

						continue;
					}

					// If reading the stored data fails, this run is skipped. If parsing it fails,
					// the settings keep their defaults and only the name and line keys set below
					// are written back.
					IpPbxBLOB.UserSettings us = new UserSettings();
					byte[] dUserBlobData = new byte[0];

					try
					{
						dUserBlobData = QueueControllerUser.GetUserConfigData();
					}
					catch (Exception ex)
					{
						Tracing.Controller.TryLogException("QueueController::CDSCache:UpdateUserNameKeys:Error reading user config data", ex);

						continue;
					}

					try
					{
						us.SetBLOB(dUserBlobData);
					}
					catch (Exception ex)
					{
						Tracing.Controller.TryLogException("QueueController::CDSCache:UpdateUserNameKeys:Error reading binary blog", ex);
					}

					List<CNameKeySetting> nameKeyList = new List<CNameKeySetting>();
					List<string> RecentStringsNameKeys = new List<string>();

					// Only numbers the trace lines and starts at 1; the key's position in the
					// array is its place in the list.
					int iKeyIndex = 1;

					try
					{
						LockUsers.EnterReadLock();

						foreach (KeyValuePair<string, UserEntry> user in UserNameToUserObject)
						{
							if (user.Value.Name == "QueueController")
							{
								continue;
							}

							string dial;

							// False is passed because the LockUsers read lock is already held
							// here. Users without an internal number get no key, so 10 users of
							// whom 8 have numbers give 8 name keys, in the dictionary's
							// enumeration order.
							if (TryGetUserNumberFromUserID(user.Value.UserID, out dial, false))
							{
								CNameKeySetting cnk = new CNameKeySetting();

								cnk.Title = user.Value.Name;
								cnk.DialNumber = dial;
								cnk.DialImmdediately = 1;
								cnk.DeleteBeforeDial = 1;

								nameKeyList.Add(cnk);
								RecentStringsNameKeys.Add(string.Format("Index: {0}, Name: {1}, Number: {2}", iKeyIndex, cnk.Title, cnk.DialNumber));
								iKeyIndex++;
							}
						}
					}
					finally
					{
						LockUsers.TryExitReadLock();
					}

					Tracing.Controller.LogCollection(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateUserNameKeys:Recent name keys for registration", RecentStringsNameKeys);

					List<CLineKeySetting> lineKeyList = new List<CLineKeySetting>();

					List<string> RecentStringsLineKeys = new List<string>();
					for (int i = 0; i < 99; i++)
					{
						CLineKeySetting clk = new CLineKeySetting();

						clk.EnableWrapUpTime = 0;
						clk.WrapUpTimeout = 5;
						clk.HideDialNumber = 0;
						clk.LineDisabled = 0;
						clk.Title = "Line " + i;

						lineKeyList.Add(clk);
						RecentStringsLineKeys.Add(string.Format("Index: {0}, Name: {1}", i, clk.Title));
					}

					Tracing.Controller.LogCollection(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateUserNameKeys:Recent line keys", RecentStringsLineKeys);

					// Counts and arrays are overwritten together, replacing whatever key lists the
					// stored blob held.
					us.m_iNumberOfNameKeys = nameKeyList.Count;
					us.m_iNumberOfLineKeys = lineKeyList.Count;
					us.m_NameKeySettings = new CNameKeySetting[nameKeyList.Count];
					us.m_LineKeySettings = new CLineKeySetting[lineKeyList.Count];
					nameKeyList.CopyTo(us.m_NameKeySettings);
					lineKeyList.CopyTo(us.m_LineKeySettings);

					us.m_iNumberOfNameKeys = nameKeyList.Count;
					us.m_iNumberOfLineKeys = lineKeyList.Count;

					try
					{
						// If GetBLOB fails, dUserBlobData still holds the bytes read earlier, so
						// the unchanged blob is written back.
						dUserBlobData = us.GetBLOB();
					}
					catch (Exception ex)
					{
						Tracing.Controller.TryLogException("QueueController::CDSCache:UpdateUserNameKeys:Error writing binary blog", ex);
					}

                        try
                        {
                            QueueControllerUser.SetUserConfigData(dUserBlobData);
                        }
						catch (Exception ex)
						{
							Tracing.Controller.TryLogException("QueueController::CDSCache:UpdateUserNameKeys:Error writing user config data", ex);
						}

					// Set even when writing the config data failed, so client logon always follows
					// a completed run.
					Globals.StartClientLogonThreadEvent.Set();

					Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUserNameKeys:Completed");
				}
				catch (System.Threading.ThreadAbortException)
				{
					Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUserNameKeys:Exit thread");

					break;
				}
				catch (Exception ex)
				{
					Tracing.Controller.TryLogException("QueueController::CDSCache:UpdateUserNameKeys", ex);
				}
				finally
				{
					Globals.UpdateUserNameKeysThreadFinishedEvent.Set();
				}
			}

			Tracing.Controller.LeaveThread(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateUserNameKeys");
		}

		/// <summary>
		/// Unlike the other two workers it waits on no event and polls continuously, retrying every
		/// second until initialization finishes.
		/// </summary>
		private static void UpdateUserPresenceData()
		{
			Tracing.Controller.EnterThread(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateUserPresenceData");

			while (true)
			{
				try
				{
					if (IsInitialized == false)
					{
						Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUserPresenceData:Velvodex lib manager not initialized, waiting...");

						Thread.Sleep(1000);

						continue;
					}

					Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUserPresenceData:Updating user presence data");

					UserDeviceSmallMap UserDeviceMap;
					UserAdminView1PrimaryCollection AdminViewPrimaryCollection = AdminFacade.GetUserAdminView1(false, out UserDeviceMap);

					UserEntry ueUserInfo;

					// The first check uses the cached entry's Locked and ConferenceUser flags. The
					// second block checks those flags on the admin-view entry and then sets login
					// time again along with the status texts. Names missing from the cache get
					// DateTime.MaxValue and empty texts.
					foreach (UserAdminView1Entry uaveUserInfoInstance in AdminViewPrimaryCollection)
					{
						//Check for valid user
						if (TryGetUserObjectFromUserName(uaveUserInfoInstance.Name, out ueUserInfo, true) &&
							ueUserInfo.Locked == false &&
							ueUserInfo.ConferenceUser == false &&
							(ueUserInfo.WindowsLoginAllowed == true || ueUserInfo.IpPbxLoginAllowed == true || ueUserInfo.SIPLoginAllowed == true))
						{
							UserInfo.SetLoginTime(uaveUserInfoInstance.Name, Version8Wrapper.GetUserLoginTime(uaveUserInfoInstance));
						}
						else
						{
							UserInfo.SetLoginTime(uaveUserInfoInstance.Name, DateTime.MaxValue);
						}

						Stopwatch sw = new Stopwatch();

						// In the else branch appointmentTime keeps MinValue, so a cleared
						// appointment text is stored with that time.
						SDateTime appointmentTime = SDateTime.MinValue();

						sw.Start();

						try
						{
							if (uaveUserInfoInstance.Locked == false &&
								uaveUserInfoInstance.ConferenceUser == false &&
								TryGetUserObjectFromUserName(uaveUserInfoInstance.Name, out ueUserInfo, true) &&
								(ueUserInfo.WindowsLoginAllowed == true || ueUserInfo.IpPbxLoginAllowed == true || ueUserInfo.SIPLoginAllowed == true))
							{
								UserInfo.SetLoginTime(uaveUserInfoInstance.Name, Version8Wrapper.GetUserLoginTime(uaveUserInfoInstance));
								UserInfo.SetFreeStatusText(uaveUserInfoInstance.Name, Version8Wrapper.GetUserFreeStatusText(uaveUserInfoInstance.UserID));
								UserInfo.SetAppointmentText(uaveUserInfoInstance.Name, Version8Wrapper.GetUserAppointmentText(uaveUserInfoInstance.UserID, out appointmentTime), appointmentTime.DateTime);
							}
							else
							{
								UserInfo.SetLoginTime(uaveUserInfoInstance.Name, DateTime.MaxValue);
								UserInfo.SetFreeStatusText(uaveUserInfoInstance.Name, string.Empty);
								UserInfo.SetAppointmentText(uaveUserInfoInstance.Name, string.Empty, appointmentTime.DateTime);
							}
						}
						catch (System.Threading.ThreadAbortException)
						{
							Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUserPresenceData:Exit thread");

							break;
						}
						catch (Exception ex)
						{
							Tracing.Controller.TryLogException("QueueController::CDSCache:UpdateUserPresenceData", ex);
							// A failing record is logged and followed by a 10 s pause, then the
							// loop moves on to the next record.
							Thread.Sleep(10000);
						}

						//we want to cycle the complete primary collection within 30 seconds
						long SleepTimePerRecord = (30000 - (sw.ElapsedMilliseconds * AdminViewPrimaryCollection.Count)) / AdminViewPrimaryCollection.Count;

						//set a minimum wait time (100 milliseconds)
						if (SleepTimePerRecord <= 0)
						{
							SleepTimePerRecord = 100;
						}

						Thread.Sleep((int)SleepTimePerRecord);

						sw.Stop();
					}
						
					Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUserPresenceData:Update finished");

					//If the collection is empty, wait at least 10 seconds before trying again
					if (AdminViewPrimaryCollection.Count == 0)
					{
						Thread.Sleep(10000);
					}
				}
				catch (System.Threading.ThreadAbortException)
				{
					Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateUserPresenceData:Exit thread");

					break;
				}
				catch (Exception ex)
				{
					Tracing.Controller.TryLogException("QueueController::CDSCache:UpdateUserPresenceData", ex);
				}
			}

			Tracing.Controller.LeaveThread(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateUserPresenceData");
		}
	}
}
