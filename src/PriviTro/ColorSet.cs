namespace PriviTro
{
    /// <summary>
    /// A style sheet and light colour (RGB hex) of a waiting call, up to Threshold seconds of
    /// queue time.
    /// </summary>
    class ColorSet
    {
        public string StyleSheet = string.Empty;
        public int Threshold;
        public string Color = string.Empty;
    }
}
