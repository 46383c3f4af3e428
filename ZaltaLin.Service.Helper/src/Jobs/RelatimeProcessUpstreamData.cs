/*
 * Runs upstream data-sync jobs: either the single manual job or the list from
 * CommonDataAccessHelper.GetDataSyncJobs(true). For each job it reads the job's SQL file and fills
 * in its placeholders. It then builds a dynamic payload with the table's schema, current rows,
 * deleted rows and site identifiers, and flags the table as Executing. Finally it posts the
 * payload to one or both configured API URLs. One timestamp string made at the start of the run
 * serves as SQL parameter, flag key and failure RunDate for every job. Failures are stored through
 * InsertFailedJob, and each job's exception is caught so later jobs still run.
 */
using log4net;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using IO = System.IO;

namespace ZaltaLin.Service.Helper.Jobs
{
    public class RelatimeProcessUpstreamData
    {
        #region PrivateFields
        private ILog _logger;
        private bool _manualRun;
        private DataSyncModel _manualJob;
        private bool _generateJsonFile;
        #endregion
        #region Constructor

        public GeneralCustomConfigurationModel GeneralConfig { get; private set; }
        public DataSyncCustomConfigModel DataSyncConfig { get; private set; }

        public RelatimeProcessUpstreamData(GeneralCustomConfigurationModel generalConfig, DataSyncCustomConfigModel dataSyncConfig,
            ILog logger = null, bool manualRun = false, DataSyncModel manualJob = null, bool generateJsonFile = false)
        {
            GeneralConfig = generalConfig;
            DataSyncConfig = dataSyncConfig;
            _logger = logger;
            _manualRun = manualRun;
            _manualJob = manualJob;
            _generateJsonFile = generateJsonFile;
        }

        #endregion

        #region PublicMethods

