using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Gurock.SmartInspect;
using IpPbxSrv;
using PlugInInterface.Definitions;
using PriviTro.ExternalDevicesInterop;
using SharedExtensions;
using Trace;

namespace PriviTro
{
    /// <summary>
    /// The call engine of one call that the PBX's call-routing script handed over: it runs
    /// ProcessCall on its own thread, from the licence check to the call leaving its queue, and
    /// leaves ReturnValue for the script. EventInterruptOrFinished tells the script's side that
    /// the script's hook function is wanted (EventType CustomAction1 for custom delivery,
    /// CustomAction2 for a changed state) or that the engine is done (Finished); EventProceed
    /// tells the engine that the hook function has returned.
    /// </summary>
    public partial class ScriptingEngine
    {
        /// <summary>The steps of ProcessCall.</summary>
        enum Action
        {
            CheckLicense,
            CreateQueue,
            AddCallToQueue,
            SetCallProperties,
            ProcessCall,
            WaitForDisconnect,
            LoggedOff,
            Closed,
            Escalation,
            EscalationDestinationScript,
            EscalationEndOfScriptWithDestinationScript,
            Selection,
            QueueVoicemail,
            DefaultVoicemail,
            End,
            Clear,
            Finished
        }

        /// <summary>Seconds a voicemail may last.</summary>
        const int VoicemailMaxLength = 120;

        /// <summary>
        /// Groups whose members changed since the engine last resolved its destinations, with the
        /// plug-in each belongs to; written by the group thread, read and cleared by the engine.
        /// </summary>
        public readonly ConcurrentDictionary<string, PlugInEntry> GroupsChanged = new ConcurrentDictionary<string, PlugInEntry>();

        /// <summary>The CallQueue parameters of the call-routing script, as the call goes on.</summary>
        public readonly Dictionary<string, string> Parameters;
        /// <summary>Parameters the hook functions changed, and those the engine no longer lets them change.</summary>
        public readonly HashSet<string> ParametersChanged = new HashSet<string>();
        public readonly HashSet<string> ParametersLocked = new HashSet<string>();
        public volatile HookSignaling EventType = HookSignaling.Unknown;
        public readonly AutoResetEvent EventInterruptOrFinished = new AutoResetEvent(false);
        public readonly AutoResetEvent EventProceed = new AutoResetEvent(false);

        Action NextAction;
        Action LastAction;
        string QueueIdentifier;
        string CallIdentifier;
        Destination CurrentDestination;
        readonly DestinationSets DestinationSets;
        readonly List<AnnouncementFile> AnnouncementFiles = new List<AnnouncementFile>();
        readonly List<AnnouncementFile> WelcomeAnnouncementFiles = new List<AnnouncementFile>();
        readonly List<AnnouncementFile> SelectionFiles = new List<AnnouncementFile>();
        readonly List<ColorSet> ColorSets = new List<ColorSet>();
        readonly List<string> CallIDHistory = new List<string>();
        string CallerNameSuffix = string.Empty;
        string ConnectedNameSuffix = string.Empty;
        string ConnectedNameSuffixAfterDisconnect = string.Empty;
        string InitialCallingPartyNumber;
        string InitialCallingPartyName;
        /// <summary>The call's course as the LogString lines tell it, for SendTrace.</summary>
        readonly StringBuilder CallTrace = new StringBuilder();

        /// <summary>
        /// Takes the call from the script: the queue is the parameters' QueueID and QueueName,
        /// the connect time (ConnectTime, default 15 s) and call timeout (CallTimeout, none by
        /// default) come from them too. Starts ProcessCall on the engine's thread.
        /// </summary>
        public ScriptingEngine(PBXScript PbxScript, PBXScriptCall PbxCall, PBXScriptUser PbxUser, IDictionary<string, string> Parameters)
        {
            this.PbxScript = PbxScript;
            this.PbxCall = PbxCall;
            this.PbxUser = PbxUser;
            this.Parameters = new Dictionary<string, string>(Parameters, StringComparer.OrdinalIgnoreCase);
            QueueID = this.Parameters["QueueID"];
            QueueName = this.Parameters["QueueName"];
            CallID = CDRCallID = CallIDUpdated = TryGetCallId();
            CallIDHistory.Add(CallID);
            QueueIdentifier = "'" + QueueName + "'";
            CallIdentifier = "(" + CallID + ")";
            InitialCallingPartyNumber = PbxCall.CallingPartyNumber;
            InitialCallingPartyName = PbxCall.CallingPartyName;
            this.Parameters.TryGetValue("NumberConvertionReplacementExpression", out NumberConvertionReplacementExpression);
            this.Parameters.TryGetValue("NumberConvertionReplacementString", out NumberConvertionReplacementString);
            DestinationSets = new DestinationSets { Parameters = this.Parameters };
            if (!int.TryParse(this.Parameters["ConnectTime"], out DestinationSets.DeliveryTimeout)) { DestinationSets.DeliveryTimeout = 15; }
            if (!int.TryParse(this.Parameters["CallTimeout"], out DestinationSets.CallTimeout)) { DestinationSets.CallTimeout = int.MaxValue; }
            ThreadScripting = new Thread(ProcessCall) { IsBackground = true, Name = "Call " + CallID };
            ThreadScripting.Start();
        }

