/*
 * Builds a URL-escaped query string from a key/value map and stores it bare, &-prefixed and
 * ?-prefixed in the given dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriviTro
{
    public static partial class HtmlParser
    {
        private static void BuildParameters(Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery)
        {
            // Blank or whitespace keys are dropped; {"a b": "1"} gives a%20b=1.
            Query["Parameters"] = string.Join("&", ParametersQuery.Where((Pair) => Pair.Key.Trim() != string.Empty).Select((Pair) => Uri.EscapeDataString(Pair.Key) + "=" + Uri.EscapeDataString(Pair.Value)));
            // Both prefixed forms stay empty when no pair remains, so appending them adds no lone
            // separator.
            Query["Parameters&"] = Query["Parameters"] != string.Empty ? "&" + Query["Parameters"] : string.Empty;
            Query["Parameters?"] = Query["Parameters"] != string.Empty ? "?" + Query["Parameters"] : string.Empty;
        }
    }
}
