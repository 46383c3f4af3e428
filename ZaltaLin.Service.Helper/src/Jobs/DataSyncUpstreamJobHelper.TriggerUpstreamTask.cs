/*
 * Pushes local SQLite table data up to a worker service in two ways. TriggerUpstreamTask first
 * relays stories and favourites fetched from the job's SiWorkerServiceEndpoint. It then walks a
 * fixed map of upload data types to table names and hands each eligible table to
 * CallUpstreamingBatches, which pages the table in 100-row batches and uploads each batch as JSON.
 * ReSyncAllTables instead uploads one adapter-chosen table until a batch comes back empty, first
 * rewriting image paths and status fields through ProcessData. Both loops share per-table Redis
 * entries: a SyncID offset cursor and a ReSync flag. The other members create and read a
 * modification log in an attached SQLite schema and merge staged sites rows into sites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Repositories.Implementation.SIWorkerServiceDBAdapter;
using ZaltaLin.Service.Helper.Repositories.Implementation.SIWSServiceAdapter;
using ZaltaLin.Service.Helper.Services;

namespace ZaltaLin.Service.Helper.Jobs
{
    /// <summary>
    /// Class DataSyncUpstreamJobHelper.
    /// </summary>
    public partial class DataSyncUpstreamJobHelper
    {
        /// <summary>
        /// Triggers the upstream task.
        /// </summary>
        /// <param name="job">The job.</param>
        /// <param name="generalConfig">The general configuration.</param>
        /// <param name="syncDateRange">The synchronize date range.</param>
        /// <returns><c>true</c> when the upstream sync has run.</returns>
        public async Task<bool> TriggerUpstreamTask(DataSyncModel job, GeneralCustomConfigurationModel generalConfig, string syncDateRange)
        {
            var siWSServiceAdapter = ZaltaLin.Service.Helper.Factories.ServiceFactory.GetService<ISIWSServiceAdapter>();
            var redisCacheHelper = ZaltaLin.Service.Helper.Factories.ServiceFactory.GetService<IRedisCacheHelper>();

            // Both collections come from the job's own endpoint and keys, limited to
            // syncDateRange, and are relayed before any table is uploaded.
            var (stories, favourites) = await siWSServiceAdapter.GetStoriesAndFavouritesFromSIWorkerServices(
                    job.SiWorkerServiceAccessKey,
                    job.SiWorkerServiceSecretKey,
                    job.SiWorkerServiceEndpoint,
                    syncDateRange);


            {
                // The relay is skipped only when both collections are empty; one non-empty side is
                // enough to send both to WorkerServiceBaseUrl with the JWT token.
                if (stories.Any() || favourites.Any())
                {
                    await siWSServiceAdapter.UploadStoriesAndFavouritesToWS(
                        job.WorkerServiceBaseUrl,
                        stories,
                        favourites,
                        generalConfig.JwtToken);
                }
            }

            // Keys are the data type names sent to UploadToWS, and values are the SQLite tables
            // read for them. Several keys share a table: favorite_update and favorite_delete both
            // read favourites, and project_user and project_edit both read projects. Such a table
            // is therefore paged and uploaded once per key.
            var dataTypes = new Dictionary<string, string>
            {
                { "favorite_update", "favourites" },
                { "favorite_delete", "favourites" },
                { "project_user", "projects" },
                { "entity_sites", "entity_sites" },
                { "entity_position", "entity_position" },
                { "tenant_position", "tenant_position" },
                { "tenant_transaction", "tenant_transaction" },
                { "project_edit", "projects" },
                { "discipline_edit", "discipline" },
                { "subdisciplines_edit", "subdisciplines" },
                { "entity_delete", "entity_delete" },
                { "gs1_sync_event", "gs1_sync_event" },
                { "gs1_sync_object", "gs1_sync_object" },
                { "document_user_assign", "document_user_assign" },
                { "document_tag_map", "document_tag_map" },
                { "document_file_user_assign", "document_file_user_assign" },
                { "document_file_request", "document_file_request" },
                { "document_file_tag_map", "document_file_tag_map" },
                { "document", "document" },
                { "document_file", "document_file" }, // document + file
                { "document_categories", "document_categories" },
                { "document_delete", "document_delete" },
                { "user_delete", "user_delete" }, // user deleted
                { "role_edit", "roles" },  // User role updated with new permissions
                { "tag_edit", "tag_edit" },
                { "tag_delete", "tag_delete" },
                { "user_enterprise", "user_enterprise" } // organisation
            };

            foreach (var item in dataTypes)
            {
                var tableName = item.Value;

                // The table equal to SqlTable.Favourites is uploaded on every run; any other table
                // is uploaded only when its cached SyncID value is above zero.
                if (tableName == SqlTable.Favourites || redisCacheHelper.GetCachedObject<int>(tableName, redisCacheHelper.SyncID) > 0)
                {
                    await CallUpstreamingBatches(
                        tableName,
                        item.Key,
                        job,
                        generalConfig.LapTopMode,
                        generalConfig.PrimaryConfigServiceUrl,
                        syncDateRange
                    ).ConfigureAwait(false);
                    
                    // Staged rows are merged into sites only after the batches for this table have
                    // been uploaded, so they are not part of this pass's payloads.
                    if (tableName == SqlTable.Sites)
                    {
                        MoveToNewSites();
                    }
                }
            }
            
            // Returns true whenever the loop completes; there is no path that returns false.
            return true;
        }

        /// <summary>
        /// Pages one table in fixed 100-row batches and uploads each batch under dataType, tallying
        /// inserts, updates and deletes for a closing log line.
        /// </summary>
        private async Task CallUpstreamingBatches(
            string tableName,
            string dataType,
            DataSyncModel job,
            bool lapTopMode,
            string primaryConfigServiceUrl,
            string syncDateRange
        )
        {
            var i = 0;
            var batchSize = 100;
            int countDeletedData = 0;
            var countInsert = 0;
            var countUpdate = 0;
            var reSyncMode = false;
            dynamic payLoad;
            var redis = ZaltaLin.Service.Helper.Factories.ServiceFactory.GetService<IRedisCacheHelper>();

            var (submitLog, _) = await GetDataSyncLogger();

            // Resets the table's SyncID cursor to 0 before the first batch is read.
            redis.SetCachedObject(redis.SyncID, tableName, i);

            var siWSServiceAdapter = ZaltaLin.Service.Helper.Factories.ServiceFactory.GetService<ISIWSServiceAdapter>();

            do
            {
                // SQLite's LIMIT offset, count form is used here; for example, i = 200 gives LIMIT
                // 200, 100, the 201st to 300th rows by id. The ORDER BY id keeps consecutive pages
                // from overlapping.
                var query = @"SELECT * FROM " + tableName + " ORDER BY id ASC LIMIT " + i + ", " + batchSize;

                if (tableName == SqlTable.Favourites)
                {
                    // For the favourites table, only these four columns are read and uploaded.
                    query = @"SELECT id,script_id,user_id,favorite_type FROM " + tableName + " ORDER BY id ASC LIMIT " + i + ", " + batchSize;
                }

                var data = await GetDataFromSqliteDb(query).ConfigureAwait(false);

                if (data.Any())
                {
                    // Only the favorite_delete pass counts rows as deletions and maps a
                    // favorite_type of macro or microtask to crf_library. The favorite_update pass
                    // sends the same rows unchanged.
                    if (dataType == "favorite_delete")
                    {
                        data.ForEach( v => {
                            countDeletedData++;
                            if(v.favorite_type == "macro" || v.favorite_type == "microtask")
                                v.favorite_type = "crf_library";
                        });
                    }

                    // Rows whose User_Activity is neither INSERT nor UPDATE are uploaded but fall
                    // into neither count.
                    countInsert += data.Count(p => p.User_Activity == "INSERT");
                    countUpdate += data.Count(p => p.User_Activity == "UPDATE");

                    // Here the rows are wrapped as {"data": [...]}, whereas ReSyncAllTables sends
                    // the bare serialized array.
                    var dataWithKey = new
                    {
                        data = data
                    };

                    payLoad = JsonConvert.SerializeObject(dataWithKey);

                    submitLog($"{tableName} table executes data syncing. SyncID:{redis.GetCachedObject<int>(tableName, redis.SyncID)}");
                }
                else
                {
                    // An empty batch is still sent, with a null payload, because the upload below
                    // runs on every iteration.
                    payLoad = null;
                    submitLog($"{tableName} has no data to sync. SyncID:{redis.GetCachedObject<int>(tableName, redis.SyncID)}");
                }

                await siWSServiceAdapter.UploadToWS(
                    job.WorkerServiceBaseUrl,
                    dataType,
                    payLoad,
                    lapTopMode,
                    primaryConfigServiceUrl
                ).ConfigureAwait(false);
                
                // While the ReSync value for this table is true, the cursor is left as
                // ReSyncAllTables sets it.
                reSyncMode = redis.GetCachedObject<bool>(tableName, redis.ReSync);
                
                if (!reSyncMode)
                {
                    // The stored cursor is the offset of the batch just sent, not the next one;
                    // after the last batch it holds 19900.
                    redis.SetCachedObject(redis.SyncID, tableName, i);
                }
                
                // The loop ends on the offset, not on an empty batch: offsets 0 to 19900 give
                // exactly 200 reads and 200 uploads, and rows beyond the first 20000 by id are
                // never read.
                i = i + batchSize;
            } while (i < 20000);

            // The totals cover every batch of this call, and Delete stays 0 for any data type
            // other than favorite_delete.
            submitLog(
                $"Table: {tableName} || Insert: {countInsert} ||| Update: {countUpdate} |||| Delete : {countDeletedData} => DateTime:: {syncDateRange}"
            );
        }

        /// <summary>
        /// Creates the log database.
        /// </summary>
        /// <param name="folderName">Name of the folder.</param>
        /// <param name="fileName">Name of the file.</param>
        public void CreateLogDb(string folderName, string fileName)
        {
            // The @folderName and @fileName placeholders inside the quoted path are substituted
            // textually by SQLiteReplaceParamaters before execution. An attached database lasts
            // only as long as its connection, so each statement below starts with the ATTACH.
            var attach = "ATTACH DATABASE '@folderName/@fileName' AS log_schema_name;".SQLiteReplaceParamaters(
                    new Dictionary<string, object> { { "folderName", folderName }, { "fileName", fileName } });
            var query = attach + " SELECT name FROM log_schema_name.sqlite_master WHERE type = 'table' AND name = 'historical_data_modifications';";

            // The CREATE statements run only when DataSyncIsExistTable returns false for the
            // sqlite_master lookup, so repeated calls leave an existing table alone.
            if (!DataSyncIsExistTable(query))
            {
                // In SQLite, only a column declared exactly INTEGER PRIMARY KEY aliases the rowid,
                // so this int id is not assigned automatically. Since it is NOT NULL, every insert
                // must supply it. The index name carries the schema prefix and the table name must
                // not, because SQLite creates the index in the schema named on the index.
                query = attach +
                    @"CREATE TABLE `log_schema_name`.`historical_data_modifications` (
              `id` int NOT NULL,
              `action` varchar(10) NOT NULL,
              `table_name` varchar(100) NOT NULL,
              `primary_key_id` bigint NOT NULL,
              `data` json NOT NULL,
              `client_id` bigint NOT NULL,
              `timestamp` int NOT NULL,
              `replay_status` int NOT NULL DEFAULT '0',
              PRIMARY KEY (`id`)
            );
            CREATE INDEX `log_schema_name`.`primary_key_id` ON `historical_data_modifications` (`primary_key_id`);";
                ExecuteNonQuery(query);
            }
        }

        /// <summary>
        /// Gets all log data.
        /// </summary>
        /// <returns><see cref="IList{HistoricalDataModificationsModel}" />.</returns>
        public IList<HistoricalDataModificationsModel> GetAllLogData()
        {
            string query = "SELECT log_schema_name.historical_data_modifications.* FROM log_schema_name.historical_data_modifications";
            // Reads every log row, unfiltered and unordered, and maps the columns to
            // HistoricalDataModificationsModel properties by name. log_schema_name must be
            // attached on the connection DataSyncDapper uses.
            return DataSyncDapper.Query<HistoricalDataModificationsModel>(query).ToList();
        }



        private dynamic ProcessSites(dynamic data, string baseUrl, string token)
        {
            // Sites rows pass through ProcessData as they are.
            return data;
        }

        /// <summary>
        /// Modify data for payload
        /// </summary>
        /// <param name="syncData"></param>
        /// <param name="baseUrl"></param>
        /// <param name="token"></param>
        /// <returns>
        /// Data Object
        /// </returns>
        private dynamic ProcessSitesSerialNumbers(dynamic syncData, string baseUrl, string token)
        {
            // The rows come as the top-level collection, as ReSyncAllTables passes them.
            foreach (var d in syncData) {

                // The raw column value is copied to document_images_list before
                // space_document_images is rewritten below.
                d.document_images_list = d.space_document_images;
            
                if (!string.IsNullOrWhiteSpace(d.space_document_images))
                {
                    var parsedList = new List<string>();

                    // Try to parse as a raw JSON array
                    try
                    {
                        // A plain array such as ["[DOCUMENT_URL]a.jpg"] parses here. A JSON string
                        // holding an array makes this throw, and the exception is swallowed.
                        parsedList = JsonConvert.DeserializeObject<List<string>>(d.space_document_images);
                    }
                    catch 
                    {
                    }

                    // The fallback also runs for "[]". An input like "[\"a.jpg\"]" wrapped in
                    // quotes first decodes to the inner text and then to the list. Any input that
                    // fits neither form ends as an empty list.
                    if (parsedList == null || parsedList.Count == 0)
                    {
                        try
                        {
                            // fallback: treat as a stringified JSON array
                            var stringifiedList = JsonConvert.DeserializeObject<string>(d.space_document_images);
                            parsedList = JsonConvert.DeserializeObject<List<string>>(stringifiedList) ?? new List<string>();
                        }
                        catch
                        {
                            parsedList = new List<string>();
                        }
                    }

                    // Each [DOCUMENT_URL] placeholder becomes the resize endpoint, so
                    // "[DOCUMENT_URL]a.jpg" becomes
                    // "{baseUrl}/data_sync/images/get_resizeimage?q=jpg&image=a.jpg".
                    var processedList = parsedList
                        .Select(path => path.Replace(
                            "[DOCUMENT_URL]",
                            $"{baseUrl}/data_sync/images/get_resizeimage?q=jpg&image="
                        ))
                        .ToList();

                    d.space_document_images = JsonConvert.SerializeObject(processedList);
                }
                else
                {
                    // A null, empty or whitespace value is normalised to an empty JSON array
                    // string.
                    d.space_document_images = "[]";
                }

                // Uses the same q=jpg endpoint as the document images, with no width, unlike
                // ProcessSitesDetail.
                d.serial_number_image = d.serial_number_image.Replace("[DOCUMENT_URL]",baseUrl + "/data_sync/images/get_resizeimage?q=jpg&image=");

                // diagram_images is blanked on every serial number row before upload.
                d.diagram_images = "";
            }
            return syncData;
        }

        /// <summary>
        /// Modify data for payload
        /// </summary>
        /// <param name="data"></param>
        /// <param name="baseUrl"></param>
        /// <param name="token"></param>
        /// <returns>
        /// Data Object
        /// </returns>
        private dynamic ProcessSitesSerialNumberMatches(dynamic data, string baseUrl, string token)
        {
            foreach (var d in data)
            {
                // Only these three reason values are cleared; every other unverified_reason is
                // sent as read.
                if(d.unverified_reason == "failed_image_match_V1" || 
                d.unverified_reason == "failed_serial_value_match_V1" || 
                d.unverified_reason == "failed_qr_payload_match_V1")
                    d.unverified_reason = "";
            }

            return data;
        }

        private dynamic ProcessSitesDetail(dynamic data, string baseUrl, string token)
        {
            foreach (var d in data)
            {
                // Detail images get a 200-wide lanczos3 resize in contain mode, so
                // "[DOCUMENT_URL]x.jpg" becomes
                // "{baseUrl}/data_sync/images/get_resizeimage?w=200&q=jpg&flags=lanczos3&mode=contain&image=x.jpg".
                d.serial_number_image = d.serial_number_image.Replace("[DOCUMENT_URL]",baseUrl + "/data_sync/images/get_resizeimage?w=200&q=jpg&flags=lanczos3&mode=contain&image=");
            }

            return data;
        }

        /// <summary>
        /// Modify data for payload
        /// </summary>
        /// <param name="data"></param>
        /// <param name="tableName"></param>
        /// <returns>
        /// Data Object
        /// </returns>
        private dynamic ProcessData(dynamic data, string tableName, string baseUrl, string token)
        {
            // The rows are routed by table name, and a table with no case here is returned
            // unchanged.
            return tableName switch
            {
                SqlTable.Sites => ProcessSites(data, baseUrl, token),
                SqlTable.SitesDetail => ProcessSitesDetail(data, baseUrl, token),
                SqlTable.SitesSerialNumbers => ProcessSitesSerialNumbers(data, baseUrl, token),
                SqlTable.SitesSerialNumberMatches => ProcessSitesSerialNumberMatches(data, baseUrl, token),
                _ => data
            };
        }

        /// <summary>
        /// Uploads the whole of one table chosen by the DB adapter, with no 20000-row cap, and
        /// returns 1 once every batch has been sent.
        /// </summary>
        public async Task<int> ReSyncAllTables(
            DataSyncModel job, 
            GeneralCustomConfigurationModel generalConfig)
        {
            var rowCount = 0;
            var i = 0;
            var batchSize = 100;
            var redis = ZaltaLin.Service.Helper.Factories.ServiceFactory.GetService<IRedisCacheHelper>();

            var (submitLog, _) = await GetDataSyncLogger();

            var siWSDBAdapter = ZaltaLin.Service.Helper.Factories.ServiceFactory.GetService<ISIWSDBAdapter>();

            // The update method serves only to look up the table name; uploads below are tagged
            // with the table name itself.
            var datatype = await siWSDBAdapter.GetResyncUpdateMethod();
            var tableName = await siWSDBAdapter.GetResyncTableName(datatype);

            // The cursor starts at 0, and ReSync is set to true. CallUpstreamingBatches reads this
            // flag and stops writing its own cursor for the table while it is true.
            redis.SetCachedObject(redis.SyncID, tableName, i);
            redis.SetCachedObject(redis.ReSync, tableName, true);

            try
            {
                do
                {
                    // By default, only rows not marked deleted are resent. The favourites and both
                    // log tables send every row, and script rows are limited to latest, active,
                    // unarchived ones whose script_content is neither empty nor the text null or
                    // undefined.
                    var whereClause =
                        " WHERE is_deleted = 0";

                    if(tableName == SqlTable.Favourites)
                        whereClause = "";

                    if(tableName == SqlTable.Script)
                        whereClause =
                            " WHERE is_latest_bit = 1 AND active_status = 1 AND archive_flag = 0 AND script_content IS NOT NULL AND script_content != '' AND script_content != 'null' AND script_content != 'undefined'";
                
                    if(tableName == DataSyncConfig.LogDataTableBackup)
                        whereClause = ""; // Gets data from the backup log table and upload it

                    if(tableName == DataSyncConfig.LogDataTable)
                        whereClause = "";

                    // There is no ORDER BY here, so pages follow SQLite's scan order rather than
                    // id order.
                    var query = $@"SELECT * FROM {tableName} {whereClause} LIMIT {i}, {batchSize}";
                    var data = await GetDataFromSqliteDb(query).ConfigureAwait(false);
                
                    // Rows from the backup log table skip the per-table rewriting and go up as
                    // read.
                    if(tableName != DataSyncConfig.LogDataTableBackup)
                        data = ProcessData(data, tableName, generalConfig.PrimaryConfigServiceUrl, generalConfig.JwtToken);

                    // Unlike CallUpstreamingBatches, the array is serialized bare, without a data
                    // wrapper.
                    var payLoad = JsonConvert.SerializeObject(data);

                    var siWSServiceAdapter = ZaltaLin.Service.Helper.Factories.ServiceFactory.GetService<ISIWSServiceAdapter>();

                    await siWSServiceAdapter.UploadToWS(
                        job.WorkerServiceBaseUrl, 
                        tableName,
                        payLoad,
                        generalConfig.LapTopMode,
                        generalConfig.PrimaryConfigServiceUrl
                    ).ConfigureAwait(false);

                    // The loop stops on the first empty batch, which is still uploaded. For
                    // example, 250 rows give batches of 100, 100, 50 and 0, so four uploads are
                    // made and the cursor ends at 400.
                    rowCount = data.Count;
                    i = i + batchSize;

                    // Unlike CallUpstreamingBatches, this cursor holds the next offset to read.
                    redis.SetCachedObject(redis.SyncID, tableName, i);

                    submitLog($"{tableName} table executes data syncing ( Resync = TRUE ). SyncID:{redis.GetCachedObject<int>(tableName, redis.SyncID)}");

                } while (rowCount > 0);
            }
            finally
            {
                // The cursor and flag are removed when the loop ends, also when it throws, so
                // normal syncing moves this table's cursor again.
                redis.RemoveData(tableName, redis.SyncID);
                redis.RemoveData(tableName, redis.ReSync);
            }

            // The completion line is logged only when the loop finishes without throwing.
            submitLog($"Re-Sync completed successfully. Job ESInsight ID: {job.SiWorkerServiceAccessKey}");
            
            return 1;
        }

        private void MoveToNewSites()
        {
            // INSERT ... SELECT * matches columns by position, so sites_staging must have the same
            // column count and order as sites.
            var sql = @"INSERT INTO sites SELECT * FROM sites_staging;";
            ExecuteNonQuery(sql);
            // Staging is emptied only after the copy statement has run, so rows are cleared from
            // staging once they are in sites.
            sql = @"DELETE FROM sites_staging;";
            ExecuteNonQuery(sql);
        }
    }
    
}
