namespace PriviTro
{
    /// <summary>
    /// PBX server versions from which on a feature is there, compared with
    /// VelvodexWareVersion.IpPbxServerVersion.
    /// </summary>
    public static class ProductVersion
    {
        /// <summary>
        /// The first version that keeps presence data (login time, free status and appointment
        /// texts, read through Version8Wrapper).
        /// </summary>
        public const VelvodexVersion US45 = VelvodexVersion.Version8;
    }
}
