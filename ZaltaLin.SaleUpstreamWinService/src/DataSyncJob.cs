/*
 * Runs one sale data sync pass each time the scheduler fires it. It loads the general vendor
 * configuration and the sale upstream sync configuration, hands both with the shared logger to the
 * sync helper, logs the trigger time and site, then awaits the sync.
 */
namespace ZaltaLin.SaleUpstreamWinService
{
    using Quartz;
    using ZaltaLin.Service.Helper.Enums;
    using ZaltaLin.Service.Helper.Jobs;
    using ZaltaLin.Service.Helper.Model;
    using ZaltaLin.Service.Helper.Utilities;
    using log4net;
    using System;
    using System.Threading.Tasks;


    /// <summary>
    /// handle transaction data sync
    /// </summary>
    public class DataSyncJob : IJob
    {
        /// <summary>
        /// Static, and under the same logger name the service uses, so all runs write to one log.
        /// </summary>
        private static ILog _logger = LogManager.GetLogger("SaleUpstreamLogger");

        /// <summary>
        /// Execute the job
        /// </summary>
        /// <param name="context">IJobExecutionContext</param>
        /// <returns>task</returns>
        public async Task Execute(IJobExecutionContext context)
        {
            // Every exception is logged and swallowed, so the task handed back to the scheduler
            // never faults.
            try
            {
                var customConfiguration = CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.GeneralPOSVendor);
                

                var saleUpstreamSyncConfigModel = CommonDataAccessHelper.GetConfig<SaleUpstreamSyncConfigModel>(CustomConfigurationType.SaleUpstreamSyncJob);

                var dataSyncJobHelper = new SaleUpstreamSyncJobHelper(customConfiguration, saleUpstreamSyncConfigModel, _logger, false, null, false);

                _logger.Info(string.Format("Trigger job at {0}", DateTime.Now));
                // The null-conditional chain lets this line log even when the configuration or its
                // site data is missing.
                _logger.Info("SiteID is " + customConfiguration?.SiteInformation?.SiteId);
                await dataSyncJobHelper.TriggerSaleDataSyncing();
            }
            catch (Exception ex)
            {
                _logger.Error("Error on executing data sync job", ex);
            }
        }
    }
}