        /// <summary>Lets a running call go: the script's side is told Cancelled; the engine's thread ends with the call.</summary>
        public void Dispose()
        {
            if (ThreadScripting.IsAlive)
            {
                EventType = HookSignaling.Cancelled;
                EventInterruptOrFinished.Set();
            }
            else
            {
                EventInterruptOrFinished.Dispose();
                EventProceed.Dispose();
            }
        }

        #region Logging

        /// <summary>
        /// Writes a line of the call's course to the Scripting trace and keeps it for SendTrace: a
        /// heading, or with Indent a line below it, in the colour given, with Value as it is.
        /// Important lines go to the ScriptingEngine trace of all calls too.
        /// </summary>
        void Log(bool Indent, string Text, Color Color, bool Important, object Value = null)
        {
            var Line = CallID + ": " + (Indent ? "    " : string.Empty) + Text;
            lock (CallTrace)
                CallTrace.AppendLine(DateTime.Now.ToString("HH:mm:ss.fff ", CultureInfo.InvariantCulture) + Line);
            if (Important)
                Tracing.ScriptingEngine?.LogMessage(Line);
            var Session = Tracing.Scripting;
            if (Session == null)
                return;
            if (Value == null) Session.LogColored(Level.Message, Color, Line);
            else if (Value is IDictionary Dictionary) Session.LogDictionary(Level.Message, Line, Dictionary);
            else if (Value is DataTable Table) Session.LogDataTable(Level.Message, Line, Table);
            else if (Value is IEnumerable Collection && !(Value is string)) Session.LogCollection(Level.Message, Line, Collection);
            else Session.LogObject(Level.Message, Line, Value);
        }

        public void LogString(string Text) => Log(false, Text, Color.Empty, true);
        public void LogString(string Text, bool Important) => Log(false, Text, Color.Empty, Important);
        public void LogString(string Text, Color Color) => Log(false, Text, Color, true);
        public void LogString(bool Indent, string Text, bool Important = false) => Log(Indent, Text, Color.Empty, Important);
        public void LogString(bool Indent, string Text, Color Color, bool Important = false) => Log(Indent, Text, Color, Important);
        void LogDictionary(string Title, IDictionary Dictionary, bool Important = false) => Log(false, Title, Color.Empty, Important, Dictionary);
        void LogDictionary(bool Indent, string Title, IDictionary Dictionary, bool Important = false) => Log(Indent, Title, Color.Empty, Important, Dictionary);
        void LogDictionary(bool Indent, string Title, IDictionary Dictionary, Color Color, bool Important = false) => Log(Indent, Title, Color, Important, Dictionary);
        void LogObject(bool Indent, string Title, object Object, bool Important = false) => Log(Indent, Title, Color.Empty, Important, Object);
        void LogObject(bool Indent, string Title, object Object, Color Color, bool Important = false) => Log(Indent, Title, Color, Important, Object);
        void LogCollection(bool Indent, string Title, IEnumerable Collection, bool Important = false) => Log(Indent, Title, Color.Empty, Important, Collection);
        void LogCollection(bool Indent, string Title, IEnumerable Collection, Color Color, bool Important = false) => Log(Indent, Title, Color, Important, Collection);
        void LogDataTable(bool Indent, string Title, DataTable Table, bool Important = false) => Log(Indent, Title, Color.Empty, Important, Table);

        #endregion

        #region Call helpers

        /// <summary>The number with the queue's number conversion (a regular expression and its replacement) applied.</summary>
        string GetConvertedNumber(string Number) =>
            string.IsNullOrEmpty(NumberConvertionReplacementExpression) ? Number ?? string.Empty : Regex.Replace(Number ?? string.Empty, NumberConvertionReplacementExpression, NumberConvertionReplacementString ?? string.Empty);

