/*
 * Reads one table's rows in pages through a SQL template file and sends each page to a SignalR
 * hub. The table name comes from the job's file name, and its rows are counted for the configured
 * start and end dates. For each page, placeholders in the template are filled in and the query
 * result is put on one shared dynamic payload. That payload is passed to another
 * SyncDataGenericbyFile overload, whose returned count is summed, and is then sent over a new hub
 * connection. Any failure is recorded as a failed data-syncing job, logged and rethrown.
 */
using Exceptionless;
using log4net;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Dtos;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Dynamic;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs
{
    public partial class DataMigrationHelper
    {
        /// <summary>
        /// Returns the sum of the counts that the other overload reports, with one call for each
        /// page processed.
        /// </summary>
        public async Task<int> SyncDataGenericbyFile(DataSyncModel job, DateTime syncDateRange)
        {
            int totalCount = 0;
            var pageSize = 100;
            int pageNumber = 1;
            int syncCount = 0;

            Guid syncId = Guid.NewGuid();

            // For example, a job file "Orders.sql" gives the table name "Orders", which is used
            // for counting, the schema and the payload.
            string tableName = job.Filename.Replace(".sql", "");

            string syncType = _manualRun ? "Migration" : "AUTOSYNC";

            totalCount = await CommonDataAccessHelper.CountDataForSyncingDynamic(tableName, _startdate, _enddate);

            // For example, 100 rows gives a page count of 1 because 100 is not greater than
            // pageSize, while 250 rows uses GetPageCount(250, 100).
            int pageCount = totalCount > pageSize ? GetPageCount(totalCount, pageSize) : 1;

            try
            {
                // Built once with the fields shared by every page; only Data changes from page to
                // page.
                dynamic payLoad = new ExpandoObject();
                payLoad.TableName = tableName;
                payLoad.SyncID = syncId;
                payLoad.StoreNumber = _generalConfig.DataPortlApiAccount.StoreNumber;
                payLoad.Schema = CommonDataAccessHelper.GetSchemaInfoDynamicReturn(tableName);
                payLoad.SiteId = _generalConfig.SiteInformation.SiteId;

                // A table with no rows ends up in the catch block below, so it is recorded as a
                // failed job and not treated as an empty success.
                if (totalCount <= 0)
                {
                    throw new Exception($"The table {tableName} has no data to migrate.");
                }

                // Fewer than 100 rows are sent as page 1 only, while exactly 100 rows goes to the
                // loop below with a page count of 1.
                if (totalCount < pageSize)
                {
                    if (payLoad != null)
                    {
                        var sheduledData = FileHelper.Read(job.Path);

                        // Each placeholder in the template is replaced by text; RequestedDate is
                        // the local time in the current culture's default format.
                        string syncQuery = sheduledData.Replace("<<SyncType>>", syncType).Replace("<<PageNumber>>", pageNumber.ToString()).Replace("<<PageSize>>", pageSize.ToString()).Replace("<<RequestedDate>>", DateTime.Now.ToString());

                        payLoad.Data = CommonDataAccessHelper.GetDataForSyncingDynamic(syncQuery);

                        // The overload's count is added before the hub transfer starts.
                        syncCount += await SyncDataGenericbyFile(payLoad, tableName, syncDateRange, job, pageNumber, pageSize);

                        // The hub calls block with Wait, so they run on a pool thread, and
                        // awaiting it delays the next step until this page's transfer ends.
                        await Task.Run(() =>
                        {
                            using (var epiDataHubConnection = new EpiDataHubConnection(_logger))
                            {
                                epiDataHubConnection.Connect(_token);

                                var RegEventRef = epiDataHubConnection.HubProxy.On<dynamic>("OnInsert_" + _generalConfig.SiteInformation.SiteIdCSV, result =>
                                {
                                });
                                // TransferTableData sends the payload, and then
                                // RemoveHubConnection is called before the using block disposes
                                // the connection.
                                epiDataHubConnection.HubProxy.Invoke<DataTransferResultDto<dynamic>>("TransferTableData", payLoad).Wait();
                                epiDataHubConnection.HubProxy.Invoke("RemoveHubConnection").Wait();
                            }
                        });
                    }
                }
                else
                {
                    // The loop starts at _pageNumberStarting rather than 1; if that is greater
                    // than pageCount, no page is sent and 0 is returned.
                    for (int intCounter = _pageNumberStarting; intCounter <= pageCount; intCounter++)
                    {
                        pageNumber = intCounter;
                        var sheduledData = FileHelper.Read(job.Path);

                        string syncQuery = sheduledData.Replace("<<SyncType>>", syncType).Replace("<<PageNumber>>", pageNumber.ToString()).Replace("<<PageSize>>", pageSize.ToString()).Replace("<<RequestedDate>>", DateTime.Now.ToString());

                        // Overwriting Data means each transfer carries only this page's rows.
                        payLoad.Data = CommonDataAccessHelper.GetDataForSyncingDynamic(syncQuery);

                        if (payLoad != null)
                        {
                            syncCount += await SyncDataGenericbyFile(payLoad, tableName, syncDateRange, job, pageNumber, pageSize);

                            await Task.Run(() =>
                            {
                                using (var epiDataHubConnection = new EpiDataHubConnection(_logger))
                                {
                                    epiDataHubConnection.Connect(_token);

                                    var RegEventRef = epiDataHubConnection.HubProxy.On<dynamic>("OnInsert_" + _generalConfig.SiteInformation.SiteIdCSV, result =>
                                    {
                                    });
                                    epiDataHubConnection.HubProxy.Invoke<DataTransferResultDto<dynamic>>("TransferTableData", payLoad).Wait();
                                    epiDataHubConnection.HubProxy.Invoke("RemoveHubConnection").Wait();
                                }
                            });
                        }
                    }
                }

                return syncCount;
            }
            catch (Exception ex)
            {
                // The job id and run date are stored with the failure before it is logged and
                // rethrown to the caller.
                CommonDataAccessHelper.InsertFailedJob(new FailedJobModel
                {
                    JobType=Enums.JobType.DataSyncing,
                    JobId=job.Id,
                    RunDate=syncDateRange,
                    Exception=ex.Message
                });

                _logger.Error(ex.Message);

                throw ex;
            }
        }
    }
}
