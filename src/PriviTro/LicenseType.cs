namespace PriviTro {
    /// <summary>
    /// Values carry no explicit numbers, so their order fixes the stored integer; insert new
    /// members only at the end. Valid stands for the Enterprise license per its summary; the
    /// invalid states come first.
    /// </summary>
    public enum LicenseType {
    /// <summary>
        /// Lizenz ist ungültig.
        /// </summary>
        Invalid,
        /// <summary>
        /// Die Lizenz ist für die aktuelle Serverversion nicht geeignet.
        /// </summary>
        WrongVersion,
        /// <summary>
        /// Die VolumeID des Produktes entspricht nicht der VolumeID, die im Produktschlüssel angegeben ist.
        /// </summary>
        InvalidVolumeId,
        /// <summary>
        /// Die Lizenz ist abgelaufen.
        /// </summary>
        Expired,
        /// <summary>
        /// Standard Lizenz.
        /// </summary>
        Standard,
        /// <summary>
        /// Professional Lizenz.
        /// </summary>
        Professional,
        /// <summary>
        /// Call Center Lizenz.
        /// </summary>
        CallCenter,
        /// <summary>
        /// Enterprise Lizenz.
        /// </summary>
        Valid,
        /// <summary>
        /// Cloud Edition
        /// </summary>
        Cloud,
        /// <summary>
        /// Evaluation
        /// </summary>
        Evaluation,
        /// <summary>
        /// The evaluation period is over and could not be started again.
        /// </summary>
        ExpirationExceeded
    }
}
