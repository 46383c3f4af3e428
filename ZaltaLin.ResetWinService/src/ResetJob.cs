/*
 * Quartz job that runs one reset pass, then prunes old log files. Each run loads the general and
 * customer-reset configurations, builds a ResetJobHelper around them and the shared logger, and
 * picks the dynamic or customer reset path from the static EnableDynamicReset flag, which Service
 * sets before scheduling. A failed reset is logged and does not stop the cleanup that follows.
 */
using log4net;
using Quartz;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;

namespace ZaltaLin.ResetWinService
{
    public class ResetJob : IJob
    {
        /// <summary>
        /// A missing LogDirectory setting makes ToString throw while the instance is being created,
        /// before Execute runs.
        /// </summary>
        private string _logDirectory = ConfigurationManager.AppSettings["LogDirectory"].ToString();
        private static ILog _logger = LogManager.GetLogger("CustomerResetLogger");
        /// <summary>
        /// Static so the value Service.OnStart reads from config is seen by every job instance
        /// Quartz creates.
        /// </summary>
        public static bool EnableDynamicReset = false;

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                var configObj = CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.General);
                var crConfig = CommonDataAccessHelper.GetConfig<CustomerResetCustomConfigModel>(CustomConfigurationType.CustomerReset);
                var resetJobHelper = new ResetJobHelper(configObj, crConfig, _logger);
                if(EnableDynamicReset)
                {
                    _logger?.Info("Dynamic reset is enabled.");
                    // Only the dynamic path is awaited; TriggerCustomerResetJob is called
                    // synchronously.
                    await resetJobHelper.TriggerDynamicResetJob();
                }
                else
                {
                    _logger?.Info("Dynamic reset is disabled.");
                    resetJobHelper.TriggerCustomerResetJob();
                }

            }
            catch (Exception ex)
            {
                _logger.Error($"Error on executing customer reset", ex);
            }

            
            // Runs whatever the reset outcome. It deletes files whose creation time is more than
            // one calendar month before now. For example, a file created 32 days ago is removed
            // and one created 20 days ago is kept. Any exception here is caught with no logging.
            try
            {
                foreach (var file in Directory.GetFiles(_logDirectory))
                {
                    var objFile = new FileInfo(file);
                    if (objFile.CreationTime < DateTime.Now.AddMonths(-1))
                    {
                        objFile.Delete();
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
