namespace ZaltaLin.Service.Helper.Enums
{
    /// <summary>
    /// Sync flag on the scale of SyncFlag.
    /// </summary>
    public enum SyncState
    {
        Failed = 3,
    }
}
