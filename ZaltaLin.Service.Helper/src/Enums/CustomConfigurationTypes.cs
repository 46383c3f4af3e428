/*
 * Numbers the kinds of stored configuration and the directions a data sync can run.
 */
namespace ZaltaLin.Service.Helper.Enums
{
    /// <summary>
    /// Because aliases share values, parsing an alias name yields the main member, and ToString on
    /// such a value may return any of the names sharing it, so compare values, not names.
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
        GeneralConfiguration = General,
        GeneralPOSVendor = General,
        GeneralConfig = General,
        GeneralSiteInfo = General,
        GeneralSettings = General,
        GENERAL_Settings = General,
        Charge = ChargeReport,
        ChargeReports = ChargeReport,
        Reset = CustomerReset,
        ImportConfig = CustomerImport,
        DataSyncSettings = DataSyncing,
        OnlineOrder = OnlineOrdering,
        DataSyncConfiguration = DownstreamDataSync,
        DownstreamDataSyncConfig = DownstreamDataSync,
        ExecutableConfigs = Executables,
        SaleUpstreamSyncJob = SaleUpstream,
        SCHEMA_Settings = DBSchema,
    }
    /// <summary>
    /// Starts at 1, so a default DataSyncDirection value of 0 matches no member.
    /// </summary>
    public enum DataSyncDirection
    {
        UpStream = 1,
        DownStream = 2,
        Migration = 3,
    }
}
