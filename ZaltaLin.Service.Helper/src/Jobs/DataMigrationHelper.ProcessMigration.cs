/*
 * Migrates one table's rows to remote sync targets page by page. It counts rows in the configured
 * date window and builds one reusable payload with table, store, site and schema details. For each
 * page it fills a query template, loads that page's data and hands the payload to the sync
 * routines chosen by the MigrationSync setting. Counts from the counted sync call are summed and
 * returned. Any failure, including an empty table, is stored as a failed DataSyncing job, logged
 * and rethrown.
 */
using Newtonsoft.Json.Linq;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Configuration;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs
{
    public partial class DataMigrationHelper
    {
        /// <summary>
        /// Returns the sum of counts from SyncDataGeneric, or from SyncDataGeneric2 under
        /// DEVSERVER, across all pages. syncDateRange is passed to every sync call and becomes the
        /// failed job's RunDate.
        /// </summary>
        public async Task<int> ProcessMigration(DataSyncModel job, DateTime syncDateRange)
        {
            var PageNumber = 1;
            // Fixed page size, both substituted into the template and used to split the total into
            // pages.
            var PageSize = 100;                
            var total = 0;              
            var responseTotal = 0;
            string SyncType = String.Empty;
            // Manual runs fill the template's <<SyncType>> with Migration, scheduled runs with
            // AUTOSYNC.
            SyncType = _manualRun ? "Migration" : "AUTOSYNC";

            // The job file name minus its .sql extension names the table, e.g. Orders.sql gives
            // Orders. It is used for counting, schema lookup and the Tables check.
            var tableName = job.Filename.Replace(".sql", "");
            var requestIdentifier = Guid.NewGuid();

            // Row count within the _startdate to _enddate window, which decides between the
            // single-page and paged flow.
            total = await CommonDataAccessHelper.CountDataForSyncingDynamic(tableName, _startdate, _enddate);
            // Pages are counted only when the total is larger than one page. A total of exactly
            // 100 takes the paged branch below as one page, because the other checks total < PageSize.
            var pageCount = total > PageSize ?  GetPageCount(total, PageSize) : 1;

            // Comma-separated table names, read before the try, so a missing Tables setting throws
            // without writing a failed-job record. Names are matched exactly as split, with no
            // trimming.
            var laborDetailsTables = ConfigurationManager.AppSettings["Tables"].Split(',').ToList();               

            var jsonPayLoad = string.Empty;
            try
            {
                // One payload object is built once and reused for every page; only Data and SyncID
                // change afterwards, so the schema lookup runs once per call.
                dynamic payLoad = new ExpandoObject();
                payLoad.TableName = tableName;
                payLoad.SyncID = requestIdentifier;
                payLoad.StoreNumber = _generalConfig.DataPortlApiAccount.StoreNumber;
                payLoad.Schema = CommonDataAccessHelper.GetSchemaInfoDynamicReturn(tableName);
                payLoad.SiteId = _generalConfig.SiteInformation.SiteId;

                // Because this is inside the try, a zero or negative count is recorded as a failed
                // job, logged and rethrown to the caller.
                if(total <= 0){
                    throw new Exception("The table " + tableName + " has no data to migrate.");
                }

                // With 1 to 99 rows a single page numbered 1 is sent, and _pageNumberStarting is
                // not used.
                if (total < PageSize)
                {
                    if (payLoad != null)
                    {
                        jsonPayLoad = string.Empty;
                        // Only tables listed in Tables get the sync start and end dates
                        // substituted; other templates keep any such placeholders as written.
                        if (laborDetailsTables.Contains(tableName))
                        {                                                    
                            jsonPayLoad = FileHelper.Read(job.Path).Replace("<<SyncType>>", SyncType).Replace("<<PageNumber>>", PageNumber.ToString()).Replace("<<PageSize>>", PageSize.ToString()).Replace("<<RequestedDate>>", DateTime.Now.ToString()).Replace("<<SyncStartDate>>", _startdate).Replace("<<SyncEndDate>>", _enddate);
                        }
                        else 
                        {                        
                            jsonPayLoad = FileHelper.Read(job.Path).Replace("<<SyncType>>", SyncType).Replace("<<PageNumber>>", PageNumber.ToString()).Replace("<<PageSize>>", PageSize.ToString()).Replace("<<RequestedDate>>", DateTime.Now.ToString());
                        }

                        // The filled template text goes to the data access helper, whose result
                        // becomes the rows sent for this page.
                        payLoad.Data = CommonDataAccessHelper.GetDataForSyncingDynamic(jsonPayLoad);
                        // Each page goes out with a fresh SyncID, replacing the one set when the
                        // payload was built.
                        payLoad.SyncID = Guid.NewGuid();

                        // The setting is trimmed and upper-cased, so " all " matches ALL. A
                        // missing setting makes ToString throw, which is caught and recorded as a
                        // failed job.
                        if (ConfigurationManager.AppSettings["MigrationSync"].ToString().Trim().ToUpper() == "ALL")
                        {
                            responseTotal += await SyncDataGeneric(payLoad, tableName, syncDateRange, job, PageNumber, PageSize);
                            // Under ALL, SyncDataGeneric2 runs after SyncDataGeneric, but its
                            // result is not added to the total.
                            await SyncDataGeneric2(payLoad, tableName, syncDateRange, job, PageNumber, PageSize);
                            // SyncDataGeneric3 runs on a thread-pool task but is awaited, so pages
                            // are still handled one after another; it receives the payload typed
                            // as ExpandoObject.
                            await Task.Run(() => SyncDataGeneric3(payLoad as ExpandoObject, tableName, syncDateRange, job, PageNumber, PageSize));
                        }
                        else if (ConfigurationManager.AppSettings["MigrationSync"].ToString().Trim().ToUpper() == "DEVSERVER")
                        {                            
                            // DEVSERVER counts SyncDataGeneric2 instead and does not call
                            // SyncDataGeneric.
                            responseTotal += await SyncDataGeneric2(payLoad, tableName, syncDateRange, job, PageNumber, PageSize);
                            await Task.Run(() => SyncDataGeneric3(payLoad as ExpandoObject, tableName, syncDateRange, job, PageNumber, PageSize));
                        }
                        else
                        {
                            // Any other value counts SyncDataGeneric only.
                            responseTotal += await SyncDataGeneric(payLoad, tableName, syncDateRange, job, PageNumber, PageSize);
                            await Task.Run(() => SyncDataGeneric3(payLoad as ExpandoObject, tableName, syncDateRange, job, PageNumber, PageSize));
                        }
                    }
                    else
                    {
                        await Task.Run(() => SyncDataGeneric3(payLoad as ExpandoObject, tableName, syncDateRange, job, PageNumber, PageSize));
                    }
                }
                else
                {
                    // Pages run from _pageNumberStarting through pageCount inclusive, so a
                    // starting page above pageCount sends nothing and the method returns 0.
                    for (var currentPage = _pageNumberStarting; currentPage <= pageCount; currentPage++)
                    {
                        // PageNumber follows the current page, though the calls below pass
                        // currentPage directly.
                        PageNumber = currentPage;
                        jsonPayLoad = string.Empty;
                        if (laborDetailsTables.Contains(tableName))
                        {
                            // The template is re-read from disk for each page, so placeholders are
                            // filled fresh with this page number and a new request time.
                            jsonPayLoad = FileHelper.Read(job.Path).Replace("<<SyncType>>", SyncType).Replace("<<PageNumber>>", currentPage.ToString()).Replace("<<PageSize>>", PageSize.ToString()).Replace("<<RequestedDate>>", DateTime.Now.ToString()).Replace("<<SyncStartDate>>", _startdate).Replace("<<SyncEndDate>>", _enddate);
                        }
                        else
                        {
                            jsonPayLoad = FileHelper.Read(job.Path).Replace("<<SyncType>>", SyncType).Replace("<<PageNumber>>", currentPage.ToString()).Replace("<<PageSize>>", PageSize.ToString()).Replace("<<RequestedDate>>", DateTime.Now.ToString());
                        }
                        payLoad.Data = CommonDataAccessHelper.GetDataForSyncingDynamic(jsonPayLoad);
                        if (payLoad != null)
                        {
                            payLoad.SyncID = Guid.NewGuid();
                            if (ConfigurationManager.AppSettings["MigrationSync"].ToString().Trim().ToUpper() == "ALL")
                            {
                                responseTotal += await SyncDataGeneric(payLoad, tableName, syncDateRange, job, currentPage, PageSize);
                                await SyncDataGeneric2(payLoad, tableName, syncDateRange, job, currentPage, PageSize);
                                await Task.Run(() => SyncDataGeneric3(payLoad as ExpandoObject, tableName, syncDateRange, job, currentPage, PageSize));
                            }
                            else if (ConfigurationManager.AppSettings["MigrationSync"].ToString().Trim().ToUpper() == "DEVSERVER")
                            {                                
                                responseTotal += await SyncDataGeneric2(payLoad, tableName, syncDateRange, job, currentPage, PageSize);
                                await Task.Run(() => SyncDataGeneric3(payLoad as ExpandoObject, tableName, syncDateRange, job, currentPage, PageSize));
                            }
                            else
                            {
                                responseTotal += await SyncDataGeneric(payLoad, tableName, syncDateRange, job, currentPage, PageSize);
                                await Task.Run(() => SyncDataGeneric3(payLoad as ExpandoObject, tableName, syncDateRange, job, currentPage, PageSize));
                            }
                        }
                        else
                        {
                            await Task.Run(() => SyncDataGeneric3(payLoad as ExpandoObject, tableName, syncDateRange, job, currentPage, PageSize));
                        }
                    }
                }
                // Reached only when every page's sync calls finished without throwing.
                return responseTotal;
            }
            catch (Exception ex)
            {
                // The failed-job record keeps only the exception message, along with the job id
                // and run date.
                CommonDataAccessHelper.InsertFailedJob(new FailedJobModel()
                {
                    JobType = JobType.DataSyncing,
                    JobId = job.Id,
                    RunDate = syncDateRange,
                    Exception = ex.Message
                });                                        
                _logger.Error(ex.Message);                
                // Rethrown after recording, so the caller still sees the failure.
                throw ex;
            }
        }
    }
}
