using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Extensions;
using PlugInInterface;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using PlugInInterface.QueueControllerInterop;
using PriviTro.ExternalDevicesInterop;
using SWConfigDataClientLib.Data;
using Trace;
using SmartInspect = Gurock.SmartInspect;

// ReSharper disable StringLiteralTypo
// ReSharper disable CommentTypo

namespace PriviTro.TelephonyInterop
{
    /// <summary>
    /// Implementation of the interface for the Queue Controller.
    /// </summary>
    public class QueueController : IQueueController
    {
        /// <summary>
        /// Registers a new plug-in entry in the Queue Controller (internal function).
        /// </summary>
        /// <param name="PlugIn">Plug-in entry</param>
        /// <returns>Result</returns>
        public RESULT Register(PlugInEntry PlugIn)
        {
            try
            {
                Trace.Tracing.Default.LogObject(SmartInspect.Level.Message, "QueueController::ExternalTelephonyInfo:Register:Registering new plug-in entry",
                    PlugIn);

                // Identifiers are unique per plug-in, so a second registration with the same
                // identifier is refused before any routing entries are touched and leaves the
                // first entry in place.
                if (ExternalTelephonyInfo.PlugIns.ContainsKey(PlugIn.Identifier))
                {
                    Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:Register:Plug-in entry identifier is not unique, abort registering");
                    return RESULT.AlreadyExists;
                }

                // Routing entries are only added when the plug-in asks for them and names both a
                // trunk group and a number prefix; with either one empty the plug-in is still
                // registered, just without routing.
                if (PlugIn.CreateRoutingRecord && PlugIn.TrunkGroupName != String.Empty && PlugIn.NumberPrefix != String.Empty)
                {
                    try
                    {
                        // An empty order list is passed so the filter returns every port bundle;
                        // the trunk group is then matched by name in the loop below.
                        OrderByList Order = new OrderByList();

                        var PortBundleEnum = CDSInfo.LibManager.GetPortBundleEnum();
                        PortBundleEnum.ExecuteAllFilter(Order);
                        Trace.Tracing.Default.LogCollection(SmartInspect.Level.Message,
                            "QueueController::ExternalTelephonyInfo:Register:Port bundle filter executed", PortBundleEnum.PrimaryCollection);

                        foreach (SWConfigDataClientLib.Proxies.PortBundle.PortBundleEntry PortBundleEntry in
                            PortBundleEnum.PrimaryCollection)
                        {
                            // Names are compared case-insensitively, so every bundle whose name
                            // matches the trunk group in any casing gets the routing entry, not
                            // only the first.
                            if (!PortBundleEntry.Name.Equals(PlugIn.TrunkGroupName, StringComparison.OrdinalIgnoreCase))
                            {
                                continue;
                            }

                            Trace.Tracing.Default.LogObject(SmartInspect.Level.Message,
                                "QueueController::ExternalTelephonyInfo:Register:Setting port bundle properties", PortBundleEntry);

                            // A bundle that already routes this exact prefix is skipped, so
                            // registering again after a restart does not add duplicate routing
                            // entries. The prefix comparison is case-sensitive and exact.
                            if (PortBundleEntry.RoutedNumberEntryCollection.Cast<SWConfigDataClientLib.Proxies.PortBundle.RoutedNumberEntry>().Any(RoutedNumber =>
                                RoutedNumber.NumberFilter == PlugIn.NumberPrefix))
                            {
                                Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:Register:Routing entry already set");
                                continue;
                            }

                            // The entry routes numbers matching the plug-in's prefix with no
                            // retries and no user, group, location or source-number restriction;
                            // the source goes into the description so the entry can be traced back
                            // to the plug-in.
                            SWConfigDataClientLib.Proxies.PortBundle.RoutedNumberEntry Entry = new SWConfigDataClientLib.Proxies.PortBundle.RoutedNumberEntry
                            {
                                Description = "Routing entry created by Queue Controller for " + PlugIn.Source,
                                Enabled = true,
                                GrantAccess = true,
                                GroupRestriction = 0,
                                LocationRestriction = 0,
                                NoFurtherRetries = true,
                                NumberFilter = PlugIn.NumberPrefix,
                                Prefix = String.Empty,
                                Priority = 500,
                                Retries = 0,
                                SourceNumberRestriction = String.Empty,
                                UserRestriction = 0
                            };
                            // Clearing the time slices leaves the entry with no time-slice rules
                            // at all.
                            Entry.TimeSliceEntryCollection.Clear();
                            Trace.Tracing.Default.LogObject(SmartInspect.Level.Message,
                                "QueueController::ExternalTelephonyInfo:Register:Adding routing entry for port bundle", Entry);

                            PortBundleEntry.RoutedNumberEntryCollection.Add(Entry);
                        }

                        // Changes to the collections are only written back by Update; if nothing
                        // matched, Update still runs with nothing changed. The enumerator is
                        // released and disposed only on this success path.
                        PortBundleEnum.Update();
                        PortBundleEnum.FreeForReuse();
                        PortBundleEnum.Dispose();
                    }
                    catch (Exception Exception)
                    {
                        // A failure while writing routing entries makes the registration fail as a
                        // whole, so the plug-in is not added to the dictionary and can try to
                        // register again.
                        Trace.Tracing.Default.TryLogException("QueueController::ExternalTelephonyInfo:Register", Exception);
                        return RESULT.Error;
                    }
                }

                // The plug-in is stored only after routing has succeeded or was not asked for, so
                // a plug-in listed here never has failed routing behind it.
                ExternalTelephonyInfo.PlugIns[PlugIn.Identifier] = PlugIn;
                Trace.Tracing.Default.LogObject(SmartInspect.Level.Message, "QueueController::ExternalTelephonyInfo:Register:Plug-in entry successfully registered",
                    PlugIn);
                return RESULT.OK;
            }
            catch (Exception Exception)
            {
                Trace.Tracing.Default.TryLogException("QueueController::ExternalTelephonyInfo:Register", Exception);
                return RESULT.Error;
            }
        }

