namespace ZaltaLin.Service.Helper.Enums
{
    /// <summary>
    /// Sync flag of sale requests, on the scale of SyncFlag. Synced (0) marks the requests of a
    /// posted batch done; Final and Failed are stored as 1 in the bit, so a request stays pending.
    /// </summary>
    public enum DataSyncFlag
    {
        Synced = 0,
        Final = 2,
        Failed = 3,
    }
}
