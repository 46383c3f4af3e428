/*
 * Pushes locally changed sale data to an upstream HTTP API, one configured job at a time.
 * TriggerSaleDataSyncing takes a cutoff timestamp, runs a fixed list of linked-server stored
 * procedures with a one-minute pause after each, and then passes every job to SyncSalesData.
 * SyncSalesData sends the job's update, insert and delete payloads in that order, through handlers
 * that skip empty payloads and post JSON with an API key header. Each post outcome is written back
 * through CommonDataAccessHelper as a flag keyed by table name and cutoff, and failures also add a
 * failed-job record. Manual runs sync a single supplied job and can archive the sent payloads as
 * JSON files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using ZaltaLin.Service.Helper.Model;
using Newtonsoft.Json;
using System.IO;
using ZaltaLin.Service.Helper.Utilities;
using RestSharp;
using Microsoft.Extensions.DependencyInjection;
using System.Text;
using ZaltaLin.Service.Helper.Enums;
using log4net;
using System.Threading.Tasks;
using System.Configuration;

namespace ZaltaLin.Service.Helper.Jobs
{
    public partial class SaleUpstreamSyncJobHelper
    {
        /// <summary>
        /// Optional logger; when it is null, errors and info messages are dropped rather than
        /// written.
        /// </summary>
        private readonly ILog _logger;
        /// <summary>
        /// When true, only _manualJob is synced, empty payloads are flagged Final, and payload
        /// files may be written.
        /// </summary>
        private readonly bool _manualRun;
        private readonly DataSyncModel _manualJob;
        private readonly bool _generateJsonFile;
        public GeneralCustomConfigurationModel GeneralConfig { get; private set; }
        public SaleUpstreamSyncConfigModel SaleSyncConfig { get; private set; }

        /// <summary>
        /// Single-element static array shared by every instance; the array reference is fixed, but
        /// its one element can still be changed.
        /// </summary>
        public static readonly int[] waitingTime = new int[1];

        /// <summary>
        /// Single-element static array shared across instances, like waitingTime.
        /// </summary>
        public static readonly string[] lastTableName = new string[1];

        public SaleUpstreamSyncJobHelper(GeneralCustomConfigurationModel generalConfig,
            SaleUpstreamSyncConfigModel saleSyncConfig,
            ILog logger = null,
            bool manualRun = false,
            DataSyncModel manualJob = null,
            bool generateJsonFile = false)
        {
            GeneralConfig = generalConfig;
            SaleSyncConfig = saleSyncConfig;
            _logger = logger;
            _manualRun = manualRun;
            _manualJob = manualJob;
            _generateJsonFile = generateJsonFile;
        }

        /// <summary>
        /// Returns the dictionary as created; no entries are added to it in this method.
        /// </summary>
        public async Task<Dictionary<string, bool>> TriggerSaleDataSyncing()
        {
            Dictionary<string, bool> processResult = new Dictionary<string, bool>();
            List<DataSyncModel> dataSyncJobs = new List<DataSyncModel>();
            DateTime tempDate = DateTime.Now;
            // The cutoff is one second before now, with milliseconds kept, and the same string is
            // passed to every fetch and flag call in this run.
            tempDate = tempDate.AddSeconds(-1);
            string syncDateRange = tempDate.ToString("yyyy-MM-dd HH:mm:ss.fff");
            // A manual run wraps the supplied job in a one-item list; otherwise the job list comes
            // from the data access helper.
            dataSyncJobs = _manualRun ? new List<DataSyncModel> { _manualJob } : Utilities.CommonDataAccessHelper.GetSaleUpstreamJobs(true);//for UPSTREAM ONLY - with Linked server execution
            // This is awaited before any job is synced, so every run waits at least twenty
            // minutes, and the cutoff was taken before that wait.
            await  ExecuteStoredProceduresWithInterval();
            if (dataSyncJobs != null && dataSyncJobs.Count > 0)
            {
                //Submit insert, update syncs
                foreach (var job in dataSyncJobs)
                {
                    // Replace removes every ".sql" in the name, so "Sales.sql" gives "Sales", and
                    // this name is the key for all flag calls.
                    string tableName = job.Filename.Replace(".sql", "");
                    try
                    {
                        // Exceptions from fetching or posting, including HTTP timeouts, land in
                        // the catch, which flags the table Failed and moves on to the next job.
                        await SyncSalesData(job, syncDateRange, GeneralConfig);
                    }
                    catch (Exception ex)
                    {
                        if (_logger != null)
                            _logger.Error($"Error syncing data of {tableName}", ex);
                        await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, GeneralConfig.DatabaseInfo.Database, (int)DataSyncFlag.Failed);
                    }
                }
            }

            return processResult;
        }

        /// <summary>
        /// Has an empty body, so calling it has no effect.
        /// </summary>
        private void SendEmailNotification(CustomerResetModel model)
        {
        }

        private void SendErrorNotification(CustomerResetModel model)
        {
        }
        /// <summary>
        /// Always returns true when it does not throw, so callers cannot tell a rejected post from
        /// an accepted one by the result.
        /// </summary>
        private async Task<bool> SyncDataGeneric(dynamic data, string tableName, string syncDateRange, DataSyncModel job, int countData)
        {
            // A new provider is built on each call, so the factory and its handlers are not shared
            // between posts.
            var serviceProvider = new ServiceCollection()
                  .AddHttpClient()
                  .BuildServiceProvider();
            var httpClientFactory = serviceProvider.GetService<IHttpClientFactory>();
            using (var client = httpClientFactory.CreateClient())
            {
                // With a relative path of "upstream", BaseUri needs a trailing slash; otherwise
                // its last segment is replaced rather than extended.
                client.BaseAddress = new Uri(SaleSyncConfig.BaseUri);
                client.DefaultRequestHeaders.Accept.Clear();
                // Trim drops whitespace around the configured key; a null key throws here before
                // any request is sent.
                client.DefaultRequestHeaders.Add("X-Api-Key", SaleSyncConfig.ApiKey.Trim());
                // Counts up to 300 keep the client's default timeout.
                if (countData > 300)
                {
                    // This is integer division before the widening, so 450 rows gives 4, a
                    // four-minute timeout, and 399 rows gives 3.
                    double timeMinute = countData / 100;
                    client.Timeout = TimeSpan.FromMinutes(timeMinute);
                }
                var content = new StringContent(ConvertToJsonString(data), Encoding.UTF8, "application/json");
                // A non-success status does not throw and goes to the else branch; network errors
                // and timeouts throw to the caller.
                var response = await client.PostAsync("upstream", content);
                if (response.IsSuccessStatusCode)
                {
                    //Flag synced data here for manual runs/by job
                    await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange.ToString(), GeneralConfig.DatabaseInfo.Database, (int)DataSyncFlag.Synced, (string)data.Operation);
                    // The requests of this batch are flagged Synced (0); Final, here and after the
                    // using block, only reaches requests still pending.
                    await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, GeneralConfig.DatabaseInfo.Database, (int)DataSyncFlag.Final);
                }
                else
                {

                    // RunDate parses back the cutoff string built in TriggerSaleDataSyncing, and
                    // the message reads SyncID from the dynamic payload.
                    var failedModel = new FailedJobModel
                    {
                        JobType = JobType.SaleUpstream,
                        JobId = job.Id,
                        RunDate = Convert.ToDateTime(syncDateRange),
                        Exception = $"Failed to sync the {tableName} around {syncDateRange.ToString()} with SyncID: {data.SyncID} due to api error call status code: {response.StatusCode}"
                    };
                    // Called synchronously, so the failed-job record is written before the Failed
                    // flag.
                    CommonDataAccessHelper.InsertFailedJob(failedModel);

                    await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, GeneralConfig.DatabaseInfo.Database, (int)DataSyncFlag.Failed);
                }
            }
            // This runs after both branches; a failed call's requests stay pending (Failed and
            // Final are both 1 in the bit).
            await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, GeneralConfig.DatabaseInfo.Database, (int)DataSyncFlag.Final);
            return true;
        }

        /// <summary>
        /// Same flow as SyncDataGeneric, but it posts to the data portal account URL while still
        /// using the sale sync API key. It flags only Final on success and Synced on failure.
        /// </summary>
        private async Task<bool> SyncDataGeneric2(dynamic data, string tableName, string syncDateRange, DataSyncModel job, int countData)
        {
            var serviceProvider = new ServiceCollection()
                  .AddHttpClient()
                  .BuildServiceProvider();
            var httpClientFactory = serviceProvider.GetService<IHttpClientFactory>();
            using (var client = httpClientFactory.CreateClient())
            {
                // The relative "upstream" path is resolved against this URL, so the trailing-slash
                // rule applies here as well.
                client.BaseAddress = new Uri(GeneralConfig.DataPortlApiAccount.Url);
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Add("X-Api-Key", SaleSyncConfig.ApiKey.Trim());
                if (countData > 300)
                {
                    double timeMinute = countData / 100;
                    client.Timeout = TimeSpan.FromMinutes(timeMinute);
                }
                string body = ConvertToJsonString(data);
                var content = new StringContent(body, Encoding.UTF8, "application/json");
                var response = await client.PostAsync("upstream", content);
                if (response.IsSuccessStatusCode)
                {
                    //Flag synced data here for manual runs/by job
                    await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, GeneralConfig.DatabaseInfo.Database, (int)DataSyncFlag.Final);
                }
                else
                {

                    var failedModel = new FailedJobModel
                    {
                        JobType = JobType.SaleUpstream,
                        JobId = job.Id,
                        RunDate = Convert.ToDateTime(syncDateRange),
                        Exception = $"Failed to sync the {tableName} around {syncDateRange.ToString()} with SyncID: {data.SyncID} due to api error call status code: {response.StatusCode}"
                    };
                    //caused a failed call to api, revert flags to flag synced equals to 0
                    CommonDataAccessHelper.InsertFailedJob(failedModel);

                    // The last flag on a failed post is Synced, with no Final flag written after
                    // the using block.
                    await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, GeneralConfig.DatabaseInfo.Database, (int)DataSyncFlag.Synced);
                }
            }

            return true;
        }
        /// <summary>
        /// A null object gives an empty string, so a null payload is posted or written as an empty
        /// body.
        /// </summary>
        private static string ConvertToJsonString(object obj)
        {
            return obj != null ? JsonConvert.SerializeObject(obj) : string.Empty;
        }

        private void SubmitLog(string logMessage)
        {
            if (_logger != null)
                _logger.Info(logMessage);
        }
        /// <summary>
        /// The three fetches use the same cutoff, and an exception in any stage skips the later
        /// stages for this job.
        /// </summary>
        private async Task<bool> SyncSalesData(DataSyncModel job, string syncDateRange, GeneralCustomConfigurationModel generalConfig)
        {

            var tableName = job.Filename.Replace(".sql", "");
            // The update and insert payloads are used without a null check, so their counts must
            // be readable.
            var updatePayload = CommonDataAccessHelper.GetSalesData(job, syncDateRange, "Update");

            await HandleSyncDataGeneric(updatePayload.UpdateCount, updatePayload, tableName, syncDateRange, job);

            var insertPayload = CommonDataAccessHelper.GetSalesData(job, syncDateRange, "Insert");

            await HandleSyncDataGeneric(insertPayload.InsertCount, insertPayload, tableName, syncDateRange, job);

            // Only the delete fetch receives the table name, and its result may be null, in which
            // case nothing is sent for deletions.
            var deletedPayload = CommonDataAccessHelper.GetSalesData(job, syncDateRange, "Delete", tableName);

            if (deletedPayload != null)
            {
                // Only entries with IsActive false count, so a payload whose entries are all
                // active is logged as having no data instead of being posted.
                int countDeletedData = deletedPayload.Data.Where(s => s.IsActive == false).Count();
                await HandleSyncDataGenericUrl1(countDeletedData, deletedPayload, tableName, syncDateRange, job);
            }

            return true;
        }

        /// <summary>
        /// Always returns true. A positive count posts the payload, while zero only flags, logs and
        /// may record a finalize run.
        /// </summary>
        private async Task<bool> HandleSyncDataGeneric(int countData, dynamic payLoad, string tableName, string syncDateRange, DataSyncModel job)
        {
            if (countData > 0)
            {
                // The match ignores case, so any table name containing sp_finalizesales also
                // stores the cutoff as the last sales sync time.
                if (tableName.ToLower().Contains("sp_finalizesales"))
                {
                    var result = await SyncDataGeneric(payLoad, tableName, syncDateRange, job, countData);
                    if (result == true)
                    {
                        // Because SyncDataGeneric returns true on every path that does not throw,
                        // this record is written after any completed post, whatever its status.
                        CommonDataAccessHelper.RecordLastSalesSyncExecution(Convert.ToDateTime(syncDateRange), true);
                    }
                }
                else
                {
                    await SyncDataGeneric(payLoad, tableName, syncDateRange, job, countData);
                }
                // Runs for both finalize and ordinary tables, after the post has completed.
                GenerateJsonFile(tableName, payLoad);

            }
            else
            {
                // Only manual runs flag an empty payload as Final; scheduled runs just log it.
                if (_manualRun)
                    CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, GeneralConfig.DatabaseInfo.Database, (int)DataSyncFlag.Final);
                SubmitLog(string.Format(@"{0} has no data to sync. SyncID:{1}", tableName, payLoad.SyncID));
                if (tableName.ToLower().Contains("sp_finalizesales"))
                {

                    // The last sales sync time is recorded even when there was nothing to send.
                    CommonDataAccessHelper.RecordLastSalesSyncExecution(Convert.ToDateTime(syncDateRange), true);
                }
            }
            return true;
        }

        /// <summary>
        /// Passes zero as the count, so delete posts always keep the client's default timeout, and
        /// no finalize time is recorded.
        /// </summary>
        private async Task<bool> HandleSyncDataGenericUrl1(int countData, dynamic payLoad, string tableName, string syncDateRange, DataSyncModel job)
        {
            if (countData > 0)
            {
                await SyncDataGeneric(payLoad, tableName, syncDateRange, job, 0);
                GenerateJsonFile(tableName, payLoad);
            }
            else
            {
                if (_manualRun)
                    CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, GeneralConfig.DatabaseInfo.Database, (int)DataSyncFlag.Final);
                SubmitLog(string.Format(@"{0} has no data to sync. SyncID:{1}", tableName, payLoad.SyncID));
            }
            return true;
        }

        /// <summary>
        /// Writes only when both the manual-run and generate-file switches are set.
        /// </summary>
        private void GenerateJsonFile(string tableName, dynamic payLoad)
        {
            if (_manualRun && _generateJsonFile)
            {
                string destinationPath = SaleSyncConfig.QueriesFilePath + "/Archive";
                if (!Directory.Exists(destinationPath))
                {
                    Directory.CreateDirectory(destinationPath);
                }

                // The file is named after the table alone, so the update, insert and delete
                // payloads of one job overwrite each other, and the last payload written remains.
                string jsonFilename = tableName + ".json";
                string jsonStrPayload = ConvertToJsonString(payLoad);
                // File.WriteAllText replaces any existing file with the same name.
                File.WriteAllText(destinationPath + "\\" + jsonFilename, jsonStrPayload);
            }



        }

        /// <summary>
        /// Writes to the LogFilePath app setting; if that setting is absent, the path is null and
        /// CreateDirectory throws.
        /// </summary>
        private void CreateJsonFile(string tableName, dynamic payLoad)
        {



            string destinationPath = System.Configuration.ConfigurationManager.AppSettings["LogFilePath"];
            if (!Directory.Exists(destinationPath))
            {
                Directory.CreateDirectory(destinationPath);
            }

            string jsonFilename = tableName + ".json";
            string jsonStrPayload = ConvertToJsonString(payLoad);
            File.WriteAllText(destinationPath + "\\" + jsonFilename, jsonStrPayload);

        }
        /// <summary>
        /// Runs the procedures one at a time in the listed order, each on a pool thread, and awaits
        /// each before the next starts.
        /// </summary>
        public async Task ExecuteStoredProceduresWithInterval()
        {
            var storedProcedures = new List<string>
                    {
                        "usp_InsertUniqueSaleRecord",
                        "usp_InsertUniqueSaleItemRecord",
                        "usp_InsertUniqueSaleDiscountRecord",
                        "usp_InsertUniqueSaleItemDiscountRecord",
                        "usp_InsertUniqueSaleMediaRecord",
                        "usp_InsertUniqueSaleTenderRecord",
                        "usp_InsertUniqueSaleTaxRecord",
                        "usp_InsertUniqueCustomerRecord",
                        "usp_InsertUniqueDepartmentRecord",
                        "usp_InsertUniqueDepartmentScheduleRecord",
                        "usp_InsertUniqueDiscountRecord",
                        "usp_InsertUniqueEmployeeRecord",
                        "usp_InsertUniqueEmployeeRateRecord",
                        "usp_InsertUniqueItemRecord",
                        "usp_InsertUniqueItemPriceRecord",
                        "usp_InsertUniqueItemModifierRecord",
                        "usp_InsertUniqueCustomerChargeRecord",
                        "usp_InsertUniqueTaxRecord",
                        "usp_InsertedDeletedID",
                        "UpdateDeleteRequestStatusMI"
                    };

            // The same site id is passed to every procedure.
            string SiteId = GeneralConfig.SiteInformation.SiteId;
            foreach (var storedProcedure in storedProcedures)
            {
                // Execute the stored procedure
                await Task.Run(() => CommonDataAccessHelper.RunLinkServerStoredProcedure(storedProcedure, SiteId));

                // Wait for 1 minute before executing the next stored procedure
                await Task.Delay(TimeSpan.FromMinutes(1));
            }
        }
    }
}
