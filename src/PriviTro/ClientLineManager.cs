namespace PriviTro
{
    /// <summary>
    /// The PBX client's line manager, which the service may use to handle web based callbacks
    /// (switched off by ClientLineManagerCallbackDisabled = 1 in the product's registry key, see
    /// ERR:00007).
    /// </summary>
    public static class ClientLineManager
    {
        public static bool IsUsedForCallbackHandling =>
            System.Convert.ToInt32(Registry32.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\valdaNo\Call Queue Controller for SwyxWare", "ClientLineManagerCallbackDisabled", 0) ?? 0) != 1;
    }
}
