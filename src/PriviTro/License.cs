namespace PriviTro
{
  using System;
  using System.IO;
  using System.Runtime.InteropServices;
  using Gurock.SmartInspect;
  using Microsoft.Win32;
  using SWConfigDataClientLib.Proxies.Admin;

  public static partial class LicenseInfo
  {
    /// <summary>
    /// Both modes start as Invalid and are replaced only by Init, so any check made before the
    /// first Init reads as unlicensed.
    /// </summary>
    public static LicenseType BaseMode = LicenseType.Invalid;
    public static LicenseType OptionCallbackMode = LicenseType.Invalid;

    /// <summary>
    /// Default licensed version. CheckLicense falls back to the same "2.20" when the licence data
    /// carries no "Version:" tag.
    /// </summary>
    public static Version BaseLicensedVersion = new Version("2.20");
    public static string BaseInstalledVersionType = "SwyxWare";

    /// <summary>
    /// Compared against the type of each branded web file in CheckLicense to decide which files are
    /// installed and which are deleted.
    /// </summary>
    public static string BaseLicensedVersionType = "SwyxWare";

    /// <summary>
    ///   This field is empty by default and is set at runtime when a license file
    ///   was successfully loaded.
    /// </summary>
    public static string BaseLicensedKey = string.Empty;
    public static string OptionCallbackLicensedKey = string.Empty;

    /// <summary>
    ///   This field is empty by default and is set at runtime when a license file
    ///   was successfully loaded.
    /// </summary>
    public static string BaseLicensedOptionPacks = string.Empty;

    /// <summary>
    ///   This field is empty by default and is set at runtime when a license file
    ///   was successfully loaded.
    /// </summary>
    public static int BaseLicensedQueues;

    /// <summary>
    ///   The volume id of this machine.
    /// </summary>
    public static string InstalledVolumeID = string.Empty;

    /// <summary>
    ///   The DNS server name of this machine.
    /// </summary>
    public static string InstalledDNSServerName = string.Empty;

    public static DateTime BaseInstalledDate;
    public static DateTime BaseExpirationDate;
    public static DateTime OptionCallbackInstalledDate;
    public static DateTime OptionCallbackExpirationDate;
    /// <summary>
    /// Starts true, so callback features are enabled before the first Init. Init then derives it
    /// from OptionCallbackMode.
    /// </summary>
    public static bool IsCallbackModuleLicensed = true;
    public static string SerialNumber;

    public static SCl6LicenseCustomer LicensedCustomer;
    public static SCl4LicenseInfoList LicensedInformation;
    public static SCl9TotalLicenseSummary LicenseSummary;

    /// <summary>
    /// Entry points of the native licence library. Strings go in as ANSI by default, and returned
    /// pointers are read back with PtrToStringAnsi.
    /// </summary>
    [DllImport("sevlock.dll")]
    static extern int Init(string UserName, string Organization, string LicenseKey);

    [DllImport("sevlock.dll")]
    static extern IntPtr VerifyDLL();

    [DllImport("sevlock.dll")]
    static extern int SetDataFile(string Filename);

    [DllImport("sevlock.dll")]
    static extern int StartUp(string AppID);

    [DllImport("sevlock.dll")]
    static extern IntPtr AppID();

    [DllImport("sevlock.dll")]
    static extern IntPtr InstallDate();

    [DllImport("sevlock.dll")]
    static extern int IsRegistered();

    [DllImport("sevlock.dll")]
    static extern int SetExpired(int Expired);

    [DllImport("sevlock.dll")]
    static extern IntPtr GetUserData(int Data);

    [DllImport("sevlock.dll")]
    static extern int LastErrorCode();

    [DllImport("sevlock.dll")]
    static extern int ReadKeyFile(string File, int DeleteFile);

    /// <summary>
    /// Returns the volume serial as a decimal string. CheckLicense parses it and reformats it as
    /// grouped hex.
    /// </summary>
    [DllImport("sevlock.dll")]
    static extern IntPtr VolumeSerialNumber(string sDriveLetter);

    [DllImport("sevlock.dll")]
    static extern int RemoveData(int Option);
  }
}
