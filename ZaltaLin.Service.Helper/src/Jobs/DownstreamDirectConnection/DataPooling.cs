using Dapper;
using log4net;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs.DownstreamDirectConnection
{
    /// <summary>
    /// Reads the pending SynchronizationRequest rows of this site from the source database (the
    /// SIC database, see SourceConnection; BaseDataProcessor reads the rows there too) and hands
    /// them to the subscribed DataReceiver.
    /// </summary>
    public class DataPooling
    {
        public event EventHandler<IList<SynchronisationRequestModel>> OnDataFetched;
        private static readonly ILog _logger = LogManager.GetLogger(nameof(DataPooling));
        private static object _locker = new object();

        public GeneralCustomConfigurationModel GeneralConfig { get; private set; }

        public DownstreamDataSyncConfigModel DownstreamDataSyncConfig { get; private set; }

        public DataPooling(GeneralCustomConfigurationModel generalConfig, DownstreamDataSyncConfigModel downstreamDataSyncConfig)
        {
            this.GeneralConfig = generalConfig;
            this.DownstreamDataSyncConfig = downstreamDataSyncConfig;
        }

        public async Task<IList<SynchronisationRequestModel>> FetchDataFromSynchronizationTable(bool tryFetch = false)
        {
            var dataToReturn = new List<SynchronisationRequestModel>();
            lock (_locker)
            {
                // The previous batch is still being processed.
                if (BaseDataProcessor.DataForProcessingCount > 0)
                {
                    return dataToReturn;
                }
            }

            try
            {
                using (var conn = new SqlConnection(SourceConnection(GeneralConfig)))
                {
                    conn.Open();
                    var rows = await conn.QueryAsync<SynchronisationRequestModel>("SELECT * FROM SynchronizationRequest WHERE IsSync = 0 ORDER BY ID");
                    // SiteId is compared as text, as SyncInitiator compares it.
                    dataToReturn = rows.Where(x => GeneralConfig.SiteInformation.SiteId.Equals(x.SIC_SiteID.ToString())).ToList();
                }
                _logger?.Info($"Data found {dataToReturn.Count}. Execution time of {DateTime.Now}");

                if (!tryFetch)
                {
                    OnDataFetched?.Invoke(this, dataToReturn);
                }
                return dataToReturn;
            }
            catch (Exception ex)
            {
                _logger?.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// The SIC database: the general config's sicConnectionDb, else built from the SIC Connection screen's
        /// encrypted SiccSetting as ImportJobHelper and ResetJobHelper build it, else Globals.DownstreamDBConnectionString.
        /// </summary>
        internal static string SourceConnection(GeneralCustomConfigurationModel generalConfig)
        {
            var config = generalConfig != null && string.IsNullOrEmpty(generalConfig.sicConnectionDb) ? CommonDataAccessHelper.GetConfig(CustomConfigurationType.SiccSetting) : null;
            if (!string.IsNullOrEmpty(config))
            {
                var settings = JsonConvert.DeserializeObject<DataMigrationSettings>(JsonEncryption.Decrypt(config)).DatabaseSettings;
                generalConfig.sicConnectionDb = $"Data Source={settings.Server};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password};Persist Security Info=False;MultipleActiveResultSets=True";
            }
            return !string.IsNullOrEmpty(generalConfig?.sicConnectionDb) ? generalConfig.sicConnectionDb : Globals.DownstreamDBConnectionString;
        }
    }
}
