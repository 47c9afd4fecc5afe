using PlugInInterface.Definitions;
using PlugInInterface.Enums;

namespace PlugInInterface.PBXInterop
{
	/// <summary>
	/// The PBX side of a plug-in (PlugInEntry.Pbx): the queue controller hands group changes on to
	/// the plug-in's own telephone system through it.
	/// </summary>
	public interface IPbx
	{
		void CreateGroup(string GroupName, GroupType Type, PlugInEntry PlugIn);
		void DeleteGroup(string GroupName, GroupType Type, PlugInEntry PlugIn);
		void SyncCheck(string GroupName, PlugInEntry PlugIn);
		void LogOnUserToGroup(string GroupName, string UserName, PlugInEntry PlugIn);
		void LogOffUserFromGroup(string GroupName, string UserName, PlugInEntry PlugIn);
		void SortGroupMembers(string GroupName, PlugInEntry PlugIn);
		void Dispose(PlugInEntry PlugIn);
	}
}
