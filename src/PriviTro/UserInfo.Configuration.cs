/*
 * Builds filtered, sorted user tables from the shared in-memory UsersTable, and resolves user
 * names, IDs and numbers through the class's lookup dictionaries. GetUsers turns a name, number or
 * group plus a filter type into a member list and a DataTable filter, builds the view under a
 * per-query writer lock and a UsersTable reader lock, and caches it under two keys. The name
 * helpers attach or strip a plug-in's braced GUID suffix, so every lookup goes through GetUserName
 * before reaching the name-keyed maps. The number and ID helpers read the reverse maps, and the
 * GetAll methods hand out copies of them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Linq;
using SWConfigDataClientLib.Proxies.Users;
using Extensions;
using SharedExtensions;
using Trace;

namespace PriviTro
{
    public static partial class UserInfo
    {
        /// <summary>
        /// Returns a table with the same schema as UsersTable for every exit: an empty clone when
        /// setup is missing, the target can't be resolved or an exception leaves no view, otherwise
        /// the cached or newly built view. FilterColumns, SkipUserObjects and the "Mixed" extended
        /// property only change the shape of a newly built view.
        /// </summary>
        public static DataTable GetUsers(string VirtualNameOrNumber, PlugInInterface.Enums.FilterType FilterType, string FilterExpression = "", string AdditionalFilterExpression = "", string FilterColumns = "", string SortExpression = "", bool CreateSpecialGroups = false, bool SkipUserObjects = false, PlugInInterface.Definitions.PlugInEntry PlugIn = null)
        {
            // Pairs with LeaveThreadEx in the finally block, so early returns also leave the trace
            // scope.
            Trace.Tracing.Default.EnterThreadEx(Gurock.SmartInspect.Level.Verbose, "QueueController::UserInfo:GetUsers");
            Trace.Tracing.Default.LogVerbose("QueueController::UserInfo:GetUsers:UserOrGroupName:{0} Type:{1} Filter:{2} Columns:{3} Sorter:{4} CreateSpecialGroups:{5} PlugIn:{6}", VirtualNameOrNumber, FilterType, FilterExpression, FilterColumns, SortExpression, CreateSpecialGroups, PlugIn);
            DataTable UsersView = null;
            // Stays true unless the view is built in this call, so results taken from either cache
            // key are labelled as cached in the finally log.
            var IsCached = true;
            var UseLINQ = false;
            try
            {
                if (!CDSInfo.IsInitialized)
                {
                    Trace.Tracing.Default.LogMessage("QueueController::UserInfo:GetUsers:Velvodex lib manager not initialized, exit function");

                    // Clone copies only the column schema, so callers always get a usable table
                    // with no rows.
                    return UsersTable.Clone();
                }

                if ((CDSInfo.PBXConfig == null))
                {
                    Trace.Tracing.Default.LogMessage("QueueController::UserInfo:GetUsers:Velvodex PBXConfig COM object not initialized, exit function");

                    return UsersTable.Clone();
                }

                // An empty name is accepted only for Custom queries, which select by expression
                // instead of by name.
                if ((VirtualNameOrNumber == string.Empty) && (FilterType != PlugInInterface.Enums.FilterType.Custom))
                {
                    Trace.Tracing.Default.LogMessage("QueueController::UserInfo:GetUsers:No user or group name found, exit function");

                    return UsersTable.Clone();
                }


                // A fast key from the raw arguments, checked before any name resolution.
                // CreateSpecialGroups is not part of it, so a cache hit skips the
                // IsSpecialGroupRequired update.
                var CacheKey = (VirtualNameOrNumber + FilterType + FilterExpression + AdditionalFilterExpression + FilterColumns + SortExpression + SkipUserObjects + PlugIn).GetHashCode().ToString(System.Globalization.CultureInfo.InvariantCulture);

                UsersView = (DataTable)UserInfo.UsersCache.Get(CacheKey, null);

                if (UsersView == null)
                {
                    var GroupMembers = new ListEx<string>();
                    var IsSpecialGroup = PlugInInterface.Enums.GroupType.Normal;
                    var Filter = string.Empty;
                    var Sorter = string.Empty;
                    var GroupMemberChanged = false;

                    // A caller-supplied FilterExpression skips resolution entirely, leaving
                    // GroupMembers empty and bypassing the no-members check further down.
                    if (FilterExpression == string.Empty)
                    {
                        switch (FilterType)
                        {
                            case PlugInInterface.Enums.FilterType.User:

                                // ContainsUserName accepts both the plug-in-suffixed and the raw
                                // name, and the filter uses the suffixed form from GetUserName.
                                if (UserInfo.ContainsUserName(VirtualNameOrNumber, PlugIn))
                                {
                                    GroupMembers.Add(UserInfo.GetUserName(VirtualNameOrNumber, PlugIn));

                                    Filter = "Name = '" + UserInfo.GetUserName(VirtualNameOrNumber, PlugIn).Escape() + "'";
                                }
                                else
                                {
                                    string UserName;

                                    // Fallback: treat the input as a user ID and switch to the
                                    // user name it maps to.
                                    if (UserInfo.TryGetUserNameFromUserID(VirtualNameOrNumber, out UserName))
                                    {
                                        VirtualNameOrNumber = UserName;

                                        GroupMembers.Add(VirtualNameOrNumber);

                                        Filter = "Name = '" + UserName.Escape() + "'";
                                    }
                                    else
                                    {
                                        Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::UserInfo:GetUsers:User name or id not found", VirtualNameOrNumber);

                                        return UsersTable.Clone();
                                    }
                                }

                                break;
                            // Resolution order for these three types is user name, group name,
                            // user number, group number. Only Number then creates an entry for an
                            // unknown value, and the other types end with an empty filter and no
                            // members.
                            case PlugInInterface.Enums.FilterType.UserOrGroup:
                            case PlugInInterface.Enums.FilterType.Number:
                            case PlugInInterface.Enums.FilterType.Auto:

                                if (UserInfo.ContainsUserName(VirtualNameOrNumber, PlugIn))
                                {
                                    GroupMembers.Add(UserInfo.GetUserName(VirtualNameOrNumber, PlugIn));

                                    Filter = "Name = '" + UserInfo.GetUserName(VirtualNameOrNumber, PlugIn).Escape() + "'";
                                }
                                else if (GroupInfo.ContainsGroupName(VirtualNameOrNumber, PlugIn))
                                {
                                    // The group type is read from the name as given, before
                                    // GetGroupBaseName strips any plug-in suffix and
                                    // GetEveryOneGroup maps the base name.
                                    IsSpecialGroup = GroupInfo.GetGroupType(VirtualNameOrNumber);

                                    VirtualNameOrNumber = GroupInfo.GetGroupBaseName(VirtualNameOrNumber, PlugIn);

                                    VirtualNameOrNumber = GroupInfo.GetEveryOneGroup(VirtualNameOrNumber);

                                    // GroupMemberChanged is filled here and later stored in the
                                    // view's "Mixed" property.
                                    GroupMembers = (ListEx<string>)GroupInfo.GetGroupProperty(VirtualNameOrNumber, IsSpecialGroup, "Members", new ListEx<string>(), out GroupMemberChanged, true, PlugIn);

                                    // Each member is escaped and quoted, e.g. members Anna and Ben
                                    // give "'Anna', 'Ben'" and then "Name IN ('Anna', 'Ben')". An
                                    // empty member list leaves Filter empty.
                                    Filter = string.Join(", ", GroupMembers.Select((Name) => "'" + Name.Escape() + "'")).Trim();

                                    Filter = string.IsNullOrEmpty(Filter) ? string.Empty : "Name IN (" + Filter + ")";

                                    // Marks the resolved group so its special variant is required,
                                    // only when the caller asks for it.
                                    if (CreateSpecialGroups) GroupInfo.SetGroupProperty(VirtualNameOrNumber, "IsSpecialGroupRequired", true, true, PlugIn);
                                }
                                else if (UserInfo.TryGetUserNameFromUserNumber(VirtualNameOrNumber, out var MatchedUserName, PlugInInterface.Enums.TriState.Intermediate, PlugIn))
                                {
                                    VirtualNameOrNumber = MatchedUserName;

                                    GroupMembers.Add(VirtualNameOrNumber);

                                    Filter = "Name = '" + MatchedUserName.Escape() + "'";
                                }
                                else if (GroupInfo.TryGetGroupNameFromGroupNumber(VirtualNameOrNumber, out var MatchedGroupName, PlugIn))
                                {
                                    // Same group handling as the name branch, starting from the
                                    // group name matched by number.
                                    IsSpecialGroup = GroupInfo.GetGroupType(MatchedGroupName);

                                    VirtualNameOrNumber = GroupInfo.GetGroupBaseName(MatchedGroupName, PlugIn);

                                    VirtualNameOrNumber = GroupInfo.GetEveryOneGroup(VirtualNameOrNumber);

                                    GroupMembers = (ListEx<string>)GroupInfo.GetGroupProperty(VirtualNameOrNumber, IsSpecialGroup, "Members", new ListEx<string>(), out GroupMemberChanged, true, PlugIn);

                                    Filter = string.Join(", ", GroupMembers.Select((Name) => "'" + Name.Escape() + "'")).Trim();

                                    Filter = string.IsNullOrEmpty(Filter) ? string.Empty : "Name IN (" + Filter + ")";

                                    if (CreateSpecialGroups) GroupInfo.SetGroupProperty(VirtualNameOrNumber, "IsSpecialGroupRequired", true, true, PlugIn);
                                }
                                else if (FilterType == PlugInInterface.Enums.FilterType.Number)
                                {
                                    // An unknown number is registered as a volatile user named
                                    // after the number itself, with that number as its internal
                                    // number.
                                    Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::UserInfo:GetUsers:Number or name not found, create entry", VirtualNameOrNumber);

                                    UserInfo.SetUserProperty(VirtualNameOrNumber, "VirtualName", "External Destination", true, PlugIn);
                                    UserInfo.SetUserProperty(VirtualNameOrNumber, "IsVolatile", true, true, PlugIn);
                                    UserInfo.SetUserProperty(VirtualNameOrNumber, "InternalNumber", VirtualNameOrNumber, true, PlugIn);

                                    GroupMembers.Add(VirtualNameOrNumber);

                                    Filter = "Name = '" + VirtualNameOrNumber.Escape() + "'";
                                }
                                else Filter = string.Empty;

                                break;
                            case PlugInInterface.Enums.FilterType.Custom:

                                // An empty placeholder keeps GroupMembers non-empty so a Custom
                                // query passes the no-members check below.
                                GroupMembers.Add(string.Empty);

                                Filter = FilterExpression;

                                break;
                            default:

                                // The remaining filter types select a variant of the group rather
                                // than a single user, e.g. LoggedOff reads the LoggedOff member
                                // list, Sorted reads SortedGlobal.
                                switch (FilterType)
                                {
                                    case PlugInInterface.Enums.FilterType.None:

                                        IsSpecialGroup = PlugInInterface.Enums.GroupType.Normal;

                                        break;
                                    case PlugInInterface.Enums.FilterType.LoggedOn:

                                        IsSpecialGroup = PlugInInterface.Enums.GroupType.Normal;

                                        break;
                                    case PlugInInterface.Enums.FilterType.LoggedOff:

                                        IsSpecialGroup = PlugInInterface.Enums.GroupType.LoggedOff;

                                        break;
                                    case PlugInInterface.Enums.FilterType.LoggedOnAndOff:

                                        IsSpecialGroup = PlugInInterface.Enums.GroupType.Sorted;

                                        break;
                                    case PlugInInterface.Enums.FilterType.Sorted:

                                        IsSpecialGroup = PlugInInterface.Enums.GroupType.SortedGlobal;

                                        break;
                                    case PlugInInterface.Enums.FilterType.LogonControl:

                                        IsSpecialGroup = PlugInInterface.Enums.GroupType.LogonControl;

                                        break;
                                    case PlugInInterface.Enums.FilterType.Supervisor:

                                        IsSpecialGroup = PlugInInterface.Enums.GroupType.Supervisor;

                                        break;
                                    case PlugInInterface.Enums.FilterType.ViewOnly:

                                        IsSpecialGroup = PlugInInterface.Enums.GroupType.ViewOnly;

                                        break;
                                    case PlugInInterface.Enums.FilterType.ViewRestricted:

                                        IsSpecialGroup = PlugInInterface.Enums.GroupType.ViewRestricted;

                                        break;
                                    default:

                                        IsSpecialGroup = PlugInInterface.Enums.GroupType.Normal;

                                        break;
                                }

                                VirtualNameOrNumber = GroupInfo.GetGroupBaseName(VirtualNameOrNumber, PlugIn);

                                VirtualNameOrNumber = GroupInfo.GetEveryOneGroup(VirtualNameOrNumber);

                                // Unlike the UserOrGroup branch, these types require an existing
                                // group and return an empty clone otherwise.
                                if (!GroupInfo.ContainsGroupName(VirtualNameOrNumber, PlugIn))
                                {
                                    Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::UserInfo:GetUsers:Group not found", VirtualNameOrNumber);

                                    return UsersTable.Clone();
                                }

                                GroupMembers = (ListEx<string>)GroupInfo.GetGroupProperty(VirtualNameOrNumber, IsSpecialGroup, "Members", new ListEx<string>(), out GroupMemberChanged, true, PlugIn);

                                Filter = string.Join(", ", GroupMembers.Select((Name) => "'" + Name.Escape() + "'")).Trim();

                                Filter = string.IsNullOrEmpty(Filter) ? string.Empty : "Name IN (" + Filter + ")";

                                if (CreateSpecialGroups) GroupInfo.SetGroupProperty(VirtualNameOrNumber, "IsSpecialGroupRequired", true, true, PlugIn);

                                break;
                        }

                        // Reached only for resolved queries, e.g. an unknown UserOrGroup name or a
                        // group with no members returns an empty clone here.
                        if (GroupMembers.Count == 0)
                        {
                            Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::UserInfo:GetUsers:No members found", VirtualNameOrNumber);

                            return UsersTable.Clone();
                        }
                    }
                    else Filter = FilterExpression;

                    // The extra expression is ANDed with the resolved filter, e.g. filter F and
                    // extra A give "(F) And (A)".
                    if (AdditionalFilterExpression != string.Empty) Filter = "(" + Filter + ") And (" + AdditionalFilterExpression + ")";

                    Sorter = SortExpression == string.Empty ? "Name ASC" : SortExpression;

                    // LINQ is used only when the caller passed no filter, extra filter or sort
                    // expression and the group is not SortedGlobal. In that case, membership in
                    // GroupMembers replaces the DataTable filter text.
                    UseLINQ = new bool[]
                    {
                      FilterExpression == string.Empty,
                      AdditionalFilterExpression == string.Empty,
                      SortExpression == string.Empty,
                      !(IsSpecialGroup == PlugInInterface.Enums.GroupType.SortedGlobal)
                    }.All(p => p == true);

                    Trace.Tracing.Default.LogVerbose("QueueController::UserInfo:GetUsers:Filter:{0} Sorter:{1} LINQ:{2}", Filter, Sorter, UseLINQ);

                    // A second key built from the resolved filter, so different inputs that
                    // resolve to the same members and options share one view. For example, a user
                    // name and that user's ID both give "Name = 'Anna'".
                    var UpdateKey = Filter + FilterColumns + Sorter + SkipUserObjects + UseLINQ + PlugIn;

                    // One lock per UpdateKey. GetOrAdd keeps any lock already registered, and the
                    // newly constructed one is then unused.
                    var LockUserQueriesCacheEntry = new KeyValuePair<ReaderWriterLockSlim, string>(UserInfo.LockUserQueriesCache.GetOrAdd(UpdateKey, new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion)), UpdateKey);

                    // Callers building the same view are serialized, and a waiting caller finds
                    // the finished view in the cache on the next line instead of building it
                    // again.
                    using (new SharedExtensions.Lock(LockUserQueriesCacheEntry, SharedExtensions.LockType.Writer, true))
                    {
                        UsersView = (DataTable)UsersCache.Get(UpdateKey, null);

                        if (UsersView == null)
                        {
                            IsCached = false;

                            // Reader lock on LockUsers while UsersTable and its name helper are
                            // read.
                            using (new SharedExtensions.Lock(UserInfo.LockUsers, SharedExtensions.LockType.Reader, true))
                            {
                                if (UseLINQ)
                                {
                                    // Keeps rows whose Name is in the member list, ordered by
                                    // Name, matching the default "Name ASC" sort used on the other
                                    // path.
                                    var query = UsersTable.AsEnumerable().Where((Row) => GroupMembers.Contains(Row.Field<string>("Name"))).OrderBy((Row) => Row.Field<string>("Name"));
                                    // An empty result becomes a schema-only clone rather than
                                    // going through ToDataTable.
                                    UsersView = query.Count() != 0 ? query.ToDataTable(UsersTable) : UsersTable.Clone();
                                }
                                else
                                {
                                    if (IsSpecialGroup == PlugInInterface.Enums.GroupType.SortedGlobal)
                                    {
                                        DataRow User = null;
                                        // Keeps the member list's own order instead of sorting by
                                        // name, and drops members absent from
                                        // UsersTableNameHelper. This relies on deferred execution:
                                        // for each member, Where fills User and Select reads it
                                        // immediately after.
                                        UsersView = GroupMembers.Where((GroupMember) => UsersTableNameHelper.TryGetValue(GroupMember, out User)).Select((GroupMember) => User).ToDataTable(UsersTable);
                                    }
                                    else
                                    {
                                        // DataTable.Select parses Filter as a column expression,
                                        // and a malformed caller expression throws
                                        // EvaluateException, handled below.
                                        UsersView = UsersTable.Select(Filter, Sorter).ToDataTable(UsersTable);
                                    }
                                }

                                // Column names may be separated by '|' or ',', e.g.
                                // "Name|InternalNumber" keeps those two columns. distinct=false
                                // keeps every row.
                                if (!string.IsNullOrEmpty(FilterColumns)) UsersView = new DataView(UsersView).ToTable(false, FilterColumns.Split(new char[] { '|', ',' }, StringSplitOptions.RemoveEmptyEntries));
                            }

                            // Drops the object-valued columns when present, and leaves the table
                            // unchanged for columns it doesn't have.
                            if (SkipUserObjects)
                            {
                                if (UsersView.Columns.Contains("Image")) UsersView.Columns.Remove("Image");
                                if (UsersView.Columns.Contains("Devices")) UsersView.Columns.Remove("Devices");
                                if (UsersView.Columns.Contains("Object")) UsersView.Columns.Remove("Object");
                            }

                            UsersView.ExtendedProperties["Mixed"] = GroupMemberChanged;

                            // The same DataTable instance is stored under both keys with one
                            // expiry and returned to later callers until it expires.
                            UserInfo.UsersCache.Add(UpdateKey, UsersView, DateTime.Now.AddSeconds(Globals.RefreshPageTimeout));

                            UserInfo.UsersCache.Add(CacheKey, UsersView, DateTime.Now.AddSeconds(Globals.RefreshPageTimeout));
                        }
                    }

                    // Removes the per-query lock once the view is cached, so the lock map does not
                    // keep an entry for every query ever run.
                    UserInfo.LockUserQueriesCache.TryRemove(UpdateKey, out ReaderWriterLockSlim Dummy);
                }
            }
            catch (EvaluateException exc)
            {
                Trace.Tracing.Default.LogText(Gurock.SmartInspect.Level.Message, "QueueController::UserInfo:GetUsers:Error getting information from table", exc.Message);
            }
            catch (Exception exc)
            {
                Trace.TracingExtensionMethods.TryLogException(Trace.Tracing.Default, "QueueController::UserInfo:GetUsers", exc);
            }
            finally
            {
                // The label combines both flags, e.g. a cached view built without LINQ is logged
                // as "(cached)" and a new LINQ view as "(LINQ)".
                if (UsersView != null) Trace.Tracing.Default.LogDataTable(Gurock.SmartInspect.Level.Verbose, "QueueController::UserInfo:GetUsers:Users " + (IsCached ? (UseLINQ ? "(cached with LINQ)" : "(cached)") : (UseLINQ ? "(LINQ)" : "")), UsersView);
                Trace.Tracing.Default.LeaveThreadEx(Gurock.SmartInspect.Level.Verbose, "QueueController::UserInfo:GetUsers");
            }

            return UsersView ?? UsersTable.Clone();
        }

        /// <summary>
        /// Reads the stored "Object" property with null as default, and passes Lock through to
        /// GetUserProperty.
        /// </summary>
        public static bool TryGetUserObject(string UserName, out UserEntry UserObject, bool Lock = true)
        {
            UserObject = (UserEntry)GetUserProperty(UserName, "Object", null, Lock);

            return UserObject != null;
        }

        /// <summary>
        /// Tries the plug-in-qualified name first, then treats the raw input as a mail address.
        /// </summary>
        static bool TryGetUser(string VirtualName, out DataRow User, PlugInInterface.Definitions.PlugInEntry PlugIn = null)
        {
            return UsersTableNameHelper.TryGetValue(GetUserName(VirtualName, PlugIn), out User) || UsersTableMailAddressHelper.TryGetValue(VirtualName, out User);
        }

        public static string GetUserBaseName(string UserName, PlugInInterface.Definitions.PlugInEntry PlugIn = null)
        {
            // With no plug-in, any "_{GUID}" suffix is stripped and the name before it is kept.
            // With a plug-in, only that plug-in's own "_{GUID}" suffix is removed. For example,
            // "Anna_{…}" with a matching plug-in becomes "Anna".
            return PlugInInterface.Definitions.PlugInEntry.IsNullOrDefault(PlugIn) ? System.Text.RegularExpressions.Regex.Replace(UserName, "_{\\b[A-F0-9]{8}(?:-[A-F0-9]{4}){3}-[A-F0-9]{12}\\b}", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase) : UserName.Replace("_" + PlugIn?.Identifier.ToString("B"), string.Empty);
        }

        /// <summary>
        /// Inverse of GetUserBaseName: with a plug-in, "Anna" becomes "Anna_" followed by the
        /// plug-in GUID in braces ("B" format), and without one the name is unchanged.
        /// </summary>
        public static string GetUserName(string VirtualName, PlugInInterface.Definitions.PlugInEntry PlugIn = null)
        {
            return PlugInInterface.Definitions.PlugInEntry.IsNullOrDefault(PlugIn) ? VirtualName : VirtualName + "_" + PlugIn?.Identifier.ToString("B");
        }

        /// <summary>
        /// The identifier is appended as given, so it must already be in braced form to produce the
        /// same key as the plug-in overload. An empty identifier or Guid.Empty leaves the name
        /// unchanged.
        /// </summary>
        public static string GetUserName(string VirtualName, string VirtualIdentifier)
        {
            return string.IsNullOrEmpty(VirtualIdentifier) || (VirtualIdentifier == Guid.Empty.ToString("B")) ? VirtualName : VirtualName + "_" + VirtualIdentifier;
        }

        public static bool ContainsUserName(string VirtualName, PlugInInterface.Definitions.PlugInEntry PlugIn = null)
        {
            // Accepts either the suffixed name or the raw name as a key.
            return UserInfo.UserNameToUserID.ContainsKey(GetUserName(VirtualName, PlugIn)) || UserInfo.UserNameToUserID.ContainsKey(VirtualName);
        }

        public static bool ContainsUserName(string VirtualName, string VirtualIdentifier)
        {
            return UserInfo.UserNameToUserID.ContainsKey(GetUserName(VirtualName, VirtualIdentifier)) || UserInfo.UserNameToUserID.ContainsKey(VirtualName);
        }

        public static bool ContainsUserID(string UserID)
        {
            return UserIDToUserName.ContainsKey(UserID);
        }

        public static bool ContainsUserInternalNumber(string UserNumber)
        {
            // Matches either an internal or an alternative number.
            return UserInternalNumberToUserName.ContainsKey(UserNumber) || UserAlternativeNumberToUserName.ContainsKey(UserNumber);
        }

        public static bool ContainsUserPublicNumber(string UserNumber)
        {
            // The check uses the external-number map.
            return UserInfo.UserExternalNumberToUserName.ContainsKey(UserNumber);
        }


        public static bool TryGetUserNameFromUserID(string UserID, out string UserName)
        {
            return UserInfo.UserIDToUserName.TryGetValue(UserID, out UserName);
        }


        /// <summary>
        /// Each PBX plug-in from GetAllPbxPlugIns is tried in reverse order, and the number is
        /// normalized per plug-in with NumberInfo.GetNumber before lookup. The first map hit wins,
        /// in the order external, public, internal, alternative. If none match, UserName holds
        /// whatever the last failed TryGetValue set, or stays empty when there are no plug-ins.
        /// </summary>
        public static bool TryGetUserNameFromUserNumber(string UserNumber, out string UserName, PlugInInterface.Enums.TriState IsExternalCall = PlugInInterface.Enums.TriState.Intermediate, PlugInInterface.Definitions.PlugInEntry PlugIn = null)
        {
            UserName = string.Empty;

            foreach (var PlugInInfo in (PriviTro.ExternalDevicesInterop.PlugInInfo.GetAllPbxPlugIns(PlugIn)).Reverse())
            {
                // External numbers are searched only when IsExternalCall is True or Intermediate.
                if (IsExternalCall.IsOneOf(PlugInInterface.Enums.TriState.True, PlugInInterface.Enums.TriState.Intermediate)) if (UserInfo.UserExternalNumberToUserName.TryGetValue(NumberInfo.GetNumber(UserNumber, PlugInInfo.Value, false), out UserName)) return true;
                // Public numbers are searched only when IsExternalCall is False or Intermediate,
                // while internal and alternative numbers are always searched.
                if (IsExternalCall.IsOneOf(PlugInInterface.Enums.TriState.False, PlugInInterface.Enums.TriState.Intermediate)) if (UserInfo.UserPublicNumberToUserName.TryGetValue(NumberInfo.GetNumber(UserNumber, PlugInInfo.Value, false), out UserName)) return true;
                if (UserInfo.UserInternalNumberToUserName.TryGetValue(NumberInfo.GetNumber(UserNumber, PlugInInfo.Value, false), out UserName)) return true;
                if (UserInfo.UserAlternativeNumberToUserName.TryGetValue(NumberInfo.GetNumber(UserNumber, PlugInInfo.Value, false), out UserName)) return true;
            }


            return false;
        }

        public static bool TryGetUserIDFromUserName(string VirtualName, out string UserID, PlugInInterface.Definitions.PlugInEntry PlugIn = null)
        {
            return UserInfo.UserNameToUserID.TryGetValue(GetUserName(VirtualName, PlugIn), out UserID);
        }

        public static bool TryGetUserNumberFromUserName(string VirtualName, out string InternalNumber, out string AlternativeNumber, PlugInInterface.Definitions.PlugInEntry PlugIn = null)
        {
            bool Dummy1 = UserInfo.UserNameToUserInternalNumber.TryGetValue(GetUserName(VirtualName, PlugIn), out InternalNumber);
            bool Dummy2 = UserInfo.UserNameToUserAlternativeNumber.TryGetValue(GetUserName(VirtualName, PlugIn), out AlternativeNumber);

            // Succeeds directly only when both internal and alternative numbers exist. If only one
            // is found, it is overwritten by the fallback below.
            if (Dummy1 && Dummy2) return true;
            //fallback: may be external user, then they don't have internal numbers, use external numbers instead:
            var Dummy3 = UserInfo.UserNameToUserExternalNumber.TryGetValue(GetUserName(VirtualName, PlugIn), out InternalNumber);

            // Both outputs then carry the external number, e.g. a user with only external number N
            // yields N for both, and returns false with nothing found.
            AlternativeNumber = InternalNumber;

            return Dummy3;
        }

        public static bool TryGetUserInternalNumbersFromUserName(string VirtualName, out ListEx<string> InternalNumbers, PlugInInterface.Definitions.PlugInEntry PlugIn = null)
        {
            return UserInfo.UserNameToUserInternalNumbers.TryGetValue(GetUserName(VirtualName, PlugIn), out InternalNumbers);
        }

        /// <summary>
        /// Each GetAll method returns a copy, so callers can enumerate or change it without
        /// touching the shared maps.
        /// </summary>
        public static ListEx<string> GetAllUserNames()
        {
            return new ListEx<string>(UserInfo.UserNameToUserID.Keys);
        }
        public static Dictionary<string, PlugInInterface.Definitions.PlugInEntry> GetAllUserNamesAndPlugIns()
        {
            return new Dictionary<string, PlugInInterface.Definitions.PlugInEntry>(UserInfo.UserNameToPlugIn);
        }

        public static Dictionary<string, string> GetAllUserNamesAndIDs()
        {
            return new Dictionary<string, string>(UserInfo.UserNameToUserID);
        }

        public static void GetUserChangeLogDescription(Dictionary<string, string> Query, out string ChangedFrom, out string ChangedBy)
        {
            if (!((Query != null) && Query.TryGetValue("ClientIPAddress", out ChangedBy)) || string.IsNullOrEmpty(ChangedBy)) ChangedBy = "0.0.0.0";
            if (!((Query != null) && Query.TryGetValue("ClientUserName", out ChangedFrom)) || string.IsNullOrEmpty(ChangedFrom)) ChangedFrom = "unknown";
        }
    }
}
