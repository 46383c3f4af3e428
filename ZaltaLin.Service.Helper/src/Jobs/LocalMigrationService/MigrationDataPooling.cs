/*
 * Polls the database helpers for pending work and applies it. The work is deleting call-log rows
 * and their files, running stored migration scripts, and applying each SQL file from a fixed
 * folder once per server. Each Fetch method first checks BaseDataProcessor.DataForProcessingCount
 * under a static lock and returns an empty list while that count is positive. It then works item
 * by item, recording per-item failures instead of throwing. With tryFetch it returns the fetched
 * list; otherwise it also raises OnDataFetched with that list. SQL runs through the DbExecuteAsync
 * family inherited from DBFactoryBase, whose second argument is a site id or an empty string.
 */
using Dapper;
using log4net;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Infrastructure;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs.LocalMigrationService
{
    public class MigrationDataPooling : DBFactoryBase
    {
        /// <summary>
        /// Raised with the fetched list at the end of a Fetch call made with tryFetch false.
        /// </summary>
        public event EventHandler<IList<MigrationModel>> OnDataFetched;
        private ILog _logger;
        private bool _manualRun;
        /// <summary>
        /// The gate in the Fetch methods reads BaseDataProcessor.DataForProcessingCount, not this
        /// property.
        /// </summary>
        public static int DataForProcessingCount { get; set; } = 0;
        private DataSyncModel _manualJob;
        private bool _generateJsonFile;

        /// <summary>
        /// Static, so the gate check is serialized across all instances.
        /// </summary>
        private static object _locker = new object();

        public GeneralCustomConfigurationModel GeneralConfig { get; private set; }

        public DataSyncCustomConfigModel DataSyncConfig { get; private set; }

        public MigrationDataPooling(GeneralCustomConfigurationModel generalConfig, DataSyncCustomConfigModel dataSyncConfig, ILog logger = null, bool manualRun = false)
        {
            this.GeneralConfig = generalConfig;
            this.DataSyncConfig = dataSyncConfig;
            this._logger = logger;
            this._manualRun = manualRun;
        }

        /// <summary>
        /// Reads the deletion list twice: once before the gate for the work loop, and once inside
        /// the try for the return value and event. For each entry the SIConnectCallLogs row is
        /// deleted by Id, and the file at its Filename is deleted only when DbExecuteAsync reports
        /// success. A failure on one entry is stored as a failed job of type Deletelogs, and the
        /// loop goes on.
        /// </summary>
        public async Task<IList<MigrationModel>> FetchDataForDeletionFromTable(bool tryFetch = false)
        {
            var dataToReturn = new List<MigrationModel>();
            var fetchlogsfordeletion = CommonDataAccessHelper.GetDataForDeletion(true);

            lock (_locker)
            {
                if (BaseDataProcessor.DataForProcessingCount > 0)
                {
                    return dataToReturn;
                }
            }

            try
            {

                var jobs = this.FetchFromDeletionDb();
                dataToReturn = jobs?.ToList();
                if (fetchlogsfordeletion != null && fetchlogsfordeletion.Count > 0)
                {
                    foreach (var job in fetchlogsfordeletion)
                    {
                        try
                        {
                            string query = $@"DELETE FROM SIConnectCallLogs 
                                                WHERE Id = {job.Id}";

                            bool isLogDeleted = await DbExecuteAsync<bool>(query, string.Empty);
                            if (isLogDeleted)
                                File.Delete(job.Filename);
                        }
                        catch (Exception ex)
                        {
                            CommonDataAccessHelper.InsertFailedJob(new FailedJobModel()
                            {
                                JobType = Enums.JobType.Deletelogs,
                                JobId = 11,
                                RunDate = DateTime.Now,
                                Exception = ex.Message
                            });
                        }
                    }
                }
                else
                {
                    // Logged only when there was nothing to delete.
                    _logger?.Info($"Data found  {dataToReturn.Count}. Execution time of {DateTime.Now}");
                }

                // With tryFetch the list is returned without notifying subscribers.
                if (tryFetch)
                {
                    return dataToReturn;
                }
                else
                {
                    OnDataFetched?.Invoke(this, dataToReturn);
                }


                return dataToReturn;
            }
            catch (SqlException sx)
            {
                // Errors outside the per-item loop, such as from the data fetch, are logged and
                // rethrown to the caller.
                _logger?.Error(sx);
                throw;
            }
            catch (Exception ex)
            {
                _logger?.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs each pending migration log entry. The script text is read from the file named in
        /// the entry and executed, and the entry's Message is set to MIGRATED on success. An error
        /// on one entry becomes a failed job of type Backgroundproccess.
        /// </summary>
        public async Task<IList<MigrationModel>> FetchDataFromTable(bool tryFetch = false)
        {
            var dataToReturn = new List<MigrationModel>();
            var fetchlogs = CommonDataAccessHelper.GetDataMigration(true);
            lock (_locker)
            {
                if (BaseDataProcessor.DataForProcessingCount > 0)
                {
                    return dataToReturn;
                }
            }

            try
            {

                var jobs = this.FetchFromDb();
                dataToReturn = jobs?.ToList();

                if (fetchlogs != null && fetchlogs.Count > 0)
                {
                    foreach (var job in fetchlogs)
                    {
                        try
                        {
                            bool IsSuccessfullyMigrate = false;
                            string queryString = FileHelper.Read(job.Filename);

                            // With UseNewDataFlow true, the entry's SiteId is passed as the second
                            // argument; otherwise an empty string is passed. A missing or
                            // non-boolean setting throws and lands in the per-entry catch.
                            if (Boolean.Parse(ConfigurationManager.AppSettings["UseNewDataFlow"]))
                            {
                                IsSuccessfullyMigrate = await DbExecuteAsync<bool>(queryString, job.SiteId.ToString());
                            }
                            else
                            {
                                IsSuccessfullyMigrate = await DbExecuteAsync<bool>(queryString, string.Empty);
                            }

                            if (IsSuccessfullyMigrate)
                            {
                                await UpdateLogs(job.Id, "MIGRATED");

                                // Site 99 entries whose destination table is "item", ignoring case
                                // and surrounding spaces, also call EcommMenulist; its result is
                                // not checked.
                                if (job.SiteId == 99 && job.TableDestination.Trim().ToLower() == "item")
                                {
                                    await EcommMenulist();
                                }

                            }
                            // Entries with no records are marked MIGRATED even when execution did
                            // not report success, as long as it did not throw. An entry that also
                            // succeeded is updated twice.
                            if (job.TotalRecord <= 0)
                            {
                                await UpdateLogs(job.Id, "MIGRATED");
                            }
                        }
                        catch (Exception ex)
                        {
                            CommonDataAccessHelper.InsertFailedJob(new FailedJobModel()
                            {
                                JobType = Enums.JobType.Backgroundproccess,
                                JobId = 2,
                                RunDate = DateTime.Now,
                                Exception = ex.Message
                            });
                        }
                    }
                }
                else
                {
                    _logger?.Info($"Data found  {dataToReturn.Count}. Execution time of {DateTime.Now}");
                }

                if (tryFetch)
                {
                    return dataToReturn;
                }
                else
                {
                    OnDataFetched?.Invoke(this, dataToReturn);
                }


                return dataToReturn;
            }
            catch (SqlException sx)
            {
                _logger?.Error(sx);
                throw;
            }
            catch (Exception ex)
            {
                _logger?.Error(ex);
                throw;
            }
        }

        private IList<MigrationModel> FetchFromDb()
        {
            return CommonDataAccessHelper.GetDataMigration(true);
        }

        private IList<MigrationModel> FetchFromDeletionDb()
        {
            return CommonDataAccessHelper.GetDataForDeletion(true);
        }

        /// <summary>
        /// Sends a GET to the menu path under the EcommMenuUrl base with a JSON Accept header and
        /// returns true on a success status. Non-success statuses and any exception, including one
        /// from a missing setting, are logged and yield false.
        /// </summary>
        public async Task<bool> EcommMenulist()
        {
            try
            {
                bool hasResponse = false;
                using (HttpClient client = new HttpClient())
                {
                    client.BaseAddress = new Uri(ConfigurationManager.AppSettings["EcommMenuUrl"].ToString());
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    var response = await client.GetAsync("/api_j2store/menu.php");
                    if (response.IsSuccessStatusCode)
                    {
                        var responseString = await response.Content.ReadAsStringAsync();
                        hasResponse = true;
                        return hasResponse;
                    }
                    else
                    {
                        hasResponse = false;
                        _logger?.Error("Error on executing EcommMenulist");
                        return hasResponse;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.Error("Error on executing EcommMenulist", ex);
            }
            return false;

        }

        /// <summary>
        /// Sets the Message column of one SIConnectCallLogs row. Single quotes in the status are
        /// doubled so the text stays one SQL literal ("can't" becomes "can''t"). Id is an int, so
        /// it is inlined as a number.
        /// </summary>
        public async Task<bool> UpdateLogs(int Id, string statusMessages)
        {
            string safeStatus = statusMessages?.Replace("'", "''");
            string query = $@"UPDATE SIConnectCallLogs
                                    SET [Message] = '{safeStatus}' WHERE ID = {Id}";
            return await DbExecuteAsync<bool>(query, string.Empty);
        }

        public async Task<bool> SIA_Query(int ServerName, string statusMessages, string fileName)
        {
            string safeStatus = statusMessages?.Replace("'", "''");
            string safeFileName = fileName?.Replace("'", "''");
            string query = $@"UPDATE SIA_Querys
                                        SET [Status] = '{safeStatus}' 
                                        WHERE ServerName = '{ServerName}'
                                        AND TableName = '{safeFileName}'
 
                                        IF @@ROWCOUNT = 0
                                            INSERT INTO SIA_Querys([DateProcess], [ServerName], [TableName], [Status])
	                                        VALUES('{DateTime.Now:s}','{ServerName}','{safeFileName}','{safeStatus}')
                                        ELSE 
	                                        PRINT 'Rows were updated...'";
            return await DbExecuteAsync<bool>(query, string.Empty);
        }

        /// <summary>
        /// Counts SUCCESS rows for the server and file name; a nonzero count means the script was
        /// already applied there.
        /// </summary>
        public async Task<int> SIA_QueryExists(int ServerName, string fileName)
        {
            string safeFileName = fileName?.Replace("'", "''");
            string query = $@"SELECT COUNT(*) FROM SIA_Querys
                                        WHERE ServerName = '{ServerName}'
                                        AND TableName = '{safeFileName}'
                                        AND Status = 'SUCCESS'";

            return await DbQuerySingleAsync<int>(query, string.Empty);
        }

        /// <summary>
        /// For every server from GetAllServer, finds each *.sql file under the fixed scripts folder
        /// and its subfolders. It runs each file that SIA_QueryExists does not yet report as
        /// SUCCESS for that site, then records SUCCESS. The first failure records FAILED for the
        /// current file name and abandons that server's remaining files for this call. Because only
        /// successes are skipped, those files are retried on the next poll.
        /// </summary>
        public async Task<IList<MigrationModel>> FetchDataFromTableQuery(bool tryFetch = false)
        {
            string fileName = string.Empty;
            var dataToReturn = new List<MigrationModel>();
            var fetchlogs = CommonDataAccessHelper.GetAllServer(true);
            lock (_locker)
            {
                if (BaseDataProcessor.DataForProcessingCount > 0)
                {
                    return dataToReturn;
                }
            }

            try
            {
                var jobs = this.FetchFromDbQuery();
                dataToReturn = jobs?.ToList();

                if (fetchlogs != null && fetchlogs.Count > 0)
                {
                    int siteid = 0;
                    foreach (var job in fetchlogs)
                    {
                        try
                        {
                            string[] files = Directory.GetFiles("c:\\SIC_Scripts\\SIC_Required_Auto\\", "*.sql", SearchOption.AllDirectories);
                            siteid = job.SiteId;

                            // Read once per server, so a missing or invalid setting fails that
                            // server through the catch below.
                            bool useNewDataFlow = Boolean.Parse(ConfigurationManager.AppSettings["UseNewDataFlow"]);

                            foreach (var file in files.ToList())
                            {
                                fileName = Path.GetFileName(file);
                                string sqlQuery = FileHelper.Read(file);
                                if (await SIA_QueryExists(siteid, Path.GetFileName(file)) == 0)
                                {
                                    if (useNewDataFlow)
                                    {
                                        await DbExecuteNonQueryAsync<bool>(sqlQuery, siteid.ToString());
                                    }
                                    else
                                    {
                                        await DbExecuteNonQueryAsync<bool>(sqlQuery, string.Empty);
                                    }

                                    await SIA_Query(siteid, "SUCCESS", Path.GetFileName(file));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger?.Error(ex);
                            await SIA_Query(siteid, "FAILED", fileName);
                        }
                    }
                }
                else
                {
                    _logger?.Info($"Data found  {dataToReturn.Count}. Execution time of {DateTime.Now}");
                }

                if (tryFetch)
                {
                    return dataToReturn;
                }
                else
                {
                    OnDataFetched?.Invoke(this, dataToReturn);
                }


                return dataToReturn;
            }
            catch (SqlException sx)
            {
                _logger?.Error(sx);
                throw;
            }
            catch (Exception ex)
            {
                _logger?.Error(ex);
                throw;
            }
        }

        private IList<MigrationModel> FetchFromDbQuery()
        {
            return CommonDataAccessHelper.GetAllServer(true);
        }
    }
}
