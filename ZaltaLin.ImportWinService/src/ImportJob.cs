/*
 * Runs the customer import each time the scheduler fires, then prunes old log files. The import
 * configuration is read from the database first. If the static CurrentlyProcessing flag shows an
 * earlier import still running, the method returns at once, which also skips the log cleanup.
 * Otherwise it awaits the import and then deletes files older than a month. Errors from the import
 * are logged, while errors from the cleanup are discarded.
 */
using System;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Quartz;
using log4net;
using System.Configuration;
using System.IO;
using ZaltaLin.Service.Helper;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Jobs.ImportService.Model;

namespace ZaltaLin.ImportWinService
{
    public class ImportJob : IJob
    {
        private static ILog _logger = LogManager.GetLogger("ImportJob");
        /// <summary>
        /// Read whenever an ImportJob instance is created, so a changed LogDirectory setting is
        /// picked up by later instances.
        /// </summary>
        private string _logDirectory = ConfigurationManager.AppSettings["LogDirectory"].ToString();
        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                GeneralCustomConfigurationModel genConfig = CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.GeneralConfig);
                CustomerImportConfigModel importConfig = CommonDataAccessHelper.GetConfig<CustomerImportConfigModel>(CustomConfigurationType.ImportConfig);

                // The flag is static, so it is shared across firings and stops overlapping
                // imports.
                if (ImportJobHelper.CurrentlyProcessing)
                {
                    _logger?.Info("Skip loop since service is on active process.");
                    return;
                }
                ImportJobHelper importJobHelper = new ImportJobHelper(genConfig, importConfig);
                await importJobHelper.TriggerCustomerImportJob();
                _logger?.Info($"Job triggerred @ {DateTime.Now}");
            }
            catch (Exception ex)
            {
                _logger.Error($"Error on executing reset", ex);
            }

            // Clean up log files - only delete files created more than a month in the past.
            try
            {
                var files = System.IO.Directory.GetFiles(_logDirectory);
                foreach (var file in files)
                {
                    var fi = new System.IO.FileInfo(file);
                    // AddMonths(-1) works by calendar, so a run on the 31st of a month compares
                    // against the last day of the previous, shorter month.
                    if (fi.CreationTime < DateTime.Now.AddMonths(-1))
                    {
                        fi.Delete();
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
