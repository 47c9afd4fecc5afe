/*
 * Renders the member list of one call-queue group for a page tag, either as JSON or as an HTML
 * table showing each member's status, actions and post-processing timers. The tag name selects a
 * FilterType, the regex match supplies the group, and keys in Query choose columns, hidden parts
 * and defaults; the result is written back into Query under the tag itself. In JSON mode the
 * method stops after serializing headers, extended properties or users from UserInfo. In HTML mode
 * it sizes the header spans from the hide flags and renders the header through HtmlBuilder. It
 * then walks the user rows from UserInfo.GetUsers, derives colors, status text and action links
 * for each row, and stores the built HTML. Some per-row decisions, such as enabling the move
 * arrows and the background class of the whole list, depend on counters and flags carried across
 * loop iterations.
 */
namespace PriviTro
{
    using EmbeddedResources;
    using ExternalDevicesInterop;
    using Extensions;
    using Gurock.SmartInspect;
    using PlugInInterface.Definitions;
    using PlugInInterface.Enums;
    using SharedExtensions;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Web.UI;
    using System.Windows.Forms;
    using Trace;

    public static partial class HtmlParser
    {

        /// <summary>
        /// Fills Query[Tagging] with the member list for the group named by the match's Filter
        /// group. Query is both input and output. It must hold IsJSON, and in JSON mode also
        /// Callback and ResultType, because those are read with the indexer, which throws
        /// KeyNotFoundException when a key is absent. ParametersQuery is trimmed and handed to
        /// BuildParameters. When ReturnHeaders is true, a JSON request returns column headers
        /// instead of users.
        /// </summary>
        private static void QueueMembersLoggedOnOffList(Match SingleMatch, string Tagging, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery, bool ReturnHeaders = false)
        {
            // Paired with LeaveThreadEx in the finally block at the end, so the trace scope is
            // closed on every exit path, including the early returns and rethrown exceptions.
            Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:QueueMembersLoggedOnOffList");

            try
            {
                try
                {
                    string OwnName;

                    // The full Query is logged at Verbose level before any of it is read, so the
                    // trace shows the inputs even when a later indexer lookup throws.
                    Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:QueueMembersLoggedOnOffList:Query", Query);

                    // LoggedOnAndOff is the fallback when Tagging matches none of the prefixes
                    // below.
                    FilterType FilterRule = FilterType.LoggedOnAndOff;

                    // Prefix matching lets a tag carry a suffix, so
                    // "QueueMembersLoggedOnList:Sales" still yields LoggedOn. None of the listed
                    // prefixes is a prefix of another, so the order of the tests does not change
                    // the result. QueueMembersList is an alias for LoggedOnAndOff.
                    if (Tagging.StartsWith("QueueMembersLoggedOnList", StringComparison.OrdinalIgnoreCase))
                        FilterRule = FilterType.LoggedOn;
                    else if (Tagging.StartsWith("QueueMembersLoggedOffList", StringComparison.OrdinalIgnoreCase))
                        FilterRule = FilterType.LoggedOff;
                    else if (Tagging.StartsWith("QueueMembersLoggedOnOffList", StringComparison.OrdinalIgnoreCase))
                        FilterRule = FilterType.LoggedOnAndOff;
                    else if (Tagging.StartsWith("QueueMembersLoggedOnOwnList", StringComparison.OrdinalIgnoreCase))
                        FilterRule = FilterType.LoggedOnAndOwn;
                    else if (Tagging.StartsWith("QueueMembersLoggedOnOffSortedList", StringComparison.OrdinalIgnoreCase))
                        FilterRule = FilterType.Sorted;
                    else if (Tagging.StartsWith("QueueMembersCustomList", StringComparison.OrdinalIgnoreCase))
                        FilterRule = FilterType.Custom;
                    else if (Tagging.StartsWith("QueueMembersList", StringComparison.OrdinalIgnoreCase))
                        FilterRule = FilterType.LoggedOnAndOff;

                    Tracing.HtmlParser.LogValue(Level.Message, "QueueController::HtmlParser:QueueMembersLoggedOnOffList:FilterType", FilterRule);

                    // FilterValue keeps the raw text of the regex group. The per-group Min, Max
                    // and Logging keys further down are looked up with this raw value, not with
                    // the cleaned GroupName.
                    var FilterValue = SingleMatch.Groups["Filter"].Value;
                    var GroupName = FilterValue;
                    // The raw value passes through GetGroupBaseName and then GetEveryOneGroup; the
                    // output of the first is the input of the second.
                    GroupName = GroupInfo.GetGroupBaseName(GroupName);
                    GroupName = GroupInfo.GetEveryOneGroup(GroupName);
                    // Removes an underscore followed by a braced GUID, matched case-insensitively,
                    // wherever it occurs. For example,
                    // "Support_{0A1B2C3D-1111-2222-3333-444455556666}" becomes "Support". A GUID
                    // without the leading underscore or without braces is left in place.
                    GroupName = Regex.Replace(GroupName, @"_{\b[A-F0-9]{8}(?:-[A-F0-9]{4}){3}-[A-F0-9]{12}\b}", string.Empty, RegexOptions.IgnoreCase);
                    Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:QueueMembersLoggedOnOffList:FilterValue", GroupName);

                    var SuppressObject = false;

                    // The four values that shape the query default to empty strings, so the
                    // UserInfo calls always receive non-null filter, column and sorter arguments.
                    if (!Query.TryGetValue("QueueMembersFilter", out string QueueMembersFilter))
                        QueueMembersFilter = string.Empty;

                    if (!Query.TryGetValue("QueueMembersColumns", out string QueueMembersColumns))
                        QueueMembersColumns = string.Empty;

                    if (!Query.TryGetValue("QueueMembersAdditionalFilter", out string QueueMembersAdditionalFilter))
                        QueueMembersAdditionalFilter = string.Empty;

                    if (!Query.TryGetValue("QueueMembersSorter", out string QueueMembersSorter))
                        QueueMembersSorter = string.Empty;

                    // SuppressObject is true only for the exact value "1"; any other value,
                    // including "true", leaves it false. Only the extended-properties JSON branch
                    // uses it.
                    if (Query.ContainsKey("SuppressObject"))
                        SuppressObject = Query["SuppressObject"] == "1";

                    // MembersAutoLogon is rewritten before any UserInfo call, so both the JSON and
                    // the HTML paths see MembersLogonControl instead. Replace works on substrings,
                    // so "Name,MembersAutoLogon" becomes "Name,MembersLogonControl".
                    QueueMembersColumns = QueueMembersColumns.Replace("MembersAutoLogon", "MembersLogonControl");

                    // The JSON branches are tried in this order: the ReturnHeaders argument, the
                    // ReturnHeaders query key, ReturnExtendedProperties, and then a plain user
                    // list when neither key is present. The two header calls differ only in their
                    // last flag. Users are serialized only when BaseMode is at least Standard or
                    // one of the listed modules is licensed; otherwise BaseMode itself is
                    // serialized. If either key is present with a value other than "1", no branch
                    // applies and Query[Tagging] keeps its previous value.
                    if (Query["IsJSON"] == "1" && ReturnHeaders)
                        Query[Tagging] = UserInfo.GetHeaders(GroupName, FilterRule, QueueMembersFilter, QueueMembersAdditionalFilter, QueueMembersColumns, QueueMembersSorter, true, true, true).ToJSON(Query["Callback"], Query["ResultType"]);
                    else if(Query["IsJSON"] == "1" && Query.ContainsKey("ReturnHeaders") && Query["ReturnHeaders"] == "1")
                        Query[Tagging] = UserInfo.GetHeaders(GroupName, FilterRule, QueueMembersFilter, QueueMembersAdditionalFilter, QueueMembersColumns, QueueMembersSorter, true, true, false).ToJSON(Query["Callback"], Query["ResultType"]);
                    else if (Query["IsJSON"] == "1" && Query.ContainsKey("ReturnExtendedProperties") && Query["ReturnExtendedProperties"] == "1")
                        Query[Tagging] = UserInfo.GetExtendedProperties(QueueMembersColumns, SuppressObject).ToJSON(Query["Callback"], Query["ResultType"]);
                    else if(Query["IsJSON"] == "1" && !Query.ContainsKey("ReturnHeaders") && !Query.ContainsKey("ReturnExtendedProperties"))
                        Query[Tagging] = LicenseInfo.BaseMode >= LicenseType.Standard || LicenseInfo.IsAdminCenterModuleLicensed || LicenseInfo.IsConferenceModuleLicensed || LicenseInfo.IsOperatorBoardModuleLicensed || LicenseInfo.IsSkillMatrixModuleLicensed || LicenseInfo.IsPlugInsModuleLicensed ? UserInfo.GetUsers(GroupName, FilterRule, QueueMembersFilter, QueueMembersAdditionalFilter, QueueMembersColumns, QueueMembersSorter, true, true).ToJSON(Query["Callback"], Query["ResultType"]) : LicenseInfo.BaseMode.ToJSON(Query["Callback"], Query["ResultType"]);

                    // Every JSON request ends here, whichever branch ran above, so none of the
                    // HTML defaults below are read in JSON mode.
                    if (Query["IsJSON"] == "1")
                        return;

                    // Builder collects the header and body cells. Its HTML is copied into
                    // Query[Tagging] only at the end, after Render.
                    var Builder = new HtmlBuilder();
                    // Holds the cached content of the custom post-processing file when one is
                    // configured and accepted below. When it is non-null, the pause cell becomes a
                    // drop-down and this value is cast to string[] there, so the cached content
                    // must be a string array.
                    object BuilderArray = null;

                    // TableName labels the first header and the name cells; it falls back to the
                    // cleaned group name.
                    if (!Query.TryGetValue("TableName", out string TableName))
                        TableName = GroupName;

                    // The Member* switches are compared later as exact strings such as "1" and
                    // "0", so other spellings like "true" match neither. By default, the call
                    // link, the own-only filters, the ready time and state-without-text are off,
                    // while redirection info, free-status info and linking the redirection info
                    // are on.
                    if (!Query.TryGetValue("MemberAddCallToLink", out string MemberAddCallToLink))
                        MemberAddCallToLink = "0";

                    if (!Query.TryGetValue("MemberAddFreeStatusText", out string MemberAddFreeStatusText))
                        MemberAddFreeStatusText = "0";

                    if (!Query.TryGetValue("MemberAddCallToLinkToRedirectionInfo", out string MemberAddCallToLinkToRedirectionInfo))
                        MemberAddCallToLinkToRedirectionInfo = "1";

                    if (!Query.TryGetValue("MemberShowRedirectionInfo", out string MemberShowRedirectionInfo))
                        MemberShowRedirectionInfo = "1";

                    if (!Query.TryGetValue("MemberShowFreeStatusTextInfo", out string MemberShowFreeStatusTextInfo))
                        MemberShowFreeStatusTextInfo = "1";

                    if (!Query.TryGetValue("MemberShowOwnUserOnly", out string MemberShowOwnUserOnly))
                        MemberShowOwnUserOnly = "0";

                    if (!Query.TryGetValue("MemberShowOwnGroupsOnly", out string MemberShowOwnGroupsOnly))
                        MemberShowOwnGroupsOnly = "0";

                    if (!Query.TryGetValue("MemberShowOwnActionOnly", out string MemberShowOwnActionOnly))
                        MemberShowOwnActionOnly = "0";

                    if (!Query.TryGetValue("MemberShowOwnStatusOnly", out string MemberShowOwnStatusOnly))
                        MemberShowOwnStatusOnly = "0";

                    if (!Query.TryGetValue("MemberShowReadyTime", out string MemberShowReadyTime))
                        MemberShowReadyTime = "0";

                    if (!Query.TryGetValue("MemberStateNoText", out string MemberStateNoText))
                        MemberStateNoText = "0";

                    // Sets the format of the post-processing time cell. "Offset" shows the time
                    // remaining and "Absolute" shows the stop time; any other value shows "-" for
                    // rows that reach that branch.
                    if (!Query.TryGetValue("MemberPostProcessingFormat", out string MemberPostProcessingFormat))
                        MemberPostProcessingFormat = "Offset";

                    // This value is passed unchanged in the add-time and clear-time action URLs;
                    // the default is the string "60", not a parsed number.
                    if (!Query.TryGetValue("MemberPostProcessingTime", out string MemberPostProcessingTime))
                        MemberPostProcessingTime = "60";

                    if (!Query.TryGetValue("MemberPostProcessingPersistent", out string MemberPostProcessingPersistent))
                        MemberPostProcessingPersistent = "0";

                    if (!Query.TryGetValue("MemberCustomPostProcessingFile", out string MemberCustomPostProcessingFile))
                        MemberCustomPostProcessingFile = string.Empty;

                    if (!Query.TryGetValue("OwnName", out OwnName))
                        OwnName = string.Empty;

                    // The three per-group keys are built from the raw FilterValue, so a Filter of
                    // "Sales" reads "QueueMembersMin:Sales". A missing Min or Max means "0", which
                    // disables that limit. Logging defaults to "1".
                    if (!Query.TryGetValue("QueueMembersMin:" + FilterValue, out string MinMembers))
                        MinMembers = "0";

                    if (!Query.TryGetValue("QueueMembersMax:" + FilterValue, out string MaxMembers))
                        MaxMembers = "0";

                    if (!Query.TryGetValue("QueueMembersLogging:" + FilterValue, out string Logging))
                        Logging = "1";

                    // Administrative is not interpreted here; it is forwarded as it is in the add
                    // and remove action URLs.
                    if (!Query.TryGetValue("Administrative", out string Administrative))
                        Administrative = "0";

                    // The file name comes from the query and is resolved against Config\Groups
                    // under the application folder. GroupsFolder ends with exactly one separator,
                    // so the StartsWith test below accepts only paths inside that folder; a
                    // sibling such as Config\GroupsOld does not pass. A name like ..\x.txt
                    // resolves outside the folder and leaves BuilderArray null.
                    if (MemberCustomPostProcessingFile != string.Empty)
                    {
                        var GroupsFolder = Path.GetFullPath(Path.Combine(Application.StartupPath, "Config", "Groups")).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                        var CustomPostProcessingPath = Path.GetFullPath(Path.Combine(GroupsFolder, MemberCustomPostProcessingFile));

                        // When the path check fails, nothing is logged or thrown; the list renders
                        // without the drop-down.
                        if (CustomPostProcessingPath.StartsWith(GroupsFolder, StringComparison.OrdinalIgnoreCase))
                            BuilderArray = Globals.GetFileContentFromCache(CustomPostProcessingPath);
                    }

                    // These keys belong to the per-row action URLs built below. They are removed
                    // from ParametersQuery before BuildParameters, so values from the incoming
                    // request are not passed along with it.
                    ParametersQuery.Remove("Action");
                    ParametersQuery.Remove("UserName");
                    ParametersQuery.Remove("GroupName");
                    ParametersQuery.Remove("Logging");
                    ParametersQuery.Remove("MinMembers");
                    ParametersQuery.Remove("MaxMembers");
                    ParametersQuery.Remove("PostProcessingTime");
                    ParametersQuery.Remove("Administrative");

                    BuildParameters(Query, ParametersQuery);

                    // Each span counts the cells its header covers. It starts at zero and grows by
                    // one for every action or time cell that is not hidden, and it must match the
                    // number of cells each row adds under that header.
                    var TableImageColumnSpan = 0;
                    var TableActionColumnSpan = 0;
                    var TableTimeColumnSpan = 0;

                    // Cleared when avatars are shown. The row code then adds two cells under
                    // TableName, the avatar and the name, which is why the image span becomes 2.
                    var AnyIndependentColumnActive = true;

                    var ActionLogonDisabled = false;
                    var ActionMobileExtensionsLogonDisabled = false;
                    var ActionMobileExtensionsStatusDisabled = false;

                    // The move actions start disabled and are enabled only for the Sorted filter.
                    var ActionMoveTopDisabled = true;
                    var ActionMoveUpDisabled = true;
                    var ActionMoveDownDisabled = true;
                    var ActionMoveBottomDisabled = true;

                    var TimeAddDisabled = false;
                    var TimePauseDisabled = false;
                    var TimeResetDisabled = false;
                    var TimeDisabled = false;

                    if (Query.TryGetValue("MemberShowAvatar", out string BuiltinQuery) && BuiltinQuery == "1")
                    {
                        AnyIndependentColumnActive = false;
                        TableImageColumnSpan = 2;
                    }

                    // A hide flag counts only when it is exactly "1". Anything else, including a
                    // missing key, makes the column visible and adds one to the span. With nothing
                    // hidden, the three fixed action columns give a span of 3.
                    if (Query.TryGetValue("QueueMembersListHideActionLogon", out BuiltinQuery) && BuiltinQuery == "1")
                        ActionLogonDisabled = true;
                    else
                        TableActionColumnSpan++;

                    if (Query.TryGetValue("QueueMembersListHideActionMobileExtensionsLogon", out BuiltinQuery) && BuiltinQuery == "1")
                        ActionMobileExtensionsLogonDisabled = true;
                    else
                        TableActionColumnSpan++;

                    if (Query.TryGetValue("QueueMembersListHideActionMobileExtensionsStatus", out BuiltinQuery) && BuiltinQuery == "1")
                        ActionMobileExtensionsStatusDisabled = true;
                    else
                        TableActionColumnSpan++;

                    // For Sorted lists, four move columns are added, so with nothing hidden the
                    // action span becomes 3 + 4 = 7. When MemberShowOwnUserOnly is "1", up and
                    // down are forced off and not counted, giving 3 + 2 = 5.
                    if (FilterRule == FilterType.Sorted)
                    {
                        ActionMoveTopDisabled = false;
                        ActionMoveUpDisabled = false;
                        ActionMoveDownDisabled = false;
                        ActionMoveBottomDisabled = false;

                        if (Query.TryGetValue("QueueMembersListHideActionMoveTop", out BuiltinQuery) && BuiltinQuery == "1")
                            ActionMoveTopDisabled = true;
                        else
                            TableActionColumnSpan++;

                        if (MemberShowOwnUserOnly == "0")
                        {
                            if (Query.TryGetValue("QueueMembersListHideActionMoveUp", out BuiltinQuery) && BuiltinQuery == "1")
                                ActionMoveUpDisabled = true;
                            else
                                TableActionColumnSpan++;

                            if (Query.TryGetValue("QueueMembersListHideActionMoveDown", out BuiltinQuery) && BuiltinQuery == "1")
                                ActionMoveDownDisabled = true;
                            else
                                TableActionColumnSpan++;
                        }
                        else
                        {
                            ActionMoveUpDisabled = true;
                            ActionMoveDownDisabled = true;
                        }

                        if (Query.TryGetValue("QueueMembersListHideActionMoveBottom", out BuiltinQuery) && BuiltinQuery == "1")
                            ActionMoveBottomDisabled = true;
                        else
                            TableActionColumnSpan++;
                    }

                    // The time header covers add, pause, reset and the time display itself; with
                    // nothing hidden, its span is 4.
                    if (Query.TryGetValue("QueueMembersListHideTimeAdd", out BuiltinQuery) && BuiltinQuery == "1")
                        TimeAddDisabled = true;
                    else
                        TableTimeColumnSpan++;

                    if (Query.TryGetValue("QueueMembersListHideTimePause", out BuiltinQuery) && BuiltinQuery == "1")
                        TimePauseDisabled = true;
                    else
                        TableTimeColumnSpan++;

                    if (Query.TryGetValue("QueueMembersListHideTimeReset", out BuiltinQuery) && BuiltinQuery == "1")
                        TimeResetDisabled = true;
                    else
                        TableTimeColumnSpan++;

                    if (Query.TryGetValue("QueueMembersListHideTime", out BuiltinQuery) && BuiltinQuery == "1")
                        TimeDisabled = true;
                    else
                        TableTimeColumnSpan++;

                    // The table name set here follows FilterRule rather than Tagging, so a
                    // QueueMembersList tag is rendered as QueueMembersLoggedOnOffList.
                    if (FilterRule == FilterType.LoggedOnAndOff)
                        Builder.SetTableName("QueueMembersLoggedOnOffList", Query);
                    else if (FilterRule == FilterType.LoggedOn)
                        Builder.SetTableName("QueueMembersLoggedOnList", Query);
                    else if (FilterRule == FilterType.LoggedOff)
                        Builder.SetTableName("QueueMembersLoggedOffList", Query);
                    else if (FilterRule == FilterType.Sorted)
                        Builder.SetTableName("QueueMembersLoggedOnOffSortedList", Query);
                    else if (FilterRule == FilterType.LoggedOnAndOwn)
                        Builder.SetTableName("QueueMembersLoggedOnOwnList", Query);
                    else if (FilterRule == FilterType.Custom)
                        Builder.SetTableName("QueueMembersCustomList", Query);

                    // For the HiddenColumns keys, any value other than "0" hides the header. This
                    // is the reverse of the hide-action flags above, which need exactly "1". The
                    // empty then-branch keeps the condition in its positive form.
                    if (Query.TryGetValue("QueueMembersListHiddenColumns1", out BuiltinQuery) && BuiltinQuery != "0") { }
                    else
                        Builder.AddTableHeader(TableName, TableImageColumnSpan);

                    if (Query.TryGetValue("QueueMembersListHiddenColumns2", out BuiltinQuery) && BuiltinQuery != "0") { }
                    else
                        Builder.AddTableHeader(Language.HeaderNumber);

                    if (Query.TryGetValue("QueueMembersListHiddenColumns3", out BuiltinQuery) && BuiltinQuery != "0") { }
                    else
                        Builder.AddTableHeader(Language.HeaderStatus);

                    // The action and time headers are also skipped when all of their columns are
                    // hidden and the span is zero.
                    if ((Query.TryGetValue("QueueMembersListHiddenColumns4", out BuiltinQuery) && BuiltinQuery != "0") || TableActionColumnSpan == 0) { }
                    else
                        Builder.AddTableHeader(Language.HeaderActions, TableActionColumnSpan);

                    if ((Query.TryGetValue("QueueMembersListHiddenColumns5", out BuiltinQuery) && BuiltinQuery != "0") || TableTimeColumnSpan == 0) { }
                    else
                        Builder.AddTableHeader(Language.HeaderTime, TableTimeColumnSpan);

                    if (Query.TryGetValue("QueueMembersListHiddenColumns6", out BuiltinQuery) && BuiltinQuery != "0") { }
                    else
                        Builder.AddTableHeader(Language.HeaderComment);

                    // When RenderTableHeader returns false, the method returns before anything is
                    // stored in Query[Tagging].
                    if (!Builder.RenderTableHeader(Query, Tagging))
                        return;

                    try
                    {
                        Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:QueueMembersLoggedOnOffList:Get members of group", GroupName);

                        // MembersFilter stays true when no group lookup is made (LoggedOff);
                        // otherwise it holds the lookup result, and IsLoggedOn below requires it.
                        var MembersFilter = true;

                        DictionaryEx<string, PlugInEntry> MembersOfGroup = null;

                        // Only LoggedOff skips the lookup. MembersOfGroup then stays null, and the
                        // Min/Max checks treat the limits as not applying.
                        if (FilterRule.IsOneOf(FilterType.LoggedOn, FilterType.LoggedOnAndOff, FilterType.LoggedOnAndOwn, FilterType.Sorted, FilterType.Custom))
                            MembersFilter = GroupInfo.TryGetGroupMembersFromGroupName(GroupName, out MembersOfGroup);

                        DataTable Helper;

                        // Each filter is forwarded unchanged except LoggedOnAndOwn, which asks for
                        // LoggedOnAndOff. The loop below then narrows those rows to the own user
                        // and the current group members.
                        if (FilterRule == FilterType.LoggedOn)
                            Helper = UserInfo.GetUsers(GroupName, FilterType.LoggedOn, QueueMembersFilter, QueueMembersAdditionalFilter, QueueMembersColumns, QueueMembersSorter, true);
                        else if (FilterRule == FilterType.LoggedOff)
                            Helper = UserInfo.GetUsers(GroupName, FilterType.LoggedOff, QueueMembersFilter, QueueMembersAdditionalFilter, QueueMembersColumns, QueueMembersSorter, true);
                        else if (FilterRule == FilterType.LoggedOnAndOff)
                            Helper = UserInfo.GetUsers(GroupName, FilterType.LoggedOnAndOff, QueueMembersFilter, QueueMembersAdditionalFilter, QueueMembersColumns, QueueMembersSorter, true);
                        else if (FilterRule == FilterType.LoggedOnAndOwn)
                            Helper = UserInfo.GetUsers(GroupName, FilterType.LoggedOnAndOff, QueueMembersFilter, QueueMembersAdditionalFilter, QueueMembersColumns, QueueMembersSorter, true);
                        else if (FilterRule == FilterType.Sorted)
                            Helper = UserInfo.GetUsers(GroupName, FilterType.Sorted, QueueMembersFilter, QueueMembersAdditionalFilter, QueueMembersColumns, QueueMembersSorter, true);
                        else if (FilterRule == FilterType.Custom)
                            Helper = UserInfo.GetUsers(GroupName, FilterType.Custom, QueueMembersFilter, QueueMembersAdditionalFilter, QueueMembersColumns, QueueMembersSorter, true);
                        else
                            Helper = UserInfo.GetUsers(GroupName, FilterType.Sorted, QueueMembersFilter, QueueMembersAdditionalFilter, QueueMembersColumns, QueueMembersSorter, true);

                        // With MemberShowOwnGroupsOnly set, a group whose rows do not include
                        // OwnName produces no output. The comparison is an exact, case-sensitive
                        // match. The method returns before Render, so Query[Tagging] is not set.
                        if (MemberShowOwnGroupsOnly == "1" && Helper.AsEnumerable().All(UserEntry => (string)UserEntry["Name"] != OwnName))
                            return;

                        bool HasMinMembers;
                        bool HasMaxMembers;

                        // A limit applies only when it is not "0" and the member lookup produced a
                        // group. HasMinMembers then requires the parsed minimum to be below the
                        // current count: Min "2" with 3 members gives true, and with 2 members
                        // gives false, which later disables log-off. A non-numeric limit with a
                        // group present gives false.
                        HasMinMembers = !(MinMembers != "0" && MembersOfGroup != null) || MembersOfGroup != null && int.TryParse(MinMembers, out int MinMembersResult) && MinMembersResult < MembersOfGroup.Count;
                        // The same rule applies to log-on. Max "5" with 4 members gives true and
                        // with 5 members gives false, so adding a sixth member is shown as
                        // disabled.
                        HasMaxMembers = !(MaxMembers != "0" && MembersOfGroup != null) || MembersOfGroup != null && int.TryParse(MaxMembers, out int MaxMembersResult) && MaxMembersResult > MembersOfGroup.Count;

                        // Mixed is read from the table's ExtendedProperties. When it is true, each
                        // row gets a bracketed source hint and a color next to the name.
                        var IsMixed = Helper.ExtendedProperties.ContainsKey("Mixed") && (bool)Helper.ExtendedProperties["Mixed"];
                        // RowCount is the 1-based position of the current row among the rows that
                        // passed the own-user filters. The move arrows compare it with
                        // Helper.Rows.Count to tell whether a row is first or last.
                        var RowCount = 0;

                        // Holds the combined state of the whole list, updated after each row. It
                        // ends up as the class of a hidden hr element after the rows.
                        var ColorSetBackground = "ColorSetMemberLoggedOff";

                        if (Helper != null)
                        {
                            foreach (DataRow UserEntry in Helper.Rows)
                            {
                                var Name = (string)UserEntry["Name"];

                                // The own-user filter compares case-insensitively here, while
                                // ShowActions and ShowStateDetails further down use exact
                                // comparisons.
                                if (MemberShowOwnUserOnly == "1" && !OwnName.Equals(Name, StringComparison.OrdinalIgnoreCase))
                                    continue;

                                // LoggedOnAndOff rows are narrowed to the own row plus rows whose
                                // name is a current group member; all others are dropped before
                                // they are counted.
                                if (FilterRule == FilterType.LoggedOnAndOwn && !OwnName.Equals(Name, StringComparison.OrdinalIgnoreCase) && !MembersOfGroup.ContainsKey(Name))
                                    continue;

                                // RowCount is incremented before the status plug-in check, so rows
                                // skipped next still take a position. With three rows where the
                                // second belongs to a status plug-in, the third row gets RowCount
                                // 3, equal to Rows.Count, so its move-down arrow is drawn
                                // disabled.
                                RowCount++;

                                // Rows whose VirtualIdentifier resolves to a plug-in of type
                                // Status are not rendered. LoggedOnPlugInEntry stays in scope
                                // afterwards and is passed to every state, group and
                                // post-processing lookup for the row.
                                if (PlugInInfo.TryGetPlugInFromIdentifier((Guid)UserEntry["VirtualIdentifier"], out PlugInEntry LoggedOnPlugInEntry) && LoggedOnPlugInEntry.Type == PlugInType.Status)
                                    continue;

                                var VirtualName = (string)UserEntry["VirtualName"];
                                // GroupNameResult is the group name resolved for the row's plug-in
                                // entry. The action URLs send this value, not GroupName.
                                var GroupNameResult = GroupInfo.GetGroupName(GroupName, GroupType.Normal, LoggedOnPlugInEntry);
                                var Hookable = new List<string>();
                                // Under FilterType.LoggedOn every row counts as logged on. The
                                // combined filters require a successful group lookup and current
                                // membership of the name. LoggedOff rows are never logged on. The
                                // && chain binds before ||.
                                var IsLoggedOn = FilterRule == FilterType.LoggedOn || FilterRule.IsOneOf(FilterType.LoggedOnAndOff, FilterType.LoggedOnAndOwn, FilterType.Sorted, FilterType.Custom) && MembersFilter && MembersOfGroup.ContainsKey(Name);
                                var IsRedirected = false;
                                // Both the resulting state and the user's own state are kept,
                                // because the routing-ignore rules below compare them. The
                                // resulting state may come from the state entry returned in
                                // StateEntry.
                                var GetResultingUserState = UserInfo.GetResultingState(VirtualName, out PlugInEntry StateEntry, false, LoggedOnPlugInEntry);
                                var GetUserState = UserInfo.GetState(VirtualName, LoggedOnPlugInEntry);
                                var ResultingCallType = (CallType)UserEntry["ResultingCallType"];
                                var InternalNumber = (string)UserEntry["InternalNumber"];
                                var PublicNumber = (string)UserEntry["PublicNumber"];
                                // The displayed number is the public number completed through the
                                // plug-in entry when a public number exists, otherwise the
                                // internal number. The dial number is the raw public number, or
                                // the internal one when the public number is empty.
                                var DisplayBackupNumber = !string.IsNullOrEmpty(PublicNumber) ? LoggedOnPlugInEntry.ToCompleteNumber(PublicNumber) : InternalNumber;
                                var DialBackupNumber = !string.IsNullOrEmpty(PublicNumber) ? PublicNumber : InternalNumber;
                                // The column holds a boxed double, so it must be unboxed as double
                                // before the int conversion, which truncates: 12.9 becomes 12.
                                var CallDuration = (int)(double)UserEntry["CallDuration"];
                                var LoginTime = (DateTime)UserEntry["LoginTime"];
                                var FreeStatusText = (string)UserEntry["FreeStatusText"];
                                var AppointmentStatusText = (string)UserEntry["AppointmentData"];
                                var LocalPresenceStatusText = (string)UserEntry["PresenceData"];
                                var AdvancedStatusText = (string)UserEntry["AdvancedStatusText"];
                                var Description = (string)UserEntry["Description"];
                                var Location = (string)UserEntry["Location"];
                                var LocationDescription = (string)UserEntry["LocationDescription"];
                                var MobileExtensionState = (MobileExtensionState)UserEntry["MobileExtensionState"];
                                // MobileExtensionActive is the raw IsMobileExtensionEnabled flag;
                                // MobileExtensionEnabled also requires
                                // MobileExtensionState.Enabled. The mobile-extension cells use
                                // both: active and enabled offers disable, and active only offers
                                // enable.
                                var MobileExtensionEnabled = (bool)UserEntry["IsMobileExtensionEnabled"] && MobileExtensionState == MobileExtensionState.Enabled;
                                var MobileExtensionActive = (bool)UserEntry["IsMobileExtensionEnabled"];
                                var MobilePhoneNumber = (string)UserEntry["MobilePhoneNumber"];
                                var DefaultForwarding = (bool)UserEntry["IsDefaultForwarding"];
                                var DefaultForwardingNumber = (string)UserEntry["DefaultForwardingNumber"];
                                var RedirectionTarget = string.Empty;
                                var RedirectionHint = string.Empty;
                                var RedirectionColor = string.Empty;

                                // The hint variants for mixed lists are tried in this order:
                                // plug-in source with location, plug-in source alone, location
                                // description in parentheses, and finally a fixed label with the
                                // location. Each variant takes RedirectionColor from the plug-in
                                // entry's color name.
                                if (IsMixed && !PlugInEntry.IsNullOrDefault(LoggedOnPlugInEntry) && !string.IsNullOrEmpty(Location))
                                {
                                    RedirectionHint = "[" + LoggedOnPlugInEntry.Source + " " + Location + "]";
                                    RedirectionColor = LoggedOnPlugInEntry.Color.Name;
                                }
                                else if (IsMixed && !PlugInEntry.IsNullOrDefault(LoggedOnPlugInEntry))
                                {
                                    RedirectionHint = "[" + LoggedOnPlugInEntry.Source + "]";
                                    RedirectionColor = LoggedOnPlugInEntry.Color.Name;
                                }
                                else if (IsMixed && !string.IsNullOrEmpty(LocationDescription))
                                {
                                    RedirectionHint = "(" + LocationDescription + ")";
                                    RedirectionColor = LoggedOnPlugInEntry.Color.Name;
                                }
                                else if (IsMixed)
                                {
                                    RedirectionHint = "[SwyxWare " + Location + "]";
                                    RedirectionColor = LoggedOnPlugInEntry.Color.Name;
                                }

                                // The free status text is used as the hint only when no mixed-list
                                // hint or color was set. A leading %ab% or %ao% marker is replaced
                                // by the localized appointment text, and the result is cut to 50
                                // characters by Ellipsis. Plain text is cut to 40.
                                if (MemberAddFreeStatusText == "1" && string.IsNullOrEmpty(RedirectionHint) && string.IsNullOrEmpty(RedirectionColor))
                                {
                                    if (FreeStatusText != string.Empty && FreeStatusText.StartsWith("%ab%"))
                                        RedirectionHint = Language.UserStateFreeStatusText + FreeStatusText.Replace("%ab%", Language.UserStateAppointmentBusy).Ellipsis(50);
                                    else if (FreeStatusText != string.Empty && FreeStatusText.StartsWith("%ao%"))
                                        RedirectionHint = Language.UserStateFreeStatusText + FreeStatusText.Replace("%ao%", Language.UserStateAppointmentOutOfOffice).Ellipsis(50);
                                    else if (FreeStatusText != string.Empty)
                                        RedirectionHint = Language.UserStateFreeStatusText + FreeStatusText.Ellipsis(40);
                                }

                                var MemberStateColor = string.Empty;
                                var IdentificatorColor = string.Empty;
                                // CustomColor is set only when the state came from a state entry
                                // and the row has no plug-in entry. It appends a second CSS class,
                                // " ColorSetMemberLoggedOnState-" plus the entry's SourceType. It
                                // is added to MemberStateColor for external, presenting, away,
                                // busy and do-not-disturb states, and never to IdentificatorColor.
                                var CustomColor = !PlugInEntry.IsNullOrDefault(StateEntry) && PlugInEntry.IsNullOrDefault(LoggedOnPlugInEntry) ? (" ColorSetMemberLoggedOnState-" + StateEntry.SourceType) : string.Empty;
                                string RedirectClass;
                                
                                // Maps the resulting state to a label and two CSS classes. Only
                                // the free (LoggedOn) state sets IsRedirected, so the redirected
                                // color below replaces the state color only for free users.
                                // Unknown states fall back to the Unavailable label and color.
                                switch (GetResultingUserState)
                                {
                                    case UserStateEx.UserStateAlerting:
                                        RedirectClass = Language.UserStateAlerting;
                                        MemberStateColor = "ColorSetMemberLoggedOnStateAlerting";
                                        IdentificatorColor = "ColorSetMemberLoggedOnStateAlerting";
                                        break;
                                    case UserStateEx.UserStateLoggedOff:
                                        RedirectClass = Language.UserStateLoggedOff;
                                        MemberStateColor = "ColorSetMemberLoggedOnStateLoggedOff";
                                        IdentificatorColor = "ColorSetMemberLoggedOnStateLoggedOff";
                                        break;
                                    case UserStateEx.UserStateLoggedOn:
                                        IsRedirected = true;
                                        RedirectClass = Language.UserStateLoggedOn;
                                        MemberStateColor = "ColorSetMemberLoggedOnStateFree";
                                        IdentificatorColor = "ColorSetMemberLoggedOnStateFree";
                                        break;
                                    case UserStateEx.UserStateSpeakingExternal:
                                        RedirectClass = Language.UserStateSpeakingExternal;
                                        MemberStateColor = "ColorSetMemberLoggedOnStateSpeakingExternal" + CustomColor;
                                        IdentificatorColor = "ColorSetMemberLoggedOnStateSpeakingExternal";
                                        break;
                                    case UserStateEx.UserStateSpeakingInternal:
                                        RedirectClass = Language.UserStateSpeakingInternal;
                                        MemberStateColor = "ColorSetMemberLoggedOnStateSpeakingInternal";
                                        IdentificatorColor = "ColorSetMemberLoggedOnStateSpeakingInternal";
                                        break;
                                    case UserStateEx.UserStatePresenting:
                                        RedirectClass = Language.UserStatePresenting;
                                        MemberStateColor = "ColorSetMemberLoggedOnStateSpeakingExternal" + CustomColor;
                                        IdentificatorColor = "ColorSetMemberLoggedOnStateSpeakingExternal";
                                        break;
                                    case UserStateEx.UserStateUnavailable:
                                        RedirectClass = Language.UserStateUnavailable;
                                        MemberStateColor = "ColorSetMemberLoggedOnStateUnavailable";
                                        IdentificatorColor = "ColorSetMemberLoggedOnStateUnavailable";
                                        break;
                                    case UserStateEx.UserStateAway:
                                        RedirectClass = Language.UserStateAway;
                                        MemberStateColor = "ColorSetMemberLoggedOnStateAway" + CustomColor;
                                        IdentificatorColor = "ColorSetMemberLoggedOnStateAway";
                                        break;
                                    case UserStateEx.UserStateBusy:
                                        RedirectClass = Language.UserStateBusy;
                                        MemberStateColor = "ColorSetMemberLoggedOnStateDoNotDisturb" + CustomColor;
                                        IdentificatorColor = "ColorSetMemberLoggedOnStateDoNotDisturb";
                                        break;
                                    case UserStateEx.UserStateDoNotDisturb:
                                        RedirectClass = Language.UserStateDoNotDisturb;
                                        MemberStateColor = "ColorSetMemberLoggedOnStateDoNotDisturb" + CustomColor;
                                        IdentificatorColor = "ColorSetMemberLoggedOnStateDoNotDisturb";
                                        break;
                                    default:
                                        RedirectClass = Language.UserStateUnavailable;
                                        MemberStateColor = "ColorSetMemberLoggedOnStateUnavailable";
                                        IdentificatorColor = "ColorSetMemberLoggedOnStateUnavailable";
                                        break;
                                }

                                // The call type then refines the label. Outgoing and incoming only
                                // relabel an external conversation, while Conference overrides the
                                // label and colors in any state.
                                switch (ResultingCallType)
                                {
                                    case CallType.Outgoing:
                                        if (GetResultingUserState == UserStateEx.UserStateSpeakingExternal)
                                        {
                                            RedirectClass = Language.UserStateSpeakingOutgoing;
                                            MemberStateColor = "ColorSetMemberLoggedOnStateSpeakingExternal" + CustomColor;
                                            IdentificatorColor = "ColorSetMemberLoggedOnStateSpeakingExternal";
                                        }
                                        break;
                                    case CallType.Incoming:
                                        if (GetResultingUserState == UserStateEx.UserStateSpeakingExternal)
                                        {
                                            RedirectClass = Language.UserStateSpeakingIncoming;
                                            MemberStateColor = "ColorSetMemberLoggedOnStateSpeakingExternal" + CustomColor;
                                            IdentificatorColor = "ColorSetMemberLoggedOnStateSpeakingExternal";
                                        }
                                        break;
                                    case CallType.Conference:
                                        RedirectClass = Language.UserStateConference;
                                        MemberStateColor = "ColorSetMemberLoggedOnStateConference";
                                        IdentificatorColor = "ColorSetMemberLoggedOnStateConference";
                                        break;
                                }

                                // Availability class; later assignments win. Logged-on members
                                // start as LoggedOn and drop to NotAvailable unless free. The
                                // routing-ignore and mobile-extension rules can restore them, and
                                // forwarding and post-processing can drop them again further down.
                                // A logged-on member whose own state is free but whose state entry
                                // yields Away with IgnoreAwayForRouting ends as LoggedOn.
                                var MemberAvailabilityLogOnOff = IsLoggedOn ? "ColorSetMemberLoggedOn" : "ColorSetMemberLoggedOff";

                                if (IsLoggedOn && GetResultingUserState != UserStateEx.UserStateLoggedOn)
                                    MemberAvailabilityLogOnOff = "ColorSetMemberNotAvailable";

                                // The three ignore rules restore availability only when the away,
                                // busy or do-not-disturb state comes from the state entry and
                                // differs from the user's own state. A user who set that state
                                // directly stays NotAvailable.
                                if (IsLoggedOn && !PlugInEntry.IsNullOrDefault(StateEntry) && StateEntry.IgnoreAwayForRouting && GetResultingUserState == UserStateEx.UserStateAway && GetUserState != UserStateEx.UserStateAway)
                                    MemberAvailabilityLogOnOff = "ColorSetMemberLoggedOn";

                                if (IsLoggedOn && !PlugInEntry.IsNullOrDefault(StateEntry) && StateEntry.IgnoreAwayForRouting && GetResultingUserState == UserStateEx.UserStateBusy && GetUserState != UserStateEx.UserStateBusy)
                                    MemberAvailabilityLogOnOff = "ColorSetMemberLoggedOn";

                                if (IsLoggedOn && !PlugInEntry.IsNullOrDefault(StateEntry) && StateEntry.IgnoreDoNotDisturbForRouting && GetResultingUserState == UserStateEx.UserStateDoNotDisturb && GetUserState != UserStateEx.UserStateDoNotDisturb)
                                    MemberAvailabilityLogOnOff = "ColorSetMemberLoggedOn";

                                // An enabled mobile extension keeps a logged-on member available
                                // whatever the desk state. When that state is LoggedOff, the two
                                // state colors also switch to free.
                                if (IsLoggedOn && MobileExtensionEnabled)
                                    MemberAvailabilityLogOnOff = "ColorSetMemberLoggedOn";

                                if (IsLoggedOn && MobileExtensionEnabled && GetResultingUserState == UserStateEx.UserStateLoggedOff)
                                    MemberStateColor = "ColorSetMemberLoggedOnStateFree";

                                if (IsLoggedOn && MobileExtensionEnabled && GetResultingUserState == UserStateEx.UserStateLoggedOff)
                                    IdentificatorColor = "ColorSetMemberLoggedOnStateFree";

                                // Forwarding replaces the label with the redirected text in every
                                // state. For logged-on members, forwarding to voicemail marks them
                                // not available only when
                                // Globals.EvaluateRedirectedToVoicemailAsBusy is 1, and forwarding
                                // on a non-default plug-in entry does so in every case.
                                if (DefaultForwarding)
                                {
                                    if (Globals.EvaluateRedirectedToVoicemailAsBusy == 1 && IsLoggedOn && DefaultForwardingNumber.Equals("Voicemail", StringComparison.OrdinalIgnoreCase))
                                        MemberAvailabilityLogOnOff = "ColorSetMemberNotAvailable";

                                    if (IsLoggedOn && DefaultForwarding && !PlugInEntry.IsDefault(LoggedOnPlugInEntry))
                                        MemberAvailabilityLogOnOff = "ColorSetMemberNotAvailable";

                                    if (IsRedirected)
                                        MemberStateColor = "ColorSetMemberLoggedOnStateRedirected";

                                    RedirectClass = Language.UserStateRedirected;

                                    if (MemberShowRedirectionInfo == "1")
                                        Hookable.Add(Language.UserStateForwardingDestination + DefaultForwardingNumber);

                                    // This is the link target for the status cell. Voicemail
                                    // forwarding on a non-default plug-in entry becomes "##9" plus
                                    // the internal number plus "#", so internal 201 gives
                                    // "##9201#". Otherwise the forwarding number is used as it is.
                                    RedirectionTarget = DefaultForwardingNumber.Equals("Voicemail", StringComparison.OrdinalIgnoreCase) && !PlugInEntry.IsDefault(LoggedOnPlugInEntry) ? "##9" + InternalNumber + "#" : DefaultForwardingNumber;
                                }

                                Tracing.HtmlParser.LogVerbose("QueueController::HtmlParser:QueueMembersLoggedOnOffList:UserName:{0} Number:{1} State:{2}", Name, DisplayBackupNumber, GetResultingUserState);

                                var IsMonitored = (bool)UserEntry["IsMonitored"];
                                var SkillMonitored = string.Empty;

                                // The monitoring note is built only for the viewer's own row. The
                                // monitors' names are joined with an encoded CR LF, so each name
                                // gets its own line in the title tooltip.
                                if (IsMonitored && OwnName.Equals(Name, StringComparison.OrdinalIgnoreCase))
                                {
                                    ListEx<string> MonitoredList = (ListEx<string>)UserEntry["MonitoredBy"];
                                    SkillMonitored = "<span style=\"color:red\" title=\"" + string.Join("&#13;&#10;", MonitoredList) + "\">" + Language.StatusMonitoringActive + "</span>";
                                }

                                // GetPostProcessing returns whether post-processing is active and
                                // fills the cause, start, stop, log-off request time, custom
                                // duration and text used by the time cells. Active post-processing
                                // marks a logged-on member not available, after all the earlier
                                // rules.
                                var PostProcessingActive = UserInfo.GetPostProcessing(VirtualName, InternalNumber, out int CustomPostProcessingTime, out DateTime PostProcessingStarted, out DateTime PostProcessingStopped, out DateTime LogOffRequestTime, out PostProcessingCause PostProcessingCause, out string CustomPostProcessingText, true, LoggedOnPlugInEntry);
                                var IsPostProcessingPickup = (bool)UserEntry["IsPostProcessingPickup"];
                                var IsPostProcessingRating = (bool)UserEntry["IsPostProcessingRating"];

                                if (IsLoggedOn && PostProcessingActive)
                                    MemberAvailabilityLogOnOff = "ColorSetMemberNotAvailable";

                                // Relies on the enum order of UserStateEx. States above LoggedOff
                                // use the login time. Other states get DateTime.MaxValue, which is
                                // never <= Now, so no login line is added for them.
                                var SinceLoginTime = GetResultingUserState > UserStateEx.UserStateLoggedOff ? LoginTime : DateTime.MaxValue;

                                if (SinceLoginTime <= DateTime.Now)
                                    Hookable.Add(Language.UserStateLoginTime + SinceLoginTime.ToString());

                                // With free-status info on, the appointment, free-status, presence
                                // and advanced texts each add their own line. The %ab% and %ao%
                                // markers are replaced by localized texts but are not truncated
                                // here, unlike the hint beside the name.
                                if (MemberShowFreeStatusTextInfo == "1")
                                {
                                    if (AppointmentStatusText != string.Empty && AppointmentStatusText.StartsWith("%ab%"))
                                        Hookable.Add(AppointmentStatusText.Replace("%ab%", Language.UserStateAppointmentBusy));
                                    else if (AppointmentStatusText != string.Empty && AppointmentStatusText.StartsWith("%ao%"))
                                        Hookable.Add(AppointmentStatusText.Replace("%ao%", Language.UserStateAppointmentOutOfOffice));

                                    if (FreeStatusText != string.Empty && FreeStatusText.StartsWith("%ab%"))
                                        Hookable.Add(Language.UserStateFreeStatusText + FreeStatusText.Replace("%ab%", Language.UserStateAppointmentBusy));
                                    else if (FreeStatusText != string.Empty && FreeStatusText.StartsWith("%ao%"))
                                        Hookable.Add(Language.UserStateFreeStatusText + FreeStatusText.Replace("%ao%", Language.UserStateAppointmentOutOfOffice));
                                    else if (FreeStatusText != string.Empty)
                                        Hookable.Add(Language.UserStateFreeStatusText + FreeStatusText);

                                    if (LocalPresenceStatusText != string.Empty && LocalPresenceStatusText.StartsWith("%ab%"))
                                        Hookable.Add(Language.UserStateFreeStatusText + LocalPresenceStatusText.Replace("%ab%", Language.UserStateAppointmentBusy));
                                    else if (LocalPresenceStatusText != string.Empty && LocalPresenceStatusText.StartsWith("%ao%"))
                                        Hookable.Add(Language.UserStateFreeStatusText + LocalPresenceStatusText.Replace("%ao%", Language.UserStateAppointmentOutOfOffice));
                                    else if (LocalPresenceStatusText != string.Empty)
                                        Hookable.Add(Language.UserStateFreeStatusText + LocalPresenceStatusText);

                                    if (AdvancedStatusText != string.Empty)
                                        Hookable.Add(Language.UserStateAdvancedStatusText + AdvancedStatusText);
                                }

                                // The ellipsis is appended whenever any of the four texts is
                                // non-empty, even when MemberShowFreeStatusTextInfo is off and the
                                // texts are not listed.
                                if ((FreeStatusText != string.Empty || AppointmentStatusText != string.Empty || LocalPresenceStatusText != string.Empty) || AdvancedStatusText != string.Empty)
                                    RedirectClass += "...";

                                // The lines collected in Hookable (forwarding destination, login
                                // time and status texts, in that order) are joined with newlines
                                // for the status cell.
                                var CombinedRedirectionInfo = string.Join(Environment.NewLine, Hookable);

                                // The row id is the user name. The cells added next follow the
                                // header order: name (with an optional avatar), number, status,
                                // actions, time, comment.
                                Builder.SetRowId(Name);

                                // With avatars on, an extra avatar cell precedes the name,
                                // matching the header span of 2. The avatar image is requested
                                // with the URL-escaped user name and carries the availability and
                                // state classes.
                                if (!AnyIndependentColumnActive)
                                {
                                    if (MemberAddCallToLink == "1")
                                        Builder.AddTableText(TableName, MemberAvailabilityLogOnOff, "user-avatar avatar-" + MemberAvailabilityLogOnOff + " avatar-" + MemberStateColor, string.Empty, "<a href=\"" + VelvodexWareVersion.DialHandler + DisplayBackupNumber + "\"><img class=\"user-avatar avatar-" + MemberAvailabilityLogOnOff + " avatar-" + MemberStateColor + "\" src=\"/QueueController/UserImage.svg?UserName=" + Uri.EscapeDataString(Name) + "\" border=\"0\"></a> " + SkillMonitored);
                                    else
                                        Builder.AddTableText(TableName, MemberAvailabilityLogOnOff, "user-avatar avatar-" + MemberAvailabilityLogOnOff + " avatar-" + MemberStateColor, string.Empty, "<img class=\"user-avatar avatar-" + MemberAvailabilityLogOnOff + " avatar-" + MemberStateColor + "\" src=\"/QueueController/UserImage.svg?UserName=" + Uri.EscapeDataString(Name) + "\" border=\"0\"> " + SkillMonitored);

                                    // When MemberAddCallToLink is "1", the name links to the dial
                                    // handler with the display number. The hint is HTML-encoded,
                                    // and the color is written into a style string only when one
                                    // was set.
                                    if (MemberAddCallToLink == "1")
                                        Builder.AddTableText(TableName, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<a href=\"" + VelvodexWareVersion.DialHandler + DisplayBackupNumber + "\">" + VirtualName + "</a>", System.Web.HttpUtility.HtmlEncode(RedirectionHint), string.IsNullOrEmpty(RedirectionColor) ? string.Empty : "style:color:" + RedirectionColor + ";font-weight:bold;", string.Empty);
                                    else
                                        Builder.AddTableText(TableName, MemberAvailabilityLogOnOff, string.Empty, string.Empty, VirtualName ?? "", System.Web.HttpUtility.HtmlEncode(RedirectionHint), string.IsNullOrEmpty(RedirectionColor) ? string.Empty : "style:color:" + RedirectionColor + ";font-weight:bold;", string.Empty);
                                }
                                else
                                {
                                    if (MemberAddCallToLink == "1")
                                        Builder.AddTableText(TableName, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<a href=\"" + VelvodexWareVersion.DialHandler + DisplayBackupNumber + "\">" + VirtualName + "</a>", System.Web.HttpUtility.HtmlEncode(RedirectionHint), string.IsNullOrEmpty(RedirectionColor) ? string.Empty : "style:color:" + RedirectionColor + ";font-weight:bold;", string.Empty);
                                    else
                                        Builder.AddTableText(TableName, MemberAvailabilityLogOnOff, string.Empty, string.Empty, VirtualName ?? "", System.Web.HttpUtility.HtmlEncode(RedirectionHint), string.IsNullOrEmpty(RedirectionColor) ? string.Empty : "style:color:" + RedirectionColor + ";font-weight:bold;", string.Empty);
                                }

                                // The link target is the display number, while the visible text is
                                // the dial number, so for a member with a public number the two
                                // can differ.
                                Builder.AddTableText(Language.HeaderNumber, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<a href=\"" + VelvodexWareVersion.DialHandler + DisplayBackupNumber + "\">" + DialBackupNumber + "</a>");

                                // Status cell variants: with redirection info off, the label only;
                                // with info on and linking off, the label plus tooltip text; with
                                // linking on and a redirection target, the label becomes a dial
                                // link with the encoded info as its title; otherwise the label
                                // plus info. With MemberStateNoText "1", only the info is passed;
                                // any other value adds no status cell.
                                if (MemberStateNoText == "0" && MemberShowRedirectionInfo == "0")
                                    Builder.AddTableText(Language.HeaderStatus, MemberAvailabilityLogOnOff, MemberStateColor, string.Empty, RedirectClass, SkillMonitored);
                                else if (MemberStateNoText == "0" && CombinedRedirectionInfo != string.Empty && MemberAddCallToLinkToRedirectionInfo == "0")
                                    Builder.AddTableText(Language.HeaderStatus, MemberAvailabilityLogOnOff, MemberStateColor, string.Empty, RedirectClass, SkillMonitored, string.Empty, CombinedRedirectionInfo);
                                else if (MemberStateNoText == "0" && CombinedRedirectionInfo != string.Empty && MemberAddCallToLinkToRedirectionInfo == "1" && RedirectionTarget != string.Empty)
                                    Builder.AddTableText(Language.HeaderStatus, MemberAvailabilityLogOnOff, MemberStateColor, string.Empty, "<a href=\"" + VelvodexWareVersion.DialHandler + RedirectionTarget + "\" title=\"" + System.Web.HttpUtility.HtmlAttributeEncode(CombinedRedirectionInfo) + "\">" + RedirectClass + "</a>", SkillMonitored, string.Empty, CombinedRedirectionInfo);
                                else if (MemberStateNoText == "0")
                                    Builder.AddTableText(Language.HeaderStatus, MemberAvailabilityLogOnOff, MemberStateColor, string.Empty, RedirectClass, SkillMonitored, string.Empty, CombinedRedirectionInfo);
                                else if (MemberStateNoText == "1")
                                    Builder.AddTableText(Language.HeaderStatus, MemberAvailabilityLogOnOff, MemberStateColor, string.Empty, string.Empty, string.Empty, string.Empty, CombinedRedirectionInfo);

                                // ShowActions and ShowStateDetails are true for every row when the
                                // own-only switch is "0", and only for the own row when it is "1".
                                // Rows that hide them still get empty cells, so the columns stay
                                // aligned with the header spans.
                                bool ShowActions = MemberShowOwnActionOnly == "0" || MemberShowOwnActionOnly == "1" && OwnName == Name;
                                bool ShowStateDetails = MemberShowOwnStatusOnly == "0" || MemberShowOwnStatusOnly == "1" && OwnName == Name;

                                // A logged-on member gets log-off (RemoveUserFromGroup) when the
                                // minimum allows it, otherwise a disabled icon. A member who is
                                // not logged on gets log-on (AddUserToGroup) when the maximum
                                // allows it. The onclick sends a GET to Actions.html with escaped
                                // parameters and stops the click from reaching the row.
                                if (!ActionLogonDisabled)
                                {
                                    if (!ShowActions)
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, string.Empty, "");
                                    else if (IsLoggedOn && HasMinMembers)
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=RemoveUserFromGroup&OwnName=" + Uri.EscapeDataString(OwnName) + "&UserName=" + Uri.EscapeDataString(Name) + "&GroupName=" + Uri.EscapeDataString(GroupNameResult) + "&MinMembers=" + Uri.EscapeDataString(MinMembers) + "&Logging=" + Uri.EscapeDataString(Logging) + "&Administrative=" + Uri.EscapeDataString(Administrative) + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Language.ActionLogOff + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">cancel</i><img src=\"/QueueController/Images/MemberLogOff.gif\" border=\"0\"></a>");
                                    else if (IsLoggedOn)
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionLogOffDisabled + "\">cancel</i><img src=\"/QueueController/Images/MemberLogOffDisabled.gif\" title=\"" + Language.ActionLogOffDisabled + "\" border=\"0\"></a>");
                                    else if (HasMaxMembers)
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=AddUserToGroup&OwnName=" + Uri.EscapeDataString(OwnName) + "&UserName=" + Uri.EscapeDataString(Name) + "&GroupName=" + Uri.EscapeDataString(GroupNameResult) + "&MaxMembers=" + Uri.EscapeDataString(MaxMembers) + "&Logging=" + Uri.EscapeDataString(Logging) + "&Administrative=" + Uri.EscapeDataString(Administrative) + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Language.ActionLogOn + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">check_circle</i><img src=\"/QueueController/Images/MemberLogOn.gif\" border=\"0\"></a>");
                                    else
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionLogOnDisabled + "\">check_circle</i><img src=\"/QueueController/Images/MemberLogOnDisabled.gif\" title=\"" + Language.ActionLogOnDisabled + "\" border=\"0\"></a>");
                                }

                                // The enable and disable links send only the user name and
                                // Logging; no group or limit is involved.
                                if (!ActionMobileExtensionsLogonDisabled)
                                {
                                    if (!ShowActions)
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, string.Empty, "");
                                    else if (MobileExtensionActive && MobileExtensionEnabled)
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=DisableMobileExtension&UserName=" + Uri.EscapeDataString(Name) + "&Logging=" + Uri.EscapeDataString(Logging) + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + (MobileExtensionEnabled ? Language.ActionDisableMobileExtensions : Language.ActionEnableMobileExtensions) + " (" + MobilePhoneNumber + ")\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">cancel</i><img src=\"/QueueController/Images/MemberDisableMobileExtensions.gif\" border=\"0\"></a>");
                                    else if (MobileExtensionActive)
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=EnableMobileExtension&UserName=" + Uri.EscapeDataString(Name) + "&Logging=" + Uri.EscapeDataString(Logging) + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + (MobileExtensionEnabled ? Language.ActionDisableMobileExtensions : Language.ActionEnableMobileExtensions) + " (" + MobilePhoneNumber + ")\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">check_circle</i><img src=\"/QueueController/Images/MemberEnableMobileExtensions.gif\" border=\"0\"></a>");
                                    else
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, string.Empty, "");
                                }

                                // The mobile-extension status icon follows ShowStateDetails rather
                                // than ShowActions, since it shows state and offers no action.
                                if (!ActionMobileExtensionsStatusDisabled)
                                {
                                    if (!ShowStateDetails)
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, string.Empty, "");
                                    else if (MobileExtensionActive && MobileExtensionEnabled)
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<i class=\"material-icons mdl-button--primary\" style=\"display:none\" title=\"" + Language.UserStateMobileExtensionEnabled + " (" + MobilePhoneNumber + ")\">phonelink_ring</i><img src=\"/QueueController/Images/MobileExtensionEnabled.gif\" border=\"0\" title=\"" + Language.UserStateMobileExtensionEnabled + " (" + MobilePhoneNumber + ")\">");
                                    else if (MobileExtensionActive)
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.UserStateMobileExtensionDisabled + " (" + MobilePhoneNumber + ")\">phonelink_erase</i><img src=\"/QueueController/Images/MobileExtensionDisabled.gif\" border=\"0\" title=\"" + Language.UserStateMobileExtensionDisabled + " (" + MobilePhoneNumber + ")\">");
                                    else
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, string.Empty, "");
                                }

                                // Move-top is enabled for every row but the first. When only the
                                // own user is listed, RowCount stays 1, and the own-only switch
                                // enables it anyway.
                                if (!ActionMoveTopDisabled)
                                {
                                    if (!ShowActions)
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, string.Empty, "");
                                    else if (RowCount > 1 || MemberShowOwnUserOnly == "1")
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=MoveUserTop&UserName=" + Uri.EscapeDataString(Name) + "&GroupName=" + Uri.EscapeDataString(GroupNameResult) + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Language.ActionMoveUserTop + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">keyboard_capslock</i><img src=\"/QueueController/Images/MemberMoveTop.gif\" border=\"0\"></a>");
                                    else
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionMoveUserUpDisabled + "\">keyboard_capslock</i><img src=\"/QueueController/Images/MemberMoveTopDisabled.gif\" border=\"0\" title=\"" + Language.ActionMoveUserUpDisabled + "\">");
                                }

                                // Move-up needs RowCount > 1 and move-down needs RowCount <
                                // Rows.Count. With three rows, row 1 has up disabled and down
                                // enabled, row 2 has both enabled, and row 3 has up enabled and
                                // down disabled.
                                if (!ActionMoveUpDisabled)
                                {
                                    if (!ShowActions)
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, string.Empty, "");
                                    else if (RowCount > 1)
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=MoveUserUp&UserName=" + Uri.EscapeDataString(Name) + "&GroupName=" + Uri.EscapeDataString(GroupNameResult) + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Language.ActionMoveUserUp + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">keyboard_arrow_up</i><img src=\"/QueueController/Images/MemberMoveUp.gif\" border=\"0\"></a>");
                                    else
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionMoveUserUpDisabled + "\">keyboard_arrow_up</i><img src=\"/QueueController/Images/MemberMoveUpDisabled.gif\" border=\"0\" title=\"" + Language.ActionMoveUserUpDisabled + "\">");
                                }

                                if (!ActionMoveDownDisabled)
                                {
                                    if (!ShowActions)
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, string.Empty, "");
                                    else if (RowCount < Helper.Rows.Count)
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=MoveUserDown&UserName=" + Uri.EscapeDataString(Name) + "&GroupName=" + Uri.EscapeDataString(GroupNameResult) + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Language.ActionMoveUserDown + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">keyboard_arrow_down</i><img src=\"/QueueController/Images/MemberMoveDown.gif\" border=\"0\"></a>");
                                    else
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionMoveUserBottomDisabled + "\">keyboard_arrow_down</i><img src=\"/QueueController/Images/MemberMoveDownDisabled.gif\" border=\"0\" title=\"" + Language.ActionMoveUserBottomDisabled + "\">");
                                }

                                // Move-bottom is enabled for every row before the last, and also
                                // when only the own user is listed.
                                if (!ActionMoveBottomDisabled)
                                {
                                    if (!ShowActions)
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, string.Empty, "");
                                    else if (RowCount < Helper.Rows.Count || MemberShowOwnUserOnly == "1")
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=MoveUserBottom&UserName=" + Uri.EscapeDataString(Name) + "&GroupName=" + Uri.EscapeDataString(GroupNameResult) + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Language.ActionMoveUserBottom + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none; -moz-transform: scale(1, -1); -webkit-transform: scale(1, -1); -o-transform: scale(1, -1); -ms-transform: scale(1, -1); transform: scale(1, -1);\">keyboard_capslock</i><img src=\"/QueueController/Images/MemberMoveBottom.gif\" border=\"0\"></a>");
                                    else
                                        Builder.AddTableText(Language.HeaderActions, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none; -moz-transform: scale(1, -1); -webkit-transform: scale(1, -1); -o-transform: scale(1, -1); -ms-transform: scale(1, -1); transform: scale(1, -1);\" title=\"" + Language.ActionMoveUserBottomDisabled + "\">keyboard_capslock</i><img src=\"/QueueController/Images/MemberMoveBottomDisabled.gif\" border=\"0\" title=\"" + Language.ActionMoveUserBottomDisabled + "\">");
                                }

                                // Reset sends ClearPostProcessingTime. It is offered only while
                                // post-processing is active and was not caused by a pickup or
                                // rating; in all other cases it is shown disabled.
                                if (!TimeResetDisabled)
                                {
                                    if (!ShowActions)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, string.Empty, string.Empty, string.Empty, "");
                                    else if (!IsLoggedOn && !PostProcessingActive)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionSetStateDisabled + "\">remove_circle</i><img src=\"/QueueController/Images/MemberTimeResetDisabled.gif\" border=\"0\" title=\"" + Language.ActionSetStateDisabled + "\">");
                                    else if (PostProcessingActive && (IsPostProcessingPickup || IsPostProcessingRating))
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionResetStateDisabled + "\">remove_circle</i><img src=\"/QueueController/Images/MemberTimeResetDisabled.gif\" border=\"0\" title=\"" + Language.ActionResetStateDisabled + "\">");
                                    else if (!PostProcessingActive)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionResetStateDisabled + "\">remove_circle</i><img src=\"/QueueController/Images/MemberTimeResetDisabled.gif\" border=\"0\" title=\"" + Language.ActionResetStateDisabled + "\">");
                                    else
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=ClearPostProcessingTime&UserName=" + Uri.EscapeDataString(Name) + "&Logging=" + Uri.EscapeDataString(Logging) + "&PostProcessingTime=" + Uri.EscapeDataString(MemberPostProcessingTime) + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Language.ActionSetUserActive + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">remove_circle</i><img src=\"/QueueController/Images/MemberTimeReset.gif\" border=\"0\"></a>");
                                }

                                // Add sends SetPostProcessingTime with cause Manual and
                                // MemberPostProcessingTime. It is disabled for members who are not
                                // logged on, and while paused, custom, persistent, pickup or
                                // rating post-processing runs.
                                if (!TimeAddDisabled)
                                {
                                    if (!ShowActions)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, string.Empty, string.Empty, string.Empty, "");
                                    else if (!IsLoggedOn)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionSetStateDisabled + "\">add_circle</i><img src=\"/QueueController/Images/MemberTimeAddDisabled.gif\" border=\"0\" title=\"" + Language.ActionSetStateDisabled + "\">");
                                    else if (PostProcessingActive && (PostProcessingCause.IsOneOf(PostProcessingCause.Paused, PostProcessingCause.Custom, PostProcessingCause.Persistent) || IsPostProcessingPickup || IsPostProcessingRating))
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionIncreasePostProcessingTimeDisabled + "\">add_circle</i><img src=\"/QueueController/Images/MemberTimeAddDisabled.gif\" border=\"0\" title=\"" + Language.ActionIncreasePostProcessingTimeDisabled + "\">");
                                    else
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=SetPostProcessingTime&UserName=" + Uri.EscapeDataString(Name) + "&Logging=" + Uri.EscapeDataString(Logging) + "&PostProcessingCause=Manual&PostProcessingTime=" + Uri.EscapeDataString(MemberPostProcessingTime) + "', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Language.ActionIncreasePostProcessingTime + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">add_circle</i><img src=\"/QueueController/Images/MemberTimeAdd.gif\" border=\"0\"></a>");
                                }

                                // The parameter string is wrapped in double quotes so the Element*
                                // handlers receive it as a JavaScript string literal. The cause is
                                // Persistent or Custom depending on
                                // MemberPostProcessingPersistent, and the time is -1.
                                if (!TimePauseDisabled)
                                {
                                    var UpdatePauseParameters = "\"Action=SetPostProcessingTime&UserName=" + Uri.EscapeDataString(Name) + "&Logging=" + Uri.EscapeDataString(Logging) + "&PostProcessingCause=" + (MemberPostProcessingPersistent == "1" ? "Persistent" : "Custom") + "&PostProcessingTime=-1\"";

                                    // With a custom file loaded, rows that hide actions show the
                                    // current custom text instead of an empty cell. The drop-down
                                    // lists the file's entries; it is disabled during pickup or
                                    // rating and otherwise enabled only for logged-on members.
                                    // Without a file, logged-on members get a plain pause link
                                    // with cause Paused.
                                    if (!ShowActions && BuilderArray != null)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, string.Empty, string.Empty, CustomPostProcessingText, "");
                                    else if (!ShowActions)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, string.Empty, string.Empty, string.Empty, "");
                                    else if (BuilderArray != null && (IsPostProcessingPickup || IsPostProcessingRating))
                                        Builder.AddDropDown(Language.HeaderTime, string.Empty, (string[])BuilderArray, CustomPostProcessingText, Language.ActionSetPauseDisabled, "ElementFocused(this, " + UpdatePauseParameters + ", event);event.stopPropagation();", "ElementClicked(this, " + UpdatePauseParameters + ", event);event.stopPropagation();", "ElementChanged(this, " + UpdatePauseParameters + ", event);event.stopPropagation();", "ElementBlurred(this, " + UpdatePauseParameters + ", event);event.stopPropagation();", false);
                                    else if (BuilderArray != null)
                                        Builder.AddDropDown(Language.HeaderTime, string.Empty, (string[])BuilderArray, CustomPostProcessingText, IsLoggedOn ? string.Empty : Language.ActionSetPauseDisabled, "ElementFocused(this, " + UpdatePauseParameters + ", event);event.stopPropagation();", "ElementClicked(this, " + UpdatePauseParameters + ", event);event.stopPropagation();", "ElementChanged(this, " + UpdatePauseParameters + ", event);event.stopPropagation();", "ElementBlurred(this, " + UpdatePauseParameters + ", event);event.stopPropagation();", IsLoggedOn);
                                    else if (!IsLoggedOn)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<i class=\"material-icons disabled\" style=\"display:none\" title=\"" + Language.ActionSetStateDisabled + "\">watch_later</i><img src=\"/QueueController/Images/MemberTimePauseDisabled.gif\" border=\"0\" title=\"" + Language.ActionSetStateDisabled + "\">");
                                    else
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=SetPostProcessingTime&UserName=" + Uri.EscapeDataString(Name) + "&Logging=" + Uri.EscapeDataString(Logging) + "&PostProcessingCause=Paused&PostProcessingTime=-1', { method: 'GET', asynchronous: true });event.stopPropagation();return false;\" title=\"" + Language.ActionSetUserPause + "\"><i class=\"material-icons mdl-button--primary\" style=\"display:none\">watch_later</i><img src=\"/QueueController/Images/MemberTimePause.gif\" border=\"0\"></a>");
                                }

                                // The branches are tried in order. With ready time on and no
                                // post-processing running, the cell shows "-" for logged-off
                                // members, otherwise the time since the log-off request. Paused,
                                // Custom and endless Persistent (-1) show the elapsed time since
                                // start. Persistent with a positive duration, and the Offset
                                // format, show the time left until stop, for example 90 seconds
                                // when the stop is 90 seconds away. Absolute shows the stop time
                                // with the long time pattern.
                                if (!TimeDisabled)
                                {
                                    if (!ShowStateDetails)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, string.Empty, string.Empty, string.Empty, "");
                                    else if (!PostProcessingActive && MemberShowReadyTime == "1" && GetResultingUserState == UserStateEx.UserStateLoggedOff)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, IdentificatorColor + "Cell", IdentificatorColor, "-");
                                    else if (!PostProcessingActive && MemberShowReadyTime == "1" && LogOffRequestTime != DateTime.MaxValue)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, IdentificatorColor + "Cell", IdentificatorColor, string.Format(new TimeSpanFormatter(), "{0:c7}", DateTime.Now.Subtract(LogOffRequestTime)));
                                    else if (IsPostProcessingPickup)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, "ColorSetMemberNotAvailableCell", "ColorSetMemberNotAvailable", Language.UserStatePostProcessingPickup);
                                    else if (IsPostProcessingRating)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, "ColorSetMemberNotAvailableCell", "ColorSetMemberNotAvailable", Language.UserStatePostProcessingRating);
                                    else if (PostProcessingCause == PostProcessingCause.Paused)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, "ColorSetMemberNotAvailableCell", "ColorSetMemberNotAvailable", string.Format(new TimeSpanFormatter(), "{0:c7}", DateTime.Now.Subtract(PostProcessingStarted)));
                                    else if (PostProcessingCause == PostProcessingCause.AutoLogOff)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, "ColorSetMemberNotAvailableCell", "ColorSetMemberNotAvailable", Language.UserStatePostProcessingAutoLoggedOff);
                                    else if (PostProcessingCause == PostProcessingCause.Failure)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, "ColorSetMemberNotAvailableCell", "ColorSetMemberNotAvailable", Language.UserStatePostProcessingFailure);
                                    else if (PostProcessingCause == PostProcessingCause.Custom)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, "ColorSetMemberNotAvailableCell", "ColorSetMemberNotAvailable", string.Format(new TimeSpanFormatter(), "{0:c7}", DateTime.Now.Subtract(PostProcessingStarted)));
                                    else if (PostProcessingCause == PostProcessingCause.Persistent && CustomPostProcessingTime == -1)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, "ColorSetMemberNotAvailableCell", "ColorSetMemberNotAvailable", string.Format(new TimeSpanFormatter(), "{0:c7}", DateTime.Now.Subtract(PostProcessingStarted)));
                                    else if (PostProcessingCause == PostProcessingCause.Persistent && CustomPostProcessingTime > 0)
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, "ColorSetMemberNotAvailableCell", "ColorSetMemberNotAvailable", string.Format(new TimeSpanFormatter(), "{0:c7}", PostProcessingStopped.Subtract(DateTime.Now)));
                                    else if (MemberPostProcessingFormat.Equals("Offset", StringComparison.OrdinalIgnoreCase))
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, "ColorSetMemberNotAvailableCell", "ColorSetMemberNotAvailable", string.Format(new TimeSpanFormatter(), "{0:c7}", PostProcessingStopped.Subtract(DateTime.Now)));
                                    else if (MemberPostProcessingFormat.Equals("Absolute", StringComparison.OrdinalIgnoreCase))
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, "ColorSetMemberNotAvailableCell", "ColorSetMemberNotAvailable", string.Format("{0:T}", PostProcessingStopped));
                                    else
                                        Builder.AddTableText(Language.HeaderTime, MemberAvailabilityLogOnOff, string.Empty, string.Empty, "-");
                                }

                                // The comment cell always comes last. RenderTableBodyLine then
                                // emits the row from the cells added since SetRowId.
                                Builder.AddTableText(Language.HeaderComment, MemberAvailabilityLogOnOff, string.Empty, string.Empty, Description);
                                Builder.RenderTableBodyLine();

                                // LoggedOn wins once any row has it, and NotAvailable replaces
                                // only the initial LoggedOff. Rows that are LoggedOff and
                                // NotAvailable give NotAvailable; adding one LoggedOn row gives
                                // LoggedOn whatever the row order.
                                if (MemberAvailabilityLogOnOff == "ColorSetMemberNotAvailable" && ColorSetBackground == "ColorSetMemberLoggedOff")
                                    ColorSetBackground = "ColorSetMemberNotAvailable";

                                if (MemberAvailabilityLogOnOff == "ColorSetMemberLoggedOn")
                                    ColorSetBackground = "ColorSetMemberLoggedOn";
                            }
                        }

                        // The combined state is written as the class of an hr hidden with display
                        // none, placed after all rows, including when no row was rendered.
                        Builder.HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, ColorSetBackground);
                        Builder.HtmlWriter.AddAttribute(HtmlTextWriterAttribute.Style, "Display: none;");
                        Builder.HtmlWriter.RenderBeginTag(HtmlTextWriterTag.Hr);
                        Builder.HtmlWriter.RenderEndTag();
                    }
                    catch (Exception ex)
                    {
                        // Logs under the method's trace name and rethrows; the outer handler logs
                        // the same exception again before it leaves the method.
                        Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:QueueMembersLoggedOnOffList", ex);
                        throw;
                    }

                    // Render completes the document before Html is read. Storing the HTML under
                    // the tag key in Query is how the result reaches the caller.
                    Builder.Render();
                    Query[Tagging] = Builder.Html;
                    Builder.Dispose();
                }
                catch (Exception ex)
                {
                    // Also catches failures outside the row loop, such as during header setup. It
                    // logs and rethrows, so callers still see the original exception.
                    Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:QueueMembersLoggedOnOffList", ex);
                    throw;
                }
            }
            finally
            {
                Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:QueueMembersLoggedOnOffList");
            }
        }

    }

}
