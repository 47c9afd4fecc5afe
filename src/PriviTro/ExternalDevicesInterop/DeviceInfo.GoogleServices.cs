/*
 * Keeps a set of Google Cloud service rows in the shared devices table current, in a background
 * loop that repeats until its wait event reports exit. Each pass checks the license, then creates
 * or refreshes a root API-services row and three child rows for text-to-speech, speech recognition
 * and translation, each linked to the root through its Key. It provisions an IAM service account
 * and key once to obtain GoogleInterop.Credential, then lists voices and languages, keeps one
 * sample announcement row per voice that has sample text, and renders and uploads announcement
 * audio. Row values set directly here are set under the writer side of LockDevices, and most
 * failing stages record a keyed error, mark a row unreachable and end the pass early.
 */
using Google.Api.Gax.ResourceNames;
using Google.Cloud.Iam.Admin.V1;
using Google.Cloud.Iam.V1;
using Google.Cloud.ResourceManager.V3;
using PlugInInterface.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading;
using Gurock.SmartInspect;
using SharedExtensions;
using Extensions;
using SWConfigDataClientLib.Proxies.Files;
using PriviTro.EmbeddedResources;
using System.Globalization;
using Trace;

namespace PriviTro.ExternalDevicesInterop
{
    public static partial class DeviceInfo
    {
        #region --- Fields ---

        /// <summary>
        /// Shared table of device rows that this loop reads, adds to and edits; rows link to a
        /// parent row through the Root column holding its Key.
        /// </summary>
        private static readonly DataTable DevicesTable;

        /// <summary>
        /// Lock pair handed to SharedExtensions.Lock; every direct row edit below holds its writer
        /// side, taking a fresh lock for each property so readers can get in between steps.
        /// </summary>
        internal static readonly KeyValuePair<ReaderWriterLockSlim, string> LockDevices;

        #endregion

        #region --- Methods ---

