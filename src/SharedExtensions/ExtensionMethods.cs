using System;
using Gurock.SmartInspect;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.Caching;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;
using System.Globalization;
using Trace;

namespace SharedExtensions
{
    /// <summary>
    /// String, byte and serialization helpers shared across projects. Most of them throw on a null
    /// receiver unless noted.
    /// </summary>
    public static class ExtensionMethods
    {

        #region Methods
        /// <summary>
        /// Convert a object to byte array
        /// </summary>
        /// <param name="Object">The object to convert</param>
        /// <returns>The converted object</returns>
        public static byte[] GetBytes(this object Object)
        {
            if (Object == null)
                return null;

            // Images keep their RawFormat, so the bytes match the encoding they were loaded from.
            if (Object is Bitmap)
            {
                var Picture = (Bitmap)Object;

                var Stream = new MemoryStream();
                Picture.Save(Stream, Picture.RawFormat);

                return Stream.ToArray();
            }
            else if (Object is Icon)
            {
                var Picture = (Icon)Object;

                var Stream = new MemoryStream();
                Picture.Save(Stream);

                return Stream.ToArray();
            }
            else if (Object is byte[])
            {
                return (byte[])Object;
            }
            else if (Object is string)
            {
                var value = Object.ToString();
                // Raw UTF-16 code units with no preamble, two bytes per char: "ab" gives 4 bytes.
                var bytes = new byte[value.Length * 2];
                Buffer.BlockCopy(value.ToCharArray(), 0, bytes, 0, bytes.Length);
                return bytes;
            }
            else
            {
                // Any other value is marshalled as a struct. Marshal.SizeOf throws for types
                // without a marshallable layout.
                var size = Marshal.SizeOf(Object);
                var pointer = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(Object, pointer, false);

                var bytes = new byte[size];
                Marshal.Copy(pointer, bytes, 0, size);
                Marshal.FreeHGlobal(pointer);

                return bytes;
            }
        }

        /// <summary>
        /// Convert a object to string
        /// </summary>
        /// <param name="Object">The object to convert</param>
        /// <returns>The converted object</returns>
        public static string GetString(this object Object)
        {
            // StreamReader detects a byte order mark and otherwise reads UTF-8. Types other than
            // Stream and byte[] yield an empty string, not ToString().
            if (Object == null)
                return String.Empty;
            else if (Object is Stream)
                return new StreamReader((Stream)Object, true).ReadToEnd();
            else if (Object is byte[])
                return new StreamReader(new MemoryStream((byte[])Object), true).ReadToEnd();
            else
                return String.Empty;
        }

        /// <summary>
        /// Serializes an object to an xml stream
        /// </summary>
        /// <returns>The serialized object as xml stream</returns>
        public static string ToXML(this object Object)
        {
            // Object must be non-null, since GetType is called on it.
            XmlSerializer Serializer = new XmlSerializer(Object.GetType());
            MemoryStream Stream = new MemoryStream();

            Serializer.Serialize(Stream, Object);

            return new UTF8Encoding().GetString(Stream.ToArray());
        }

        /// <summary>
        /// Serializes an object to an xml stream
        /// </summary>
        /// <returns>The serialized object as xml stream</returns>
        public static byte[] ToXML(this object Object, bool ReturnBytes)
        {
            XmlSerializer Serializer = new XmlSerializer(Object.GetType());
            MemoryStream Stream = new MemoryStream();

            Serializer.Serialize(Stream, Object);

            return Stream.ToArray();
        }

        /// <summary>
        /// Serializes a datatable to an xml string
        /// </summary>
        /// <param name="Object">The object to serialize</param>
        /// <returns>The data as xml</returns>
        public static string ToXML(this DataTable Object)
        {
            var Writer = new StringWriter();
            // WriteSchema embeds column names and types, so DataTable.ReadXml can rebuild the
            // table from this string alone.
            Object.WriteXml(Writer, XmlWriteMode.WriteSchema);
            return Writer.ToString();
        }
     
