/*
 * Applies downstream changes one request at a time, and uses
 * BaseDataProcessor.DataForProcessingCount to tell DataPooling whether a batch is still running.
 * Subscribe connects QueueDataForProcessing to DataPooling.OnDataFetched, so it must be called
 * before a fetch raises that event. The handler first sets the shared counter to the batch size,
 * which makes DataPooling return an empty list while the counter is above zero. It then lowers the
 * counter by one after each request, whatever the outcome. Each request picks a processor by table
 * name and runs a delete or an upsert against the local database. Its outcome is then written back
 * to the SynchronizationRequest row in the source database.
 */
using Dapper;
using log4net;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.MealPlanSettings;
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
    /// Applies each request fetched by DataPooling to the local database and marks it synced in the
    /// source; a request that cannot be applied has its ErrorCount raised and stays pending.
    /// </summary>
    public class DataReceiver
    {
        /// <summary>
        /// Compared without regard to case, so a request naming "sic_mealplaninformation" also goes
        /// to MealPlanDataProcessor.
        /// </summary>
        private const string MealPlanTableName = "SIC_MealPlanInformation";
        private static readonly ILog _logger = LogManager.GetLogger(nameof(DataReceiver));
        /// <summary>
        /// Static, so one lock serialises the counter decrements of every DataReceiver instance.
        /// </summary>
        private static object _locker = new object();

        public GeneralCustomConfigurationModel GeneralConfig { get; private set; }

        public DownstreamDataSyncConfigModel DownstreamDataSyncConfig { get; private set; }

        public DataReceiver(GeneralCustomConfigurationModel generalConfig, DownstreamDataSyncConfigModel downstreamDataSyncConfig)
        {
            this.GeneralConfig = generalConfig;
            this.DownstreamDataSyncConfig = downstreamDataSyncConfig;
        }

        /// <summary>
        /// Subscribe to event raised by DataPooling
        /// </summary>
        public void Subscribe(DataPooling dataPooling)
        {
            // Each call adds one more handler, so subscribing the same receiver twice would apply
            // every fetched batch twice.
            dataPooling.OnDataFetched += QueueDataForProcessing;
        }

        /// <summary>
        /// Requests run one after another in list order, which is the ID order of DataPooling's
        /// query; each await finishes before the next request starts.
        /// </summary>
        private async void QueueDataForProcessing(object sender, IList<SynchronisationRequestModel> e)
        {
            // System Monitoring
            BaseDataProcessor.DataForProcessingCount = e?.Count() ?? 0;

            foreach (var request in e)
            {
                try
                {
                    // Meal plan rows go to the meal plan settings database when
                    // Globals.MealPlanSettingsLocalDBConnectionString is set, else to the common
                    // local database like every other table.
                    BaseDataProcessor processor = request.TableName.Equals(MealPlanTableName, StringComparison.OrdinalIgnoreCase)
                        ? new MealPlanDataProcessor(request, GeneralConfig, DownstreamDataSyncConfig, Globals.MealPlanSettingsLocalDBConnectionString ?? CommonDataAccessHelper.DatabaseConnectionString)
                        : new BaseDataProcessor(request, GeneralConfig, DownstreamDataSyncConfig, CommonDataAccessHelper.DatabaseConnectionString);

                    // Only the exact text "DELETE" deletes; any other Activity, including null or
                    // "delete", runs the upsert.
                    var result = request.Activity == "DELETE" ? await processor.DeleteAsync() : await processor.UpsertDataAsync();

                    // On success IsSync becomes 1, so the next fetch (IsSync = 0) skips the row.
                    // On failure the row stays pending and is retried at every fetch, with
                    // ErrorCount rising by one each time, for example 0, 1, 2.
                    var sql = result ? "UPDATE SynchronizationRequest SET IsSync = 1 WHERE ID = @ID"
                                     : "UPDATE SynchronizationRequest SET ErrorCount = ErrorCount + 1 WHERE ID = @ID";
                    // Status goes to the source database that DataPooling read from, not to the
                    // local database the processor wrote to.
                    using (var conn = new SqlConnection(DataPooling.SourceConnection(GeneralConfig)))
                    {
                        conn.Open();
                        await conn.ExecuteAsync(sql, new { request.ID });
                    }
                    if (!result)
                    {
                        _logger?.Error($"Failed to apply {request.Activity} of {request.TableName} ({request.PrimaryIDInt?.ToString() ?? request.PrimaryIDGuid.ToString()}), request {request.ID}");
                    }
                }
                catch (Exception ex)
                {
                    // An exception from the processor or from the status update leaves IsSync and
                    // ErrorCount unchanged, so the request is fetched again as it was.
                    _logger?.Error(ex);
                }
                finally
                {
                    // System Monitoring
                    lock (_locker)
                    {
                        // Runs in finally so the counter still reaches zero after failures; for a
                        // batch of 3 it goes 3, 2, 1, 0, and DataPooling can fetch again.
                        BaseDataProcessor.DataForProcessingCount--;
                    }
                }
            }
        }
    }
}