        private static async void UpdateGoogleServices()
        {
            Trace.Tracing.Default.EnterThreadEx(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices");

            // Polls once per second until CDSInfo is initialized, because later steps use
            // CDSInfo.FilesFacade and CDSInfo.UploadFile.
            while (!CDSInfo.IsInitialized)
            {
                Trace.Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateGoogleServices:Velvodex lib manager not initialized, waiting...");
                Thread.Sleep(1000);
            }

            // A continue anywhere in this do-while jumps to the WaitOrExit condition, so a failed
            // pass still waits before the next attempt rather than retrying at once.
            do
            {
                try
                {
                    if (LicenseInfo.IsGoogleAPIServicesModuleLicensed)
                    {
                        using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                        {

                            // Finds or creates the root row; a new row starts with Expanded true,
                            // and the fixed fields below are rewritten on every pass either way.
                            if (!TryGetDeviceByQuery("Vendor = 'Google' And Type = 'API-Services'", out DataRow _Device, false))
                            {
                                Trace.Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateGoogleServices:Adding new Google API services");

                                _Device = DevicesTable.NewRow();
                                _Device["Expanded"] = true;
                                DevicesTable.Rows.Add(_Device);
                            }

                            _Device["Vendor"] = "Google";
                            _Device["Type"] = "API-Services";
                            _Device["Host"] = "googleapis.com";
                            _Device["Token"] = string.Empty;
                        }
                    }
                    else
                    {
                        // When the module is not licensed, the root row is removed if present and
                        // the pass ends, so no child rows are touched or created.
                        if (TryGetDeviceByQuery("Vendor = 'Google' And Type = 'API-Services'", out DataRow _Device, true))
                            DeleteDevice((int)_Device["Key"]);

                        continue;
                    }

                    // Looks up the root row again outside the lock so later steps work on the
                    // stored row, whether it was found or just added.
                    TryGetDeviceByQuery((Entry) => (string)Entry["Vendor"] == "Google" && (string)Entry["Type"] == "API-Services", out DataRow MasterDevice, true);

                    Trace.Tracing.Default.LogDataRow(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices:Google services entry", MasterDevice);

                    try
                    {
                        // Pings the root's host with a 3000 ms timeout; a failure or exception
                        // marks it unreachable and records ERR:00212 but does not end the pass.
                        if (new Ping().Send((string)MasterDevice["Host"], 3000).Status != IPStatus.Success)
                        {
                            using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                            {
                                SetDevicePropertyInternal(MasterDevice, "Reachable", TriState.False);
                            }

                            ErrorInfo.AddError($"ERR:00212-{MasterDevice["Key"]}", null, 0, string.Empty, MasterDevice);
                        }
                    }
                    catch (Exception e)
                    {
                        ErrorInfo.AddError($"ERR:00212-{MasterDevice["Key"]}", e, 0, string.Empty, MasterDevice);
                        using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                        {
                            SetDevicePropertyInternal(MasterDevice, "Reachable", TriState.False);
                        }

                        Trace.Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateGoogleServices", e);
                    }

                    try
                    {
                        using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                        {
                            // Each child service row is found or created the same way; creating
                            // one sets the root's Expanded flag, and Root is always repointed to
                            // the root's Key.
                            if (!TryGetDeviceByQuery("Vendor = 'Google' And Type = 'Text-To-Speech-Service'", out DataRow _Device, false))
                            {
                                Trace.Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateGoogleServices:Adding new text-to-speech service");

                                _Device = DevicesTable.NewRow();
                                DevicesTable.Rows.Add(_Device);
                                MasterDevice["Expanded"] = true;
                            }

                            _Device["Root"] = (int)MasterDevice["Key"];
                            _Device["Vendor"] = "Google";
                            _Device["Type"] = "Text-To-Speech-Service";
                            _Device["Host"] = "texttospeech.googleapis.com";
                            _Device["Token"] = string.Empty;
                            // Only the text-to-speech row copies the root's current Reachable
                            // value here; the other two children get theirs set later in the pass.
                            _Device["Reachable"] = MasterDevice["Reachable"];
                        }

                        using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                        {
                            if (!TryGetDeviceByQuery("Vendor = 'Google' And Type = 'Speech-Recognition-Service'", out DataRow _Device, false))
                            {
                                Trace.Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateGoogleServices:Adding new speech-recognition service");

                                _Device = DevicesTable.NewRow();
                                DevicesTable.Rows.Add(_Device);
                                MasterDevice["Expanded"] = true;
                            }

                            _Device["Root"] = (int)MasterDevice["Key"];
                            _Device["Vendor"] = "Google";
                            _Device["Type"] = "Speech-Recognition-Service";
                            _Device["Host"] = "speech.googleapis.com";
                            _Device["Token"] = string.Empty;
                        }

                        using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                        {
                            if (!TryGetDeviceByQuery("Vendor = 'Google' And Type = 'Translation-Service'", out DataRow _Device, false))
                            {
                                Trace.Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateGoogleServices:Adding new translation service");

                                _Device = DevicesTable.NewRow();
                                DevicesTable.Rows.Add(_Device);
                                MasterDevice["Expanded"] = true;
                            }

                            _Device["Root"] = (int)MasterDevice["Key"];
                            _Device["Vendor"] = "Google";
                            _Device["Type"] = "Translation-Service";
                            _Device["Host"] = "translation.googleapis.com";
                            _Device["Token"] = string.Empty;
                        }
                    }
                    catch (Exception e)
                    {
                        using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                        {
                            SetDevicePropertyInternal(MasterDevice, "Reachable", TriState.False);
                        }

                        Trace.Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateGoogleServices", e);

                        continue;
                    }

                    // Credentials are built only while GoogleInterop.Credential is still null, so
                    // once this block succeeds later passes skip the IAM calls entirely.
                    if (GoogleInterop.Credential == null)
                    {
                        try
                        {
                            Trace.Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateGoogleServices:Creating Google credentials");

                            const string ProjektId = "your-gcp-project-id";

                            ProjectName ProjectName = new ProjectName(ProjektId);
                            // Builds the account ID by prefixing "q", dropping every
                            // non-alphanumeric character, keeping the first 30 characters and
                            // lowercasing; for an ID such as 0F8FAD5B-D9CB-469F-A165-70867728950E
                            // this gives q0f8fad5bd9cb469fa165708677289.
                            string AccountId = Regex.Replace($"q{Globals.InstallationID}", "[^a-zA-Z0-9]", string.Empty).Substring(0, 30).ToLower();
                            string ServiceAccountName = $"{AccountId}@your-gcp-project-id.iam.gserviceaccount.com";
                            // The bootstrap credential comes from the embedded Google_json
                            // resource and is used only to manage the service account, its role
                            // and its keys.
                            Google.Apis.Auth.OAuth2.GoogleCredential Credentials = Google.Apis.Auth.OAuth2.GoogleCredential.FromStream(new System.IO.MemoryStream(ResourceFiles.Google_json));
                            IAMClient IAMClient = await new IAMClientBuilder() { GoogleCredential = Credentials }.BuildAsync();
                            ProjectsClient ProjectsClient = await new ProjectsClientBuilder() { GoogleCredential = Credentials }.BuildAsync();

                            Trace.Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateGoogleServices:Creating Google IAM service account");

                            // Reuses an existing service account whose full resource name matches,
                            // and creates one only when none is found.
                            ServiceAccount ServiceAccount = IAMClient
                                .ListServiceAccounts(ProjectName)
                                .FirstOrDefault(Account => Account.Name.Equals($"projects/{ProjektId}/serviceAccounts/{ServiceAccountName}"));

                            if (ServiceAccount == null)
                            {
                                ServiceAccount = new ServiceAccount()
                                {
                                    DisplayName = Globals.InstallationID,
                                    Description = "Account to access google services"
                                };

                                ServiceAccount = await IAMClient.CreateServiceAccountAsync(ProjectName, AccountId, ServiceAccount);
                            }

                            Trace.Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices:Google IAM service account created", ServiceAccount);

                            Trace.Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateGoogleServices:Adding Google IAM service account to roles");

                            // Read-modify-write of the project IAM policy: a binding is added and
                            // written back only when no binding already holds this role for this
                            // account.
                            Policy Policy = await ProjectsClient.GetIamPolicyAsync($"projects/{ProjektId}");
                            Binding Binding = Policy.Bindings.FirstOrDefault(Entry => Entry.Role == $"projects/{ProjektId}/roles/queuecontroller_api_access" && Entry.Members.Contains($"serviceAccount:{ServiceAccountName}"));
                            if (Binding == null)
                            {
                                Binding = new Binding();
                                Binding.Members.Add($"serviceAccount:{ServiceAccountName}");
                                Binding.Role = $"projects/{ProjektId}/roles/queuecontroller_api_access";
                                Policy.Bindings.Add(Binding);
                                await ProjectsClient.SetIamPolicyAsync($"projects/{ProjektId}", Policy);
                            }

                            Trace.Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateGoogleServices:Creating Google IAM service account keys");

                            // An empty key-type filter lists every key, and the Where keeps those
                            // that are not system managed, so earlier keys made by this code are
                            // deleted before a new one is created.
                            Google.Protobuf.Collections.RepeatedField<ServiceAccountKey> ServiceAccountKeys = (await IAMClient.ListServiceAccountKeysAsync(ServiceAccount.ServiceAccountName, new ListServiceAccountKeysRequest.Types.KeyType[0])).Keys;
                            foreach (ServiceAccountKey AccountKey in ServiceAccountKeys.Where(Entry => Entry.KeyType != ListServiceAccountKeysRequest.Types.KeyType.SystemManaged))
                            {
                                Trace.Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices:Deleting orphaned Google IAM service account key", AccountKey);

                                await IAMClient.DeleteServiceAccountKeyAsync(AccountKey.KeyName);
                            }

                            ServiceAccountKey ServiceAccountKey = await IAMClient.CreateServiceAccountKeyAsync(ServiceAccount.ServiceAccountName, ServiceAccountPrivateKeyType.TypeUnspecified, ServiceAccountKeyAlgorithm.KeyAlgUnspecified);

                            Trace.Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices:Google IAM service account key created", ServiceAccountKey.Name);

                            // The created key's private key data is parsed as a credential and
                            // stored in GoogleInterop.Credential for the voice, language and
                            // rendering steps below.
                            GoogleInterop.Credential = Google.Apis.Auth.OAuth2.GoogleCredential
                                .FromStream(new System.IO.MemoryStream(ServiceAccountKey.PrivateKeyData.ToByteArray()));

                            Trace.Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices:Google credentials created", GoogleInterop.Credential);
                        }
                        catch (Exception e)
                        {
                            using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                            {
                                SetDevicePropertyInternal(MasterDevice, "Reachable", TriState.False);
                            }

                            ErrorInfo.AddError($"ERR:00220-{MasterDevice["Key"]}", e, 0, string.Empty, MasterDevice);
                            Trace.Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateGoogleServices", e);

                            continue;
                        }
                    }

                    using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                    {
                        SetDevicePropertyInternal(MasterDevice, "Host", "googleapis.com");
                    }

                    using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                    {
                        // The count of three matches the three child service rows made above.
                        SetDevicePropertyInternal(MasterDevice, "Info", $"{3} {Language.InfoServices}");
                    }

                    using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                    {
                        SetDevicePropertyInternal(MasterDevice, "Reachable", TriState.True);
                    }

                    // Reaching this point clears both the ping and credential errors for the root,
                    // even when the earlier ping failed in this pass.
                    ErrorInfo.RemoveError($"ERR:00212-{MasterDevice["Key"]}");
                    ErrorInfo.RemoveError($"ERR:00220-{MasterDevice["Key"]}");

                    // From here MasterDevice refers to the text-to-speech service row, so the
                    // errors, counters and Info set below apply to it and not to the root.
                    TryGetDeviceByQuery((Entry) => (string)Entry["Vendor"] == "Google" && (string)Entry["Type"] == "Text-To-Speech-Service", out MasterDevice, true);

                    Trace.Tracing.Default.LogDataRow(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices:Google text-to-speech service", MasterDevice);

                    try
                    {
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices:Initializing Google text-to-speech service", GoogleInterop.Credential);

                        GoogleTextToSpeechVoices Voices = new GoogleTextToSpeechVoices();

                        Trace.Tracing.Default.LogCollection(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices:Available Google text-to-speech voices", Voices);

                        using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                        {
                            // The voice list is stored twice: as JSON in Voices and as the live
                            // object in MasterObject, which the sample loop below reads back.
                            SetDevicePropertyInternal(MasterDevice, "Voices", Voices.ToJSON());
                        }

                        using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                        {
                            SetDevicePropertyInternal(MasterDevice, "MasterObject", Voices);
                        }

                        using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                        {
                            SetDevicePropertyInternal(MasterDevice, "Info", $"{Voices.Count} {Language.InfoTTSVoices}");
                        }
                    }
                    catch (Exception e)
                    {
                        using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                        {
                            SetDevicePropertyInternal(MasterDevice, "Reachable", TriState.False);
                        }

                        ErrorInfo.AddError($"ERR:00209-{MasterDevice["Key"]}", e, 0, string.Empty, MasterDevice);
                        Trace.Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateGoogleServices", e);

                        continue;
                    }

                    try
                    {
                        // Mark-and-sweep: every sample row is flagged as deleted, rows for current
                        // voices are unflagged in the loop, and rows still flagged are removed
                        // afterwards.
                        using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                        {
                            foreach (DataRow Row in DevicesTable.Select("Vendor = 'Google' And Type = 'Text-To-Speech-Sample-Announcement'"))
                                Row["IsDeleted"] = true;
                        }

                        foreach (GoogleTextToSpeechVoice Voice in (GoogleTextToSpeechVoices)MasterDevice["MasterObject"])
                        {
                            if (string.IsNullOrEmpty(Voice.LanguageCode))
                                continue;

                            // Sample text is looked up by the two-letter name of the parent
                            // culture; for example, a voice code of de-DE has parent de, so the de
                            // resource entry is used, and voices with no entry get no sample row.
                            string Sample = ResourceTTSSamples.ResourceManager.GetString(new CultureInfo(Voice.LanguageCode).Parent.TwoLetterISOLanguageName);
                            if (string.IsNullOrEmpty(Sample))
                                continue;

                            using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                            {
                                // Rows are matched by Root and voice name; a new row gets Refresh
                                // set so it is rendered later in this pass, with speed 100 and
                                // volume and pitch 0.
                                if (!TryGetDeviceByQuery($"Root = {MasterDevice["Key"]} And Voice = '{Voice.Name}'", out DataRow Device, false))
                                {
                                    Trace.Tracing.Default.LogText(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices:Adding new sample announcement", Sample);

                                    Device = DevicesTable.NewRow();
                                    DevicesTable.Rows.Add(Device);
                                    Device["Refresh"] = true;
                                    Device["Root"] = MasterDevice["Key"];
                                    Device["Vendor"] = "Google";
                                    Device["Type"] = "Text-To-Speech-Sample-Announcement";
                                    Device["Name"] = $"Sample ({Voice.Name})";
                                    Device["Announcement"] = Sample ?? string.Empty;
                                    Device["Speed"] = 100;
                                    Device["Volume"] = 0;
                                    Device["Pitch"] = 0;
                                    Device["Voice"] = Voice.Name ?? string.Empty;
                                    Device["Language"] = Voice.Language ?? string.Empty;
                                    Device["LanguageCode"] = Voice.LanguageCode ?? string.Empty;
                                    Device["Gender"] = Voice.Gender.ToString() ?? string.Empty;
                                }

                                Device["IsDeleted"] = false;
                            }
                        }

                        // Deletes sample rows whose voice no longer has a usable language code or
                        // sample text, since their IsDeleted flag was never cleared.
                        foreach (DataRow Device in DevicesTable.Select("IsDeleted And Vendor = 'Google' And Type = 'Text-To-Speech-Sample-Announcement'"))
                            DeleteDevice((int)Device["Key"]);
                    }
                    catch (Exception e)
                    {
                        Trace.Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateGoogleServices", e);

                        continue;
                    }

                    Trace.Tracing.Default.LogDataTable(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices:Google text-to-speech sample announcements", DevicesTable.Select("Vendor = 'Google' And Type = 'Text-To-Speech-Sample-Announcement'").ToDataTable(DevicesTable));

                    using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                    {
                        SetDevicePropertyInternal(MasterDevice, "Reachable", TriState.True);
                    }

                    ShiftDeviceCounter((int)MasterDevice["Key"], true);

                    ErrorInfo.RemoveError($"ERR:00209-{MasterDevice["Key"]}");

                    // Collects both user announcements and sample announcements for rendering.
                    TryGetDevicesByQuery((Entry) => (string)Entry["Vendor"] == "Google" && ((string)Entry["Type"]).IsOneOf("Text-To-Speech-Announcement", "Text-To-Speech-Sample-Announcement"), out List<DataRow> Rows, true);

                    Trace.Tracing.Default.LogDataTable(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices:Google text-to-speech announcements", Rows.ToDataTable(DevicesTable));

                    // The existing announcement file list is fetched once before the loop and used
                    // to find rows whose audio file is missing.
                    FileListPrimaryCollection VoicemailAnnouncements = CDSInfo.FilesFacade.GetFileList("%", FileScope.All, PreDefinedFileCategory.Announcements, 0, false);

                    foreach (DataRow Row in Rows)
                    {
                        try
                        {
                            // For example, a row with LanguageCode de-DE and Name Sample (x) maps
                            // to the file "de-DE Sample (x).wav".
                            string FileName = $"{Row["LanguageCode"]} {Row["Name"]}.wav";

                            // Renders when the row asks for a refresh or no existing file matches
                            // the name ignoring case; otherwise the row is only marked reachable.
                            if ((bool)Row["Refresh"] || !VoicemailAnnouncements.Cast<FileListEntry>().Any((Entry) => Entry.Name.Equals(FileName, StringComparison.OrdinalIgnoreCase)))
                            {
                                Trace.Tracing.Default.LogMessage("QueueController::DeviceInfo:UpdateGoogleServices:Rendering Google TTS announcement with voice:{0} and announcement:{1}", (string)Row["Voice"], (string)Row["Announcement"]);

                                // Rows whose Root key no longer resolves to a row are skipped
                                // without rendering.
                                if (TryGetDeviceByKey((int)Row["Root"], out DataRow Root, true))
                                {
                                    GoogleTextToSpeechAnnouncement Announcement = new GoogleTextToSpeechAnnouncement(
                                        (string)Row["Voice"],
                                        (string)Row["LanguageCode"],
                                        (string)Row["Announcement"],
                                        Speed: (double)Row["Speed"],
                                        Pitch: (double)Row["Pitch"],
                                        Volume: (double)Row["Volume"]);

                                    // The sixth argument is the opposite of AssociatedToUser, and
                                    // the owner ID string is converted to an integer.
                                    CDSInfo.UploadFile(
                                        FileName,
                                        Announcement.Announcement,
                                        (string)Row["Announcement"],
                                        "Announcements",
                                        (string)Row["LanguageCode"],
                                        !(bool)Row["AssociatedToUser"],
                                        ((string)Row["AssociatedUserID"]).ToInt32());

                                    using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                                    {
                                        // Clearing Refresh after a successful upload means the
                                        // next pass renders this row again only if its file goes
                                        // missing.
                                        SetDevicePropertyInternal(Row, "Refresh", false);
                                    }

                                    // Usage is added to the text-to-speech row: voice names
                                    // containing wavenet or neural go to Counter3, all others to
                                    // Counter4, each increased by the announcement's Counter.
                                    IncreaseDeviceCounter((int)MasterDevice["Key"], ((string)Row["Voice"]).ContainsOneOf("wavenet", "neural") ? "Counter3" : "Counter4", Announcement.Counter, true);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                            {
                                SetDevicePropertyInternal(Row, "Reachable", TriState.False);
                            }

                            ErrorInfo.AddError($"ERR:00210-{Row["Key"]}", e, 0, string.Empty, Row);
                            Trace.Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateGoogleServices", e);

                            continue;
                        }

                        using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                        {
                            SetDevicePropertyInternal(Row, "Reachable", TriState.True);
                        }

                        ErrorInfo.RemoveError($"ERR:00210-{Row["Key"]}");
                    }

                    TryGetDeviceByQuery((Entry) => (string)Entry["Vendor"] == "Google" && (string)Entry["Type"] == "Speech-Recognition-Service", out MasterDevice, true);

                    Trace.Tracing.Default.LogDataRow(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices:Google speech recognition services", MasterDevice);

                    // The speech recognition row makes no API call; its Info is the length of
                    // Globals.SpeechRecognitionLanguages, and it is always marked reachable.
                    using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                    {
                        SetDevicePropertyInternal(MasterDevice, "Info", $"{Globals.SpeechRecognitionLanguages.Length} {Language.InfoTTSLanguages}");
                    }

                    using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                    {
                        SetDevicePropertyInternal(MasterDevice, "Reachable", TriState.True);
                    }

                    ShiftDeviceCounter((int)MasterDevice["Key"], true);

                    TryGetDeviceByQuery((Entry) => (string)Entry["Vendor"] == "Google" && (string)Entry["Type"] == "Translation-Service", out MasterDevice, true);

                    Trace.Tracing.Default.LogDataRow(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices:Google translation services", MasterDevice);

                    try
                    {
                        Trace.Tracing.Default.LogObject(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices:Initializing Google translation services", GoogleInterop.Credential);

                        // From here MasterDevice is the translation row; a failure listing
                        // languages records ERR:00211 and ends the pass before that row is marked
                        // reachable.
                        GoogleTranslateLanguages Languages = new GoogleTranslateLanguages();

                        Trace.Tracing.Default.LogCollection(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices:Available Google translation languages", Languages);

                        using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                        {
                            SetDevicePropertyInternal(MasterDevice, "MasterObject", Languages);
                        }

                        using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                        {
                            SetDevicePropertyInternal(MasterDevice, "Info", $"{Languages.Count} {Language.InfoTTSLanguages}");
                        }
                    }
                    catch (Exception e)
                    {
                        using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                        {
                            SetDevicePropertyInternal(MasterDevice, "Reachable", TriState.False);
                        }

                        ErrorInfo.AddError($"ERR:00211-{MasterDevice["Key"]}", e, 0, string.Empty, MasterDevice);
                        Trace.Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateGoogleServices", e);

                        continue;
                    }

                    using (new SharedExtensions.Lock(LockDevices, LockType.Writer))
                    {
                        SetDevicePropertyInternal(MasterDevice, "Reachable", TriState.True);
                    }

                    ShiftDeviceCounter((int)MasterDevice["Key"], true);

                    ErrorInfo.RemoveError($"ERR:00211-{MasterDevice["Key"]}");

                    // Logs every Google row as it stands at the end of a full pass.
                    TryGetDevicesByQuery((Entry) => ((string)Entry["Vendor"]).IsOneOf("Google"), out Rows, true);

                    Trace.Tracing.Default.LogDataTable(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices:Google services", Rows.ToDataTable(DevicesTable));
                }
                catch (Exception e)
                {
                    // Any error not caught by an inner handler is only logged, and the loop goes
                    // on to the wait.
                    Trace.Tracing.Default.TryLogException("QueueController::DeviceInfo:UpdateGoogleServices", e);
                }
            }
            while (!Globals.UpdateGoogleServicesThreadEvent.WaitOrExit(60000));

            Trace.Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::DeviceInfo:UpdateGoogleServices");
        }

        #endregion
    }
}
