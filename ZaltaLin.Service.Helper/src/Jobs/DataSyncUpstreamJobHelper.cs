/*
 * Reads the rows of data-sync jobs and pushes them to an upstream HTTP endpoint, recording each
 * outcome through CommonDataAccessHelper flags. TriggerDataSyncing picks either the single manual
 * job or the scheduled jobs, stamps one syncDateRange for the whole run, and hands each job to the
 * job overload of SyncDataGeneric. That overload runs the job's query, splits the resulting
 * DataTable into batches of DatabaseInfo.CountData rows, and passes each batch to
 * HandleSyncDataGeneric, which posts it as JSON to Url2 + "upstream" with the X-Api-Key header.
 * Every flag and FailedJob row for a run is keyed by the table name and that shared syncDateRange
 * string, so both must stay the same across the calls of one run. The static waitingTime value,
 * shared by all instances, sets the pause between full batches.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using static Dapper.SqlMapper;

namespace ZaltaLin.Service.Helper.Jobs
{
    public partial class DataSyncUpstreamJobHelper
    {
        /// <summary>
        /// Optional; when it is null, every log call in the class is skipped rather than failing.
        /// </summary>
        log4net.ILog _logger;
        /// <summary>
        /// Static, so one value is shared by all instances; the array reference is readonly but its
        /// single element can still be changed, and it is read as the millisecond pause after each
        /// full batch. Until something sets it, the element is 0, so Task.Delay completes at once.
        /// </summary>
        public static readonly int[] waitingTime = new int[1];
        /// <summary>
        /// Static one-element array shared by all instances, so its element can be replaced while
        /// the array reference stays fixed.
        /// </summary>
        public static readonly string[] lastTableName = new string[1];
        /// <summary>
        /// When set, TriggerDataSyncing runs only _manualJob instead of loading the scheduled jobs,
        /// and GenerateJsonFile may write files.
        /// </summary>
        bool _manualRun;
        DataSyncModel _manualJob;
        /// <summary>
        /// Takes effect only together with _manualRun; see GenerateJsonFile.
        /// </summary>
        bool _generateJsonFile;
        /// <summary>
        /// Supplies the API account (Url, Url2, Token), the database name passed with every flag,
        /// the batch size in DatabaseInfo.CountData and GenFilesFolder.
        /// </summary>
        public GeneralCustomConfigurationModel GeneralConfig { get; private set; }

        /// <summary>
        /// Only QueriesFilePath is read here, as the parent of the JSON archive folder.
        /// </summary>
        public DataSyncCustomConfigModel DataSyncConfig { get; private set; }

        /// <summary>
        /// Only the two configuration objects are required; the remaining parameters default to a
        /// scheduled run with no logger and no JSON file output.
        /// </summary>
        public DataSyncUpstreamJobHelper(GeneralCustomConfigurationModel generalConfig, DataSyncCustomConfigModel dataSyncConfig, log4net.ILog logger = null, bool manualRun = false, DataSyncModel manualJob = null, bool generateJsonFile = false)
        {
            GeneralConfig = generalConfig;
            DataSyncConfig = dataSyncConfig;
            _logger = logger;
            _manualRun = manualRun;
            _manualJob = manualJob;
            _generateJsonFile = generateJsonFile;
        }

        public async Task<Dictionary<string, bool>> TriggerDataSyncing()
        {
            Dictionary<string, bool> res = new Dictionary<string, bool>();
            List<DataSyncModel> lstDataSyncJobs = new List<DataSyncModel>();
            // One timestamp, taken a second before now with millisecond precision, identifies the
            // whole run: every batch of every job is flagged under this same string, and the
            // senders parse it back with Convert.ToDateTime for the FailedJob RunDate, so the
            // format has to stay parseable.
            string syncDateRange = DateTime.Now.AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss.fff");

            // A manual run ignores the job list from the database and syncs just the job passed to
            // the constructor.
            if (this._manualRun)
            {
                lstDataSyncJobs.Add(this._manualJob);
            }
            else
            {
                // Scheduled runs load jobs through GetDataSyncJobs with true; a null or empty
                // result means nothing is sent.
                lstDataSyncJobs = CommonDataAccessHelper.GetDataSyncJobs(true);
            }

            if (lstDataSyncJobs != null && lstDataSyncJobs.Count > 0)
            {
                // Jobs are processed one after another, each awaited before the next starts.
                foreach (DataSyncModel job in lstDataSyncJobs)
                {
                    // The table name is the job file name with every ".sql" removed, e.g.
                    // "orders.sql" gives "orders"; it is the key for the sync flags.
                    string tableName = job.Filename.Replace(".sql", "");
                    // Each job has its own try, so one job's exception does not stop the others.
                    try
                    {
                        // The three-argument overload is the one taking the job; it reads, batches
                        // and posts that job's rows.
                        await SyncDataGeneric(job, syncDateRange, this.GeneralConfig);
                    }
                    catch (Exception ex)
                    {

                        if (_logger != null) { _logger.Error($"Error syncing data of {tableName}", ex); }
                        // An exception escaping the job is recorded as SyncState.Failed under this
                        // table name and the run's timestamp, the same key the successful path
                        // uses.
                        await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, this.GeneralConfig.DatabaseInfo.Database, (int)SyncState.Failed);
                    }
                }
            }

            return res;
        }

        private void SendEmailNotification(CustomerResetModel model)
        {
        }
        private void SendErrorNotification(CustomerResetModel model)
        {
        }

        /// <summary>
        /// Posts an object that has already been built to the "upstream" path under Url, not Url2.
        /// On failure, the payload must be JSON with "Schema" and "Data" members and at least one
        /// column whose Is_Primary_Key is "true". Otherwise FirstOrDefault returns null, and
        /// reading COLUMN_NAME throws.
        /// </summary>
        private async Task<bool> SyncDataGeneric(object data, string tableName, string syncDateRange, DataSyncModel job)
        {
            var services = new ServiceCollection();

            services.AddHttpClient(); // if you want to use IHttpClientFactory
            var serviceProvider = services.BuildServiceProvider();
            var httpClientFactory =
                serviceProvider.GetService<System.Net.Http.IHttpClientFactory>();

            using (HttpClient client = httpClientFactory.CreateClient())
            {
                client.BaseAddress = new Uri(this.GeneralConfig.DataPortlApiAccount.Url);

                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Add("X-Api-Key", this.GeneralConfig.DataPortlApiAccount.Token.Trim());

                string jsonPayload = ConvertToJsonString(data);
                var content = new StringContent(jsonPayload, Encoding.UTF8, "application/json");

                // ConfigureAwait(false) lets the rest of the method continue without returning to
                // the caller's context.
                HttpResponseMessage response = await client.PostAsync("upstream", content).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    // Success writes two flags for the same table and timestamp: SyncSuccess, then
                    // SentToDataPortal.
                    await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, this.GeneralConfig.DatabaseInfo.Database, (int)SyncFlag.SyncSuccess);
                    await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, this.GeneralConfig.DatabaseInfo.Database, (int)SyncFlag.SentToDataPortal);
                    return true;
                }

                //push record to table FailedJob
                FailedJobModel model = new FailedJobModel
                {
                    JobType = JobType.DataSyncing,
                    JobId = job.Id,
                    RunDate = Convert.ToDateTime(syncDateRange),
                    Exception = string.Format("Failed to sync the {0} around {1} with SyncID: {2} due to api error call status code: {3}", tableName, syncDateRange, ((dynamic)data).SyncID, response.StatusCode)
                };
                // The FailedJob row is inserted before the JSON is inspected, so it is kept even
                // if the key lookup below throws.
                CommonDataAccessHelper.InsertFailedJob(model);

                var jObject = JObject.Parse(jsonPayload);
                var dataRows = jObject["Data"];
                var primaryColName = jObject["Schema"].ToObject<IEnumerable<TableSchema>>().FirstOrDefault(c => c.Is_Primary_Key == "true").COLUMN_NAME;
                var primaryKeys = dataRows.Children()[primaryColName].Values<string>().ToList();

                await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, this.GeneralConfig.DatabaseInfo.Database, (int)SyncState.Failed);
                await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, this.GeneralConfig.DatabaseInfo.Database, (int)SyncFlag.FailedToSendToDataPortal);
            }
            return true;
        }
        /// <summary>
        /// Runs the job's query, then sends the rows in batches of DatabaseInfo.CountData through
        /// HandleSyncDataGeneric. For 2500 rows and CountData 1000: 2500 / 1000 gives 2 full
        /// batches, the remainder of 500 raises the count to 3, and the batches are rows 0-999,
        /// 1000-1999 and 2000-2499. Fewer rows than CountData, no rows at all, or a CountData of 0
        /// or less sends the whole table in one call.
        /// </summary>
        private async Task<bool> SyncDataGeneric(DataSyncModel job, string syncDateRange, GeneralCustomConfigurationModel generalConfig)
        {
            var services = new ServiceCollection();

            services.AddHttpClient(); // if you want to use IHttpClientFactory
            var serviceProvider = services.BuildServiceProvider();
            var httpClientFactory =
                serviceProvider.GetService<System.Net.Http.IHttpClientFactory>();
            // countData is both the batch size and the first argument passed to GetData.
            var countData = generalConfig.DatabaseInfo.CountData;

            using (HttpClient client = httpClientFactory.CreateClient())
            {
                client.BaseAddress = new Uri(this.GeneralConfig.DataPortlApiAccount.Url2);

                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Add("X-Api-Key", this.GeneralConfig.DataPortlApiAccount.Token.Trim());
                // The statement is the job's query file unless one was given.
                job.SelectStatement = job.SelectStatement ?? FileHelper.Read(job.Path);
                // All rows for this run are loaded before batching starts; every batch below is a
                // slice of this one table.
                DataTable dt = CommonDataAccessHelper.GetData(countData, job.SelectStatement);
                var countTimes = dt.Rows.Count;
                // Integer division gives the number of full batches; the guards avoid dividing by
                // zero and treat an empty result like a small one.
                var countDevide = (countTimes > 0 && countData > 0) ? (countTimes / countData) : 0;

                if (countDevide == 0)
                {
                    // The whole table, possibly with no rows, goes out as a single payload.
                    await HandleSyncDataGeneric(countData, dt, job.Filename.Replace(".sql", ""), syncDateRange, job);
                }
                else
                {

                    int remainder = countTimes % countData;
                    if (remainder != 0)
                    {
                        countDevide++;
                    }
                    for (int j = 1; j <= countDevide; j++)
                    {
                        try
                        {
                            // Only the final pass, and only when rows are left over, takes the
                            // short slice; every other pass takes a full batch.
                            if (j == countDevide && remainder != 0)
                            {

                                // Skip uses the full batch size, so the short batch starts right
                                // after the last full one.
                                var drr = dt.AsEnumerable()
                                            .Skip((j - 1) * countData)
                                            .Take(remainder);
                                DataTable converted = drr.CopyToDataTable();
                                // countData changes only on this last pass, so earlier Skip
                                // offsets are unaffected; the smaller value is passed on as the
                                // batch size.
                                countData = remainder;
                                // Appends a line to TableBeenSubmitted.csv in GenFilesFolder
                                // recording the job's statement with the time and size of the
                                // short batch.
                                FileHelper.WriteToCsvFile($"{generalConfig.GenFilesFolder}\\TableBeenSubmitted.csv", standardText: job.SelectStatement, text: $"remainderRecords_{DateTime.Now.ToString()}_{remainder}");

                                // No pause follows the short batch, since it is always the last
                                // one.
                                await HandleSyncDataGeneric(countData, converted, job.Filename.Replace(".sql", ""), syncDateRange, job);
                            }
                            else
                            {
                                var drr = dt.AsEnumerable()
                                   .Skip((j - 1) * countData)
                                   .Take(countData);
                                // CopyToDataTable keeps the source table's columns, so each batch
                                // serializes with the same shape as the whole table; the slice
                                // here is never empty because j never exceeds the number of full
                                // batches.
                                DataTable convertedEachRow = drr.CopyToDataTable();
                                await HandleSyncDataGeneric(countData, convertedEachRow, job.Filename.Replace(".sql", ""), syncDateRange, job);

                                // The pause after each full batch is the one waitingTime holds.
                                await Task.Delay(waitingTime[0]);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed batch is logged and flagged Failed, as a failed job is; the
                            // next batch is still sent.
                            if (_logger != null) { _logger.Error($"Error syncing data of {job.Filename.Replace(".sql", "")}", ex); }
                            await CommonDataAccessHelper.FlagSyncDataAsync(job.Filename.Replace(".sql", ""), syncDateRange, this.GeneralConfig.DatabaseInfo.Database, (int)SyncState.Failed);
                            continue;
                        }
                    }

                }
            }
            // The job overload returns true on every path that does not throw; per-batch outcomes
            // are recorded only in the flags.
            return true;
        }
        /// <summary>
        /// This matches HandleSyncDataGeneric except in two ways: it logs "Done syncing" on
        /// success, and on failure it reads SyncID as a member of the payload.
        /// </summary>
        private async Task<bool> SyncDataGeneric2(object data, string tableName, string syncDateRange, DataSyncModel job, int countData)
        {
            var services = new ServiceCollection();

            services.AddHttpClient(); // if you want to use IHttpClientFactory
            var serviceProvider = services.BuildServiceProvider();
            var httpClientFactory =
                serviceProvider.GetService<System.Net.Http.IHttpClientFactory>();

            using (HttpClient client = httpClientFactory.CreateClient())
            {
                client.BaseAddress = new Uri(this.GeneralConfig.DataPortlApiAccount.Url2);

                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Add("X-Api-Key", this.GeneralConfig.DataPortlApiAccount.Token.Trim());
                string jsonPayload = ConvertToJsonString(data);
                var content = new StringContent(jsonPayload, Encoding.UTF8, "application/json");

                HttpResponseMessage response = await client.PostAsync("upstream", content);
                if (response.IsSuccessStatusCode)
                {
                    await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, this.GeneralConfig.DatabaseInfo.Database, (int)SyncFlag.SyncSuccess);
                    await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, this.GeneralConfig.DatabaseInfo.Database, (int)SyncFlag.SentToDataPortal);
                    // The success log line is written only after both flags have been set.
                    SubmitLog("Done syncing " + tableName);
                    return true; // return since the setup below is for fail() submission.
                }

                //push record to table FailedJob
                FailedJobModel model = new FailedJobModel
                {
                    JobType = JobType.DataSyncing,
                    JobId = job.Id,
                    RunDate = Convert.ToDateTime(syncDateRange),
                    Exception = string.Format("Failed to sync the {0} around {1} with SyncID: {2} due to api error call status code: {3}", tableName, syncDateRange, ((dynamic)data).SyncID, response.StatusCode)
                };
                CommonDataAccessHelper.InsertFailedJob(model);

                // A failure records the sync state and then the portal flag, after the FailedJob
                // row is in place.
                await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, this.GeneralConfig.DatabaseInfo.Database, (int)SyncState.Failed);
                await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, this.GeneralConfig.DatabaseInfo.Database, (int)SyncFlag.FailedToSendToDataPortal);
            }
            return true;
        }

        /// <summary>
        /// A null payload becomes an empty string, so the request is still sent with an empty body
        /// instead of the literal null.
        /// </summary>
        private static string ConvertToJsonString(object obj)
        {
            if (obj == null) { return String.Empty; }
            return JsonConvert.SerializeObject(obj);
        }
        /// <summary>
        /// Writes at Info level only when a logger was given.
        /// </summary>
        private void SubmitLog(string logMessage)
        {
            if (this._logger != null) { this._logger.Info(logMessage); }
        }

        /// <summary>
        /// Serializes the payload (a DataTable from a run, or SyncTable's payload) and posts it to
        /// Url2 + "upstream". A non-success status inserts a FailedJob row, with the payload's SyncID
        /// when it has one, and flags Failed and FailedToSendToDataPortal.
        /// </summary>
        private async Task<bool> HandleSyncDataGeneric(int countData, object payLoad, string tableName, string syncDateRange, DataSyncModel job)
        {
            // Each call builds its own service collection and provider to obtain an
            // IHttpClientFactory, so no client or factory is shared between batches.
            var services = new ServiceCollection();

            services.AddHttpClient(); // if you want to use IHttpClientFactory
            var serviceProvider = services.BuildServiceProvider();
            var httpClientFactory =
                serviceProvider.GetService<System.Net.Http.IHttpClientFactory>();

            using (HttpClient client = httpClientFactory.CreateClient())
            {
                client.BaseAddress = new Uri(this.GeneralConfig.DataPortlApiAccount.Url2);
                client.DefaultRequestHeaders.Accept.Clear();
                // Trim strips surrounding whitespace from the configured token before it is sent
                // as X-Api-Key.
                client.DefaultRequestHeaders.Add("X-Api-Key", this.GeneralConfig.DataPortlApiAccount.Token.Trim());
                // Newtonsoft writes a DataTable as an array of row objects keyed by column name.
                string jsonPayload = ConvertToJsonString(payLoad);
                var content = new StringContent(jsonPayload, Encoding.UTF8, "application/json");

                HttpResponseMessage response = await client.PostAsync("upstream", content);
                if (response.IsSuccessStatusCode)
                {
                    // With batching this pair of flags is written once per successful batch,
                    // always under the same table name and run timestamp.
                    await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, this.GeneralConfig.DatabaseInfo.Database, (int)SyncFlag.SyncSuccess);
                    await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, this.GeneralConfig.DatabaseInfo.Database, (int)SyncFlag.SentToDataPortal);
                    return true;
                }

                //push record to table FailedJob
                FailedJobModel model = new FailedJobModel
                {
                    JobType = JobType.DataSyncing,
                    JobId = job.Id,
                    RunDate = Convert.ToDateTime(syncDateRange),
                    Exception = string.Format("Failed to sync the {0} around {1} with SyncID: {2} due to api error call status code: {3}", tableName, syncDateRange, (payLoad as IDictionary<string, object>)?["SyncID"], response.StatusCode)
                };
                // The row carries the job Id and the run time parsed from syncDateRange; for a
                // DataTable payload the dictionary cast gives null, which string.Format writes as
                // empty.
                CommonDataAccessHelper.InsertFailedJob(model);

                await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, this.GeneralConfig.DatabaseInfo.Database, (int)SyncState.Failed);
                await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, this.GeneralConfig.DatabaseInfo.Database, (int)SyncFlag.FailedToSendToDataPortal);
            }
            // Both the success and the failure path return true; the outcome is recorded only
            // through the flags and the FailedJob row.
            return true;
        }

        /// <summary>
        /// Writes the payload as JSON for inspection, only in a manual run created with
        /// generateJsonFile set.
        /// </summary>
        private void GenerateJsonFile(string tableName, object payLoad)
        {
            if (_manualRun && _generateJsonFile)
            {
                string filePath = this.DataSyncConfig.QueriesFilePath + "/Archive";
                if (!System.IO.Directory.Exists(filePath))
                {
                    // The first write creates the Archive folder under QueriesFilePath; later
                    // calls find it and skip this step.
                    System.IO.Directory.CreateDirectory(filePath);
                }
                var fileName = tableName + ".json";
                string jsonPayload = ConvertToJsonString(payLoad);
                // WriteAllText replaces an existing file with the same table name, so only the
                // last payload written for a table is kept.
                System.IO.File.WriteAllText(filePath + "\\" + fileName, jsonPayload);
            }


        }

    }
}