        /// <summary>The PBX's ID of the call, "0" when the call cannot tell it.</summary>
        string TryGetCallId()
        {
            try
            {
                return PbxCall.CallId.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Tracing.ScriptingEngine.TryLogException(CallID + ": QueueScriptingEngine::TryGetCallId", ex);
                return "0";
            }
        }

        void TryTerminateCall(PBXResult Cause)
        {
            try
            {
                PbxCall.Terminate(Cause);
            }
            catch (Exception ex)
            {
                Tracing.ScriptingEngine.TryLogException(CallID + ": QueueScriptingEngine::TryTerminateCall", ex);
            }
        }

        /// <summary>Takes the call off hold.</summary>
        void TryActivateCall()
        {
            try
            {
                if (PbxCall.IsOnHold != 0)
                    PbxCall.Activate();
            }
            catch (Exception ex)
            {
                Tracing.ScriptingEngine.TryLogException(CallID + ": QueueScriptingEngine::TryActivateCall", ex);
            }
        }

        /// <summary>
        /// Puts who took the call into ConnectedName, ConnectedNumber and ConnectedPlugIn (the
        /// plug-in's identifier): the user with the connected number, else the name the PBX gives.
        /// Known tells whether a user has that number.
        /// </summary>
        void GetConnectedNameAndNumber(Dictionary<string, string> Parameters, out bool Known, out PlugInEntry PlugIn)
        {
            var Number = PbxCall.ConnectedNumber ?? string.Empty;
            Known = UserInfo.TryGetUserNameFromUserNumber(Number, out var Name);
            if (!Known || !PlugInInfo.TryGetPbxPlugInFromUserName(Name, out PlugIn) || PlugIn == null)
                PlugIn = PlugInEntry.Default;
            Parameters["ConnectedName"] = Known ? Name : PbxCall.ConnectedName ?? string.Empty;
            Parameters["ConnectedNumber"] = Number;
            Parameters["ConnectedPlugIn"] = PlugIn.Identifier.ToString("B");
        }

        /// <summary>Reads out the number from the files Position\Prefix&lt;number&gt;.wav.</summary>
        void AnnounceNumber(int Number, string Position, string Prefix)
        {
            LogString(true, "Announcing position " + Number);
            PbxCall.PlayMessage(Path.Combine(Position, Prefix + Number.ToString(CultureInfo.InvariantCulture) + ".wav"));
        }

        /// <summary>
        /// With CheckSituation, tells whether the caller has hung up; the first time, a call still
        /// waiting becomes a lost call, and the call goes on to Clear. The notification's mail is
        /// sent when the situation is found, or always without CheckSituation.
        /// </summary>
        bool CheckSituationAndSendMail(bool CheckSituation, MailNotifications Notification, Dictionary<string, string> Replacements = null, DestinationEntries Entries = null)
        {
            var Disconnected = CheckSituation && (IsDisconnected || PbxCall.IsOriginatorDisconnected != 0);
            if (Disconnected && !IsDisconnected)
            {
                IsDisconnected = true;
                LogString(true, "Caller has disconnected", true);
                if (!((string)QueueInfo.GetCallProperty(Call, QueueID, CallID, "Status", string.Empty, true)).IsOneOf("Connected", "Destination script", "Disconnected", "Aborted", "Lost", "Voicemail", "VoicemailFinished", "Callback", "Callback requested", "Custom callback", "Deflected", "Cancelled"))
                {
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "Status", "Lost", null, true);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StatusDisplay", EmbeddedResources.Language.StatusLost, null, true);
                    QueueInfo.SetCallProperty(Call, QueueID, CallID, "StyleSheet", "ColorSetLostConnection", null, true);
                    QueueInfo.SetCallProperty(Call, QueueID, CDRCallID, "CDRState", "Lost", null, true);
                }
            }
            if (Disconnected && NextAction != Action.Finished)
                NextAction = Action.Clear;
            if (Notification != MailNotifications.None && (Disconnected || !CheckSituation))
            {
                Replacements = new Dictionary<string, string>(Replacements ?? new Dictionary<string, string>()) { ["%destinations%"] = Entries?.DisplayName ?? string.Empty };
                Parameters.TryGetValue("Mail" + Notification + "SenderAddress", out var Sender);
                Parameters.TryGetValue("Mail" + Notification + "Address", out var Address);
                Parameters.TryGetValue("Mail" + Notification + "Subject", out var Subject);
                Parameters.TryGetValue("Mail" + Notification + "Body", out var Body);
                SendMail(Sender, Address, Subject ?? Notification + " %callernumber%", Body ?? string.Empty, Replacements);
            }
            return Disconnected;
        }

