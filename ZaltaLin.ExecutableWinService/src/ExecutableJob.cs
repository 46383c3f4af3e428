/*
 * Runs one scheduled pass that loads configuration, hands the general settings to
 * ExecutableJobHelper, then deletes old files from the configured log directory. The two steps sit
 * in separate try blocks, so a failed job still lets the cleanup run, and cleanup errors are
 * dropped without logging.
 */
using Quartz;
using System;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;

namespace ZaltaLin.ExecutableWinService
{
    public class ExecutableJob : IJob
    {
        private static log4net.ILog _logger = log4net.LogManager.GetLogger("ExecutableJobLogger");
        /// <summary>
        /// Read when the job object is built, so a missing LogDirectory key makes ToString throw
        /// before Execute runs.
        /// </summary>
        private string _logDirectory = ConfigurationManager.AppSettings["LogDirectory"].ToString();

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                var config = CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.GeneralConfiguration);
                CommonDataAccessHelper.GetConfig<ExecutableCustomConfig>(CustomConfigurationType.ExecutableConfigs);

                ExecutableJobHelper executableJob = new ExecutableJobHelper(config, _logger, null, false);
                await executableJob.ExecuteJobAsync();
            }
            catch (Exception ex)
            {
                _logger.Error("Error on executing job", ex);
            }
            try
            {
                var files = Directory.GetFiles(_logDirectory);

                foreach (var file in files)
                {
                    var fileInfo = new FileInfo(file);
                    // AddMonths clamps to the last valid day, so the cutoff is one calendar month
                    // back rather than a fixed thirty days.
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
