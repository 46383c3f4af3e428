/*
 * Runs the charge report once per trigger, then prunes old log files. Both configurations are
 * loaded and passed to ChargeJobHelper for the report. Files in the configured log directory whose
 * creation time is over a month old are then deleted. A report failure is logged and does not stop
 * the cleanup, while any cleanup failure is swallowed.
 */
using log4net;
using Quartz;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;

namespace ZaltaLin.ChargeWinService
{
    public class ChargeJob : IJob
    {
        /// <summary>
        /// A missing LogDirectory key makes ToString throw on null while the job object is being
        /// built, outside both try blocks in Execute.
        /// </summary>
        private string _logDirectory = ConfigurationManager.AppSettings["LogDirectory"].ToString();

        private static readonly ILog _logger = LogManager.GetLogger("ChargeWinService");

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                // Both configurations are read again on every run, so edits to them take effect at
                // the next trigger without a restart.
                var generalCustomConfig = CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.General);

                var chargeConfig = CommonDataAccessHelper.GetConfig<ChargeReportCustomConfigModel>(CustomConfigurationType.Charge);

                await new ChargeJobHelper(generalCustomConfig, chargeConfig).TriggerChargeReportAsync(ignoreAlreadyPostedFlag: false);
            }
            catch (Exception err)
            {
                _logger.Error("Error on executing charge report", err);
            }

            // Delete old log (older than 1 month)
            try
            {
                var files = Directory.GetFiles(this._logDirectory);
                foreach (var file in files)
                {
                    var fileInfo = new FileInfo(file);
                    // The cutoff is recomputed for each file; a run on the 15th of a month removes
                    // files created before the 15th of the previous month.
                    if (fileInfo.CreationTime < DateTime.Now.AddMonths(-1))
                    {
                        fileInfo.Delete();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
