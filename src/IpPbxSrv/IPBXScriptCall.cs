/*
 * Declares the COM dual interface through which managed code drives one PBX script call: reading
 * and setting party details, alerting, connecting to destinations, playing and recording audio,
 * collecting DTMF digits, holding, and ending the call. Most operations return a PBXResult, and
 * the enums beside it cross the COM boundary as their integer values. ComImport makes the runtime
 * bind these members to the COM object behind the GUID rather than to a managed implementation.
 */
using System;
using System.Runtime.InteropServices;


namespace IpPbxSrv
{
	[ComImport]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[Guid("F8E552DB-4C00-11D3-80BC-00105A653379")]
	public interface IPBXScriptCall
	{
		/// <summary>
		/// For a ComImport interface the declaration order of members must match the COM vtable
		/// order, so reordering or inserting members breaks early-bound calls even though DispId
		/// lookups still work.
		/// </summary>
		[DispId(1610743808)]
		string CallingPartyNumber { get; set; }
		
		[DispId(1610743811)]
		string CalledPartyNumber { get; }
		
		[DispId(1610743814)]
		PBXResult Alerting();
		
		[DispId(1610743815)]
		PBXResult SkipAlerting();
		
		/// <summary>
		/// The default cause is PBXCallTermNormalCallClearing, which is value 3 in PBXResult
		/// (Success 0, Failure 1, Timeout 2, then this).
		/// </summary>
		[DispId(1610743816)]
		PBXResult Terminate([In] PBXResult cause = PBXResult.PBXCallTermNormalCallClearing);
		
		[DispId(1610743818)]
		PBXResult WaitForDisconnect([In]int iTimeout = 0);
		
		/// <summary>
		/// DetectedDigit is marshaled as a VARIANT in both directions. AllowedDeviceTypes defaults
		/// to 0xFFFFFFFF, setting all 32 bits.
		/// </summary>
		[DispId(1610743820)]
		PBXResult ConnectToEx(
			[In, MarshalAs(UnmanagedType.BStr)]string bstrDestinationAddresses,
			[In]int nTimeOut,
			[In]int bProceedWithDestinationScript,
			[In, MarshalAs(UnmanagedType.BStr)]string bstrUserDefinedAlertTone,
			[In, MarshalAs(UnmanagedType.BStr)]string bstrAbortDTMFDigits,
			[In, Out, MarshalAs(UnmanagedType.Struct)]ref object DetectedDigit,
			[In]uint AllowedDeviceTypes = 0xFFFFFFFFu
		);
		
		/// <summary>
		/// The Optional and DefaultParameterValue attributes let C# callers omit the trailing
		/// arguments. An omitted FileOwner is passed as a boxed 0 inside a VARIANT.
		/// </summary>
		[DispId(1610743821)]
		PBXResult PlayMessage(
			[In, MarshalAs(UnmanagedType.BStr)]string bstrSoundfile,
			[In, Optional, DefaultParameterValue(0)]int nSkipFirstSeconds,
			[In, Optional, DefaultParameterValue(1)]int bRepeatAfterHoldOrTransfer,
			[In, Optional, MarshalAs(UnmanagedType.Struct), DefaultParameterValue(0)]object FileOwner
		);
		
		[DispId(1610743822)]
		PBXResult RecordMessage(
			[In]double TimeOut
		);
		
		[DispId(1610743825)]
		PBXResult GetDtmfInput(
			[In, MarshalAs(UnmanagedType.BStr)]string bstrSoundfile,
			[In]int nRepetitions,
			[In]int nRepetitionInterval,
			[In, MarshalAs(UnmanagedType.BStr)]string bstrDigitMask,
			[In]int nTimeOut,
			[In, Out, MarshalAs(UnmanagedType.Struct)]ref object DetectedDigit,
			[In, Optional, DefaultParameterValue(1)]int bRepeatAfterHoldOrTransfer,
			[In, Optional, MarshalAs(UnmanagedType.Struct), DefaultParameterValue(0)]object FileOwner
		);
		
		[DispId(1610743827)]
		PBXResult Hold([In, MarshalAs(UnmanagedType.BStr)]string bstrHoldMusicFile = "");
		
		[DispId(1610743828)]
		PBXResult Activate();
		