        public async Task<Dictionary<string, bool>> TriggerDataSyncing(UpstreamSynchronizationModel syncObject)
        {
            var result = new Dictionary<string, bool>();

            List<DataSyncModel> jobs = new List<DataSyncModel>();

            // Taken once per run, so every job in the loop shares this value; Convert.ToDateTime
            // later parses it back into each failure record's RunDate.
            string syncDateRange = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

            if (_manualRun)
            {
                // _manualJob must be non-null here, because its Filename is read outside the try
                // block below.
                jobs.Add(_manualJob);
            }
            else
            {
                jobs = CommonDataAccessHelper.GetDataSyncJobs(true);
            }
            if (jobs != null && jobs.Count > 0)
            {
                foreach (var item in jobs)
                {
                    // Only used for the error message; for example "Orders.sql" gives "Orders".
                    string tableName = item.Filename.Replace(".sql", "");

                    // Catching per job keeps one failing table from stopping the remaining jobs.
                    try
                    {
                        await SyncDataGeneric(item, syncDateRange, GeneralConfig);
                    }
                    catch (Exception ex)
                    {
                        if (_logger != null)
                        {
                            _logger.Error("Error syncing data of " + tableName, ex);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Posts the payload to Url plus "upstream". It is reached through dynamic dispatch, since
        /// payLoad is dynamic and this is the four-argument overload. On a non-success status it
        /// flags the table as Failed and inserts a failed-job record. It returns true whatever the
        /// status code.
        /// </summary>
        private async Task<bool> SyncDataGeneric(dynamic data, string tableName, string syncDateRange, DataSyncModel job)
        {
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(GeneralConfig.DataPortlApiAccount.Url);
                client.DefaultRequestHeaders.Accept.Clear();
                // Trimming keeps stray whitespace in the configured token out of the header value.
                client.DefaultRequestHeaders.Add("X-Api-Key", GeneralConfig.DataPortlApiAccount.Token.Trim());

                var jsonString = ConvertToJsonString(data);

                HttpResponseMessage response = await client.PostAsync("upstream", new StringContent(jsonString, Encoding.UTF8, "application/json"));

                if (!response.IsSuccessStatusCode)
                {
                    FailedJobModel failedJob = new FailedJobModel()
                    {
                        JobType = JobType.DataSyncing,
                        JobId = job.Id,
                        RunDate = Convert.ToDateTime(syncDateRange),
                        Exception = string.Format("Failed to sync the {0} around {1} with SyncID: {2} due to api error call status code: {3}", tableName, syncDateRange, data.SyncID, response.StatusCode)
                    };
                    await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, GeneralConfig.DatabaseInfo.Database, (int)SyncingStatus.Failed);
                    CommonDataAccessHelper.InsertFailedJob(failedJob);
                }
            }
            return true;
        }
        /// <summary>
        /// Same post as the Url overload but against Url2. On failure it only inserts a failed-job
        /// record and does not change the table's sync flag.
        /// </summary>
        private async Task<bool> SyncDataGeneric2(dynamic data, string tableName, string syncDateRange, DataSyncModel job)
        {
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(GeneralConfig.DataPortlApiAccount.Url2);
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Add("X-Api-Key", GeneralConfig.DataPortlApiAccount.Token.Trim());

                var jsonString = ConvertToJsonString(data);

                HttpResponseMessage response = await client.PostAsync("upstream", new StringContent(jsonString, Encoding.UTF8, "application/json"));

                if (!response.IsSuccessStatusCode)
                {
                    FailedJobModel failedJob = new FailedJobModel()
                    {
                        JobType = JobType.DataSyncing,
                        JobId = job.Id,
                        RunDate = Convert.ToDateTime(syncDateRange),
                        Exception = string.Format("Failed to sync the {0} around {1} with SyncID: {2} due to api error call status code: {3}", tableName, syncDateRange, data.SyncID, response.StatusCode)
                    };
                    CommonDataAccessHelper.InsertFailedJob(failedJob);
                }
            }
            return true;
        }

        /// <summary>
        /// Null gives an empty string; an ExpandoObject payload serializes as a JSON object of its
        /// added members.
        /// </summary>
        private static string ConvertToJsonString(object obj)
        {
            if (obj is null)
                return string.Empty;

            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Info-level logging that does nothing when no logger was supplied.
        /// </summary>
        private void SubmitLog(string logMessage)
        {
            if (_logger != null)
            {
                _logger.Info(logMessage);
            }
        }

        #endregion

        #region PrivateMethods
        /// <summary>
        /// Returns true only when the table had rows or deletions to send and no exception was
        /// thrown. Missing config, no changes, or an exception all return false.
        /// </summary>
        private async Task<bool> SyncDataGeneric(DataSyncModel job, string syncDateRange, GeneralCustomConfigurationModel generalConfig)
        {
            bool result = false;

            // Written into the SQL so the query can tell manual runs from scheduled ones.
            string syncType = _manualRun ? "MANUAL" : "AUTOSYNC";
            var tableName = job.Filename.Replace(".sql", "");

            // The file is read before the config checks below, so a missing file throws into the
            // caller's catch rather than returning false.
            var sql = FileHelper.Read(job.Path).Replace("<<SyncType>>", syncType).Replace("<<RequestedDate>>", syncDateRange.ToString());

            var syncId = Guid.NewGuid();

            SubmitLog("Hit upstream for table: " + tableName);

            // The caller passes the GeneralConfig property here, so the parameter and property
            // used in these checks are the same object.
            if (generalConfig == null)
            {
                SubmitLog("Error occured: General config is null");
                return false;
            }
            if (generalConfig.SiteInformation == null)
            {
                SubmitLog("Error occured: General Site Information config is null");
                return false;
            }
            if (string.IsNullOrEmpty(GeneralConfig.SiteInformation.SiteId))
            {
                SubmitLog("Error Occured: SiteID is missing, cannot perform upstream.");
                return false;
            }

            dynamic payLoad = new ExpandoObject();

            try
            {
                payLoad.TableName = tableName;
                payLoad.SyncID = syncId;
                payLoad.StoreNumber = generalConfig.DataPortlApiAccount.StoreNumber;
                payLoad.Schema = CommonDataAccessHelper.GetSchemaInfoDynamicReturn(tableName);
                payLoad.Data = CommonDataAccessHelper.GetDataForSyncingDynamic(sql);
                // The primary key column tells GetDeletedDatas which value identifies each deleted
                // row.
                var primaryKeyColumnName = CommonDataAccessHelper.GetPrimaryKeyColumnName(tableName);
                payLoad.DeletedDatas = CommonDataAccessHelper.GetDeletedDatas(tableName, syncDateRange, generalConfig.DatabaseInfo.Database, primaryKeyColumnName);
                payLoad.SiteId = generalConfig.SiteInformation.SiteId;
                // Data and DeletedDatas must expose Count, because these reads are bound at
                // runtime on the dynamic payload. Copying them into ints lets the lambdas below
                // capture plain values.
                int countData = payLoad.Data.Count;
                int deletedCount = payLoad.DeletedDatas.Count;

                // The flag is set before any post; the Url overload may later overwrite it with
                // Failed.
                await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, GeneralConfig.DatabaseInfo.Database, (int)SyncingStatus.Executing);

                // Fire-and-forget and not awaited, so an exception from LogSyncData never reaches
                // the catch below; the logged count excludes deletions.
                _ = Task.Run(() => CommonDataAccessHelper.LogSyncData(syncId, tableName, generalConfig.SiteInformation.ID, DataSyncDirection.UpStream, syncDateRange, countData));

                // The archive is written before the change check, so a manual run with the flag
                // set archives even an empty payload.
                GenerateJsonFile(tableName, payLoad);

                // With no rows and no deletions nothing is posted and result stays false.
                if (countData > 0 || deletedCount > 0)
                {
                    if (payLoad != null)
                    {
                        // Each endpoint is posted only when its URL is configured; both run in
                        // sequence when both are set.
                        if (!string.IsNullOrEmpty(generalConfig.DataPortlApiAccount.Url))
                        {
                            await SyncDataGeneric(payLoad, tableName, syncDateRange, job);
                        }


                        if (!string.IsNullOrEmpty(generalConfig.DataPortlApiAccount.Url2))
                        {
                            await SyncDataGeneric2(payLoad, tableName, syncDateRange, job);
                        }

                        // Casting SyncID to object makes string.Format bind statically instead of
                        // through the dynamic payload.
                        _ = Task.Run(() => SubmitLog(string.Format("{0} table executes data syncing. SyncID:{1}", tableName, (object)payLoad.SyncID)));
                    }
                    else
                    {
                        _ = Task.Run(() => SubmitLog(string.Format("{0} has no data to sync. SyncID:{1}", tableName, (object)payLoad.SyncID)));
                    }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // The message is prefixed with the table name, for example "Orders:<message>", so
                // the failed-job record shows which table broke.
                CommonDataAccessHelper.InsertFailedJob(new FailedJobModel
                {
                    JobType = JobType.DataSyncing,
                    JobId = job.Id,
                    RunDate = Convert.ToDateTime(syncDateRange),
                    Exception = tableName + ":" + ex.Message,
                });
                _logger?.Error(ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Only acts for manual runs that asked for a JSON file. It writes the serialized payload
        /// to QueriesFilePath/Archive/&lt;table&gt;.json, creating the folder if needed and
        /// replacing any earlier file for the same table.
        /// </summary>
        private void GenerateJsonFile(string tableName, object payLoad)
        {
            if (_manualRun && _generateJsonFile)
            {
                string archiveFolder = DataSyncConfig.QueriesFilePath + "/Archive";

                if (!IO.Directory.Exists(archiveFolder))
                    IO.Directory.CreateDirectory(archiveFolder);

                string archiveFileName = tableName + ".json";              
                IO.File.WriteAllText(archiveFolder + @"\" + archiveFileName, ConvertToJsonString(payLoad));
            }
        }
        #endregion
    }
}
