namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// Log tables resent by the worker-service resync (DataSyncUpstreamJobHelper.TriggerUpstreamTask).
    /// </summary>
    public partial class DataSyncCustomConfigModel
    {
        public string LogDataTable { get; set; }
        public string LogDataTableBackup { get; set; }
    }
}
