namespace ZaltaLin.Service.Helper.Enums
{
    /// <summary>
    /// Stored numbers start at 1 and are persisted, so existing values must not be renumbered.
    /// </summary>
    public enum CustomConfigurationType
    {
        General = 1,
        ChargeReport = 2,
        CustomerReset = 3,
        CustomerImport = 4,
        DataSyncing= 5,
        DataMigration =6,
        OnlineOrdering =7,
        DownstreamDataSync = 8,
        Executables=9,
        GenericReporting=10,
        DigitalDisplay = 11,
        SicNewdataflow =12,
        AutoMenu = 13,
        SaleUpstream = 14,
        SiccSetting = 15,
        DailyReport = 16,
        DBSchema = 17,
        // Other names the screens and services use for the same stored configs.
        GeneralConfiguration = 1,
        GeneralPOSVendor = 1,
        GeneralConfig = 1,
        GeneralSiteInfo = 1,
        GeneralSettings = 1,
        GENERAL_Settings = 1,
        Charge = 2,
        ChargeReports = 2,
        Reset = 3,
        ImportConfig = 4,
        DataSyncSettings = 5,
        OnlineOrder = 7,
        DataSyncConfiguration = 8,
        DownstreamDataSyncConfig = 8,
        ExecutableConfigs = 9,
        SaleUpstreamSyncJob = 14,
        SCHEMA_Settings = 17,
    }
    /// <summary>
    /// SynchronizationLog.Direction defaults to 0, which is not a member of this enum.
    /// </summary>
    public enum DataSyncDirection
    {
        UpStream = 1,
        DownStream = 2,
        Migration = 3,
    }
}
