namespace ZaltaLin.Service.Helper.Common
{
    public static class CommonEnum
    {
        /// <summary>
        /// Sync flag on the scale of Enums.SyncFlag; each is stored as 1 in the RequestStatus bit.
        /// </summary>
        public enum SyncStatus
        {
            Sync = 1,
            Synced = 2,
            Failed = 3,
        }
    }
}
