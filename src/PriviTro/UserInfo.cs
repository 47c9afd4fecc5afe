/*
 * Keeps the shared user table and its lookup maps in step as users are created, deleted or
 * changed, for real users and for users that belong to an add-on. Each public method traces its
 * entry and exit, holds the writer side of LockUsers around its table and map changes, and turns
 * any exception into a logged RESULT.NotOK. CreateUser and SetUserProperty both create a row on
 * first sight of a name. DeleteUser clears the row and every map entry that points at it, then
 * drops group membership. RemovePlugIn loops DeleteUser over every row tagged with an add-on's
 * identifier, passing Lock false because it already holds the lock.
 */
using System;
using System.Data;

using Gurock.SmartInspect;
using SharedExtensions;
using Trace;

using PlugInInterface.Definitions;
using PlugInInterface.Enums;



namespace PriviTro
    {
    public static partial class UserInfo
        {
        /// <summary>
        /// Inserts a user, or updates an existing one. Returns Created for a new row, AlreadyExists
        /// when a row was found and overwritten, NotLicensed below the Standard license, and NotOK
        /// if anything throws.
        /// </summary>
        public static RESULT CreateUser (
                    string              VirtualName, 
                    string              ID, 
                    PlugInEntry         PlugIn              = null)
            {
            Tracing.Default.EnterThreadEx(Level.Debug, "QueueController::UserInfo:CreateUser");

            Tracing.Default.LogMessage("QueueController::UserInfo:CreateUser:UserName:{0} ID:{1} PlugIn:{2}",
                                        VirtualName, 
                                        ID,
                                        PlugIn);


            // The license check comes before any lock is taken, so an unlicensed call never
            // touches the users table.
            if (LicenseInfo.BaseMode < LicenseType.Standard)
                return RESULT.NotLicensed;



            // NotOK is the preset, so it is what the caller gets when the try block throws before
            // a branch sets a result.
            RESULT          RetValue            = RESULT.NotOK;

            try
                {
                // The writer lock spans both the lookup and the write, so two callers with the
                // same name cannot both miss the user and each add a row.
                using (var LockThis = new SharedExtensions.Lock(LockUsers, SharedExtensions.LockType.Writer, true))
                    {
                    DataRow     UserRow;

                    // The lookup uses both the virtual name and the add-on, so the same name under
                    // another add-on does not count as found.
                    if (UserInfo.TryGetUser(VirtualName, out UserRow, PlugIn) == true)
                        {
                        Tracing.Default.LogMessage("QueueController::UserInfo:CreateUser:User found, changing values");

                        // An existing user gets the same columns written as a new one, so calling
                        // CreateUser again resets the add-on flags, the source, the prefix and the
                        // identifier to match the add-on passed now.
                        SetUserPropertyInternal (UserRow, "Name",                   VirtualName,                                                                                PlugIn);
                        SetUserPropertyInternal (UserRow, "VirtualName",            VirtualName,                                                                                PlugIn);
                        SetUserPropertyInternal (UserRow, "ID",                     ID,                                                                                         PlugIn);

                        // A null or default add-on means a real user. Such a user is never
                        // virtual, licensed or persistent, its source is "VelvodexWare", and it
                        // has an empty prefix and an empty Guid.
                        SetUserPropertyInternal (UserRow, "IsVirtual",              PlugInEntry.IsNullOrDefault(PlugIn) == false,                                               PlugIn);
                        // IsLicensed and IsPersistent both need a non-default add-on and the
                        // matching flag on it. For example, an add-on with LicenseRequired true
                        // and Persistent false yields IsLicensed true and IsPersistent false.
                        SetUserPropertyInternal (UserRow, "IsLicensed",             (PlugInEntry.IsNullOrDefault(PlugIn) == false && PlugIn.LicenseRequired == true),           PlugIn);
                        SetUserPropertyInternal (UserRow, "IsPersistent",           (PlugInEntry.IsNullOrDefault(PlugIn) == false && PlugIn.Persistent == true),                PlugIn);
                        SetUserPropertyInternal (UserRow, "Source",                 (PlugInEntry.IsNullOrDefault(PlugIn) == true  ? "VelvodexWare" : PlugIn.Source),                PlugIn);
                        SetUserPropertyInternal (UserRow, "VirtualNumberPrefix",    (PlugInEntry.IsNullOrDefault(PlugIn) == true  ? String.Empty : PlugIn.NumberPrefix),        PlugIn);
                        SetUserPropertyInternal (UserRow, "VirtualIdentifier",      (PlugInEntry.IsNullOrDefault(PlugIn) == true  ? Guid.Empty : PlugIn.Identifier),            PlugIn);


                        RetValue = RESULT.AlreadyExists;
                        }
                    else
                        {
                        Tracing.Default.LogMessage("QueueController::UserInfo:CreateUser:User not found, creating User");

                        // NewRow only builds a row with the table's schema. The row is not part of
                        // UsersTable until Rows.Add below, so the columns are filled while the row
                        // is still detached.
                        UserRow = UserInfo.UsersTable.NewRow();

                        SetUserPropertyInternal (UserRow, "Name",                   VirtualName,                                                                                PlugIn);
                        SetUserPropertyInternal (UserRow, "VirtualName",            VirtualName,                                                                                PlugIn);
                        SetUserPropertyInternal (UserRow, "ID",                     ID,                                                                                         PlugIn);

                        SetUserPropertyInternal (UserRow, "IsVirtual",              PlugInEntry.IsNullOrDefault(PlugIn) == false,                                               PlugIn);
                        SetUserPropertyInternal (UserRow, "IsLicensed",             (PlugInEntry.IsNullOrDefault(PlugIn) == false && PlugIn.LicenseRequired == true),           PlugIn);
                        SetUserPropertyInternal (UserRow, "IsPersistent",           (PlugInEntry.IsNullOrDefault(PlugIn) == false && PlugIn.Persistent == true),                PlugIn);
                        SetUserPropertyInternal (UserRow, "Source",                 (PlugInEntry.IsNullOrDefault(PlugIn) == true  ? "VelvodexWare" : PlugIn.Source),                PlugIn);
                        SetUserPropertyInternal (UserRow, "VirtualNumberPrefix",    (PlugInEntry.IsNullOrDefault(PlugIn) == true  ? String.Empty : PlugIn.NumberPrefix),        PlugIn);
                        SetUserPropertyInternal (UserRow, "VirtualIdentifier",      (PlugInEntry.IsNullOrDefault(PlugIn) == true  ? Guid.Empty : PlugIn.Identifier),            PlugIn);


                        // Rows.Add runs last, after every column is set, so the table never holds
                        // a half-filled row.
                        UsersTable.Rows.Add(UserRow);

                        RetValue = RESULT.Created;
                        }


                    // The table dump runs inside the lock, so it logs the state this call just
                    // left.
                    Tracing.Default.LogDataTable(Level.Message, "QueueController::UserInfo:CreateUser:Users", UserInfo.UsersTable);
                    }
                }
            catch (Exception ex)
                {
                Tracing.Default.TryLogException ("QueueController::UserInfo:CreateUser", ex);
                }
            finally
                {
                Tracing.Default.LeaveThreadEx(Level.Debug, "QueueController::UserInfo:CreateUser");
                }



            return RetValue;
            }

        /// <summary>
        /// Removes one user and every index entry that refers to it. Returns OK, NotFound, or NotOK
        /// on an exception. Callers that already hold the writer lock on LockUsers pass Lock as
        /// false.
        /// </summary>
        public static RESULT DeleteUser (
                    string              VirtualName, 
                    bool                Lock                = true,
                    PlugInEntry         PlugIn              = null)
            {
            Tracing.Default.EnterThreadEx(Level.Debug, "QueueController::UserInfo:DeleteUser");

            Tracing.Default.LogMessage("QueueController::UserInfo:DeleteUser:UserName:{0} PlugIn:{1}",    
                                        VirtualName, 
                                        PlugIn);


            RESULT          RetValue            = RESULT.NotOK;

            try
                {
                // These two values are read inside the lock and used after it is released. They
                // stay null when the user is missing, which skips the group cleanup below.
                string      VirtualNameTMP      = null;
                string      ID                  = null;



                using (var LockThis = new SharedExtensions.Lock(LockUsers, SharedExtensions.LockType.Writer, Lock))
                    {
                    DataRow         UserRow;

                    if (UserInfo.TryGetUser(VirtualName, out UserRow, PlugIn) == true)
                        {
                        // A DBNull in VirtualName or ID makes these casts throw. The exception is
                        // caught below, and the result stays NotOK before any map is touched.
                        VirtualNameTMP  = (String)UserRow["VirtualName"];
                        ID              = (String)UserRow["ID"];



                        // The user ID, add-on and state maps use the key built by GetUserName from
                        // the name and the add-on. The three number maps below use the bare
                        // virtual name.
                        UserNameToUserID.TryRemove                  (GetUserName (VirtualName, PlugIn),             out String              RemovedValue);
                        UserNameToPlugIn.TryRemove                  (GetUserName (VirtualName, PlugIn),             out PlugInEntry         RemovedValue2);

                        // The numbers removed here come back in the out values. Those values are
                        // needed further down to find the matching reverse-map entries, so these
                        // removals must come first.
                        UserNameToUserInternalNumber.TryRemove      (VirtualName,                                   out String              RemovedValue3);
                        UserNameToUserAlternativeNumber.TryRemove   (VirtualName,                                   out String              RemovedValue4);
                        UserNameToUserExternalNumber.TryRemove      (VirtualName,                                   out String              RemovedValue5);

                        UserIDToUserName.TryRemove                  (ID ?? String.Empty,                            out RemovedValue);
                        UsersStateTable.TryRemove                   (GetUserName (VirtualName, PlugIn),             out UserStateEx         RemovedValue8);

                        UsersTableNameHelper.TryRemove              (GetUserName (VirtualName, PlugIn),             out DataRow             RemovedValue6);
                        // The mail-address index is only cleared when the SMTPAddress column holds
                        // a string. A DBNull there is skipped.
                        if (UserRow["SMTPAddress"] is String)
                            UsersTableMailAddressHelper.TryRemove   ((String)UserRow["SMTPAddress"],               out DataRow             RemovedValue7);



                        // Each reverse map is only cleared when a number was actually removed
                        // above. An empty or missing number leaves these maps untouched.
                        if (String.IsNullOrEmpty (RemovedValue3) == false)  UserInternalNumberToUserName.TryRemove      (RemovedValue3,                                     out RemovedValue);
                        if (String.IsNullOrEmpty (RemovedValue4) == false)  UserAlternativeNumberToUserName.TryRemove   (RemovedValue4,                                     out RemovedValue);
                        if (String.IsNullOrEmpty (RemovedValue5) == false)  UserExternalNumberToUserName.TryRemove      (RemovedValue5,                                     out RemovedValue);
                        if (String.IsNullOrEmpty (RemovedValue5) == false)  UserPublicNumberToUserName.TryRemove        (RemovedValue5,                                     out RemovedValue);

                        // Add-on users can also be listed in the external map under the add-on's
                        // prefix plus the number. For example, prefix "9" and internal number
                        // "200" remove the key "9200".
                        if (String.IsNullOrEmpty (RemovedValue3) == false && PlugInEntry.IsNullOrDefault (PlugIn) == false)
                                                                            UserExternalNumberToUserName.TryRemove      (PlugIn.NumberPrefix + RemovedValue3,               out RemovedValue);

                        if (String.IsNullOrEmpty (RemovedValue4) == false && PlugInEntry.IsNullOrDefault (PlugIn) == false)
                                                                            UserExternalNumberToUserName.TryRemove      (PlugIn.NumberPrefix + RemovedValue4,               out RemovedValue);

                        if (String.IsNullOrEmpty (RemovedValue5) == false && PlugInEntry.IsNullOrDefault (PlugIn) == false)
                                                                            UserExternalNumberToUserName.TryRemove      (PlugIn.NumberPrefix + RemovedValue5,               out RemovedValue);

                        if (String.IsNullOrEmpty (RemovedValue5) == false && PlugInEntry.IsNullOrDefault (PlugIn) == false)
                                                                            UserPublicNumberToUserName.TryRemove        (PlugIn.NumberPrefix + RemovedValue5,               out RemovedValue);



                        // Delete marks the row, and AcceptChanges then takes it out of UsersTable.
                        // AcceptChanges works on the whole table, so it also commits every other
                        // pending change in it.
                        UserRow.Delete();
                        UsersTable.AcceptChanges();



                        RetValue  = RESULT.OK;
                        }
                    else
                        {
                        Tracing.Default.LogMessage("QueueController::QueueInfo:DeleteUser:User not found");

                        RetValue = RESULT.NotFound;
                        }
                    }



                // Group membership is removed after the users lock is released, and only when a
                // user row was actually found and read.
                if (VirtualNameTMP != null && ID != null)
                    GroupInfo.DeleteUser     (VirtualNameTMP, ID, true, PlugIn);
                }
            catch (Exception ex)
                {
                Tracing.Default.TryLogException ("QueueController::QueueInfo:DeleteUser", ex);
                }
            finally
                {
                Tracing.Default.LeaveThreadEx(Level.Debug, "QueueController::QueueInfo:DeleteUser");
                }



            return RetValue;
            }



        /// <summary>
        /// Deletes every user whose VirtualIdentifier equals the add-on's identifier, all under one
        /// writer lock. Returns OK once the loop ends and NotOK if anything throws, such as a null
        /// PlugIn.
        /// </summary>
        public static RESULT RemovePlugIn (
                    PlugInEntry         PlugIn)
            {
            Tracing.Default.EnterThreadEx(Level.Debug, "QueueController::UserInfo:RemovePlugIn");

            Tracing.Default.LogMessage("QueueController::UserInfo:RemovePlugIn:PlugIn:{0}",
                                        PlugIn);


            try
                {
                using (var LockThis = new SharedExtensions.Lock(LockUsers, SharedExtensions.LockType.Writer, true))
                    {
                    // Each add-on user is deleted while this method holds the writer lock, so
                    // DeleteUser is called with Lock false to avoid taking the lock twice. The
                    // virtual name and add-on are passed on, as the user was added with them.
                    foreach (var UserRow in UserInfo.UsersTable.Select (String.Format ("VirtualIdentifier = '{0}'", PlugIn.Identifier)))
                        UserInfo.DeleteUser ((String)UserRow["VirtualName"], false /* To avoid deadlock */, PlugIn);

                    // The table is dumped after every matching user has been deleted, while the
                    // lock is still held.
                    Tracing.Default.LogDataTable(Level.Message, "QueueController::UserInfo:RemovePlugIn:Users", UserInfo.UsersTable);

                    // This result ignores what each DeleteUser returned. DeleteUser catches its
                    // own exceptions, so one failed user does not stop the loop. The using block
                    // releases the lock before the finally block traces the exit.
                    return RESULT.OK;
                    }
                }
            catch (Exception ex)
                {
                Tracing.Default.TryLogException ("QueueController::QueueInfo:RemovePlugIn", ex);
                }
            finally
                {
                Tracing.Default.LeaveThreadEx       (Level.Debug, "QueueController::QueueInfo:RemovePlugIn");
                }



            return RESULT.NotOK;
            }

        /// <summary>
        /// Sets one column on a user, found by virtual name or by mail address, and creates the
        /// user when none exists. Returns Created, AlreadyExists, NotFound or NotOK.
        /// </summary>
        public static RESULT SetUserProperty (
                    String              VirtualNameOrMailAddress, 
                    String              PropertyName, 
                    Object              PropertyValue, 
                    bool                Lock                = true,
                    PlugInEntry         PlugIn              = null)
            {
            Tracing.Default.EnterThreadEx(Level.Debug, "QueueController::UserInfo:SetUserProperty");

            Tracing.Default.LogDebug        ("QueueController::UserInfo:SetUserProperty:Name:{0} PropertyName:{1} PropertyValue:{2} PlugIn:{3}",    
                                             VirtualNameOrMailAddress, 
                                             PropertyName,
                                             PropertyValue,
                                             PlugIn);


            // A null or empty key is refused before any lookup or lock.
            if (String.IsNullOrEmpty (VirtualNameOrMailAddress))
                return RESULT.NotOK;



            // A key that is unknown in the mail index but looks like a mail address gives
            // NotFound. Any other unknown key is taken as a virtual name, so "user1" goes on to
            // the lookup while an unknown "user1@host" stops here.
            if  (UsersTableMailAddressHelper.TryGetValue (VirtualNameOrMailAddress, out DataRow UserRowMail) == false && VirtualNameOrMailAddress.IsMailAddress() == true)
                return RESULT.NotFound;



            try
                {
                // UserRowMail is null when the mail lookup failed. In that case the key itself is
                // the virtual name. Otherwise the name is read from the row that the mail address
                // points to.
                string          VirtualName     = UserRowMail == null ? VirtualNameOrMailAddress : (String)UserRowMail["VirtualName"];

                using (var LockThis = new SharedExtensions.Lock(LockUsers, SharedExtensions.LockType.Writer, Lock))
                    {
                    if (UserInfo.TryGetUser (VirtualName, out DataRow UserRow, PlugIn) == false)
                        {
                        // A missing user is created with the same defaults CreateUser uses, but
                        // without an ID column value.
                        UserRow = UserInfo.UsersTable.NewRow();

                        SetUserPropertyInternal (UserRow, "Name",                   VirtualName,                                                                                PlugIn);
                        SetUserPropertyInternal (UserRow, "VirtualName",            VirtualName,                                                                                PlugIn);

                        SetUserPropertyInternal (UserRow, "IsVirtual",              PlugInEntry.IsNullOrDefault(PlugIn) == false,                                               PlugIn);
                        SetUserPropertyInternal (UserRow, "IsLicensed",             (PlugInEntry.IsNullOrDefault(PlugIn) == false && PlugIn.LicenseRequired == true),           PlugIn);
                        SetUserPropertyInternal (UserRow, "IsPersistent",           (PlugInEntry.IsNullOrDefault(PlugIn) == false && PlugIn.Persistent == true),                PlugIn);
                        SetUserPropertyInternal (UserRow, "Source",                 (PlugInEntry.IsNullOrDefault(PlugIn) == true  ? "VelvodexWare" : PlugIn.Source),                PlugIn);
                        SetUserPropertyInternal (UserRow, "VirtualNumberPrefix",    (PlugInEntry.IsNullOrDefault(PlugIn) == true  ? String.Empty : PlugIn.NumberPrefix),        PlugIn);
                        SetUserPropertyInternal (UserRow, "VirtualIdentifier",      (PlugInEntry.IsNullOrDefault(PlugIn) == true  ? Guid.Empty : PlugIn.Identifier),            PlugIn);

                        // The requested property is written after the defaults, so it can override
                        // one of them, such as IsVirtual.
                        SetUserPropertyInternal (UserRow, PropertyName, PropertyValue,                                                                                          PlugIn);


                        // The new row joins the table only after every column is set. LastUpdated
                        // and the add-on's LastUserUpdate are only stamped on the update path
                        // below.
                        UserInfo.UsersTable.Rows.Add (UserRow);

                        return RESULT.Created;
                        }
                    else
                        {
                        SetUserPropertyInternal (UserRow, PropertyName, PropertyValue,                                                                                          PlugIn);
                        // Both timestamps use UTC.
                        SetUserPropertyInternal (UserRow, "LastUpdated", DateTime.UtcNow,                                                                                       PlugIn);

                        if (PlugInEntry.IsNullOrDefault(PlugIn) == false)
                            PlugIn.LastUserUpdate = DateTime.UtcNow;

                        // AlreadyExists here means the existing row was updated, not that the call
                        // was refused.
                        return RESULT.AlreadyExists;                        
                        }
                    }
                }
            catch (Exception ex)
                {
                Tracing.Default.TryLogException ("QueueController::UserInfo:SetUserProperty", ex);
                }
            finally
                {
                Tracing.Default.LeaveThreadEx (Level.Debug, "QueueController::UserInfo:SetUserProperty");
                }

            // This point is only reached after an exception, since both branches inside the lock
            // return.
            return RESULT.NotOK;
            }
        }
    }
