namespace PriviTro
{
    /// <summary>
    /// Value of the Int32 switches (such as Logging) that turn an optional step on.
    /// </summary>
    public static class _Enabled
    {
        public const int Yes = 1;
    }
}
