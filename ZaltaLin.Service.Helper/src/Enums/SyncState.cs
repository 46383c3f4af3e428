namespace ZaltaLin.Service.Helper.Enums
{
    /// <summary>
    /// Sync flag on the scale of SyncFlag; stored as 1 in the RequestStatus bit.
    /// </summary>
    public enum SyncState
    {
        Failed = 3,
    }
}
