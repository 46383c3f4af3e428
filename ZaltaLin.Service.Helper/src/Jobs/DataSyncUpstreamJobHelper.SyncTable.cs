/*
 * Pushes one table's changed and deleted rows from the local database to the data portal. A SQL
 * script with placeholders is filled in and run to fetch changed rows, and the deleted rows come
 * from the same date range. Both go into a dynamic payload with the table schema and one sync id.
 * The payload is sent to the endpoints named by Url and Url2: once per enterprise site when the
 * table is in upload scope, otherwise once for the local site. Any exception is recorded as a
 * failed job, and the table's rows are flagged as failed.
 */
using Newtonsoft.Json.Linq;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Infrastructure;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using static ZaltaLin.Service.Helper.Common.CommonEnum;

namespace ZaltaLin.Service.Helper.Jobs
{
	public partial class DataSyncUpstreamJobHelper
	{
		/// <summary>
		/// Returns true when a payload reached the sending steps. Returns false on missing
		/// configuration, when there is nothing to send, or after an exception.
		/// </summary>
		private async Task<bool> SyncTable(DataSyncModel job, string syncDateRange, GeneralCustomConfigurationModel generalConfig)
		{
			// The value is substituted into the script, so a manual run and a scheduled run
			// produce distinguishable rows.
			var syncType = _manualRun ? "MANUAL" : "AUTOSYNC";
			var tableName = job.Filename.Replace(".sql", "");
			// Placeholders are plain text replacements, so the date range string goes into the SQL
			// exactly as passed.
			var script = FileHelper.Read(job.Path).Replace("<<SyncType>>", syncType).Replace("<<RequestedDate>>", syncDateRange.ToString());

			// One id per call, so every site payload sent below carries the same SyncID.
			var syncId = Guid.NewGuid();
			var countUpload = 0;
			var countDeletedData = 0;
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
				SubmitLog($"Error Occured: SiteID is missing, cannot perform uppstream.");
				return false;
			}
			dynamic payLoad = new ExpandoObject();

			try
			{
				var result = CommonDataAccessHelper.GetDataForSyncingDynamic(script);
				var key = CommonDataAccessHelper.GetPrimaryKeyColumnName(tableName);
				var deletedData = CommonDataAccessHelper.GetDeletedDatas(tableName, syncDateRange, generalConfig.DatabaseInfo.Database, key);
				// Rows are marked as in sync before anything is sent. If only deleted rows exist,
				// nothing is flagged here.
				if (result.Count > 0)
				{

					await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, generalConfig.DatabaseInfo.Database, (int)SyncStatus.Sync);
				}

				payLoad.Data = result;
				payLoad.DeletedDatas = deletedData;
				countUpload = payLoad.Data.Count;
				countDeletedData = payLoad.DeletedDatas.Count;

				SubmitLog(string.Format("Hit upstream for table: {0} || Count :: {1}", tableName, countUpload));

