/*
 * Runs one upstream sale sync job for a single table. It loads the job's SQL script, fills in its
 * placeholders, reads changed rows and deleted keys, and sends them to whichever endpoints are
 * configured. If enterprise site and table-scope rows exist, it builds one payload per site;
 * otherwise it sends one payload for this site only. After each send it logs insert, update and
 * delete counts. Any exception records a failed job, resets the sync flag to 0 and returns false.
 */
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs
{
    public partial class SaleUpstreamSyncJobHelper
    {
        /// <summary>
        /// Returns false when config is missing, when there is nothing to send, or when an
        /// exception is caught. Otherwise it returns true once the sends have run, because the
        /// isSynced results from the send helpers are never read.
        /// </summary>
        public async Task<bool> RunJobSaleUpstreamHelper(DataSyncModel job, string syncDateRange)
        {
            string script = FileHelper.Read(job.Path);
            string runBy = this._manualRun ? "MANUAL" : "AUTOSYNC";
            // The table name is the file name with every ".sql" removed, so "Sales.sql" becomes
            // "Sales". It is used for the primary key, schema, flag and logging calls.
            var tableName = job.Filename.Replace(".sql", "");
            // <<SyncType>> becomes MANUAL or AUTOSYNC, and <<RequestedDate>> becomes the date
            // range string exactly as passed in.
            var storeupStream = script.Replace("<<SyncType>>", runBy).Replace("<<RequestedDate>>", syncDateRange.ToString());
            // One id is created per run, so every per-site payload built below carries the same
            // SyncID.
            var syncID = Guid.NewGuid();
            int count = 0;
            int countDeletedData = 0;

            // These checks run outside the try block, so a missing config returns false without
            // recording a failed job or resetting any flag.
            if (GeneralConfig == null)
            {
                this.SubmitLog("Error occured: General config is null");
                return false;
            }

            if (GeneralConfig.SiteInformation == null)
            {
                this.SubmitLog("Error occured: General Site Information config is null");
                return false;
            }

            if (string.IsNullOrEmpty(this.GeneralConfig.SiteInformation.SiteId))
            {
                this.SubmitLog("Error Occured: SiteID is missing, cannot perform uppstream.");
                return false;
            }

            dynamic payLoad = new ExpandoObject();
            try
            {
                // data is dynamic. Later code reads its Count and enumerates items that expose
                // User_Activity.
                dynamic data = CommonDataAccessHelper.GetDataForSyncingDynamic(storeupStream);

                var primaryKeyColumnName = CommonDataAccessHelper.GetPrimaryKeyColumnName(tableName);
                var deletedDatas = CommonDataAccessHelper.GetDeletedDatas(tableName, syncDateRange, GeneralConfig.DatabaseInfo.Database, primaryKeyColumnName);

                // The table is flagged with the Sync status only when there are changed rows; a
                // run with only deleted rows is not flagged.
                if (data.Count > 0)
                {
                    await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, GeneralConfig.DatabaseInfo.Database, (int)Common.CommonEnum.SyncStatus.Sync);
                }

                payLoad.Data = data;
                payLoad.DeletedDatas = deletedDatas;
                count = payLoad.Data.Count;
                countDeletedData = payLoad.DeletedDatas.Count;


                this.SubmitLog($"Hit upstream for table: {tableName} || Count :: {count}");

                // Returns false only when both counts are zero, for example 0 changed rows and 0
                // deleted rows.
                if (count <= 0 && (countDeletedData <= 0))
                    return false;

                // Sites are looked up by store number, while the upload scope is looked up by this
                // site's id and the table name. Both lists must be non-empty to take the per-site
                // path.
                var siteList = CommonDataAccessHelper.GetEnterpriseLevel<EnterpriseSitesLevel>(GeneralConfig.DatabaseInfo.Database, Convert.ToInt32(GeneralConfig.DataPortlApiAccount.StoreNumber), "SIA_EnterpriseSites");
                var uploadScopeData = CommonDataAccessHelper.GetEnterpriseLevel<EnterpriseTableLevel>(GeneralConfig.DatabaseInfo.Database, Convert.ToInt32(GeneralConfig.SiteInformation.SiteId), "SIA_EnterpriseTable", tableName);

                if (siteList.Count > 0 && uploadScopeData.Count > 0)
                {
                    // The schema is read once and shared by every site's payload.
                    var tableSchemaInfo = CommonDataAccessHelper.GetSchemaInfoDynamicReturn(tableName);

                    foreach (var site in siteList)
                    {

                        // A fresh object per site lets TableName, SiteId and ForDownsTream differ
                        // per site, while Data and DeletedDatas point to the same objects.
                        payLoad = new ExpandoObject();

                        payLoad.Data = data;
                        payLoad.DeletedDatas = deletedDatas;
                        payLoad.TableName = tableName;
                        payLoad.SyncID = syncID;
                        payLoad.StoreNumber = GeneralConfig.DataPortlApiAccount.StoreNumber;
                        payLoad.Schema = tableSchemaInfo;
                        // With this site "12" and sites 12 and 15, the payload for site 12 gets
                        // "UpstreamOnly" and the payload for site 15 gets "ForDownsTream".
                        payLoad.ForDownsTream = site.SiteId.ToString() != this.GeneralConfig.SiteInformation.SiteId ? "ForDownsTream" : "UpstreamOnly";
                        payLoad.SiteId = site.SiteId.ToString();

                        count = payLoad.Data.Count;
                        countDeletedData = payLoad.DeletedDatas.Count;

                        if (payLoad != null)
                        {
                            // Only rows whose User_Activity is INSERT or UPDATE are counted;
                            // deleted keys are counted separately. These counts are the same for
                            // every site because data is shared.
                            int countInsert = ((IEnumerable)data).Cast<dynamic>().Where(p => p.User_Activity == "INSERT").Count();
                            int countUpdate = ((IEnumerable)data).Cast<dynamic>().Where(p => p.User_Activity == "UPDATE").Count();

                            // Each configured endpoint is called in turn, and neither call depends
                            // on the other's result.
                            if (!string.IsNullOrEmpty(this.GeneralConfig.DataPortlApiAccount.Url))
                            {
                                bool isSynced = await HandleSyncDataGenericUrl1(count, payLoad, tableName, syncDateRange, job);
                            }
                            if (!string.IsNullOrEmpty(this.SaleSyncConfig.BaseUri))
                            {
                                bool isSynced = await HandleSyncDataGeneric(count, payLoad, tableName, syncDateRange, job);
                            }

                            // The logger runs once per site, so the same counts are written once
                            // for each site in the list.
                            await Task.Run(() => this.InsertSaleLogger(tableName, syncDateRange, countInsert, countUpdate, countDeletedData));
                        }
                        else
                        {
                            await Task.Run(() => this.InsertSaleLogger(tableName, syncDateRange, 0, 0, countDeletedData));
                        }
                    }

                    return true;
                }

                // Fallback when there are no sites or no scope rows: one payload for this site,
                // marked for upstream only.
                payLoad.TableName = tableName;
                payLoad.SyncID = syncID;
                payLoad.StoreNumber = GeneralConfig.DataPortlApiAccount.StoreNumber;
                payLoad.Schema = CommonDataAccessHelper.GetSchemaInfoDynamicReturn(tableName);
                payLoad.ForDownsTream = "UpStreamOnly";
                payLoad.SiteId = GeneralConfig.SiteInformation.SiteId;
                payLoad.Data = data;
                payLoad.DeletedDatas = deletedDatas;

                count = payLoad.Data.Count;
                countDeletedData = payLoad.DeletedDatas.Count;

                if (payLoad != null || countDeletedData > 0)
                {
                    int countInsert = ((IEnumerable)data).Cast<dynamic>().Where(p => p.User_Activity == "INSERT").Count();
                    int countUpdate = ((IEnumerable)data).Cast<dynamic>().Where(p => p.User_Activity == "UPDATE").Count();

                    if (!string.IsNullOrEmpty(this.GeneralConfig.DataPortlApiAccount.Url))
                    {
                        bool isSynced = await HandleSyncDataGenericUrl1(count, payLoad, tableName, syncDateRange, job);
                    }
                    if (!string.IsNullOrEmpty(this.SaleSyncConfig.BaseUri))
                    {
                        bool isSynced = await HandleSyncDataGeneric(count, payLoad, tableName, syncDateRange, job);
                    }

                    await Task.Run(() => this.InsertSaleLogger(tableName, syncDateRange, countInsert, countUpdate, countDeletedData));
                }
                else
                {
                    await Task.Run(() => this.InsertSaleLogger(tableName, syncDateRange, 0, 0, countDeletedData));
                }

                return true;
            }
            catch (Exception ex)
            {
                // RunDate comes from Convert.ToDateTime on syncDateRange, so that string has to
                // parse as a date.
                CommonDataAccessHelper.InsertFailedJob(new FailedJobModel
                {
                    JobType = JobType.SaleUpstream,
                    JobId = job.Id,
                    RunDate = Convert.ToDateTime(syncDateRange),
                    Exception = $"{job.Filename.Replace(".sql", "")}:{ex.Message}"
                });
                // Sets the table's flag for the range back to 0, undoing the Sync flag that may
                // have been set before the failure.
                await CommonDataAccessHelper.FlagSyncDataAsync(job.Filename.Replace(".sql", ""), syncDateRange, GeneralConfig.DatabaseInfo.Database, 0);
                this._logger.Error(ex.Message);
                return false;
            }
        }
    }
}
