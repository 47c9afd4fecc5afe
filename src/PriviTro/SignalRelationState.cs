namespace PriviTro
{
    /// <summary>
    /// Whether a user's signal relation to the QueueController user is set in the PBX
    /// (CDSInfo.CheckUserSignalRelations).
    /// </summary>
    public enum SignalRelationState
    {
        NotSet,
        NotInitialized,
        Set
    }
}