        /// <summary>
        /// Deletes a user.
        /// </summary>
        /// <param name="UserName">User to be deleted</param>
        /// <param name="PlugIn">Plug-in</param>
        /// <returns>Result</returns>
        public RESULT DeleteUser(string UserName, PlugInEntry PlugIn)
        {
            Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:DeleteUser:UserName:{0} PlugIn:{1}", UserName, PlugIn);
            return UserInfo.DeleteUser(UserName, PlugIn);
        }

        /// <summary>
        /// Deletes a group.
        /// </summary>
        /// <param name="GroupName">Group to be deleted</param>
        /// <param name="PlugIn">Plug-in</param>
        /// <returns>Result</returns>
        public RESULT DeleteGroup(string GroupName, PlugInEntry PlugIn)
        {
            Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:DeleteGroup:GroupName:{0} PlugIn:{1}", GroupName, PlugIn);
            return GroupInfo.DeleteGroup(GroupName, PlugIn);
        }

        /// <summary>
        /// Logs on a user.
        /// </summary>
        /// <param name="GroupName">Group to log user on to</param>
        /// <param name="UserName">User to log on</param>
        /// <param name="PlugIn">Plug-in</param>
        public void LogOnUserToGroup(string GroupName, string UserName, PlugInEntry PlugIn)
        {
            // The key holds the action, group and user, so log-on and log-off for the same pair
            // are debounced apart from each other. An entry found in the cache means a matching
            // request is still within its debounce window, and the request is dropped.
            string CacheName = $"{GroupAction.AddVirtual}|{GroupName}|{UserName}";
            if (ExternalTelephonyInfo.DebouncingCache.Get(CacheName) != null)
            {
                Trace.Tracing.Default.LogMessage(
                    "QueueController::ExternalTelephonyInfo:LogOnUserToGroup:GroupName:{0} UserName:{1} PlugIn:{2} (debounced)", GroupName, UserName,
                    PlugIn);
                return;
            }

            Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:LogOnUserToGroup:GroupName:{0} UserName:{1} PlugIn:{2}", GroupName, UserName,
                PlugIn);
            // SkipPlugInAction is set because the request came from the plug-in itself; the group
            // change should not be passed back to the plug-in that sent it. Min and max members of
            // zero and Administrative false mark this as an ordinary user log-on, logged and
            // credited to the user.
            MembershipEventArgs EventArgs = new MembershipEventArgs
            {
                UserName = UserName,
                GroupName = GroupName,
                MinMembers = 0,
                MaxMembers = 0,
                Logging = true,
                Administrative = false,
                ChangedBy = UserName,
                ChangedFrom = PlugIn.Source,
                Action = GroupAction.AddVirtual,
                PlugIn = PlugIn,
                SkipPlugInAction = true
            };
            GroupInfo.Groups_Changed(EventArgs, true);
        }

