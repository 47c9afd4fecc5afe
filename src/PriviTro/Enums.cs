using System;

namespace PriviTro
{
	// Messing around with these values is going to throw off anything that is serializing/deserializing any tables that use
	// these values.  All values are tied to values defined within the client database!

	#region Enums
	[Flags]
	public enum DeviceTypes
	{
		// Must match values within IpPbxBasic.Common.Device.Protocol.TDeviceType
		All = 0x0,
		SoftClient = 0x1,
		PhoneLxxx = 0x2,
		PhoneSxxx = 0x4,
		SIPClient = 0x8,
		Mobile = 0x10,
		H323Client = 0x20,
		Conference = 0x40,
		Gateway = 0x80,
		SIPGateway = 0x100,
		Link = 0x200,
		Fax = 0x400
	}

	public enum GroupAction
	{
		// Must match values within IpPbxBasic.Common.LineGroup.Protocol.TQueueSequenceAction
		None = 0,
		Add = 1,
		Remove = 2,
		AddVirtual = 3,
		RemoveVirtual = 4,
		Create = 5,
		CreateVirtual = 6,
		Delete = 7,
		DeleteVirtual = 8,
		Rename = 9,
		RenameVirtual = 10,
		SyncCheck = 11,
		SyncCheckVirtual = 12,
		MoveTop = 13,
		MoveBottom = 14,
		MoveUp = 15,
		MoveDown = 16
	}

	/// <summary>
	/// Direction runs Bottom to Top as 0-3, reverse of the order of MoveTop..MoveDown in
	/// GroupAction, so map explicitly rather than by offset.
	/// </summary>
	public enum Direction
	{
		// Must match values within IpPbxBasicControler.Common.LineGroupServer.Protocol.TQueueSequenceAction
		Bottom = 0,
		Down = 1,
		Up = 2,
		Top = 3,
	}

	public enum DatabaseConnectionType
	{
		Groups = 0,
		CallInfo = 1,
		PersistentData = 2,
		PersistentDataMaintenance = 3,
		CDR = 4,
		ChangeLog = 5
	}

	public enum DeliveryModes
	{
		Unknown = 0,
		Simple = 1,
		Size = 2,
		SizeAdv1 = 3,
		SizeAdv2 = 4,
		Time = 5,
		TimeAdv1 = 6,
		TimeAdv2 = 7,
		Preferred = 8,
		LongestWaiting = 9,
		LongestWaitingAdv1 = 10,
		LongestWaitingAdv2 = 11,
		LongestWaitingAdv3 = 12,
		Sequential = 13,
		/// <summary>
		/// Sequential variants jump to 51-57 and Rotary and Random to 60s and 70s; numbers between
		/// are unused and some Adv numbers are skipped, so values stored in the database are not
		/// contiguous.
		/// </summary>
		SequentialAdv1 = 51,
		SequentialAdv2 = 52,
		SequentialAdv3 = 53,
		SequentialAdv4 = 54,
		SequentialAdv5 = 55,
		SequentialAdv6 = 56,
		SequentialAdv7 = 57,
		Rotary = 60,
		RotaryAdv1 = 61,
		RotaryAdv6 = 66,
		RotaryAdv7 = 67,
		Random = 70,
		RandomAdv1 = 71
	}

	public enum DeliveryMappingModes
	{
		// Matches values in IpPbx.MAPrtRouter.PostgreSQL.CDRDatabase
		None = 0,
		PickupToLastAgent = 1,
		PickupToLastEmployee = 2
	}

	public enum AlertingType
	{
		// Used within our Database tables: TGroups/TVirtGroups - all values must match table's options
		All = 0,
		FreeOnly = 1,
		FreeAndBusy = 2
	}

	public enum AutoLogOffModes
	{
		// Used within our Database tables: TGroups/TVirtGroups
		DoNotLogOff = 0,
		LogOffOn1TimeOuts = 1,
		LogOffOn2TimeOuts = 2,
		LogOffOn3TimeOuts = 3,
		LogOffOn4TimeOuts = 4,
		LogOffOn5TimeOuts = 5
	}

	public enum ActionType
	{
		// Used within our Database tables: THolidays/THolidayActions - all values must match table's options
		None = 0,
		Announcement = 1,
		Selection = 2
	}

