// Stand-in for fastJSON (JSON library, not served here): the members that the program calls,
// handed on to Newtonsoft.Json. Parse gives what fastJSON gives: Dictionary<string, object> for
// objects, List<object> for arrays, and string, bool, long, double or null for values.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace fastJSON
{
    public sealed class JSONParameters
    {
        public bool UseExtensions = true;
        public bool UseFastGuid = true;
        public bool UseOptimizedDatasetSchema = true;
        public bool UseEscapedUnicode = true;
        public bool SerializeNullValues = true;
    }

    public static class JSON
    {
        /// <summary>
        /// Shared by all callers. UseEscapedUnicode and SerializeNullValues take effect here; the
        /// type extensions, fast Guids and the optimized data set schema are fastJSON's own
        /// formats, which Newtonsoft.Json does not write.
        /// </summary>
        public static JSONParameters Parameters = new JSONParameters();

        public static object Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return ToObject(JToken.ReadFrom(reader));
            }
        }

        /// <summary>
        /// Enums are written by name and dates in UTC, as fastJSON writes them by default.
        /// </summary>
        public static string ToJSON(object obj)
        {
            var settings = new JsonSerializerSettings
            {
                NullValueHandling = Parameters.SerializeNullValues ? NullValueHandling.Include : NullValueHandling.Ignore,
                StringEscapeHandling = Parameters.UseEscapedUnicode ? StringEscapeHandling.EscapeNonAscii : StringEscapeHandling.Default,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            };
            settings.Converters.Add(new StringEnumConverter());

            return JsonConvert.SerializeObject(obj, settings);
        }

        private static object ToObject(JToken token)
        {
            switch (token)
            {
                case JObject o:
                    return o.Properties().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JArray a:
                    return a.Select(ToObject).ToList();
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
