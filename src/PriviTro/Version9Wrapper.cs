/*
 * Adapts the same configuration client library to an older call shape. It builds a library manager
 * for localhost, and for a named table it registers change subscriptions whose callbacks convert
 * each library-specific event into a shared ChangeEventArgs before passing it to one
 * caller-supplied delegate. The subscriptions are returned as a list so that RemoveChangeInterest
 * can unsubscribe exactly those objects later. The phone call method takes its library objects as
 * object, casts them where they are used, and retries unfound call IDs for up to sixty one-second
 * passes, removing each handled ID from the caller's list.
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
	public static class Version9Wrapper
	{
		/// <summary>
		/// Returns a manager set up for user authentication over HTTP against localhost, typed as
		/// object so callers need no compile-time reference to the library's manager type.
		/// </summary>
		public static object GetLibManager()
		{
			LibManager LibManager = new LibManager(true);
			LibManager.AuthenticationMode = SProxyObject.AuthenticationMode.USER_AUTHENTICATION;
			LibManager.BaseProtocol = SProxyObject.BaseProtocol.HTTP;
			LibManager.WSBaseUrl = "localhost";
			return LibManager;
		}

		/// <summary>
		/// Returns the subscriptions registered for TableOfInterest, or null when the name matches
		/// no case, in which case nothing is subscribed. "Users" registers three subscriptions
		/// (forwarding, static user and MEU client configuration) and every other known name
		/// registers one. Handler is called through DynamicInvoke with the sender and a
		/// ChangeEventArgs, so its signature must take those two arguments; a mismatch only shows
		/// when an event arrives, and exceptions thrown by the handler reach the library wrapped in
		/// a TargetInvocationException.
		/// </summary>
		public static List<object> CreateChangeInterest(LibManager LibManager, string TableOfInterest, Delegate Handler)
		{
			List<object> Return = null;
			CallbackSubscription Subscription;

			// The match is on the exact, case-sensitive string, so "users" falls through and
			// returns null.
			switch (TableOfInterest)
			{
				case "Users":
					Return = new List<object>();

					// The event handler is attached before Subscribe is called, so an event
					// delivered right after subscribing already has a listener.
					Subscription = new SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.ForwardingSubscription();
					((SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.ForwardingSubscription)Subscription).ForwardingChanged += new SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.OnCallbackForwarding(delegate (SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.ForwardingSubscription Sender, SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.ForwardingEventArgs Args)
					{
						// Each callback copies the same common fields; only ChangedEntry differs
						// per subscription and carries that table's own configuration object,
						// which the receiving handler must cast to the matching type.
						ChangeEventArgs CEArgs = new ChangeEventArgs();
						CEArgs.ChangedAt = Args.ChangedAt.DateTime;
						CEArgs.EntryID = Args.EntryID;
						CEArgs.Created = Args.Created;
						CEArgs.Deleted = Args.Deleted;
						CEArgs.ChangedEntry = Args.ForwardingConfig;
						CEArgs.SubscriptionTypeName = Args.SubscriptionTypeName;
						CEArgs.TableName = Args.TableName;
						Handler.DynamicInvoke(Sender, CEArgs);
					});
					// The subscription is stored in the result before being subscribed; the caller
					// needs that list to unsubscribe it later.
					Return.Add(Subscription);
					LibManager.Subscribe(Subscription);

					// Static user settings changes are reported through the same Handler as
					// forwarding changes, so the handler tells them apart by sender type or
					// TableName.
					Subscription = new SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.UserStaticSubscription();
					((SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.UserStaticSubscription)Subscription).UserStaticConfigChanged += new SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.OnUserStaticChanged(delegate (SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.UserStaticSubscription Sender, SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.UserStaticEventArgs Args)
					{
						ChangeEventArgs CEArgs = new ChangeEventArgs();
						CEArgs.ChangedAt = Args.ChangedAt.DateTime;
						CEArgs.EntryID = Args.EntryID;
						CEArgs.Created = Args.Created;
						CEArgs.Deleted = Args.Deleted;
						CEArgs.ChangedEntry = Args.StaticUserConfig;
						CEArgs.SubscriptionTypeName = Args.SubscriptionTypeName;
						CEArgs.TableName = Args.TableName;
						Handler.DynamicInvoke(Sender, CEArgs);
					});
					Return.Add(Subscription);
					LibManager.Subscribe(Subscription);

					// Third and last subscription for "Users", covering MEU client configuration
					// changes.
					Subscription = new SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.UserMeuClientSubscription();
					((SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.UserMeuClientSubscription)Subscription).UserMeuClientConfigChanged += new SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.OnUserMeuClientChanged(delegate (SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.UserMeuClientSubscription Sender, SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.UserMeuClientEventArgs Args)
					{
						ChangeEventArgs CEArgs = new ChangeEventArgs();
						CEArgs.ChangedAt = Args.ChangedAt.DateTime;
						CEArgs.EntryID = Args.EntryID;
						CEArgs.Created = Args.Created;
						CEArgs.Deleted = Args.Deleted;
						CEArgs.ChangedEntry = Args.UserMeuClientConfig;
						CEArgs.SubscriptionTypeName = Args.SubscriptionTypeName;
						CEArgs.TableName = Args.TableName;
						Handler.DynamicInvoke(Sender, CEArgs);
					});
					Return.Add(Subscription);
					LibManager.Subscribe(Subscription);
					break;

				// Every case from here on creates a single subscription, so the returned list
				// holds one element.
				case "Groups":
					Return = new List<object>();

					Subscription = new SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.GroupSubscription();
					((SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.GroupSubscription)Subscription).GroupConfigChanged += new SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.OnGroupChanged(delegate (SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.GroupSubscription Sender, SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.GroupEventArgs Args)
					{
						ChangeEventArgs CEArgs = new ChangeEventArgs();
						CEArgs.ChangedAt = Args.ChangedAt.DateTime;
						CEArgs.EntryID = Args.EntryID;
						CEArgs.Created = Args.Created;
						CEArgs.Deleted = Args.Deleted;
						CEArgs.ChangedEntry = Args.GroupConfig;
						CEArgs.SubscriptionTypeName = Args.SubscriptionTypeName;
						CEArgs.TableName = Args.TableName;
						Handler.DynamicInvoke(Sender, CEArgs);
					});
					Return.Add(Subscription);
					LibManager.Subscribe(Subscription);
					break;

				case "Membership":
					Return = new List<object>();

					Subscription = new SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.MembershipSubscription();
					((SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.MembershipSubscription)Subscription).MembershipChanged += new SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.OnMembershipChanged(delegate (SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.MembershipSubscription Sender, SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.MembershipEventArgs Args)
					{
						ChangeEventArgs CEArgs = new ChangeEventArgs();
						CEArgs.ChangedAt = Args.ChangedAt.DateTime;
						CEArgs.EntryID = Args.EntryID;
						CEArgs.Created = Args.Created;
						CEArgs.Deleted = Args.Deleted;
						CEArgs.ChangedEntry = Args.MembershipConfig;
						CEArgs.SubscriptionTypeName = Args.SubscriptionTypeName;
						CEArgs.TableName = Args.TableName;
						Handler.DynamicInvoke(Sender, CEArgs);
					});
					Return.Add(Subscription);
					LibManager.Subscribe(Subscription);
					break;

				case "InternalNumbers":
					Return = new List<object>();

					Subscription = new SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.InternalNumberSubscription();
					((SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.InternalNumberSubscription)Subscription).InternalNumberChanged += new SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.OnInternalNumberChanged(delegate (SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.InternalNumberSubscription Sender, SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.InternalNumberEventArgs Args)
					{
						ChangeEventArgs CEArgs = new ChangeEventArgs();
						CEArgs.ChangedAt = Args.ChangedAt.DateTime;
						CEArgs.EntryID = Args.EntryID;
						CEArgs.Created = Args.Created;
						CEArgs.Deleted = Args.Deleted;
						CEArgs.ChangedEntry = Args.InternalNumberConfig;
						CEArgs.SubscriptionTypeName = Args.SubscriptionTypeName;
						CEArgs.TableName = Args.TableName;
						Handler.DynamicInvoke(Sender, CEArgs);
					});
					Return.Add(Subscription);
					LibManager.Subscribe(Subscription);
					break;

				case "PublicNumbers":
					Return = new List<object>();

					Subscription = new SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.PublicNumberSubscription();
					((SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.PublicNumberSubscription)Subscription).PublicNumberChanged += new SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.OnPublicNumberChanged(delegate (SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.PublicNumberSubscription Sender, SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.PublicNumberEventArgs Args)
					{
						ChangeEventArgs CEArgs = new ChangeEventArgs();
						CEArgs.ChangedAt = Args.ChangedAt.DateTime;
						CEArgs.EntryID = Args.EntryID;
						CEArgs.Created = Args.Created;
						CEArgs.Deleted = Args.Deleted;
						CEArgs.ChangedEntry = Args.PublicNumberConfig;
						CEArgs.SubscriptionTypeName = Args.SubscriptionTypeName;
						CEArgs.TableName = Args.TableName;
						Handler.DynamicInvoke(Sender, CEArgs);
					});
					Return.Add(Subscription);
					LibManager.Subscribe(Subscription);
					break;

				case "GlobalConfig":
					Return = new List<object>();

					Subscription = new SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.GlobalConfigSubscription();
					((SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.GlobalConfigSubscription)Subscription).GlobalConfigChanged += new SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.OnCallbackGlobalConfig(delegate (SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.GlobalConfigSubscription Sender, SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions.GlobalConfigEventArgs Args)
					{
						ChangeEventArgs CEArgs = new ChangeEventArgs();
						CEArgs.ChangedAt = Args.ChangedAt.DateTime;
						CEArgs.EntryID = Args.EntryID;
						CEArgs.Created = Args.Created;
						CEArgs.Deleted = Args.Deleted;
						CEArgs.ChangedEntry = Args.GlobalConfig;
						CEArgs.SubscriptionTypeName = Args.SubscriptionTypeName;
						CEArgs.TableName = Args.TableName;
						Handler.DynamicInvoke(Sender, CEArgs);
					});
					Return.Add(Subscription);
					LibManager.Subscribe(Subscription);
					break;
			}

			// A null return tells the caller that the table name was not recognised.
			return Return;
		}

		/// <summary>
		/// Expects the list returned by CreateChangeInterest; each element is cast to
		/// CallbackSubscription, so any other element type throws an InvalidCastException, and a
		/// null list throws when the foreach starts.
		/// </summary>
		public static void RemoveChangeInterest(LibManager LibManager, List<object> ChangeInterests)
		{
			foreach (CallbackSubscription Subscription in ChangeInterests)
				LibManager.UnSubscribe(Subscription);
		}

		/// <summary>
		/// Takes the server facade, manager and user collection as object and casts them to
		/// IppbxServerFacade, LibManager and UserEnum where they are used. Because those casts run
		/// inside the try, a wrong type is logged and ends the call without changing anything
		/// further. CallIDs is edited in place, and on return it holds only the IDs that were never
		/// found.
		/// </summary>
		public static void ChangeSpecificUserPhoneCallEntries(object ServerFacade, object LibManager, object Users, string UserName, string ConnectedName, PhoneCallEntryActions Action, List<string> CallIDs)
		{
			IppbxServer.DataCache DataCache = null;
			List<string> List = new List<string>();
			int i = 0;
			do
			{
				try
				{
					// The entry and call list are fetched again on each pass so that call entries
					// stored after the previous pass can be found.
					UserEntry UserEntry = ((UserEnum)Users).PrimaryCollection.GetEntryFromLocalCollectionByName(UserName);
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
								// The data cache is created only when the first Change action is
								// reached and is kept for every later pass of this call.
								if (DataCache == null)
								{
									DataCache = new IppbxServer.DataCache();
									DataCache.InitLibManager((LibManager)LibManager, true);
								}

								// The writer lock on the group lock is held only around the
								// server-side update, not around the logging that follows.
								using (new Lock(GroupInfo.LockGroups, LockType.Writer, true))
								{
									IppbxServer.UserEntry IppbxUser = DataCache.GetUserEntry(UserEntry.UserID);
									// Adds the call to the server user in connected state, using
									// the entry's calling number and name, its timestamp, the
									// called number, and the caller-supplied ConnectedName instead
									// of a value from the entry.
									IppbxUser.AddPhoneCall((IppbxServerFacade)ServerFacade, Entry.IpPbxPhoneCallID, Entry.CallingNumber, Entry.CallingName, SPCState.SPC_CALL_STATE_CONNECTED, Entry.DateTimeUTC, Entry.CalledNumber, ConnectedName);
								}

								Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry:Phone call entry " + Item + " changed for " + UserName, Entry);
							}

							// Found IDs are gathered and taken out of CallIDs after the loop,
							// since removing them during the foreach would invalidate the
							// enumeration.
							List.Add(Item);
						}
						else
							Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry:Phone call entry not found, trying...", Item);
					}

					foreach (string Remove in List)
						CallIDs.Remove(Remove);

					List.Clear();
					// Stops as soon as every ID has been handled; otherwise another pass follows
					// after the pause.
					if (CallIDs.Count == 0)
						break;
				}
				catch (Exception Exc)
				{
					// Any exception is logged and ends the retries; IDs not yet handled stay in
					// CallIDs.
					Tracing.Default.TryLogException("QueueController::UserInfo:ChangeSpecificUserPhoneCallEntry", Exc);
					break;
				}

				// One-second pause per pass, so at most sixty passes run, about a minute when some
				// ID never appears.
				Thread.Sleep(1000);
				i++;
			} while (i < 60);
		}
	}
}
