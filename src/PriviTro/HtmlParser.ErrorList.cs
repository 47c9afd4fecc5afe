/*
 * Builds HTML for the http client from the shared ErrorInfo error collection and writes the result
 * back into the request dictionary under the key passed as Tagging. ErrorList renders a two-column
 * table where each error becomes a block of rows, while ErrorListCount stores only the error count
 * as a string. Both bracket their work with EnterThreadEx and LeaveThreadEx trace calls in a
 * finally block, so the pair is logged even on failure. ErrorList logs and swallows exceptions,
 * whereas ErrorListCount logs and rethrows them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Gurock.SmartInspect;
using Trace;
using SharedExtensions;

namespace PriviTro
{
    public static partial class HtmlParser
    {

        /// <summary>
        /// returns a list of current queue errors to be displayed in the http client
        /// </summary>
        /// <param name="Query">the request information in a dictionary</param>
        static void ErrorList(string Tagging, Dictionary<string, string> Query)
        {
            Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:ErrorList");
            var HtmlBuilder = new HtmlBuilder();
            try
            {
                HtmlBuilder.SetTableName("QueueErrors", Query);

                // These header names are the first argument of every later AddTableText call,
                // which places each cell in the matching column.
                HtmlBuilder.AddTableHeader("Error");
                HtmlBuilder.AddTableHeader("Description");

                HtmlBuilder.RenderTableHeader(Query, Tagging, true);

                // Only the Value of each entry is read. Every error yields between three and six
                // rows: for example, an error with a Solution but no AdvancedDescription or
                // Exception produces title, description, solution and generated rows, four in all.
                foreach (var Error in ErrorInfo.ErrorList)
                {
                    // A category other than Error or Warning leaves this empty, and the empty
                    // string is then passed as the second argument of every AddTableText call for
                    // that error.
                    string Stabillo = string.Empty;
                    switch (Error.Value.Category)
                    {
                        case EventLogEntryType.Error:
                            Stabillo = "Error";
                            break;

                        case EventLogEntryType.Warning:
                            Stabillo = "Warning";
                            break;
                    }

                    HtmlBuilder.AddTableText("Error", Stabillo, string.Empty, string.Empty, Error.Value.Number);
                    HtmlBuilder.AddTableText("Description", Stabillo, string.Empty, string.Empty, Error.Value.Title);
                    HtmlBuilder.RenderTableBodyLine();

                    // The left cell of the following rows holds a label such as Description or
                    // Solution, instead of the error number shown in the first row.
                    HtmlBuilder.AddTableText("Error", Stabillo, string.Empty, string.Empty, "Description");
                    HtmlBuilder.AddTableText("Description", Stabillo, string.Empty, string.Empty, Error.Value.Description);
                    HtmlBuilder.RenderTableBodyLine();

                    if (Error.Value.AdvancedDescription != null)
                    {
                        HtmlBuilder.AddTableText("Error", Stabillo, string.Empty, string.Empty, string.Empty);
                        // Newlines are replaced with <br> so multi-line text keeps its line breaks
                        // in the HTML output. Title and Description are passed through without
                        // this replacement.
                        HtmlBuilder.AddTableText("Description", Stabillo, string.Empty, string.Empty, Error.Value.AdvancedDescription.Replace(Environment.NewLine, "<br>"));
                        HtmlBuilder.RenderTableBodyLine();
                    }

                    if (Error.Value.Solution != null)
                    {
                        HtmlBuilder.AddTableText("Error", Stabillo, string.Empty, string.Empty, "Solution");
                        HtmlBuilder.AddTableText("Description", Stabillo, string.Empty, string.Empty, Error.Value.Solution.Replace(Environment.NewLine, "<br>"));
                        HtmlBuilder.RenderTableBodyLine();
                    }

                    if (Error.Value.Exception != null)
                    {
                        HtmlBuilder.AddTableText("Error", Stabillo, string.Empty, string.Empty, "Exception");
                        HtmlBuilder.AddTableText("Description", Stabillo, string.Empty, string.Empty, Error.Value.Exception.RemoveExceptionPath().Replace(Environment.NewLine, "<br>"));
                        HtmlBuilder.RenderTableBodyLine();
                    }

                    HtmlBuilder.AddTableText("Error", Stabillo, string.Empty, string.Empty, "Generated");
                    // Invariant culture keeps the timestamp format independent of the server's
                    // regional settings.
                    HtmlBuilder.AddTableText("Description", Stabillo, string.Empty, string.Empty, Error.Value.Time.ToString(CultureInfo.InvariantCulture));
                    HtmlBuilder.RenderTableBodyLine();
                }

                HtmlBuilder.Render();
                // The indexer adds the key or overwrites any value already stored under Tagging,
                // which is how the caller receives the rendered table.
                Query[Tagging] = HtmlBuilder.Html;

                HtmlBuilder.Dispose();
            }
            catch (Exception E)
            {
                // The exception is logged but not rethrown, so on failure Query[Tagging] keeps
                // whatever value it had before the call.
                Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:ErrorList", E);
            }
            finally
            {
                Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:ErrorList");
            }
        } //  void ErrorList

        //  -------------------------------------------------------------------------------------------

        /// <summary>
        /// returns the number of current queue errors to be displayed in the http client
        /// </summary>
        /// <param name="Query">the request information in a dictionary</param>
        static void ErrorListCount(string Tagging, Dictionary<string, string> Query)
        {
            Tracing.HtmlParser.EnterThreadEx(Level.Message, "QueueController::HtmlParser:ErrorListCount");
            try
            {
                Tracing.HtmlParser.LogDictionary(Level.Verbose, "QueueController::HtmlParser:ErrorListCount:Query", Query);
                // The count is formatted with invariant culture, so the same digits are produced
                // whatever the server locale.
                Query[Tagging] = ErrorInfo.NumberOfErrors().ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception E)
            {
                Tracing.HtmlParser.TryLogException("QueueController::HtmlParser:ErrorListCount", E);
                // The bare throw keeps the original stack trace and lets the caller handle the
                // failure, unlike ErrorList.
                throw;
            }
            finally
            {
                Tracing.HtmlParser.LeaveThreadEx(Level.Message, "QueueController::HtmlParser:ErrorListCount");
            }
        } // void ErrorListCount
    } // public static partial class HtmlParser
}
