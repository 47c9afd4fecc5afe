/*
 * Keeps a process-wide, thread-safe store of named objects. GetGlobalProperty returns a stored
 * value or the caller's default, and SetGlobalProperty adds or overwrites one. Each call is
 * wrapped in enter/leave tracing with verbose logging of inputs and results.
 */
using System;
using System.Collections.Concurrent;
using Trace;

namespace PriviTro
{
    public static partial class GlobalInfo
    {
        /// <summary>
        /// Keys compare ordinally and case-insensitively, so "Timeout" and "TIMEOUT" address the
        /// same entry.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> PropertiesCollection = new ConcurrentDictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public static object GetGlobalProperty(string PropertyName, object DefaultValue)
        {
            Trace.TracingExtensionMethods.EnterThreadEx(Trace.Tracing.Default, Gurock.SmartInspect.Level.Debug, "QueueController::GlobalInfo:GetGlobalProperty");
            Trace.Tracing.Default.LogVerbose("QueueController::GlobalInfo:GetGlobalProperty:PropertyName:{0} DefaultValue:{1}", PropertyName, DefaultValue);
            // A missing key yields DefaultValue without storing it, so later reads still find no
            // entry.
            if (!PropertiesCollection.TryGetValue(PropertyName, out var value))
                value = DefaultValue;
            Trace.Tracing.Default.LogVerbose("QueueController::GlobalInfo:GetGlobalProperty:Result:{0}", value);
            Trace.TracingExtensionMethods.LeaveThreadEx(Trace.Tracing.Default, Gurock.SmartInspect.Level.Debug, "QueueController::GlobalInfo:GetGlobalProperty");

            return value;
        }

        public static PlugInInterface.Enums.RESULT SetGlobalProperty(string PropertyName, object PropertyValue)
        {
            Trace.TracingExtensionMethods.EnterThreadEx(Trace.Tracing.Default, Gurock.SmartInspect.Level.Debug, "QueueController::GlobalInfo:SetGlobalProperty");
            Trace.Tracing.Default.LogVerbose("QueueController::GlobalInfo:SetGlobalProperty:PropertyName:{0} PropertyValue:{1}", PropertyName, PropertyValue);
            // The indexer adds or replaces, so the last set for a name wins, and a null name
            // throws here.
            PropertiesCollection[PropertyName] = PropertyValue;
            Trace.TracingExtensionMethods.LeaveThreadEx(Trace.Tracing.Default, Gurock.SmartInspect.Level.Debug, "QueueController::GlobalInfo:SetGlobalProperty");

            return PlugInInterface.Enums.RESULT.OK;
        }
    }
}
