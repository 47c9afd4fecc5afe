namespace PriviTro
{
  using System;
  using System.Collections.Generic;
  using Gurock.SmartInspect;
  using Trace;

  /// <summary>
  /// The option packs of the main version. Each is checked like the callback option: its own
  /// licence file named after the option, with an evaluation period. Every mode starts as Invalid,
  /// so an option reads as unlicensed until Init has checked it.
  /// </summary>
  public static partial class LicenseInfo
  {
    public static LicenseType OptionAdminCenterMode = LicenseType.Invalid;
    public static LicenseType OptionConferenceMode = LicenseType.Invalid;
    public static LicenseType OptionGoogleAPIServicesMode = LicenseType.Invalid;
    public static LicenseType OptionOperatorBoardMode = LicenseType.Invalid;
    public static LicenseType OptionPlugInsMode = LicenseType.Invalid;
    public static LicenseType OptionSkillMatrixMode = LicenseType.Invalid;
    public static LicenseType OptionUserQueuesMode = LicenseType.Invalid;
    public static LicenseType OptionWallboardMode = LicenseType.Invalid;

    public static string OptionAdminCenterLicensedKey = string.Empty;
    public static string OptionConferenceLicensedKey = string.Empty;
    public static string OptionGoogleAPIServicesLicensedKey = string.Empty;
    public static string OptionOperatorBoardLicensedKey = string.Empty;
    public static string OptionPlugInsLicensedKey = string.Empty;
    public static string OptionSkillMatrixLicensedKey = string.Empty;
    public static string OptionUserQueuesLicensedKey = string.Empty;
    public static string OptionWallboardLicensedKey = string.Empty;

    public static DateTime OptionAdminCenterInstalledDate, OptionAdminCenterExpirationDate;
    public static DateTime OptionConferenceInstalledDate, OptionConferenceExpirationDate;
    public static DateTime OptionGoogleAPIServicesInstalledDate, OptionGoogleAPIServicesExpirationDate;
    public static DateTime OptionOperatorBoardInstalledDate, OptionOperatorBoardExpirationDate;
    public static DateTime OptionPlugInsInstalledDate, OptionPlugInsExpirationDate;
    public static DateTime OptionSkillMatrixInstalledDate, OptionSkillMatrixExpirationDate;
    public static DateTime OptionUserQueuesInstalledDate, OptionUserQueuesExpirationDate;
    public static DateTime OptionWallboardInstalledDate, OptionWallboardExpirationDate;

    /// <summary>
    /// Licensed amounts; 0 rooms or wallboards and int.MaxValue users read as unlimited.
    /// </summary>
    public static int OptionConferenceLicensedRooms;
    public static int OptionWallboardLicensedWallboards;
    public static int OptionUserQueuesLicensedUsers;
    public static List<string> OptionPlugInsLicensedPlugIns = new List<string>();
    public static Dictionary<string, int> OptionPlugInsLicensedPlugInUsers = new Dictionary<string, int>();
    public static Dictionary<string, int> OptionPlugInsLicensedPlugInGroups = new Dictionary<string, int>();

    /// <summary>
    /// Updates offered for the installed version; none is known until an update check fills these.
    /// </summary>
    public static bool NewQuickfixAvailable, NewMinorVersionAvailable, NewMajorVersionAvailable;
    public static string NewQuickfixDownloadLink, NewQuickfixDescription;
    public static string NewMinorVersionDownloadLink, NewMinorVersionDescription;
    public static string NewMajorVersionDescription;

    /// <summary>
    /// A module may be used when its option is licensed (Valid), or in evaluation until its
    /// expiration date.
    /// </summary>
    private static bool IsModuleLicensed(LicenseType Mode, DateTime ExpirationDate) =>
      Mode == LicenseType.Valid || (Mode == LicenseType.Evaluation && DateTime.Now < ExpirationDate);

    public static bool IsAdminCenterModuleLicensed => IsModuleLicensed(OptionAdminCenterMode, OptionAdminCenterExpirationDate);
    public static bool IsConferenceModuleLicensed => IsModuleLicensed(OptionConferenceMode, OptionConferenceExpirationDate);
    public static bool IsGoogleAPIServicesModuleLicensed => IsModuleLicensed(OptionGoogleAPIServicesMode, OptionGoogleAPIServicesExpirationDate);
    public static bool IsOperatorBoardModuleLicensed => IsModuleLicensed(OptionOperatorBoardMode, OptionOperatorBoardExpirationDate);
    public static bool IsPlugInsModuleLicensed => IsModuleLicensed(OptionPlugInsMode, OptionPlugInsExpirationDate);
    public static bool IsSkillMatrixModuleLicensed => IsModuleLicensed(OptionSkillMatrixMode, OptionSkillMatrixExpirationDate);
    public static bool IsUserQueuesModuleLicensed => IsModuleLicensed(OptionUserQueuesMode, OptionUserQueuesExpirationDate);
    public static bool IsWallboardModuleLicensed => IsModuleLicensed(OptionWallboardMode, OptionWallboardExpirationDate);

    /// <summary>
    /// The Option&lt;Name&gt;&lt;Field&gt; fields of an option (Callback or one of the above), which
    /// CheckLicense fills for every option alike.
    /// </summary>
    private static void SetOption(string OptionName, string Field, object Value) =>
      typeof(LicenseInfo).GetField("Option" + OptionName + Field).SetValue(null, Value);

    private static object GetOption(string OptionName, string Field) =>
      typeof(LicenseInfo).GetField("Option" + OptionName + Field).GetValue(null);

    /// <summary>
    /// Checks the option packs after the base licence (called at the end of Init).
    /// </summary>
    private static void CheckOptions()
    {
      OptionAdminCenterMode = CheckLicense("valdaNo Call Queue Option AdminCenter", true, "AdminCenter", 30);
      OptionConferenceMode = CheckLicense("valdaNo Call Queue Option Conference", true, "Conference", 30);
      OptionGoogleAPIServicesMode = CheckLicense("valdaNo Call Queue Option GoogleAPIServices", true, "GoogleAPIServices", 30);
      OptionOperatorBoardMode = CheckLicense("valdaNo Call Queue Option OperatorBoard", true, "OperatorBoard", 30);
      OptionPlugInsMode = CheckLicense("valdaNo Call Queue Option PlugIns", true, "PlugIns", 10);
      OptionSkillMatrixMode = CheckLicense("valdaNo Call Queue Option SkillMatrix", true, "SkillMatrix", 30);
      OptionUserQueuesMode = CheckLicense("valdaNo Call Queue Option UserQueues", true, "UserQueues", 30);
      OptionWallboardMode = CheckLicense("valdaNo Call Queue Option Wallboard", true, "Wallboard", 30);
    }

    /// <summary>
    /// Checks a licence like the four-argument form. With ResetEvaluationPeriod, the licence
    /// library's data of the application (RemoveDataOption as RemoveData takes it) is removed and
    /// the expired state cleared first, so that a new evaluation period starts; when that fails,
    /// the result is ExpirationExceeded.
    /// </summary>
    public static LicenseType CheckLicense(string ApplicationName, bool Option, string OptionName, int EvaluationPeriod, bool ResetEvaluationPeriod, int RemoveDataOption)
    {
      if (ResetEvaluationPeriod)
      {
        try
        {
          StartUp(ApplicationName);
          RemoveData(RemoveDataOption);
          SetExpired(0);
        }
        catch (Exception Exception)
        {
          Tracing.Controller.TryLogException("QueueController::License:CheckLicense:Error resetting evaluation period", Exception);
          return LicenseType.ExpirationExceeded;
        }
      }
      return CheckLicense(ApplicationName, Option, OptionName, EvaluationPeriod);
    }
  }
}
