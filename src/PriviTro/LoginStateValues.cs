namespace PriviTro
{
    /// <summary>
    /// What the log-on check found for a destination: nobody logged on, somebody available, or
    /// logged on but nobody available.
    /// </summary>
    enum LoginStateValues
    {
        Unknown = 0,
        Offline = 1,
        Online = 2,
        Busy = 3
    }
}
