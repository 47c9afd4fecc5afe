/*
 * Reads a user's login time, free-status text, appointment text and presence text, either from
 * CDSInfo.PhoneClientFacade or from a phone-book entry. The overloads that take only a user ID
 * look up the user name through UserInfo and then delegate to a fuller overload. The fuller
 * overload converts the ID to an int, queries the facade, logs the result verbosely and returns
 * it. Appointment and presence texts whose expiration has passed become an empty string, with the
 * expiration set to MaxValue. An exception inside the fuller overloads is logged and turns into a
 * null return.
 */
using System;
using System.Windows;

using SWConfigDataClientLib.Proxies.Admin;
using SWConfigDataClientLib.Proxies.ComplexDataTypes;
using SWConfigDataClientLib.Proxies.UserPhoneBook;
using SWConfigDataClientLib.Proxies.Users;
using SharedExtensions;
using Trace;

namespace PriviTro
{
    public static class Version8Wrapper
    {
        #region login time
        /// <summary>
        /// Both login-time overloads work the same way for their entry type: each returns the
        /// DateTime held by the entry's LoginTimeLocal.
        /// </summary>
        public static DateTime GetUserLoginTime(UserAdminView1Entry User)
        {
            return User.LoginTimeLocal.DateTime;
        }

        public static DateTime GetUserLoginTime(UserEntry User)
        {
            return User.LoginTimeLocal.DateTime;
        }
        #endregion

        #region user free status text
        // we need to get the user_id; we might need to call GetUserFreeStatusText() with a generic User-ID that comes from the QueueController
        // hence, we have 2 versions of GetUserFreeStatusText
        public static String GetUserFreeStatusText(String UserID)
        {
            String UserName;
            // If the name lookup fails, this returns String.Empty without querying the facade. The
            // two-argument overload returns null instead, and only when an exception is thrown.
            if (false == UserInfo.TryGetUserNameFromUserID(UserID, out UserName))
                return String.Empty;
            else
                return GetUserFreeStatusText(UserID, UserName);
        }

        public static String GetUserFreeStatusText(String UserID, String UserName)
        {
            String UserFreeStatusText;
            try
            {
                // The int conversion happens inside the try, so any exception it throws for a
                // non-numeric ID is logged below and produces a null return.
                UserFreeStatusText = CDSInfo.PhoneClientFacade.GetUserFreeText(UserID.ToInt32());
                Tracing.Default.LogVerbose("QueueController::CDSInfo:UpdateUserPresenceData:Name: {0} UserFreeStatusText:{1}",
                    UserName,
                    UserFreeStatusText);
                return UserFreeStatusText;
            }
            catch (Exception ex)
            {
                Tracing.Default.TryLogException("QueueController::CDSInfo:UpdateUserPresenceData", ex);
            }
            return null;
        }
        #endregion

        #region user appointment text
        // we need to get the user_id; we might need to call GetUserAppointmentText() with a generic User-ID that comes from the QueueController
        // hence, we have 2 versions of GetUserAppointmentText
        public static String GetUserAppointmentText(String UserID)
        {
            String UserName;
            // Required only to satisfy the out parameter of the three-argument overload; its value
            // is discarded.
            SDateTime ExpirationDate;
            if (false == UserInfo.TryGetUserNameFromUserID(UserID, out UserName))
                return String.Empty;
            else
                return GetUserAppointmentText(UserID, UserName, out ExpirationDate);
        }

        public static String GetUserAppointmentText(String UserID, out SDateTime ExpirationDate)
        {
            // An out parameter must be assigned on every path, so a failed name lookup hands the
            // caller the current time. The three-argument overload instead starts from MinValue.
            ExpirationDate = new SDateTime(DateTime.Now);
            String UserName;
            if (false == UserInfo.TryGetUserNameFromUserID(UserID, out UserName))
                return String.Empty;
            else
                return GetUserAppointmentText(UserID, UserName, out ExpirationDate);
        }

