/*
 * Keeps an in-memory DataTable copy of the shared editable phonebook and serves filtered, sorted
 * and column-trimmed copies of it. Init gets the phonebook object, subscribes to its change
 * notifications and starts a background thread. Each notification sets
 * Globals.UpdatePhonebookThreadEvent, which that thread waits on between passes that rebuild
 * PhonebookTable by mark-and-sweep. GetPhonebook caches each result in PhonebookCache for
 * Globals.RefreshPageTimeout seconds, so a cached copy can lag behind the table until it expires.
 * LockPhonebook guards PhonebookTable and LockPhonebookEnum guards GlobalPhoneBook; the update
 * thread takes both as writer, in that order.
 */
using Gurock.SmartInspect;
using SharedExtensions;
using SWConfigDataClientLib.Proxies.EditablePhonebook;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Runtime.Caching;
using System.Threading;
using Extensions;
using Trace;

namespace PriviTro
{
    public static class PhonebookInfo
    {
        /// <summary>
        /// Master copy of the phonebook. It is written only by the update thread under the
        /// LockPhonebook writer lock and read under the reader lock.
        /// </summary>
        public static readonly DataTable PhonebookTable;
        /// <summary>
        /// Holds filtered copies keyed by a hash of the request arguments. Entries expire on time
        /// only and are not cleared when the table is refreshed.
        /// </summary>
        public static readonly MemoryCache PhonebookCache;
        /// <summary>
        /// Runs UpdatePhonebook. It is created in the static constructor but started only by Init.
        /// </summary>
        private static readonly Thread UpdatePhonebookThread;
        /// <summary>
        /// Pairs the lock for PhonebookTable with a name string, and the pair is handed to Lock as
        /// a whole. It uses NoRecursion, so a thread must not take it again while holding it.
        /// </summary>
        public static readonly KeyValuePair<ReaderWriterLockSlim, string> LockPhonebook;
        /// <summary>
        /// Guards GlobalPhoneBook. The update thread takes it as writer, and
        /// AddGlobalPhonebookEntry takes it as reader, so additions never overlap a refresh pass.
        /// </summary>
        public static readonly KeyValuePair<ReaderWriterLockSlim, string> LockPhonebookEnum;
        /// <summary>
        /// Stays null until Init succeeds. AddGlobalPhonebookEntry checks for that, and Dispose
        /// tolerates it.
        /// </summary>
        public static EditablePhonebookEnum GlobalPhoneBook;

        static PhonebookInfo()
        {
            PhonebookTable = new DataTable("Phonebook");
            PhonebookCache = new MemoryCache("Phonebook");
            // A background thread does not keep the process alive. The lower priority lets refresh
            // passes yield to request handling.
            UpdatePhonebookThread = new Thread(UpdatePhonebook) {IsBackground = true, Priority = ThreadPriority.BelowNormal};
            LockPhonebook = new KeyValuePair<ReaderWriterLockSlim, string>(new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion), "LockPhonebook");
            LockPhonebookEnum = new KeyValuePair<ReaderWriterLockSlim, string>(new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion), "LockPhonebookEnum");

            Trace.Tracing.Default.EnterMethod(Level.Verbose, "QueueController::PhonebookInfo:Constructor");

            // Makes string comparisons in Select filters ignore case, so "Name = 'smith'" matches
            // a row named "Smith".
            PhonebookTable.CaseSensitive = false;
            PhonebookTable.Columns.Clear();
            PhonebookTable.Columns.Add("EntryID", typeof(int)).DefaultValue = 0;
            PhonebookTable.Columns.Add("Name", typeof(string)).DefaultValue = string.Empty;
            PhonebookTable.Columns.Add("Number", typeof(string)).DefaultValue = string.Empty;
            PhonebookTable.Columns.Add("SearchNumber", typeof(string)).DefaultValue = string.Empty;
            PhonebookTable.Columns.Add("Description", typeof(string)).DefaultValue = string.Empty;
            PhonebookTable.Columns.Add("Hide", typeof(bool)).DefaultValue = false;
            PhonebookTable.Columns.Add("IsDeleted", typeof(bool)).DefaultValue = false;
            // The primary key is what lets TryGetPhonebookEntry use Rows.Find. It also makes the
            // table reject a second row with the same EntryID.
            PhonebookTable.PrimaryKey = new[] { PhonebookTable.Columns["EntryID"] };