	public enum HolidayType
	{
		// Used within our Database tables: THolidays - all values must match table's options
		None = 0,
		/// <summary>
		/// The AllDay type is the non-repeating one and NonAllDay repeats, so do not derive the
		/// type from the AllDay field's name alone.
		/// </summary>
		AllDay = 1,		// Non-Repeater
		NonAllDay = 2	// Repeater
	}

	public enum ContactType
	{
		// Used within our Database tables: THolidayActions - all values must match table's options
		None = 0,
		Required = 1,
		Optional = 2,
		External = 3,
	}

	/// <summary>
	/// Values are single bits so responses combine; 0x1 and 0x10-0x80 are unused, and a new
	/// response needs a bit not yet taken.
	/// </summary>
	[Flags]
	public enum HookSignaling
	{
		// Make sure to bump the hex versions whenever adding a new response.  Order isn't important, but hex values should never repeat.
		Unknown = 0x0,
		CustomAction1 = 0x2,
		CustomAction2 = 0x4,
		Cancelled = 0x8,
		Finished = 0x100
	}

	public enum CallIDType
	{
		// Used within our Database tables: THistory & QueueProcessing tables - all values must match table's options
		Unknown = 0,
		Queue = 1,
		CDR = 2
	}

	/// <summary>
	/// Bit flags, so a stored call type may hold several kinds at once, such as Incoming |
	/// Conference = 0x42.
	/// </summary>
	[Flags]
	public enum CallType
	{
		// Used within our Database tables: THistory & QueueProcessing tables - all values must match table's options
		None = 0x0,
		Internal = 0x1,
		Incoming = 0x2,
		Outgoing = 0x4,
		OutgoingIncludingHidden = 0x8,
		AdHocConference = 0x10,
		VirtualConference = 0x20,
		Conference = 0x40,
		Virtual = 0x80
	}

	/// <summary>
	/// Column names used as keys into the THolidays and THolidayActions tables; renaming a
	/// constant's value breaks reads of existing rows.
	/// </summary>
	public static class HolidayInfoFields
	{
		// Table: THolidays
		public const string ID = "ID";
		public const string Global = "Global";
		public const string External = "External";
		public const string Enabled = "Enabled";
		public const string QueueName = "QueueName";
		public const string QueueID = "QueueID";
		public const string UserID = "UserID";
		public const string Recurrence = "Recurrence";
		public const string Description = "Description";
		public const string AllDay = "AllDay";
		public const string StartDate = "StartDate";
		public const string StartDateInMs = "StartDateInMs";
		public const string EndDate = "EndDate";
		public const string EndDateInMs = "EndDateInMs";

		// Table: THolidayActions
		public const string ActionName = "ActionName";
		public const string ActionID = "ActionID";
		public const string ActionParameters = "ActionParameters";
		public const string Scope = "Scope";
		public const string SourceName = "SourceName";
		public const string Source = "Source";
		public const string UID = "UID";
		public const string IsDeleted = "IsDeleted";
	}

	/// <summary>
	/// Values are passed to native HTTP service configuration calls and must keep their numeric
	/// values.
	/// </summary>
	internal enum HTTP_SERVICE_CONFIG_ID
	{
		HttpServiceConfigIPListenList = 0,
		HttpServiceConfigSSLCertInfo = 1,
		HttpServiceConfigUrlAclInfo = 2,
		HttpServiceConfigMax = 3
	}

	internal enum HTTP_SERVICE_CONFIG_QUERY_TYPE
	{
		HttpServiceConfigQueryExact = 0,
		HttpServiceConfigQueryNext = 1,
		HttpServiceConfigQueryMax = 2
	}
	#endregion

	#region Structs for SSL/HTTPs service to port binding
	internal struct HTTP_SERVICE_CONFIG_URLACL_SET
	{
		public HTTP_SERVICE_CONFIG_URLACL_KEY KeyDesc;
		public HTTP_SERVICE_CONFIG_URLACL_PARAM ParamDesc;
	}

	/// <summary>
	/// dwToken is an index used to step through entries one by one with HttpServiceConfigQueryNext.
	/// </summary>
	internal struct HTTP_SERVICE_CONFIG_URLACL_QUERY
	{
		public HTTP_SERVICE_CONFIG_QUERY_TYPE QueryDesc;
		public HTTP_SERVICE_CONFIG_URLACL_KEY KeyDesc;
		public UInt32 dwToken;
	}
	#endregion
}
