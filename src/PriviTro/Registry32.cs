using Microsoft.Win32;

namespace PriviTro
{
    /// <summary>
    /// Reads registry values in the 32-bit view, where the service's settings are kept.
    /// </summary>
    public static class Registry32
    {
        /// <summary>
        /// Like Registry.GetValue: the value, the default when the key has no such value, or null
        /// when the key (e.g. "HKEY_LOCAL_MACHINE\SOFTWARE\...") does not exist.
        /// </summary>
        public static object GetValue(string KeyName, string ValueName, object DefaultValue)
        {
            var Separator = KeyName.IndexOf('\\');
            var Hive = KeyName.Substring(0, Separator) == "HKEY_CURRENT_USER" ? RegistryHive.CurrentUser : RegistryHive.LocalMachine;
            using (var BaseKey = RegistryKey.OpenBaseKey(Hive, RegistryView.Registry32))
            using (var Key = BaseKey.OpenSubKey(KeyName.Substring(Separator + 1)))
                return Key?.GetValue(ValueName, DefaultValue);
        }
    }
}