        /// <summary>
        /// Convert a declared byte array to an object
        /// </summary>
        /// <param name="Bytes">An byte array containing the object</param>
        /// <param name="Type">The type of the object</param>
        /// <returns>An object</returns>
        public static object GetObject(this byte[] Bytes, Type Type)
        {
            // Returns null when too few bytes are given. Extra bytes are ignored: an 8-byte struct
            // read from 10 bytes uses the first 8.
            var Size = Marshal.SizeOf(Type);

            if (Size > Bytes.Length)
                return null;

            var Pointer = Marshal.AllocHGlobal(Size);

            Marshal.Copy(Bytes, 0, Pointer, Size);

            var Structure = Marshal.PtrToStructure(Pointer, Type);

            Marshal.FreeHGlobal(Pointer);

            return Structure;
        }

        /// <summary>
        /// Convert a stream to an object
        /// </summary>
        /// <param name="Stream">The stream containing the xml definition of an object</param>
        /// <param name="Type">The type of the object</param>
        /// <returns>An object</returns>
        public static object ToObject(this Stream Stream, Type Type)
        {
            var Serializer = new XmlSerializer(Type);
            return Serializer.Deserialize(Stream);
        }

        /// <summary>
        /// Convert a declared byte array to an object
        /// </summary>
        /// <param name="Bytes">An byte array containing the xml stream of an object</param>
        /// <param name="Type">The type of the object</param>
        /// <returns>An object</returns>
        public static object ToObject(this byte[] Bytes, Type Type)
        {
            var Serializer = new XmlSerializer(Type);
            var Stream = new MemoryStream(Bytes);
            return Serializer.Deserialize(Stream);
        }



        /// <summary>
        /// Converts string to Int32
        /// </summary>
        /// <param name="value">Int32 = 0, NaN = 0</param>
        public static Int32 ToInt32(this string value)
        {
            Int32 i;
            // Null, empty and unparsable input all give 0, the same as "0".
            return Int32.TryParse(value, out i) ? i : 0;
        }

        /// <summary>
        /// Converts string to Boolean
        /// </summary>
        /// <param name="value">true = 1, false = 0</param>
        public static Boolean ToBoolean(this string value)
        {
            bool b;
            // Accepts "true"/"false" in any case, plus "1". Everything else, including "0" and
            // null, is false.
            if (Boolean.TryParse(value, out b)) return b;
            return value == "1";
        }

        /// <summary>
        /// Converts a long to a positive long
        /// </summary>
        /// <param name="value">The value to convert</param>
        public static long ToPositive(this long value)
        {
            return (value < 0) ? 0 : value;
        }

        #endregion


        #region Extensions

        /// <summary>
        /// Convert a table in a HTML table
        /// </summary>
        /// <param name="Table">The table to convert</param>
        /// <returns>A HTML table</returns>
        public static string ToHtmlTable(DataTable Table)
        {
            string HTML = "<table class=\"List\">";

            // head
            HTML += "<tr class=\"List\">";
            for (int i = 0; i < Table.Columns.Count; i++)
                HTML += "<td>" + Table.Columns[i].ColumnName + "</td>";

            HTML += "</tr>";

            // content
            for (int i = 0; i < Table.Rows.Count; i++)
            {
                HTML += "<tr class=\"List\">";
                for (int j = 0; j < Table.Columns.Count; j++)
                    HTML += "<td>" + Table.Rows[i][j] + "</td>";

                HTML += "</tr>";
            }

            HTML += "</table>";

            return HTML;
        }

        /// <summary>
        /// Try to import a datarow
        /// </summary>
        /// <param name="table">The target table</param>
        /// <param name="row">The row that should be added</param>
        /// <param name="ExceptionDescription">The description that should appear in front of the logged exception</param>
        public static void TryImportRow(this DataTable table, DataRow row, string ExceptionDescription)
        {
            try
            {
                table.ImportRow(row);
            }
            catch (Exception E)
            {
                // Only an exact empty description suppresses logging. A null description still
                // logs.
                if (ExceptionDescription != String.Empty)
                    Trace.Tracing.Default.TryLogException(ExceptionDescription + ":TryImportRow", E);
            }
        }

