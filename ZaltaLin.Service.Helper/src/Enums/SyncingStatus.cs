namespace ZaltaLin.Service.Helper.Enums
{
    /// <summary>
    /// Sync flag on the scale of SyncFlag; each is stored as 1 in the RequestStatus bit.
    /// </summary>
    public enum SyncingStatus
    {
        Executing = 1,
        Failed = 3,
    }
}
