/*
 * Holds process-wide named properties in one static dictionary, with names that match without
 * regard to case, guarded by a ReaderWriterLockSlim. Getting and setting are refused unless
 * LicenseInfo.BaseMode is at least Service. Two cleanup methods remove group-delivery mapping
 * entries, found by key prefix and read as DeliveryMappingArgs: one removes them by expiration
 * time, the other by connected user name. Both collect the matching keys under the upgradeable
 * read lock and upgrade to the write lock only when something needs removing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceProcess;
using System.Timers;
using System.Threading;
using Microsoft.Win32;
using SWCommonClassesClientLib;
using SWConfigDataClientLib;
using SWConfigDataClientLib.Proxies.CallLog;
using SWConfigDataClientLib.Proxies.Admin;
using SWConfigDataClientLib.Proxies.Attendant;
using SWConfigDataClientLib.Proxies.Queue;
using SWConfigDataClientLib.Proxies.System;
using SWConfigDataClientLib.Proxies.Users;
using Gurock.SmartInspect;
using System.Diagnostics.CodeAnalysis;
using Trace;
using PlugInInterface.Enums;

// ReSharper disable once CheckNamespace, ArrangeThisQualifier

namespace PriviTro
{
    [SuppressMessage("ReSharper", "SuggestVarOrType_SimpleTypes")]
    [SuppressMessage("ReSharper", "UseObjectOrCollectionInitializer")]
    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Local")]
    [SuppressMessage("ReSharper", "FieldCanBeMadeReadOnly.Local")]
    [SuppressMessage("ReSharper", "InconsistentlySynchronizedField")]

    public static class Global
    {
        /// <summary>
        /// This dictionary is shared by every caller in the process. Values stored through
        /// SetGlobalProperty are never null, because null is stored as string.Empty.
        /// </summary>
        [SuppressMessage("ReSharper", "ArrangeThisQualifier")]

        static private readonly Dictionary<string, object> PropertiesCollection = new Dictionary<string,object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// With NoRecursion, the cleanup methods can upgrade from the upgradeable read lock to the
        /// write lock, but re-entering the same mode on one thread throws.
        /// </summary>
        static private readonly ReaderWriterLockSlim GlobalLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);

        /// <summary>
        /// Below the Service licence mode, this returns RESULT.NotOK boxed as the property value,
        /// not the default. Otherwise it reads under a read lock and returns the stored value, or
        /// DefaultValue as passed, null included, when the name is missing.
        /// </summary>
        static public object GetGlobalProperty(string PropertyName, object DefaultValue)
        {
            if (LicenseInfo.BaseMode < LicenseMode.Service)
                return RESULT.NotOK;

            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Global:GetGlobalProperty");
            Tracing.Controller.LogVerbose("QueueController::Global:GetGlobalProperty:PropertyName:{0} DefaultValue:{1}", PropertyName, DefaultValue);

            object PropertyValue = DefaultValue ?? string.Empty;

            try
            {
                // Lock global properties...

                GlobalLock.EnterReadLock();

                // Try to find the global property...

                if (!PropertiesCollection.TryGetValue(PropertyName, out PropertyValue))
                    PropertyValue = DefaultValue;
            }
                // Exception...

            catch (Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Global:GetGlobalProperty", e);
            }
            finally
            {
                // Unlock global properties...

                GlobalLock.TryExitReadLock();

                Tracing.Controller.LogVerbose("QueueController::Global:GetGlobalProperty:Result:{0}", PropertyValue);
                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Global:GetGlobalProperty");
            }

            return PropertyValue;
        }

        /// <summary>
        /// Stores or replaces the value. A null value is stored as string.Empty, so a later get
        /// finds the name and returns an empty string instead of its default. Returns NotOK when
        /// the licence mode is below Service or the write throws.
        /// </summary>
        static public RESULT SetGlobalProperty(string PropertyName, object PropertyValue)
        {
            if (LicenseInfo.BaseMode < LicenseMode.Service)
                return RESULT.NotOK;

            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Global:SetGlobalProperty");
            Tracing.Controller.LogVerbose("QueueController::Global:SetGlobalProperty:PropertyName:{0} PropertyValue:{1}", PropertyName, PropertyValue);

            RESULT Result = RESULT.NotOK;

            try
            {
                // Lock global properties...

                GlobalLock.EnterWriteLock();

                // Write global property...

                PropertiesCollection[PropertyName] = PropertyValue ?? string.Empty;
                Result = RESULT.OK;
            }

                // Exception...

            catch (Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Global:SetGlobalProperty", e);
            }
            finally
            {
                // Unlock global properties...

                GlobalLock.TryExitWriteLock();
                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Global:SetGlobalProperty");
            }

            return Result;
        }
        
        /// <summary>
        /// Removes delivery-mapping entries whose ExpirationTime lies strictly before the local
        /// time now. Every key with either prefix must hold a DeliveryMappingArgs; any other value,
        /// such as the empty string a null set leaves, makes the cast throw, and that exception is
        /// logged with nothing removed.
        /// </summary>
        static public void CheckGlobalProperties()
        {
            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Global:CheckGlobalProperties");
             
            try
            {
                // Lock global properties...

                GlobalLock.EnterUpgradeableReadLock();

                // Find all expired global properties...

                List<string> PropertyNames = PropertiesCollection.Where(Property => ((Property.Key.StartsWith("GroupDelivery:DeliveryMappingAgent:") || Property.Key.StartsWith("GroupDelivery:DeliveryMappingEmployee:")) && DateTime.Now > ((DeliveryMappingArgs)Property.Value).ExpirationTime)).Select(Property => Property.Key).ToList();

                // Check if there are no expired properties...

                if (PropertyNames.Count == 0)
                    return;

                // While this thread holds the upgradeable lock, no other thread can write, so the
                // collected keys are still current when the upgrade happens. The early return
                // above still passes through finally, which releases the upgradeable lock.
                try
                {
                    // Upgrade to write lock...

                    GlobalLock.EnterWriteLock();

                    // Remove all expired properties...

                    foreach (string PropertyName in PropertyNames)
                        PropertiesCollection.Remove(PropertyName);
                }
                finally
                {
                    // Unlock global properties...

                    GlobalLock.TryExitWriteLock();
                }
            }

                // Exception...

            catch (Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Global:CheckGlobalProperties", e);
            }
            finally
            {
                // Unlock global properties...

                GlobalLock.TryExitUpgradeableReadLock();

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Global:CheckGlobalProperties");
            }
        }

        /// <summary>
        /// Removes every delivery mapping whose ConnectedName equals UserName under ordinal,
        /// case-sensitive string equality, unlike the case-insensitive keys. Uses the same locking
        /// and cast rule as CheckGlobalProperties; a null UserName matches mappings whose
        /// ConnectedName is null.
        /// </summary>
        static public void ClearDeliveryMapping(string UserName)
        {
            Tracing.Controller.EnterThread(Level.Verbose, "QueueController::Global:ClearDeliveryMapping");

            try
            {
                // Lock global properties...

                GlobalLock.EnterUpgradeableReadLock();

                // Find all delivery mapping properties of the user...

                List<string> PropertyNames = PropertiesCollection.Where(Property => ((Property.Key.StartsWith("GroupDelivery:DeliveryMappingAgent:") || Property.Key.StartsWith("GroupDelivery:DeliveryMappingEmployee:")) && UserName == ((DeliveryMappingArgs)Property.Value).ConnectedName)).Select(Property => Property.Key).ToList();

                // Check if there are no agent properties...

                if (PropertyNames.Count == 0)
                    return;

                // Keys were copied into a list by ToList, so removing them here does not change
                // the sequence the query was reading.
                try
                {
                    // Upgrade to write lock...

                    GlobalLock.EnterWriteLock();

                    // Remove all properties of the user...

                    foreach (string PropertyName in PropertyNames)
                        PropertiesCollection.Remove(PropertyName);
                }
                finally
                {
                    // Unlock global properties...

                    GlobalLock.TryExitWriteLock();
                }
            }

            // Exception...

            catch (Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::Global:ClearDeliveryMapping", e);
            }
            finally
            {
                // Unlock global properties...

                GlobalLock.TryExitUpgradeableReadLock();

                Tracing.Controller.LeaveThread(Level.Verbose, "QueueController::Global:ClearDeliveryMapping");
            }
        }
    }
}
