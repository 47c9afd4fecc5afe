/*
 * Resolves regex-matched placeholders into values and writes them back into the shared Query
 * dictionary, which acts as both the request input and the result store. PersistentProperty,
 * GlobalProperty, QueueProperty and CallProperty read the match's "Filter" group and fetch a value
 * from Database, GlobalInfo or QueueInfo. They store that value under the Tagging key, either as
 * raw text or, when Query["IsJSON"] is "1", as JSON. UserOrGroupState folds the states of users
 * found by address into one availability code, and GroupList chooses between column headers and
 * group rows. All of the methods trace their entry and exit, log any exception and rethrow it.
 */
using System;
using System.Security.Principal;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PlugInInterface.Enums;
using IpPbxSrv;
using Gurock.SmartInspect;
using Trace;
using Extensions;

namespace PriviTro
{
    #region HtmlParser implementation

    public static partial class HtmlParser
    {
        #region private static void PersistentProperty(Match SingleMatch, String Tagging, Dictionary<String, String> Query)
        /// <summary>
        /// Reads a persistent property addressed by a colon-separated Filter of up to six fields. A
        /// Filter such as "a:b:c:d:e:f:g" uses only the first six segments, so "g" is ignored.
        /// </summary>
        private static void PersistentProperty(Match SingleMatch, String Tagging, Dictionary<String, String> Query)
        {
            Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:PersistentProperty");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:PersistentProperty:Query", Query);
                // Empty segments are kept, so every field stays at its position. For example,
                // "G::K" yields Group "G", an empty Key and AssociatedGroup "K". Any segment that
                // is absent or empty becomes String.Empty.
                var SplitValues = SingleMatch.Groups["Filter"].Value.Split(new char[] { ':' }, StringSplitOptions.None);
                // If there are fewer than six segments, the trailing fields are empty. For
                // example, "G:K" has Length 2, so AssociatedGroup, AssociatedUser,
                // AssociatedQueueID and AssociatedCallID are all String.Empty.
                var Group = SplitValues.Length > 0 ? SplitValues[0] : String.Empty;
                var Key = SplitValues.Length > 1 ? SplitValues[1] : String.Empty;
                var AssociatedGroup = SplitValues.Length > 2 ? SplitValues[2] : String.Empty;
                var AssociatedUser = SplitValues.Length > 3 ? SplitValues[3] : String.Empty;
                var AssociatedQueueID = SplitValues.Length > 4 ? SplitValues[4] : String.Empty;
                var AssociatedCallID = SplitValues.Length > 5 ? SplitValues[5] : String.Empty;
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:PersistentProperty:DataGroup", Group);
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:PersistentProperty:DataKey", Key);
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:PersistentProperty:AssociatedGroup", AssociatedGroup);
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:PersistentProperty:AssociatedUser", AssociatedUser);
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:PersistentProperty:AssociatedQueueID", AssociatedQueueID);
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:PersistentProperty:AssociatedCallID", AssociatedCallID);

