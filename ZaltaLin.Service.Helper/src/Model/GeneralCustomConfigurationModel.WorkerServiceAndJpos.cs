namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// Settings used only by the worker-service sync (DataSyncUpstreamJobHelper.TriggerUpstreamTask) and
    /// the JPOS sync (SaleUpstreamSyncJobHelper.Jpos).
    /// </summary>
    public partial class GeneralCustomConfigurationModel
    {
        public string JwtToken { get; set; }
        public bool LapTopMode { get; set; }
        public string PrimaryConfigServiceUrl { get; set; }
        public JPOSServicesModel JPOSServices { get; set; }
    }
}
