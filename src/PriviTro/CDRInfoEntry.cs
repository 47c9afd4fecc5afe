/*
 * Keeps the call detail record of one call as a dictionary of named fields plus a DataTable of
 * snapshot rows, and saves the table through Database.SetCDRInfo when the call disconnects. The
 * constructor builds both from CDRInfo.CDRKeys. The two SetCDRProperty overloads then change
 * fields, and they add a row holding every field when the state changes or, for the
 * ActiveCallEntry overload, when a name or number changes. On disconnect, every row gets its
 * connect and end dates, its previous state and the seconds since the row before it; then the
 * table is saved and the ref WriteCDR flag is set. In the setters, field access runs under a
 * ReaderWriterLockSlim, and table changes happen while the upgradeable read lock is held, which
 * only one thread can hold at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using SWCommonClassesClientLib;
using Gurock.SmartInspect;
using SWConfigDataClientLib.Proxies.Admin;
using SWConfigDataClientLib.Proxies.Queue;
using Trace;
using PlugInInterface.Enums;

namespace PriviTro
{
    using Extensions;

    [SuppressMessage("ReSharper", "SuggestVarOrType_SimpleTypes")]
    [SuppressMessage("ReSharper", "UseObjectOrCollectionInitializer")]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    [SuppressMessage("ReSharper", "UnusedMember.Local")]

    public class CDRInfoEntry
    {
        /// <summary>
        /// Holds the current value of every CDR field; names match without regard to case. Each key
        /// from CDRKeys starts at null, which snapshot rows store as DBNull.
        /// </summary>
        private readonly Dictionary<string, object> CDRFieldsCollection = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// With NoRecursion, a thread that holds the upgradeable read lock may still take the write
        /// lock as an upgrade. Entering the same mode twice on one thread throws
        /// LockRecursionException.
        /// </summary>
        private readonly ReaderWriterLockSlim CDRLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        /// <summary>
        /// Holds one row per recorded change, with columns typed by CDRKeys. Rows are only appended
        /// and updated in place, never removed here, so the table carries the whole history of the
        /// call.
        /// </summary>
        private readonly DataTable CDRDataTable = new DataTable();

        /// <summary>
        /// Each CDRKeys entry maps a field name to a type string; "String", "DateTime", "Int" and
        /// "Boolean" become typed columns, and any other type string still gets a field but no
        /// column. NewCallID must parse as an int: int.Parse throws FormatException or
        /// OverflowException otherwise, and since nothing here catches it, construction fails.
        /// </summary>
        internal CDRInfoEntry(string NewCallID, CallIDType Type)
        {
            Tracing.Controller.EnterMethod(Level.Verbose, "QueueController::CDRInfoEntry:Constructor");

            // Create all data table fields...

            foreach (var Entry in CDRInfo.CDRKeys)
            {
                // Create data field...

                CDRFieldsCollection[Entry.Key] = null;

                // Create data column...

                if (Entry.Value == "String")
                    CDRDataTable.Columns.Add(Entry.Key, typeof(string));
                else if (Entry.Value == "DateTime")
                    CDRDataTable.Columns.Add(Entry.Key, typeof(DateTime));
                else if (Entry.Value == "Int")
                    CDRDataTable.Columns.Add(Entry.Key, typeof(int));
                else if (Entry.Value == "Boolean")
                    CDRDataTable.Columns.Add(Entry.Key, typeof(bool));
            }

            Tracing.Controller.LogDataTable(Level.Verbose, "QueueController::CDRInfoEntry:Constructor:Data table", CDRDataTable);

            // Add settings for this entry...

            CDRFieldsCollection["CDRCallId"] = int.Parse(NewCallID);
            // Both setters compare incoming states with this value, so the first real state counts
            // as a change and produces the first snapshot row.
            CDRFieldsCollection["CDRState"] = "Initialized";

            // Only one of the three type flags becomes true; the other two stay null. Any other
            // CallIDType value leaves all three null.
            if (Type == CallIDType.Queue)
                CDRFieldsCollection["CDRTypeQueue"] = true;
            else if (Type == CallIDType.CDR)
                CDRFieldsCollection["CDRTypeCDR"] = true;
            else if (Type == CallIDType.Callback)
                CDRFieldsCollection["CDRTypeCallback"] = true;

            Tracing.Controller.LeaveMethod(Level.Verbose, "QueueController::CDRInfoEntry:Constructor");
        }

        /// <summary>
        /// Returns the stored value under a read lock, or DefaultValue when no field of that name
        /// exists. A field that exists but still holds null returns null, not DefaultValue.
        /// </summary>
        public object GetCDRProperty(string PropertyName, object DefaultValue)
        {
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDRInfoEntry:GetCDRProperty");
            Tracing.Controller.LogVerbose("QueueController::CDRInfoEntry:GetCDRProperty:PropertyName:{0} DefaultValue:{1}", PropertyName, DefaultValue);

            object PropertyValue = DefaultValue;

            try
            {
                // Lock CDR info...

                CDRLock.EnterReadLock();

                // Try to find the CDR property...

                if (!CDRFieldsCollection.TryGetValue(PropertyName, out PropertyValue))
                    PropertyValue = DefaultValue;
            }
                // Exception...

            catch (Exception e)
            {
                // A null PropertyName makes TryGetValue throw ArgumentNullException; it ends here
                // and is only logged.
                Tracing.Controller.TryLogException("QueueController::CDRInfoEntry:GetCDRProperty", e);
            }
            finally
            {
                // Unlock CDR info...

                CDRLock.TryExitReadLock();

                Tracing.Controller.LogVerbose("QueueController::CDRInfoEntry:GetCDRProperty:Result:{0}", PropertyValue);
                Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDRInfoEntry:GetCDRProperty");
            }

            return PropertyValue;
        }

        /// <summary>
        /// Only a change of CDRState to a different value, compared through ToString, adds a
        /// snapshot row; any other name, or the same state again, just stores the value. Exceptions
        /// are logged and give NotOK. WriteCDR is only ever set to true, and only after the table
        /// has been saved, so otherwise the caller's value is left as it was.
        /// </summary>
        public RESULT SetCDRProperty(string PropertyName, object PropertyValue, ref bool WriteCDR)
        {
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDRInfoEntry:SetCDRProperty");
            Tracing.Controller.LogVerbose("QueueController::CDRInfoEntry:SetCDRProperty:PropertyName:{0} PropertyValue:{1}", PropertyName, PropertyValue);

            RESULT Result = RESULT.NotOK;

            try
            {
                // Lock CDR info...

                CDRLock.EnterUpgradeableReadLock();

                if (PropertyName.Equals("CDRState", StringComparison.OrdinalIgnoreCase) && CDRFieldsCollection["CDRState"].ToString() != PropertyValue.ToString())
                {
                    // Write CDR info...

                    try
                    {
                        // The new state is stored before the row is built, so the snapshot row
                        // carries the state being entered rather than the one being left.
                        CDRLock.EnterWriteLock();
                        CDRFieldsCollection[PropertyName] = PropertyValue;
                    }
                    finally
                    {
                        CDRLock.TryExitWriteLock();
                    }

                    // Every dictionary key must have a matching column. The DataRow indexer throws
                    // ArgumentException for an unknown column name; that ends in the catch with
                    // NotOK, and the state has already been changed.
                    DataRow Row = CDRDataTable.NewRow();

                    foreach (var Entry in CDRFieldsCollection)
                        Row[Entry.Key] = Entry.Value ?? DBNull.Value;

                    // This uses the local time now. The offset of 0 stands only until the
                    // disconnect pass below recomputes it from the timestamps.
                    Row["CDRTimeStamp"] = DateTime.Now;
                    Row["CDRTimeOffset"] = 0;

                    CDRDataTable.Rows.Add(Row);

                    // Check if the ConnectDate needs to be updated on all rows...

                    if (PropertyValue.ToString().IsOneOf("InternalDestinationConnected", "ExternalDestinationConnected"))
                    {
                        // Fills rows taken before the connect with the current CDRConnectDate
                        // field, so the caller must set CDRConnectDate before passing a connected
                        // state, or those rows get DBNull. Rows that already hold a date keep it.
                        foreach (DataRow DataRow in CDRDataTable.Rows)
                        {
                            if (DataRow["CDRConnectDate"].IsOneOf(DBNull.Value, null))
                                DataRow["CDRConnectDate"] = CDRFieldsCollection["CDRConnectDate"] ?? DBNull.Value;
                        }
                    }

                    // Check if the disconnected call is finished...

                    if (PropertyValue.ToString() == "Disconnected")
                    {
                        string PreviousState = "Initialized";
                        DateTime PreviousTimeStamp = DateTime.MinValue;

                        // Example: rows stamped 10:00:00, 10:00:04 and 10:00:10 with states A, B
                        // and Disconnected get offsets 0, 4 and 6 seconds and previous states
                        // Initialized, A and B.
                        foreach (DataRow DataRow in CDRDataTable.Rows)
                        {
                            if (DataRow["CDRConnectDate"].IsOneOf(DBNull.Value, null))
                                DataRow["CDRConnectDate"] = CDRFieldsCollection["CDRConnectDate"] ?? DBNull.Value;

                            // Every row gets the same end date from the stored field, or DBNull if
                            // CDREndDate was never set before the disconnect.
                            DataRow["CDREndDate"] = CDRFieldsCollection["CDREndDate"] ?? DBNull.Value;
                            DataRow["CDRPreviousState"] = PreviousState;
                            DataRow["CDRTimeOffset"] = PreviousTimeStamp == DateTime.MinValue ? 0.0 : ((DateTime)DataRow["CDRTimeStamp"]).Subtract(PreviousTimeStamp).TotalSeconds;

                            PreviousState = (string)DataRow["CDRState"];
                            PreviousTimeStamp = (DateTime)DataRow["CDRTimeStamp"];
                        }

                        Tracing.Controller.LogMessage("QueueController::CDRInfoEntry:SetCDRProperty:Write CDR entry");
                        // Writes the whole table; if this throws, WriteCDR stays unchanged and the
                        // result is NotOK.
                        Database.SetCDRInfo(CDRDataTable);

                        WriteCDR = true;
                    }
                    
                }
                    // If not state property then write property only...

                else
                {
                    // Write CDR info...

                    try
                    {
                        CDRLock.EnterWriteLock();
                        CDRFieldsCollection[PropertyName] = PropertyValue;
                    }
                    finally
                    {
                        CDRLock.TryExitWriteLock();
                    }

                }

                // OK is reached for any handled property name; an unchanged state takes the plain
                // store branch and still succeeds.
                Result = RESULT.OK;

            }

                // Exception...

            catch (Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::CDRInfoEntry:SetCDRProperty", e);
            }
            finally
            {
                // Unlock CDR info...

                CDRLock.TryExitUpgradeableReadLock();

                Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDRInfoEntry:SetCDRProperty");
            }

            return Result;
        }

        /// <summary>
        /// Brings the record in line with a live call. A snapshot row of the currently stored
        /// fields is added when Disconnected is true, or when the status or any called, destination
        /// or origination name or number differs from what is stored. The CallEntry values are
        /// copied into the fields only at the end, so they appear in the next snapshot rather than
        /// in this one.
        /// </summary>
        public RESULT SetCDRProperty(ActiveCallEntry CallEntry, bool Disconnected, ref bool WriteCDR)
        {
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDRInfoEntry:SetCDRProperty");
            Tracing.Controller.LogObject(Level.Verbose, "QueueController::CDRInfoEntry:SetCDRProperty:Call entry", CallEntry);

            RESULT Result = RESULT.NotOK;

            try
            {
                // Lock CDR info...

                CDRLock.EnterUpgradeableReadLock();

                // Check if status, name or number has changed...

                if (Disconnected || CallEntry.CallStatus.ToString() != (string)CDRFieldsCollection["CDRState"]
                                 || CallEntry.CalledName != (string)CDRFieldsCollection["CDRCalledName"]
                                 || CallEntry.CalledNumber != (string)CDRFieldsCollection["CDRCalledNumber"]
                                 || CallEntry.DestinationName != (string)CDRFieldsCollection["CDRDestinationName"]
                                 || CallEntry.DestinationNumber != (string)CDRFieldsCollection["CDRDestinationNumber"]
                                 || CallEntry.OriginationName != (string)CDRFieldsCollection["CDROriginationName"]
                                 || CallEntry.OriginationNumber != (string)CDRFieldsCollection["CDROriginationNumber"])
                {
                    DataRow Row = CDRDataTable.NewRow();

                    foreach (var Entry in CDRFieldsCollection)
                        Row[Entry.Key] = Entry.Value ?? DBNull.Value;

                    Row["CDRTimeStamp"] = DateTime.Now;
                    Row["CDRTimeOffset"] = 0;

                    CDRDataTable.Rows.Add(Row);
                }

                // Check if the call is connected...

                if (CallEntry.CallStatus.ToString() != (string)CDRFieldsCollection["CDRState"] && CallEntry.CallStatus.ToString() == "Connected") 
                {
                    try
                    {
                        CDRLock.EnterWriteLock();
                        CDRFieldsCollection["CDRConnectedName"] = CallEntry.DestinationName;
                        CDRFieldsCollection["CDRConnectedNumber"] = CallEntry.DestinationNumber;
                        CDRFieldsCollection["CDRConnectDate"] = DateTime.Now;
                    }
                    finally
                    {
                        CDRLock.TryExitWriteLock();
                    }
                }

                // Check if the call is disconnected...

                if (Disconnected)
                {
                    // The state is stored as Disconnected before the final row is built. When
                    // something else changed too, a disconnect therefore adds two rows: the
                    // previous fields, then the same fields with the state Disconnected.
                    try
                    {
                        CDRLock.EnterWriteLock();
                        CDRFieldsCollection["CDRState"] = "Disconnected";
                    }
                    finally
                    {
                        CDRLock.TryExitWriteLock();
                    }

                    DataRow Row = CDRDataTable.NewRow();

                    foreach (var Entry in CDRFieldsCollection)
                        Row[Entry.Key] = Entry.Value ?? DBNull.Value;

                    Row["CDRTimeStamp"] = DateTime.Now;
                    Row["CDRTimeOffset"] = 0;

                    CDRDataTable.Rows.Add(Row);

                    string PreviousState = "Initialized";
                    // As in the other overload, offsets are seconds since the previous row, with
                    // the first row at 0.
                    DateTime PreviousTimeStamp = DateTime.MinValue;

                    foreach (DataRow DataRow in CDRDataTable.Rows)
                    {
                        // Unlike the other overload, this overwrites the connect date of every
                        // row, not only the empty ones. The end date is DateTime.Now, read once
                        // per row, rather than a stored field.
                        DataRow["CDRConnectDate"] = CDRFieldsCollection["CDRConnectDate"] ?? DBNull.Value;
                        DataRow["CDREndDate"] = DateTime.Now;
                        DataRow["CDRPreviousState"] = PreviousState;
                        DataRow["CDRTimeOffset"] = PreviousTimeStamp == DateTime.MinValue ? 0.0 : ((DateTime)DataRow["CDRTimeStamp"]).Subtract(PreviousTimeStamp).TotalSeconds;

                        PreviousState = (string)DataRow["CDRState"];
                        PreviousTimeStamp = (DateTime)DataRow["CDRTimeStamp"];
                    }

                    Tracing.Controller.LogMessage("QueueController::CDRInfoEntry:SetCDRProperty:Write CDR entry");
                    Database.SetCDRInfo(CDRDataTable);

                    // This is set only after SetCDRInfo returns without throwing.
                    WriteCDR = true;
                }

                // Write CDR info...

                try
                {
                    // This also runs after a disconnect save, so the fields keep the latest
                    // CallEntry values. Passing Disconnected forces the stored state to
                    // Disconnected whatever CallStatus says.
                    CDRLock.EnterWriteLock();

                    CDRFieldsCollection["CDRState"] = Disconnected ? "Disconnected" : CallEntry.CallStatus.ToString();
                    CDRFieldsCollection["CDROriginationName"] = CallEntry.OriginationName;
                    CDRFieldsCollection["CDROriginationNumber"] = CallEntry.OriginationNumber;
                    CDRFieldsCollection["CDRCalledName"] = CallEntry.CalledName;
                    CDRFieldsCollection["CDRCalledNumber"] = CallEntry.CalledNumber;
                    CDRFieldsCollection["CDRDestinationName"] = CallEntry.DestinationName;
                    CDRFieldsCollection["CDRDestinationNumber"] = CallEntry.DestinationNumber;
                    CDRFieldsCollection["CDRStartDate"] = CallEntry.Start.DateTime;
                    CDRFieldsCollection["CDRCosts"] = CallEntry.Charges;
                    CDRFieldsCollection["CDRDestinationDevice"] = CallEntry.DestinationDeviceName;
                    CDRFieldsCollection["CDROriginationDevice"] = CallEntry.OriginationDeviceName;
                    CDRFieldsCollection["CDRProjectNumber"] = CallEntry.ProjectNumber;
                }
                finally
                {
                    CDRLock.TryExitWriteLock();
                }

                Result = RESULT.OK;
            }

                // Exception...

            catch (Exception e)
            {
                Tracing.Controller.TryLogException("QueueController::CDRInfoEntry:SetCDRProperty", e);
            }
            finally
            {
                // Unlock CDR info...

                CDRLock.TryExitUpgradeableReadLock();

                Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDRInfoEntry:SetCDRProperty");
            }

            return Result;
        }
    }

}
