namespace PriviTro
{
    /// <summary>
    /// How a posted value is formatted. Only Plain skips the prefixing and HTML encoding that
    /// String applies, so JSON, XML and unicode text pass through unchanged. JSON expects an
    /// already valid JSON object.
    /// </summary>
    public enum PostTypes
    {
        /// <summary>
        /// Visually the same as string, but do not prefix and HTML encode the value passed, making JSON and XML better
        /// and allows unicode values to work
        /// </summary>
        Plain,
        /// <summary>
        /// just a string, will be converted to JSON by prefixing each line with |
        /// </summary>
        String,
        /// <summary>
        /// Dictionary of key-value pairs will be converted to JSON form
        /// </summary>
        Dictionary,
        /// <summary>
        /// DataTable array, e.g. for Database Results
        /// </summary>
        DataTable,
        /// <summary>
        /// A single object to be dumped as key-value pairs
        /// </summary>
        KeyValue,
        /// <summary>
        /// A full object that is valid JSON
        /// </summary>
        JSON,
    }
}
