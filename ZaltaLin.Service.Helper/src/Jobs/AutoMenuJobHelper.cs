/*
 * Runs auto-menu SQL script jobs. The jobs are either the single job passed in for a manual run or
 * every scheduled AutoMenu job loaded through CommonDataAccessHelper. For each job whose
 * NextRunDate has arrived, ExecuteScript fills the job's script file with the start date, end date
 * and site ID, then runs it against each database named in the "Sites" app setting. Scheduled runs
 * mark the job as processing, then as done, then move its NextRunDate forward one day. Manual runs
 * skip all three updates. The caller gets a map of script file to status, or null if anything
 * outside script execution throws.
 */
using Dapper;
using log4net;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs
{
    public class AutoMenuJobHelper : DBFactoryBase
    {
        private GeneralCustomConfigurationModel _generalConfig;
        private ILog _logger;
        private bool _manualRun;
        private ExecutableJobModel _manualJob;

        public AutoMenuJobHelper(
            GeneralCustomConfigurationModel generalConfig, ILog logger, ExecutableJobModel manualJob = null,
            bool manualRun = false)
        {
            _generalConfig = generalConfig;
            _logger = logger;
            _manualRun = manualRun;
            _manualJob = manualJob;
        }

        /// <summary>
        /// Returns one "Succeeded" entry per due job, keyed by Filename. A second job with the same
        /// Filename makes Add throw, and the catch turns the whole result into null.
        /// </summary>
        public async Task<Dictionary<string, string>> AutoMenuJobAsync(string start, string end)
        {
            var result = new Dictionary<string, string>();
            var autoMenuJobs = new List<ExecutableJobModel>();
            try
            {
                if (_manualRun)
                {
                    autoMenuJobs.Add(_manualJob);
                }
                else
                {
                    // Task.Run moves the synchronous GetScheduledJobs call off the awaiting
                    // caller's thread.
                    autoMenuJobs = await Task.Run(() =>
                         CommonDataAccessHelper.GetScheduledJobs(JobType.AutoMenu.ToString(), true));
                }

                foreach (var job in autoMenuJobs)
                {
                    // The check also applies to a manual job, so a manual job with a future
                    // NextRunDate is skipped and never appears in the result.
                    if (job.NextRunDate <= DateTime.Now)
                    {
                        if (!_manualRun)
                        {
                            CommonDataAccessHelper.UpdateTaskAsCurrentlyProcessing(job.Id);
                        }
                        
                        // ExecuteScript catches its own exceptions and reports them through
                        // InsertFailedJob. The steps below and the "Succeeded" entry therefore run
                        // even when a site's script threw.
                        await ExecuteScript(job, start, end);

                        if (!_manualRun)
                        {
                            CommonDataAccessHelper.UpdateTaskAsDoneProcessing(job.Id);
                            // The new date is the stored NextRunDate plus one day, not now plus
                            // one day. A job due Monday 02:00 that runs on Wednesday gets Tuesday
                            // 02:00, which is already due on the next call.
                            CommonDataAccessHelper.UpdateTaskNextRunDate(job.Id, job.NextRunDate.AddDays(1));
                        }
                        
                        result.Add(job.Filename, "Succeeded");
                    }
                }

                return result;
            }
            catch (Exception err)
            {
                // Entries added for jobs that finished before the exception are discarded along
                // with the dictionary.
                result = null;
                _logger?.Error(err);
            }

            return result;
        }

        private void LogMessage(string message)
        {
            _logger?.Info(message);
        }

        private async Task ExecuteScript(ExecutableJobModel job, string start, string end)
        {
            try
            {
                // Each comma-separated entry serves as both the <<SiteID>> value and the database
                // name passed to SqlDbConnection. Split does not trim, so spaces after commas stay
                // in the name.
                var sites = System.Configuration.ConfigurationManager.AppSettings["Sites"].Split(',').ToList();
                foreach (var site in sites)
                {
                    string script = string.Empty;
                    // The script file is reread for every site, so each site's placeholders are
                    // replaced in a fresh copy of the template text.
                    script = FileHelper.Read(job.Filename).Replace("<<StartDate>>", start).Replace("<<EndDate>>", end).Replace("<<SiteID>>", site);
                    await DbExecuteNonQueryAsync<bool>(script, site);
                    LogMessage(string.Format("Executed {0} at {1}", job.Filename, DateTime.Now));
                }
            }
            catch (Exception err)
            {
                _logger?.Error(err);

                // The catch sits outside the site loop, so a failure at one site skips every site
                // after it in the list.
                CommonDataAccessHelper.InsertFailedJob(new FailedJobModel
                {
                    JobType = JobType.AutoMenu,
                    JobId = job.Id,
                    RunDate = job.NextRunDate,
                    Created = DateTime.Now,
                    Exception = "Failed to execute " + job.Filename + " cause of " + err.Message
                });
            }
        }
        public override async Task<int> DbExecuteNonQueryAsync<T>(string sql, string dbName = "")
        {
            using (IDbConnection dbCon = SqlDbConnection(dbName))
            {
                dbCon.Open();
                // The timeout is 18000 seconds (five hours), which allows long-running scripts.
                // The result is the affected row count that Dapper's ExecuteAsync reports.
                return await dbCon.ExecuteAsync(sql, commandTimeout: 18000);
            }
        }
    }
}
