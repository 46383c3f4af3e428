namespace ZaltaLin.Service.Helper.Enums
{
    /// <summary>
    /// Sync flag written to the sync requests (FlagSyncDataAsync). Flags share one scale, but
    /// SynchronizationRequest.RequestStatus is a bit (1 = pending, a new request's default): a flag
    /// of 0 is stored as 0 and marks the request done; every other flag here is stored as 1.
    /// </summary>
    public enum SyncFlag
    {
        SyncSuccess = 2,
        FailedToSendToDataPortal = 3,
        SentToDataPortal = 4,
    }
}