        /// <summary>
        /// Gets the top culture info for a language
        /// </summary>
        /// <param name="CultureInfo">The CultureInfo instance that is used</param>
        /// <returns>The CultureInfo instance for the top language</returns>
        public static CultureInfo ToTopCulture(this CultureInfo CultureInfo)
        {
            var Culture = CultureInfo;

            // Climbs to the ancestor just below the invariant culture, e.g. de-DE -> de.
            while (Culture.Parent != CultureInfo.InvariantCulture)
                Culture = Culture.Parent;

            return Culture;
        }



        /// <summary>
        /// Determines the index of a specified string in the current String object
        /// </summary>
        /// <param name="String">The string that should be checked</param>
        /// <param name="value">The specified string that should be matched</param>
        /// <param name="comparisonType">One of the enumeration values that determines how this 
        ///     String and value are compared.</param>
        /// <returns>True if the tested string value is present</returns>
        public static bool Contains(this string String, String value, StringComparison comparisonType)
        {
            // An empty value is found at index 0, so it always counts as contained.
            return ((String.IndexOf(value, comparisonType) == -1) == false);
        }

        /// <summary>
        /// Evaluates whether a string is "0", null or empty
        /// </summary>
        /// <param name="value">The string to test</param>
        /// <returns>True if the string is "0", null or empty</returns>
        public static bool IsZeroOrEmpty(this string value)
        {
            return value == "0" || string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Returns a value indicating whether the value occurs within a specified range of args.
        /// </summary>
        /// <param name="value">String</param>
        /// <param name="args">Strings to compare with  </param>
        public static bool IsOneOf(this string value, params string[] args)
        {
            // Ordinal and case-insensitive. A null value matches a null argument.
            return args.Contains(value, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns a value indicating whether the value occurs within a specified range of args.
        /// </summary>
        /// <param name="value">Object</param>
        /// <param name="args">Objects to compare with</param>
        public static bool IsOneOf(this object value, params object[] args)
        {
            // Uses Equals on boxed values, so a boxed int never matches a boxed long or an enum
            // with the same number.
            return args.Contains(value);
        }

        /// <summary>
        /// Indicates whether a value is between specified lower and upper bound
        /// </summary>
        /// <param name="value">Value to test</param>
        /// <param name="lower">Lower bound</param>
        /// <param name="upper">Upper bound</param>
        /// <param name="include">True to include bounds</param>
        /// <returns>True if bound are in range otherwise false</returns>
        public static bool IsBetween<T>(this T value, T lower, T upper, bool include) where T : IComparable
        {
            // With include, both bounds count: 5 between 1 and 5 is true inclusive, false
            // exclusive.
            if (include)
                return value.CompareTo(lower) >= 0 && value.CompareTo(upper) <= 0;
            else return value.CompareTo(lower) > 0 && value.CompareTo(upper) < 0;
        }

        /// <summary>
        /// Returns a value indicating whether the value occurs within a specified range of comparisons case insenstive.
        /// </summary>
        /// <param name="value">String</param>
        /// <param name="args">Strings to compare with  </param>
        public static bool ContainsOneOf(this string value, params string[] args)
        {
            // Case-insensitive. An empty argument always matches.
            return args.Any(arg => (((value.IndexOf(arg, 0, StringComparison.OrdinalIgnoreCase) == -1) == false)));
        }

        public static bool ContainsOneOf(this List<string> value, params string[] args)
        {
            // Case-sensitive, unlike the string overload.
            return args.Any(value.Contains);
        }

        public static bool ContainsOneOf(this List<int> value, params int[] args)
        {
            return args.Any(value.Contains);
        }


        /// <summary>
        /// Encrypts a string with the specified key in DES
        /// </summary>
        /// <param name="value">The text to encrypt</param>
        /// <param name="publicKey">The public key to encrypt with</param>
        /// <returns>The encrypted string</returns>
        public static string EncryptDES(this string value, byte[] publicKey)
        {
            // Empty input returns empty without checking the key. Only the first eight key bytes
            // are used, as both key and IV, so EncryptDES and DecryptDES must change together.
            if (string.IsNullOrEmpty(value)) return string.Empty;

            if (publicKey.Length < 8) throw new ArgumentException("Public key is too short");

            var tmpPublikKey = new byte[8];
            Array.Copy(publicKey, tmpPublikKey, 8);

            var csp = new DESCryptoServiceProvider();
            var transform = csp.CreateEncryptor(tmpPublikKey, tmpPublikKey);

            return Convert.ToBase64String(transform.TransformFinalBlock(Encoding.UTF8.GetBytes(value), 0, Encoding.UTF8.GetBytes(value).Length));
        }

        /// <summary>
        /// Decodes a DES encrypted string with the specified key in DES
        /// </summary>
        /// <param name="value">The text to decode</param>
        /// <param name="publicKey">The public key to decode with</param>
        /// <returns>The decoded string</returns>
        public static string DecryptDES(this string value, byte[] publicKey)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;

            if (publicKey.Length < 8) throw new ArgumentException("Public key is too short");

            var tmpPublikKey = new byte[8];
            Array.Copy(publicKey, tmpPublikKey, 8);

            var csp = new DESCryptoServiceProvider();
            var transform = csp.CreateDecryptor(tmpPublikKey, tmpPublikKey);

            // value must be Base64 output of EncryptDES with the same key. Otherwise Convert or
            // the decryptor throws.
            return Encoding.UTF8.GetString(transform.TransformFinalBlock(Convert.FromBase64String(value), 0, Convert.FromBase64String(value).Length));
        }

        /// <summary>
        /// Ellipses a string
        /// </summary>
        /// <param name="value">The text that will be ellipsed if necessary</param>
        /// <param name="length">The length of the new text</param>
        /// <param name="fix">Will the string be cutted to the position of length</param>
        /// <returns>The ellipsed string</returns>
        public static string Ellipsis(this string value, int length, bool fix = false)
        {
            // Without fix, cuts at the first space at or after length, so the result can exceed
            // length: "hello world", 3 gives "hello...". With no later space, the text is returned
            // unchanged.
            if (value.Length <= length) return value;

            var index = fix ? length : value.IndexOf(" ", length, StringComparison.Ordinal);
            return (index >= 0) ? value.Substring(0, index) + "..." : value;
        }

        /// <summary>
        /// Evaluates a string wether it is a mail address
        /// </summary>
        /// <param name="value">The string to test</param>
        /// <returns>True if the string seems to be a mail address</returns>
        public static bool IsMailAddress(this string value)
        {
            return Regex.IsMatch(value, @"[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Evaluates a string wether it is a web url
        /// </summary>
        /// <param name="value">The string to test</param>
        /// <returns>True if the string seems to be a web url</returns>
        public static bool IsURL(this string value)
        {
            return Regex.IsMatch(value, @"[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?", RegexOptions.IgnoreCase);
        }
        /// <summary>
        /// Evaluates a string wether it is a trigger
        /// </summary>
        /// <param name="value">The string to test</param>
        /// <returns>True if the string starts with "trigger:"</returns>
        public static bool IsTrigger(this string value)
        {
            // Null throws.
            return value.StartsWith(@"trigger:", StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Evaluates a string wether it is a phone number
        /// </summary>
        /// <param name="PhoneNumber">The string to test</param>
        /// <returns>True if the string seems to be a phone number</returns>
        public static bool IsPhoneNumber(this string PhoneNumber)
        {
            // remove formating characters like
            //  1. spaces
            //  2. parentheses: ( )
            //  3. hyphens: -
            //  4. or points: .
            PhoneNumber = Regex.Replace(PhoneNumber, @"[\s()/.-]", String.Empty);

            // Slashes are stripped too. Int64 parsing limits how many digits can pass.
            Int64 IntValue;

            // see http://en.wikipedia.org/wiki/Telephone_number
            if (PhoneNumber.StartsWith("+") && PhoneNumber.Length > 2 && Int64.TryParse(PhoneNumber.Substring(2), out IntValue)) return true;
                // national phone number
                else if (PhoneNumber.StartsWith("0") && PhoneNumber.Length > 2 && Int64.TryParse(PhoneNumber, out IntValue)) return true;
                    // unknown number format
                else return false;

        }

        /// <summary>
        /// Evaluates whether a string is convertable to an int64 value or not
        /// </summary>
        /// <param name="value">The string that should be tested</param>
        /// <returns>true if the string is convertable</returns>
        public static bool IsNumeric(this string value)
        {
            Int64 IntValue;
            // Default parsing allows a sign and surrounding whitespace. Values outside Int64 give
            // false.
            if (Int64.TryParse(value, out IntValue)) return true;
            return false;
        }

        /// <summary>
        /// Evaluates whether a string is a GUID, with or without braces or dashes
        /// </summary>
        public static bool IsGUID(this string value) => Guid.TryParse(value, out _);

        /// <summary>
        /// Evaluates wether a string is Base64 Encoded or not
        /// </summary>
        /// <param name="value">The string that should be tested</param>
        /// <returns>True if valid Base64 Encoded</returns>
        public static bool IsBase64(this string value)
        {
            try
            {
                // Empty string is valid Base64 and gives true. Null throws inside the try and
                // gives false.
                Convert.FromBase64String(value);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes illegal characters for file- and path-names
        /// </summary>
        /// <param name="value">The string that should be converted</param>
        public static string RemoveIllegalCharacters(this string value)
        {
            string regexSearch = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
            Regex r = new Regex(String.Format("[{0}]", Regex.Escape(regexSearch)));
            // Characters are dropped, not replaced: "a:b" gives "ab".
            return r.Replace(value, "");
        }

        /// <summary>
        /// Removes path information from an exception
        /// </summary>
        /// <param name="value">The exception to be converted</param>
        /// <returns>Returns the exception information as string</returns>
        public static string RemoveExceptionPath(this Exception value)
        {
            string exception = value.ToString();

            var regex = new Regex(@"\b[a-z]:\\(?:[^\\/:*?""<>|\r\n]+\\)*[^\\/:*?""<>|\r\n]*", RegexOptions.IgnoreCase);
            MatchCollection matches = regex.Matches(exception);
            foreach (Match match in matches)
            {
                // Replaces every occurrence of that path, not just this match.
                exception = exception.Replace(match.Value, Path.GetFileName(match.Value));
            }

            return exception;
        }

        /// <summary>
        /// Replaces a string with an other string like String.Replace
        /// but distinguishes wether it should be case-insensitive or case-sensitive
        /// </summary>
        /// <param name="source">The source string</param>
        /// <param name="oldString">The string that should be replaced</param>
        /// <param name="newString">The replacement string</param>
        /// <param name="comp">The StringComparison mode</param>
        /// <returns>The new replaced string</returns>
        public static string Replace(this string source, string oldString, string newString, StringComparison comp)
        {
            // Searching resumes after the inserted text, so a newString containing oldString
            // cannot loop: "aAa" with "a" -> "b" ignoring case gives "bbb". An empty oldString
            // inserts once at the start and stops.
            var ind = source.IndexOf(oldString, comp);
            var found = (ind >= 0);
            while (found)
            {
                source = source.Remove(ind, oldString.Length);
                source = source.Insert(ind, newString);
                found = oldString.Length > 0 && (ind = source.IndexOf(oldString, ind + newString.Length, comp)) >= 0;
            }
            return source;
        }

        /// <summary>
        /// Adds a collection of key/value pairs to the dictionary target
        /// </summary>
        /// <typeparam name="TKey">Type of key</typeparam>
        /// <typeparam name="TValue">Type of value</typeparam>
        /// <param name="target">Target dictionary</param>
        /// <param name="source">Source dictionary</param>
        public static void AddRange<TKey, TValue>(this Dictionary<TKey, TValue> target, Dictionary<TKey, TValue> source)
        {
            if (target == null) throw new ArgumentNullException("target");
            if (source == null) throw new ArgumentNullException("source");

            // Keys already in target keep their value. Matching source entries are skipped, not
            // overwritten.
            foreach (var kvp in source)
                if (!target.ContainsKey(kvp.Key))
                    target.Add(kvp.Key, kvp.Value);
        }

        /// <summary>
        /// The text whose UTF-8 bytes were read as ISO-8859-1 (as HTTP headers such as the user
        /// name of Basic authentication are), read as UTF-8 again.
        /// </summary>
        public static string DecodeISO8859(this string value) => Encoding.UTF8.GetString(Encoding.GetEncoding("ISO-8859-1").GetBytes(value));

        #endregion

    }
}
