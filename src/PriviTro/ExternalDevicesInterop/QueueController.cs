/*
 * Implements the queue-controller interface that external controller plug-ins call into. Register
 * checks licensing, attaches the shared update event and may add a routing entry to matching port
 * bundles. It then files the plug-in in the PlugInInfo dictionaries and repoints group members
 * that still hold an entry with the same identifier; UnRegister removes it again and, unless it is
 * persistent, strips it from users, groups and calls. Most other methods log the call and forward
 * to UserInfo, GroupInfo, CallInfo, DeviceInfo or ErrorInfo, the log-on and log-off calls first
 * checking a debouncing cache. Two helpers read or write one top-level JSON property.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Extensions;
using Gurock.SmartInspect;
using IpPbx.Configuration.Model;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using SWConfigDataClientLib;
using SWConfigDataClientLib.Data;
using SWConfigDataClientLib.Proxies.PortBundle;
using Trace;

namespace PriviTro.ExternalDevicesInterop
{
	/// <summary>
	/// Has no fields of its own; every method works on the shared PlugInInfo, GroupInfo, UserInfo,
	/// CallInfo and ErrorInfo containers, so all instances act on the same registrations.
	/// </summary>
	public class QueueController : PlugInInterface.QueueControllerInterop.IQueueController
	{
		// *** Interface methods (for external controller plug-ins) ***

		public RESULT Register(PlugInEntry PlugIn)
		{
			// Any exception in the body ends in RESULT.Error rather than propagating, so callers
			// must check the returned value.
			try
			{
				// *** Check license ***

				if (PlugIn.LicenseRequired && !LicenseInfo.IsPlugInsModuleLicensed && !LicenseInfo.OptionPlugInsLicensedPlugIns.Contains(PlugIn.SourceType))
				{
					// The license check passes if the plug-in needs none, the whole plug-ins
					// module is licensed, or its SourceType is in the per-plug-in license list;
					// otherwise nothing below runs and nothing is registered.
					return RESULT.NotLicensed;
				}

				Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PlugInInfo:Register:Registering new plug-in entry", PlugIn);

				// Because && binds tighter than ||, this reads as (Pbx and already in PbxPlugIns)
				// or (Status and already in StatusPlugIns); a duplicate is only logged here, and
				// the remove-then-add below replaces it.
				if (PlugIn.Type == PlugInType.Pbx && PlugInInfo.PbxPlugIns.ContainsKey(PlugIn.Identifier)
					|| PlugIn.Type == PlugInType.Status && PlugInInfo.StatusPlugIns.ContainsKey(PlugIn.Identifier))

					Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:Register:Plug-in entry identifier is not unique, replace registration");

				// *** Add signal event ***

				PlugIn.SignalEvent = Globals.UpdateExternalDevicesThreadEvent;

				// *** Add port bundle entry if configured and not already there ***

				if (PlugIn.Type == PlugInType.Pbx && PlugIn.CreateRoutingRecord && PlugIn.TrunkGroupName != string.Empty && PlugIn.NumberPrefix != string.Empty)
				{
					// Runs only for Pbx plug-ins that request a routing record and have both a
					// trunk group name and a number prefix; a failure returns Error before the
					// plug-in is added to any list.
					try
					{
						OrderByList OrderList = new OrderByList();
						// All port bundles are loaded through the enumerator with an empty
						// ordering list, so the match below sees every bundle.
						var PortBundleEnum = CDSInfo.LibManager.GetPortBundleEnum();

						PortBundleEnum.ExecuteAllFilter(OrderList);

						Trace.Tracing.Default.LogCollection(Level.Message, "QueueController::PlugInInfo:Register:Port bundle filter executed", PortBundleEnum.PrimaryCollection);

						// Names are compared case-insensitively, and every bundle whose name
						// equals TrunkGroupName is handled, not only the first.
						foreach (var PortBundle in PortBundleEnum.PrimaryCollection.Cast<PortBundleEntry>().Where(PortBundle => PortBundle.Name.Equals(PlugIn.TrunkGroupName, StringComparison.OrdinalIgnoreCase)))
						{
							Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PlugInInfo:Register:Setting port bundle properties", PortBundle);

							// An exact match on NumberFilter stops repeated registrations from
							// adding the same routing entry again.
							if (PortBundle.RoutedNumberEntryCollection.Cast<RoutedNumberEntry>().Any(RoutedNumber => RoutedNumber.NumberFilter == PlugIn.NumberPrefix))

								Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:Register:Routing entry already set");

							else
							{
								// The new entry is enabled, takes the plug-in's NumberPrefix as
								// its filter, allows zero retries and names the plug-in's Source
								// in its description.
								var RoutedNumberEntry = new RoutedNumberEntry
								{
									Description = "Routing entry created by Queue Controller for " + PlugIn.Source,
									Enabled = true,
									GrantAccess = true,
									GroupRestriction = 0,
									LocationRestriction = 0,
									NoFurtherRetries = true,
									NumberFilter = PlugIn.NumberPrefix,
									Prefix = string.Empty,
									Priority = 500,
									Retries = 0,
									SourceNumberRestriction = string.Empty,
									UserRestriction = 0
								};

								// Emptying the time-slice collection leaves the new entry without
								// any time slices.
								RoutedNumberEntry.TimeSliceEntryCollection.Clear();

								Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PlugInInfo:Register:Adding routing entry for port bundle", RoutedNumberEntry);

								PortBundle.RoutedNumberEntryCollection.Add(RoutedNumberEntry);
							}
						}

						// Added entries are written back only by Update; the enumerator is then
						// released and disposed.
						PortBundleEnum.Update();
						PortBundleEnum.FreeForReuse();
						PortBundleEnum.Dispose();
					}
					catch (Exception Exception)
					{
						Trace.Tracing.Default.TryLogException("QueueController::PlugInInfo:Register", Exception);

						return RESULT.Error;
					}
				}

				// *** Add to lists (add or replace) ***

				PlugInEntry P1;

				// Removing from all three dictionaries first lets a re-registration replace an
				// earlier entry even when its Type changed, e.g. a former Status plug-in now
				// registering as Pbx leaves no stale Status entry.
				PlugInInfo.StatusPlugIns.TryRemove(PlugIn.Identifier, out P1);
				PlugInInfo.PbxPlugIns.TryRemove(PlugIn.Identifier, out P1);
				PlugInInfo.AllPlugIns.TryRemove(PlugIn.Identifier, out P1);

				// A plug-in whose Type is neither Pbx nor Status ends up only in AllPlugIns.
				if (PlugIn.Type == PlugInType.Pbx)

					PlugInInfo.PbxPlugIns.TryAdd(PlugIn.Identifier, PlugIn);

				if (PlugIn.Type == PlugInType.Status)

					PlugInInfo.StatusPlugIns.TryAdd(PlugIn.Identifier, PlugIn);

				PlugInInfo.AllPlugIns.TryAdd(PlugIn.Identifier, PlugIn);

				// *** Correct orphaned plug-in entries in group members ***

				foreach (var GroupMembers in GroupInfo.AllGroupMembers)
				{
					// Keys are gathered in a separate list and written in a second pass, so the
					// member dictionary is not changed while it is being enumerated.
					var OrphanedGroupMembers = new List<string>();

					foreach (var GroupMember in GroupMembers)
					{
						// Matching is by identifier, so a member still holding the PlugInEntry
						// object from an earlier registration gets the newly registered instance.
						if (GroupMember.Value.Identifier == PlugIn.Identifier)

							OrphanedGroupMembers.Add(GroupMember.Key);
					}

					foreach (var OrphanedGroupMember in OrphanedGroupMembers)
					{
						Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PlugInInfo:Register:Correcting orphaned plug-in entry in group member:" + OrphanedGroupMember, PlugIn);

						GroupMembers[OrphanedGroupMember] = PlugIn;
					}
				}

				Trace.Tracing.Default.LogDictionary(Level.Message, "QueueController::PlugInInfo:Register:Plug-in entry successfully registered", PlugInInfo.AllPlugIns);
				Trace.Tracing.Default.LogDictionary(Level.Message, "QueueController::PlugInInfo:Register:Status Plug-ins", PlugInInfo.StatusPlugIns);
				Trace.Tracing.Default.LogDictionary(Level.Message, "QueueController::PlugInInfo:Register:Pbx Plug-ins", PlugInInfo.PbxPlugIns);
			}
			catch (Exception Exception)
			{
				Trace.Tracing.Default.TryLogException("QueueController::PlugInInfo:Register", Exception);

				return RESULT.Error;
			}

			// Reached only when no exception occurred in any step above.
			return RESULT.OK;
		}

		/// <summary>
		/// Mirrors Register; unlike it, there is no license check and no port bundle routing entry
		/// is removed.
		/// </summary>
		public RESULT UnRegister(PlugInEntry PlugIn)
		{
			try
			{
				Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PlugInInfo:UnRegister:UnRegistering plug-in entry", PlugIn);

				// *** If not persist, remove plug-in from users, groups and calls ***

				if (!PlugIn.Persistent) UserInfo.RemovePlugIn(PlugIn);
				if (!PlugIn.Persistent) GroupInfo.RemovePlugIn(PlugIn);
				if (!PlugIn.Persistent) CallInfo.RemovePlugIn(PlugIn);
				
				// *** Remove from list ***

				PlugInEntry P1;

				// Persistent plug-ins keep their references in users, groups and calls and only
				// leave these dictionaries, so a later Register with the same identifier can
				// repoint group members to the new entry.
				PlugInInfo.PbxPlugIns.TryRemove(PlugIn.Identifier, out P1);
				PlugInInfo.StatusPlugIns.TryRemove(PlugIn.Identifier, out P1);
				PlugInInfo.AllPlugIns.TryRemove(PlugIn.Identifier, out P1);

				// *** Reset to defaults ***

				PlugIn.Reachable = TriState.NotSet;
				// Together with Reachable going back to NotSet, these resets let the same object
				// be registered again later with a new Type.
				PlugIn.Initialized = false;
				PlugIn.Type = PlugInType.Undefined;

				Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PlugInInfo:UnRegister:Plug-in entry successfully unregistered", PlugIn);

				return RESULT.OK;
			}
			catch (Exception Exception)
			{
				Trace.Tracing.Default.TryLogException("QueueController::PlugInInfo:UnRegister", Exception);

				return RESULT.Error;
			}
		}

		/// <summary>
		/// Forwards to UserInfo with true as the extra flag, as most forwarding methods here do.
		/// </summary>
		public RESULT DeleteUser(string VirtualName, PlugInEntry PlugIn = null)
		{
			Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:DeleteUser:UserName:{0} PlugIn:{1}", VirtualName, PlugIn);

			return UserInfo.DeleteUser(VirtualName, true, PlugIn);
		}

		public RESULT DeleteGroup(string VirtualGroupName, PlugInEntry PlugIn = null)
		{
			Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:DeleteGroup:GroupName:{0} PlugIn:{1}", VirtualGroupName, PlugIn);

			return GroupInfo.DeleteGroup(VirtualGroupName, true, PlugIn);
		}

		/// <summary>
		/// A cached value under "AddVirtual|group|user" (e.g. "AddVirtual|Sales|alice") makes the
		/// call return without any change; this method only reads the cache and never adds to it.
		/// </summary>
		public void LogOnUserToGroup(string VirtualGroupName, string VirtualName, PlugInEntry PlugIn = null)
		{
			var debounceKey = $"{GroupAction.AddVirtual}|{VirtualGroupName}|{VirtualName}";
			if (PlugInInfo.DebouncingCache.Get(debounceKey, null) != null)
			{
				Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:LogOnUserToGroup:GroupName:{0} UserName:{1} PlugIn:{2} (debounced)", VirtualGroupName, VirtualName, PlugIn);
				return;
			}

			Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:LogOnUserToGroup:GroupName:{0} UserName:{1} PlugIn:{2}", VirtualGroupName, VirtualName, PlugIn);

			// PlugIn.Source is read here, so a PlugIn must be passed despite the null default; the
			// change is recorded as non-administrative, made by the user, with logging on and no
			// member limits.
			var E = new MembershipEventArgs
			{
				UserName = VirtualName,
				GroupName = VirtualGroupName,
				MinMembers = 0,
				MaxMembers = 0,
				Logging = true,
				Administrative = false,
				ChangedBy = VirtualName,
				ChangedFrom = PlugIn.Source,
				Action = GroupAction.AddVirtual,
				PlugIn = PlugIn,
				SkipPlugInAction = true
			};
			
			GroupInfo.Groups_Changed(E, true);
		}

		/// <summary>
		/// Uses the RemoveVirtual prefix for its debounce key, so log-on and log-off for the same
		/// group and user are debounced separately.
		/// </summary>
		public void LogOffUserFromGroup(string VirtualGroupName, string VirtualName, PlugInEntry PlugIn = null)
		{
			var debounceKey = $"{GroupAction.RemoveVirtual}|{VirtualGroupName}|{VirtualName}";
			if (PlugInInfo.DebouncingCache.Get(debounceKey, null) != null)
			{
				Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:LogOffUserFromGroup:GroupName:{0} UserName:{1} PlugIn:{2} (debounced)", VirtualGroupName, VirtualName, PlugIn);
				return;
			}

			Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:LogOffUserFromGroup:GroupName:{0} UserName:{1} PlugIn:{2}", VirtualGroupName, VirtualName, PlugIn);

			var E = new MembershipEventArgs
			{
				UserName = VirtualName,
				GroupName = VirtualGroupName,
				MinMembers = 0,
				MaxMembers = 0,
				Logging = true,
				Administrative = false,
				ChangedBy = VirtualName,
				ChangedFrom = PlugIn.Source,
				Action = GroupAction.RemoveVirtual,
				PlugIn = PlugIn,
				SkipPlugInAction = true
			};

			GroupInfo.Groups_Changed(E, true);
		}

		/// <summary>
		/// Unlike log-off, this path has no debounce check and calls GroupInfo.RemoveUserFromGroup
		/// directly.
		/// </summary>
		public void RemoveUserFromGroup(string VirtualGroupName, string VirtualName, PlugInEntry PlugIn = null)
		{
			Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:RemoveUserFromGroup:GroupName:{0} UserName:{1} PlugIn:{2}", VirtualGroupName, VirtualName, PlugIn);

			GroupInfo.RemoveUserFromGroup(VirtualGroupName, VirtualName, true, PlugIn);
		}

		/// <summary>
		/// The state is routed through the generic user property setter under the property name
		/// "State".
		/// </summary>
		public RESULT SetUserState(string VirtualName, UserStateEx State, PlugInEntry PlugIn = null)
		{
			Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:SetUserState:UserName:{0} State:{1} PlugIn:{2}", VirtualName, State, PlugIn);

			return UserInfo.SetUserProperty(VirtualName, "State", State, true, PlugIn);
		}

		public RESULT SetUserProperty(string VirtualName, string PropertyName, object PropertyValue, PlugInEntry PlugIn = null)
		{
			Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:SetUserProperty:UserName:{0} PropertyName:{1} PropertyValue:{2} PlugIn:{3}", VirtualName, PropertyName, PropertyValue, PlugIn);

			return UserInfo.SetUserProperty(VirtualName, PropertyName, PropertyValue, true, PlugIn);
		}

		/// <summary>
		/// DefaultValue is handed on to UserInfo unchanged; the trace records it before any lookup.
		/// </summary>
		public object GetUserProperty(string VirtualName, string PropertyName, object DefaultValue, PlugInEntry PlugIn = null)
		{
			Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:GetUserProperty:UserName:{0} PropertyName:{1} DefaultValue:{2} PlugIn:{3}", VirtualName, PropertyName, DefaultValue, PlugIn);

			return UserInfo.GetUserProperty(VirtualName, PropertyName, DefaultValue, true, PlugIn);
		}

		public RESULT SetGroupProperty(string VirtualGroupName, string PropertyName, object PropertyValue, PlugInEntry PlugIn = null)
		{
			Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:SetGroupProperty:GroupName:{0} PropertyName:{1} PropertyValue:{2} PlugIn:{3}", VirtualGroupName, PropertyName, PropertyValue, PlugIn);

			return GroupInfo.SetGroupProperty(VirtualGroupName, PropertyName, PropertyValue, true, PlugIn);
		}
		
		public object GetGroupProperty(string VirtualGroupName, string PropertyName, object DefaultValue, PlugInEntry PlugIn = null)
		{
			Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:GetGroupProperty:GroupName:{0} PropertyName:{1} DefaultValue:{2} PlugIn:{3}", VirtualGroupName, PropertyName, DefaultValue, PlugIn);

			return GroupInfo.GetGroupProperty(VirtualGroupName, PropertyName, DefaultValue, true, PlugIn);
		}
		
		public RESULT SetCallProperty(string CallID, string VirtualName, string PropertyName, object PropertyValue, PlugInEntry PlugIn = null)
		{
			Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:SetCallProperty:CallID:{0} VirtualName:{1} PropertyName:{2} PropertyValue:{3} PlugIn:{4}", CallID, VirtualName, PropertyName, PropertyValue, PlugIn);

			return CallInfo.SetVirtualCallProperty(CallID, VirtualName, PropertyName, PropertyValue, true, PlugIn);
		}

		/// <summary>
		/// The three empty strings and false are passed to DeviceInfo.GetDevices, so only vendor
		/// and type narrow the returned table.
		/// </summary>
		public DataTable GetConfigurationData(string DeviceVendor, string DeviceType)
		{
			Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:GetConfigurationData:DeviceVendor:{0} DeviceType:{1}", DeviceVendor, DeviceType);

			return DeviceInfo.GetDevices(DeviceVendor, DeviceType, "", "", "", false);
		}

		/// <summary>
		/// Missing key gives an empty string and false; a nested object is re-serialised to JSON; a
		/// string or bool is converted with ToString, so true becomes "True"; any other type, such
		/// as a number, gives "unknown" but still returns true. A parse or cast failure is logged
		/// and returns false with PropertyValue null.
		/// </summary>
		public bool TryGetValueFromJSON(string Json, string PropertyName, out string PropertyValue)
		{
			Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:TryGetValueFromJSON:PropertyName:{0}", PropertyName);

			PropertyValue = null;

			try
			{
				// The cast only succeeds when the JSON root is an object; an array or scalar root
				// throws and ends in the catch.
				var DeserializedResult = (Dictionary<string, object>)fastJSON.JSON.Parse(Json);

				// Converted results might be bool or Dictionary<string, Object> (elements), we convert to string here

				if (!DeserializedResult.ContainsKey(PropertyName))
				{
					PropertyValue = string.Empty;
					return false;
				}

				if (DeserializedResult[PropertyName] is Dictionary<string, object>)
					PropertyValue = DeserializedResult[PropertyName].ToJSON();
				else if (DeserializedResult[PropertyName] is string)
					PropertyValue = DeserializedResult[PropertyName].ToString();
				else if (DeserializedResult[PropertyName] is bool)
					PropertyValue = DeserializedResult[PropertyName].ToString();
				else
					PropertyValue = "unknown";
					
				return true;
			}
			catch (Exception Exception)
			{
				Trace.Tracing.ScriptingEngine.TryLogException("QueueController::PlugInInfo:TryGetValueFromJSON", Exception);
			}
			finally
			{
				// The leave entry is logged on the ScriptingEngine trace on every exit path, while
				// the entry message above goes to the Default trace.
				Trace.Tracing.ScriptingEngine.LeaveThreadEx(Level.Message, "QueueController::PlugInInfo:TryGetValueFromJSON");
			}

			return false;
		}

		/// <summary>
		/// The key is added if absent or overwritten if present, and the whole object is
		/// re-serialised; Json is assigned only after serialisation succeeds, so on failure the
		/// caller's string is unchanged and false is returned.
		/// </summary>
		public bool SetValueInJSON(ref string Json, string PropertyName, object PropertyValue)
		{
			Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:SetValueInJSON:PropertyName:{0} PropertyValue:{1}", PropertyName, PropertyValue);

			try
			{
				var DeserializedResult = (Dictionary<string, object>)fastJSON.JSON.Parse(Json);

				DeserializedResult[PropertyName] = PropertyValue;

				Json = DeserializedResult.ToJSON();

				return true;
			}
			catch (Exception Exception)
			{
				Trace.Tracing.ScriptingEngine.TryLogException("QueueController::PlugInInfo:SetValueInJSON", Exception);
			}
			finally
			{
				Trace.Tracing.ScriptingEngine.LeaveThreadEx(Level.Message, "QueueController::PlugInInfo:SetValueInJSON");
			}

			return false;
		}

		/// <summary>
		/// The exception and timeout are passed on to ErrorInfo but not written to this trace line.
		/// </summary>
		public void AddError(string ErrorNumber, Exception Exception = null, int Timeout = 0, string AdditionalInformation = "")
		{
			Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:AddError:ErrorNumber:{0} AdditionalInformation:{1}", ErrorNumber, AdditionalInformation);

			ErrorInfo.AddError(ErrorNumber, Exception, Timeout, AdditionalInformation);
		}

		public void RemoveError(string ErrorNumber)
		{
			Trace.Tracing.Default.LogMessage("QueueController::PlugInInfo:RemoveError:ErrorNumber:{0}", ErrorNumber);

			ErrorInfo.RemoveError(ErrorNumber);
		}

		// *** IQueueControllerInterop ***

		public RESULT SetUserState(string UserNameOrMailAddress, UserStateEx State, string StateText, PlugInEntry PlugIn = null)
		{
			// This overload takes a user name or mail address plus state text and goes through
			// UserInfo.SetExternalState instead of the property setter.
			Trace.Tracing.Default.LogMessage($"QueueController::PlugInInfo:SetUserState:UserNameOrMailAddress:{UserNameOrMailAddress} State:{State} StateText:{StateText} PlugIn:{PlugIn}");

			return UserInfo.SetExternalState(UserNameOrMailAddress, State, StateText, PlugIn);
		}

		/// <summary>
		/// Has an empty body, so calling it releases nothing and leaves the plug-in's registration
		/// in place.
		/// </summary>
		public void Dispose(PlugInEntry Plugin)
		{
		}
	}
}
