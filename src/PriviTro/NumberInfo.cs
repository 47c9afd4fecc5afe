using System;

using Extensions;

using PlugInInterface.Definitions;

namespace PriviTro
{
    /// <summary>
    /// Number rules shared by the user and group lookups. The number maps of UserInfo and
    /// GroupInfo are keyed by GetNumber, and a number read back from them is dialled through
    /// GetBaseNumber.
    /// </summary>
    public static partial class NumberInfo
    {
        /// <summary>
        /// The lookup form of a number: the call-routing marker and all formatting are removed
        /// (digits and '+' stay), and a number of an add-on PBX loses that add-on's prefix, so
        /// "9201" and "201" of an add-on with prefix "9" give the same key. With Complete set, the
        /// add-on's prefix is put in front again, giving the number as the queue controller dials
        /// it. A value without any digit is no phone number and comes back as it was.
        /// </summary>
        public static string GetNumber(string Number, PlugInEntry PlugIn = null, bool Complete = false)
        {
            var CleanNumber = (Number ?? string.Empty).CleanCallRouting().CleanPhoneNumber();

            if (CleanNumber == string.Empty)
                return Number ?? string.Empty;

            CleanNumber = GetBaseNumber(CleanNumber, PlugIn);

            return Complete && !PlugInEntry.IsNullOrDefault(PlugIn) ? PlugIn.ToCompleteNumber(CleanNumber) : CleanNumber;
        }

        /// <summary>
        /// The number without the add-on's prefix in front. Numbers of the own PBX (no or the
        /// default add-on), numbers not starting with the prefix and the bare prefix itself stay
        /// as they are.
        /// </summary>
        public static string GetBaseNumber(string Number, PlugInEntry PlugIn = null)
        {
            if (string.IsNullOrEmpty(Number) || PlugInEntry.IsNullOrDefault(PlugIn) || string.IsNullOrEmpty(PlugIn.NumberPrefix))
                return Number ?? string.Empty;

            return Number.Length > PlugIn.NumberPrefix.Length && Number.StartsWith(PlugIn.NumberPrefix, StringComparison.Ordinal) ? Number.Substring(PlugIn.NumberPrefix.Length) : Number;
        }
    }
}
