// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// the ordering that a filter is given.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SWConfigDataClientLib.Data
{
    /// <summary>The columns to order by; the stand-in PBX orders every filter by name.</summary>
    public class OrderByList : List<string>
    {
        /// <summary>SQL LIKE: % matches any run of characters, _ one character; case is ignored.</summary>
        internal static bool Like(string Value, string Pattern) =>
            Regex.IsMatch(Value ?? string.Empty, "^" + Regex.Escape(Pattern ?? "%").Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    }
}
