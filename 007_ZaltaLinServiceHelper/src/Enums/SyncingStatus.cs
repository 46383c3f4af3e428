namespace ZaltaLin.Service.Helper.Enums
{
    /// <summary>
    /// Sync flag on the scale of SyncFlag.
    /// </summary>
    public enum SyncingStatus
    {
        Executing = 1,
        Failed = 3,
    }
}