		/// <summary>
		/// The hold state comes back as an int, not a bool, so callers test it against zero.
		/// </summary>
		[DispId(1610743829)]
		int IsOnHold { get; }
		
		[DispId(1610743830)]
		string CallingPartyName { get; set; }
		
		[DispId(1610743832)]
		string LastRecordedMessage { get; }
		
		[DispId(1610743833)]
		int LastRecordedMessageLength { get; }
		
		[DispId(1610743834)]
		int CallId { get; }
		
		[DispId(1610743835)]
		string ConnectedNumber { get; }
		
		[DispId(1610743836)]
		string ConnectedName { get; }
		
		/// <summary>
		/// The getter returns an IDispatch pointer typed as object, so its members can only be
		/// reached late-bound.
		/// </summary>
		[DispId(1610743837)]
		object PhoneCallListEntry { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
		
		[DispId(1610743838)]
		string CallingDeviceType { get; }
		
		[DispId(1610743839)]
		string CallType { get; set; }
		
		[DispId(1610743841)]
		int IsOriginatorDisconnected { get; }
		
		[DispId(1610743842)]
		string DialedNumber { get; }
		
		[DispId(1610743843)]
		string PostDialingDigits { get; set; }
		
		[DispId(1610743845)]
		string DeflectionAddress { get; }
		
		[DispId(1610743851)]
		PBXEntityType ConnectedEntityType { get; }
	}
	
	/// <summary>
	/// Members after PBXSuccess take implicit consecutive values, so
	/// PBXCallTermSecurityNegotiationFailed is 27. Inserting a member anywhere shifts every later
	/// value the COM side sees.
	/// </summary>
	[ComVisible(true)]
	public enum PBXResult
	{
		PBXSuccess = 0,
		PBXFailure,
		PBXTimeout,
		PBXCallTermNormalCallClearing,
		PBXCallTermDestinationBusy,
		PBXCallTermReject,
		PBXCallTermCancelled,
		PBXCallTermTransferred,
		PBXCallTermJoinedConference,
		PBXCallTermNoAnswer,
		PBXCallTermToLate,
		PBXCallTermDirectCallImpossible,
		PBXCallTermWrongNumber,
		PBXCallTermConnectToCallerImpossible,
		PBXCallTermDestinationUnreachable,
		PBXInvalidDTMFDigitReceived,
		PBXCallTermRedirectionNotPossible,
		PBXCallTermIgnoreCall,
		PBXCallTermNoChannelAvailable,
		PBXCallTermNetworkCongestion,
		PBXCallTermIncompatibleDestination,
		PBXCallTermNumberChanged,
		PBXCallTermOriginatorDisconnected,
		PBXDestinationScriptStarted,
		PBXCallTermDeflected,
		PBXCallTermPermissionDenied,
		PBXCallTermSubstituteNumberDenied,
		PBXCallTermSecurityNegotiationFailed
	}
	
	[ComVisible(true)]
	public enum PhoneCallState
	{
		PhoneCallStateCallAccepted = 0,
		PhoneCallStateCallNotAccepted = 1,
		PhoneCallStateCallDiverted = 2,
		PhoneCallStateCallDivertedToVoicemail = 3,
		/// <summary>
		/// Unknown is the only negative state and lies outside the 0 to 3 range of the others.
		/// </summary>
		PhoneCallStateUnknown = -1
	}
	
	[ComVisible(true)]
	public enum UserState
	{
		UserStateUnavailable = 0,
		UserStateLoggedOff = 1,
		UserStateLoggedOn = 2,
		UserStateSpeakingExternal = 3,
		UserStateAlerting = 4,
		UserStateSpeakingInternal = 5,
		UserStateAway = 6,
		UserStateDoNotDisturb = 7
	}
	
	/// <summary>
	/// This is the type returned by ConnectedEntityType on IPBXScriptCall.
	/// </summary>
	[ComVisible(true)]
	public enum PBXEntityType
	{
		PBXEntityTypeUnknown = 0,
		PBXEntityTypeClient = 1,
		PBXEntityTypeTrunk = 2,
		PBXEntityTypeGroup = 3
	}
	
	[ComVisible(true)]
	public enum PBXBusyResult
	{
		PBXFree = 0,
		PBXBusy = 1,
		PBXNotLoggedIn = 2
	}
}
