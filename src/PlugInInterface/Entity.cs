using System;

namespace PlugInInterface
{
	/// <summary>
	/// A plug-in's user or group; its member names are the column names of the users and groups
	/// tables (VirtualIdentifier: the Identifier of the plug-in that owns the row).
	/// </summary>
	public abstract class Entity
	{
		public Guid VirtualIdentifier { get; set; }
	}
}
