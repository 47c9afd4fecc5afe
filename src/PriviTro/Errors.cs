/*
 * Keeps a process-wide table of the fault entries that are currently active, which other code
 * raises by number and clears again. AddError builds an ErrorInfoEntry and fills its category,
 * title, description, advanced description and solution from a fixed switch over known numbers.
 * Two of the cases also write a Windows event log entry. It then appends the caller's text,
 * formats the description and stores the entry under the lock, replacing any entry with the same
 * number. RemoveError deletes an entry by number and NumberOfErrors reports how many are held.
 * AddError catches any exception thrown in its body and only traces it, so a failed call leaves
 * the table as it was.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using Trace;

namespace PriviTro
{
    /// <summary>
    /// Static list of the faults currently active, keyed by number. It holds at most one entry per
    /// number: adding the number again replaces the entry, and RemoveError clears it. Keys ignore
    /// case. Every access locks the list; ErrorList hands out a copy.
    /// </summary>
    public static partial class ErrorInfo
    {
        //------------*** CLASS ATTRIBUTES ***------------
        // The collection of all errors
		private static readonly Dictionary<string, ErrorInfoEntry> Errors 
			= new Dictionary<string, ErrorInfoEntry>(StringComparer.OrdinalIgnoreCase);
        //------------*** METHODS USED TO ADD ERRORS ***------------

        // Method used to add new error.
        // Timeout: seconds after which the entry leaves the list by itself (0: never).
        // AdditionalInformation is added to the advanced description; messageArguments fill the
        // placeholders of the description.
        public static void AddError(string ErrorNumber, Exception Exception = null, int Timeout = 0, string AdditionalInformation = null, params object[] messageArguments)
        {
            // Everything from building the entry to storing it sits in one try. A throw anywhere,
            // such as the event log write, a null license object, a bad format string or a null
            // number, skips the store and ends in the catch's trace call instead of reaching the
            // caller.
            try
            {
                // Lets prepare an Error object with needed infos art set the flag.
                ErrorInfoEntry NewError = new ErrorInfoEntry();
                // The number is kept exactly as passed and becomes the dictionary key at the end,
                // so later readers see the caller's casing even though lookup ignores case.
                NewError.Number = ErrorNumber;
                // Stamped with local time at each call. Because re-adding a number replaces the
                // whole entry, the stamp shows the latest call for that number, not the first.
                NewError.Time = DateTime.Now;
				// May be null. Within AddError only ERR:00001 and ERR:00002 read it, to add its
				// message to their event log text.
				NewError.Exception = Exception;
                // Stored as given, with no range check, so a negative value passes through
                // unchanged.
                NewError.Timeout = Timeout;

                // The case labels compare with exact, case-sensitive string equality, unlike the
                // dictionary's comparer. So 'err:00001' falls to default and gets no texts, yet it
                // still overwrites a stored 'ERR:00001' at the end. A null number also lands in
                // default.
                switch (ErrorNumber)
                {
                    // Besides filling the entry, this case writes its own text straight to the
                    // Windows event log, using the application's product name as source, before
                    // the entry is stored.
                    case "ERR:00001":
                        {
                            // Category is the only severity the entry carries. The event log call
                            // at the end of this case passes Error as a literal and does not read
                            // this field.
                            NewError.Category = EventLogEntryType.Error;
                            NewError.Title = "Error logging on using configured logon credentials";
                            // A null service account is formatted as an empty string, giving two
                            // spaces between 'credentials' and 'configured'. Because the account
                            // is formatted in now, no placeholder is left for messageArguments.
                            NewError.Description = string.Format ("Cannot logon with credentials {0} configured in registry", Globals.ServiceAccount);
                            // Multi-line texts are built by appending Environment.NewLine and the
                            // next line, so each text field holds several lines separated by the
                            // platform line break.
                            NewError.AdvancedDescription = "Queue controller is running with LocalSystem account. On startup a user thread is started by user impersonation. To impersonate a user, username and passord is required";
                            NewError.AdvancedDescription += Environment.NewLine + "Username it used from SwyxWare/NetPhone services account, configured in services control panel";
                            // Each solution line starts with '- ' and is joined the same way,
                            // giving a dash list when the text is shown line by line.
                            NewError.Solution = "- Open Queue Controller config tool (simply by starting PriviTro.exe from windows explorer)";
                            NewError.Solution += Environment.NewLine + "- Enter new service password and save settings";
                            NewError.Solution += Environment.NewLine + "- Restart valdaNo Call Queue Controller service";

                            // The event log text is built separately from the entry fields. It
                            // repeats the account and, if present, the exception message on lines
                            // of their own.
                            string logMessage = "Error logging on using configured service account, check logon information in registry and restart service" + Environment.NewLine;
                            logMessage += "User acount: " + Globals.ServiceAccount + Environment.NewLine;
                            // Without an exception the 'Error:' line is simply left out; the text
                            // stays valid either way.
                            if (Exception != null)
                            {
                                logMessage += "Error: " + Exception.Message + Environment.NewLine;
                            }
                            logMessage += "Reference: Open Queue Controller config tool (simply by starting PriviTro.exe from windows explorer) and enter correct service password, username is used from SwyxWare service account";
                            // If this write throws, control jumps to the catch, and ERR:00001
                            // never reaches the table even though the fault occurred.
                            EventLog.WriteEntry(Application.ProductName, logMessage, EventLogEntryType.Error);
                        }
                        break;

                    // Same shape as ERR:00001, including its own event log write and the same
                    // early formatting of the account, but for the CDS logon. Only the titles and
                    // texts differ.
                    case "ERR:00002":
                        {
                            NewError.Category = EventLogEntryType.Error;
                            NewError.Title = "Error logging on to CDS using configured logon credentials";
							NewError.Description = string.Format ("Cannot logon to SwyxWare/NetPhone with credentials {0} configured in registry", Globals.ServiceAccount);
                            NewError.AdvancedDescription = "Queue controller logs on to SwyxWare/NetPhone ConfigDataStore on startup";
                            NewError.AdvancedDescription += Environment.NewLine + "Username it used from SwyxWare/NetPhone services account, configured in services control panel";
                            NewError.Solution = "- Open Queue Controller config tool (simply by starting PriviTro.exe from windows explorer)";
                            NewError.Solution += Environment.NewLine + "- Enter new service password and save settings";
                            NewError.Solution += Environment.NewLine + "- Restart valdaNo Call Queue Controller service";

                            // The event log text differs from the one in ERR:00001 only in its
                            // first line, so both can be told apart in the log by that line alone.
                            string logMessage = "Error logging on to CDS, check logon information in registry and restart service" + Environment.NewLine;
                            logMessage += "User acount: " + Globals.ServiceAccount + Environment.NewLine;
                            if (Exception != null)
                            {
                                logMessage += "Error: " + Exception.Message + Environment.NewLine;
                            }
                            logMessage += "Reference: Open Queue Controller config tool (simply by starting PriviTro.exe from windows explorer) and enter correct service password, username is used from SwyxWare service account";
                            EventLog.WriteEntry(Application.ProductName, logMessage, EventLogEntryType.Error);
                        }
                        break;

                    // From here to the end of the switch the cases only fill text fields. None of
                    // them writes to the event log or reads the Exception.
                    case "ERR:00003":
                        {
                            NewError.Category = EventLogEntryType.Error;
                            NewError.Title = "Unknown error connecting to CDS";
							// string.Format with no arguments returns the text unchanged. Since
							// the text has no placeholders, later messageArguments also leave it
							// as it is.
							NewError.Description = string.Format ("Error creating lib manager");
                            NewError.AdvancedDescription = "Queue controller connects to SwyxWare/NetPhone ConfigDataStore on startup";
                            NewError.AdvancedDescription += Environment.NewLine + "If exception information is not sufficient for troubleshooting, please contact support";
                            NewError.Solution = "- Check further error messages";
                            NewError.Solution += Environment.NewLine + "- Restart valdaNo Call Queue Controller service";
                        }
                        break;

                    case "ERR:00004":
                        {
                            // This case uses Warning, as do ERR:00007, 00007a, 00007b, 00009a,
                            // 00021 to 00025 and 00101. Every other named case uses Error.
                            NewError.Category = EventLogEntryType.Warning;
                            NewError.Title = "Changed SwyxWare registry keys require restart";
                            // The description states that the values have already been raised. The
                            // advanced text lists each registry value with its old and new figure.
                            NewError.Description = "Queue controller has increased some registry keys of IpPbxSrv, to activate these values SwyxWare/NetPhone services need to be restarted";
                            NewError.AdvancedDescription = "SwyxWare/NetPhone aborts call routing scripts if too many script actions are executed within a secified time range";
                            NewError.AdvancedDescription += Environment.NewLine + "To prevent SwyxWare/NetPhone from aborting calls into queues, Queue Controller increases these values";
                            NewError.AdvancedDescription += Environment.NewLine + "These values can be found in HKLM\\Software\\Swyx (T-Com)\\IpPbxSrv\\CurrentVersion\\Options";
                            NewError.AdvancedDescription += Environment.NewLine + "- ScriptActionCheckTimeFrame (Default 10, new value 10)";
                            NewError.AdvancedDescription += Environment.NewLine + "- MaxScriptActionsPerTimeFrame (Default 200, new value 500)";
                            NewError.AdvancedDescription += Environment.NewLine + "- MaxScriptOutputTraceActionsPerTimeFrame (Default 1000, new value 2500)";

                            NewError.Solution = "- Check further error messages";
                            NewError.Solution += Environment.NewLine + "- Restart valdaNo Call Queue Controller service";
                        }
                        break;


                    // ERR:00005 and ERR:00006 have matching advanced and solution texts apart from
                    // the component named. Any Exception passed is kept on the entry, but no text
                    // here quotes it.
                    case "ERR:00005":
                        {
                            NewError.Category = EventLogEntryType.Error;
                            NewError.Title = "Error creating Client Line Manager COM object";
                            NewError.Description = "Error creating Client Line Manager COM object";
                            NewError.AdvancedDescription = "Queue controller connects to Swyx/NetPhone Client Line Manager on startup";
                            NewError.AdvancedDescription += Environment.NewLine + "If exception information is not sufficient for troubleshooting, please contact support";
                            NewError.Solution = "- Check further error messages";
                            NewError.Solution += Environment.NewLine + "- Restart valdaNo Call Queue Controller service";
                        }
                        break;

                    case "ERR:00006":
                        {
                            NewError.Category = EventLogEntryType.Error;
                            NewError.Title = "Error creating SwyxWare/NetPhone COM objects";
                            NewError.Description = "Error creating SwyxWare/NetPhone COM objects";
                            NewError.AdvancedDescription = "Queue controller connects to SwyxWare/NetPhone COM objects on startup";
                            NewError.AdvancedDescription += Environment.NewLine + "If exception information is not sufficient for troubleshooting, please contact support";
                            NewError.Solution = "- Check further error messages";
                            NewError.Solution += Environment.NewLine + "- Restart valdaNo Call Queue Controller service";
                        }
                        break;

                    case "ERR:00007":
                        {
                            NewError.Category = EventLogEntryType.Warning;
                            NewError.Title = "Error checking SwyxIt/NetPhone Client installation";
                            NewError.Description = "SwyxIt!/NetPhone Client installation is missing or corrupt";
                            // This solution names two registry values because the case covers both
                            // callback and status use. The 00007a and 00007b cases below each name
                            // only one of them.
                            NewError.AdvancedDescription = "Queue controller is configured to use Client Line Manager for callback or status updates";
                            NewError.AdvancedDescription += Environment.NewLine + "but SwyxIt!/NetPhone Client installation seems to be missing or corrupt";
                            NewError.Solution = "- Install SwyxIt/NetPhone client";
                            NewError.Solution += Environment.NewLine + "- Or disable use of Client Line Manager in registry";
                            NewError.Solution += Environment.NewLine + "- To disable Client Line Manager callback handling set ClientLineManagerCallbackDisabled to '1' in HKLM\\Software\\valdaNo\\Call Queue Controller";
                            NewError.Solution += Environment.NewLine + "- To disable Client Line Manager status updates set ClientLineManagerStatusDisabled to '1' in HKLM\\Software\\valdaNo\\Call Queue Controller";
                        }
                        break;

                    // ERR:00007a and ERR:00007b are keys separate from ERR:00007, so all three can
                    // be held at once. All three share one description, and the two lettered cases
                    // also share a title.
                    case "ERR:00007a":
                        {
                            NewError.Category = EventLogEntryType.Warning;
                            NewError.Title = "No SwyxIt/NetPhone Client installed";
                            NewError.Description = "SwyxIt!/NetPhone Client installation is missing or corrupt";
                            NewError.AdvancedDescription = "Queue controller is configured to use Client Line Manager to subscribe to status and call notifications";
                            NewError.AdvancedDescription += Environment.NewLine + "Status updates can be received by Client Line Manager or polling mechanism from Swyx/NetPhone server";
                            NewError.AdvancedDescription += Environment.NewLine + "Receiving status updates by Client Line Manager needs less performance";
                            NewError.AdvancedDescription += Environment.NewLine + "To receive status updates by Client Line Manager a SwyxIt/NetPhone Client installation is necessary";
                            NewError.AdvancedDescription += Environment.NewLine + "Alternatively using Client Line Manager can be disabled in registry";
                            NewError.Solution = "- Install SwyxIt/NetPhone client";
                            NewError.Solution += Environment.NewLine + "- Or disable use of Client Line Manager status updates in registry";
                            NewError.Solution += Environment.NewLine + "- To disable Client Line Manager set ClientLineManagerStatusDisabled to '1' in HKLM\\Software\\valdaNo\\Call Queue Controller";
                        }
                        break;


                    // Same title and description as ERR:00007a. Only the advanced text and the
                    // registry value in the solution tell the two apart in a list.
                    case "ERR:00007b":
                        {
                            NewError.Category = EventLogEntryType.Warning;
                            NewError.Title = "No SwyxIt/NetPhone Client installed";
                            NewError.Description = "SwyxIt!/NetPhone Client installation is missing or corrupt";
                            NewError.AdvancedDescription = "Queue controller is configured to use Client Line Manager to handle web based callbacks";
                            NewError.AdvancedDescription += Environment.NewLine + "but SwyxIt!/NetPhone Client installation seems to be missing or corrupt";
                            NewError.Solution = "- Install SwyxIt/NetPhone client";
                            NewError.Solution += Environment.NewLine + "- Or disable use of Client Line Manager callback handling in registry";
                            NewError.Solution += Environment.NewLine + "- To disable Client Line Manager set ClientLineManagerCallbackDisabled to '1' in HKLM\\Software\\valdaNo\\Call Queue Controller";
                        }
                        break;

                    // The solution lines name a user by a fixed literal; nothing here checks that
                    // user or reads its properties.
                    case "ERR:00008":
                        {
                            NewError.Category = EventLogEntryType.Error;
                            NewError.Title = "Error logging on to Client Line Manager";
                            NewError.Description = "Cannot log on to Client Line Manager";
                            NewError.AdvancedDescription = "Queue controller logs on to Swyx/NetPhone Client Line Manager on startup";
                            NewError.AdvancedDescription += Environment.NewLine + "If exception information is not sufficient for troubleshooting, please contact support";
                            NewError.Solution = "- Check further error messages";
                            NewError.Solution += Environment.NewLine + "- Check if 'QueueController' user in SwyxWare/NetPhone exists";
                            NewError.Solution += Environment.NewLine + "- Check if 'QueueController' properties has been changed";
                            NewError.Solution += Environment.NewLine + "- Check if 'QueueController' user isn't able to logon due to limited user licenses";
                            NewError.Solution += Environment.NewLine + "- Restart valdaNo Call Queue Controller service";
                        }
                        break;

                    case "ERR:00009":
                        {
                            // ERR:00009 is an Error while ERR:00009a below is a Warning. They are
                            // independent keys, and removing one leaves the other in place.
                            NewError.Category = EventLogEntryType.Error;
                            NewError.Title = "Error registering notification event on Client Line Manager";
                            NewError.Description = "Notification event for status updates cannot be registered on Client Line Manager";
                            NewError.AdvancedDescription = "Queue controller registeres an event handler on startup";
                            NewError.AdvancedDescription += Environment.NewLine + "If exception information is not sufficient for troubleshooting, please contact support";
                            NewError.Solution = "- Check further error messages";
                            NewError.Solution += Environment.NewLine + "- Restart valdaNo Call Queue Controller service";
                        }
                        break;

                    // The advanced text names one registry value to add. The solution is a single
                    // line, without the leading dash the other cases use.
                    case "ERR:00009a":
                        {
                            NewError.Category = EventLogEntryType.Warning;
                            NewError.Title = "SwyxWare/NetPhone registry keys for callback are missing";
                            NewError.Description = "Queue controller is configured to provide automatic callback";
                            NewError.AdvancedDescription = "Due to some internal changes in SwyxWare/NetPhone 2011 and above some registry keys have to be added in SwyxWare/NetPhone settings";
                            NewError.AdvancedDescription += Environment.NewLine + "These values have to be added in HKLM\\Software\\Swyx (T-Com)\\IpPbxSrv\\CurrentVersion\\Options";
                            NewError.AdvancedDescription += Environment.NewLine + "- SkipSubstituteNumberCheck (Default 0, new value 1)";
                            NewError.Solution = "SwyxWare/NetPhone server restart is needed after adding these values";
                        }
                        break;

                    case "ERR:00010":
                        {
                            NewError.Category = EventLogEntryType.Error;
                            // Fixed texts only; this case does not read the license or hardware
                            // data it talks about.
                            NewError.Title = "License information does not fit machine hardware";
                            NewError.Description = "Information in license file does not match hardware information";
                            NewError.AdvancedDescription = "Queue controller license file has to match the hardware information issued in license file";
                            NewError.AdvancedDescription += Environment.NewLine + "License file is located in installation directory named valdaNo Call Queue Controller for SwyxWare.dat";
                            NewError.AdvancedDescription += Environment.NewLine + "To check the installed license browse to http://localhost:81/License.html";
                            NewError.Solution = "- Request a correct license file from support or contact license@queuevendor.example";
                            NewError.Solution += Environment.NewLine + "- Restart valdaNo Call Queue Controller service";
                        }
                        break;

                    case "ERR:00011":
                        {
                            NewError.Category = EventLogEntryType.Error;
                            NewError.Title = "Evaluation license has expired";
                            // The 30 days are part of the fixed text, not computed from any
                            // license date.
                            NewError.Description = "30 day trial period has expired";
                            NewError.AdvancedDescription = "Queue controller evaluation period of 30 days has expired";
                            NewError.Solution = "- Purchase a license from support or contact license@queuevendor.example";
                            NewError.Solution += Environment.NewLine + "- Copy license file to Queue Controller program folder";
                            NewError.Solution += Environment.NewLine + "- Restart valdaNo Call Queue Controller service";
                        }
                        break;

                    case "ERR:00012":
                        {
                            NewError.Category = EventLogEntryType.Error;
                            NewError.Title = "Wrong product version";
                            NewError.Description = "The installed version does not match version stated in license file";
                            NewError.AdvancedDescription = "If Queue Controller is updated to a new version and version number differs in first digit after the dot a new license file needs to be requested";
                            // Both versions are joined by plain concatenation, so a null value
                            // adds nothing after the colon instead of throwing.
                            NewError.AdvancedDescription += Environment.NewLine + "Licenses version:" + LicenseInfo.BaseLicensedVersion;
                            NewError.AdvancedDescription += Environment.NewLine + "Installed version:" + QueueControllerVersion.Version;
                            NewError.Solution = "- Purchase an update license from support or contact license@queuevendor.example";
                            NewError.Solution += Environment.NewLine + "- Copy license file to Queue Controller program folder";
                            NewError.Solution += Environment.NewLine + "- Restart valdaNo Call Queue Controller service";
                        }
                        break;

					case "ERR:00013":
						{
							NewError.Category = EventLogEntryType.Error;
							NewError.Title = "No ECR licenses availabe";
							NewError.Description = "The installed SwyxWare/NetPhone version does not provide ECR (extended call routing licenses)";
							NewError.AdvancedDescription = "Queue Controller is based on SwyxWare/NetPhone extended call routing and needs ECR licenses to work.";
							NewError.Solution = "- Purchase ECR licenses from your Swyx/NetPhone dealer";
							// LicenseInfo.LicensedCustomer is dereferenced four times. If it is null,
							// the NullReferenceException goes to the catch below and ERR:00013 is
							// not stored. Null dealer fields just show as empty.
							NewError.Solution += Environment.NewLine + "- Dealer: " + LicenseInfo.LicensedCustomer.DealerCompanyName;
							NewError.Solution += Environment.NewLine + "- Contact: " + LicenseInfo.LicensedCustomer.DealerContactName;
							NewError.Solution += Environment.NewLine + "- E-Mail: " + LicenseInfo.LicensedCustomer.DealerEmailAddress;
							NewError.Solution += Environment.NewLine + "- Phone: " + LicenseInfo.LicensedCustomer.ResellerPhone;
						}
						break;

                    // ERR:00021 to ERR:00025 differ only in the data source they name. All five
                    // print Globals.LoggingConnectionString and the service account, so the same
                    // connection string appears whichever store failed.
                    case "ERR:00021":
                        {
                            NewError.Category = EventLogEntryType.Warning;
                            NewError.Title = "Error connecting to 'CDR' database";
                            NewError.Description = "The connection to the 'CDR' data source cannot be opened";
                            NewError.AdvancedDescription = "Queue controller writes 'CDR' (call detail records) into a database";
                            NewError.AdvancedDescription += Environment.NewLine + "Connection to database is configured in registry at HKLM\\Software\\valdaNo\\Call Queue Controller";
                            // The connection string is read at the time of the call and shown
                            // between single quotes; a null value shows as empty quotes.
                            NewError.AdvancedDescription += Environment.NewLine + string.Format ("Configured connection string: '{0}'", Globals.LoggingConnectionString);
                            NewError.Solution = "- Check if connection string is correct";
                            // A null service account prints as nothing, leaving two spaces between
                            // 'user' and 'has'.
                            NewError.Solution += Environment.NewLine + string.Format ("- Check if user {0} has write access to database", Globals.ServiceAccount);
                            NewError.Solution += Environment.NewLine + "- Changes in registry are taking effect immediately";
                            // AddError itself never drops an entry, so this text holds only if
                            // something calls RemoveError with this number once the connection
                            // works.
                            NewError.Solution += Environment.NewLine + "- This message disappers if the connection is established successfully";

                        }
                        break;

                    case "ERR:00022":
                        {
                            NewError.Category = EventLogEntryType.Warning;
                            NewError.Title = "Error connecting to 'persistent storage'";
                            NewError.Description = "The connection to the 'persistent storage' data source cannot be opened";
                            NewError.AdvancedDescription = "Queue controller writes persistent storage into a database";
                            NewError.AdvancedDescription += Environment.NewLine + "Connection to database is configured in registry at HKLM\\Software\\valdaNo\\Call Queue Controller";
                            NewError.AdvancedDescription += Environment.NewLine + string.Format ("Configured connection string: '{0}'", Globals.LoggingConnectionString);
                            NewError.Solution = "- Check if connection string is correct";
                            NewError.Solution += Environment.NewLine + string.Format ("- Check if user {0} has write access to database", Globals.ServiceAccount);
                            NewError.Solution += Environment.NewLine + "- Changes in registry are taking effect immediately";
                            NewError.Solution += Environment.NewLine + "- This message disappers if the connection is established successfully";
                        }
                        break;

                    case "ERR:00023":
                        {
                            NewError.Category = EventLogEntryType.Warning;
                            NewError.Title = "Error connecting to 'logging system'";
                            NewError.Description = "The connection to the 'logging system' data source cannot be opened";
                            NewError.AdvancedDescription = "Queue controller writes client logon and logoff actions into a database";
                            NewError.AdvancedDescription += Environment.NewLine + "Connection to database is configured in registry at HKLM\\Software\\valdaNo\\Call Queue Controller";
                            NewError.AdvancedDescription += Environment.NewLine + string.Format ("Configured connection string: '{0}'", Globals.LoggingConnectionString);
                            NewError.Solution = "- Check if connection string is correct";
                            NewError.Solution += Environment.NewLine + string.Format ("- Check if user {0} has write access to database", Globals.ServiceAccount);
                            NewError.Solution += Environment.NewLine + "- Changes in registry are taking effect immediately";
                            NewError.Solution += Environment.NewLine + "- This message disappers if the connection is established successfully";
                        }
                        break;

                    case "ERR:00024":
                        {
                            NewError.Category = EventLogEntryType.Warning;
                            NewError.Title = "Error connecting to 'logging groups'";
                            NewError.Description = "The connection to the 'logging groups' data source cannot be opened";
                            NewError.AdvancedDescription = "Queue controller writes group logon and logoff actions into a database";
                            NewError.AdvancedDescription += Environment.NewLine + "Connection to database is configured in registry at HKLM\\Software\\valdaNo\\Call Queue Controller";
                            NewError.AdvancedDescription += Environment.NewLine + string.Format ("Configured connection string: '{0}'", Globals.LoggingConnectionString);
                            NewError.Solution = "- Check if connection string is correct";
                            NewError.Solution += Environment.NewLine + string.Format ("- Check if user {0} has write access to database", Globals.ServiceAccount);
                            NewError.Solution += Environment.NewLine + "- Changes in registry are taking effect immediately";
                            NewError.Solution += Environment.NewLine + "- This message disappers if the connection is established successfully";
                        }
                        break;

                    case "ERR:00025":
                        {
                            NewError.Category = EventLogEntryType.Warning;
                            NewError.Title = "Error connecting to 'call info'";
                            NewError.Description = "The connection to the 'call info' data source cannot be opened";
                            NewError.AdvancedDescription = "Queue controller writes call information into a database";
                            NewError.AdvancedDescription += Environment.NewLine + "Connection to database is configured in registry at HKLM\\Software\\valdaNo\\Call Queue Controller";
                            NewError.AdvancedDescription += Environment.NewLine + string.Format ("Configured connection string: '{0}'", Globals.LoggingConnectionString);
                            NewError.Solution = "- Check if connection string is correct";
                            NewError.Solution += Environment.NewLine + string.Format ("- Check if user {0} has write access to database", Globals.ServiceAccount);
                            NewError.Solution += Environment.NewLine + "- Changes in registry are taking effect immediately";
                            NewError.Solution += Environment.NewLine + "- This message disappers if the connection is established successfully";
                        }
                        break;

                    case "ERR:00031":
                        {
                            NewError.Category = EventLogEntryType.Error;
                            NewError.Title = "Error initializing internal components";
                            NewError.Description = "An error occured on creating internal types or classes";
                            // AdvancedDescription is set to null explicitly, so an
                            // AdditionalInformation argument becomes the whole advanced text, with
                            // no leading line break.
                            NewError.AdvancedDescription = null;
                            // The framework version is fixed text, not read from the runtime that
                            // is actually running.
                            NewError.Solution = "- Check if Microsoft .Net Framework 3.5 is installed";
                            NewError.Solution += Environment.NewLine + "- Check if Microsoft .Net Framework 3.5 service pack 1 is installed";
                            NewError.Solution += Environment.NewLine + "- Download and install Microsft .Net Framework 3.5 incl. SP1 from Microsoft website";
                            NewError.Solution += Environment.NewLine + "- Restart valdaNo Queue Controller service";
                        }
                        break;

                    case "ERR:00101":
                        {
                            NewError.Category = EventLogEntryType.Warning;
                            NewError.Title = "Error parsing html page";
                            NewError.Description = "An error occured on parsing the html page";
                            // Starts from null like ERR:00031. The solution points to the stored
                            // Exception, which is only there when the caller passed one.
                            NewError.AdvancedDescription = null;
                            NewError.Solution = "- See exception for further information";
                        }
                        break;

                    // Unknown numbers are still stored. Category and all texts keep ErrorInfoEntry's
                    // defaults.
                    default:
                        {
                        }
                        break;
                }

                // For ERR:00003 with AdditionalInformation 'timeout', the two fixed lines gain a
                // third line, 'timeout'. For ERR:00031, 00101 or a default entry whose advanced
                // text is null, the advanced text becomes just 'timeout'. Null or empty text
                // changes nothing.
                if (!string.IsNullOrEmpty(AdditionalInformation))
                    NewError.AdvancedDescription += (NewError.AdvancedDescription == null ? string.Empty : Environment.NewLine) + AdditionalInformation;
                // Runs after the switch, so a description such as 'Queue {0} full' with argument 3
                // would become 'Queue 3 full'. No description set above has a placeholder left, so
                // extra arguments are ignored for them. A brace in the service account, already
                // pasted into ERR:00001 or ERR:00002, is read as format syntax here and can throw
                // FormatException, which drops the entry.
                if (NewError.Description != null && messageArguments != null && messageArguments.Length > 0)
                    NewError.Description = string.Format(NewError.Description, messageArguments);
                // After filling the object with needed infos we can add the error to the collection.
                lock (Errors)
                {
                    // The indexer adds or overwrites, so a repeated number keeps one entry, the
                    // newest. Because the comparer ignores case, 'err:00021' replaces 'ERR:00021'.
                    // The entry is stored only once it is complete, so no reader can see a
                    // half-filled one. A null Number throws ArgumentNullException here, and the
                    // catch swallows it.
                    Errors[NewError.Number] = NewError;
                }
            }
			catch (Exception ex)
			{
				// Failures are reported only through the trace, under the method tag. The caller
				// gets neither an exception nor a return value, so it cannot tell whether the
				// entry was stored.
				TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::Errors:AddError", ex);
			}
        }

        // Method used to remove errors from error collection.
        public static void RemoveError(string ErrorNumber)
        {
            // Takes the same lock as AddError, so a removal never interleaves with a store of the
            // same or another number.
            lock (Errors)
            {
                // Matching ignores case, and an unknown number does nothing. A null number is not
                // caught here: ContainsKey throws ArgumentNullException to the caller, unlike in
                // AddError.
                if (Errors.ContainsKey(ErrorNumber))
                {
                    Errors.Remove(ErrorNumber);
                }
            }
        }

        // Method used to return how many errors are in the collection.
        public static int NumberOfErrors()
        {
            // Counts through ErrorList rather than the dictionary, so the figure comes from a copy
            // and can be out of date as soon as another thread adds or removes an entry.
            return ErrorList.Count;
        }
    }
}