                var Content = Database.GetPersistentProperty(Group, Key, AssociatedGroup, AssociatedUser, AssociatedQueueID, AssociatedCallID).ToString();
                // The JSON form is written only when no "ReturnHeaders" key is present. When the
                // license base mode is below Standard, the JSON of the license mode replaces the
                // property value. Query must hold "IsJSON", and on this path also "Callback" and
                // "ResultType", or the indexer throws KeyNotFoundException, which the catch block
                // logs and rethrows.
                if (Query["IsJSON"] == "1" && !Query.ContainsKey("ReturnHeaders")) 
                {
                    Query[Tagging] = LicenseInfo.BaseMode >= LicenseType.Standard ? Content.ToJSON(Query["Callback"], Query["ResultType"]) : LicenseInfo.BaseMode.ToJSON(Query["Callback"], Query["ResultType"]);
                }
                // If IsJSON is "1" but a "ReturnHeaders" key exists, the method returns without
                // writing, so Query[Tagging] keeps its earlier value or stays absent. In every
                // non-JSON case the raw content is stored unchanged.
                if (Query["IsJSON"] == "1") return;
                Query[Tagging] = Content;
            }
            catch (Exception ex)
            { 
                Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:PersistentProperty", ex);
                throw; 
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:PersistentProperty");
            }
        }
        #endregion

        #region private static void GlobalProperty(Match SingleMatch, String Tagging, Dictionary<String, String> Query)
        /// <summary>
        /// The whole Filter value is the property name and is passed without splitting, so colons
        /// stay part of the name. The JSON and license handling is the same as in
        /// PersistentProperty.
        /// </summary>
        private static void GlobalProperty(Match SingleMatch, String Tagging, Dictionary<String, String> Query)
        {
            Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:GlobalProperty");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:GlobalProperty:Query", Query);
                var FilterValue = SingleMatch.Groups["Filter"].Value;
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:GlobalProperty:FilterValue", FilterValue);
                var Content = GlobalInfo.GetGlobalProperty(FilterValue, String.Empty).ToString();
                if (Query["IsJSON"] == "1" && !Query.ContainsKey("ReturnHeaders")) 
                {
                    Query[Tagging] = LicenseInfo.BaseMode >= LicenseType.Standard ? Content.ToJSON(Query["Callback"], Query["ResultType"]) : LicenseInfo.BaseMode.ToJSON(Query["Callback"], Query["ResultType"]);
                }
                if (Query["IsJSON"] == "1") return;
                Query[Tagging] = Content;
            }
            catch (Exception ex)
            { 
                Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:GlobalProperty", ex);
                throw; 
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:GlobalProperty");
            }
        }
        #endregion

        #region private static void QueueProperty(Match SingleMatch, String Tagging, Dictionary<String, String> Query)
        private static void QueueProperty(Match SingleMatch, String Tagging, Dictionary<String, String> Query)
        {
            Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:QueueProperty");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:QueueProperty:Query", Query);
                var FilterValue = SingleMatch.Groups["Filter"].Value;
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:QueueProperty:FilterValue", FilterValue);
                // Needs a "QueueID" entry in Query in addition to the Filter. Without it, the
                // indexer throws before any lookup is made.
                var Content = QueueInfo.GetQueueProperty(Query["QueueID"], FilterValue, String.Empty, true).ToString();
                if (Query["IsJSON"] == "1" && !Query.ContainsKey("ReturnHeaders")) 
                {
                    Query[Tagging] = LicenseInfo.BaseMode >= LicenseType.Standard ? Content.ToJSON(Query["Callback"], Query["ResultType"]) : LicenseInfo.BaseMode.ToJSON(Query["Callback"], Query["ResultType"]);
                }
                if (Query["IsJSON"] == "1") return;
                Query[Tagging] = Content;
            }
            catch (Exception ex)
            { 
                Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:QueueProperty", ex);
                throw; 
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:QueueProperty");
            }
        }
        #endregion

        #region private static void CallProperty(Match SingleMatch, String Tagging, Dictionary<String, String> Query)
        /// <summary>
        /// Needs both "QueueID" and "CallID" in Query. The entry and exit traces use the same label
        /// so that they pair up, although the inner log lines use a different prefix.
        /// </summary>
        private static void CallProperty(Match SingleMatch, String Tagging, Dictionary<String, String> Query)
        {
            Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "CallWebSrv::HtmlParser:CallProperty");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:CallProperty:Query", Query);
                var FilterValue = SingleMatch.Groups["Filter"].Value;
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:CallProperty:FilterValue", FilterValue);
                var Content = QueueInfo.GetCallProperty(Query["QueueID"], Query["CallID"], FilterValue, String.Empty, true).ToString();
                if (Query["IsJSON"] == "1" && !Query.ContainsKey("ReturnHeaders")) 
                {
                    Query[Tagging] = LicenseInfo.BaseMode >= LicenseType.Standard ? Content.ToJSON(Query["Callback"], Query["ResultType"]) : LicenseInfo.BaseMode.ToJSON(Query["Callback"], Query["ResultType"]);
                }
                if (Query["IsJSON"] == "1") return;
                Query[Tagging] = Content;
            }
            catch (Exception ex)
            { 
                Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:CallProperty", ex);
                throw; 
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "CallWebSrv::HtmlParser:CallProperty");
            }
        }
        #endregion

        #region private static void UserOrGroupState(Dictionary<String, String> Query)
        /// <summary>
        /// Takes no match or tagging key and always writes to the fixed key "UserOrGroupState". If
        /// the CDS objects are not ready, it returns before the try block and leaves Query
        /// unchanged.
        /// </summary>
        private static void UserOrGroupState(Dictionary<String, String> Query)
        {
            Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:UserOrGroupState");
            Trace.Tracing.HtmlParser.LogDictionary(Level.Message, "QueueController::HtmlParser:UserOrGroupState:Query", Query);
           
            if (!CDSInfo.IsInitialized || CDSInfo.PBXConfig == null) 
            {
                Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:UserOrGroupState:Velvodex COM object not initialized, exit function");
                return;
            }
            
            try
            {
                var Result = 0;
                var ResultUserName = String.Empty;
                String UserName;
                // A missing "UserName" entry is not an error. An empty address is passed to the
                // lookup instead.
                if (!Query.TryGetValue("UserName", out UserName)) UserName = String.Empty;
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:UserOrGroupState:Filer value", UserName);

                var Stream = (PBXDispatchCollection)CDSInfo.PBXConfig.GetUserByAddress(UserName);
                foreach (PBXConfigUser Candidate in Stream)
                {
                    Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:UserOrGroupState:Username", Candidate.Name);
                    Trace.Tracing.HtmlParser.LogInt(Level.Message, "QueueController::HtmlParser:UserOrGroupState:UserId", Candidate.UserId);
                    Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:UserOrGroupState:State", Candidate.State.ToString());

                    // Result works as a running maximum across all matched users. 2 means
                    // available (logged on or external available), 1 means reachable but busy,
                    // away or do-not-disturb, and 0 means unavailable or logged off. Each case
                    // keeps any higher earlier value, so candidates that are alerting and then
                    // logged off give 1 and then stay at 1. States not listed leave Result
                    // unchanged.
                    switch ((UserStateEx)Candidate.State)
                    {
                        case UserStateEx.UserStateUnavailable: Result = Result > 0 ? Result : 0; break;
                        case UserStateEx.UserStateLoggedOff: Result = Result > 0 ? Result : 0; break;
                        case UserStateEx.UserStateLoggedOn: Result = 2; break;
                        case UserStateEx.UserStateAlerting: Result = Result > 1 ? Result : 1; break;
                        case UserStateEx.UserStateSpeakingInternal: Result = Result > 1 ? Result : 1; break;
                        case UserStateEx.UserStateSpeakingExternal: Result = Result > 1 ? Result : 1; break;
                        case UserStateEx.UserStatePresenting: Result = Result > 1 ? Result : 1; break;
                        case UserStateEx.UserStateAway: Result = Result > 1 ? Result : 1; break;
                        case UserStateEx.UserStateDoNotDisturb: Result = Result > 1 ? Result : 1; break;
                        case UserStateEx.UserStateExternalUnavailable: Result = Result > 0 ? Result : 0; break;
                        case UserStateEx.UserStateExternalAvailable: Result = 2; break;
                        case UserStateEx.UserStateExternalBusy: Result = Result > 1 ? Result : 1; break;
                        case UserStateEx.UserStateExternalAway: Result = Result > 1 ? Result : 1; break;
                        case UserStateEx.UserStateExternalDoNotDisturb: Result = Result > 1 ? Result : 1; break;
                        default: break;
                    }
                    // Holds the name of the last candidate seen. It is reported only when the
                    // lookup returned exactly one user.
                    ResultUserName = Candidate.Name;
                }
                Trace.Tracing.HtmlParser.LogInt(Level.Message, "QueueController::HtmlParser:UserOrGroupState:Return value", Result);
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:UserOrGroupState:Return value", ResultUserName);
                // The stored value has the form "code,name", for example "2,<name>" for one
                // logged-on user. Zero matches give "0,Ambiguous" and two or more give
                // "<code>,Ambiguous", because only a Count of exactly 1 shows the name.
                Query["UserOrGroupState"] = Result.ToString() + "," + (Stream.Count == 1 ? ResultUserName : "Ambiguous");
                Stream = null;

                // Wraps the value in JSON with an empty callback and result type "String",
                // ignoring any Callback or ResultType in Query. Below Standard, the license mode's
                // JSON is stored instead.
                if (Query["IsJSON"] == "1") Query["UserOrGroupState"] = LicenseInfo.BaseMode >= LicenseType.Standard ? Query["UserOrGroupState"].ToJSON("", "String") : LicenseInfo.BaseMode.ToJSON("", "String");
            }
            catch (Exception ex)
            { 
                Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:UserOrGroupState", ex);
                throw; 
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:UserOrGroupState");
            }
        }  
        #endregion

        #region private static void GroupList(String Tagging, Dictionary<String, String> Query, Dictionary<string, string> ParametersQuery, bool ReturnHeaders = false)
        /// <summary>
        /// The filter, column and sorter settings are optional Query entries and default to empty
        /// strings. The method writes to Tagging only in the three JSON branches below, so a
        /// non-JSON request leaves Query[Tagging] untouched.
        /// </summary>
        private static void GroupList(String Tagging, Dictionary<String, String> Query, Dictionary<string, string> ParametersQuery, bool ReturnHeaders = false)
        {
            Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:GroupList");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:GroupList:Query", Query);
                String Filter; if (!Query.TryGetValue("GroupListFilter", out Filter)) Filter = String.Empty;
                String Columns; if (!Query.TryGetValue("GroupListColumns", out Columns)) Columns = String.Empty;
                String Sorter; if (!Query.TryGetValue("GroupListSorter", out Sorter)) Sorter = String.Empty;
                // A caller-supplied ReturnHeaders flag takes precedence and requests headers with
                // the flag true. The non-short-circuit & evaluates Query["IsJSON"] even when
                // ReturnHeaders is false. Neither header branch checks the license.
                if (Query["IsJSON"] == "1" & ReturnHeaders) 
                {
                    Query[Tagging] = GroupInfo.GetHeaders(Filter, Columns, Sorter, true).ToJSON(Query["Callback"], Query["ResultType"]);
                }
                else if (Query["IsJSON"] == "1" && Query.ContainsKey("ReturnHeaders") && Query["ReturnHeaders"] == "1") 
                {
                    Query[Tagging] = GroupInfo.GetHeaders(Filter, Columns, Sorter, false).ToJSON(Query["Callback"], Query["ResultType"]);
                }
                else if (Query["IsJSON"] == "1" && !Query.ContainsKey("ReturnHeaders")) 
                {
                    // Group rows are returned when the base mode is at least Standard or when any
                    // one of four modules is licensed. Otherwise the license mode's JSON is stored
                    // instead of the rows.
                    Query[Tagging] = LicenseInfo.BaseMode >= LicenseType.Standard || LicenseInfo.IsAdminCenterModuleLicensed || LicenseInfo.IsConferenceModuleLicensed || LicenseInfo.IsOperatorBoardModuleLicensed || LicenseInfo.IsSkillMatrixModuleLicensed ?
                        GroupInfo.GetGroups(Filter, Columns, Sorter).ToJSON(Query["Callback"], Query["ResultType"]) : LicenseInfo.BaseMode.ToJSON(Query["Callback"], Query["ResultType"]);
                }
            }
            catch (Exception ex) 
            { 
                Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:GroupList", ex);
                throw; 
            }
            finally
            {
                Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:GroupList");
            }
        }
        #endregion
    }

    #endregion
}
