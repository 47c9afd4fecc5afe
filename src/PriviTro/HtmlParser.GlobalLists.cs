/*
 * Builds the data behind page placeholders. Each handler reads request values from the Query
 * dictionary, gathers data from static info classes (holidays, phonebook, licence, versions, sound
 * files, internal numbers, translation languages) and writes the result back into the same
 * dictionary under the key named by Tagging, so Query is both input and output and callers read
 * Query[Tagging] afterwards. All eight handlers share one frame: an enter trace, a verbose dump of
 * the query, the work, log-and-rethrow on failure, and a leave trace in finally. JSON results pass
 * through ToJSON with the request's Callback and ResultType values, so those keys must be in Query
 * whenever JSON is produced, or the indexer throws KeyNotFoundException. AnnouncementsList uses
 * IsPathInsideFolder to confine a queue's sound folder to the sound-files root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using System.Web;
using System.Windows.Forms;

using System.IO;

using Extensions;

using PlugInInterface.Definitions;

using PriviTro.EmbeddedResources;

using System.Globalization;

using Gurock.SmartInspect;

using PriviTro.ExternalDevicesInterop;

using SharedExtensions;

using Google.Cloud.Speech.V2;
using Trace;


namespace PriviTro
{
    public static partial class HtmlParser
    {
        /// <summary>
        /// Fills Query[Tagging] with holiday headers or holiday rows as JSON. It writes nothing
        /// when IsJSON is not "1", or when the query carries a ReturnHeaders key whose value is not
        /// "1" and the ReturnHeaders argument is false. Query must contain IsJSON, and the read
        /// throws KeyNotFoundException otherwise.
        /// </summary>
        private static void HolidaysList(string Tagging, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery, bool ReturnHeaders = false)
        {
            // The matching LeaveThreadEx sits in finally, so the enter/leave trace pair stays
            // balanced even when the body throws.
            Trace.TracingExtensionMethods.EnterThreadEx(Trace.Tracing.HtmlParser, Level.Message, "QueueController::HtmlParser:HolidaysList");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:HolidaysList:Query", Query);

                // Missing filter, column or sorter parameters become empty strings and are passed
                // to HolidayInfo as they are.
                string HolidaysListFilter; if (!Query.TryGetValue("HolidaysListFilter", out HolidaysListFilter)) HolidaysListFilter = string.Empty;
                string HolidaysListColumns; if (!Query.TryGetValue("HolidaysListColumns", out HolidaysListColumns)) HolidaysListColumns = string.Empty;
                string HolidaysListSorter; if (!Query.TryGetValue("HolidaysListSorter", out HolidaysListSorter)) HolidaysListSorter = string.Empty;

                // Branches are tested in order. The ReturnHeaders argument wins over the query
                // key. For example, IsJSON="1" with the argument false and a query
                // ReturnHeaders="1" takes the second branch, and IsJSON="1" with no ReturnHeaders
                // key takes the third. The single & still evaluates both sides, which gives the
                // same result here because both are plain bools.
                if (Query["IsJSON"] == "1" & ReturnHeaders == true)
                {
                    // Header request made by the calling code; GetHeaders receives true in this
                    // case and false in the query-driven case below.
                    Query[Tagging] = HolidayInfo.GetHeaders(HolidaysListFilter, HolidaysListColumns, HolidaysListSorter, true).ToJSON(Query["Callback"], Query["ResultType"]);
                } else if (Query["IsJSON"] == "1" && Query.ContainsKey("ReturnHeaders") && Query["ReturnHeaders"] == "1")
                {
                    // Header request coming from the client through ReturnHeaders=1 in the query.
                    Query[Tagging] = HolidayInfo.GetHeaders(HolidaysListFilter, HolidaysListColumns, HolidaysListSorter, false).ToJSON(Query["Callback"], Query["ResultType"]);
                }
                else if (Query["IsJSON"] == "1" && !Query.ContainsKey("ReturnHeaders"))
                {
                    // Only reached when ReturnHeaders is absent from the query entirely, so any
                    // other ReturnHeaders value yields no output.
                    Query[Tagging] = HolidayInfo.GetHolidays(HolidaysListFilter, HolidaysListColumns, HolidaysListSorter).ToJSON(Query["Callback"], Query["ResultType"]);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged under this method's tag, and the bare throw rethrows it
                // with its original stack trace to the caller.
                Trace.TracingExtensionMethods.TryLogException(Trace.Tracing.HtmlParser, "QueueController::HtmlParser:HolidaysList", ex);

                throw;
            }
            finally
            {
                Trace.TracingExtensionMethods.LeaveThreadEx(Trace.Tracing.HtmlParser, Level.Message, "QueueController::HtmlParser:HolidaysList");
            }
        }

        /// <summary>
        /// Same dispatch as HolidaysList but over PhonebookInfo, with an extra licence check before
        /// rows are returned. Headers are still returned whatever the licence mode is.
        /// </summary>
        private static void GlobalPhonebook(string Tagging, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery, bool ReturnHeaders = false)
        {
            Trace.TracingExtensionMethods.EnterThreadEx(Trace.Tracing.HtmlParser, Level.Message, "QueueController::HtmlParser:GlobalPhonebook");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:GlobalPhonebook:Query", Query);

                // Absent phonebook parameters default to empty strings.
                string GlobalPhonebookFilter; if (!Query.TryGetValue("GlobalPhonebookFilter", out GlobalPhonebookFilter)) GlobalPhonebookFilter = string.Empty;
                string GlobalPhonebookColumns; if (!Query.TryGetValue("GlobalPhonebookColumns", out GlobalPhonebookColumns)) GlobalPhonebookColumns = string.Empty;
                string GlobalPhonebookSorter; if (!Query.TryGetValue("GlobalPhonebookSorter", out GlobalPhonebookSorter)) GlobalPhonebookSorter = string.Empty;

                // Same three-way order as HolidaysList: argument-driven headers, query-driven
                // headers, then rows.
                if (Query["IsJSON"] == "1" & ReturnHeaders == true)
                {
                    Query[Tagging] = PhonebookInfo.GetHeaders(GlobalPhonebookFilter, GlobalPhonebookColumns, GlobalPhonebookSorter, true).ToJSON(Query["Callback"], Query["ResultType"]);
                }
                else if (Query["IsJSON"] == "1" && Query.ContainsKey("ReturnHeaders") && Query["ReturnHeaders"] == "1")
                {
                    Query[Tagging] = PhonebookInfo.GetHeaders(GlobalPhonebookFilter, GlobalPhonebookColumns, GlobalPhonebookSorter, false).ToJSON(Query["Callback"], Query["ResultType"]);
                }
                else if (Query["IsJSON"] == "1" && !Query.ContainsKey("ReturnHeaders"))
                {
                    // Below LicenseType.Evaluation, the licence mode value is serialised in place
                    // of the phonebook rows. The client must therefore tell the two payload shapes
                    // apart.
                    Query[Tagging] = (LicenseInfo.BaseMode >= LicenseType.Evaluation ? PhonebookInfo.GetPhonebook(GlobalPhonebookFilter, GlobalPhonebookColumns, GlobalPhonebookSorter).ToJSON(Query["Callback"], Query["ResultType"]) : ((object)LicenseInfo.BaseMode).ToJSON(Query["Callback"], Query["ResultType"]));
                }
            }
            catch (Exception ex)
            {
                Trace.TracingExtensionMethods.TryLogException(Trace.Tracing.HtmlParser, "QueueController::HtmlParser:GlobalPhonebook", ex);

                throw;
            }
            finally
            {
                Trace.TracingExtensionMethods.LeaveThreadEx(Trace.Tracing.HtmlParser, Level.Message, "QueueController::HtmlParser:GlobalPhonebook");
            }
        }

        /// <summary>
        /// Serialises a fixed set of server-wide settings as one JSON object, keyed by constant
        /// names that the client reads. No query parameter changes the content. Query is only
        /// logged here, and its Callback and ResultType values are passed on to ToJSON.
        /// </summary>
        private static void GlobalParametersList(string Tagging, Dictionary<string, string> Query)
        {
            Trace.TracingExtensionMethods.EnterThreadEx(Trace.Tracing.HtmlParser, Level.Message, "QueueController::HtmlParser:GlobalParametersList");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:GlobalParametersList:Query", Query);

                // Values are mixed: most are strings, while the group entries are added as
                // whatever objects GroupInfo returns, and ToJSON serialises each as it finds it.
                var GlobalParameters = new Dictionary<string, object>();

                // Name of the current culture, while DefaultLanguage is the name of what
                // ToTopCulture returns for it.
                GlobalParameters.Add("Language", Globals.Culture.Name);
                GlobalParameters.Add("DefaultLanguage", Globals.Culture.ToTopCulture().Name);
                GlobalParameters.Add("ServiceAccount", Account.ServiceAccount);
                GlobalParameters.Add("ServiceAccountDomain", Account.ServiceDomain);
                GlobalParameters.Add("ServiceAccountUserName", Account.ServiceUsername);
                // The invariant culture keeps the number free of locale group separators, so the
                // client can parse it the same way on every server.
                GlobalParameters.Add("RefreshTimeout", PriviTro.Globals.RefreshPageTimeout.ToString(CultureInfo.InvariantCulture));
                GlobalParameters.Add("QueueControllerHotlinesUserName", UserInfo.QueueControllerHotlinesUserName);
                // This pairs the hotline user name with NumberInfo.DialableNumber, the same number
                // that prefixes the play handlers built in AnnouncementsList.
                GlobalParameters.Add("QueueControllerHotlinesUserNumber", NumberInfo.DialableNumber);
                GlobalParameters.Add("CTIPlusUserName", UserInfo.CTIPlusUserName);
                GlobalParameters.Add("ConferenceUserName", UserInfo.ConferenceUserName);
                GlobalParameters.Add("MobileExtensionManagerUserName", UserInfo.MobileExtensionManagerUserName);
                GlobalParameters.Add("EveryOneGroup", GroupInfo.EveryOneGroup);
                // The product version keys are filled from VelvodexWareVersion, with the two
                // versions turned into strings through ToString.
                GlobalParameters.Add("SwyxProductVersion", VelvodexWareVersion.VelvodexProductVersion.ToString());
                GlobalParameters.Add("SwyxProductName", VelvodexWareVersion.VelvodexProductName);
                GlobalParameters.Add("IpPbxServerVersion", VelvodexWareVersion.IpPbxServerVersion.ToString());
                GlobalParameters.Add("DialHandler", VelvodexWareVersion.DialHandler);
                // The group collections are added as objects and not as strings, so they appear as
                // nested JSON.
                GlobalParameters.Add("AdministrationGroups", GroupInfo.AdministrationGroups);
                GlobalParameters.Add("SpecialGroups", GroupInfo.SpecialGroups);
                GlobalParameters.Add("SpecialManagementGroups", GroupInfo.SpecialManagementGroups);
                GlobalParameters.Add("ConferencingGroups", GroupInfo.ConferencingGroups);


                // Dictionary.Add would throw on a repeated key, and every key above is a distinct
                // literal.
                Query[Tagging] = GlobalParameters.ToJSON(Query["Callback"], Query["ResultType"]);
            }
            catch (Exception ex)
            {
                Trace.TracingExtensionMethods.TryLogException(Trace.Tracing.HtmlParser, "QueueController::HtmlParser:GlobalParametersList", ex);

                throw;
            }
            finally
            {
                Trace.TracingExtensionMethods.LeaveThreadEx(Trace.Tracing.HtmlParser, Level.Message, "QueueController::HtmlParser:GlobalParametersList");
            }
        }

        /// <summary>
        /// Serialises the base licence and each licensed option as one flat JSON object. Every
        /// option contributes its key, mode, expiration and installed dates, plus an Is…Licensed
        /// flag, and the block ends with installation identity and version details. Nothing in the
        /// query alters the content.
        /// </summary>
        private static void LicenseParametersList(string Tagging, Dictionary<string, string> Query)
        {
            Trace.TracingExtensionMethods.EnterThreadEx(Trace.Tracing.HtmlParser, Level.Message, "QueueController::HtmlParser:LicenseParametersList");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:LicenseParametersList:Query", Query);

                var GlobalParameters = new Dictionary<string, object>();

                GlobalParameters.Add("BaseLicensedKey", LicenseInfo.BaseLicensedKey);
                // Counts use the invariant culture so thousands separators never appear, whatever
                // the server locale is.
                GlobalParameters.Add("BaseLicensedQueues", LicenseInfo.BaseLicensedQueues.ToString(CultureInfo.InvariantCulture));
                GlobalParameters.Add("BaseLicensedVersion", LicenseInfo.BaseLicensedVersion.ToString());
                // The enum's ToString gives the member name, for example Evaluation, and not its
                // numeric value.
                GlobalParameters.Add("BaseMode", LicenseInfo.BaseMode.ToString());
                // "s" is the sortable pattern yyyy-MM-ddTHH:mm:ss. It is the same under every
                // culture, so the client can parse every date key alike.
                GlobalParameters.Add("BaseExpirationDate", LicenseInfo.BaseExpirationDate.ToString("s"));
                GlobalParameters.Add("BaseInstalledDate", LicenseInfo.BaseInstalledDate.ToString("s"));

                GlobalParameters.Add("OptionUserQueuesLicensedKey", LicenseInfo.OptionUserQueuesLicensedKey);
                GlobalParameters.Add("OptionUserQueuesLicensedUsers", LicenseInfo.OptionUserQueuesLicensedUsers.ToString(CultureInfo.InvariantCulture));
                GlobalParameters.Add("OptionUserQueuesMode", LicenseInfo.OptionUserQueuesMode.ToString());
                GlobalParameters.Add("OptionUserQueuesExpirationDate", LicenseInfo.OptionUserQueuesExpirationDate.ToString("s"));
                GlobalParameters.Add("OptionUserQueuesInstalledDate", LicenseInfo.OptionUserQueuesInstalledDate.ToString("s"));

                // bool.ToString yields "True" or "False" with a capital first letter, and this
                // value goes out as a string and not as a JSON boolean.
                GlobalParameters.Add("IsUserQueuesModuleLicensed", LicenseInfo.IsUserQueuesModuleLicensed.ToString());

                GlobalParameters.Add("OptionAdminCenterLicensedKey", LicenseInfo.OptionAdminCenterLicensedKey);
                GlobalParameters.Add("OptionAdminCenterMode", LicenseInfo.OptionAdminCenterMode.ToString());
                GlobalParameters.Add("OptionAdminCenterExpirationDate", LicenseInfo.OptionAdminCenterExpirationDate.ToString("s"));
                GlobalParameters.Add("OptionAdminCenterInstalledDate", LicenseInfo.OptionAdminCenterInstalledDate.ToString("s"));

                GlobalParameters.Add("IsAdminCenterModuleLicensed", LicenseInfo.IsAdminCenterModuleLicensed.ToString());

                GlobalParameters.Add("OptionOperatorBoardLicensedKey", LicenseInfo.OptionOperatorBoardLicensedKey);
                GlobalParameters.Add("OptionOperatorBoardMode", LicenseInfo.OptionOperatorBoardMode.ToString());
                GlobalParameters.Add("OptionOperatorBoardExpirationDate", LicenseInfo.OptionOperatorBoardExpirationDate.ToString("s"));
                GlobalParameters.Add("OptionOperatorBoardInstalledDate", LicenseInfo.OptionOperatorBoardInstalledDate.ToString("s"));

                GlobalParameters.Add("IsOperatorBoardModuleLicensed", LicenseInfo.IsOperatorBoardModuleLicensed.ToString());

                GlobalParameters.Add("OptionSkillMatrixLicensedKey", LicenseInfo.OptionSkillMatrixLicensedKey);
                GlobalParameters.Add("OptionSkillMatrixMode", LicenseInfo.OptionSkillMatrixMode.ToString());
                GlobalParameters.Add("OptionSkillMatrixExpirationDate", LicenseInfo.OptionSkillMatrixExpirationDate.ToString("s"));
                GlobalParameters.Add("OptionSkillMatrixInstalledDate", LicenseInfo.OptionSkillMatrixInstalledDate.ToString("s"));

                GlobalParameters.Add("IsSkillMatrixModuleLicensed", LicenseInfo.IsSkillMatrixModuleLicensed.ToString());

                GlobalParameters.Add("OptionConferenceLicensedKey", LicenseInfo.OptionConferenceLicensedKey);
                GlobalParameters.Add("OptionConferenceLicensedRooms", LicenseInfo.OptionConferenceLicensedRooms.ToString(CultureInfo.InvariantCulture));
                GlobalParameters.Add("OptionConferenceMode", LicenseInfo.OptionConferenceMode.ToString());
                GlobalParameters.Add("OptionConferenceExpirationDate", LicenseInfo.OptionConferenceExpirationDate.ToString("s"));
                GlobalParameters.Add("OptionConferenceInstalledDate", LicenseInfo.OptionConferenceInstalledDate.ToString("s"));

                GlobalParameters.Add("IsConferenceModuleLicensed", LicenseInfo.IsConferenceModuleLicensed.ToString());

                GlobalParameters.Add("OptionWallboardLicensedKey", LicenseInfo.OptionWallboardLicensedKey);
                GlobalParameters.Add("OptionWallboardLicensedWallboards", LicenseInfo.OptionWallboardLicensedWallboards.ToString(CultureInfo.InvariantCulture));
                GlobalParameters.Add("OptionWallboardMode", LicenseInfo.OptionWallboardMode.ToString());
                GlobalParameters.Add("OptionWallboardExpirationDate", LicenseInfo.OptionWallboardExpirationDate.ToString("s"));
                GlobalParameters.Add("OptionWallboardInstalledDate", LicenseInfo.OptionWallboardInstalledDate.ToString("s"));

                GlobalParameters.Add("IsWallboardModuleLicensed", LicenseInfo.IsWallboardModuleLicensed.ToString());

                // The JSON keys here say PlugIn while the properties say PlugIns, and clients
                // depend on the key spelling and not the property names.
                GlobalParameters.Add("OptionPlugInLicensedKey", LicenseInfo.OptionPlugInsLicensedKey);
                // The plug-in, user and group entries are added without ToString, so ToJSON
                // serialises whatever objects these properties hold.
                GlobalParameters.Add("OptionPlugInLicensedPlugIns", LicenseInfo.OptionPlugInsLicensedPlugIns);
                GlobalParameters.Add("OptionPlugInsLicensedPlugInUsers", LicenseInfo.OptionPlugInsLicensedPlugInUsers);
                GlobalParameters.Add("OptionPlugInsLicensedPlugInGroups", LicenseInfo.OptionPlugInsLicensedPlugInGroups);
                GlobalParameters.Add("OptionPlugInMode", LicenseInfo.OptionPlugInsMode.ToString());
                GlobalParameters.Add("OptionPlugInExpirationDate", LicenseInfo.OptionPlugInsExpirationDate.ToString("s"));
                GlobalParameters.Add("OptionPlugInInstalledDate", LicenseInfo.OptionPlugInsInstalledDate.ToString("s"));

                GlobalParameters.Add("IsPlugInModuleLicensed", LicenseInfo.IsPlugInsModuleLicensed.ToString());

                GlobalParameters.Add("OptionGoogleAPIServicesLicensedKey", LicenseInfo.OptionGoogleAPIServicesLicensedKey);
                GlobalParameters.Add("OptionGoogleAPIServicesMode", LicenseInfo.OptionGoogleAPIServicesMode.ToString());
                GlobalParameters.Add("OptionGoogleAPIServicesExpirationDate", LicenseInfo.OptionGoogleAPIServicesExpirationDate.ToString("s"));
                GlobalParameters.Add("OptionGoogleAPIServicesInstalledDate", LicenseInfo.OptionGoogleAPIServicesInstalledDate.ToString("s"));

                GlobalParameters.Add("IsGoogleAPIServicesModuleLicensed", LicenseInfo.IsGoogleAPIServicesModuleLicensed.ToString());

                // LicensedCustomer is dereferenced, so a null customer throws
                // NullReferenceException, which the catch logs and rethrows.
                GlobalParameters.Add("LicensedCustomer", LicenseInfo.LicensedCustomer.CompanyName);
                GlobalParameters.Add("SerialNumber", LicenseInfo.SerialNumber);
                GlobalParameters.Add("InstalledDNSServerName", LicenseInfo.InstalledDNSServerName);
                GlobalParameters.Add("InstalledVolumeID", LicenseInfo.InstalledVolumeID);
                // The installed-version keys come from QueueControllerVersion and not from the
                // licence, so they describe the running build.
                GlobalParameters.Add("InstalledVersionLabel", QueueControllerVersion.VersionLabel);
                GlobalParameters.Add("InstalledVersion", QueueControllerVersion.Version.ToString());
                GlobalParameters.Add("InstalledMPVersion", QueueControllerVersion.MPVersion.ToString());
                GlobalParameters.Add("InstalledQFVersion", QueueControllerVersion.QFVersion.ToString());

                // Like the other handlers, this returns nothing and hands its result back only
                // through Query[Tagging].
                Query[Tagging] = GlobalParameters.ToJSON(Query["Callback"], Query["ResultType"]);
            }
            catch (Exception ex)
            {
                Trace.TracingExtensionMethods.TryLogException(Trace.Tracing.HtmlParser, "QueueController::HtmlParser:LicenseParametersList", ex);

                throw;
            }
            finally
            {
                Trace.TracingExtensionMethods.LeaveThreadEx(Trace.Tracing.HtmlParser, Level.Message, "QueueController::HtmlParser:LicenseParametersList");
            }
        }

        /// <summary>
        /// Produces an HTML anchor, not JSON, showing the running version label with an update
        /// notice. A quickfix is checked first, then a major version, then a minor version, so only
        /// the first available kind is shown.
        /// </summary>
        private static void VersionAndUpdates(string Tagging, Dictionary<string, string> Query)
        {
            Trace.TracingExtensionMethods.EnterThreadEx(Trace.Tracing.HtmlParser, Level.Message, "QueueController::HtmlParser:VersionAndUpdates");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:VersionAndUpdates:Query", Query);

                // Every branch below assigns this variable, so it is always set before it is
                // stored.
                string StringToReturn;

                // A pending quickfix hides any major or minor notice, even when those flags are
                // also set.
                if (LicenseInfo.NewQuickfixAvailable)
                {
                    // The anchor links straight to the quickfix download and opens it in a new
                    // tab. The link and description are inserted into the markup as they are.
                    StringToReturn = "<a id=\"VersionAndUpdates\" href=\"" + LicenseInfo.NewQuickfixDownloadLink
                                         + "\" target=\"_blank\" class=\"mdl-navigation__link\">Version: " + QueueControllerVersion.VersionLabel + "<br><span>" + Language.VersionNewQuickfix
                                         + ": " + LicenseInfo.NewQuickfixDescription + "</span></a>";
                }
                else if (LicenseInfo.NewMajorVersionAvailable)
                {
                    // For a major version the link is a mailto whose subject carries the server
                    // name, volume ID and current version label, and the text adds
                    // Language.VersionNotFree.
                    StringToReturn = "<a id=\"VersionAndUpdates\" href=\"mailto:license@vendor.example?Subject=Update license request[Server name:" + LicenseInfo.InstalledDNSServerName + " | Volume ID:" + LicenseInfo.InstalledVolumeID + " | Product:Contact Center " + QueueControllerVersion.VersionLabel + "]\""
                                          + " target=\"_blank\" class=\"mdl-navigation__link\">Version: " + QueueControllerVersion.VersionLabel + "<br><span>" + Language.VersionNewVersion
                                          + ": " + LicenseInfo.NewMajorVersionDescription + "<br>" + Language.VersionNotFree  + "</span></a>";
                }
                else if (LicenseInfo.NewMinorVersionAvailable)
                {
                    // A minor version links to its download and adds Language.VersionFree to the
                    // text.
                    StringToReturn = "<a id=\"VersionAndUpdates\" href=\"" + LicenseInfo.NewMinorVersionDownloadLink
                                           + "\" target=\"_blank\" class=\"mdl-navigation__link\">Version: " + QueueControllerVersion.VersionLabel + "<br><span>" + Language.VersionNewVersion
                                           + ": " + LicenseInfo.NewMinorVersionDescription + "<br>" + Language.VersionFree + "</span></a>";
                }
                else
                {
                    // With no update the anchor has no href, so it shows the version but goes
                    // nowhere.
                    StringToReturn = "<a id=\"VersionAndUpdates\" class=\"mdl-navigation__link\">Version: " + QueueControllerVersion.VersionLabel + "<br><span>" + Language.VersionNoUpdate + "</span></a>";
                }
                // The result is raw HTML, so Callback and ResultType are not read here.
                Query[Tagging] = StringToReturn;
            }
            catch (Exception ex)
            {
                Trace.TracingExtensionMethods.TryLogException(Trace.Tracing.HtmlParser, "QueueController::HtmlParser:VersionAndUpdates", ex);

                throw;
            }
            finally
            {
                Trace.TracingExtensionMethods.LeaveThreadEx(Trace.Tracing.HtmlParser, Level.Message, "QueueController::HtmlParser:VersionAndUpdates");
            }
        }

        /// <summary>
        /// Lists sound files as Announcement objects in JSON. Scope and category come first from
        /// the query, then from the three flags. A scope of exactly Queue reads .wav files from
        /// disk, scopes with Global or Queue query the file facade across all owners, and User
        /// scope queries it for one user.
        /// </summary>
        private static void AnnouncementsList(string Tagging, Dictionary<string, string> Query, bool Global = false, bool Hotline = false, bool HoldMusic = false)
        {
            Trace.TracingExtensionMethods.EnterThreadEx(Trace.Tracing.HtmlParser, Level.Message, "QueueController::HtmlParser:AnnouncementsList");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:AnnouncementsList:Query", Query);

                // Defaults used when the query says nothing: announcements, global scope.
                SWConfigDataClientLib.Proxies.Files.PreDefinedFileCategory PreDefinedFileCategory = SWConfigDataClientLib.Proxies.Files.PreDefinedFileCategory.Announcements;
                SWConfigDataClientLib.Proxies.Files.FileScope FileScope = SWConfigDataClientLib.Proxies.Files.FileScope.Global;

                // The presence of UserName alone switches to user scope, and Username stays null
                // when the key is missing.
                string Username; if (Query.TryGetValue("UserName", out Username)) FileScope = SWConfigDataClientLib.Proxies.Files.FileScope.User;

                // QueueID is checked after UserName, so when both are present the queue scope
                // wins.
                string QueueID; if (Query.TryGetValue("QueueID", out QueueID)) FileScope = SWConfigDataClientLib.Proxies.Files.FileScope.Queue;

                // An unparsable Category falls back to Announcements, because a failed
                // Enum.TryParse overwrites the out variable with its default.
                if (Query.ContainsKey("Category") && !Enum.TryParse(Query["Category"], out PreDefinedFileCategory)) PreDefinedFileCategory = SWConfigDataClientLib.Proxies.Files.PreDefinedFileCategory.Announcements;
                // Scope=HoldMusic, in any casing, combines the Global and Queue flags. Any other
                // Scope value is parsed as a FileScope name and falls back to Global when parsing
                // fails, and it overrides the scope set by UserName or QueueID.
                if (Query.ContainsKey("Scope") && Query["Scope"].Equals("HoldMusic", StringComparison.OrdinalIgnoreCase)) {
                    FileScope = SWConfigDataClientLib.Proxies.Files.FileScope.Global | SWConfigDataClientLib.Proxies.Files.FileScope.Queue;
                } else if (Query.ContainsKey("Scope") && !Enum.TryParse(Query["Scope"], out FileScope)) FileScope = SWConfigDataClientLib.Proxies.Files.FileScope.Global;

                // Logged before the flags below can replace the user name.
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:AnnouncementsList:UserName", Username);

                // The three flags are applied in this order and each sets scope, category and user
                // name, so when several are true the last one wins. For example, Global and
                // HoldMusic together end as Global|Queue with Music.
                if (Global)
                {
                    FileScope = SWConfigDataClientLib.Proxies.Files.FileScope.Global;
                    PreDefinedFileCategory = SWConfigDataClientLib.Proxies.Files.PreDefinedFileCategory.Announcements;
                    Username = String.Empty;
                }

                if (Hotline)
                {
                    FileScope = SWConfigDataClientLib.Proxies.Files.FileScope.User;
                    PreDefinedFileCategory = SWConfigDataClientLib.Proxies.Files.PreDefinedFileCategory.Announcements;
                    Username = UserInfo.QueueControllerHotlinesUserName;
                }

                if (HoldMusic)
                {
                    FileScope = SWConfigDataClientLib.Proxies.Files.FileScope.Global | SWConfigDataClientLib.Proxies.Files.FileScope.Queue;
                    PreDefinedFileCategory = SWConfigDataClientLib.Proxies.Files.PreDefinedFileCategory.Music;
                    Username = String.Empty;
                }

                // An empty list is serialised when no branch below adds anything, for example with
                // user scope and an unknown user name.
                List<Announcement> AnnouncementResults = new List<Announcement>();

                // Exact equality: the combined Global|Queue value does not take this branch and
                // goes to the file facade instead.
                if (FileScope == SWConfigDataClientLib.Proxies.Files.FileScope.Queue)
                {
                    // GetFullPath resolves any ".." inside QueueID, so the check below compares
                    // real locations.
                    string SoundFilesFolder = System.IO.Path.GetFullPath(System.IO.Path.Combine(Application.StartupPath, "Config", "AdminCenter", "SoundFiles"));
                    string QueueSoundFilesFolder = System.IO.Path.GetFullPath(System.IO.Path.Combine(SoundFilesFolder, QueueID));
                    // A QueueID that leads outside SoundFiles makes this false, and the queue
                    // folder is then skipped while global files are still listed.
                    if (IsPathInsideFolder(SoundFilesFolder, QueueSoundFilesFolder))
                    {
                        // Only .wav files in the queue folder itself are read, without subfolders.
                        // Each one is tagged with filesystem_queue and its QueueID.
                        foreach (string item in Directory.GetFiles(QueueSoundFilesFolder, "*.wav"))
                        {
                            AnnouncementResults.Add(new Announcement() {
                                Name = System.IO.Path.GetFileName(item),
                                Path = System.IO.Path.GetFullPath(item),
                                Scope = "filesystem_queue",
                                QueueID = QueueID
                            });
                        }
                    }
                    // Global sound files from the root folder are always added after the queue's
                    // own files in this branch.
                    foreach (string item in Directory.GetFiles(System.IO.Path.Combine(Application.StartupPath, "Config", "AdminCenter", "SoundFiles"), "*.wav"))
                    {
                        AnnouncementResults.Add(new Announcement()
                        {
                            Name = System.IO.Path.GetFileName(item),
                            Path = System.IO.Path.GetFullPath(item),
                            Scope = "filesystem_global"
                        });
                    }
                } else if (CDSInfo.FilesFacade != null && (FileScope.HasFlag(SWConfigDataClientLib.Proxies.Files.FileScope.Global) || FileScope.HasFlag(SWConfigDataClientLib.Proxies.Files.FileScope.Queue)))
                {
                    // Reached with Global, Global|Queue or other scopes that hold either flag, and
                    // only when FilesFacade is set. The owner ID passed is 0. A non-blank culture
                    // marks the entry as text-to-speech.
                    AnnouncementResults.AddRange(from IpPbxFile in CDSInfo.FilesFacade.GetFileList("%", FileScope, PreDefinedFileCategory, 0, false).Cast<SWConfigDataClientLib.Proxies.Files.FileListEntry>()
                                                       select new Announcement()
                                                       {
                                                           // PlayHandler is the dial handler, then the dialable
                                                           // number, then "900", then the FileID hash with "-"
                                                           // replaced by "0". A hash of -42 gives "…900042",
                                                           // which keeps the string made only of dial digits.
                                                           // HashCode keeps the minus sign.
                                                           Name = IpPbxFile.Name,
                                                           Description = IpPbxFile.Description.Ellipsis(1020),
                                                           LanguageCode = IpPbxFile.Culture.Trim(),
                                                           Scope = string.IsNullOrWhiteSpace(IpPbxFile.Culture) ? "database_global" : "database_tts_global",
                                                           HashCode = IpPbxFile.FileID.GetHashCode().ToString(),
                                                           PlayHandler = VelvodexWareVersion.DialHandler + NumberInfo.DialableNumber + "900" + IpPbxFile.FileID.GetHashCode().ToString().Replace("-", "0")
                                                       });
                } else {
                    // Filled by TryGetUserIDFromUserName, and only used when that call succeeds.
                    string UserID;
                    // User scope needs both the facade and a resolvable user. Otherwise nothing is
                    // added and the result stays an empty list.
                    if (CDSInfo.FilesFacade != null && FileScope == SWConfigDataClientLib.Proxies.Files.FileScope.User && UserInfo.TryGetUserIDFromUserName(Username, out UserID, null)) {
                        // The user ID string is converted with ToInt32 to serve as the owner ID,
                        // and each entry also keeps that ID as a string.
                        AnnouncementResults.AddRange(from IpPbxFile in CDSInfo.FilesFacade.GetFileList("%", SWConfigDataClientLib.Proxies.Files.FileScope.User, PreDefinedFileCategory, UserID.ToInt32(), false).Cast<SWConfigDataClientLib.Proxies.Files.FileListEntry>()
                                                           select new Announcement()
                                                           {
                                                               Name = IpPbxFile.Name,
                                                               Description = IpPbxFile.Description.Ellipsis(1020),
                                                               LanguageCode = IpPbxFile.Culture.Trim(),
                                                               Scope = string.IsNullOrWhiteSpace(IpPbxFile.Culture) ? "database_user" : "database_tts_user",
                                                               UserID = UserID,
                                                               HashCode = IpPbxFile.FileID.GetHashCode().ToString(),
                                                               PlayHandler = VelvodexWareVersion.DialHandler + NumberInfo.DialableNumber + "900" + IpPbxFile.FileID.GetHashCode().ToString().Replace("-", "0")
                                                           });
                    }
                }
                // Callback and ResultType must be present here, even though nothing else in this
                // method reads them.
                Query[Tagging] = AnnouncementResults.ToJSON(Query["Callback"], Query["ResultType"]);
            }
            catch (Exception ex)
            {
                Trace.TracingExtensionMethods.TryLogException(Trace.Tracing.HtmlParser, "QueueController::HtmlParser:AnnouncementsList", ex);

                throw;
            }
            finally
            {
                Trace.TracingExtensionMethods.LeaveThreadEx(Trace.Tracing.HtmlParser, Level.Message, "QueueController::HtmlParser:AnnouncementsList");
            }
        }

        /// <summary>
        /// Tells whether FullPath lies in BaseFolder or is BaseFolder itself. The check is textual
        /// and case-insensitive, so both paths should already be full paths.
        /// </summary>
        private static bool IsPathInsideFolder(string BaseFolder, string FullPath)
        {
            // Trimming and then adding exactly one separator stops sibling names from matching.
            // For example, base C:\S gives C:\S\, which C:\S2\ does not start with, while C:\S\7\
            // does.
            string BaseWithSeparator = BaseFolder.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string PathWithSeparator = FullPath.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            // Ordinal comparison ignoring case treats C:\s\7 and C:\S\7 as the same folder.
            return PathWithSeparator.StartsWith(BaseWithSeparator, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Serialises the internal numbers of one user or one group as a JSON list. UserName takes
        /// priority over GroupName, the Hotline flag forces the hotline user, and an empty list is
        /// returned when neither name is known.
        /// </summary>
        private static void NumbersList(string Tagging, Dictionary<string, string> Query, bool Hotline = false)
        {
            Trace.TracingExtensionMethods.EnterThreadEx(Trace.Tracing.HtmlParser, Level.Message, "QueueController::HtmlParser:NumbersList");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:NumbersList:Query", Query);

                // Missing names become empty strings, which the checks below treat as not given.
                string UserName; if (!Query.TryGetValue("UserName", out UserName)) UserName = string.Empty;
                string GroupName; if (!Query.TryGetValue("GroupName", out GroupName)) GroupName = string.Empty;
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:NumbersList:UserName", UserName);
                Trace.Tracing.HtmlParser.LogString(Level.Message, "QueueController::HtmlParser:NumbersList:GroupName", GroupName);

                // Applied after logging, so the trace shows the requested name and not the hotline
                // user.
                if (Hotline)
                {
                    UserName = UserInfo.QueueControllerHotlinesUserName;
                }

                // The empty list is the result when neither name is set. It is also passed as the
                // third argument to the property lookups below.
                ListEx<string> NumbersList = new ListEx<string>();
                // The lookup result is cast to ListEx<string>, and a value of any other type
                // throws InvalidCastException, which the catch logs and rethrows.
                if (UserName != string.Empty) NumbersList = (ListEx<string>)UserInfo.GetUserProperty(UserName, "InternalNumbers", NumbersList, true, null);
                else if (GroupName != string.Empty) NumbersList = (ListEx<string>)GroupInfo.GetGroupProperty(GroupName, "InternalNumbers", NumbersList, true, (PlugInEntry)null);
                Query[Tagging] = NumbersList.ToJSON(Query["Callback"], Query["ResultType"]);
            }
            catch (Exception ex)
            {
                Trace.TracingExtensionMethods.TryLogException(Trace.Tracing.HtmlParser, "QueueController::HtmlParser:NumbersList", ex);

                throw;
            }
            finally
            {
                Trace.TracingExtensionMethods.LeaveThreadEx(Trace.Tracing.HtmlParser, Level.Message, "QueueController::HtmlParser:NumbersList");
            }
        }

        /// <summary>
        /// Returns the languages held by the configured Google translation device as JSON, or an
        /// empty GoogleLanguage list when no usable device object exists.
        /// </summary>
        private static void LanguagesList(string Tagging, Dictionary<string, string> Query)
        {
            Trace.TracingExtensionMethods.EnterThreadEx(Trace.Tracing.HtmlParser, Level.Message, "QueueController::HtmlParser:LanguagesList");
            try
            {
                Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:LanguagesList:Query", Query);

                GoogleTranslateLanguages Languages; DataRow DeviceRow;
                // All three checks must pass before the cast: the device is found, the row is
                // neither null nor DBNull, and MasterObject is neither null nor DBNull. A
                // MasterObject of another type throws InvalidCastException.
                if (DeviceInfo.TryGetDeviceByVendorAndType("Google", "Translation-Service", string.Empty, string.Empty, string.Empty, out DeviceRow, true) && !DeviceRow.IsOneOf(null, DBNull.Value) && !DeviceRow["MasterObject"].IsOneOf(null, DBNull.Value)) Languages = (GoogleTranslateLanguages)DeviceRow["MasterObject"];
                else Languages = null;
                // The fallback is an empty List<GoogleLanguage>, so the client always receives
                // JSON even without a configured device.
                Query[Tagging] = Languages.IsOneOf(null, DBNull.Value) ? new List<GoogleLanguage>().ToJSON(Query["Callback"], Query["ResultType"]) : Languages.ToJSON(Query["Callback"], Query["ResultType"]);
            }
            catch (Exception ex)
            {
                Trace.TracingExtensionMethods.TryLogException(Trace.Tracing.HtmlParser, "QueueController::HtmlParser:LanguagesList", ex);

                throw;
            }
            finally
            {
                Trace.TracingExtensionMethods.LeaveThreadEx(Trace.Tracing.HtmlParser, Level.Message, "QueueController::HtmlParser:LanguagesList");
            }
        }
    }
}
