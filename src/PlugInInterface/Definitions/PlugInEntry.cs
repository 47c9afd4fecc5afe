using System;
using System.Drawing;
using System.Threading;
using System.Xml.Serialization;
using PlugInInterface.Enums;
using PlugInInterface.PBXInterop;

namespace PlugInInterface.Definitions
{
	/// <summary>
	/// A plug-in's registration: who it is, what it may do and how it is doing. The queue
	/// controller's own telephone system is the Default entry; users and groups of any other
	/// entry carry its Identifier.
	/// </summary>
	public class PlugInEntry
	{
		/// <summary>
		/// The entry of the queue controller's own PBX: an empty Identifier and type Pbx.
		/// </summary>
		public static readonly PlugInEntry Default = new PlugInEntry { Type = PlugInType.Pbx };

		/// <summary>
		/// No entry at all (null): passed where a plug-in is asked for, it stands for every plug-in.
		/// </summary>
		public static readonly PlugInEntry Zero = null;

		/// <summary>
		/// True for the Default entry, or any entry with its Identifier; false for null.
		/// </summary>
		public static bool IsDefault(PlugInEntry PlugIn)
		{
			return PlugIn != null && PlugIn.Identifier == Default.Identifier;
		}

		public static bool IsNullOrDefault(PlugInEntry PlugIn)
		{
			return PlugIn == null || IsDefault(PlugIn);
		}

		public Guid Identifier { get; set; }
		public string Source { get; set; } = string.Empty;
		public string SourceType { get; set; } = string.Empty;
		public PlugInType Type { get; set; } = PlugInType.Undefined;

		// *** Settings ***

		public bool LicenseRequired { get; set; }
		public bool Persistent { get; set; }
		public string NumberPrefix { get; set; } = string.Empty;
		public bool CreateRoutingRecord { get; set; }
		public string TrunkGroupName { get; set; } = string.Empty;
		public Color Color { get; set; }
		public string HueColor { get; set; } = string.Empty;
		/// <summary>The address of the plug-in's own configuration page, if it has one.</summary>
		public string ConfigurationUrl { get; set; } = string.Empty;
		public bool IgnoreDoNotDisturbForRouting { get; set; }
		public bool IgnoreAwayForRouting { get; set; }

		// *** State ***

		public bool Initialized { get; set; }
		public TriState Reachable { get; set; } = TriState.NotSet;
		// The live objects stay out of the XML that another server gets of a group's members.
		[XmlIgnore] public Exception Exception { get; set; }
		public DateTime LastUserUpdate { get; set; }
		public DateTime LastGroupUpdate { get; set; }
		[XmlIgnore] public EventWaitHandle SignalEvent { get; set; }
		[XmlIgnore] public IPbx Pbx { get; set; }

		/// <summary>
		/// A number of this plug-in's PBX as the queue controller dials it: NumberPrefix in front.
		/// </summary>
		public string ToCompleteNumber(string Number)
		{
			return NumberPrefix + Number;
		}
	}
}
