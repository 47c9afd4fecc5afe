/*
 * Builds the HTML for one section of the license status page, picked by the Tagging key, from
 * static license, version and queue state, and stores the markup in Query under that same key.
 * Every section follows one pattern: name the table, declare two header columns, render the
 * header, then add a label cell and a value cell and flush them as one body row per fact. The rows
 * sit in their own try block, so a failing value stops the remaining rows of that section, but the
 * table is still finished and stored. After the switch the builder renders the table, its Html
 * string is written to Query [Tagging], and only then is the builder disposed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Trace;

namespace PriviTro
  {

  public static partial class HtmlParser
    {

    // ===
    // === HANDLE SECTIONS ===
    // ===
    private static void LicensePage (string Tagging, Dictionary <string, string> Query)
      {

      // Traces entry into this method in the HtmlParser trace category at message level; the label
      // is the same string both exception handlers below log with.
      Trace.TracingExtensionMethods.EnterThreadEx (Trace.Tracing.HtmlParser, Gurock.SmartInspect.Level.Message, "QueueController::HtmlParser:LicensePage");

      // Created outside the try, so an exception from the HtmlBuilder constructor reaches the
      // caller without passing through either handler below; every call in the chosen case and the
      // final render act on this one instance.
      HtmlBuilder Html = new HtmlBuilder ();

      // The statements after the switch run for any Tagging value, including one that matches no
      // case; then no table is set up, yet the builder is still rendered and that result is stored
      // under the unknown key.
      try
        {

        // ---
        // --- GENERATE HTML ---
        // ---
        switch (Tagging)
          {
          //
          // === LICENSE ===
          //
          case "LicenseCustomerInformation":
            // The table name passed is the same literal as the case label, so it equals Tagging;
            // in every section this call comes first, before any header or row is added.
            Html.SetTableName ("LicenseCustomerInformation", Query);
            // Header
            Html.AddTableHeader ("1", "", 0);
            // Two header columns named "1" and "2" with empty text; the body rows put the label
            // under "1" and the value under "2" by passing the same names to AddTableText.
            Html.AddTableHeader ("2", "", 0);
            // Rendered after both columns are declared and before any body cell is added; Query,
            // Tagging and the flag true are the same arguments in every section.
            Html.RenderTableHeader (Query, Tagging, true);
            // Body
            try
              {
              // Each row is two AddTableText calls, label then value, followed by
              // RenderTableBodyLine, so one label/value pair becomes one body row.
              Html.AddTableText ("1", "", "", "", "Company name:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", LicenseInfo.LicensedCustomer.CompanyName, "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Serial number:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", LicenseInfo.SerialNumber, "", "", "", 0);
              Html.RenderTableBodyLine ();
              } 
            catch (Exception) { }
            // Also reached when a value in the try above throws: the exception is discarded
            // without logging, rows already rendered stay, and the section is still rendered and
            // stored after the switch.
            break;

          // System section with five rows: version label, file version, server name, volume ID and
          // installation ID, in that fixed order.
          case "LicenseSystemInformation":
            Html.SetTableName ("LicenseSystemInformation", Query);
            Html.AddTableHeader ("1", "", 0);
            Html.AddTableHeader ("2", "", 0);
            Html.RenderTableHeader (Query, Tagging, true);
            // Body
            try
              {
              // Version strings come from QueueControllerVersion and the rest from LicenseInfo and
              // Globals; each is passed as it is, with no fallback for a null or empty value.
              Html.AddTableText ("1", "", "", "", "Version number:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", QueueControllerVersion.VersionLabel, "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "File version number:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", QueueControllerVersion.FileVersion, "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Server name:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", LicenseInfo.InstalledDNSServerName, "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Volume ID:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", LicenseInfo.InstalledVolumeID, "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Installation ID:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", Globals.InstallationID, "", "", "", 0);
              Html.RenderTableBodyLine ();
              } 
            catch (Exception) { }
            break;

          // Base license section with seven rows: mode, version, queue limit, queue usage, option
          // packs, install date, expiration date and key.
          case "LicenseInformation":
            Html.SetTableName ("LicenseInformation", Query);
            Html.AddTableHeader ("1", "", 0);
            Html.AddTableHeader ("2", "", 0);
            Html.RenderTableHeader (Query, Tagging, true);
            // Body
            try
              {
              Html.AddTableText ("1", "", "", "", "Base license version:", "", "", "", 0);
              // The cell style depends on the enum order of LicenseType: any mode that compares
              // greater than or equal to Evaluation, Evaluation included, gets "LicenseGreen", and
              // every lower value gets "LicenseRed"; the cell text is the enum name from ToString.
              // Every option pack section below repeats this rule.
              Html.AddTableText ("2", "", (LicenseInfo.BaseMode >= LicenseType.Evaluation) ? "LicenseGreen" : "LicenseRed", "", LicenseInfo.BaseMode.ToString (), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Version number:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", LicenseInfo.BaseLicensedVersion.ToString (), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Maximum count of queues:", "", "", "", 0);
              // int.MaxValue is the sentinel for no queue limit and is shown as "unlimited"; any
              // other value is printed with the invariant culture, so a limit of 25 gives "25".
              Html.AddTableText ("2", "", "", "", (LicenseInfo.BaseLicensedQueues == int.MaxValue) ? "unlimited" : LicenseInfo.BaseLicensedQueues.ToString (CultureInfo.InvariantCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Free / used queues:", "", "", "", 0);
              // The free part also falls back to "unlimited" when the base limit is int.MaxValue,
              // while the used count is always printed. Example: limit 10, FreeQueues 7,
              // CountQueues 3 gives "7 / 3"; with no limit and 3 queues it gives "unlimited / 3".
              Html.AddTableText ("2", "", "", "", String.Format ("{0} / {1}", (LicenseInfo.BaseLicensedQueues == int.MaxValue) ? "unlimited" : QueueInfo.FreeQueues.ToString (), QueueInfo.CountQueues), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Licensed option packs:", "", "", "", 0);
              // The entries are joined with the HTML line break tag, so the whole list sits in one
              // cell; an empty collection gives an empty cell text.
              Html.AddTableText ("2", "", "", "", String.Join ("<br>", LicenseInfo.BaseLicensedOptionPacks), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Install date:", "", "", "", 0);
              // "d" is the short date pattern of the current thread's culture, so the same date
              // prints differently depending on the culture of the thread running this method.
              Html.AddTableText ("2", "", "", "", LicenseInfo.BaseInstalledDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Expiration date:", "", "", "", 0);
              // DateTime.MaxValue is the sentinel for a license without expiry and is shown as
              // "never"; any other date uses the same culture-dependent short format as the
              // install date.
              Html.AddTableText ("2", "", "", "", (LicenseInfo.BaseExpirationDate == DateTime.MaxValue) ? "never" : LicenseInfo.BaseExpirationDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "License key:", "", "", "", 0);
              // Only equality with Evaluation is tested here, unlike the style rule: in evaluation
              // mode the cell shows the word "Evaluation", and every other mode, higher or lower,
              // shows the stored BaseLicensedKey.
              Html.AddTableText ("2", "", "", "", (LicenseInfo.BaseMode == LicenseType.Evaluation) ? "Evaluation" : LicenseInfo.BaseLicensedKey, "", "", "", 0);
              Html.RenderTableBodyLine ();
              } 
            catch (Exception) { }
            break;

          // == GOOGLE API SERVICES ===
          case "LicenseOptionGoogleAPIServicesInformation":
            // Option pack sections reuse the base pattern with four rows: state, install date,
            // expiration date and key, each read from that pack's own LicenseInfo members.
            // AdminCenter, OperatorBoard and SkillMatrix have the same shape; Conference,
            // Wallboard, PlugIns and UserQueues add count rows between state and install date.
            Html.SetTableName ("LicenseOptionGoogleAPIServicesInformation", Query);
            Html.AddTableHeader ("1", "", 0);
            Html.AddTableHeader ("2", "", 0);
            Html.RenderTableHeader (Query, Tagging, true);
            // Body
            try
              {
              Html.AddTableText ("1", "", "", "", "License state:", "", "", "", 0);
              // Same style rule as the base mode: Evaluation and anything ordered above it is
              // green, anything below it is red.
              Html.AddTableText ("2", "", (LicenseInfo.OptionGoogleAPIServicesMode >= LicenseType.Evaluation) ? "LicenseGreen" : "LicenseRed", "", LicenseInfo.OptionGoogleAPIServicesMode.ToString (), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Install date:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", LicenseInfo.OptionGoogleAPIServicesInstalledDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Expiration date:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionGoogleAPIServicesExpirationDate == DateTime.MaxValue) ? "never" : LicenseInfo.OptionGoogleAPIServicesExpirationDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "License key:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionGoogleAPIServicesMode == LicenseType.Evaluation) ? "Evaluation" : LicenseInfo.OptionGoogleAPIServicesLicensedKey, "", "", "", 0);
              Html.RenderTableBodyLine ();
              } 
            catch (Exception) { }
            break;

          // == ADMINCENTER ===
          case "LicenseOptionAdminCenterInformation":
            // The same four rows as the previous section, but every value comes from the
            // OptionAdminCenter members; all four must stay on the same option when this block is
            // edited.
            Html.SetTableName ("LicenseOptionAdminCenterInformation", Query);
            Html.AddTableHeader ("1", "", 0);
            Html.AddTableHeader ("2", "", 0);
            Html.RenderTableHeader (Query, Tagging, true);
            // Body
            try
              {
              Html.AddTableText ("1", "", "", "", "License state:", "", "", "", 0);
              Html.AddTableText ("2", "", (LicenseInfo.OptionAdminCenterMode >= LicenseType.Evaluation) ? "LicenseGreen" : "LicenseRed", "", LicenseInfo.OptionAdminCenterMode.ToString (), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Install date:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", LicenseInfo.OptionAdminCenterInstalledDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Expiration date:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionAdminCenterExpirationDate == DateTime.MaxValue) ? "never" : LicenseInfo.OptionAdminCenterExpirationDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "License key:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionAdminCenterMode == LicenseType.Evaluation) ? "Evaluation" : LicenseInfo.OptionAdminCenterLicensedKey, "", "", "", 0);
              Html.RenderTableBodyLine ();
              } 
            catch (Exception) { }
            break;

          // == OPERATORBOARD ===
          case "LicenseOptionOperatorBoardInformation":
            // The same four-row layout, read from the OptionOperatorBoard members.
            Html.SetTableName ("LicenseOptionOperatorBoardInformation", Query);
            Html.AddTableHeader ("1", "", 0);
            Html.AddTableHeader ("2", "", 0);
            Html.RenderTableHeader (Query, Tagging, true);
            // Body
            try
              {
              Html.AddTableText ("1", "", "", "", "License state:", "", "", "", 0);
              Html.AddTableText ("2", "", (LicenseInfo.OptionOperatorBoardMode >= LicenseType.Evaluation) ? "LicenseGreen" : "LicenseRed", "", LicenseInfo.OptionOperatorBoardMode.ToString (), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Install date:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", LicenseInfo.OptionOperatorBoardInstalledDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Expiration date:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionOperatorBoardExpirationDate == DateTime.MaxValue) ? "never" : LicenseInfo.OptionOperatorBoardExpirationDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "License key:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionOperatorBoardMode == LicenseType.Evaluation) ? "Evaluation" : LicenseInfo.OptionOperatorBoardLicensedKey, "", "", "", 0);
              Html.RenderTableBodyLine ();
              } 
            catch (Exception) { }
            break;

          // == SKILLMATRIX ===
          case "LicenseOptionSkillMatrixInformation":
            // The same four-row layout, read from the OptionSkillMatrix members.
            Html.SetTableName ("LicenseOptionSkillMatrixInformation", Query);
            Html.AddTableHeader ("1", "", 0);
            Html.AddTableHeader ("2", "", 0);
            Html.RenderTableHeader (Query, Tagging, true);
            // Body
            try
              {
              Html.AddTableText ("1", "", "", "", "License state:", "", "", "", 0);
              Html.AddTableText ("2", "", (LicenseInfo.OptionSkillMatrixMode >= LicenseType.Evaluation) ? "LicenseGreen" : "LicenseRed", "", LicenseInfo.OptionSkillMatrixMode.ToString (), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Install date:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", LicenseInfo.OptionSkillMatrixInstalledDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Expiration date:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionSkillMatrixExpirationDate == DateTime.MaxValue) ? "never" : LicenseInfo.OptionSkillMatrixExpirationDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "License key:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionSkillMatrixMode == LicenseType.Evaluation) ? "Evaluation" : LicenseInfo.OptionSkillMatrixLicensedKey, "", "", "", 0);
              Html.RenderTableBodyLine ();
              } 
            catch (Exception) { }
            break;

          // === CONFERENCE ===
          case "LicenseOptionConferenceInformation":
            // Conference section with six rows: state, managed room limit, used rooms, install
            // date, expiration date and key.
            Html.SetTableName ("LicenseOptionConferenceInformation", Query);
            Html.AddTableHeader ("1", "", 0);
            Html.AddTableHeader ("2", "", 0);
            Html.RenderTableHeader (Query, Tagging, true);
            // Body
            try
              {
              Html.AddTableText ("1", "", "", "", "License state:", "", "", "", 0);
              Html.AddTableText ("2", "", (LicenseInfo.OptionConferenceMode >= LicenseType.Evaluation) ? "LicenseGreen" : "LicenseRed", "", LicenseInfo.OptionConferenceMode.ToString (), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Maximum count of managed rooms:", "", "", "", 0);
              // Here 0, not int.MaxValue, is the sentinel for "unlimited", the reverse of the
              // queue limits; a limit of 12 prints "12" with the invariant culture.
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionConferenceLicensedRooms == 0) ? "unlimited" : LicenseInfo.OptionConferenceLicensedRooms.ToString (CultureInfo.InvariantCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Used conference rooms:", "", "", "", 0);
              // Only the used room count is shown, with no free count and no "unlimited"
              // substitution; String.Format formats it with the current culture.
              Html.AddTableText ("2", "", "", "", String.Format ("{0}", ConferenceInfo.CountManagedRooms), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Install date:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", LicenseInfo.OptionConferenceInstalledDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Expiration date:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionConferenceExpirationDate == DateTime.MaxValue) ? "never" : LicenseInfo.OptionConferenceExpirationDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "License key:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionConferenceMode == LicenseType.Evaluation) ? "Evaluation" : LicenseInfo.OptionConferenceLicensedKey, "", "", "", 0);
              Html.RenderTableBodyLine ();
              } 
            catch (Exception) { }
            break;

          // === WALLBOARD ===
          case "LicenseOptionWallboardInformation":
            // Wallboard section with five rows: it has a wallboard limit but no usage row.
            Html.SetTableName ("LicenseOptionWallboardInformation", Query);
            Html.AddTableHeader ("1", "", 0);
            Html.AddTableHeader ("2", "", 0);
            Html.RenderTableHeader (Query, Tagging, true);
            // Body
            try
              {
              Html.AddTableText ("1", "", "", "", "License state:", "", "", "", 0);
              Html.AddTableText ("2", "", (LicenseInfo.OptionWallboardMode >= LicenseType.Evaluation) ? "LicenseGreen" : "LicenseRed", "", LicenseInfo.OptionWallboardMode.ToString (), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Maximum count of wallboards:", "", "", "", 0);
              // As with the room limit, 0 means "unlimited" here, so a limit of 3 prints "3" and 0
              // prints "unlimited".
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionWallboardLicensedWallboards == 0) ? "unlimited" : LicenseInfo.OptionWallboardLicensedWallboards.ToString (CultureInfo.InvariantCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Install date:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", LicenseInfo.OptionWallboardInstalledDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Expiration date:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionWallboardExpirationDate == DateTime.MaxValue) ? "never" : LicenseInfo.OptionWallboardExpirationDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "License key:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionWallboardMode == LicenseType.Evaluation) ? "Evaluation" : LicenseInfo.OptionWallboardLicensedKey, "", "", "", 0);
              Html.RenderTableBodyLine ();
              } 
            catch (Exception) { }
            break;

          // === PLUGINS ===
          case "LicenseOptionPlugInsInformation":
            // Plug-ins section with seven rows, three of which put several entries into one cell.
            Html.SetTableName ("LicenseOptionPlugInsInformation", Query);
            Html.AddTableHeader ("1", "", 0);
            Html.AddTableHeader ("2", "", 0);
            Html.RenderTableHeader (Query, Tagging, true);
            // Body
            try
              {
              Html.AddTableText ("1", "", "", "", "License state:", "", "", "", 0);
              Html.AddTableText ("2", "", (LicenseInfo.OptionPlugInsMode >= LicenseType.Evaluation) ? "LicenseGreen" : "LicenseRed", "", LicenseInfo.OptionPlugInsMode.ToString (), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Licensed plug-ins:", "", "", "", 0);
              // A plain list of plug-in names joined with line breaks; an empty list gives an
              // empty cell.
              Html.AddTableText ("2", "", "", "", String.Join ("<br>", LicenseInfo.OptionPlugInsLicensedPlugIns), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Users per plug-in:", "", "", "", 0);
              // Each dictionary entry becomes "key: value", so an entry with key A and value 5
              // becomes "A: 5". The entries are joined with line breaks in the dictionary's
              // enumeration order, and an empty dictionary gives an empty cell.
              Html.AddTableText ("2", "", "", "", String.Join ("<br>", LicenseInfo.OptionPlugInsLicensedPlugInUsers.Select (Entry => String.Format ("{0}: {1}", Entry.Key, Entry.Value))), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Groups per plug-in:", "", "", "", 0);
              // Same "key: value" formatting and joining as the users row, applied to the group
              // counts.
              Html.AddTableText ("2", "", "", "", String.Join ("<br>", LicenseInfo.OptionPlugInsLicensedPlugInGroups.Select (Entry => String.Format ("{0}: {1}", Entry.Key, Entry.Value))), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Install date:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", LicenseInfo.OptionPlugInsInstalledDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Expiration date:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionPlugInsExpirationDate == DateTime.MaxValue) ? "never" : LicenseInfo.OptionPlugInsExpirationDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "License key:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionPlugInsMode == LicenseType.Evaluation) ? "Evaluation" : LicenseInfo.OptionPlugInsLicensedKey, "", "", "", 0);
              Html.RenderTableBodyLine ();
              } 
            catch (Exception) { }
            break;

          // === USER QUEUES ===
          case "LicenseOptionUserQueuesInformation":
            // User queue section with six rows: state, limit, free and used counts, install date,
            // expiration date and key.
            Html.SetTableName ("LicenseOptionUserQueuesInformation", Query);
            Html.AddTableHeader ("1", "", 0);
            Html.AddTableHeader ("2", "", 0);
            Html.RenderTableHeader (Query, Tagging, true);
            // Body
            try
              {
              Html.AddTableText ("1", "", "", "", "License state:", "", "", "", 0);
              Html.AddTableText ("2", "", (LicenseInfo.OptionUserQueuesMode >= LicenseType.Evaluation) ? "LicenseGreen" : "LicenseRed", "", LicenseInfo.OptionUserQueuesMode.ToString (), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Maximum count of user queues:", "", "", "", 0);
              // int.MaxValue again means "unlimited"; unlike the base queue limit, the number is
              // formatted with the current culture because ToString is called without a provider.
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionUserQueuesLicensedUsers == int.MaxValue) ? "unlimited" : LicenseInfo.OptionUserQueuesLicensedUsers.ToString (), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Free / used user queues:", "", "", "", 0);
              // Free and used user queues are printed as they are, even when the limit is
              // int.MaxValue, so the free count is never replaced by "unlimited" here, unlike the
              // base queue row; 4 free and 6 used gives "4 / 6".
              Html.AddTableText ("2", "", "", "", String.Format ("{0} / {1}", QueueInfo.FreeUserQueues, QueueInfo.CountUserQueues), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Install date:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", LicenseInfo.OptionUserQueuesInstalledDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "Expiration date:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionUserQueuesExpirationDate == DateTime.MaxValue) ? "never" : LicenseInfo.OptionUserQueuesExpirationDate.ToString ("d", Thread.CurrentThread.CurrentCulture), "", "", "", 0);
              Html.RenderTableBodyLine ();
              Html.AddTableText ("1", "", "", "", "License key:", "", "", "", 0);
              Html.AddTableText ("2", "", "", "", (LicenseInfo.OptionUserQueuesMode == LicenseType.Evaluation) ? "Evaluation" : LicenseInfo.OptionUserQueuesLicensedKey, "", "", "", 0);
              Html.RenderTableBodyLine ();
              } 
            catch (Exception) { }
            // After this last section the builder renders the table, the indexer assignment adds
            // Query [Tagging] or overwrites an earlier value, and the builder is disposed after
            // its Html is read.
            break;

          }

        // +++ FINAL
        Html.Render ();
        // +++ SET
        Query [Tagging] = Html.Html;
        // +++ MEMORY
        Html.Dispose ();

        } 
      catch (TypeInitializationException Ex)
        {
        // Only exceptions raised outside the row-level try blocks reach the handlers, for example
        // from table setup, header rendering, the final render or the dictionary write. A type
        // initialization failure is logged to the default trace and recorded, then swallowed; if
        // it came before the assignment, Query keeps whatever it held for Tagging.
        Tracing.Default.LogMessage ("QueueController::HtmlParser:LicensePage", Ex);
        // Recorded under code "ERR:00031" with the exception and the remaining arguments zero,
        // empty and null; the caller gets no signal of the failure.
        ErrorInfo.AddError ("ERR:00031", Ex, 0, "", null, null);
        } 
      catch (Exception Ex)
        {
        // Any other exception is logged to the HtmlParser trace under the same label used at
        // entry.
        Trace.TracingExtensionMethods.TryLogException (Trace.Tracing.HtmlParser, "QueueController::HtmlParser:LicensePage", Ex);
        // The bare throw rethrows the same exception with its original stack trace, so the caller
        // sees the failure after it is logged.
        throw;
        }

      // Reached after a successful store or after the type initialization handler; nothing is
      // returned, and the result is visible only through Query.
      return;

      }

    };

  }
