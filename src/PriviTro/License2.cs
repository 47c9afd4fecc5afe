/*
 * Decides which license mode the service runs in, for the base product and for a callback option,
 * and stores the result in the shared static fields of LicenseInfo. The static constructor sets up
 * a file watcher on the startup folder, and each of its events reruns Init. Init clears its error
 * codes, calls CheckLicense first for the base license and then for the option, logs each outcome
 * and sets IsCallbackModuleLicensed. CheckLicense collects machine data, starts the native
 * sevlock.dll and loads "<ApplicationName>.dat". It then reads edition, queues, version and type
 * from the registered user data, or falls back to an evaluation period counted from the dll's
 * install date. The base check must run first, because its registered path resets
 * BaseLicensedOptionPacks and the option check appends to that field.
 */
namespace PriviTro
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Globalization;
  using System.IO;
  using System.Net.NetworkInformation;
  using System.Runtime.InteropServices;
  using System.Windows.Forms;
  using Gurock.SmartInspect;
  using Trace;
  using Microsoft.Win32;

  public static partial class LicenseInfo
  {
    /// <summary>
    /// Runs once, before the first use of LicenseInfo, so the watcher is armed before Init is first
    /// called.
    /// </summary>
    static LicenseInfo()
    {
      Tracing.Controller.EnterMethod(Level.Verbose, "QueueController::License:Constructor");
      try
      {
        {
          // Start the licence file watcher
          LicenseFileWatcher.Path = Application.StartupPath;
          // FileName covers creation, deletion and renaming of files, and LastWrite covers edits
          // to an existing file. Together they let replacing or rewriting a license file trigger a
          // recheck.
          LicenseFileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
          // Any .dat file in the startup folder triggers a recheck, not only the two license files
          // that CheckLicense builds from its application names.
          LicenseFileWatcher.Filter = "*.dat";
          LicenseFileWatcher.Renamed += OnLicenseFileChanged;
          LicenseFileWatcher.Created += OnLicenseFileChanged;
          LicenseFileWatcher.Changed += OnLicenseFileChanged;
          LicenseFileWatcher.Deleted += OnLicenseFileChanged;
          // Enabled only after all four handlers are attached. If setting Path or enabling throws,
          // for example because the folder is missing, the catch below logs it and LicenseInfo is
          // still usable, but nothing is watched.
          LicenseFileWatcher.EnableRaisingEvents = true;
        }
      }
      catch (Exception Exception)
      {
        // The error is swallowed so a failing watcher cannot stop the type initializer. A throwing
        // static constructor would make every later use of LicenseInfo fail with
        // TypeInitializationException.
        Tracing.Controller.TryLogException("QueueController::License:Constructor", Exception);
      }
      Tracing.Controller.LeaveMethod(Level.Verbose, "QueueController::License:Constructor");
    }

    /// <summary>
    /// Static field initializers run before the static constructor body, whatever their order in
    /// the source, so the watcher already exists when the constructor configures it.
    /// </summary>
    static readonly FileSystemWatcher LicenseFileWatcher = new FileSystemWatcher();

    /// <summary>
    /// FileSystemWatcher raises its events on thread-pool threads, so this Init runs off the
    /// caller's thread. A single save can raise several Changed events, and each one reruns the
    /// whole check.
    /// </summary>
    private static void OnLicenseFileChanged(object Source, FileSystemEventArgs e)
    {
      Tracing.Controller.LogString(Level.Message, "QueueController::License:OnLicenseFileChanged:License file changed", e.FullPath);
      Init();
    }

    /// <summary>
    /// Calls the parameterless Init, not the three-argument sevlock.dll import. It is also the
    /// handler target for license file changes.
    /// </summary>
    public static void Init()
    {
      Tracing.Controller.EnterThread(Level.Message, "QueueController::License:Init");

      try
      {
        // Clears the four license error codes before checking, so only the code for the current
        // outcome is left. A license that becomes valid therefore drops an error raised by an
        // earlier run.
        ErrorInfo.RemoveError("ERR:00010");
        ErrorInfo.RemoveError("ERR:00011");
        ErrorInfo.RemoveError("ERR:00012");
        ErrorInfo.RemoveError("ERR:00013");

        // The base check passes an empty option name and a 30-day evaluation period. Its mode is
        // stored before the option check runs.
        BaseMode = CheckLicense("valdaNo Call Queue Controller for SwyxWare", false, string.Empty, 30);
        switch (BaseMode)
        {
          case LicenseType.CallCenter:
            Tracing.Controller.LogMessage("QueueController::License:Init:CallCenter license");
            EventLog.WriteEntry(Application.ProductName, "CallCenter license", EventLogEntryType.Information, 0);
            break;
          case LicenseType.Professional:
            Tracing.Controller.LogMessage("QueueController::License:Init:Professional license");
            EventLog.WriteEntry(Application.ProductName, "Professional license", EventLogEntryType.Information, 0);
            break;
          case LicenseType.Standard:
            Tracing.Controller.LogMessage("QueueController::License:Init:Standard license");
            EventLog.WriteEntry(Application.ProductName, "Standard license", EventLogEntryType.Information, 0);
            break;
          case LicenseType.Evaluation:
            Tracing.Controller.LogMessage("QueueController::License:Init:Evaluation license");
            EventLog.WriteEntry(Application.ProductName, "Evaluation license", EventLogEntryType.Information, 0);
            break;
          case LicenseType.InvalidVolumeId:
            Tracing.Controller.LogMessage("QueueController::License:Init:Invalid volume id");
            EventLog.WriteEntry(Application.ProductName, "Information in license file does not fit to machine information", EventLogEntryType.Error, 0);
            ErrorInfo.AddError("ERR:00010", null);
            break;
          case LicenseType.Expired:
            Tracing.Controller.LogMessage("QueueController::License:Init:Evaluation period expired");
            EventLog.WriteEntry(Application.ProductName, "Evaluation period has expired", EventLogEntryType.Error, 0);
            ErrorInfo.AddError("ERR:00011", null);
            break;
          case LicenseType.WrongVersion:
            Tracing.Controller.LogMessage("QueueController::License:Init:Wrong product version found");
            EventLog.WriteEntry(Application.ProductName, "Wrong product version found. Please purchase an update. Contact license@vendor.example or your reseller", EventLogEntryType.Error, 0);
            ErrorInfo.AddError("ERR:00012", null);
            break;
          // Covers Invalid, and any other value CheckLicense could return for the base check, such
          // as Valid, which only the option path sets.
          default:
            Tracing.Controller.LogMessage("QueueController::License:Init:General license error");
            EventLog.WriteEntry(Application.ProductName, "General license error", EventLogEntryType.Error, 0);
            ErrorInfo.AddError("ERR:00013", null);
            break;
        }

        // For the option, Valid means its name was found in the registered user data. Evaluation
        // means the option is within 30 days of the install date reported by the dll.
        OptionCallbackMode = CheckLicense("valdaNo Call Queue Option Callback", true, "Callback", 30);
        // Both comparisons use the non-short-circuit OR on bool. Any other mode, including Expired
        // and Invalid, turns the callback module off.
        IsCallbackModuleLicensed = ((OptionCallbackMode == LicenseType.Evaluation) | (OptionCallbackMode == LicenseType.Valid));
        CheckOptions();
      }
      catch (Exception Exception)
      {
        // An exception here leaves BaseMode and OptionCallbackMode at whatever they were last
        // assigned. A failure during the option check keeps the new base mode.
        Tracing.Controller.TryLogException("QueueController::License:Init:Error checking license", Exception);
        EventLog.WriteEntry(Application.ProductName, "Error checking license. Invalid license or evaluation period expired", EventLogEntryType.Error, 0);
      }
      Tracing.Controller.LeaveThread(Level.Message, "QueueController::License:Init");
    }

    /// <summary>
    /// Returns the license type for one application name. Option selects the base or the option
    /// branch, and OptionName is the key used with SetOption and GetOption. Early returns exist for
    /// a disabled check, a failed dll start, a wrong machine and a wrong version. Without a loaded
    /// and registered license file, the result depends on how many days have passed since the
    /// install date.
    /// </summary>
    private static LicenseType CheckLicense(string ApplicationName, bool Option, string OptionName, int EvaluationPeriod)
    {
      var LicenseFileFound = false;
      LicenseType LicenseType = LicenseType.Invalid;

      // Check on what license to check: Base license or option license
      if (Option == false)
      {
        Tracing.Controller.LogMessage("QueueController::License:Init:Checking license for base license");
      }
      else
      {
        Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:Checking license for option pack", OptionName);
      }

      Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:Application name", ApplicationName);
      Tracing.Controller.LogInt(Level.Message, "QueueController::License:Init:Evaluation period", EvaluationPeriod);

      // Check Swyx type
      if (Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Swyx\IpPbxSrv\CurrentVersion\Options") != null)
        BaseInstalledVersionType = "SwyxWare";
      // Checked after the first key, so if both registry keys exist the second type string wins.
      // If neither exists, the field keeps its previous value.
      if (Registry.LocalMachine.OpenSubKey(@"SOFTWARE\T-Com\IpPbxSrv\CurrentVersion\Options") != null)
        BaseInstalledVersionType = "NetPhone";

      Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:System type", BaseInstalledVersionType);

      // Get volume ids of this volume. NIC and HDD are needed for swyx license file
      Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:Get volume id for drive", Path.GetPathRoot(Application.StartupPath));
      try
      {
        var Root = Path.GetPathRoot(Application.StartupPath);
        var c = Path.DirectorySeparatorChar;
        // The root has its separator removed before the call, so "C:\" becomes "C:". The decimal
        // string returned is shown as uppercase hex with a dash after four digits: "305419896"
        // becomes hex "12345678", then "1234-5678". A shorter hex value makes Insert throw, which
        // lands in the catch.
        InstalledVolumeID = long.Parse(Marshal.PtrToStringAnsi(VolumeSerialNumber(Root.Replace(c.ToString(), string.Empty)))).ToString("x").ToUpper().Insert(4, "-");
        Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:Volume id", InstalledVolumeID);
      }
      catch (Exception Exception)
      {
        Tracing.Controller.TryLogException("QueueController::License:Init:Error getting volume id", Exception);
      }

      // Get DNS name of this machine
      Tracing.Controller.LogMessage("QueueController::License:Init:Get server DNS name");
      try
      {
        var RightPart = "." + IPGlobalProperties.GetIPGlobalProperties().DomainName;
        var LeftPart = IPGlobalProperties.GetIPGlobalProperties().HostName;
        InstalledDNSServerName = LeftPart + (RightPart != "." ? RightPart : string.Empty);
        Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:DNS server name", InstalledDNSServerName);
      }
      catch (Exception Exception)
      {
        Tracing.Controller.TryLogException("QueueController::License:Init:Error getting server DNS name", Exception);
      }
      
      // Get license check state and return if disabled
      if (Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\valdaNo\\Call Queue Controller for SwyxWare", "LicenseCheckDisabled", null) != null)
      {
        // Only the value's presence is tested, not its content. The check returns CallCenter
        // without loading the dll or any file, and this happens for the option check too.
        Tracing.Controller.LogMessage("QueueController::License:Init:License request skipped");
        LicenseType = LicenseType.CallCenter;
        Tracing.Controller.LeaveThread(Level.Message, "QueueController::License:Init");
        return LicenseType;
      }

      Tracing.Controller.LogMessage("QueueController::License:Init:Initialize license dll");

      try
      {
        // Init sevlock.dll
        if (Init("valdaNo GmbH", string.Empty, "<SEVLOCK-LICENSE-KEY>") == 0 || Marshal.PtrToStringAnsi(VerifyDLL()) != "BE7-4A-28Y27")
        {
          Tracing.Controller.LogMessage("QueueController::License:Init:License dll could not be initialized");
          LicenseType = LicenseType.Invalid;
          Tracing.Controller.LeaveThread(Level.Message, "QueueController::License:Init");
          return LicenseType;
        }
      }
      catch (Exception Exception)
      {
        Tracing.Controller.LogMessage("QueueController::License:Init:License dll could not be initialized");
        LicenseType = LicenseType.Invalid;
        Tracing.Controller.TryLogException("QueueController::License:Init", Exception);
        // A load failure, such as a missing sevlock.dll or DllNotFoundException, is written in
        // full to the event log and reported as Invalid.
        EventLog.WriteEntry(Application.ProductName, Exception.ToString(), EventLogEntryType.Error, 0);
        Tracing.Controller.LeaveThread(Level.Message, "QueueController::License:Init");
        return LicenseType;
      }

      Tracing.Controller.LogMessage("QueueController::License:Init:License dll has been initialized");
      Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:Setting application id", ApplicationName);
      // Set application id. Name of die license file is based with the application id
      StartUp(ApplicationName);


      DateTime InstallDateMaster;
      // The install date is parsed in German day-first form, such as "05.03.2020 14:30". If
      // parsing fails, the stored install and expiration dates keep their previous values, and
      // those later drive the evaluation day count.
      if (DateTime.TryParseExact(Marshal.PtrToStringAnsi(InstallDate()), "dd.MM.yyyy HH:mm", new CultureInfo("de-DE"), DateTimeStyles.None, out InstallDateMaster))
      {
        // Get the evaluation days and calculate the expiration.
        if (Option == false)
        {
          BaseInstalledDate = InstallDateMaster;
          BaseExpirationDate = BaseInstalledDate.AddDays(EvaluationPeriod);
        }
        else
        {
          // Option dates go through SetOption under the option's name, not into the Base fields.
          SetOption(OptionName, "InstalledDate", InstallDateMaster);
          SetOption(OptionName, "ExpirationDate", InstallDateMaster.AddDays(EvaluationPeriod));
        }
      }

      // Check if license file exists...
      var LicenseFile = Path.Combine(Application.StartupPath, ApplicationName + ".dat");
      Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:License file", LicenseFile);
      if (File.Exists(LicenseFile))
      {
        Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:License file found", LicenseFile);
        // ReadKeyFile returns 0 on failure. In that case LicenseFileFound stays false, and the
        // code falls through to the evaluation check below.
        if (ReadKeyFile(LicenseFile, 0) == 0) // 0 = keep license file, 1 = delete license file...
        {
          // License file could not be loaded. Do some error checking...
          Tracing.Controller.LogMessage("QueueController::License:Init:Error reading license file");
          // The error code is only logged. Codes 1, 5 and 6 log the same text, and none of them
          // changes the result.
          switch (LastErrorCode())
          {
            case 1:
              Tracing.Controller.LogMessage("QueueController::License:Init:Additional information: invalid data on init call");
              break;
            case 2:
              Tracing.Controller.LogMessage("QueueController::License:Init:Additional information: invalid init call");
              break;
            case 3:
              Tracing.Controller.LogMessage("QueueController::License:Init:Additional information: no application id set");
              break;
            case 4:
              Tracing.Controller.LogMessage("QueueController::License:Init:Additional information: no or invalid user data");
              break;
            case 5:
              Tracing.Controller.LogMessage("QueueController::License:Init:Additional information: invalid data on init call");
              break;
            case 6:
              Tracing.Controller.LogMessage("QueueController::License:Init:Additional information: invalid data on init call");
              break;
            case 7:
              Tracing.Controller.LogMessage("QueueController::License:Init:Additional information: system date has been changed");
              break;
            case 8:
              Tracing.Controller.LogMessage("QueueController::License:Init:Additional information: cannot call reset because maxstart already reached");
              break;
            case 9:
              Tracing.Controller.LogMessage("QueueController::License:Init:Additional information: license file not found");
              break;
            case 10:
              Tracing.Controller.LogMessage("QueueController::License:Init:Additional information: license file contains invalid data");
              break;
            default:
              Tracing.Controller.LogMessage("QueueController::License:Init:Additional information: unknown error");
              break;
          }
        }
        else
        {
          // License file has been loaded successfully
          Tracing.Controller.LogMessage("QueueController::License:Init:License file has been loaded, checking license file");
          LicenseFileFound = true;
        }
      }
      else
      {
        Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:License file not found", LicenseFile);
      }

      // Is demo expired?
      if ((LicenseFileFound) && (IsRegistered() == 1))
      {
        // License information are correctly and demo ist not expired
        Tracing.Controller.LogMessage("QueueController::License:Init:All information are correct, license is valid");
        Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:Username", Marshal.PtrToStringAnsi(GetUserData(0)));
        Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:License key", Marshal.PtrToStringAnsi(GetUserData(9)));
        Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:Primary license information", Marshal.PtrToStringAnsi(GetUserData(4)));
        Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:Supplementary license information", Marshal.PtrToStringAnsi(GetUserData(1)));
        Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:Volume information", Marshal.PtrToStringAnsi(GetUserData(5)));
        Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:Volume id", Marshal.PtrToStringAnsi(VolumeSerialNumber(LicenseFile.Substring(0))));

        // Check for correct server volume serial number (ie check for correct machine...)
        try
        {
          Tracing.Controller.LogMessage("QueueController::License:Init:Application registered, checking server hdd number");
          // The machine matches only if user data field 5 contains that serial string as a
          // substring. If either string is null, a NullReferenceException or ArgumentNullException
          // falls into the catch and the result is Invalid.
          if (Marshal.PtrToStringAnsi(GetUserData(5)).Contains(Marshal.PtrToStringAnsi(VolumeSerialNumber(LicenseFile.Substring(0)))) == false)
          {
            Tracing.Controller.LogMessage("QueueController::License:Init:License information do not fit hardware information");
            LicenseType = LicenseType.InvalidVolumeId;
            Tracing.Controller.LeaveThread(Level.Message, "QueueController::License:Init");
            return LicenseType;
          }
        }
        catch (Exception Exception)
        {
          LicenseType = LicenseType.Invalid;
          Tracing.Controller.TryLogException("QueueController::License:Init", Exception);
          EventLog.WriteEntry(Application.ProductName, Exception.ToString(), EventLogEntryType.Error, 0);
          Tracing.Controller.LeaveThread(Level.Message, "QueueController::License:Init");
          return LicenseType;
        }

        // Get base license details
        if (Option == false)
        {
          try
          {
            Tracing.Controller.LogMessage("QueueController::License:Init:Application registered, checking professional versus standard version");
            // Field 4 holds edition, version and type markers, and field 1 holds the queue count.
            // Field 9 is kept as BaseLicensedKey.
            var UserData = Marshal.PtrToStringAnsi(GetUserData(4));
            var Queues = Marshal.PtrToStringAnsi(GetUserData(1));
            BaseLicensedKey = Marshal.PtrToStringAnsi(GetUserData(9));
            BaseExpirationDate = DateTime.MaxValue;
            BaseLicensedOptionPacks = string.Empty;

            // The edition names are tested in order, so text containing both "CallCenter" and
            // "Professional" counts as CallCenter. Empty or unknown non-empty text also gives
            // CallCenter.
            if (string.IsNullOrEmpty(UserData))
            {
              UserData = string.Empty;
              LicenseType = LicenseType.CallCenter;
              BaseLicensedVersion = new Version("2.20");
              BaseLicensedVersionType = "SwyxWare";
            }
            else if (UserData.Contains("CallCenter"))
            {
              LicenseType = LicenseType.CallCenter;
            }
            else if (UserData.Contains("Professional"))
            {
              LicenseType = LicenseType.Professional;
            }
            else if (UserData.Contains("Standard"))
            {
              LicenseType = LicenseType.Standard;
            }
            else
            {
              LicenseType = LicenseType.CallCenter;
            }

            Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:Licensed mode", LicenseType.ToString());
            // Set queues
            if (string.IsNullOrEmpty(Queues))
            {
              // Only CallCenter takes its queue count from field 1. There int.Parse throws on
              // non-numeric text, and the catch below turns the result into Invalid. Professional
              // is fixed at 5 queues and Standard at 1.
              BaseLicensedQueues = 0;
            }
            else if (LicenseType == LicenseType.CallCenter)
            {
              BaseLicensedQueues = int.Parse(Queues);
            }
            else if (LicenseType == LicenseType.Professional)
            {
              BaseLicensedQueues = 5;
            }
            else if (LicenseType == LicenseType.Standard)
            {
              BaseLicensedQueues = 1;
            }

            Tracing.Controller.LogInt(Level.Message, "QueueController::License:Init:Licensed queues", BaseLicensedQueues);
            // The performance counter is optional: if it has not been created, only the field is
            // set.
            if (PerformanceInfo.PerfCounterLicensedQueuesCount != null)
              PerformanceInfo.PerfCounterLicensedQueuesCount.RawValue = BaseLicensedQueues;
            if (PerformanceInfo.PerfCounterLicensedQueuesCount != null)
              Tracing.Controller.LogObject(Level.Message, "QueueController::License:Init:Set performance counter", PerformanceInfo.PerfCounterLicensedQueuesCount);

            // Check against installed version
            Tracing.Controller.LogMessage("QueueController::License:Init:Application registered, checking installed version");
            // Takes the four characters after "Version:", or "2.20" if the marker is absent. Fewer
            // than four remaining characters make Substring throw, and the result becomes Invalid.
            BaseLicensedVersion = new Version(UserData.Contains("Version:") ? UserData.Substring(UserData.IndexOf("Version:") + 8, 4) : "2.20");
            Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:Licensed version", BaseLicensedVersion.ToString());
            Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:Installed version", QueueControllerVersion.Version.ToString());
            // Versions are reduced to major times 10 plus minor divided by 10, using integer
            // division. Licensed 2.20 gives 2*10+20/10 = 22, and installed 2.30 gives 23. Since 23
            // > 22, the result is WrongVersion, while an installed 2.21 gives 22 and passes.
            var installedVersion = (QueueControllerVersion.Version.Major * 10) + (QueueControllerVersion.Version.Minor / 10);
            var licensedVersion = (BaseLicensedVersion.Major * 10) + (BaseLicensedVersion.Minor / 10);
            if (installedVersion > licensedVersion)
            {
              Tracing.Controller.LogMessage("QueueController::License:Init:Installed license does not match licensed license, setting application to expired");
              LicenseType = LicenseType.WrongVersion;
              Tracing.Controller.LeaveThread(Level.Message, "QueueController::License:Init");
              // This return skips the file extraction and the SetExpired(0) call further down.
              return LicenseType;
            }

            // Check SwyxWave or IxraNor version
            if (UserData.Contains("Type:"))
            {
              // Takes exactly eight characters after "Type:", the length of "SwyxWare", "IxraNor"
              // and "NetPhone". If fewer follow, Substring throws.
              BaseLicensedVersionType = UserData.Substring(UserData.IndexOf("Type:") + 5, 8);
            }

            Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:Licensed type", BaseLicensedVersionType);
          }
          catch (Exception Exception)
          {
            // Any failure while reading the details gives Invalid, but fields already assigned,
            // such as BaseLicensedKey and BaseExpirationDate, keep their new values.
            LicenseType = LicenseType.Invalid;
            Tracing.Controller.TryLogException("QueueController::License:Init", Exception);
            EventLog.WriteEntry(Application.ProductName, Exception.ToString(), EventLogEntryType.Error, 0);
          }

          // Check for correct files
          // Delete old and create new HTML files
          try
          {
            // Runs even when reading the details failed. Files whose type matches are extracted
            // from resources named with dots replaced by underscores: "Header11.IxraNor.jpg"
            // becomes "Header11_IxraNor_jpg". All others are deleted, so type "SwyxWare" removes
            // every branded file. One failure stops the rest of the loop.
            var FileDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                                 {
                                   { "BorderLeft.IxraNor.gif", "IxraNor" },
                                   { "BorderRight.IxraNor.gif", "IxraNor" },
                                   { "CallQueueColors.IxraNor.css", "IxraNor" },
                                   { "FooterBorderLeft.IxraNor.gif", "IxraNor" },
                                   { "FooterBorderMiddle.IxraNor.gif", "IxraNor" },
                                   { "FooterBorderRight.IxraNor.gif", "IxraNor" },
                                   { "FrameHeader.IxraNor.html", "IxraNor" },
                                   { "Header11.IxraNor.jpg", "IxraNor" },
                                   { "Header12.IxraNor.jpg", "IxraNor" },
                                   { "Header13.IxraNor.jpg", "IxraNor" },
                                   { "Header21.NetPhone.jpg", "NetPhone" },
                                 };

            foreach (var FileKeyValuePair in FileDictionary)
            {
              if (FileKeyValuePair.Value == BaseLicensedVersionType)
              {
                // Files are written to the Html subfolder of the startup path.
                Globals.ExtractLocalFile(ResourceFilesData.ResourceManager, Path.Combine(Application.StartupPath, @"Html\" + FileKeyValuePair.Key), FileKeyValuePair.Key.Replace(".", "_"));
              }
              else
              {
                // remove file...
                File.Delete(Path.Combine(Application.StartupPath, @"Html\" + FileKeyValuePair.Key));
              }
            }
          }
          catch (Exception Exception)
          {
            Tracing.Controller.TryLogException("QueueController::License:Init", Exception);
          }
        }

        // Get option details
        else
        {
          try
          {
            Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:Application registered, checking option", OptionName);
            var UserData = Marshal.PtrToStringAnsi(GetUserData(4));
            // The option gets no expiration date, and its key comes from field 9.
            SetOption(OptionName, "LicensedKey", Marshal.PtrToStringAnsi(GetUserData(9)));
            SetOption(OptionName, "ExpirationDate", DateTime.MaxValue);
            // TrimStart removes the leading "; ", so only the bare option name is appended: an
            // empty field becomes "Callback". This happens before the Contains check, so the name
            // is appended even when the result is Invalid.
            BaseLicensedOptionPacks += ("; " + OptionName).TrimStart(';', ' ');
            // The option is valid only if field 4 contains its name; a plain substring test with
            // case sensitivity.
            LicenseType = UserData.Contains(OptionName) ? LicenseType.Valid : LicenseType.Invalid;
            Tracing.Controller.LogString(Level.Message, "QueueController::License:Init:Licensed mode", LicenseType.ToString());
          }
          catch (Exception Exception)
          {
            LicenseType = LicenseType.Invalid;
            Tracing.Controller.TryLogException("QueueController::License:Init", Exception);
            EventLog.WriteEntry(Application.ProductName, Exception.ToString(), EventLogEntryType.Error, 0);
          }
        }

        // Unset expired status
        SetExpired(0);
        Tracing.Controller.LeaveThread(Level.Message, "QueueController::License:Init");
        return LicenseType;
      }

      // Check if demo is expired. This only happens if license check fails and the service is restarted
      try
      {
        var EvalDaysFromInstall = 0;
        // The day count is truncated toward zero. For a base check whose install date was never
        // parsed, the default DateTime gives a very large count, which then expires.
        if (Option == false) { EvalDaysFromInstall = (int)DateTime.Now.Subtract(BaseInstalledDate).TotalDays; }
        else { EvalDaysFromInstall = (int)DateTime.Now.Subtract((DateTime)GetOption(OptionName, "InstalledDate")).TotalDays; }
        Tracing.Controller.LogDateTime(Level.Message, "QueueController::License:Init:License evaluation period, now", DateTime.Now);
        Tracing.Controller.LogDateTime(Level.Message, "QueueController::License:Init:License evaluation period, install date", InstallDateMaster);
        Tracing.Controller.LogInt(Level.Message, "QueueController::License:Init:License evaluation period, days from install", EvalDaysFromInstall);
        Tracing.Controller.LogInt(Level.Message, "QueueController::License:Init:License evaluation period, days remaining", EvaluationPeriod - EvalDaysFromInstall);
        // With a 30-day period, 30 whole days since install still pass, and 31 expire. For
        // example, 31 days and 5 hours truncate to 31, and 31 > 30.
        if (EvalDaysFromInstall > EvaluationPeriod)
        {
          Tracing.Controller.LogMessage("QueueController::License:Init:License evaluation period is over, setting application to expired");
          // hard reset the demo, set data to null => next start will give new demo period
          RemoveData(0); // 0 = All user data are removed
          SetExpired(1); // 0 = set not expired, 1 = set expired
          LicenseType = LicenseType.Expired;
          Tracing.Controller.LeaveThread(Level.Message, "QueueController::License:Init");
          return LicenseType;
        }
      }
      catch (Exception Exception)
      {
        LicenseType = LicenseType.Invalid;
        Tracing.Controller.TryLogException("QueueController::License:Init", Exception);
        EventLog.WriteEntry(Application.ProductName, Exception.ToString(), EventLogEntryType.Error, 0);
        Tracing.Controller.LeaveThread(Level.Message, "QueueController::License:Init");
        return LicenseType;
      }

      // Reached when no license file was loaded or the dll did not report it as registered, and
      // the period has not run out. Init counts Evaluation as licensed, for the base and for the
      // callback option alike.
      LicenseType = LicenseType.Evaluation;
      if (Option == false)
      {
        // Getting app user data failed. Use default values indicating the license could not be loaded
        BaseLicensedOptionPacks += ("; " + OptionName).TrimStart(';', ' ');
        // With no license data, the licensed version is taken from the running product's version.
        // Queues are set to 0.
        BaseLicensedVersion = new Version(Application.ProductVersion);
        BaseLicensedVersionType = "SwyxWare";
        BaseLicensedQueues = 0;
      }

      Tracing.Controller.LeaveThread(Level.Message, "QueueController::License:Init");
      return LicenseType;
    }
  }
}
