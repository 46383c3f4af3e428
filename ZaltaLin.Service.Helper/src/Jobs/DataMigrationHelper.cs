/*
 * Moves the data of configured sync jobs to a destination in one of two ways: it posts pages of
 * rows as JSON to a migration web API, or it bulk-copies whole tables into a SQL Server database.
 * Each public entry point builds its job list the same way. It uses the single manual job when the
 * helper was built for a manual run, and otherwise the jobs returned by
 * CommonDataAccessHelper.GetDataSyncJobs(true). Jobs run one at a time in list order, and each
 * result is keyed by the job's file name without ".sql". The first exception is rethrown, so later
 * jobs do not run. The API senders record each accepted page in migration history and each
 * rejected page as a failed job, all stamped with one timestamp taken when the run starts.
 */
#region DataMigration Using Dapper
using Newtonsoft.Json;
using log4net;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Extensions.DependencyInjection;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs
{
    public partial class DataMigrationHelper
    {
        #region Class Level Properties
        /// <summary>
        /// Optional log4net logger. Every use is guarded by a null check, so a null logger only
        /// turns logging off.
        /// </summary>
        private ILog _logger;
        /// <summary>
        /// When true, the public runs process only _manualJob and skip the scheduled job list. A
        /// null _manualJob is still added as the only entry and then fails on its Filename.
        /// </summary>
        private Boolean _manualRun;
        private DataSyncModel _manualJob;
        /// <summary>
        /// Supplies the destination server, database and credentials for the bulk-copy path.
        /// </summary>
        private DataMigrationSettings _dataMigrationSettings;
        /// <summary>
        /// Holds the migration API account (base URLs and key) and the source database login used
        /// to script missing tables.
        /// </summary>
        public GeneralCustomConfigurationModel _generalConfig { get; private set; }
        public DataSyncCustomConfigModel _dataSyncConfig { get; private set; }
        /// <summary>
        /// Starting page, 1 by default, stored as given with no range check.
        /// </summary>
        private int _pageNumberStarting = 1;


        /// <summary>
        /// Optional date bounds. Each is either empty or normalized to a sortable text form with
        /// millisecond precision.
        /// </summary>
        private string _startdate = string.Empty;
        private string _enddate = string.Empty;

        #endregion

        /// <summary>
        /// Only stores its arguments, except the two date strings. A null or empty date leaves its
        /// field empty. Any other value is parsed with Convert.ToDateTime under the current culture
        /// and rewritten as yyyy-MM-dd HH:mm:ss.fff, so an unparseable date throws FormatException
        /// here.
        /// </summary>
        public DataMigrationHelper(DataMigrationSettings dataMigrationSettings, GeneralCustomConfigurationModel generalConfig, DataSyncCustomConfigModel dataSyncConfig, ILog logger, Boolean manualRun = false, DataSyncModel manualJob = null, int pageNumberStarting = 1, string startdate = "", string enddate = "")
        {
            _generalConfig = generalConfig;
            _dataSyncConfig = dataSyncConfig;
            _logger = logger;
            _manualRun = manualRun;
            _manualJob = manualJob;
            _dataMigrationSettings = dataMigrationSettings;
            _pageNumberStarting = pageNumberStarting;

            _startdate = string.IsNullOrEmpty(startdate) ? string.Empty : Convert.ToDateTime(startdate).ToString("yyyy-MM-dd HH:mm:ss.fff");
            _enddate = string.IsNullOrEmpty(enddate) ? string.Empty : Convert.ToDateTime(enddate).ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        /// <summary>
        /// Runs each job through ProcessMigration and returns the migrated count per table name. A
        /// null or empty job list yields an empty dictionary.
        /// </summary>
        public async Task<Dictionary<string, int>> PerformDataMigrationUsingDapperAsync()
        {
            var result = new Dictionary<string, int>();

            List<DataSyncModel> DataSyncJobs = new List<DataSyncModel>();
            // One timestamp serves the whole run, so every history and failed-job row from this
            // call shares the same run date.
            DateTime syncDateRange = DateTime.Now;

            if (_manualRun)
            {
                DataSyncJobs.Add(_manualJob);
            }
            else
            {
                // Scheduled path. A null return passes the check below and produces an empty
                // result.
                DataSyncJobs = CommonDataAccessHelper.GetDataSyncJobs(true);
            }

            if (DataSyncJobs != null && DataSyncJobs.Count > 0)
            {
                foreach (var job in DataSyncJobs)
                {
                    // Replace strips every ".sql" occurrence, so Orders.sql becomes Orders. Two
                    // jobs that reduce to the same name make result.Add throw ArgumentException on
                    // the second.
                    var tableName = job.Filename.Replace(".sql", "");
                    try
                    {
                        // Awaited one job at a time, so jobs never overlap and run in list order.
                        var migratedRecord = await ProcessMigration(job, syncDateRange);
                        result.Add(tableName, migratedRecord);
                    }
                    catch (Exception ex)
                    {
                        if (_logger != null)
                        {
                            _logger.Error("Error syncing data of " + tableName, ex);
                        }
                        // Rethrowing ends the loop: jobs after the failing one are skipped, and
                        // the caller gets the exception instead of the partial dictionary.
                        throw ex;
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Uses the same job selection and loop as PerformDataMigrationUsingDapperAsync, but passes
        /// each job and the run timestamp to SyncDataGenericbyFile.
        /// </summary>
        public async Task<Dictionary<string, int>> FilePerformDataMigrationUsingDapperAsync()
        {
            var result = new Dictionary<string, int>();

            List<DataSyncModel> DataSyncJobs = new List<DataSyncModel>();
            DateTime syncDateRange = DateTime.Now;

            if (_manualRun)
            {
                DataSyncJobs.Add(_manualJob);
            }
            else
            {
                DataSyncJobs = CommonDataAccessHelper.GetDataSyncJobs(true);
            }

            if (DataSyncJobs != null && DataSyncJobs.Count > 0)
            {
                foreach (var job in DataSyncJobs)
                {
                    var tableName = job.Filename.Replace(".sql", "");
                    try
                    {
                        var migratedRecord = await SyncDataGenericbyFile(job, syncDateRange);
                        result.Add(tableName, migratedRecord);
                    }
                    catch (Exception ex)
                    {
                        if (_logger != null)
                        {
                            _logger.Error("Error syncing data of " + tableName, ex);
                        }
                        throw ex;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Copies each job's table into the destination database and first creates the table when
        /// it is missing. The table script comes from the source database in
        /// _generalConfig.DatabaseInfo, while the destination connection is built from
        /// _dataMigrationSettings.
        /// </summary>
        public async Task<Dictionary<string, int>> PerformDataMigrationUsingSqlBulkAsync()
        {
            var result = new Dictionary<string, int>();

            List<DataSyncModel> DataSyncJobs = new List<DataSyncModel>();
            DateTime syncDateRange = DateTime.Now;

            // Built once per run and reused for every job's existence check, table creation and
            // bulk copy.
            var destinationDatabaseConnectionString = "Data Source=" + _dataMigrationSettings.DatabaseSettings.Server + ";Initial Catalog=" + _dataMigrationSettings.DatabaseSettings.Database + ";User ID=" + _dataMigrationSettings.DatabaseSettings.Username + ";Password=" + _dataMigrationSettings.DatabaseSettings.Password + ";Persist Security Info=False;MultipleActiveResultSets=True";

            if (_manualRun)
            {
                DataSyncJobs.Add(_manualJob);
            }
            else
            {
                DataSyncJobs = CommonDataAccessHelper.GetDataSyncJobs(true);
            }

            if (DataSyncJobs != null && DataSyncJobs.Count > 0)
            {
                foreach (var job in DataSyncJobs)
                {
                    var tableName = job.Filename.Replace(".sql", "");
                    try
                    {
                        // Runs on the destination connection, so the check is against the target
                        // database, not the source.
                        var tableExist = await CommonDataAccessHelper.TableExist(tableName, destinationDatabaseConnectionString);

                        if (tableExist == false)
                        {
                            var databaseTableScriptHelper = new DatabaseTableScriptGenerator(_generalConfig.DatabaseInfo.Server, _generalConfig.DatabaseInfo.Database,
                            _generalConfig.DatabaseInfo.Username, _generalConfig.DatabaseInfo.Password,
                            _logger);
                            // Scripts the table by name from the source database. An empty script
                            // aborts the run before anything executes on the destination.
                            var tableScript = await databaseTableScriptHelper.SpecificTableScriptAsync(tableName);

                            if (string.IsNullOrEmpty(tableScript))
                            {
                                throw new Exception("Error occured while generating table script for " + tableName);
                            }

                            // Must finish before the bulk copy below, which needs the table to
                            // exist.
                            await CommonDataAccessHelper.ExecuteCommandQueryAsync(tableScript, destinationDatabaseConnectionString);
                        }

                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }

                    try
                    {
                        // Source and destination share the same table name, and the returned count
                        // becomes this table's result.
                        var migratedRecord = await CommonDataAccessHelper.SqlBulkCopyAsync(tableName, tableName, destinationDatabaseConnectionString);

                        result.Add(tableName, migratedRecord);
                    }
                    catch (Exception ex)
                    {
                        if (_logger != null)
                        {
                            _logger.Error("Migration Error: ", ex);
                        }
                        result.Add(tableName, 0);
                        throw ex;
                    }
                }
            }

            return result;
        }

        #region Generic Data Synchronization

        /// <summary>
        /// Posts one page of data to the "migration" path under the Url base address. It returns
        /// pageSize when the API accepts the page and 0 otherwise. The count is the page size
        /// passed in, not the number of rows serialized, so a page holding fewer rows still reports
        /// the full pageSize.
        /// </summary>
        private async Task<int> SyncDataGeneric(object data, string tableName, DateTime syncDateRange, DataSyncModel job, int pageNumber, int pageSize)
        {
            var syncedCount = 0;
            HttpResponseMessage response = null;
            try
            {
                #region Migration API Call
                // A new service collection and provider are built on every call only to get an
                // IHttpClientFactory, and the client is disposed when the using block ends.
                var services = new ServiceCollection();
                services.AddHttpClient();
                var httpClientFactory = services.BuildServiceProvider().GetService<IHttpClientFactory>();
                using (var client = httpClientFactory.CreateClient())
                {
                    client.BaseAddress = new Uri(_generalConfig.DataPortlApiAccount.Url);
                    client.DefaultRequestHeaders.Accept.Clear();
                    // Trimming keeps surrounding whitespace from configuration out of the
                    // X-Api-Key header. A null token throws here, and the catch below records that
                    // and rethrows.
                    client.DefaultRequestHeaders.Add("X-Api-Key", _generalConfig.DataPortlApiAccount.Token.Trim());

                    string payLoad = ConvertToJsonString(data);
                    // Only null data gives an empty payload, because Json.NET output for an object
                    // is never empty. Such a page is logged as failed and the API is not called.
                    if (string.IsNullOrEmpty(payLoad))
                    {
                        LogFailedJob(job.Id, syncDateRange, tableName, pageNumber);

                        return 0;
                    }

                    response = await client.PostAsync("migration", new StringContent(payLoad, Encoding.UTF8, "application/json"));
                    if (response.IsSuccessStatusCode)
                    {
                        // History is written only after a success status. If this call throws, the
                        // catch records a failed job that carries the success status code.
                        await CommonDataAccessHelper.UpsertMigrationHistory(tableName, syncDateRange, pageSize, pageNumber);

                        syncedCount = pageSize;
                    }
                    else
                    {
                        // A rejected page is recorded as a failed job without throwing, so the
                        // caller sees only a 0 count.
                        CommonDataAccessHelper.InsertFailedJob(new FailedJobModel
                        {
                            JobType = JobType.DataSyncing,
                            JobId = job.Id,
                            RunDate = syncDateRange,
                            Exception = string.Format("Failed to migrate the {0} data at page number: {1} due to api error call status code: {2}", tableName, pageNumber, response.StatusCode),
                        });

                        syncedCount = 0;
                    }
                }
                #endregion

                return syncedCount;

            }
            catch (Exception ex)
            {
                // response is still null if the failure happened before or inside PostAsync, and
                // string.Format then leaves the status code blank in the message.
                CommonDataAccessHelper.InsertFailedJob(new FailedJobModel
                {
                    JobType = JobType.DataSyncing,
                    JobId = job.Id,
                    RunDate = syncDateRange,
                    Exception = string.Format("Failed to migrate the {0} data at page number: {1} due to api error call status code: {2}", tableName, pageNumber, response?.StatusCode),
                });
                syncedCount = 0;
                // Unlike a non-success status, an exception reaches the caller after it has been
                // recorded.
                throw ex;
            }
        }
        /// <summary>
        /// Identical to SyncDataGeneric except that the base address comes from Url2, so the same
        /// relative "migration" path resolves against the second API host.
        /// </summary>
        private async Task<int> SyncDataGeneric2(object data, string tableName, DateTime syncDateRange, DataSyncModel job, int pageNumber, int pageSize)
        {
            var syncedCount = 0;
            HttpResponseMessage response = null;
            try
            {
                #region Migration API Call
                var services = new ServiceCollection();
                services.AddHttpClient();
                var httpClientFactory = services.BuildServiceProvider().GetService<IHttpClientFactory>();
                using (var client = httpClientFactory.CreateClient())
                {
                    client.BaseAddress = new Uri(_generalConfig.DataPortlApiAccount.Url2);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Add("X-Api-Key", _generalConfig.DataPortlApiAccount.Token.Trim());

                    string payLoad = ConvertToJsonString(data);
                    if (string.IsNullOrEmpty(payLoad))
                    {
                        LogFailedJob(job.Id, syncDateRange, tableName, pageNumber);

                        return 0;
                    }

                    response = await client.PostAsync("migration", new StringContent(payLoad, Encoding.UTF8, "application/json"));
                    if (response.IsSuccessStatusCode)
                    {
                        await CommonDataAccessHelper.UpsertMigrationHistory(tableName, syncDateRange, pageSize, pageNumber);

                        syncedCount = pageSize;
                    }
                    else
                    {
                        CommonDataAccessHelper.InsertFailedJob(new FailedJobModel
                        {
                            JobType = JobType.DataSyncing,
                            JobId = job.Id,
                            RunDate = syncDateRange,
                            Exception = string.Format("Failed to migrate the {0} data at page number: {1} due to api error call status code: {2}", tableName, pageNumber, response.StatusCode),
                        });

                        syncedCount = 0;
                    }
                }
                #endregion

                return syncedCount;

            }
            catch (Exception ex)
            {
                CommonDataAccessHelper.InsertFailedJob(new FailedJobModel
                {
                    JobType = JobType.DataSyncing,
                    JobId = job.Id,
                    RunDate = syncDateRange,
                    Exception = string.Format("Failed to migrate the {0} data at page number: {1} due to api error call status code: {2}", tableName, pageNumber, response?.StatusCode),
                });
                syncedCount = 0;
                throw ex;
            }
        }
        /// <summary>
        /// Same flow as SyncDataGeneric, but posts to the "migrationbyfile" path under the Url base
        /// address.
        /// </summary>
        private async Task<int> SyncDataGenericbyFile(object data, string tableName, DateTime syncDateRange, DataSyncModel job, int pageNumber, int pageSize)
        {
            var syncedCount = 0;
            HttpResponseMessage response = null;
            try
            {
                #region Migration API Call
                var services = new ServiceCollection();
                services.AddHttpClient();
                var httpClientFactory = services.BuildServiceProvider().GetService<IHttpClientFactory>();
                using (var client = httpClientFactory.CreateClient())
                {
                    client.BaseAddress = new Uri(_generalConfig.DataPortlApiAccount.Url);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Add("X-Api-Key", _generalConfig.DataPortlApiAccount.Token.Trim());

                    string payLoad = ConvertToJsonString(data);
                    if (string.IsNullOrEmpty(payLoad))
                    {
                        LogFailedJob(job.Id, syncDateRange, tableName, pageNumber);

                        return 0;
                    }

                    response = await client.PostAsync("migrationbyfile", new StringContent(payLoad, Encoding.UTF8, "application/json"));
                    if (response.IsSuccessStatusCode)
                    {
                        await CommonDataAccessHelper.UpsertMigrationHistory(tableName, syncDateRange, pageSize, pageNumber);

                        syncedCount = pageSize;
                    }
                    else
                    {
                        CommonDataAccessHelper.InsertFailedJob(new FailedJobModel
                        {
                            JobType = JobType.DataSyncing,
                            JobId = job.Id,
                            RunDate = syncDateRange,
                            Exception = string.Format("Failed to migrate the {0} data at page number: {1} due to api error call status code: {2}", tableName, pageNumber, response.StatusCode),
                        });

                        syncedCount = 0;
                    }
                }
                #endregion

                return syncedCount;

            }
            catch (Exception ex)
            {
                CommonDataAccessHelper.InsertFailedJob(new FailedJobModel
                {
                    JobType = JobType.DataSyncing,
                    JobId = job.Id,
                    RunDate = syncDateRange,
                    Exception = string.Format("Failed to migrate the {0} data at page number: {1} due to api error call status code: {2}", tableName, pageNumber, response?.StatusCode),
                });
                syncedCount = 0;
                throw ex;
            }
        }
        /// <summary>
        /// Returns an empty string for null, which the senders treat as no data. Any other value is
        /// serialized with Json.NET default settings.
        /// </summary>
        private static string ConvertToJsonString(Object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Writes at Info level, and does nothing when no logger was supplied.
        /// </summary>
        private void SubmitLog(string logMessage)
        {
            if (_logger != null)
            {
                _logger.Info(logMessage);
            }
        }

        #endregion

        #region Common Methods

        /// <summary>
        /// Rounds count / pageSize up to whole pages. A count of 25 with pageSize 10 gives 25 / 10
        /// = 2, and 25 &gt; 20 adds one, so 3 pages; a count of 20 gives exactly 2. A count of zero
        /// or less returns 0 without dividing, while a positive count with pageSize 0 throws
        /// DivideByZeroException.
        /// </summary>
        private int GetPageCount(int count, int pageSize)
        {
            var totalPageCount = 0;
            if (count > 0)
            {
                totalPageCount = count / pageSize;
                if (count > pageSize * totalPageCount)
                {
                    totalPageCount = totalPageCount + 1;
                }
            }
            return totalPageCount;
        }
        /// <summary>
        /// Records a page that produced no payload. It uses the same job type and run date as API
        /// failures, so both kinds appear together for one run.
        /// </summary>
        private void LogFailedJob(int jobId, DateTime syncDateRange, string tableName, int pageNumber)
        {
            CommonDataAccessHelper.InsertFailedJob(new FailedJobModel
            {
                JobType = JobType.DataSyncing,
                JobId = jobId,
                RunDate = syncDateRange,
                Exception = string.Format("Failed to migrate the {0} data at page number: {1} because no data has been fetched.", tableName, pageNumber),
            });
        }

        #endregion
        #endregion
    }
}