				// Returning early skips the site lookup and any HTTP work when there are neither
				// changed nor deleted rows.
				if (countUpload <= 0 && countDeletedData <= 0)
				{
					return false;
				}
				// Sites are looked up by store number, while upload scope is looked up by the
				// local site id and this table. Both lists must be non-empty for the per-site
				// branch.
				var siteList = CommonDataAccessHelper.GetEnterpriseLevel<EnterpriseSitesLevel>(generalConfig.DatabaseInfo.Database, Convert.ToInt32(generalConfig.DataPortlApiAccount.StoreNumber), "SIA_EnterpriseSites");
				var uploadScopeData = CommonDataAccessHelper.GetEnterpriseLevel<EnterpriseTableLevel>(generalConfig.DatabaseInfo.Database, Convert.ToInt32(generalConfig.SiteInformation.SiteId), "SIA_EnterpriseTable", tableName);
				if (siteList.Count > 0 && uploadScopeData.Count > 0)
				{
					var tableSchemaInfo = CommonDataAccessHelper.GetSchemaInfoDynamicReturn(tableName);
					foreach (var site in siteList)
					{
						// A fresh object per site stops fields set for the previous site from
						// carrying over. Data and deleted rows are the same lists for every site.
						payLoad = new ExpandoObject();

						payLoad.Data = result;
						payLoad.DeletedDatas = deletedData;

						payLoad.TableName = tableName;
						payLoad.SyncID = syncId;
						payLoad.StoreNumber = generalConfig.DataPortlApiAccount.StoreNumber;
						payLoad.Schema = tableSchemaInfo;
						// The local site is tagged as upstream only, and every other site is
						// tagged for downstream.
						payLoad.ForDownsTream = (site.SiteId.ToString() == generalConfig.SiteInformation.SiteId) ? "UpstreamOnly" : "ForDownsTream";
						payLoad.SiteId = site.SiteId.ToString();
						countUpload = payLoad.Data.Count;
						countDeletedData = payLoad.DeletedDatas.Count;
						if (payLoad != null)
						{
							// Row counts come from each row's User_Activity field. For example,
							// three rows marked INSERT, INSERT, UPDATE log Insert: 2 and Update:
							// 1.
							var countInsert = ((IEnumerable)result).Cast<dynamic>().Where(p => p.User_Activity == "INSERT").Count();
							var countUpdate = ((IEnumerable)result).Cast<dynamic>().Where(p => p.User_Activity == "UPDATE").Count();
							await Task.Run(() => SubmitLog($"Table: {tableName} || Insert: {countInsert} ||| Update: {countUpdate} |||| Delete : {countDeletedData} => DateTime:: {syncDateRange}"));
							//Step 1.1 Sync for individual enterprise
							if (!string.IsNullOrEmpty(generalConfig.DataPortlApiAccount.Url))
							{
								await SyncDataGeneric(payLoad, tableName, syncDateRange, job);
							}
							//Step 1.2 Sync for downstream data Enterprise
							if (!string.IsNullOrEmpty(generalConfig.DataPortlApiAccount.Url2))
							{
								await HandleSyncDataGeneric(countUpload, payLoad, tableName, syncDateRange, job);
							}
						}
					}
					return true;
				}
				// This path reuses the payload from above, which already holds Data and
				// DeletedDatas, and sends it once for the local site.
				payLoad.TableName = tableName;
				payLoad.SyncID = syncId;
				payLoad.StoreNumber = generalConfig.DataPortlApiAccount.StoreNumber;
				payLoad.Schema = CommonDataAccessHelper.GetSchemaInfoDynamicReturn(tableName);
				payLoad.ForDownsTream = "UpStreamOnly";
				payLoad.SiteId = generalConfig.SiteInformation.SiteId;
				if (payLoad != null || countDeletedData > 0)
				{
					var countInsert = ((IEnumerable)result).Cast<dynamic>().Where(p => p.User_Activity == "INSERT").Count();
					var countUpdate = ((IEnumerable)result).Cast<dynamic>().Where(p => p.User_Activity == "UPDATE").Count();
					SubmitLog(string.Format("Table: {0} || Insert: {1} ||| Update: {2} |||| Delete : {3} => DateTime:: {4}", tableName, countInsert, countUpdate, countDeletedData, syncDateRange));
					if (!string.IsNullOrEmpty(generalConfig.DataPortlApiAccount.Url))
					{
						await SyncDataGeneric(payLoad, tableName, syncDateRange, job);
					}
					if (!string.IsNullOrEmpty(generalConfig.DataPortlApiAccount.Url2))
					{
						await HandleSyncDataGeneric(countUpload, payLoad, tableName, syncDateRange, job);
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				// RunDate is parsed from the range string, so a value that cannot be converted to
				// a date throws inside this handler.
				CommonDataAccessHelper.InsertFailedJob(new FailedJobModel()
				{
					JobType = Enums.JobType.DataSyncing,
					JobId = job.Id,
					RunDate = Convert.ToDateTime(syncDateRange),
					Exception = $"{tableName}:{ex.Message}"
				});
				await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, generalConfig.DatabaseInfo.Database, (int)SyncStatus.Failed);
				_logger.Error(ex.Message);
			}

			// Every path inside the try returns, so only the exception path reaches this line.
			await CommonDataAccessHelper.FlagSyncDataAsync(tableName, syncDateRange, generalConfig.DatabaseInfo.Database, (int)SyncStatus.Synced);
			return false;
		}
	}
}