        /// <summary>
        /// Mails through the SMTP settings of the program's configuration (system.net/mailSettings);
        /// nothing without an address. %name% in subject and body stands for a replacement or a
        /// parameter of the call (ignoring case).
        /// </summary>
        void SendMail(string Sender, string Address, string Subject, string Body, Dictionary<string, string> Replacements, string Attachment = null)
        {
            if (Address.IsZeroOrEmpty())
                return;
            string Fill(string Text)
            {
                foreach (var Value in Replacements)
                    Text = Text.Replace(Value.Key, Value.Value ?? string.Empty, StringComparison.OrdinalIgnoreCase);
                foreach (var Value in Parameters)
                    Text = Text.Replace("%" + Value.Key + "%", Value.Value ?? string.Empty, StringComparison.OrdinalIgnoreCase);
                return Text;
            }
            try
            {
                using (var Message = new MailMessage { Subject = Fill(Subject ?? string.Empty), Body = Fill(Body ?? string.Empty) })
                using (var Client = new SmtpClient())
                {
                    if (!Sender.IsZeroOrEmpty())
                        Message.From = new MailAddress(Sender);
                    // Mono's SmtpClient leaves system.net/mailSettings unread, and Mono's configuration,
                    // read while other threads read theirs, can give the section unfilled; so the smtp
                    // element of the program's configuration file is applied as it stands. A relative
                    // pickup folder lies beside the program.
                    var Smtp = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Root?.Element("system.net")?.Element("mailSettings")?.Element("smtp");
                    if (Smtp != null)
                    {
                        Client.DeliveryMethod = (SmtpDeliveryMethod)Enum.Parse(typeof(SmtpDeliveryMethod), (string)Smtp.Attribute("deliveryMethod") ?? "Network", true);
                        if (Smtp.Element("network") is XElement Network)
                        {
                            Client.Host = (string)Network.Attribute("host");
                            Client.Port = (int?)Network.Attribute("port") ?? 25;
                            Client.EnableSsl = (bool?)Network.Attribute("enableSsl") ?? false;
                            if (Network.Attribute("userName") != null)
                                Client.Credentials = new NetworkCredential((string)Network.Attribute("userName"), (string)Network.Attribute("password"));
                        }
                        if (Message.From == null && Smtp.Attribute("from") != null)
                            Message.From = new MailAddress((string)Smtp.Attribute("from"));
                        if (Client.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                            Client.PickupDirectoryLocation = Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, (string)Smtp.Element("specifiedPickupDirectory")?.Attribute("pickupDirectoryLocation") ?? string.Empty)).FullName;
                    }
                    Message.To.Add(Address.Replace(';', ','));
                    if (Attachment != null)
                        Message.Attachments.Add(new Attachment(Attachment));
                    Client.Send(Message);
                }
                LogString(true, $"Mail '{Fill(Subject)}' sent to {Address}");
            }
            catch (Exception ex)
            {
                Tracing.ScriptingEngine.TryLogException(CallID + ": QueueScriptingEngine::SendMail", ex);
                LogString(true, $"Mail to {Address} could not be sent: {ex.Message}", true);
            }
        }

        /// <summary>Records the caller's message after a beep and mails it (%duration% is its length in seconds).</summary>
        void RecordVoicemailAndSendMail(string Sender, string Address, string Subject, string Body)
        {
            LogString(true, "Recording voicemail", true);
            PbxCall.PlayMessage("Beep.wav");
            PbxCall.RecordMessage(VoicemailMaxLength);
            var Length = PbxCall.LastRecordedMessageLength;
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "VoicemailDuration", Length, null, true);
            QueueInfo.SetCallProperty(Call, QueueID, CallID, "VoicemailStatusSuffix", TimeSpan.FromSeconds(Length).ToString(), null, true);
            if (!string.IsNullOrEmpty(PbxCall.LastRecordedMessage))
                SendMail(Sender, Address, Subject, Body, new Dictionary<string, string> { { "%duration%", Length.ToString(CultureInfo.InvariantCulture) } }, PbxCall.LastRecordedMessage);
        }

        /// <summary>Mails the call's course to the address SendTraceOnEnd names, if it names one.</summary>
        void SendTrace()
        {
            if (Parameters["SendTraceOnEnd"].IsMailAddress())
                lock (CallTrace)
                SendMail(null, Parameters["SendTraceOnEnd"], "Call " + CallID + " in queue " + QueueName, CallTrace.ToString(), new Dictionary<string, string>());
        }

        #endregion
    }
}
