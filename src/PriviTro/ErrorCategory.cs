namespace PriviTro
{
    /// <summary>
    /// Kategorie für Fehlerbenachrichtigung (Email).
    /// </summary>
    public enum ErrorCategory
    {
        /// <summary>
        /// Bei Warnung.
        /// </summary>
        Warning = 0,

        /// <summary>
        /// Bei Fehler.
        /// </summary>
        Error = 1,
    }
}
