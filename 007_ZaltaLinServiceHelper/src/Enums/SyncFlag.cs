namespace ZaltaLin.Service.Helper.Enums
{
    /// <summary>
    /// Sync flag written to synced rows (FlagSyncDataAsync). Flags share one scale: 0 = not yet
    /// synced (picked up again), 1 = being synced, 2 = synced, 3 = failed, 4 = sent to the portal.
    /// </summary>
    public enum SyncFlag
    {
        SyncSuccess = 2,
        FailedToSendToDataPortal = 3,
        SentToDataPortal = 4,
    }
}
