/*
 * Runs one downstream sync pass per scheduled Quartz fire, then prunes old log files. It loads the
 * general and downstream-sync configuration, attaches a DataReceiver to a DataPooling instance,
 * and awaits one fetch from the synchronization table. Any failure in that pass is logged and
 * swallowed. The log cleanup then runs regardless, and its own errors are ignored.
 */
using log4net;
using Quartz;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Jobs.DownstreamDirectConnection;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;

namespace ZaltaLin.RealtimeDownstreamWinService
{
    public class DownstreamJob : IJob
    {
        /// <summary>
        /// Read when the job object is constructed, so each new job instance picks up the
        /// configured directory.
        /// </summary>
        private string _logDirectory = ConfigurationManager.AppSettings["LogDirectory"].ToString();
        private static ILog _logger = LogManager.GetLogger("DownstreamJob");

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                var config = CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.GeneralConfig);
                var downstreamDataSyncConfigModel = CommonDataAccessHelper.GetConfig<DownstreamDataSyncConfigModel>(CustomConfigurationType.DownstreamDataSyncConfig);

                _logger?.Info($"Executing downstream job for site ID {config.SiteInformation.SiteId}...");

                DataPooling dataPooling = new DataPooling(config, downstreamDataSyncConfigModel);

                DataReceiver dataReceiver = new DataReceiver(config, downstreamDataSyncConfigModel);
                // The receiver is subscribed before the fetch is awaited, so it is attached for
                // the whole fetch.
                dataReceiver.Subscribe(dataPooling);

                await dataPooling.FetchDataFromSynchronizationTable(false);
            }
            catch (Exception e)
            {
                // Not rethrown, so the log cleanup below still runs and the job ends normally for
                // the scheduler.
                _logger.Error("Error on executing downstream job", e);
            }

            //delete old logs after 1 month
            try
            {
                string[] logFiles = Directory.GetFiles(_logDirectory);
                foreach (string logFile in logFiles)
                {
                    FileInfo info = new FileInfo(logFile);
                    // Uses creation time, not last write. For a run on 31 March, AddMonths(-1)
                    // clamps to the end of February, and anything created before that moment is
                    // deleted.
                    if (info.CreationTime < DateTime.Now.AddMonths(-1))
                    {
                        info.Delete();
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
