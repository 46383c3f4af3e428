/*
 * Holds process-wide mutable state that any code can read or change: error counters, a data-flow
 * switch and connection strings. It also holds fixed Windows service names. Everything is static,
 * so a single value of each exists per process.
 */
namespace ZaltaLin.Service.Helper.Constants
{
    public static class Globals
    {
        /// <summary>
        /// IsNewDataFlow is a public field rather than a property; it starts false and changes only
        /// when some code assigns it.
        /// </summary>
        public static bool IsNewDataFlow = false;

        /// <summary>
        /// The counters are plain static auto-properties starting at 0, and an increment is a
        /// separate read and write with no locking, so callers on several threads must coordinate
        /// their own updates.
        /// </summary>
        public static int ChargeErrorCounter { get; set; }

        public static int ResetErrorCounter { get; set; }

        public static int ImportErrorCounter { get; set; }

        public static int DataSyncDownstreamErrorCounter { get; set; }

        public static int DataSyncUpstreamErrorCounter { get; set; }

        public static int OnlineOrderCounter { get; set; }

        public static int MigrationErrorCounter { get; set; }
        
        public static int SaleUpstreamErrorCounter { get; set; }

        /// <summary>
        /// Service names are read-only getters over string literals, so unlike the counters they
        /// cannot be changed at run time.
        /// </summary>
        public static string ChargeWinServiceName { get { return "ZaltaLinChargeWinService"; } }

        public static string ResetWinServiceName { get { return "ZaltaLinResetWinService"; } }

        public static string ImportWinServiceName { get { return "ZaltaLinImportWinService"; } }

        public static string UpstreamDataSyncWinServiceName { get { return "ZaltaLinDataSyncUpstreamWinService"; } }

        public static string DownstreamDataSyncWinServiceName { get { return "ZaltaLinDataSyncDownstreamWinService"; } }

        public static string RealtimeDownstreamDataSyncWinServiceName { get { return "ZaltaLinRealtimeDownstreamWinService"; } }

        public static string ZaltaLinSaleUpstreamWinService { get { return "ZaltaLinSaleUpstreamWinService"; } }
        
        public static string DataSyncWinServiceName { get { return "DataSync"; } }

        public static string OnlineOrderWinServiceName { get { return "ZaltaLinOrdersWinService"; } }

        public static string MigrationWinServiceName { get { return "ZaltaLinMigrationWinService"; } }

        public static string ExecutableWinServiceName { get { return "ZaltaLinExecutableWinService"; } }

        public static string GenericReportingWinServiceName { get { return "ZaltaLinGenericReportingWinService"; } }

        public static string DigitalDisplayWinServiceName { get { return "ZaltaLinDigitalDisplayWinService"; } }

        public static string AutoMenuWinServiceName { get { return "ZaltaLinAutoMenuWinServiceWinService"; } }

        /// <summary>
        /// Both connection strings stay null until some code assigns them.
        /// </summary>
        public static string DownstreamDBConnectionString { get; set; }
        public static string MealPlanSettingsLocalDBConnectionString { get; set; }

        public static int DailyErrorCounter { get; set; }

        public static string DailyReportWinServiceName { get { return "ZaltaLinDailyReportWinService"; } }
    }
}
