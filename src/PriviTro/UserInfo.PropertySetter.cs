/*
 * Writes one property of a user's DataRow, chosen by name, and keeps the shared lookup maps,
 * status events and avatar file storage in step with that write. SetUserPropertyInternal switches
 * on the property name. Identity and number properties also fill the name, ID, number and plug-in
 * dictionaries. Changes to state, call type and post-processing cause raise a
 * DeviceStatusEventArgs through ExternalDevicesInterop.DeviceInfo.Devices_StatusEntryAdded. The
 * post-processing properties run a small state machine over the IsPostProcessing* flags and the
 * start, end and ready dates. The ID and number branches key their maps by User["Name"], so Name
 * must already be set on the row before those properties are written.
 */
using System;
using System.Data;

using PlugInInterface.Definitions;
using PlugInInterface.Enums;

using SharedExtensions;

namespace PriviTro
{
    public static partial class UserInfo
    {
        /// <summary>
        /// Sets a user property given by its property name. You can set static and non-static user properties.
        /// </summary>
        private static RESULT SetUserPropertyInternal(DataRow User, string PropertyName, object PropertyValue, PlugInEntry PlugIn = null)
        {
            // A null property name becomes the empty string, so the switch doesn't throw; that
            // value matches no case and goes to the default branch.
            switch (PropertyName ?? "")
            {
                case "Name":
                    {
                        // The raw value is passed through GetUserName with the plug-in, and that
                        // result is what gets stored in the row and used as the key in both maps.
                        // ToString() on a null value throws here.
                        PropertyValue = GetUserName(PropertyValue.ToString(), PlugIn);
                        User["Name"] = PropertyValue;
                        // A null plug-in is recorded as PlugInEntry.Default, so every name written
                        // here has a plug-in entry.
                        UserNameToPlugIn[PropertyValue.ToString()] = PlugIn ?? PlugInEntry.Default;
                        // The row is indexed under the new name; an entry under any earlier name
                        // is left as it was.
                        UsersTableNameHelper[PropertyValue.ToString()] = User;
                        break;
                    }

                case "VirtualName":
                    {
                        User["VirtualName"] = PropertyValue;
                        break;
                    }

                case "SMTPAddress":
                    {
                        User["SMTPAddress"] = PropertyValue;
                        // Only a null or default plug-in registers the mail address for lookup. A
                        // value that is not a string, or is an empty string, is still written to
                        // the row but is not indexed.
                        if (PlugInEntry.IsNullOrDefault(PlugIn) && !string.IsNullOrEmpty(PropertyValue as string))
                        {
                            UsersTableMailAddressHelper[(string)PropertyValue] = User;
                        }

                        break;
                    }

                case "VirtualIdentifier":
                    {
                        User["VirtualIdentifier"] = PropertyValue;
                        break;
                    }

                case "ID":
                    {
                        // The ID is normalised through GetUserName, just as Name is. The next
                        // three maps are keyed by the row's current Name, and the (string) cast
                        // throws if that column is still DBNull.
                        PropertyValue = GetUserName(PropertyValue.ToString(), PlugIn);
                        UserIDToUserName[PropertyValue.ToString()] = (string)User["Name"];
                        UserNameToUserID[(string)User["Name"]] = PropertyValue.ToString();
                        UserNameToPlugIn[(string)User["Name"]] = PlugIn ?? PlugInEntry.Default;
                        User["ID"] = PropertyValue;
                        break;
                    }

                case "InternalNumber":
                    {
                        // The (string) cast throws for a value that is not a string. A null or
                        // empty number leaves the row untouched, and the method still returns OK.
                        if (string.IsNullOrEmpty((string)PropertyValue))
                            break;

                        User["InternalNumber"] = PropertyValue;
                        // Setting the internal number also overwrites the alternative number with
                        // the same value.
                        User["AlternativeNumber"] = PropertyValue;
                        // Volatile users get the row columns but no entries in the number maps.
                        if (!(bool)User["IsVolatile"])
                        {
                            // Each of the four maps is updated only when the plug-in is null or
                            // default. Numbers are normalised with NumberInfo.GetNumber first, so
                            // the reverse maps are keyed by the normalised form, not by the raw
                            // input.
                            if (PlugInEntry.IsNullOrDefault(PlugIn))
                                UserNameToUserInternalNumber[(string)User["Name"]] = NumberInfo.GetNumber(PropertyValue.ToString(), PlugIn, false);
                            if (PlugInEntry.IsNullOrDefault(PlugIn))
                                UserNameToUserAlternativeNumber[(string)User["Name"]] = NumberInfo.GetNumber(PropertyValue.ToString(), PlugIn, false);
                            if (PlugInEntry.IsNullOrDefault(PlugIn))
                                UserInternalNumberToUserName[NumberInfo.GetNumber(PropertyValue.ToString(), PlugIn, false)] = (string)User["Name"];
                            if (PlugInEntry.IsNullOrDefault(PlugIn))
                                UserAlternativeNumberToUserName[NumberInfo.GetNumber(PropertyValue.ToString(), PlugIn, false)] = (string)User["Name"];
                        }

                        break;
                    }

                case "AlternativeNumber":
                    {
                        // As with InternalNumber, a null or empty value is ignored. Here only the
                        // alternative-number maps change, and the internal number stays as it is.
                        if (string.IsNullOrEmpty((string)PropertyValue))
                            break;

                        User["AlternativeNumber"] = PropertyValue;
                        if (!(bool)User["IsVolatile"])
                        {
                            if (PlugInEntry.IsNullOrDefault(PlugIn))
                                UserNameToUserAlternativeNumber[(string)User["Name"]] = NumberInfo.GetNumber(PropertyValue.ToString(), PlugIn, false);
                            if (PlugInEntry.IsNullOrDefault(PlugIn))
                                UserAlternativeNumberToUserName[NumberInfo.GetNumber(PropertyValue.ToString(), PlugIn, false)] = (string)User["Name"];
                        }

                        break;
                    }

                // The list is stored without the volatile or plug-in checks the single-number
                // cases apply. Each number, normalised, is mapped back to the user's name. A null
                // list throws in the foreach.
                case "InternalNumbers":
                    {
                        User["InternalNumbers"] = PropertyValue;
                        // The same list instance is put in the row and in the dictionary, so a
                        // later change to the list shows up in both.
                        UserNameToUserInternalNumbers[(string)User["Name"]] = (ListEx<string>)PropertyValue;
                        foreach (string Number in (ListEx<string>)PropertyValue)
                            UserInternalNumberToUserName[NumberInfo.GetNumber(Number, PlugIn, false)] = (string)User["Name"];

                        break;
                    }

                case "PublicNumber":
                    {
                        // A null or empty public number is ignored, and a value that is not a
                        // string throws at the cast.
                        if (string.IsNullOrEmpty((string)PropertyValue))
                            break;

                        User["PublicNumber"] = PropertyValue;
                        if (!(bool)User["IsVolatile"])
                        {
                            // The plug-in decides which maps change. With no plug-in or the
                            // default one, the number goes into the public-number reverse map
                            // only. With any other plug-in, it goes both ways into the
                            // external-number maps. Examples: no plug-in and "100" fills
                            // UserPublicNumberToUserName; a non-default plug-in with "100" fills
                            // UserNameToUserExternalNumber and UserExternalNumberToUserName
                            // instead.
                            if (PlugInEntry.IsNullOrDefault(PlugIn))
                                UserPublicNumberToUserName[NumberInfo.GetNumber(PropertyValue.ToString(), PlugIn, false)] = (string)User["Name"];
                            if (!PlugInEntry.IsNullOrDefault(PlugIn))
                                UserNameToUserExternalNumber[(string)User["Name"]] = NumberInfo.GetNumber(PropertyValue.ToString(), PlugIn, false);
                            if (!PlugInEntry.IsNullOrDefault(PlugIn))
                                UserExternalNumberToUserName[NumberInfo.GetNumber(PropertyValue.ToString(), PlugIn, false)] = (string)User["Name"];
                        }

                        break;
                    }

                case "PublicNumbers":
                    {
                        // Only the row column is written here; no lookup map is updated for the
                        // plural list.
                        User["PublicNumbers"] = PropertyValue;
                        break;
                    }

                case "IsMobileExtensionEnabled":
                    {
                        User["IsMobileExtensionEnabled"] = PropertyValue;
                        // The value must be a bool, and null throws at the cast. Turning the
                        // feature off forces the state to Disabled. Turning it on leaves
                        // MobileExtensionState as it was.
                        if(!(bool)PropertyValue)
                            User["MobileExtensionState"] = MobileExtensionState.Disabled;

                        break;
                    }

                case "ResultingCallType":
                    {
                        // The event is built before the new value is stored, so its CallType
                        // is taken from the new value.
                        if ((CallType)User["ResultingCallType"] != (CallType)PropertyValue)
                        {
                            // An event is raised only on a real change. The post-processing cause
                            // comes from the row, not from this call.
                            var Args = new DeviceStatusEventArgs { EventType = EventType.User, UserName = (string)User["Name"], UserID = (string)User["ID"], CallType = (CallType)PropertyValue, PostProcessingCause = (PostProcessingCause)User["PostProcessingCause"] };
                            // The displayed state is resolved by VirtualName. The color comes from
                            // the status plug-in that supplied that state, and is empty when none
                            // or the default one did.
                            Args.UserState = UserInfo.GetResultingState((string)User["VirtualName"], out var StatusPlugIn, false);
                            Args.Color = !PlugInEntry.IsNullOrDefault(StatusPlugIn) ? StatusPlugIn.HueColor : string.Empty;
                            ExternalDevicesInterop.DeviceInfo.Devices_StatusEntryAdded(Args);
                        }

                        // The new call type is stored whether or not it differed.
                        User["ResultingCallType"] = PropertyValue;
                        break;
                    }

                case "State":
                    {
                        // Only a change raises an event. An equal value is still written to the
                        // row and to UsersStateTable in the else branch.
                        if ((UserStateEx)User["State"] != (UserStateEx)PropertyValue)
                        {
                            User["State"] = PropertyValue;
                            UsersStateTable[(string)User["Name"]] = (UserStateEx)PropertyValue;
                            // When a status plug-in sets the state, User is reassigned to the row
                            // found by VirtualName, so the event describes that user. The row and
                            // UsersStateTable entry written just above belong to the original row.
                            // If the lookup finds nothing, User becomes null and no event is
                            // raised.
                            if (PlugIn is object && PlugIn.Type == PlugInType.Status)
                                UserInfo.TryGetUser((string)User["VirtualName"], out User);
                            if (User is object)
                            {
                                var Args = new DeviceStatusEventArgs { EventType = EventType.User, UserName = (string)User["Name"], UserID = (string)User["ID"], CallType = (CallType)User["ResultingCallType"], PostProcessingCause = (PostProcessingCause)User["PostProcessingCause"] };
                                Args.UserState = UserInfo.GetResultingState((string)User["VirtualName"], out var StatusPlugIn, false);
                                Args.Color = !PlugInEntry.IsNullOrDefault(StatusPlugIn) ? StatusPlugIn.HueColor : string.Empty;
                                ExternalDevicesInterop.DeviceInfo.Devices_StatusEntryAdded(Args);
                            }
                        }
                        else
                        {
                            User["State"] = PropertyValue;
                            UsersStateTable[(string)User["Name"]] = (UserStateEx)PropertyValue;
                        }

                        break;
                    }

                case "PostProcessingDuration":
                case "PostProcessingDurationForced":
                    {
                        // The plain name is refused while the current cause is Persistent. The
                        // Forced name skips that check and writes the duration anyway.
                        if (PropertyName == "PostProcessingDuration" && ((PostProcessingCause)User["PostProcessingCause"]).IsOneOf(PostProcessingCause.Persistent))
                            return RESULT.NotAllowed;
                        User["PostProcessingDuration"] = PropertyValue;
                        break;
                    }

                case "PostProcessingStatusText":
                case "PostProcessingStatusTextForced":
                    {
                        // Same rule as for the duration: the plain name is refused under a
                        // Persistent cause, and the Forced name always writes.
                        if (PropertyName == "PostProcessingStatusText" && ((PostProcessingCause)User["PostProcessingCause"]).IsOneOf(PostProcessingCause.Persistent))
                            return RESULT.NotAllowed;
                        // A null text is stored as the empty string.
                        User["PostProcessingStatusText"] = PropertyValue ?? string.Empty;
                        break;
                    }

                case "PostProcessingCause":
                case "PostProcessingCauseForced":
                    {
                        // The end date, duration and old cause are read before any branch writes,
                        // so every check below sees the values from before this call.
                        var PostProcessingEndDate = (DateTime)User["PostProcessingEndDate"];
                        var PostProcessingDuration = (int)User["PostProcessingDuration"];
                        var PostProcessingCauseOld = (PostProcessingCause)User["PostProcessingCause"];
                        // The value must be a PostProcessingCause; a null or other type throws at
                        // the cast. A value with no matching case writes no flags but still runs
                        // the recalculation and event step below.
                        switch ((PostProcessingCause)PropertyValue)
                        {
                            // Clearing ends every kind of post-processing. EndDate becomes
                            // MaxValue, meaning no end, and ReadyDate is set to now, recording
                            // when the user became ready again. Every flag, the status text and
                            // the duration are reset.
                            case PostProcessingCause.None:
                                {
                                    User["PostProcessingStartDate"] = DateTime.MinValue;
                                    User["PostProcessingEndDate"] = DateTime.MaxValue;
                                    User["PostProcessingReadyDate"] = DateTime.Now;
                                    User["IsPostProcessingAutoLogOff"] = false;
                                    User["IsPostProcessingFailure"] = false;
                                    User["IsPostProcessingCallRouting"] = false;
                                    User["IsPostProcessingCustom"] = false;
                                    User["IsPostProcessingPersistent"] = false;
                                    User["IsPostProcessingManual"] = false;
                                    User["IsPostProcessingOutgoing"] = false;
                                    User["IsPostProcessingPaused"] = false;
                                    User["IsPostProcessingPickup"] = false;
                                    User["IsPostProcessingRating"] = false;
                                    User["IsPostProcessing"] = false;
                                    User["PostProcessingStatusText"] = string.Empty;
                                    User["PostProcessingDuration"] = 0;
                                    break;
                                }

                            case PostProcessingCause.Paused:
                                {
                                    // A pause is refused while already paused or in Custom or
                                    // Persistent post-processing. It starts now, has no end date,
                                    // and clears the other cause flags. It does not clear the
                                    // Pickup and Rating flags.
                                    if (PostProcessingCauseOld.IsOneOf(PostProcessingCause.Paused, PostProcessingCause.Custom, PostProcessingCause.Persistent))
                                        return RESULT.NotAllowed;
                                    User["PostProcessingStartDate"] = DateTime.Now;
                                    User["PostProcessingEndDate"] = DateTime.MaxValue;
                                    User["PostProcessingReadyDate"] = DateTime.MaxValue;
                                    User["IsPostProcessingAutoLogOff"] = false;
                                    User["IsPostProcessingFailure"] = false;
                                    User["IsPostProcessingCallRouting"] = false;
                                    User["IsPostProcessingCustom"] = false;
                                    User["IsPostProcessingPersistent"] = false;
                                    User["IsPostProcessingManual"] = false;
                                    User["IsPostProcessingOutgoing"] = false;
                                    User["IsPostProcessingPaused"] = true;
                                    User["IsPostProcessing"] = true;
                                    User["PostProcessingStatusText"] = string.Empty;
                                    break;
                                }

                            case PostProcessingCause.Custom:
                                {
                                    // The timer is restarted when the duration is -1 (unbounded),
                                    // when no end is set, or when the current end comes sooner
                                    // than a fresh period would. Example: duration 30 s and the
                                    // current end 10 s away, so end < now+30 s and the new end is
                                    // now+30 s. With the current end 60 s away, the dates are
                                    // kept. A running period is thus lengthened, never shortened.
                                    if (PostProcessingDuration == -1 ||
                                        PostProcessingEndDate < DateTime.Now.AddSeconds(PostProcessingDuration) ||
                                        PostProcessingEndDate == DateTime.MaxValue)
                                    {
                                        User["PostProcessingStartDate"] = DateTime.Now;
                                        User["PostProcessingEndDate"] = PostProcessingDuration == -1 ? DateTime.MaxValue : DateTime.Now.AddSeconds(PostProcessingDuration);
                                        User["PostProcessingReadyDate"] = DateTime.MaxValue;
                                    }

                                    // Custom keeps the existing status text and the Pickup and
                                    // Rating flags; only the cause flags are switched.
                                    User["IsPostProcessingAutoLogOff"] = false;
                                    User["IsPostProcessingFailure"] = false;
                                    User["IsPostProcessingCallRouting"] = false;
                                    User["IsPostProcessingCustom"] = true;
                                    User["IsPostProcessingPersistent"] = false;
                                    User["IsPostProcessingManual"] = false;
                                    User["IsPostProcessingOutgoing"] = false;
                                    User["IsPostProcessingPaused"] = false;
                                    User["IsPostProcessing"] = true;
                                    break;
                                }

                            case PostProcessingCause.Persistent:
                                {
                                    // Same restart rule as Custom: duration -1, no end set, or an
                                    // end sooner than now plus the duration starts a new period.
                                    if (PostProcessingDuration == -1 ||
                                        PostProcessingEndDate < DateTime.Now.AddSeconds(PostProcessingDuration) ||
                                        PostProcessingEndDate == DateTime.MaxValue)
                                    {
                                        User["PostProcessingStartDate"] = DateTime.Now;
                                        User["PostProcessingEndDate"] = PostProcessingDuration == -1 ? DateTime.MaxValue : DateTime.Now.AddSeconds(PostProcessingDuration);
                                        User["PostProcessingReadyDate"] = DateTime.MaxValue;
                                    }

                                    // Persistent also keeps the status text, which is what the
                                    // plain StatusText and Duration cases guard against
                                    // overwriting.
                                    User["IsPostProcessingAutoLogOff"] = false;
                                    User["IsPostProcessingFailure"] = false;
                                    User["IsPostProcessingCallRouting"] = false;
                                    User["IsPostProcessingCustom"] = false;
                                    User["IsPostProcessingPersistent"] = true;
                                    User["IsPostProcessingManual"] = false;
                                    User["IsPostProcessingOutgoing"] = false;
                                    User["IsPostProcessingPaused"] = false;
                                    User["IsPostProcessing"] = true;
                                    break;
                                }

                            case PostProcessingCause.AutoLogOff:
                                {
                                    // Auto log-off is refused after Paused or Persistent. It has
                                    // no end date, and clears the status text.
                                    if (PostProcessingCauseOld.IsOneOf(PostProcessingCause.Paused, PostProcessingCause.Persistent))
                                        return RESULT.NotAllowed;
                                    User["PostProcessingStartDate"] = DateTime.Now;
                                    User["PostProcessingEndDate"] = DateTime.MaxValue;
                                    User["PostProcessingReadyDate"] = DateTime.MaxValue;
                                    User["IsPostProcessingAutoLogOff"] = true;
                                    User["IsPostProcessingFailure"] = false;
                                    User["IsPostProcessingCallRouting"] = false;
                                    User["IsPostProcessingCustom"] = false;
                                    User["IsPostProcessingPersistent"] = false;
                                    User["IsPostProcessingManual"] = false;
                                    User["IsPostProcessingOutgoing"] = false;
                                    User["IsPostProcessingPaused"] = false;
                                    User["IsPostProcessing"] = true;
                                    User["PostProcessingStatusText"] = string.Empty;
                                    break;
                                }

                            case PostProcessingCause.Failure:
                                {
                                    // Failure, CallRouting, Outgoing and Manual share one pattern.
                                    // Each is refused after Paused or Persistent, uses the same
                                    // timer restart rule as Custom, sets only its own cause flag
                                    // and clears the status text.
                                    if (PostProcessingCauseOld.IsOneOf(PostProcessingCause.Paused, PostProcessingCause.Persistent))
                                        return RESULT.NotAllowed;
                                    if (PostProcessingDuration == -1 ||
                                        PostProcessingEndDate < DateTime.Now.AddSeconds(PostProcessingDuration) ||
                                        PostProcessingEndDate == DateTime.MaxValue)
                                    {
                                        User["PostProcessingStartDate"] = DateTime.Now;
                                        User["PostProcessingEndDate"] = PostProcessingDuration == -1 ? DateTime.MaxValue : DateTime.Now.AddSeconds(PostProcessingDuration);
                                        User["PostProcessingReadyDate"] = DateTime.MaxValue;
                                    }

                                    User["IsPostProcessingAutoLogOff"] = false;
                                    User["IsPostProcessingFailure"] = true;
                                    User["IsPostProcessingCallRouting"] = false;
                                    User["IsPostProcessingCustom"] = false;
                                    User["IsPostProcessingPersistent"] = false;
                                    User["IsPostProcessingManual"] = false;
                                    User["IsPostProcessingOutgoing"] = false;
                                    User["IsPostProcessingPaused"] = false;
                                    User["IsPostProcessing"] = true;
                                    User["PostProcessingStatusText"] = string.Empty;
                                    break;
                                }

                            // Same pattern as Failure, with IsPostProcessingCallRouting as the
                            // flag that is set.
                            case PostProcessingCause.CallRouting:
                                {
                                    if (PostProcessingCauseOld.IsOneOf(PostProcessingCause.Paused, PostProcessingCause.Persistent))
                                        return RESULT.NotAllowed;
                                    if (PostProcessingDuration == -1 ||
                                        PostProcessingEndDate < DateTime.Now.AddSeconds(PostProcessingDuration) ||
                                        PostProcessingEndDate == DateTime.MaxValue)
                                    {
                                        User["PostProcessingStartDate"] = DateTime.Now;
                                        User["PostProcessingEndDate"] = PostProcessingDuration == -1 ? DateTime.MaxValue : DateTime.Now.AddSeconds(PostProcessingDuration);
                                        User["PostProcessingReadyDate"] = DateTime.MaxValue;
                                    }

                                    User["IsPostProcessingAutoLogOff"] = false;
                                    User["IsPostProcessingFailure"] = false;
                                    User["IsPostProcessingCallRouting"] = true;
                                    User["IsPostProcessingCustom"] = false;
                                    User["IsPostProcessingPersistent"] = false;
                                    User["IsPostProcessingManual"] = false;
                                    User["IsPostProcessingOutgoing"] = false;
                                    User["IsPostProcessingPaused"] = false;
                                    User["IsPostProcessing"] = true;
                                    User["PostProcessingStatusText"] = string.Empty;
                                    break;
                                }

                            // Same pattern as Failure, with IsPostProcessingOutgoing as the flag
                            // that is set.
                            case PostProcessingCause.Outgoing:
                                {
                                    if (PostProcessingCauseOld.IsOneOf(PostProcessingCause.Paused, PostProcessingCause.Persistent))
                                        return RESULT.NotAllowed;
                                    if (PostProcessingDuration == -1 ||
                                        PostProcessingEndDate < DateTime.Now.AddSeconds(PostProcessingDuration) ||
                                        PostProcessingEndDate == DateTime.MaxValue)
                                    {
                                        User["PostProcessingStartDate"] = DateTime.Now;
                                        User["PostProcessingEndDate"] = PostProcessingDuration == -1 ? DateTime.MaxValue : DateTime.Now.AddSeconds(PostProcessingDuration);
                                        User["PostProcessingReadyDate"] = DateTime.MaxValue;
                                    }

                                    User["IsPostProcessingAutoLogOff"] = false;
                                    User["IsPostProcessingFailure"] = false;
                                    User["IsPostProcessingCallRouting"] = false;
                                    User["IsPostProcessingCustom"] = false;
                                    User["IsPostProcessingPersistent"] = false;
                                    User["IsPostProcessingManual"] = false;
                                    User["IsPostProcessingOutgoing"] = true;
                                    User["IsPostProcessingPaused"] = false;
                                    User["IsPostProcessing"] = true;
                                    User["PostProcessingStatusText"] = string.Empty;
                                    break;
                                }

                            // Same pattern as Failure, with IsPostProcessingManual as the flag
                            // that is set.
                            case PostProcessingCause.Manual:
                                {
                                    if (PostProcessingCauseOld.IsOneOf(PostProcessingCause.Paused, PostProcessingCause.Persistent))
                                        return RESULT.NotAllowed;
                                    if (PostProcessingDuration == -1 ||
                                        PostProcessingEndDate < DateTime.Now.AddSeconds(PostProcessingDuration) ||
                                        PostProcessingEndDate == DateTime.MaxValue)
                                    {
                                        User["PostProcessingStartDate"] = DateTime.Now;
                                        User["PostProcessingEndDate"] = PostProcessingDuration == -1 ? DateTime.MaxValue : DateTime.Now.AddSeconds(PostProcessingDuration);
                                        User["PostProcessingReadyDate"] = DateTime.MaxValue;
                                    }

                                    User["IsPostProcessingAutoLogOff"] = false;
                                    User["IsPostProcessingFailure"] = false;
                                    User["IsPostProcessingCallRouting"] = false;
                                    User["IsPostProcessingCustom"] = false;
                                    User["IsPostProcessingPersistent"] = false;
                                    User["IsPostProcessingManual"] = true;
                                    User["IsPostProcessingOutgoing"] = false;
                                    User["IsPostProcessingPaused"] = false;
                                    User["IsPostProcessing"] = true;
                                    User["PostProcessingStatusText"] = string.Empty;
                                    break;
                                }

                            case PostProcessingCause.PickupStarted:
                                {
                                    // The flags are written before the Persistent check, so a
                                    // NotAllowed result still leaves them set on the row.
                                    User["IsPostProcessingPickup"] = true;
                                    User["IsPostProcessing"] = true;
                                    if (PostProcessingCauseOld.IsOneOf(PostProcessingCause.Persistent))
                                        return RESULT.NotAllowed;
                                    // The pickup and rating markers are not stored as causes.
                                    // PropertyValue is swapped for the current cause, so the
                                    // comparison below finds no change, raises no event, and the
                                    // stored cause stays the same.
                                    PropertyValue = (PostProcessingCause)User["PostProcessingCause"];
                                    break;
                                }

                            case PostProcessingCause.PickupFinished:
                                {
                                    // Ending a pickup clears its flag before the Persistent check,
                                    // and then keeps the current cause, like PickupStarted.
                                    User["IsPostProcessingPickup"] = false;
                                    if (PostProcessingCauseOld.IsOneOf(PostProcessingCause.Persistent))
                                        return RESULT.NotAllowed;
                                    PropertyValue = (PostProcessingCause)User["PostProcessingCause"];
                                    break;
                                }

                            case PostProcessingCause.RatingStarted:
                                {
                                    // Same pattern as PickupStarted, for the rating flag.
                                    User["IsPostProcessingRating"] = true;
                                    User["IsPostProcessing"] = true;
                                    if (PostProcessingCauseOld.IsOneOf(PostProcessingCause.Persistent))
                                        return RESULT.NotAllowed;
                                    PropertyValue = (PostProcessingCause)User["PostProcessingCause"];
                                    break;
                                }

                            case PostProcessingCause.RatingFinished:
                                {
                                    // Same pattern as PickupFinished, for the rating flag.
                                    User["IsPostProcessingRating"] = false;
                                    if (PostProcessingCauseOld.IsOneOf(PostProcessingCause.Persistent))
                                        return RESULT.NotAllowed;
                                    PropertyValue = (PostProcessingCause)User["PostProcessingCause"];
                                    break;
                                }
                        }

                        // The summary flag is rebuilt from every individual flag, so it is true
                        // while any kind of post-processing remains set. For example, a pickup
                        // still running after a clear to None keeps it true.
                        User["IsPostProcessing"] = (bool)User["IsPostProcessingAutoLogOff"] | (bool)User["IsPostProcessingFailure"] | 
                                                   (bool)User["IsPostProcessingCallRouting"] | (bool)User["IsPostProcessingCustom"] |
                                                   (bool)User["IsPostProcessingPersistent"] | (bool)User["IsPostProcessingManual"] | 
                                                   (bool)User["IsPostProcessingOutgoing"] | (bool)User["IsPostProcessingPaused"] | 
                                                   (bool)User["IsPostProcessingRating"] || (bool)User["IsPostProcessingPickup"];
                        // An event is raised only when the stored cause actually changes. It
                        // carries the new cause together with the current state and call type.
                        if ((PostProcessingCause)User["PostProcessingCause"] != (PostProcessingCause)PropertyValue)
                        {
                            var args = new DeviceStatusEventArgs { EventType = EventType.User, UserName = (string)User["Name"], UserID = (string)User["ID"], CallType = (CallType)User["ResultingCallType"], PostProcessingCause = (PostProcessingCause)PropertyValue, UserState = (UserStateEx)User["State"] };
                            ExternalDevicesInterop.DeviceInfo.Devices_StatusEntryAdded(args);
                        }

                        // The cause is stored after the event is built. For the pickup and rating
                        // markers this writes back the cause that was already there.
                        User["PostProcessingCause"] = PropertyValue;
                        break;
                    }

                case "IsPostProcessingAutoLogOff":
                case "IsPostProcessingFailure":
                case "IsPostProcessingCallRouting":
                case "IsPostProcessingCustom":
                case "IsPostProcessingPersistent":
                case "IsPostProcessingManual":
                case "IsPostProcessingOutgoing":
                case "IsPostProcessingPaused":
                case "IsPostProcessingRating":
                case "IsPostProcessingPickup":
                    {
                        // The flag is written directly, and the value must be a bool for the casts
                        // below. No dates are touched here.
                        User[PropertyName] = PropertyValue;
                        User["IsPostProcessing"] = (bool)User["IsPostProcessingAutoLogOff"] | (bool)User["IsPostProcessingFailure"] | 
                                                   (bool)User["IsPostProcessingCallRouting"] | (bool)User["IsPostProcessingCustom"] | 
                                                   (bool)User["IsPostProcessingPersistent"] | (bool)User["IsPostProcessingManual"] | 
                                                   (bool)User["IsPostProcessingOutgoing"] | (bool)User["IsPostProcessingPaused"] | 
                                                   (bool)User["IsPostProcessingRating"] || (bool)User["IsPostProcessingPickup"];
                        // The old cause is captured after the flag write but before the cause is
                        // recalculated, so the event below compares against the value from before
                        // this call.
                        var PostProcessingCauseOld = (PostProcessingCause)User["PostProcessingCause"];
                        if ((bool)User["IsPostProcessingPickup"])
                        {
                            User["PostProcessingCause"] = PostProcessingCause.PickupStarted;
                        }

                        if((bool)User["IsPostProcessingRating"])
                        {
                            User["PostProcessingCause"] = PostProcessingCause.RatingStarted;
                        }

                        // The cause is derived by a fixed priority: AutoLogOff, Failure, Custom,
                        // Persistent, Paused, Manual, CallRouting, Outgoing, then None. Failure,
                        // Manual, CallRouting and Outgoing count only while their end date is
                        // still in the future. Example: Manual true but its end date already
                        // passed, and no other flag set, gives None.
                        if ((bool)User["IsPostProcessingAutoLogOff"])
                        {
                            User["PostProcessingCause"] = PostProcessingCause.AutoLogOff;
                        }
                        else if ((bool)User["IsPostProcessingFailure"] && (DateTime)User["PostProcessingEndDate"] > DateTime.Now)
                        {
                            User["PostProcessingCause"] = PostProcessingCause.Failure;
                        }
                        else if ((bool)User["IsPostProcessingCustom"])
                        {
                            User["PostProcessingCause"] = PostProcessingCause.Custom;
                        }
                        else if ((bool)User["IsPostProcessingPersistent"])
                        {
                            User["PostProcessingCause"] = PostProcessingCause.Persistent;
                        }
                        else if ((bool)User["IsPostProcessingPaused"])
                        {
                            User["PostProcessingCause"] = PostProcessingCause.Paused;
                        }
                        else if ((bool)User["IsPostProcessingManual"] && (DateTime)User["PostProcessingEndDate"] > DateTime.Now)
                        {
                            User["PostProcessingCause"] = PostProcessingCause.Manual;
                        }
                        else if ((bool)User["IsPostProcessingCallRouting"] && (DateTime)User["PostProcessingEndDate"] > DateTime.Now)
                        {
                            User["PostProcessingCause"] = PostProcessingCause.CallRouting;
                        }
                        else if ((bool)User["IsPostProcessingOutgoing"] && (DateTime)User["PostProcessingEndDate"] > DateTime.Now)
                        {
                            User["PostProcessingCause"] = PostProcessingCause.Outgoing;
                        }
                        else
                        {
                            User["PostProcessingCause"] = PostProcessingCause.None;
                        }

                        // As in the cause case, only a changed cause raises an event.
                        if ((PostProcessingCause)User["PostProcessingCause"] != PostProcessingCauseOld)
                        {
                            var args = new DeviceStatusEventArgs { EventType = EventType.User, UserName = (string)User["Name"], UserID = (string)User["ID"], CallType = (CallType)User["ResultingCallType"], PostProcessingCause = (PostProcessingCause)User["PostProcessingCause"], UserState = (UserStateEx)User["State"] };
                            ExternalDevicesInterop.DeviceInfo.Devices_StatusEntryAdded(args);
                        }

                        break;
                    }

                case "Image":
                    {
                        // Only a non-default status plug-in uploads the avatar to file storage.
                        // The target user is resolved by VirtualName, and the image is stored
                        // under that user's ID.
                        if (!PlugInEntry.IsNullOrDefault(PlugIn) && PlugIn.Type == PlugInType.Status)
                        {
                            UserInfo.TryGetUser((string)User["VirtualName"], out User);
                            // If no user matches the VirtualName, the method returns OK without
                            // touching storage or the image caches.
                            if (User is null)
                                break;
                            Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::UserInfo:SetUserPropertyInternal:Upload avatar for user", (string)User["Name"]);
                            // The stored file name is the VirtualName plus ".jpg". It is the one
                            // file kept in the user's avatar category after an upload.
                            string ImageName = (string)User["VirtualName"] + ".jpg";
                            // A null image is treated as an empty array, and an empty image means
                            // the avatar is being cleared.
                            byte[] bytes = (byte[])PropertyValue ?? new byte[0];
                            if (bytes.Length == 0)
                            {
                                Trace.Tracing.Default.LogMessage("QueueController::UserInfo:SetUserPropertyInternal:Clearing avatar image");
                                // Every avatar file listed for the user's ID is deleted. The ID
                                // column is parsed to an int by ToInt32 for the file-store calls.
                                foreach (SWConfigDataClientLib.Proxies.Files.FileListEntry fileItem in CDSInfo.FilesFacade.GetFileList("%", SWConfigDataClientLib.Proxies.Files.FileScope.User, SWConfigDataClientLib.Proxies.Files.PreDefinedFileCategory.AvatarBitmaps, ((string)User["ID"]).ToInt32(), true))
                                {
                                    if (fileItem.Name != ImageName || bytes.Length == 0)
                                    {
                                        Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::UserInfo:SetUserPropertyInternal:Deleting avatar image", fileItem.Name);
                                        CDSInfo.FilesFacade.DeleteIpPbxFile(fileItem.FileID);
                                    }
                                }

                                User["ImageName"] = string.Empty;
                                User[PropertyName] = PropertyValue;
                            }
                            else if (bytes.Length / 1024 < Globals.MaxUserImageSizeInKB)
                            {
                                Trace.Tracing.Default.LogInt(Gurock.SmartInspect.Level.Message, "QueueController::UserInfo:SetUserPropertyInternal:Avatar image size (in KB)", bytes.Length / 1024);
                                // The new file is added first, and then every listed avatar file
                                // with a different name is deleted. This order leaves exactly the
                                // new image under ImageName.
                                CDSInfo.FilesFacade.AddIpPbxFile(ImageName, SWConfigDataClientLib.Proxies.Files.FileScope.User, "AvatarBitmaps", ((string)User["ID"]).ToInt32(), false, false, string.Empty, false, false, string.Empty, bytes, true);
                                foreach (SWConfigDataClientLib.Proxies.Files.FileListEntry fileItem in CDSInfo.FilesFacade.GetFileList("%", SWConfigDataClientLib.Proxies.Files.FileScope.User, SWConfigDataClientLib.Proxies.Files.PreDefinedFileCategory.AvatarBitmaps, ((string)User["ID"]).ToInt32(), true))
                                {
                                    if (fileItem.Name != ImageName || bytes.Length == 0)
                                    {
                                        Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::UserInfo:SetUserPropertyInternal:Deleting avatar image", fileItem.Name);
                                        CDSInfo.FilesFacade.DeleteIpPbxFile(fileItem.FileID);
                                    }
                                }

                                User["ImageName"] = ImageName;
                                User[PropertyName] = PropertyValue;
                            }
                            else
                            {
                                // An oversized image leaves the row and file storage unchanged.
                                // The image caches below are still cleared.
                                Trace.Tracing.Default.LogMessage("QueueController::UserInfo:SetUserPropertyInternal:Avatar image exceeds maximum size");
                            }
                        }
                        else
                        {
                            Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::UserInfo:SetUserPropertyInternal:Setting avatar for user", (string)User["Name"]);
                            // Without a status plug-in, the bytes go into the row only, with null
                            // stored as an empty array, and nothing is written to file storage.
                            User[PropertyName] = PropertyValue ?? new byte[0];
                        }

                        // Both cached image entries for this user's name are evicted, so the next
                        // request reads the new image. In the status plug-in branch, User is the
                        // row looked up by VirtualName.
                        Globals.HttpServerCache.Remove("UserImage1-" + (string)User["Name"]);
                        Globals.HttpServerCache.Remove("UserImage2-" + (string)User["Name"]);
                        break;
                    }

                default:
                    {
                        // Any other property name gets a column on demand. Its type is taken from
                        // the first value's runtime type, or object when that value is null.
                        if (!UsersTable.Columns.Contains(PropertyName))
                            UsersTable.Columns.Add(PropertyName, PropertyValue is object ? PropertyValue.GetType() : typeof(object));
                        // A null value is stored as the empty string, not DBNull.
                        User[PropertyName] = PropertyValue ?? string.Empty;
                        break;
                    }
            }

            // OK is returned for every path that does not return NotAllowed, including the ones
            // that skipped the write.
            return RESULT.OK;
        }
    }
}
