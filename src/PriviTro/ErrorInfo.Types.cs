using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriviTro
{
    public static partial class ErrorInfo
    {
        /// <summary>
        /// Errors of the external devices whose numbers carry the device key, so the list has no
        /// text for them: the type names them.
        /// </summary>
        public enum Type
        {
            ImportedCalendarCannotBeReached,
            PhilipsHueBridgeCannotBeReached,
            PhilipsHueLightIsNotReachable
        }

        public static void AddError(string ErrorNumber, Exception Exception, Type Type, string AdditionalInformation, params object[] messageArguments)
        {
            AddError(ErrorNumber, Exception, 0, AdditionalInformation, messageArguments);
            lock (Errors)
                if (Errors.TryGetValue(ErrorNumber, out ErrorInfoEntry Entry) && Entry.Title == null)
                    Entry.Title = Regex.Replace(Type.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
        }

        /// <summary>
        /// A copy of the current entries, after those whose Timeout has passed have left the list.
        /// </summary>
        public static Dictionary<string, ErrorInfoEntry> ErrorList
        {
            get
            {
                lock (Errors)
                {
                    foreach (var Expired in Errors.Where(Entry => Entry.Value.Timeout > 0 && DateTime.Now >= Entry.Value.Time.AddSeconds(Entry.Value.Timeout)).Select(Entry => Entry.Key).ToList())
                        Errors.Remove(Expired);
                    return new Dictionary<string, ErrorInfoEntry>(Errors, StringComparer.OrdinalIgnoreCase);
                }
            }
        }
    }
}
