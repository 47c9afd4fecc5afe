/*
 * Plain data record for one error: number, exception, title, description, solution, event-log
 * severity, timeout and timestamp.
 */
using System;

namespace PriviTro
{
    public class ErrorInfoEntry
    {
        public string Number;
        public Exception Exception;
        public string Title;
        public string Description;
        public string Solution;
        public System.Diagnostics.EventLogEntryType Category;
        public int Timeout;
        /// <summary>
        /// Set to local time when the object is constructed, unless a caller overwrites it.
        /// </summary>
        public DateTime Time = DateTime.Now;
        public string AdvancedDescription = null;
    }

}
