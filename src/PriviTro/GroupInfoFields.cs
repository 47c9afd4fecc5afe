/*
 * Holds string constants used as field keys for group information, with no state or methods.
 * Because they are const, their text is copied into calling code when it is built, so changing a
 * key means rebuilding every caller. All keys but two equal their constant's name.
 */
namespace PriviTro
{
	public static class GroupInfoFields
	{
		public const string Name = "Name";
		public const string PreviousName = "PreviousName";
		public const string CallingType = "CallingType";
		public const string CallingTimeout = "CallingTimeout";
		public const string ID = "ID";
		public const string IDLoggedOff = "IDLoggedOff";
		public const string IDSorted = "IDSorted";
		public const string IDLogonControl = "IDLogonControl";
		public const string IDSupervisor = "IDSupervisor";
		public const string IDViewOnly = "IDViewOnly";
		public const string InternalNumber = "InternalNumber";
		public const string Members = "Members";
		public const string MembersLoggedOn = "MembersLoggedOn";
		public const string MembersLoggedOff = "MembersLoggedOff";
		public const string MembersSorted = "MembersSorted";
		/// <summary>
		/// The key text is MembersAutoLogon, not the constant's name, so code matching on the
		/// literal must use that spelling.
		/// </summary>
		public const string MembersLogonControl = "MembersAutoLogon";
		public const string MembersSupervisor = "MembersSupervisor";
		public const string MembersViewOnly = "MembersViewOnly";
		public const string MemberIDs = "MemberIDs";
		public const string MemberIDsLoggedOn = "MemberIDsLoggedOn";
		public const string MemberIDsLoggedOff = "MemberIDsLoggedOff";
		public const string MemberIDsSorted = "MemberIDsSorted";
		public const string MemberIDsLogonControl = "MemberIDsLogonControl";
		public const string MemberIDsSupervisor = "MemberIDsSupervisor";
		/// <summary>
		/// The key ends in a lowercase "only", differing in case from the constant's name; a
		/// case-sensitive comparison matches only this exact text.
		/// </summary>
		public const string MemberIDsViewOnly = "MemberIDsViewonly";
		public const string CountGroup = "CountGroup";
		public const string CountGroupLoggedOn = "CountGroupLoggedOn";
		public const string CountGroupLoggedOff = "CountGroupLoggedOff";
		public const string CountGroupAvailable = "CountGroupAvailable";
		public const string CountLoggedOn = "CountLoggedOn";
		public const string CountLoggedOff = "CountLoggedOff";
		public const string CountBusy = "CountBusy";
		public const string CountAway = "CountAway";
		public const string CountDND = "CountDND";
		public const string CountPostProcessingManual = "CountPostProcessingManual";
		public const string CountPostProcessingPaused = "CountPostProcessingPaused";
		public const string CountPostProcessingPickup = "CountPostProcessingPickup";
		public const string CountPostProcessingOutgoing = "CountPostProcessingOutgoing";
		public const string CountPostProcessingCallRouting = "CountPostProcessingCallRouting";
		public const string CountPostProcessingAutoLogOff = "CountPostProcessingAutoLogOff";
		public const string CountPostProcessingCustom = "CountPostProcessingCustom";
		public const string IsSpecialGroupRequired = "IsSpecialGroupRequired";
		public const string IsAdministrationProfileGroup = "IsAdministrationProfileGroup";
		public const string IsConferencingGroup = "IsConferencingGroup";
		public const string IsDeleted = "IsDeleted";
		public const string IsInternal = "IsInternal";
	}
}