        public static String GetUserAppointmentText(String UserID, String UserName, out SDateTime ExpirationDate)
        {
            // Gives the out value a defined starting point in case the facade call throws before
            // it writes the expiration.
            ExpirationDate = SDateTime.MinValue();

            String UserAppointmentText;

            try
            {
                UserAppointmentText = CDSInfo.PhoneClientFacade.GetUserAppointmentText(UserID.ToInt32(), out ExpirationDate);
                // Example: if the expiration is 10:00 and it is now 10:05, the text is logged as
                // expired, cleared to empty, and the expiration becomes MaxValue. If the
                // expiration is 10:30, the text and date are returned unchanged.
                if (DateTime.Now > ExpirationDate.DateTime)
                {
                    Tracing.Default.LogVerbose("QueueController::CDSInfo:UpdateUserPresenceData:Name: {0} UserAppointmentText (expired):{1} UserAppointmentExpirationDate:{2}", 
                        UserName,
                        UserAppointmentText, 
                        ExpirationDate.DateTime);
                    UserAppointmentText = String.Empty;
                    ExpirationDate = SDateTime.MaxValue();
                }
                else
                {
                    Tracing.Default.LogVerbose("QueueController::CDSInfo:UpdateUserPresenceData:Name: {0} UserAppointmentText:{1} UserAppointmentExpirationDate:{2}",
                        UserName,
                        UserAppointmentText,
                        ExpirationDate.DateTime);
                }

                return UserAppointmentText;
            }
            catch (Exception ex)
            {
                Tracing.Default.TryLogException("QueueController::CDSInfo:UpdateUserPresenceData", ex);
            }
            return null;
               
        }
        #endregion

        #region user presence data
        public static String GetUserPresenceData(String UserID)
        {
            // we need to get the user_name anyway for logging
            String UserName;
            // The lookup result is ignored, so the facade is queried even for an unknown ID; the
            // name is only used in the log lines.
            UserInfo.TryGetUserNameFromUserID(UserID, out UserName);
            bool IsAway, IsDND;
            SDateTime ExpirationDate;
            return GetUserPresenceData(UserID, UserName, out IsAway, out IsDND, out ExpirationDate);
        }

        public static String GetUserPresenceData(String UserID, String UserName, out bool IsAway, out bool IsDND, out SDateTime ExpirationDate)
        {
            // IsAway and IsDND are set here and not changed afterwards, so callers receive false
            // on every path.
            IsAway = false;
            IsDND = false;

            ExpirationDate = SDateTime.MinValue();

            String UserPresenceData;

            try
            {
                // This reads the same facade appointment call as GetUserAppointmentText, and
                // applies the same expiry rule to its text and date.
                UserPresenceData = CDSInfo.PhoneClientFacade.GetUserAppointmentText(UserID.ToInt32(), out ExpirationDate);
                if (DateTime.Now > ExpirationDate.DateTime)
                {
                    Tracing.Default.LogVerbose("QueueController::CDSInfo:UpdateUserPresenceData:Name: {0} UserPresenceData (expired):{1} UserPresenceExpirationDate:{2}", 
                        UserName,
                        UserPresenceData, 
                        ExpirationDate.DateTime);
                    UserPresenceData = String.Empty;
                    ExpirationDate = SDateTime.MaxValue();
                }
                else
                {
                    Tracing.Default.LogVerbose("QueueController::CDSInfo:UpdateUserPresenceData:Name: {0} UserPresenceData:{1} UserPresenceExpirationDate:{2}",
                        UserName,
                        UserPresenceData,
                        ExpirationDate.DateTime);
                }

                return UserPresenceData;
            }
            catch (Exception ex)
            {
                Tracing.Default.TryLogException("QueueController::CDSInfo:UpdateUserPresenceData", ex);
            }
            return null;
        }

        public static String GetUserPresenceData(String UserName, PBXPhoneBookEntry PBXPhoneBookEntry, UserPhoneBookEnum PBXPhoneBook)
        {
            try
            {
                RichPresenceInfo RichPresenceInfo = new RichPresenceInfo();
                // A fresh RichPresenceInfo is filled by reference for the entry's EntityID, and
                // only its FreeText is used. No expiration check is made on this path.
                PBXPhoneBook.GetRichPresenceInformation(PBXPhoneBookEntry.EntityID, ref RichPresenceInfo);
                String UserPresenceData = RichPresenceInfo.FreeText;

                Tracing.Default.LogVerbose("QueueController::CDSInfo:UpdateUserPresenceData:Name: {0} UserPresenceData:{1}", 
                    UserName,
                    UserPresenceData);

                return UserPresenceData;
            }
            catch (Exception ex)
            {
                Tracing.Default.TryLogException("QueueController::CDSInfo:UpdateUserPresenceData", ex);
            }
            // Reached only after an exception has been logged. It returns null rather than an
            // empty string, so callers can tell a failed query from empty presence text.
            return null;
        }
        #endregion
    }
}