            Trace.Tracing.Default.LeaveMethod(Level.Verbose, "QueueController::PhonebookInfo:Constructor");
        }

        public static void Init()
        {
            Trace.Tracing.Default.EnterThreadEx(Level.Message, "QueueController::PhonebookInfo:Init");
            try
            {
                // If this throws, GlobalPhoneBook stays null and no change interest is registered,
                // but the second try block still starts the thread.
                GlobalPhoneBook = CDSInfo.LibManager.GetEditablePhonebookEnum();
                // Changes of the shared phonebook in the PBX wake the update thread.
                Version7Wrapper.CreateChangeInterest(CDSInfo.LibManager, "EditablePhonebook", new Action<object, ChangeEventArgs>(PhoneBook_TableChanged));
            }
            catch (Exception e)
            {
                e.TryLogException(Trace.Tracing.Default, "QueueController::PhonebookInfo:Init");
            }

            try
            {
                // Starting a thread twice throws, so the state check makes repeated Init calls
                // harmless.
                if (UpdatePhonebookThread.ThreadState.HasFlag(ThreadState.Unstarted)) UpdatePhonebookThread.Start();
            }
            catch (Exception e)
            {
                e.TryLogException(Trace.Tracing.Default, "QueueController::PhonebookInfo:Init");
            }
            Trace.Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::PhonebookInfo:Init");
        }

        /// <summary>
        /// Returns a one-row table of strings whose columns mirror those GetPhonebook would return,
        /// with each cell holding its own column name. For example, FilterColumns "Name,Number"
        /// gives the single row {Name: "Name", Number: "Number"}. With no FilterColumns, all seven
        /// schema columns appear. The filter and sort only affect rows, so they do not change the
        /// result, but the call still goes through the cache.
        /// </summary>
        public static DataTable GetHeaders(string FilterExpression = "", string FilterColumns = "", string SortExpression = "", bool AltTableName = false)
        {
            DataTable PhonebookHeaders = new DataTable(AltTableName ? "PhonebookHeaders" : "Phonebook");
            DataTable Phonebook = GetPhonebook(FilterExpression, FilterColumns, SortExpression);
            DataRow PhonebookHeaderRow = PhonebookHeaders.NewRow();
            foreach (DataColumn sContainerColumn in Phonebook.Columns)
            {
                PhonebookHeaders.Columns.Add(sContainerColumn.ColumnName, typeof(string));
                PhonebookHeaderRow[sContainerColumn.ColumnName] = sContainerColumn.ColumnName;
            }
            PhonebookHeaders.Rows.Add(PhonebookHeaderRow);
            return PhonebookHeaders;
        }

        /// <summary>
        /// Serializes the whole table under the reader lock, so the output never shows a
        /// half-finished refresh pass.
        /// </summary>
        public static string GetPhonebookAsXml()
        {
            using (new Lock(LockPhonebook, LockType.Reader))
            {
                return PhonebookTable.ToXML();
            }
        }

        /// <summary>
        /// Returns a detached copy, never PhonebookTable itself, so callers can read it without
        /// locks. Before initialization, on a bad expression or on a failed Select, the result is
        /// an empty clone with the full schema.
        /// </summary>
        public static DataTable GetPhonebook(string FilterExpression = "", string FilterColumns = "", string SortExpression = "")
        {
            DataTable PhonebookCopy = null;
            bool Cached = true;

            Trace.Tracing.Default.EnterThreadEx(Level.Verbose, "QueueController::PhonebookInfo:GetPhonebook");
            Trace.Tracing.Default.LogVerbose("QueueController::PhonebookInfo:GetPhonebook:Filter:{0} Columns:{1} Sorter:{2}", FilterExpression, FilterColumns, SortExpression);

            try
            {
                if (!CDSInfo.IsInitialized)
                {
                    Trace.Tracing.Default.LogMessage("QueueController::PhonebookInfo:GetPhonebook:Velvodex lib manager not initialized, exit function");
                    // Clone copies the schema without rows. Nothing is cached on this path.
                    return PhonebookTable.Clone();
                }

                // The three arguments are concatenated before hashing, so each distinct
                // combination of filter, columns and sort gets its own cache entry. An empty
                // argument adds nothing to the key.
                string PhonebookCacheKey = (FilterExpression + FilterColumns + SortExpression).GetHashCode().ToString(CultureInfo.InvariantCulture);
                PhonebookCopy = (DataTable)PhonebookCache.Get(PhonebookCacheKey);
                if (PhonebookCopy == null)
                {
                    string realFilterExpression = FilterExpression;
                    // An empty sort defaults to alphabetical order by Name. That default is
                    // applied after the key is built, so "" and "Name ASC" are cached separately.
                    string realSortExpression = SortExpression == string.Empty ? "Name ASC" : SortExpression;

                    Cached = false;
                    using (new Lock(LockPhonebook, LockType.Reader))
                    {
                        // Select copies the matching rows into an array while the reader lock is
                        // held. The copy is then built from that array, so later refreshes do not
                        // change it.
                        PhonebookCopy = PhonebookTable.Select(realFilterExpression, realSortExpression).ToDataTable(PhonebookTable);
                    }

                    //Check for filterColumns and apply filter
                    if (!string.IsNullOrEmpty(FilterColumns))
                        PhonebookCopy = new DataView(PhonebookCopy).ToTable(false, FilterColumns.Split(new[] { '|', ',' }, StringSplitOptions.RemoveEmptyEntries));
                    // MemoryCache.Add does not replace an existing key. If another thread cached
                    // the same key first, that entry stays, and this call still returns its own
                    // copy.
                    PhonebookCache.Add(PhonebookCacheKey, PhonebookCopy, DateTime.Now.AddSeconds(Globals.RefreshPageTimeout));
                }
            }
            catch (EvaluateException EvaluateEx)
            {
                // Select raises EvaluateException when an expression cannot be evaluated.
                // PhonebookCopy is then still null, so the caller gets an empty clone.
                Trace.Tracing.Default.LogText(Level.Message, "QueueController::PhonebookInfo:GetPhonebook:Error getting information from table", EvaluateEx.Message);
            }
            catch (Exception e)
            {
                // If the column step above throws, PhonebookCopy still holds the unfiltered
                // selection, which is returned but not cached.
                e.TryLogException(Trace.Tracing.Default, "QueueController::PhonebookInfo:GetPhonebook");
            }
            finally
            {
                // The finally block also runs on the early return above, so enter and leave trace
                // calls stay paired.
                if (PhonebookCopy != null)
                    Trace.Tracing.Default.LogDataTable(Level.Verbose, "QueueController::PhonebookInfo:GetPhonebook:Phonebook" + (Cached ? " (cached)" : ""), PhonebookCopy);
                Trace.Tracing.Default.LeaveThreadEx(Level.Verbose, "QueueController::PhonebookInfo:GetPhonebook");
            }
            return PhonebookCopy ?? PhonebookTable.Clone();
        }

        /// <summary>
        /// Runs on the notifier's thread and only sets the event, so the table rebuild happens on
        /// the update thread and never here.
        /// </summary>
        private static void PhoneBook_TableChanged(object Sender, ChangeEventArgs e)
        {
            Trace.Tracing.Default.EnterMethod(Level.Verbose, "QueueController::PhonebookInfo:PhonebookChanged");

            Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PhonebookInfo:PhonebookChanged:Change event received", e);
            Trace.Tracing.Default.LogObject(Level.Message, "QueueController::PhonebookInfo:PhonebookChanged:Changed object", e.ChangedEntry);

            Globals.UpdatePhonebookThreadEvent.Set();

            Trace.Tracing.Default.LeaveMethod(Level.Verbose, "QueueController::PhonebookInfo:PhonebookChanged");
        }

        /// <summary>
        /// Each pass marks every row as deleted, then upserts one row per phonebook entry and
        /// clears its mark. Rows still marked at the end are removed. For example, table rows {1,
        /// 2, 3} and phonebook entries {2, 3, 4} leave rows 2 and 3 updated, row 4 added and row 1
        /// deleted.
        /// </summary>
        private static void UpdatePhonebook()
        {
            Trace.Tracing.Default.EnterThreadEx(Level.Message, "QueueController::PhonebookInfo:UpdatePhonebook");

            // The 1800000 ms timeout is 30 minutes. The loop ends only when WaitOrExit returns
            // true.
            do
            {
                try
                {
                    using (new Lock(LockPhonebook, LockType.Writer))
                    {
                        // All rows are marked before any entry is read. After the loop below, any
                        // row without a matching entry keeps the mark.
                        foreach (DataRow dataRow in PhonebookTable.Rows)
                            dataRow["IsDeleted"] = true;

                        using (new Lock(LockPhonebookEnum, LockType.Writer))
                        {
                            // Runs under the enum writer lock so AddGlobalPhonebookEntry cannot
                            // change the phonebook while PrimaryCollection is enumerated.
                            GlobalPhoneBook.ExecuteFilter();
                            foreach (EditablePhonebookEntry editablePhonebookEntry in GlobalPhoneBook.PrimaryCollection)
                            {
                                Trace.Tracing.Default.LogObject(Level.Verbose,"QueueController::PhonebookInfo:UpdatePhonebook:"+editablePhonebookEntry.Name, editablePhonebookEntry);
                                DataRow PhoneBookEntryRow;
                                // Rows.Find matches on the EntryID primary key. Existing rows are
                                // updated in place rather than recreated.
                                if (!TryGetPhonebookEntry(editablePhonebookEntry.EntryID, out PhoneBookEntryRow))
                                {
                                    PhoneBookEntryRow = PhonebookTable.NewRow();
                                    PhoneBookEntryRow["EntryID"] = editablePhonebookEntry.EntryID;
                                    PhonebookTable.Rows.Add(PhoneBookEntryRow);
                                }
                                PhoneBookEntryRow["Name"] = editablePhonebookEntry.Name;
                                PhoneBookEntryRow["Description"] = editablePhonebookEntry.Description;
                                PhoneBookEntryRow["Number"] = editablePhonebookEntry.Number;
                                PhoneBookEntryRow["SearchNumber"] = editablePhonebookEntry.SearchNumber;
                                PhoneBookEntryRow["Hide"] = editablePhonebookEntry.Hide;
                                PhoneBookEntryRow["IsDeleted"] = false;
                            }
                        }

                        // Select returns an array, so deleting rows does not disturb the
                        // enumeration. The filter "IsDeleted" matches rows where that Boolean
                        // column is true.
                        foreach (DataRow dataRow in PhonebookTable.Select("IsDeleted"))
                            dataRow.Delete();
                        // AcceptChanges drops the rows marked Deleted from Rows and commits the
                        // added and changed ones. Afterwards Rows holds only current entries.
                        PhonebookTable.AcceptChanges();
                    }
                }
                catch (Exception e)
                {
                    e.TryLogException(Trace.Tracing.Default, "QueueController::PhonebookInfo:UpdatePhonebook");
                    // In a do-while, continue jumps to the loop condition, so a failed pass still
                    // waits before retrying and skips the trace call below.
                    continue;
                }
                Trace.Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::PhonebookInfo:UpdatePhonebook");

            } while (!Globals.UpdatePhonebookThreadEvent.WaitOrExit(1800000));

            Trace.Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::PhonebookInfo:UpdatePhonebook");
        }

        /// <summary>
        /// Writes to the shared phonebook, not to PhonebookTable. The table picks up the change on
        /// the update thread's next pass. For example, PreviousName "Smith", Name "Smyth" and
        /// Number "123" delete the entry named Smith, delete any entry already named Smyth, and add
        /// Smyth with number 123.
        /// </summary>
        public static void AddGlobalPhonebookEntry(string PreviousName, string Name, string Number)
        {
            Trace.Tracing.Default.EnterThreadEx(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry");

            try
            {
                Trace.Tracing.Default.LogString(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:Name", Name);
                Trace.Tracing.Default.LogString(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:PreviousName", PreviousName);
                Trace.Tracing.Default.LogString(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:Number", Number);

                if (GlobalPhoneBook == null)
                {
                    Trace.Tracing.Default.LogMessage("QueueController::PhonebookInfo:AddGlobalPhonebookEntry:Velvodex global phonebook not initialized, exit function");
                    return;
                }

                // A reader lock lets several additions run together while excluding the update
                // thread, which holds this lock as writer during its pass.
                using (new Lock(LockPhonebookEnum, LockType.Reader))
                {
                    if (!string.IsNullOrEmpty(PreviousName))
                    {
                        Trace.Tracing.Default.LogString(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:Previous name set, searching for name in phonebook", PreviousName);
                        int iEntryID = 0;
                        string sNumber = null;
                        string sSearchNumber = null;
                        string sDescription = null;

                        try
                        {
                            // A failed lookup is expected to throw; that case is logged as "not
                            // found" and the method moves on. Unlike the new-name branch, the
                            // entry id is passed to the delete without a zero check.
                            GlobalPhoneBook.FindEditablePhoneBookEntry(ref sNumber, ref sSearchNumber, ref sDescription, ref iEntryID, PreviousName);
                            Trace.Tracing.Default.LogString(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:EntryNumber", sNumber);
                            Trace.Tracing.Default.LogString(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:EntrySearchNumber", sSearchNumber);
                            Trace.Tracing.Default.LogString(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:EntryDescription", sDescription);
                            Trace.Tracing.Default.LogInt(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:EntryID", iEntryID);
                            Trace.Tracing.Default.LogInt(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:Phonebook entry found. Deleting phonebook entry with entry id", iEntryID);
                            GlobalPhoneBook.DeleteEditablePhoneBookEntry(iEntryID);
                        }
                        catch (Exception e)
                        {
                            Trace.Tracing.Default.LogText(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:Phonebook entry not found", e.Message);
                        }
                    }
                    if (!string.IsNullOrEmpty(Name))
                    {
                        Trace.Tracing.Default.LogString(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:New name set, searching for name in phonebook", Name);
                        int iEntryID = 0;
                        string sNumber = null;
                        string sSearchNumber = null;
                        string sDescription = null;

                        try
                        {
                            GlobalPhoneBook.FindEditablePhoneBookEntry(ref sNumber, ref sSearchNumber, ref sDescription, ref iEntryID, Name);
                            Trace.Tracing.Default.LogString(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:EntryNumber", sNumber);
                            Trace.Tracing.Default.LogString(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:EntrySearchNumber", sSearchNumber);
                            Trace.Tracing.Default.LogString(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:EntryDescription", sDescription);
                            Trace.Tracing.Default.LogInt(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:EntryID", iEntryID);
                            Trace.Tracing.Default.LogInt(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:Phonebook entry found. Deleting phonebook entry with entry id", iEntryID);
                            // Deleting an existing entry with the new name first avoids duplicate
                            // names. An id of 0 is treated as no match.
                            if (iEntryID != 0) GlobalPhoneBook.DeleteEditablePhoneBookEntry(iEntryID);
                        }
                        catch (Exception e)
                        {
                            Trace.Tracing.Default.LogText(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry:Phonebook entry not found", e.Message);
                        }
                    }
                    Trace.Tracing.Default.LogMessage("QueueController::PhonebookInfo:AddGlobalPhonebookEntry:Creating new phonebook entry");
                    // The entry is added even if both names are empty. Number is used as
                    // SearchNumber too.
                    EditablePhonebookEntry Contact = new EditablePhonebookEntry
                    {
                        Name = Name,
                        Number = Number,
                        SearchNumber = Number,
                        Description = EmbeddedResources.Language.ActionAddPhonebookDescription
                    };
                    GlobalPhoneBook.AddEditablePhoneBookEntry(Contact);
                }
            }
            catch (Exception e)
            {
                e.TryLogException(Trace.Tracing.Default, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry");
            }
            finally
            {
                Trace.Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::PhonebookInfo:AddGlobalPhonebookEntry");
            }
        }

        /// <summary>
        /// Rows.Find returns null when no row has the key. The caller must hold LockPhonebook, as
        /// the update thread does.
        /// </summary>
        private static bool TryGetPhonebookEntry(int EntryID, out DataRow PhonebookEntry)
        {
            PhonebookEntry = PhonebookTable.Rows.Find(EntryID);
            return PhonebookEntry != null;
        }

        /// <summary>
        /// Releases only the phonebook object. The update thread is a background thread, so it does
        /// not keep the process alive.
        /// </summary>
        public static void Dispose()
        {
            Trace.Tracing.Default.EnterMethod(Level.Verbose, "QueueController::PhonebookInfo:Destructor");
            try
            {
                GlobalPhoneBook?.Dispose();
            }
            catch (Exception e)
            {
                e.TryLogException(Trace.Tracing.Default, "QueueController::PhonebookInfo:Destructor");
            }
            Trace.Tracing.Default.LeaveMethod(Level.Verbose, "QueueController::PhonebookInfo:Destructor");
        }
    }
}
