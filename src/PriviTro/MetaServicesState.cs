namespace PriviTro {
    /// <summary>
    /// Describes the current state of VelvodexMetaServices service.
    /// </summary>
    public enum MetaServicesState {
        
        /// <summary>
        /// The service isn't installed on this computer
        /// </summary>
        NotInstalled,

        /// <summary>
        /// Removed in Cti2017. Will never happen
        /// </summary>
        Deactivated,

        /// <summary>
        /// The service is stopped and therefore not available.
        /// </summary>
        Stopped,

        /// <summary>
        /// The service is pending -> not available.
        /// </summary>
        NotReady,

        /// <summary>
        /// Running and a version smaller than 4.0.59200.xxx
        /// </summary>
        RunningSmaller4,

        /// <summary>
        /// Running and a version equal or higher than 4.0.59200.xxx
        /// </summary>
        RunningHigher4
    }
}
