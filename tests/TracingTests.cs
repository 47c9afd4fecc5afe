using System;
using System.IO;
using System.Threading;
using Gurock.SmartInspect;
using Microsoft.Win32;
using Trace;
using Xunit;

namespace PriviTro.Tests
{
    public class TracingTests
    {
        /// <summary>
        /// Sets the values and then LogPath to a new folder, and waits until a reload has moved the
        /// logs there: the debug log is the last one that a reload opens.
        /// </summary>
        private static string SetAndWaitForReload(params (string Name, object Value)[] values)
        {
            var path = Path.Combine(Path.GetTempPath(), "PriviTroTraces" + Guid.NewGuid().ToString("N"));
            // Tracing reads the registry from its first use on.
            Tracing.Default.LogMessage(Level.Message, "QueueController::Test:settings change");
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\valdaNo\Call Queue Controller for SwyxWare\Tracing"))
            {
                foreach (var (name, value) in values)
                    key.SetValue(name, value);
                key.SetValue("LogPath", path);
            }
            // Tracing reads the registry again every 2 seconds; a busy machine may take longer.
            for (var waited = 0; waited < 30000 && !File.Exists(Path.Combine(path, "SwyxQueueDebug.sil")); waited += 100)
                Thread.Sleep(100);
            return path;
        }

        private static string Read(string file)
        {
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        [Fact]
        public void EntriesReachTheLogFilesAsTheRegistrySettingsSay()
        {
            var path = SetAndWaitForReload(("LogLevel", "4"), ("LogFile", "1"), ("LogPipe", "0"), ("QueueController", "1"), ("QueueWebserver", "1"));
            var controllerLog = Path.Combine(path, "PriviTro.sil");
            var webserverLog = Path.Combine(path, "SwyxQueueWebserver.sil");

            Tracing.Default.LogMessage(Level.Message, "QueueController::Test:message");
            Tracing.Default.LogVerbose("QueueController::Test:verbose at level 4");
            Tracing.Default.TryLogException("QueueController::Test:failure", new InvalidOperationException("broken"));
            Tracing.HtmlParser.LogMessage(Level.Message, "QueueController::HtmlParser:Test:page");
            Assert.Contains("QueueController::Test:message", Read(controllerLog));
            Assert.DoesNotContain("verbose at level 4", Read(controllerLog));
            Assert.Contains("QueueController::HtmlParser:Test:page", Read(webserverLog));
            // Error entries of the controller are copied into the exceptions log.
            Assert.Contains("QueueController::Test:failure", Read(Path.Combine(path, "SwyxQueueExceptions.sil")));

            path = SetAndWaitForReload(("LogLevel", "5"), ("QueueWebserver", "0"));
            Tracing.Default.LogVerbose("QueueController::Test:verbose at level 5");
            Tracing.HtmlParser.LogMessage(Level.Message, "QueueController::HtmlParser:Test:switched off");
            Assert.Contains("verbose at level 5", Read(Path.Combine(path, "PriviTro.sil")));
            Assert.False(File.Exists(Path.Combine(path, "SwyxQueueWebserver.sil")));
            Assert.DoesNotContain("switched off", Read(webserverLog));
        }
    }
}
