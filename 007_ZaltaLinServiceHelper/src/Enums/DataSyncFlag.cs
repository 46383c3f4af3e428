namespace ZaltaLin.Service.Helper.Enums
{
    /// <summary>
    /// Sync flag of sale rows, on the scale of SyncFlag. Synced is 0: after a failed post the rows
    /// are set back to it so that a later run sends them again.
    /// </summary>
    public enum DataSyncFlag
    {
        Synced = 0,
        Final = 2,
        Failed = 3,
    }
}
