/*
 * Declares the calls a plug-in makes back into the queue controller: registering its entry,
 * managing its users and groups and their properties, reading configuration data, editing JSON
 * text and raising or clearing errors. Most calls end with an optional PlugInEntry that defaults
 * to null, the same value as PlugInEntry.Zero.
 */
using System;
using System.Data;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;

namespace PlugInInterface.QueueControllerInterop
{
	/// <summary>
	/// What a plug-in may call on the queue controller it is constructed with; it starts by
	/// calling Register with its own entry.
	/// </summary>
	public interface IQueueController
	{
		RESULT Register(PlugInEntry PlugIn);
		RESULT DeleteUser(string VirtualName, PlugInEntry PlugIn = null);
		RESULT DeleteGroup(string VirtualGroupName, PlugInEntry PlugIn = null);
		void LogOnUserToGroup(string VirtualGroupName, string VirtualName, PlugInEntry PlugIn = null);
		void LogOffUserFromGroup(string VirtualGroupName, string VirtualName, PlugInEntry PlugIn = null);
		void RemoveUserFromGroup(string VirtualGroupName, string VirtualName, PlugInEntry PlugIn = null);
		RESULT SetUserState(string VirtualName, UserStateEx State, PlugInEntry PlugIn = null);
		RESULT SetUserProperty(string VirtualName, string PropertyName, object PropertyValue, PlugInEntry PlugIn = null);
		/// <summary>
		/// DefaultValue is the caller's fallback for the property, as with GetGroupProperty.
		/// </summary>
		object GetUserProperty(string VirtualName, string PropertyName, object DefaultValue, PlugInEntry PlugIn = null);
		RESULT SetGroupProperty(string VirtualGroupName, string PropertyName, object PropertyValue, PlugInEntry PlugIn = null);
		object GetGroupProperty(string VirtualGroupName, string PropertyName, object DefaultValue, PlugInEntry PlugIn = null);
		DataTable GetConfigurationData(string DeviceVendor, string DeviceType);
		bool TryGetValueFromJSON(string Json, string PropertyName, out string PropertyValue);
		/// <summary>
		/// Json is passed by ref, so the caller's string itself is replaced with the edited text.
		/// </summary>
		bool SetValueInJSON(ref string Json, string PropertyName, object PropertyValue);
		/// <summary>
		/// The error is named by ErrorNumber, the same key RemoveError takes to clear it.
		/// </summary>
		void AddError(string ErrorNumber, Exception Exception = null, int Timeout = 0, string AdditionalInformation = "");
		void RemoveError(string ErrorNumber);
	}
}