        /// <summary>
        /// Logs off a user.
        /// </summary>
        /// <param name="GroupName">Group to log user off from</param>
        /// <param name="UserName">User to log off</param>
        /// <param name="PlugIn">Plug-in</param>
        public void LogOffUserFromGroup(string GroupName, string UserName, PlugInEntry PlugIn)
        {
            // The key uses RemoveVirtual, so a pending log-on for the same group and user does not
            // block this log-off.
            string CacheName = $"{GroupAction.RemoveVirtual}|{GroupName}|{UserName}";
            if (ExternalTelephonyInfo.DebouncingCache.Get(CacheName) != null)
            {
                Trace.Tracing.Default.LogMessage(
                    "QueueController::ExternalTelephonyInfo:LogOffUserFromGroup:GroupName:{0} UserName:{1} PlugIn:{2} (debounced)", GroupName, UserName,
                    PlugIn);
                return;
            }

            Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:LogOffUserFromGroup:GroupName:{0} UserName:{1} PlugIn:{2}", GroupName, UserName,
                PlugIn);
            // This matches the log-on request except for the action, so the same flags apply: the
            // change is logged, not administrative, and not sent back to the plug-in.
            MembershipEventArgs EventArgs = new MembershipEventArgs
            {
                UserName = UserName,
                GroupName = GroupName,
                MinMembers = 0,
                MaxMembers = 0,
                Logging = true,
                Administrative = false,
                ChangedBy = UserName,
                ChangedFrom = PlugIn.Source,
                Action = GroupAction.RemoveVirtual,
                PlugIn = PlugIn,
                SkipPlugInAction = true
            };
            GroupInfo.Groups_Changed(EventArgs, true);
        }

        /// <summary>
        /// Removes a user from a group (mapped to the internal function)
        /// </summary>
        /// <param name="GroupName">Group to remove the user from</param>
        /// <param name="UserName">User to remove from the group</param>
        /// <param name="PlugIn">Plug-in</param>
        public void RemoveUserFromGroup(string GroupName, string UserName, PlugInEntry PlugIn)
        {
            Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:RemoveUserFromGroup:GroupName:{0} UserName:{1} PlugIn:{2}", GroupName, UserName,
                PlugIn);
            GroupInfo.RemoveUserFromGroup(GroupName, UserName, true, PlugIn);
        }

        /// <summary>
        /// (Re)sets the state of a user (mapped to the internal function).
        /// </summary>
        /// <param name="UserName">User to (re-)set the state for</param>
        /// <param name="State">State</param>
        /// <param name="PlugIn">Plug-in</param>
        /// <returns>Result</returns>
        public RESULT SetUserState(string UserName, UserStateEx State, PlugInEntry PlugIn)
        {
            Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:SetUserState:UserName:{0} State:{1} PlugIn:{2}", UserName, State, PlugIn);
            // The state is stored through the generic property setter under the fixed name
            // "State", so the same data can also be read with GetUserProperty.
            return UserInfo.SetUserProperty(UserName, "State", State, true, PlugIn);
        }

        /// <summary>
        /// (Re)sets a property of a user (mapped to the internal function).
        /// </summary>
        /// <param name="UserName">User to the the property for</param>
        /// <param name="PropertyName">Name of property</param>
        /// <param name="PropertyValue">Value of property</param>
        /// <param name="PlugIn">Plug-in</param>
        /// <returns>Result</returns>
        public RESULT SetUserProperty(string UserName, string PropertyName, object PropertyValue, PlugInEntry PlugIn)
        {
            Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:SetUserProperty:UserName:{0} PropertyName:{1} PropertyValue:{2} PlugIn:{3}",
                UserName, PropertyName, PropertyValue, PlugIn);
            return UserInfo.SetUserProperty(UserName, PropertyName, PropertyValue, true, PlugIn);
        }

        /// <summary>
        /// Gets a property of a user (mapped to the internal function).
        /// </summary>
        /// <param name="UserName">User to get the property for</param>
        /// <param name="PropertyName">Name of the property</param>
        /// <param name="DefaultValue">Default value</param>
        /// <param name="PlugIn">Plug-in</param>
        /// <returns>Value of property</returns>
        public object GetUserProperty(string UserName, string PropertyName, object DefaultValue, PlugInEntry PlugIn)
        {
            Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:GetUserProperty:UserName:{0} PropertyName:{1} DefaultValue:{2} PlugIn:{3}",
                UserName, PropertyName, DefaultValue, PlugIn);
            return UserInfo.GetUserProperty(UserName, PropertyName, DefaultValue, true, PlugIn);
        }

        /// <summary>
        /// (Re)sets a property of a group (mapped to the internal function).
        /// </summary>
        /// <param name="GroupName">Group to the the property for</param>
        /// <param name="PropertyName">Name of property</param>
        /// <param name="PropertyValue">Value of property</param>
        /// <param name="PlugIn">Plug-in</param>
        /// <returns>Result</returns>
        public RESULT SetGroupProperty(string GroupName, string PropertyName, object PropertyValue, PlugInEntry PlugIn)
        {
            Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:SetGroupProperty:GroupName:{0} PropertyName:{1} PropertyValue:{2} PlugIn:{3}",
                GroupName, PropertyName, PropertyValue, PlugIn);
            return GroupInfo.SetGroupProperty(GroupName, PropertyName, PropertyValue, true, PlugIn);
        }

        /// <summary>
        /// Gets a property of a group (mapped to the internal function).
        /// </summary>
        /// <param name="GroupName">Group to get the property for</param>
        /// <param name="PropertyName">Name of the property</param>
        /// <param name="DefaultValue">Default value</param>
        /// <param name="PlugIn">Plug-in</param>
        /// <returns>Value of property</returns>
        public object GetGroupProperty(string GroupName, string PropertyName, object DefaultValue, PlugInEntry PlugIn)
        {
            Trace.Tracing.Default.LogMessage(
                "QueueController::ExternalTelephonyInfo:GetGroupProperty:GroupName:{0} PropertyName:{1} DefaultValue:{2} PlugIn:{3}", GroupName, PropertyName,
                DefaultValue, PlugIn);
            return GroupInfo.GetGroupProperty(GroupName, PropertyName, DefaultValue, true, PlugIn);
        }

        /// <summary>
        /// Gets a data table of configured devices (mapped to the internal function).
        /// </summary>
        /// <param name="DeviceVendor">Vendor of the device to filter on</param>
        /// <param name="DeviceType">Type of the device to filter on</param>
        /// <returns>Configured user interface devices</returns>
        public DataTable GetConfigurationData(string DeviceVendor, string DeviceType)
        {
            Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:GetGroupProperty:DeviceVendor:{0} DeviceType:{1}",
                DeviceVendor, DeviceType);
            // The empty strings and false leave the further device filters unset, so the result is
            // filtered only by vendor and type.
            return DeviceInfo.GetDevices(DeviceVendor, DeviceType, "", "", "", false);
        }

        /// <summary>
        /// Tries to get a property value from a JSON string (mapped to the ExtensionMethodsEx).
        /// </summary>
        /// <param name="Json">JSON string to get the value from</param>
        /// <param name="PropertyName">Name of the property to get the value from</param>
        /// <param name="PropertyValue">Retrieved value</param>
        /// <returns>True when successfully retrieved the value</returns>
        public bool TryGetValueFromJSON(string Json, string PropertyName, out string PropertyValue)
        {
            Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:TryGetValueFromJSON:PropertyName:{0}",
                PropertyName);
            // The out value is set up front so it is always assigned, even when parsing throws and
            // false is returned.
            PropertyValue = null;
            try
            {
                // The cast expects the top level of the text to be a JSON object; an array or
                // scalar makes it throw, and the method returns false.
                Dictionary<string, object> Array = (Dictionary<string, object>) fastJSON.JSON.Parse(Json);
                if (!Array.ContainsKey(PropertyName))
                {
                    // A missing key returns false with an empty string rather than null, so
                    // callers can tell it apart from a parse failure, which leaves null.
                    PropertyValue = String.Empty;
                    return false;
                }

                if (Array[PropertyName] is Dictionary<string, object>)
                {
                    // Nested objects are returned as JSON text, so the caller can pass the result
                    // back into this method to read deeper values.
                    PropertyValue = Array[PropertyName].ToJSON("", "String");
                }
                else if (Array[PropertyName] is string)
                {
                    PropertyValue = Array[PropertyName].ToString();
                }
                else if (Array[PropertyName] is bool)
                {
                    PropertyValue = Array[PropertyName].ToString();
                }
                else
                {
                    // Numbers, arrays and null are still reported as found, but the value comes
                    // back as the text "unknown" instead of the actual value.
                    PropertyValue = "unknown";
                }

                return true;
            }
            catch (Exception Exception)
            {
                Trace.Tracing.ScriptingEngine.TryLogException("QueueController::ExternalTelephonyInfo:TryGetValueFromJSON", Exception);
            }
            finally
            {
                Trace.Tracing.ScriptingEngine.LeaveThreadEx(SmartInspect.Level.Message,
                    "QueueController::ExternalTelephonyInfo:TryGetValueFromJSON");
            }

            return false;
        }

        /// <summary>
        /// Tries to set a property value in a JSON string (mapped to the ExtensionMethodsEx).
        /// </summary>
        /// <param name="Json">JSON string to set the value in</param>
        /// <param name="PropertyName">Name of the property to set the value in</param>
        /// <param name="PropertyValue">Value to set</param>
        /// <returns>True when successfully sets the value</returns>
        public bool SetValueInJSON(ref string Json, string PropertyName, object PropertyValue)
        {
            Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:SetValueInJSON:PropertyName:{0} PropertyValue:{1}",
                PropertyName, PropertyValue);
            try
            {
                // The existing key is overwritten or a new one is added; Json is only replaced
                // after serializing succeeds, so on failure the caller's string is left as it was.
                Dictionary<string, object> Array = (Dictionary<string, object>) fastJSON.JSON.Parse(Json);
                Array[PropertyName] = PropertyValue;
                Json = Array.ToJSON("", "String");

                return true;
            }
            catch (Exception Exception)
            {
                Trace.Tracing.ScriptingEngine.TryLogException("QueueController::ExternalTelephonyInfo:SetValueInJSON", Exception);
            }
            finally
            {
                Trace.Tracing.ScriptingEngine.LeaveThreadEx(SmartInspect.Level.Message,
                    "QueueController::ExternalTelephonyInfo:SetValueInJSON");
            }

            return false;
        }

        /// <summary>
        /// Adds an error to the error list.
        /// </summary>
        /// <param name="ErrorNumber">Error number in format CCCC-NNNN</param>
        /// <param name="Exception">Associated exception (optional)</param>
        /// <param name="Timeout">Timeout to remove the entry (optional, defaults to infinite)</param>
        /// <param name="AdditionalInformation">Additional information (optional)</param>
        public void AddError(string ErrorNumber, Exception Exception = null, int Timeout = 0, string AdditionalInformation = "")
        {
            Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:AddError:ErrorNumber:{0} AdditionalInformation:{1}",
                ErrorNumber, AdditionalInformation);
            // No further error context is passed here; both trailing values are always null for
            // errors raised by plug-ins.
            ErrorInfo.AddError(ErrorNumber, Exception, Timeout, AdditionalInformation, null, null);
        }

        /// <summary>
        /// Removes an entry from the error list.
        /// </summary>
        /// <param name="ErrorNumber">Error number in format CCCC-NNNN</param>
        public void RemoveError(string ErrorNumber)
        {
            Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:RemoveError:ErrorNumber:{0}",
                ErrorNumber);
            ErrorInfo.RemoveError(ErrorNumber);
        }
    }
}
