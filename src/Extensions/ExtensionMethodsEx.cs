using Gurock.SmartInspect;
using SmartInspectTracing = Gurock.SmartInspect.Level;

namespace Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;

    using fastJSON;

    using Trace;

    /// <summary>
    /// Provides extensions for various .Net types
    /// </summary>
    public static class ExtensionMethodsEx
    {
        /// <summary>
        /// Determines whether the specified value is call routing. (case insensitive)
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if the specified value is call routing; otherwise, <c>false</c>.</returns>
        public static bool IsCallRouting(this string value)
        {
            return value.IndexOf("(call routing)", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Cleans the call routing.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The value without the call routing marker.</returns>
        public static string CleanCallRouting(this string value)
        {
            // Only these two exact spellings are removed, while IsCallRouting matches any casing,
            // so a marker such as "(CALL ROUTING)" is detected but left in place.
            return value.Replace("(call routing)", string.Empty).Replace("(Call Routing)", string.Empty);
        }

        /// <summary>
        /// Clean the phone number.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The cleaned phone string; otherwise, empty string.</returns>
        public static string CleanPhoneNumber(this string value)
        {
            // Keeps digits, and keeps '+' through the character-class subtraction, so "+1 (555)
            // 010-9999" becomes "+15550109999"; dashes and spaces are dropped. A null input yields
            // an empty string.
            return Regex.Replace((value == null) ? string.Empty : value, @"[^\d-[+]]+", string.Empty);
        }

        /// <summary>
        /// SQLs the escape.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A string that represents the eascaped value; otherwise, empty string.</returns>
        public static string Escape(this string value)
        {
            return value.Replace("'", "''");
        }

        /// <summary>
        /// To JSON.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="FunctionName"></param>
        /// <param name="ResultType"></param>
        /// <returns>A JSON string value; otherwise, empty string.</returns>
        public static string ToJSON(this object value, string FunctionName = "", string ResultType = "String")
        {
            try
            {
                // These are static settings on the shared fastJSON Parameters, so setting them
                // here changes serialization for every other caller in the process too.
                JSON.Parameters.UseExtensions = false;
                JSON.Parameters.UseFastGuid = false;
                JSON.Parameters.UseOptimizedDatasetSchema = false;
                JSON.Parameters.UseEscapedUnicode = false;
                JSON.Parameters.SerializeNullValues = true;

                // With a function name, the JSON is wrapped as a call, e.g. cb('{"a":1}'); when
                // ResultType is "Object" the quotes are left out, giving cb({"a":1}). A null value
                // is serialized as an empty string.
                return
                    !string.IsNullOrEmpty(FunctionName)
                        ? string.Format("{0}({1}{2}{1})", FunctionName, ResultType == "Object" ? string.Empty : "'", ResultType == "Object" ? JSON.ToJSON(value ?? string.Empty) : JSON.ToJSON(value ?? string.Empty).Replace("'", "\\'"))
                        : JSON.ToJSON(value ?? string.Empty);
            }
            catch (NullReferenceException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (Exception ex)
            {
                Tracing.Default.TryLogException("QueueController::Extension:ToJSON", ex);
            }

            // Any failure returns an empty string; null-reference and argument errors are
            // swallowed without being logged.
            return string.Empty;
        }

        /// <summary>
        /// Converts to datatable.
        /// </summary>
        /// <param name="DataRows">The DataRows with various sources.</param>
        /// <param name="Table">The Table to convert.</param>
        /// <returns>The collecion otherwise null.</returns>
        public static DataTable ToDataTable(this IEnumerable<DataRow> DataRows, DataTable Table)
        {
            // Clone copies only the schema, so the rows are added to a new empty table and the
            // source table is left unchanged.
            DataTable TransformedTable = Table.Clone();

            foreach (DataRow row in DataRows)
            {
                TryImportRow(TransformedTable, row);
            }

            return TransformedTable;
        }

        /// <summary>
        /// Tries to import a datatable row.
        /// </summary>
        /// <param name="Table">The table.</param>
        /// <param name="Row">The row.</param>
        public static void TryImportRow(this DataTable Table, DataRow Row)
        {
            try
            {
                DataRow DataRowToInsert = Table.NewRow();

                foreach (DataColumn Cell in Table.Columns)
                {
                    // Columns missing from the source row keep the default values of the new row
                    // instead of causing an error.
                    if (!Row.Table.Columns.Contains(Cell.ColumnName))
                    {
                        continue;
                    }

                    DataRowToInsert[Cell] = Row[Cell.ColumnName];
                }

                Table.Rows.Add(DataRowToInsert);
            }
            catch (Exception ex)
            {
                // A failed row, for example one that breaks a constraint, is logged and skipped,
                // so ToDataTable still returns the remaining rows.
                Tracing.Default.TryLogException("QueueController::Extension:TryImportRow", ex);
            }
        }

        /// <summary>
        /// Tries to set an AutoResetEvent.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <param name="ExceptionDescription">Exception description.</param>
        public static void TrySet(this AutoResetEvent handle, string ExceptionDescription)
        {
            try
            {
                handle?.Set();
            }
            catch (Exception ex)
            {
                // Passing an empty description turns off logging of a failed Set.
                if (ExceptionDescription != string.Empty)
                    Tracing.Default.TryLogException(ExceptionDescription + ":TrySet", ex);
            }
        }

        /// <summary>
        /// Tries to load a data set XML file.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="FileName">File name.</param>
        /// <param name="ExceptionDescription">Exception description.</param>
        public static void TryReadXml(this DataTable table, string FileName, string ExceptionDescription)
        {
            try
            {
                table.ReadXml(FileName);
            }
            catch (ConstraintException ex)
            {
                Tracing.Default.TryLogException(ExceptionDescription + ":TryReadXml", ex);

                // Keys already kept, in the sort order below; a later row with the same key is
                // treated as a duplicate.
                List<string> ukeys = new List<string>();
                DataRow[] drs;

                if (table.TableName == "Queues")
                {
                    // Sorting sets which copy of a duplicate key is kept: for Queues the row with
                    // the highest Blob comes first, for Users and Groups the first by Name, for
                    // ConferenceRooms the first by Number.
                    drs = table.Select(string.Empty, "Blob DESC");
                }
                else if (table.TableName == "Users")
                {
                    drs = table.Select(string.Empty, "Name ASC");
                }
                else if (table.TableName == "Groups")
                {
                    drs = table.Select(string.Empty, "Name ASC");
                }
                else if (table.TableName == "ConferenceRooms")
                {
                    drs = table.Select(string.Empty, "Number ASC");
                }
                else
                {
                    drs = table.Select();
                }

                // The sorted rows are copied into a clone of the table, so the logged snapshot
                // shows the data as it stood before any row is deleted.
                Tracing.Default.LogDataTable(SmartInspectTracing.Message, ExceptionDescription + ":TryReadXml:Correcting table constraints", ToDataTable(drs, table));
                foreach (DataRow dr in drs)
                {
                    // The key column is cast to string, so this assumes a single string primary
                    // key; the sort order chosen above decides which duplicate survives, since the
                    // first row seen for a key is kept.
                    string ukey = ((string)dr[table.PrimaryKey.First().ColumnName]);
                    if (ukeys.Contains(ukey))
                    {
                        Tracing.Default.LogDataRow(SmartInspectTracing.Message, ExceptionDescription + ":TryReadXml:Primary key already found. Deleting data row...", dr);
                        // Delete only marks the row; the AcceptChanges call after the loop removes
                        // it from the table for good.
                        dr.Delete();
                    }

                    ukeys.Add(ukey);
                }

                // Commits the deletions and leaves every remaining row Unchanged, so the repaired
                // table looks as if it had just been loaded.
                table.AcceptChanges();
            }
            catch (Exception ex)
            {
                // An empty description turns off logging for every other failure, including one
                // thrown while repairing; a null description still logs, with only the suffix as
                // its label.
                if (ExceptionDescription != string.Empty)
                    Tracing.Default.TryLogException(ExceptionDescription + ":TryReadXml", ex);
            }
        }

        /// <summary>
        /// Tries to deserialize an in-memory XML Dataset.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="Content">The Content of the XML Dataset.</param>
        /// <param name="ExceptionDescription">Exception description.</param>
        public static void TryReadXml(this DataTable table, byte[] Content, string ExceptionDescription)
        {
            try
            {
                // An empty buffer leaves the table untouched rather than trying to parse an empty
                // document.
                if (Content.Length != 0)
                    table.ReadXml(new MemoryStream(Content));
            }
            catch (ConstraintException ex)
            {
                Tracing.Default.TryLogException(ExceptionDescription + ":TryReadXml", ex);

                List<string> ukeys = new List<string>();
                DataRow[] drs;

                if (table.TableName == "Queues")
                {
                    drs = table.Select(string.Empty, "Blob DESC");
                }
                else if (table.TableName == "Users")
                {
                    drs = table.Select(string.Empty, "Name ASC");
                }
                else if (table.TableName == "Groups")
                {
                    drs = table.Select(string.Empty, "Name ASC");
                }
                else if (table.TableName == "ConferenceRooms")
                {
                    drs = table.Select(string.Empty, "Number ASC");
                }
                else
                {
                    drs = table.Select();
                }

                Tracing.Default.LogDataTable(SmartInspectTracing.Message, ExceptionDescription + ":TryReadXml:Correcting table constraints", ToDataTable(drs, table));
                foreach (DataRow dr in drs)
                {
                    string ukey = ((string)dr[table.PrimaryKey.First().ColumnName]);
                    if (ukeys.Contains(ukey))
                    {
                        Tracing.Default.LogDataRow(SmartInspectTracing.Message, ExceptionDescription + ":TryReadXml:Primary key already found. Deleting data row...", dr);
                        dr.Delete();
                    }

                    ukeys.Add(ukey);
                }

                table.AcceptChanges();
            }
            catch (Exception ex)
            {
                if (ExceptionDescription != string.Empty)
                    Tracing.Default.TryLogException(ExceptionDescription + ":TryReadXml", ex);
            }
        }

        /// <summary>
        /// Removes all the key/value pairs that match the conditions defined by the specified predicate from a System.Collections.Generic.Dictionary.
        /// </summary>
        /// <typeparam name="TKey">The type of the keys in the dictionary</typeparam>
        /// <typeparam name="TValue">The type of the values in the dictionary.</typeparam>
        /// <param name="dict">The dictionary.</param>
        /// <param name="predicate">The conditions to define the items to remove.</param>
        public static void RemoveAll<TKey, TValue>(this Dictionary<TKey, TValue> dict, Func<TKey, TValue, bool> predicate)
        {
            // The keys are copied into a list first, because removing entries from a dictionary
            // while enumerating it would throw.
            var keysToRemove = dict.Keys.Where(key => predicate(key, dict[key])).ToList();
            foreach (var key in keysToRemove)
            {
                dict.Remove(key);
            }
        }
    }
}
