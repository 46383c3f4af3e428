using System.ComponentModel;

namespace ZaltaLin.Service.Helper.Enums
{
    /// <summary>
    /// This numbering differs from CustomConfigurationType for the same concepts, e.g.
    /// CustomerImport is 3 here and 4 there, so values must not be cast between the two enums.
    /// </summary>
    public enum JobType
    {
        /// <summary>
        /// Description text is display text and may be read by name-based lookups, so its spelling
        /// is kept exactly as written.
        /// </summary>
        [Description("Charge Report")]
        ChargeReport = 1,
        [Description("Customer Reset")]
        CustomerReset = 2,
        [Description("Customer Import")]
        CustomerImport = 3,
        [Description("Upstream Data Syning")]
        DataSyncing = 4,
        [Description("Online Ordering")]
        OnlineOrdering = 5,
        [Description("Backgroundproccess")]
        Backgroundproccess = 6,
        [Description("Downstream Data Syning")]
        DownstreamDataSync = 7,
        [Description("Executable")]
        Executable = 8,
        [Description("PCCOperation")]
        PCC = 9,
        [Description("Generic_reporting")]
        GenericReporting = 10,
        [Description("Deletelogs")]
        Deletelogs = 11,
        [Description("SIC New Data Flow")]
        SicNewdataflow = 12,
        [Description("AutoMenu")]
        AutoMenu = 13,
        [Description("Sale Upstream")]
        SaleUpstream = 14,
        [Description("Sync Schema")]
        SchemaUpdate = 15,
    }
}
