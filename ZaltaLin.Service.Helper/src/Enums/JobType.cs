using System.ComponentModel;

namespace ZaltaLin.Service.Helper.Enums
{
    /// <summary>
    /// Names after a member (Charge = ChargeReport, ...) are the other names the screens and
    /// services use for the same job kind; they share its number. Rows are stored under the member
    /// that carries the Description (CommonDataAccessHelper.TaskName), whatever name the caller used.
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
        Charge = ChargeReport,
        ChargeJob = ChargeReport,
        [Description("Customer Reset")]
        CustomerReset = 2,
        Reset = CustomerReset,
        ResetAccountJob = CustomerReset,
        [Description("Customer Import")]
        CustomerImport = 3,
        Import = CustomerImport,
        ImportJob = CustomerImport,
        [Description("Upstream Data Syning")]
        DataSyncing = 4,
        DataSync = DataSyncing,
        DataPortalDataSync = DataSyncing,
        [Description("Online Ordering")]
        OnlineOrdering = 5,
        [Description("Backgroundproccess")]
        Backgroundproccess = 6,
        [Description("Downstream Data Syning")]
        DownstreamDataSync = 7,
        Downstream = DownstreamDataSync,
        DownstreamSync = DownstreamDataSync,
        DownstreamJob = DownstreamDataSync,
        [Description("Executable")]
        Executable = 8,
        ExecutableJob = Executable,
        [Description("PCCOperation")]
        PCC = 9,
        [Description("Generic_reporting")]
        GenericReporting = 10,
        GenericReport = GenericReporting,
        [Description("Deletelogs")]
        Deletelogs = 11,
        [Description("SIC New Data Flow")]
        SicNewdataflow = 12,
        DataPortal = SicNewdataflow,
        [Description("AutoMenu")]
        AutoMenu = 13,
        AutomenuJob = AutoMenu,
        [Description("Sale Upstream")]
        SaleUpstream = 14,
        [Description("Sync Schema")]
        SchemaUpdate = 15,
        DBSCHEMA = SchemaUpdate,
    }
}
