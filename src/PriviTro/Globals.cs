using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.Caching;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace PriviTro
{
    /// <summary>
    /// Settings, thread events, caches and INI file access shared by all parts of the service.
    /// The settings are values of the product's registry key, read once when the class is first
    /// used; a missing value takes the default given here.
    /// </summary>
    public static class Globals
    {
        private const string SettingsKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\valdaNo\Call Queue Controller for SwyxWare";

        private static T Setting<T>(string Name, T Default)
        {
            var Value = Registry32.GetValue(SettingsKey, Name, null);
            return Value == null ? Default : (T)Convert.ChangeType(Value, typeof(T), CultureInfo.InvariantCulture);
        }

        #region Settings

        /// <summary>Seconds after which pages reload and remote answers are asked again.</summary>
        public static int RefreshPageTimeout = Setting("RefreshPageTimeout", 10);
        /// <summary>Seconds of the pages' meta refresh.</summary>
        public static int RefreshMetaTimeout = Setting("RefreshMetaTimeout", 60);
        /// <summary>Milliseconds a user state change waits before it is saved.</summary>
        public static int UserStateRefreshTimeout = Setting("UserStateRefreshTimeout", 5000);
        /// <summary>Milliseconds between accepting a call and its welcome announcement.</summary>
        public static int WaitBeforeWelcomeAnnouncement = Setting("WaitBeforeWelcomeAnnouncement", 0);
        /// <summary>Seconds the custom delivery hook of the call-routing script may take.</summary>
        public static int CustomDeliveryTimeout = Setting("CustomDeliveryTimeout", 30);
        /// <summary>Minutes after which the conference rooms of an Exchange server are read again.</summary>
        public static int ExchangeConferenceRefreshTimeout = Setting("ExchangeConferenceRefreshTimeout", 60);
        public static int MaxUserImageSizeInKB = Setting("MaxUserImageSizeInKB", 512);
        /// <summary>Working set in MB past which the service restarts at midnight.</summary>
        public static int MaxMemoryBeforeTerminationThresholdInMB = Setting("MaxMemoryBeforeTerminationThresholdInMB", 2048);
        public static int PerformanceCountersDisabled = Setting("PerformanceCountersDisabled", 0);
        public static int UserAgentCheckDisabled = Setting("UserAgentCheckDisabled", 0);
        public static int FailureOnFailedDeliveryAttemptDisabled = Setting("FailureOnFailedDeliveryAttemptDisabled", 0);
        public static int EvaluateRedirectedToVoicemailAsBusy = Setting("EvaluateRedirectedToVoicemailAsBusy", 0);
        public static string ServiceAccount = Setting("ServiceAccount", Environment.UserDomainName + "\\" + Environment.UserName);
        /// <summary>The service's database (PostgreSQL, see Database); by default the one on this machine.</summary>
        public static string LoggingConnectionString = Setting("LoggingConnectionString", "Host=localhost;Database=privitro;Username=privitro;Password=privitro");
        public static CultureInfo Culture = new CultureInfo(Setting("Culture", "en-US"));
        public static string[] SpeechRecognitionLanguages = (string[])Registry32.GetValue(SettingsKey, "SpeechRecognitionLanguages", null) ?? new string[0];

        /// <summary>
        /// Identifies this installation; made once and kept in the registry.
        /// </summary>
        public static string InstallationID = GetInstallationID();

        private static string GetInstallationID()
        {
            var ID = Setting("InstallationID", string.Empty);
            if (ID == string.Empty)
            {
                ID = Guid.NewGuid().ToString("N");
                Registry.SetValue(SettingsKey, "InstallationID", ID);
            }
            return ID;
        }

        /// <summary>Directory attributes that numbers are searched in (filled from the PBX's meta services).</summary>
        public static List<string> LDAPFields;
        public static List<string> LDAPFieldsNumber;

        #endregion

        #region Thread events

        public static readonly AutoResetEvent UpdateUsersThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateUsersThreadFinishedEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateGroupsAndMemberShipsThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateGroupsAndMemberShipsThreadFinishedEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateInternalNumbersThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateInternalNumbersThreadFinishedEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateUserNameKeysThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateUserNameKeysThreadFinishedEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateGroupsThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateProfilesThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdatePhonebookThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateHolidaysThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateCalendarsThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateLightsThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateExchangeServersThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateGoogleServicesThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateWallboardsThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateWebSitesThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UpdateExternalDevicesThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent UploadFilesThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent DownloadFilesThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent StartCheckUsersThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent StartClientLogonThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent StartDeviceStatusThreadEvent = new AutoResetEvent(false);
        public static readonly AutoResetEvent ResolveNumbersEvent = new AutoResetEvent(false);

        #endregion

        #region Caches and locks

        public static readonly MemoryCache HttpServerCache = new MemoryCache("HttpServerCache");
        public static readonly MemoryCache ReportsCache = new MemoryCache("ReportsCache");
        public static readonly MemoryCache ReportsLastRunCache = new MemoryCache("ReportsLastRunCache");
        public static readonly MemoryCache CallsCache = new MemoryCache("CallsCache");
        public static readonly MemoryCache FileCache = new MemoryCache("FileCache");
        public static readonly MemoryCache ScriptingCache = new MemoryCache("ScriptingCache");

        /// <summary>One lock per file name, for the files that several threads write.</summary>
        public static readonly ConcurrentDictionary<string, ReaderWriterLockSlim> LockFiles = new ConcurrentDictionary<string, ReaderWriterLockSlim>(StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Files

        /// <summary>
        /// The lines of a file, kept in HttpServerCache for RefreshPageTimeout seconds; null when
        /// the file can't be read.
        /// </summary>
        public static string[] GetFileContentFromCache(string FilePath)
        {
            if (HttpServerCache.Get(FilePath) is string[] Lines)
                return Lines;
            try
            {
                Lines = File.ReadAllLines(FilePath);
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
            HttpServerCache.Set(FilePath, Lines, DateTimeOffset.Now.AddSeconds(RefreshPageTimeout));
            return Lines;
        }

        /// <summary>
        /// Writes the embedded file of the given resource key to the path, unless the file there
        /// already has that content.
        /// </summary>
        public static void ExtractLocalFile(ResourceManager ResourceManager, string FilePath, string ResourceKey)
        {
            if (!(ResourceManager.GetObject(ResourceKey) is byte[] Content))
                return;
            if (File.Exists(FilePath) && File.ReadAllBytes(FilePath).SequenceEqual(Content))
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllBytes(FilePath, Content);
        }

        #endregion

        #region INI files

        // The INI functions behave like the Windows profile functions of the same names without
        // "Ex": [Section] lines, Key=Value lines, names compared without case.

        private static List<KeyValuePair<string, List<KeyValuePair<string, string>>>> ReadIni(string FilePath)
        {
            var Sections = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();
            if (!File.Exists(FilePath))
                return Sections;
            List<KeyValuePair<string, string>> Current = null;
            foreach (var RawLine in File.ReadAllLines(FilePath, Encoding.Default))
            {
                var Line = RawLine.Trim();
                if (Line.StartsWith("[") && Line.EndsWith("]"))
                {
                    Current = new List<KeyValuePair<string, string>>();
                    Sections.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(Line.Substring(1, Line.Length - 2).Trim(), Current));
                }
                else if (Current != null && Line.Contains('=') && !Line.StartsWith(";"))
                {
                    var Separator = Line.IndexOf('=');
                    Current.Add(new KeyValuePair<string, string>(Line.Substring(0, Separator).Trim(), Line.Substring(Separator + 1).Trim()));
                }
            }
            return Sections;
        }

        private static List<KeyValuePair<string, string>> FindSection(List<KeyValuePair<string, List<KeyValuePair<string, string>>>> Sections, string Section) =>
            Sections.FirstOrDefault(Entry => string.Equals(Entry.Key, Section, StringComparison.OrdinalIgnoreCase)).Value;

        private static ReaderWriterLockSlim FileLock(string FilePath) =>
            LockFiles.GetOrAdd(Path.GetFullPath(FilePath), Key => new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion));

        /// <summary>
        /// Copies the value of the key, or the default when there is none, into ReturnedString
        /// (at most Size - 1 characters) and returns the number of characters copied.
        /// </summary>
        public static int GetPrivateProfileStringEx(string Section, string Key, string Default, StringBuilder ReturnedString, int Size, string FilePath)
        {
            string Value = null;
            using (new SharedExtensions.Lock(FileLock(FilePath), SharedExtensions.LockType.Reader))
            {
                var Entries = FindSection(ReadIni(FilePath), Section);
                if (Entries != null)
                    Value = Entries.FirstOrDefault(Entry => string.Equals(Entry.Key, Key, StringComparison.OrdinalIgnoreCase)).Value;
            }
            Value = Value ?? Default ?? string.Empty;
            if (Value.Length > Size - 1)
                Value = Value.Substring(0, Math.Max(0, Size - 1));
            ReturnedString.Clear().Append(Value);
            return Value.Length;
        }

        /// <summary>
        /// Sets the key of the section to the value, making the file, section and key as needed.
        /// </summary>
        public static bool WritePrivateProfileStringEx(string Section, string Key, string Value, string FilePath)
        {
            try
            {
                using (new SharedExtensions.Lock(FileLock(FilePath), SharedExtensions.LockType.Writer))
                {
                    var Sections = ReadIni(FilePath);
                    var Entries = FindSection(Sections, Section);
                    if (Entries == null)
                    {
                        Entries = new List<KeyValuePair<string, string>>();
                        Sections.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(Section, Entries));
                    }
                    var Index = Entries.FindIndex(Entry => string.Equals(Entry.Key, Key, StringComparison.OrdinalIgnoreCase));
                    if (Index < 0)
                        Entries.Add(new KeyValuePair<string, string>(Key, Value));
                    else
                        Entries[Index] = new KeyValuePair<string, string>(Entries[Index].Key, Value);

                    var Text = new StringBuilder();
                    foreach (var Entry in Sections)
                    {
                        Text.Append('[').Append(Entry.Key).AppendLine("]");
                        foreach (var Pair in Entry.Value)
                            Text.Append(Pair.Key).Append('=').AppendLine(Pair.Value);
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
                    File.WriteAllText(FilePath, Text.ToString(), Encoding.Default);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the strings one byte a character into the buffer, each closed by '\0', with one
        /// more '\0' at the end, and returns their length without that last '\0'.
        /// </summary>
        private static int WriteStrings(IEnumerable<string> Strings, IntPtr Buffer, int Size)
        {
            var Bytes = Strings.SelectMany(Entry => Entry.Select(Character => (byte)Character).Concat(new byte[] { 0 })).Take(Math.Max(0, Size - 1)).ToList();
            Bytes.Add(0);
            Marshal.Copy(Bytes.ToArray(), 0, Buffer, Bytes.Count);
            return Bytes.Count - 1;
        }

        public static int GetPrivateProfileSectionNamesEx(IntPtr ReturnBuffer, int Size, string FilePath)
        {
            using (new SharedExtensions.Lock(FileLock(FilePath), SharedExtensions.LockType.Reader))
                return WriteStrings(ReadIni(FilePath).Select(Entry => Entry.Key), ReturnBuffer, Size);
        }

        public static int GetPrivateProfileSectionEx(string Section, IntPtr ReturnBuffer, int Size, string FilePath)
        {
            using (new SharedExtensions.Lock(FileLock(FilePath), SharedExtensions.LockType.Reader))
            {
                var Entries = FindSection(ReadIni(FilePath), Section);
                return WriteStrings(Entries == null ? new string[0] : Entries.Select(Entry => Entry.Key + "=" + Entry.Value), ReturnBuffer, Size);
            }
        }

        #endregion
    }

    /// <summary>The account the service runs under (Globals.ServiceAccount, Domain\User), split into its domain and user name.</summary>
    public static class Account
    {
        public static string ServiceAccount => Globals.ServiceAccount;
        public static string ServiceDomain => ServiceAccount.Contains("\\") ? ServiceAccount.Substring(0, ServiceAccount.IndexOf('\\')) : string.Empty;
        public static string ServiceUsername => ServiceAccount.Substring(ServiceAccount.IndexOf('\\') + 1);
    }
}
