/*
 * Builds the device table for the web interface, or a JSON version of the same data, and writes
 * the result into the shared Query dictionary under the key named by Tagging. The JSON path calls
 * DeviceInfo and returns early. The HTML path fills an HtmlBuilder in a fixed order: table name,
 * column headers, then cells row by row, each row closed with RenderTableBodyLine. Rows form up to
 * three levels: top-level devices (Root = -1), their children when the parent is Expanded, and
 * grandchildren when the child is Expanded, so the table shows the tree depth-first. Most action
 * links send GET requests through Ajax.Request to the QueueController Actions page; the toggle
 * link passes the inverted Expanded flag, and the rows queried for the next render follow that
 * flag.
 */
namespace PriviTro
{
  using Extensions;
  using Gurock.SmartInspect;
  using Trace;
  using PlugInInterface.Definitions;
  using PlugInInterface.Enums;
  using SharedExtensions;
  using PriviTro.EmbeddedResources;
  using PriviTro.ExternalDevicesInterop;
  using System;
  using System.Collections.Generic;
  using System.Data;

  public static partial class HtmlParser
  {
    #region Devices list

    /// <summary>
    /// Produces either JSON (when Query["IsJSON"] is "1") or rendered HTML for the device list,
    /// always stored in Query[Tagging] rather than returned. Query must contain the "IsJSON" key,
    /// because the indexer is read directly on every path, and the JSON path also reads "Callback"
    /// and "ResultType" directly. A missing key throws KeyNotFoundException, which the general
    /// catch below logs and rethrows. ReturnHeaders selects the header-only JSON output regardless
    /// of what the query contains.
    /// </summary>
    private static void DevicesList(string Tagging, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery, Boolean ReturnHeaders = false)
    {
      // Opens a trace scope that the finally block closes, so every exit path, including the early
      // returns and rethrown exceptions, leaves the scope balanced.
      Trace.Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:DevicesList");
      // The builder is created outside the try block and only receives calls on the HTML path; the
      // JSON path never touches it.
      HtmlBuilder Parser = new HtmlBuilder();

      try
      {
        // Logs the full incoming query at verbose level, which helps when a missing key later
        // makes an indexer throw.
        Trace.Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:DevicesList:Query", Query);

        // Filter, column list and sort order are optional; an absent key becomes an empty string,
        // and that empty string is passed to DeviceInfo unchanged.
        if (!Query.TryGetValue("DevicesFilter", out String DevicesFilter)) DevicesFilter = String.Empty;
        // DevicesColumns is also reused further down when querying child and grandchild rows, so
        // the query value affects the HTML table as well as the JSON.
        if (!Query.TryGetValue("DevicesColumns", out String DevicesColumns)) DevicesColumns = String.Empty;
        if (!Query.TryGetValue("DevicesSorter", out String DevicesSorter)) DevicesSorter = String.Empty;

        // Three mutually exclusive JSON cases: the ReturnHeaders argument asks for headers with
        // the last flag true, a query value ReturnHeaders=1 asks for headers with that flag false,
        // and a query without a ReturnHeaders key asks for the device rows. If the key exists with
        // a value other than "1" and the argument is false, no branch matches and Query[Tagging]
        // keeps whatever value it had before.
        if ((Query["IsJSON"] == "1") && ReturnHeaders)
          Query[Tagging] = DeviceInfo.GetHeaders("All", "All", DevicesFilter, DevicesColumns, DevicesSorter, true, true).ToJSON(Query["Callback"], Query["ResultType"]);
        else if ((Query["IsJSON"] == "1") && Query.ContainsKey("ReturnHeaders") && (Query["ReturnHeaders"] == "1"))
          Query[Tagging] = DeviceInfo.GetHeaders("All", "All", DevicesFilter, DevicesColumns, DevicesSorter, true, false).ToJSON(Query["Callback"], Query["ResultType"]);
        else if ((Query["IsJSON"] == "1") && !Query.ContainsKey("ReturnHeaders"))
          Query[Tagging] = DeviceInfo.GetDevices("All", "All", DevicesFilter, DevicesColumns, DevicesSorter, true).ToJSON(Query["Callback"], Query["ResultType"]);

        // Ends the JSON path here, so nothing below, including BuildParameters, runs for JSON
        // requests.
        if (Query["IsJSON"] == "1") return;

        // Runs before any table output, using both the request query and the separate parameters
        // dictionary.
        BuildParameters(Query, ParametersQuery);

        // Names the table before headers are added; the same Query dictionary is passed so the
        // builder can read request values.
        Parser.SetTableName("DevicesList", Query);

        // The header layout fixes thirteen cells per row: Host spans two columns (an icon cell
        // plus the host text), then Vendor, Type, Name, ID, Token, Info and Reachable, and Actions
        // spans four. Each row branch below adds its cells in this exact order, filling unused
        // slots with String.Empty so later cells stay under the right header.
        Parser.AddTableHeader(Language.HeaderHost, columnLength: 2);
        Parser.AddTableHeader(Language.HeaderDeviceVendor);
        Parser.AddTableHeader(Language.HeaderDeviceType);
        Parser.AddTableHeader(Language.HeaderDeviceName);
        Parser.AddTableHeader(Language.HeaderDeviceID);
        Parser.AddTableHeader(Language.HeaderDeviceToken);
        Parser.AddTableHeader(Language.HeaderDeviceInfo);
        Parser.AddTableHeader(Language.HeaderReachable);
        // Four action slots are reserved; rows that have fewer actions pad with empty cells so
        // icons line up column by column.
        Parser.AddTableHeader(Language.HeaderActions, columnLength: 4);

        // When header rendering reports false, the method returns without building rows and
        // without assigning Query[Tagging]; the finally block still closes the trace scope.
        if (!Parser.RenderTableHeader(Query, Tagging, true)) return;

        // Top-level devices are fetched with the fixed filter "Root = -1" and empty column and
        // sort arguments, so the DevicesFilter, DevicesColumns and DevicesSorter values from the
        // query do not narrow or reorder this level. The last argument is false here, unlike the
        // JSON call above.
        foreach (DataRow Data in DeviceInfo.GetDevices("All", "All", "Root = -1", String.Empty, String.Empty, false).Rows)
        {
          // all masters:

          Int32 Key = (Int32)Data["Key"];
          // Each field is unboxed with a direct cast, so a DBNull or a value of another type in
          // any of these columns throws InvalidCastException, which reaches the general catch and
          // is rethrown.
          String Vendor = (String)Data["Vendor"];
          String Type = (String)Data["Type"];
          String Host = (String)Data["Host"];
          String Name = (String)Data["Name"];
          String ID = (String)Data["ID"];
          String Token = (String)Data["Token"];
          String Tenant = (String)Data["Tenant"];
          String Info = (String)Data["Info"];
          Boolean AssociatedToUser = (Boolean)Data["AssociatedToUser"];
          String AssociatedUserName = (String)Data["AssociatedUserName"];
          Boolean AssociatedToQueue = (Boolean)Data["AssociatedToQueue"];
          String AssociatedQueueName = (String)Data["AssociatedQueueName"];
          // LastTriggered is compared against DateTime.MinValue further down to show "never" for
          // devices that have not synchronised yet.
          DateTime LastTriggered = (DateTime)Data["LastTriggered"];
          // Expanded drives two things: the direction of the toggle link (it sends the opposite
          // value) and whether this device's children are queried and rendered after its own row.
          Boolean Expanded = (Boolean)Data["Expanded"];
          Object MasterObject = Data["MasterObject"];
          Object SlaveObject = Data["SlaveObject"];
          // Reachable is a three-state value; besides the row colour it selects the text in the
          // Reachable column, where a state other than True or False shows as an empty cell.
          TriState Reachable = (TriState)Data["Reachable"];

          // Maps reachability to a CSS colour set for every cell of this row; any value other than
          // True or False, not only Intermediate, falls back to the intermediate set, which
          // differs from the child-row mapping further down.
          String RowColor = Reachable switch
          {
            TriState.True => "ColorSetReachable",
            TriState.False => "ColorSetUnreachable",
            _ => "ColorSetIntermediate",
          };

          // Row id is built from vendor, type and numeric key, for example Vendor "V", Type
          // "Bridge", Key 7 gives "Device-V-Bridge-7".
          Parser.SetRowId("Device-" + Vendor + "-" + Type + "-" + Key);
          // Only Bridge, Wallboard and API-Services rows toggle expansion when the whole row is
          // clicked; the handler sends Expanded=0 when the row is expanded and 1 when folded, so
          // each click flips the stored state. The doubled braces in the format string produce
          // literal braces for the JavaScript options object, and stopPropagation plus return
          // false keep the click from bubbling or following a link.
          if ( Type.IsOneOf("Bridge", "Wallboard", "API-Services"))
            Parser.SetRowAction(String.Format("new Ajax.Request('/QueueController/Actions.html?Action=SetDeviceAttributes&Key={0}&Expanded={1}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;", Key, Expanded ? "0" : "1"));

          if (Type == "Bridge")
          {
            // First Host cell holds only the icon; the second Host cell holds the host text,
            // filling the two-column Host header.
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, "<i class=\"material-icons mdl-button--primary\">lightbulb_outline</i>");
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, Host);
            Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, Vendor);
            Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, Type);
            Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, Name);
            Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, ID);
            // The token is passed through the Ellipsis extension with a length of 15 before
            // display.
            Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, Token.Ellipsis(15, true));
            Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, String.Empty, String.Empty, Info);
            // Reachable text is Yes for True, No for False and empty for any other state.
            Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, Reachable == PlugInInterface.Enums.TriState.True ? Language.StringYes : Reachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
            // Expand/fold link for the bridge: when Expanded is true it sends Expanded=0 with the
            // fold title and an upward arrow icon, otherwise Expanded=1 with the expand title and
            // a downward arrow.
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=SetDeviceAttributes&Key={0}&Expanded={1}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{2}\"><i class=\"material-icons mdl-button--primary\">{3}</i></a>", Key, Expanded ? "0" : "1", Expanded ? Language.ActionFold : Language.ActionExpand, Expanded ? "keyboard_arrow_up" : "keyboard_arrow_down"));
            // Empty placeholder keeps the edit and delete links in the third and fourth action
            // columns.
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"EditDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">edit</i></a>", Key, Language.ActionEditBridge));
            // Bridges use DeleteBridge instead of the DeleteDevice handler used by the other
            // device types.
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"DeleteBridge(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">delete</i></a>", Key, Language.ActionDeleteBridge));
          }
          else if (Type == "Trigger")
          {
            // When the trigger is tied to a user, the row's Info text is replaced, not extended,
            // by the association prefix plus the user name.
            if (AssociatedToUser) Info = Language.InfoSuffixAssociatedWith + AssociatedUserName;

            // The mirrored icon is added only for the IFTTT vendor; the CSS flips it horizontally
            // with scaleX(-1), with the filter and prefixed properties covering older browsers.
            if (Vendor == "IFTTT") Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, "<i class=\"material-icons mdl-button--primary\" style=\"-moz-transform: scaleX(-1); -o-transform: scaleX(-1); -webkit-transform: scaleX(-1); transform: scaleX(-1); filter: FlipH; -ms-filter: 'FlipH';\">view_compact</i>");
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, Host);
            Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, Vendor);
            Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, Type);
            Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, Name);
            Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, ID);
            Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, Token.Ellipsis(15, true));
            Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, String.Empty, String.Empty, Info);
            Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, Reachable == PlugInInterface.Enums.TriState.True ? Language.StringYes : Reachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
            // No expand action for triggers, so the first action slot stays empty.
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
            // Runs the trigger on demand by sending its key, vendor and type with Force=1 to the
            // ExecuteWebRequest action.
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=ExecuteWebRequest&Key={0}&DeviceVendor={1}&DeviceType={2}&Force=1', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{3}\"><i class=\"material-icons mdl-button--primary\">play_arrow</i></a>", Key, Vendor, Type, Language.ActionExecuteTrigger));
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"EditDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">edit</i></a>", Key, Language.ActionEditTrigger));
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"DeleteDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">delete</i></a>", Key, Language.ActionDeleteTrigger));
          }
          else if (Type.IsOneOf("Pbx", "Status"))
          {
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, "<i class=\"material-icons mdl-button--primary\">extension</i>");
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, Host);
            Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, Vendor);
            Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, Type);
            Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, Name);
            // Pbx and Status rows pass the ID through Ellipsis with 15, unlike bridges which show
            // the full ID.
            Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, ID.Ellipsis(15, true));
            // For Pbx and Status devices the Token column shows the Tenant value instead of the
            // Token field.
            Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, Tenant.Ellipsis(15, true));
            Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, String.Empty, String.Empty, Info);
            // Registration is inferred from the slave object's runtime type: a PlugInEntry means
            // Registered, anything else (including null) means Unregistered. The result combines
            // with reachability, for example Reachable False with a PlugInEntry shows "No /
            // Registered", and a non-True/False state shows only the registration word.
            if (SlaveObject is PlugInEntry)
              Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, Reachable == PlugInInterface.Enums.TriState.True ? Language.StringYes + " / " + Language.StringRegistered : Reachable == PlugInInterface.Enums.TriState.False ? Language.StringNo + " / " + Language.StringRegistered : Language.StringRegistered);
            else
              Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, Reachable == PlugInInterface.Enums.TriState.True ? Language.StringYes + " / " + Language.StringUnregistered : Reachable == PlugInInterface.Enums.TriState.False ? Language.StringNo + " / " + Language.StringUnregistered : Language.StringUnregistered);
            // No expand action for Pbx and Status rows, so the first action slot is empty.
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);

            // The pattern variable binds the PlugInEntry only when the type test succeeds; a
            // registered plug-in with a configuration URL gets a link opening that URL in a new
            // tab. Otherwise the slot holds a sync action that posts SyncDevice with the row key.
            if ((SlaveObject is PlugInEntry entry) && !String.IsNullOrEmpty(entry.ConfigurationUrl))
              Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, "<a target=\"_blank\" href=\"" + entry.ConfigurationUrl + "\" title=\"" + Language.ActionShowConfiguration + "\"><i class=\"material-icons mdl-button--primary\">launch</i></a>");
            else
              Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=SyncDevice&Key={0}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">sync</i></a>", Key, Language.ActionReinitPlugIn));
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"EditDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">edit</i></a>", Key, Language.ActionEditDevice));
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"DeleteDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">delete</i></a>", Key, Language.ActionDeleteDevice));
          }
          else if (Type == "Wallboard")
          {
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, "<i class=\"material-icons mdl-button--primary\">insert_chart</i>");
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, Host);
            Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, Vendor);
            Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, Type);
            Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, Name);
            Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, ID.Ellipsis(15, true));
            Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, Token.Ellipsis(15, true));
            Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, String.Empty, String.Empty, Info);
            // For reachable wallboards the column shows the last-synchronised prefix followed by
            // the time of LastTriggered, or the literal "never" while it still equals
            // DateTime.MinValue. ToLongTimeString gives only the time of day in the current
            // culture, without a date.
            Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, Reachable == PlugInInterface.Enums.TriState.True ? Language.InfoPrefixLastSynched + (LastTriggered == DateTime.MinValue ? "never" : LastTriggered.ToLongTimeString()) : Reachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
            // Wallboards have the same expand/fold link as bridges, and since their type is also
            // in the row-click list above, clicking the row toggles the same way.
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=SetDeviceAttributes&Key={0}&Expanded={1}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{2}\"><i class=\"material-icons mdl-button--primary\">{3}</i></a>", Key, Expanded ? "0" : "1", Expanded ? Language.ActionFold : Language.ActionExpand, Expanded ? "keyboard_arrow_up" : "keyboard_arrow_down"));
            // SyncDevice is sent with the wallboard's key; only the tooltip text differs from the
            // sync links of other device types.
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=SyncDevice&Key={0}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">sync</i></a>", Key, Language.ActionSyncWallboards));
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"EditDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">edit</i></a>", Key, Language.ActionEditDevice));
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"DeleteDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">delete</i></a>", Key, Language.ActionDeleteDevice));
          }
          else if (Type.IsOneOf("External-Calendar", "Imported-Calendar") )
          {
            // Secondary text for the Info cell, left empty unless the calendar is tied to a queue.
            String LinkText = String.Empty;

            // When the calendar is tied to a queue, the link text becomes the association prefix
            // plus the queue name; Info itself keeps its original value.
            if (AssociatedToQueue) LinkText = Language.InfoSuffixAssociatedWith + AssociatedQueueName;
            
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, "<i class=\"material-icons mdl-button--primary\">today</i>");
            // Calendar hosts are stored as URLs; only the host part is shown when the string
            // parses as an absolute URI, and "Unknown" is shown otherwise, including for an empty
            // Host.
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, Uri.TryCreate(Host, UriKind.Absolute, out Uri url) ? url.Host : "Unknown");
            Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, Vendor);
            Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, Type);
            Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, Name);
            Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, ID.Ellipsis(15, true));
            Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, Token.Ellipsis(15, true));
            // Info cell for calendars carries an inline style that removes vertical padding and a
            // second text argument, so the queue association can appear alongside the Info text
            // within the same cell.
            Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, "style:padding-top: 0; padding-bottom: 0;", String.Empty, Info, LinkText);
            // Same last-synchronised text as wallboards: time of LastTriggered, or "never" when it
            // equals DateTime.MinValue.
            Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, Reachable == PlugInInterface.Enums.TriState.True ? Language.InfoPrefixLastSynched + (LastTriggered == DateTime.MinValue ? "never" : LastTriggered.ToLongTimeString()) : Reachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
            // Calendars have no expand action; the first action slot stays empty.
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=SyncDevice&Key={0}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">sync</i></a>", Key, Language.ActionSyncExternalCalendar));
            // Only External-Calendar rows get an edit link; Imported-Calendar rows get an empty
            // cell in that slot so the delete link stays in the fourth column.
            if (Type == "External-Calendar")
              Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"EditDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">edit</i></a>", Key, Language.ActionEditDevice));
            else
              Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"DeleteDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">delete</i></a>", Key, Language.ActionDeleteDevice));
          }
          else if (Type == "Exchange-Server")
          {
            // Exchange-Server and Exchange-Online rows share the same icon and action set and
            // differ only in the Token column.
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, "<i class=\"material-icons mdl-button--primary\">mail_outline</i>");
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, Host);
            Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, Vendor);
            Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, Type);
            Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, Name);
            Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, ID.Ellipsis(15, true));
            Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, Token.Ellipsis(15, true));
            Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, String.Empty, String.Empty, Info);
            // Reachable column uses the last-synchronised form for True, No for False and an empty
            // cell otherwise.
            Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, Reachable == PlugInInterface.Enums.TriState.True ? Language.InfoPrefixLastSynched + (LastTriggered == DateTime.MinValue ? "never" : LastTriggered.ToLongTimeString()) : Reachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
            // Exchange rows have an expand/fold link but are not in the row-click list, so only
            // this icon toggles expansion.
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=SetDeviceAttributes&Key={0}&Expanded={1}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{2}\"><i class=\"material-icons mdl-button--primary\">{3}</i></a>", Key, Expanded ? "0" : "1", Expanded ? Language.ActionFold : Language.ActionExpand, Expanded ? "keyboard_arrow_up" : "keyboard_arrow_down"));
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=SyncDevice&Key={0}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">sync</i></a>", Key, Language.ActionSyncExchangeResources));
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"EditDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">edit</i></a>", Key, Language.ActionEditDevice));
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"DeleteDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">delete</i></a>", Key, Language.ActionDeleteDevice));
          }
          else if (Type == "Exchange-Online")
          {
            // Same layout as Exchange-Server; the one difference is below, where the Token column
            // shows the Tenant.
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, "<i class=\"material-icons mdl-button--primary\">mail_outline</i>");
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, Host);
            Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, Vendor);
            Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, Type);
            Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, Name);
            Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, ID.Ellipsis(15, true));
            // Exchange-Online shows Tenant in the Token column, like Pbx and Status rows.
            Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, Tenant.Ellipsis(15, true));
            Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, String.Empty, String.Empty, Info);
            Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, Reachable == PlugInInterface.Enums.TriState.True ? Language.InfoPrefixLastSynched + (LastTriggered == DateTime.MinValue ? "never" : LastTriggered.ToLongTimeString()) : Reachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=SetDeviceAttributes&Key={0}&Expanded={1}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{2}\"><i class=\"material-icons mdl-button--primary\">{3}</i></a>", Key, Expanded ? "0" : "1", Expanded ? Language.ActionFold : Language.ActionExpand, Expanded ? "keyboard_arrow_up" : "keyboard_arrow_down"));
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=SyncDevice&Key={0}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">sync</i></a>", Key, Language.ActionSyncExchangeResources));
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"EditDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">edit</i></a>", Key, Language.ActionEditDevice));
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"DeleteDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">delete</i></a>", Key, Language.ActionDeleteDevice));
          }
          else if (Type == "API-Services")
          {
            // API-Services rows show a cloud icon and support expansion by row click and by the
            // toggle link, with no sync, edit or delete.
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, "<i class=\"material-icons mdl-button--primary\">cloud</i>");
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, Host);
            Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, Vendor);
            Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, Type);
            Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, Name);
            Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, ID.Ellipsis(15, true));
            Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, Token.Ellipsis(15, true));
            Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, String.Empty, String.Empty, Info);
            Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, Reachable == PlugInInterface.Enums.TriState.True ? Language.StringYes : Reachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
            // Expand/fold link; the three empty cells after it fill the remaining action columns.
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=SetDeviceAttributes&Key={0}&Expanded={1}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{2}\"><i class=\"material-icons mdl-button--primary\">{3}</i></a>", Key, Expanded ? "0" : "1", Expanded ? Language.ActionFold : Language.ActionExpand, Expanded ? "keyboard_arrow_up" : "keyboard_arrow_down"));
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
          }
          else
          {
            // Fallback for any other type: no icon, the full ID, and only a delete action in the
            // last slot after three empty cells.
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, String.Empty);
            Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, Host);
            Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, Vendor);
            Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, Type);
            Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, Name);
            Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, ID);
            Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, Token.Ellipsis(15, true));
            Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, String.Empty, String.Empty, Info);
            Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, Reachable == PlugInInterface.Enums.TriState.True ? Language.StringYes : Reachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
            Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"DeleteDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">delete</i></a>", Key, Language.ActionDeleteDevice));
          }

          // Emits the master row from the cells added above; it must follow the last cell of the
          // row and come before any child rows, so children appear directly beneath their parent.
          Parser.RenderTableBodyLine();

          // all slaves:

          if (Expanded)
            foreach (DataRow SubData in DeviceInfo.GetDevices("All", "All", $"Root = {Key}", DevicesColumns, "Type ASC, Name ASC", false).Rows)
            {
              // Child rows are fetched only when the master is Expanded, filtering on Root equal
              // to the master's key, using the requested DevicesColumns and a fixed sort by Type
              // then Name ascending. Each expanded master costs one additional DeviceInfo query.
              Int32 SubKey = (Int32)SubData["Key"];
              Int32 SubRoot = (Int32)SubData["Root"];
              String SubVendor = (String)SubData["Vendor"];
              String SubType = (String)SubData["Type"];
              String SubHost = (String)SubData["Host"];
              String SubName = (String)SubData["Name"];
              String SubID = (String)SubData["ID"];
              String SubToken = (String)SubData["Token"];
              String SubInfo = (String)SubData["Info"];
              // CurrentColor is read as a string, so the cast throws on DBNull just like the other
              // fields.
              String SubCurrentColor = (String)SubData["CurrentColor"];
              Boolean SubAssociatedToUser = (Boolean)SubData["AssociatedToUser"];
              String SubAssociatedUserName = (String)SubData["AssociatedUserName"];
              Boolean SubAssociatedToQueue = (Boolean)SubData["AssociatedToQueue"];
              String SubAssociatedQueueName = (String)SubData["AssociatedQueueName"];
              // SubExpanded controls the third level the same way Expanded controls the second.
              Boolean SubExpanded = (Boolean)SubData["Expanded"];
              Object SubSlaveObject = SubData["SlaveObject"];
              TriState SubReachable = (TriState)SubData["Reachable"];

              // Overwrites the shared RowColor for this child row; unlike the master mapping, a
              // Reachable value outside True, False and Intermediate yields an empty colour set
              // instead of the intermediate one.
              RowColor = SubReachable switch
              {
                TriState.True => "ColorSetReachable",
                TriState.False => "ColorSetUnreachable",
                TriState.Intermediate => "ColorSetIntermediate",
                _ => String.Empty,
              };

              // Child row ids use the textual ID rather than the numeric key, for example Vendor
              // "V", Type "Light", ID "3" gives "SubDevice-V-Light-3".
              Parser.SetRowId("SubDevice-" + SubVendor + "-" + SubType + "-" + SubID);
              // Text-To-Speech and Translation service rows toggle their own Expanded flag when
              // clicked, using the child key and the inverted SubExpanded value.
              if (SubType.IsOneOf("Text-To-Speech-Service", "Translation-Service"))
                Parser.SetRowAction(String.Format("new Ajax.Request('/QueueController/Actions.html?Action=SetDeviceAttributes&Key={0}&Expanded={1}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;", SubKey, SubExpanded ? "0" : "1"));

              if (SubType == "Light")
              {
                // Secondary Info text naming the association, empty when the light is associated
                // with neither a user nor a queue.
                String ExtraInfo = String.Empty;

                // A user association takes precedence over a queue association; only the queue
                // name is passed through Ellipsis, with 20 and false.
                if (SubAssociatedToUser)
                  ExtraInfo = Language.InfoSuffixAssociatedWith + SubAssociatedUserName;
                else if (SubAssociatedToQueue)
                  ExtraInfo = Language.InfoSuffixAssociatedWith + SubAssociatedQueueName.Ellipsis(20, false);

                // Child rows leave both Host cells and the Vendor cell empty so they read as
                // indented under the master.
                Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, SubType);
                // A non-empty CurrentColor is passed as the third argument with "#" prepended, for
                // example "FF8800" becomes "#FF8800"; an empty one passes String.Empty there.
                if (SubCurrentColor != String.Empty)
                  Parser.AddTableText(Language.HeaderDeviceName, RowColor, "#" + SubCurrentColor, String.Empty, SubName);
                else
                  Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, SubName);
                Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, SubID);
                Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, String.Empty);
                // Same compact padding style and two-text form as the calendar Info cell, here
                // pairing the light's Info with the association text.
                Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, "style:padding-top: 0; padding-bottom: 0;", String.Empty, SubInfo, ExtraInfo);
                Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, SubReachable == PlugInInterface.Enums.TriState.True ? Language.StringYes : SubReachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
                // No expand action for lights; the first action slot stays empty.
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                // Sends SetDeviceProperties with fixed values State=On, Brightness=254,
                // Saturation=254 and Effect=ColorLoop, giving a one-click test of the light.
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=SetDeviceProperties&Key={0}&State=On&Brightness=254&Saturation=254&Effect=ColorLoop', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">replay</i></a>", SubKey, Language.ActionPingDeviceColorLoop));
                // Edit for a child passes both its own key and its root key to EditDevice, whereas
                // master rows pass only the key.
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"EditDevice(event,  '{0}', '{1}');\" title=\"{2}\"><i class=\"material-icons mdl-button--primary\">edit</i></a>", SubKey, SubRoot, Language.ActionEditDevice));
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"DeleteDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">delete</i></a>", SubKey, Language.ActionDeleteDevice));
              }
              else if (SubType == "Exchange-Resource")
              {
                // Exchange resources are display-only: all four action cells are empty.
                Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, SubType);
                Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, SubName);
                Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, SubID);
                Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, String.Empty, String.Empty, SubInfo);
                Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, SubReachable == PlugInInterface.Enums.TriState.True ? Language.StringYes : SubReachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
              }
              else if (SubType == "Wallboard-Entry")
              {
                // Wallboard entries leave Type empty as well as Host and Vendor, and show Name, a
                // shortened ID, the raw token and the template name.
                Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, SubName);
                // The ID here is passed through Ellipsis with 20 rather than the 15 used
                // elsewhere.
                Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, SubID.Ellipsis(20, true));
                Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, SubToken);
                // Info is shown with a literal "Template: " prefix.
                Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, String.Empty, String.Empty, "Template: " + SubInfo);
                Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, SubReachable == PlugInInterface.Enums.TriState.True ? Language.StringYes : SubReachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                // The slave object is formatted straight into the href, so the link target is
                // whatever its ToString returns; String.Format renders a null object as an empty
                // string.
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a target=\"_blank\" href=\"{0}\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">remove_red_eye</i></a>", SubSlaveObject, Language.ActionShowWallboard));
              }
              else if (SubType == "Text-To-Speech-Service")
              {
                // Builds the usage text shown next to the service Info: an optional line for the
                // previous month followed by one for the current month.
                String Counters = String.Empty;
               
                // The previous-month line appears only when Counter1 or Counter2 is positive, and
                // prints Counter2 as Standard and Counter1 as WaveNet. The label is the first day
                // of the current month minus one month formatted "MMM/yyyy", and AddMonths handles
                // the step back across a year boundary.
                if ((Double)SubData["Counter1"] > 0 || (Double)SubData["Counter2"] > 0)
                  Counters += String.Format("{0} Standard: {1} characters / WaveNet: {2} characters<br>", new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1).ToString("MMM/yyyy"), (Double)SubData["Counter2"], (Double)SubData["Counter1"]);
                
                // The current-month line is always appended, printing Counter4 as Standard and
                // Counter3 as WaveNet, without the "characters" unit used in the previous-month
                // line.
                Counters += String.Format("{0} Standard: {1} / WaveNet: {2}", new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).ToString("MMM/yyyy"), (Double)SubData["Counter4"], (Double)SubData["Counter3"]);

                // Service rows, unlike other children, fill the Host cells with an icon and the
                // host and show the vendor, while Name, ID and Token stay empty.
                Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, "<i class=\"material-icons mdl-button--primary\">text_fields</i>");
                Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, SubHost);
                Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, SubVendor);
                Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, SubType);
                Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, String.Empty);
                // The usage counters go in as the second text of the Info cell.
                Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, String.Empty, String.Empty, SubInfo, Counters);
                Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, SubReachable == PlugInInterface.Enums.TriState.True ? Language.StringYes : SubReachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
                // Expand/fold link for the TTS service; expanding it makes the announcement rows
                // below appear, and the row itself is also clickable per the row action set above.
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"new Ajax.Request('/QueueController/Actions.html?Action=SetDeviceAttributes&Key={0}&Expanded={1}', {{ method: 'GET', asynchronous: true }});event.stopPropagation();return false;\" title=\"{2}\"><i class=\"material-icons mdl-button--primary\">{3}</i></a>", SubKey, SubExpanded ? "0" : "1", SubExpanded ? Language.ActionFold : Language.ActionExpand, SubExpanded ? "keyboard_arrow_up" : "keyboard_arrow_down"));
                // Adds an announcement under this service by passing the fixed vendor "Google",
                // the fixed type "Text-To-Speech-Announcement" and the service key as its root.
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"AddSubDevice(event, '{0}', '{1}', '{2}');\" title=\"{3}\"><i class=\"material-icons mdl-button--primary\">add_circle</i></a>", "Google", "Text-To-Speech-Announcement", SubKey, Language.ActionAddTTSAnnouncement));
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
              }
              else if (SubType == "Speech-Recognition-Service")
              {
                // Usage text for speech recognition, measured in minutes.
                String Counters = String.Empty;

                // The previous-month line appears only when Counter1 is positive; the counter
                // holds seconds and is converted to minutes and printed with F0, for example 600
                // seconds shows as "10 minutes". Each line ends with a line break tag.
                if ((Double)SubData["Counter1"] > 0)
                  Counters += String.Format("{0} {1:F0} minutes<br>", new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1).ToString("MMM/yyyy"), TimeSpan.FromSeconds((Double)SubData["Counter1"]).TotalMinutes);

                // The current-month line uses Counter3 converted the same way and is always
                // appended.
                Counters += String.Format("{0} {1:F0} minutes<br>", new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).ToString("MMM/yyyy"), TimeSpan.FromSeconds((Double)SubData["Counter3"]).TotalMinutes);
                
                Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, "<i class=\"material-icons mdl-button--primary\">hearing</i>");
                Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, SubHost);
                Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, SubVendor);
                Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, SubType);
                Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, String.Empty, String.Empty, SubInfo, Counters);
                Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, SubReachable == PlugInInterface.Enums.TriState.True ? Language.StringYes : SubReachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
                // Speech recognition rows have no actions; all four cells are empty, and the row
                // is not in the row-click list.
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
              }
              else if (SubType == "Translation-Service")
              {
                // Usage text for translation, counted in characters.
                String Counters = String.Empty;

                // The previous-month line is shown when either Counter1 or Counter2 is positive,
                // but only Counter1 is printed in it.
                if ((Double)SubData["Counter1"] > 0 || (Double)SubData["Counter2"] > 0)
                  Counters += String.Format("{0} {1} characters<br>", new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1).ToString("MMM/yyyy"), (Double)SubData["Counter1"]);

                // The current-month line uses Counter3 and is always appended.
                Counters += String.Format("{0} {1} characters", new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).ToString("MMM/yyyy"), (Double)SubData["Counter3"]);

                Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, "<i class=\"material-icons mdl-button--primary\">translate</i>");
                Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, SubHost);
                Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, SubVendor);
                Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, SubType);
                Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, String.Empty, String.Empty, SubInfo, Counters);
                Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, SubReachable == PlugInInterface.Enums.TriState.True ? Language.StringYes : SubReachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
                // Translation rows offer no action links even though clicking the row toggles
                // their expansion.
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
              }
              else
              {
                // Fallback for other child types: indented layout with type, name, ID, token
                // passed through Ellipsis with 15, and only a delete action.
                Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, SubType);
                Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, SubName);
                Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, SubID);
                Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, SubToken.Ellipsis(15, true));
                Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, String.Empty, String.Empty, SubInfo);
                Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, SubReachable == PlugInInterface.Enums.TriState.True ? Language.StringYes : SubReachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"DeleteDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">delete</i></a>", SubKey, Language.ActionDeleteDevice));
              }

            // Emits the child row; it sits inside the child loop so each child is rendered before
            // its own grandchildren.
            Parser.RenderTableBodyLine();

            if (SubExpanded)
                foreach (DataRow SecondSubData in DeviceInfo.GetDevices("All", "All", $"Root = {SubKey}", DevicesColumns, "Type ASC, Name ASC", false).Rows)
                {
                  // Grandchild rows are queried only for an expanded child, filtering on Root
                  // equal to the child's key with the same columns and Type-then-Name ordering.
                  Int32 SecondSubKey = (Int32)SecondSubData["Key"];
                  Int32 SecondSubRoot = (Int32)SecondSubData["Root"];
                  String SecondSubVendor = (String)SecondSubData["Vendor"];
                  String SecondSubType = (String)SecondSubData["Type"];
                  String SecondSubHost = (String)SecondSubData["Host"];
                  String SecondSubName = (String)SecondSubData["Name"];
                  String SecondSubID = (String)SecondSubData["ID"];
                  String SecondSubToken = (String)SecondSubData["Token"];
                  String SecondSubInfo = (String)SecondSubData["Info"];
                  Boolean SecondSubAssociatedToUser = (Boolean)SecondSubData["AssociatedToUser"];
                  String SecondSubAssociatedUserName = (String)SecondSubData["AssociatedUserName"];
                  // Announcement, Voice, Language and LanguageCode are read and cast for every
                  // grandchild, so these columns must hold strings even for non-announcement
                  // types.
                  String SecondSubAnnouncement = (String)SecondSubData["Announcement"];
                  String SecondSubVoice = (String)SecondSubData["Voice"];
                  String SecondSubLanguage = (String)SecondSubData["Language"];
                  String SecondSubLanguageCode = (String)SecondSubData["LanguageCode"];
                  Boolean SecondSubExpanded = (Boolean)SecondSubData["Expanded"];
                  Object SecondSubSlaveObject = SecondSubData["SlaveObject"];
                  TriState SecondSubReachable = (TriState)SecondSubData["Reachable"];
                  
                  // Same colour mapping as child rows, with an empty colour set for unrecognised
                  // reachability values.
                  RowColor = SecondSubReachable switch
                  {
                    TriState.True => "ColorSetReachable",
                    TriState.False => "ColorSetUnreachable",
                    TriState.Intermediate => "ColorSetIntermediate",
                    _ => String.Empty,
                  };

                // Grandchild row ids follow the same pattern with a "SecondSubDevice-" prefix and
                // the textual ID.
                Parser.SetRowId("SecondSubDevice-" + SecondSubVendor + "-" + SecondSubType + "-" + SecondSubID);
                // Announcement and sample announcement rows share one layout; only the real
                // announcement gets edit and delete links.
                if (SecondSubType.IsOneOf("Text-To-Speech-Announcement", "Text-To-Speech-Sample-Announcement")) 
                {
                  Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, String.Empty);
                  Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, String.Empty);
                  Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, String.Empty);
                  Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, String.Empty);
                  // The Name cell spans four columns (Name, ID, Token, Info), so this branch adds
                  // no separate cells for those headers. Its first text is the language code, name
                  // and ".wav", for example "en-US" and "Welcome" give "en-US Welcome.wav"; the
                  // announcement text, passed through Ellipsis with 150, is the second text.
                  Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, SecondSubLanguageCode + " " + SecondSubName + ".wav", SecondSubAnnouncement.Ellipsis(150, true), String.Empty, String.Empty, columnLength: 4);
                  Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, SecondSubReachable == PlugInInterface.Enums.TriState.True ? Language.StringYes : SecondSubReachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
                  // First action slot is empty; the call link follows in the second.
                  Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                  // A call link is offered only when the announcement is reachable and a dialable
                  // number is configured. The href is the dial handler, the dialable number, the
                  // literal "901" and the announcement key concatenated, so key 42 makes the link
                  // end in "90142".
                  if (SecondSubReachable == TriState.True && !String.IsNullOrEmpty(NumberInfo.DialableNumber))
                    Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"{0}{1}901{2}\" title=\"{3}\"><i class=\"material-icons mdl-button--primary\">call</i></a>", VelvodexWareVersion.DialHandler, NumberInfo.DialableNumber, SecondSubKey, Language.ActionPlayAnnouncement));
                  else if (SecondSubReachable == TriState.True)
                    Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, "<i class=\"material-icons mdl-button--primary\" disabled title=\"" + Language.ActionPlayAnnouncementDisabled + "\">call</i>");
                  else
                    Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                  // Sample announcements get an empty cell in place of the edit link; the edit
                  // call passes both the announcement key and its root.
                  if (SecondSubType == "Text-To-Speech-Announcement")
                    Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"EditDevice(event, '{0}', '{1}');\" title=\"{2}\"><i class=\"material-icons mdl-button--primary\">edit</i></a>", SecondSubKey, SecondSubRoot, Language.ActionEditAnnouncement));
                  else
                    Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                  // Likewise, only real announcements can be deleted from here.
                  if (SecondSubType == "Text-To-Speech-Announcement")
                    Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"DeleteDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">delete</i></a>", SecondSubKey, Language.ActionDeleteAnnouncement));
                  else
                    Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                }
                else
                {
                  // Other grandchild types use the generic indented layout with only a delete
                  // action.
                  Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, String.Empty);
                  Parser.AddTableText(Language.HeaderHost, RowColor, String.Empty, String.Empty, String.Empty);
                  Parser.AddTableText(Language.HeaderDeviceVendor, RowColor, String.Empty, String.Empty, String.Empty);
                  Parser.AddTableText(Language.HeaderDeviceType, RowColor, String.Empty, String.Empty, SecondSubType);
                  Parser.AddTableText(Language.HeaderDeviceName, RowColor, String.Empty, String.Empty, SecondSubName);
                  Parser.AddTableText(Language.HeaderDeviceID, RowColor, String.Empty, String.Empty, SecondSubID);
                  Parser.AddTableText(Language.HeaderDeviceToken, RowColor, String.Empty, String.Empty, SecondSubToken.Ellipsis(15, true));
                  Parser.AddTableText(Language.HeaderDeviceInfo, RowColor, String.Empty, String.Empty, SecondSubInfo);
                  Parser.AddTableText(Language.HeaderReachable, RowColor, String.Empty, String.Empty, SecondSubReachable == PlugInInterface.Enums.TriState.True ? Language.StringYes : SecondSubReachable == PlugInInterface.Enums.TriState.False ? Language.StringNo : String.Empty);
                  Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                  Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                  Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Empty);
                  Parser.AddTableText(Language.HeaderActions, RowColor, String.Empty, String.Empty, String.Format("<a href=\"#\" onclick=\"DeleteDevice(event, '{0}');\" title=\"{1}\"><i class=\"material-icons mdl-button--primary\">delete</i></a>", SecondSubKey, Language.ActionDeleteDevice));
                }

                // Emits each grandchild row directly after its cells, inside the third-level loop.
                Parser.RenderTableBodyLine();
                }
            }
        }

        // Final rendering happens only after every row has been emitted; the HTML is copied into
        // Query[Tagging] before the builder is disposed, so the order of these three calls
        // matters.
        Parser.Render();
        Query[Tagging] = Parser.Html;
        Parser.Dispose();
      }
      catch (TypeInitializationException TypeInitializationException)
      {
        // Type initialisation failures are logged with their message and recorded under a fixed
        // error code, then swallowed; the caller receives no exception and Query[Tagging] is left
        // unchanged.
        Trace.Tracing.HtmlParser.LogMessage("QueueController::HtmlParser:DevicesList", TypeInitializationException);
        ErrorInfo.AddError("ERR:00031", TypeInitializationException);
        return;
      }
      catch (Exception Exception)
      {
        // Any other exception is logged and rethrown with a bare throw, which preserves the
        // original stack trace.
        Trace.Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:DevicesList", Exception);
        throw;
      }
      finally
      {
        // Closes the trace scope opened at entry on every exit, including the early returns after
        // JSON output and a failed header render.
        Trace.Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:DevicesList");
      }
    }

    #endregion

  }
}
