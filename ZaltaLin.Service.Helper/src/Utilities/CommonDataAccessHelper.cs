using Dapper;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Utilities
{
    /// <summary>
    /// Shared SQL Server access of the services and the configuration tool: the connection, the
    /// config store (SIA_Configuration), the scheduled jobs (SIA_Jobs), the failed jobs
    /// (SIA_FailedJobs), the sync tables and the upstream queries. Job and config methods log
    /// failures and return a default; the plain query methods let errors reach the caller.
    /// </summary>
    public static class CommonDataAccessHelper
    {
        private static readonly ILog _logger = LogManager.GetLogger("CommonDataAccessHelper");

        public static string DatabaseConnectionString { get; set; }
        public static string SI_DatabaseConnectionString { get; set; }
        public static string fposDbName { get; set; }

        #region Connection
        /// <summary>
        /// Reads the encrypted database login saved by the General screen and points the helper at
        /// it, the same way the charge service's DataAccessHelper.Init does. An empty file leaves
        /// the connection unset.
        /// </summary>
        public static void InitDbConnectionFromEncryptedFile()
        {
            var encryptedData = File.ReadAllText(ZaltaLinDefaultDirectory.ConfigFolder + "\\" + ZaltaLinDefaultDirectory.GlobalConfigFilename);
            if (string.IsNullOrEmpty(encryptedData))
            {
                return;
            }

            var dbModel = JsonConvert.DeserializeObject<DatabaseModel>(JsonEncryption.Decrypt(encryptedData));
            DatabaseConnectionString =
                $"Data Source={dbModel.Server};" +
                $"Initial Catalog={dbModel.Database};" +
                $"User ID={dbModel.Username};" +
                $"Password={dbModel.Password};" +
                $"Persist Security Info=False;MultipleActiveResultSets=True";
            fposDbName = dbModel.Database;

            InitDbConnectionForSI();
        }

        /// <summary>
        /// The SIA_* tables (SIA_ChargeJob among them) are created by the General screen in the
        /// database of DatabaseConnectionString, so the SI connection is that same database.
        /// </summary>
        public static void InitDbConnectionForSI()
        {
            SI_DatabaseConnectionString = DatabaseConnectionString;
        }

        private static IDbConnection CreateConnection(string connectionString = null)
        {
            return new SqlConnection(string.IsNullOrEmpty(connectionString) ? DatabaseConnectionString : connectionString);
        }

        /// <summary>
        /// The shared connection with another database of the same server; an empty name keeps
        /// the shared database.
        /// </summary>
        private static string ConnectionStringFor(string database)
        {
            if (string.IsNullOrEmpty(database))
                return DatabaseConnectionString;

            return new SqlConnectionStringBuilder(DatabaseConnectionString) { InitialCatalog = database }.ConnectionString;
        }

        private static int Execute(string sql, object param = null, string connectionString = null)
        {
            var result = 0;
            try
            {
                using (IDbConnection conn = CreateConnection(connectionString))
                {
                    conn.Open();
                    result = conn.Execute(sql, param, null, null, CommandType.Text);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return result;
        }

        private static int Count(string sql, object param)
        {
            var result = 0;
            try
            {
                using (IDbConnection conn = CreateConnection())
                {
                    conn.Open();
                    result = conn.ExecuteScalar<int>(sql, param, null, null, CommandType.Text);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return result;
        }
        #endregion

        #region Config store
        /// <summary>
        /// ConfigKey holds the number of the CustomConfigurationType, so every alias of one config
        /// reads and writes the same rows. When a key has several rows, the newest one wins.
        /// </summary>
        private static string ConfigKey(CustomConfigurationType type)
        {
            return ((int)type).ToString();
        }

        /// <summary>
        /// Returns the stored text as saved, or null when nothing is stored or the read failed.
        /// </summary>
        public static string GetConfig(CustomConfigurationType type)
        {
            var sql = "SELECT TOP 1 ConfigValue FROM SIA_Configuration WHERE ConfigKey = @ConfigKey ORDER BY Id DESC";
            try
            {
                using (IDbConnection conn = CreateConnection())
                {
                    conn.Open();
                    return conn.ExecuteScalar<string>(sql, new { ConfigKey = ConfigKey(type) }, null, null, CommandType.Text);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns null when nothing is stored: the screens add the config then and update it
        /// otherwise.
        /// </summary>
        public static T GetConfig<T>(CustomConfigurationType type)
        {
            var json = GetConfig(type);
            if (string.IsNullOrEmpty(json))
                return default(T);

            return JsonConvert.DeserializeObject<T>(json);
        }

        public static int AddConfig(CustomConfigurationType type, string json)
        {
            var sql = "INSERT INTO SIA_Configuration(ConfigKey, ConfigValue) VALUES(@ConfigKey, @ConfigValue)";
            return Execute(sql, new { ConfigKey = ConfigKey(type), ConfigValue = json });
        }

        public static int UpdateConfig(CustomConfigurationType type, string json)
        {
            var sql = "UPDATE SIA_Configuration SET ConfigValue = @ConfigValue WHERE ConfigKey = @ConfigKey";
            return Execute(sql, new { ConfigKey = ConfigKey(type), ConfigValue = json });
        }
        #endregion

        #region Scheduled jobs
        /// <summary>
        /// TaskName is the member JobType declares for the kind (the one with a Description), never an
        /// alias, which ToString may return instead. A name passed as text is parsed and written back
        /// the same way, so every alias of one job kind finds the same rows.
        /// </summary>
        private static string TaskName(string name)
        {
            return Enum.TryParse(name, true, out JobType jobType) ? TaskName(jobType) : name;
        }

        public static string TaskName(JobType jobType)
        {
            return typeof(JobType).GetFields(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(f => f.IsDefined(typeof(DescriptionAttribute), false) && jobType.Equals(f.GetValue(null)))?.Name ?? jobType.ToString();
        }

        /// <summary>
        /// With forBackgroundProcessing only the jobs due now and not being processed are
        /// returned (the services); otherwise every job of the kind (the screens). A failed read
        /// gives an empty list.
        /// </summary>
        private static List<T> GetJobs<T>(string taskName, bool forBackgroundProcessing)
        {
            var sql = @"SELECT Id, FileName AS Filename, FilePath AS Path, NextRunDatetime AS NextRunDate, OutputFormat AS Format,
                               OutputPath, Sequence, IsSelected, EmailTo, UploadToFtp AS ForUploadToFtp
                        FROM SIA_Jobs WHERE TaskName = @TaskName";
            if (forBackgroundProcessing)
                sql += " AND (OnProcess IS NULL OR OnProcess = 0) AND NextRunDatetime <= @Now";
            sql += " ORDER BY Sequence, Id";

            try
            {
                using (IDbConnection conn = CreateConnection())
                {
                    conn.Open();
                    return conn.Query<T>(sql, new { TaskName = TaskName(taskName), Now = DateTime.Now }, null, true, null, CommandType.Text).ToList();
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return new List<T>();
        }

        public static List<ExecutableJobModel> GetScheduledJobs(string jobType, bool forBackgroundProcessing)
        {
            return GetJobs<ExecutableJobModel>(jobType, forBackgroundProcessing);
        }

        public static List<ExecutableJobModel> GetExecutablesJobs(bool forBackgroundProcessing)
        {
            return GetJobs<ExecutableJobModel>(JobType.Executable.ToString(), forBackgroundProcessing);
        }

        public static List<CustomerResetModel> GetCustomerResetJobs(bool forBackgroundProcessing)
        {
            return GetJobs<CustomerResetModel>(JobType.Reset.ToString(), forBackgroundProcessing);
        }

        public static List<DataSyncModel> GetDataSyncJobs(bool forBackgroundProcessing)
        {
            return GetJobs<DataSyncModel>(JobType.DataSyncing.ToString(), forBackgroundProcessing);
        }

        public static List<DataSyncModel> GetSaleUpstreamJobs(bool forBackgroundProcessing)
        {
            return GetJobs<DataSyncModel>(JobType.SaleUpstream.ToString(), forBackgroundProcessing);
        }

        public static List<DataSyncModel> GetNewdataflow(bool forBackgroundProcessing)
        {
            return GetJobs<DataSyncModel>(JobType.DataPortal.ToString(), forBackgroundProcessing);
        }

        public static List<DownstreamSyncModel> GetDownstreamSyncJobs(bool onlyActiveJobs)
        {
            return GetJobs<DownstreamSyncModel>(JobType.DownstreamSync.ToString(), onlyActiveJobs);
        }

        public static List<SchemaUpdateJobModel> GetSchemaUpdateJobs(bool forBackgroundProcessing)
        {
            return GetJobs<SchemaUpdateJobModel>(JobType.DBSCHEMA.ToString(), forBackgroundProcessing);
        }

        private static object JobParameters(JobType jobType, JobModelBase job)
        {
            return new
            {
                TaskName = TaskName(jobType),
                job.Id,
                job.Filename,
                job.Path,
                job.Format,
                job.OutputPath,
                job.NextRunDate,
                job.Sequence,
                job.IsSelected,
                job.EmailTo,
                job.ForUploadToFtp
            };
        }

        /// <summary>
        /// Returns the rows inserted, 0 on failure.
        /// </summary>
        public static int InsertJob(JobType jobType, JobModelBase job)
        {
            var sql = @"INSERT INTO SIA_Jobs(TaskName, FileName, FilePath, OutputFormat, OutputPath, NextRunDatetime, Sequence, IsSelected, EmailTo, UploadToFtp)
                        VALUES(@TaskName, @Filename, @Path, @Format, @OutputPath, @NextRunDate, @Sequence, @IsSelected, @EmailTo, @ForUploadToFtp)";
            return Execute(sql, JobParameters(jobType, job));
        }

        public static int UpdateJob(JobType jobType, JobModelBase job)
        {
            var sql = @"UPDATE SIA_Jobs SET TaskName = @TaskName, FileName = @Filename, FilePath = @Path, OutputFormat = @Format,
                               OutputPath = @OutputPath, NextRunDatetime = @NextRunDate, Sequence = @Sequence, IsSelected = @IsSelected,
                               EmailTo = @EmailTo, UploadToFtp = @ForUploadToFtp
                        WHERE Id = @Id";
            return Execute(sql, JobParameters(jobType, job));
        }

        public static int DeleteJob(int jobId)
        {
            return Execute("DELETE FROM SIA_Jobs WHERE Id = @Id", new { Id = jobId });
        }

        public static bool JobExist(string taskName)
        {
            return Count("SELECT COUNT(*) FROM SIA_Jobs WHERE TaskName = @TaskName", new { TaskName = TaskName(taskName) }) > 0;
        }

        /// <summary>
        /// Deletes every job of the kind and returns how many went.
        /// </summary>
        public static int ResetScheduledTask(string taskName)
        {
            return Execute("DELETE FROM SIA_Jobs WHERE TaskName = @TaskName", new { TaskName = TaskName(taskName) });
        }

        public static void UpdateTaskAsCurrentlyProcessing(int jobId)
        {
            Execute("UPDATE SIA_Jobs SET OnProcess = 1 WHERE Id = @Id", new { Id = jobId });
        }

        public static void UpdateTaskAsDoneProcessing(int jobId)
        {
            Execute("UPDATE SIA_Jobs SET OnProcess = 0 WHERE Id = @Id", new { Id = jobId });
        }

        public static void UpdateTaskNextRunDate(int jobId, DateTime nextRunDate)
        {
            Execute("UPDATE SIA_Jobs SET NextRunDatetime = @NextRunDatetime WHERE Id = @Id", new { NextRunDatetime = nextRunDate, Id = jobId });
        }
        #endregion

        #region Failed jobs
        /// <summary>
        /// JobType is stored under its declared name (TaskName), as GenericReporting's DataManager does, and
        /// Created is the time of the insert.
        /// </summary>
        public static void InsertFailedJob(FailedJobModel model)
        {
            var sql = @"INSERT INTO SIA_FailedJobs(JobType, JobId, RunDate, Created, Exception)
                        VALUES(@JobType, @JobId, @RunDate, @Created, @Exception)";
            Execute(sql, new
            {
                JobType = TaskName(model.JobType),
                model.JobId,
                model.RunDate,
                Created = DateTime.Now,
                model.Exception
            });
        }

        /// <summary>
        /// True when a failure of the job was already recorded on the calendar day of runDate.
        /// </summary>
        public static bool JobFailureAlreadyExist(int jobId, DateTime runDate)
        {
            var sql = "SELECT COUNT(*) FROM SIA_FailedJobs WHERE JobId = @JobId AND Created >= @DayStart AND Created < @DayEnd";
            return Count(sql, new { JobId = jobId, DayStart = runDate.Date, DayEnd = runDate.Date.AddDays(1) }) > 0;
        }

        public static bool HasFailedJobs(string jobType)
        {
            return Count("SELECT COUNT(*) FROM SIA_FailedJobs WHERE JobType = @JobType", new { JobType = TaskName(jobType) }) > 0;
        }
        #endregion

        #region Plain SQL
        public static bool TableExist(string tableName)
        {
            return Count("SELECT COUNT(*) FROM sys.tables WHERE name = @TableName", new { TableName = tableName }) > 0;
        }

        public static async Task<bool> TableExist(string tableName, string connectionString)
        {
            using (IDbConnection conn = CreateConnection(connectionString))
            {
                conn.Open();
                return await conn.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM sys.tables WHERE name = @TableName", new { TableName = tableName }) > 0;
            }
        }

        /// <summary>
        /// Runs a script on the shared database. Failures are logged and return 0.
        /// </summary>
        public static int ExecuteCommandQuery(string sql)
        {
            return Execute(sql);
        }

        /// <summary>
        /// Returns the rows affected; errors reach the caller.
        /// </summary>
        public static async Task<int> ExecuteCommandQueryAsync(string sql, string connectionString = null)
        {
            using (IDbConnection conn = CreateConnection(connectionString))
            {
                conn.Open();
                return await conn.ExecuteAsync(sql, null, null, null, CommandType.Text);
            }
        }

        /// <summary>
        /// Adds the columns that later versions added to SIA_Jobs and SIA_ChargeJob. Each script
        /// is guarded, and one that fails (the table not yet created) is logged and skipped.
        /// </summary>
        public static async Task ExecuteDBCommandQueryAsync()
        {
            var scripts = new[]
            {
                DataAccessConfig.AddOnProcessColumnToSIAJobs,
                DataAccessConfig.AddSequenceColumnToSIAJobs,
                DataAccessConfig.AddIsSelectedColumnToSIAJobs,
                DataAccessConfig.AddEmailToColumnToSIAJobs,
                DataAccessConfig.AddUploadToFtpColumnToSIAJobs,
                DataAccessConfig.AddApiEndpointColumnToSIAJobs,
                DataAccessConfig.AddUploadToFtpFolderColumnToSIAChargeJob
            };
            foreach (var script in scripts)
            {
                try
                {
                    await ExecuteCommandQueryAsync(script).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    _logger?.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Every result set of the SQL text; a null connection string means the shared database.
        /// Errors reach the caller.
        /// </summary>
        public static DataSet DataSetQuery(string sql, string connectionString)
        {
            var result = new DataSet();
            using (var conn = new SqlConnection(string.IsNullOrEmpty(connectionString) ? DatabaseConnectionString : connectionString))
            using (var cmd = new SqlCommand(sql, conn))
            using (var da = new SqlDataAdapter(cmd))
            {
                da.Fill(result);
            }
            return result;
        }

        /// <summary>
        /// The rows of the select statement. The caller splits them into batches of countData.
        /// </summary>
        public static DataTable GetData(int countData, string selectStatement)
        {
            var result = new DataTable();
            using (var conn = new SqlConnection(DatabaseConnectionString))
            using (var cmd = new SqlCommand(selectStatement, conn))
            using (var da = new SqlDataAdapter(cmd))
            {
                da.Fill(result);
            }
            return result;
        }
        #endregion

        #region Data sync
        /// <summary>
        /// Removes the sync tables and the triggers of the given tables.
        /// </summary>
        public static void DropTableAndTrigger(List<string> tables)
        {
            DropTrigger(tables);
            InitializebyTableSync(tables);
        }

        /// <summary>
        /// Creates the sync tables and a trigger on each given table that records its changes in
        /// SynchronizationRequest; an integer key uses the TriggerIntegerId template.
        /// </summary>
        public static void InitializeSync(List<string> tables)
        {
            ExecuteCommandQuery(DataAccessConfig.SynchronizationRequests);
            ExecuteCommandQuery(DataAccessConfig.SynchronizationLogs);

            var database = fposDbName ?? new SqlConnectionStringBuilder(DatabaseConnectionString).InitialCatalog;
            foreach (var table in tables)
            {
                var primaryKey = GetPrimaryKeyColumnName(table);
                var keyType = GetColumns(table).FirstOrDefault(c => c.COLUMN_NAME == primaryKey)?.DATA_TYPE;
                var template = keyType == "int" || keyType == "bigint" || keyType == "smallint" || keyType == "tinyint"
                    ? DataAccessConfig.TriggerIntegerId
                    : DataAccessConfig.Trigger;

                ExecuteCommandQuery(template.Replace("<<tablename>>", table).Replace("<<databasename>>", database).Replace("<<primarykeyname>>", primaryKey));
            }
        }

        public static void DropTrigger(List<string> tables)
        {
            foreach (var table in tables)
            {
                ExecuteCommandQuery(DataAccessConfig.DropTrigger.Replace("<<tablename>>", table));
            }
        }

        /// <summary>
        /// Leaves the tables to be synced by table, without the trigger-fed sync tables: drops
        /// SynchronizationRequest and SynchronizationLog (the "remove table and trigger" menu).
        /// </summary>
        public static void InitializebyTableSync(List<string> tables)
        {
            ExecuteCommandQuery(DataAccessConfig.DropSynchronizationRequests);
            ExecuteCommandQuery(DataAccessConfig.DropSynchronizationLogs);
        }

        /// <summary>
        /// Sets the status of the table's pending sync requests (RequestStatus 1) made up to syncDateRange, of the
        /// given activity (the batch just posted) when there is one, so a request of a later batch or one already
        /// synced (0) is left as it is. RequestStatus is a bit: 0 stays 0, any other flag is stored as 1.
        /// </summary>
        public static async Task FlagSyncDataAsync(string tableName, string syncDateRange, string database, int flag, string activity = null)
        {
            var sql = "UPDATE SynchronizationRequest SET RequestStatus = @Flag WHERE TableName = @TableName AND RequestedDate <= @SyncDate AND RequestStatus = 1 AND (@Activity IS NULL OR Activity = @Activity)";
            try
            {
                using (IDbConnection conn = CreateConnection(ConnectionStringFor(database)))
                {
                    conn.Open();
                    await conn.ExecuteAsync(sql, new { Flag = flag, TableName = tableName, SyncDate = Convert.ToDateTime(syncDateRange), Activity = activity });
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
        }

        /// <summary>
        /// The rows of a sync script. Errors reach the caller, which records the failed job.
        /// </summary>
        public static List<dynamic> GetDataForSyncingDynamic(string sql)
        {
            using (IDbConnection conn = CreateConnection())
            {
                conn.Open();
                return conn.Query(sql).ToList();
            }
        }

        /// <summary>
        /// Rows of the table to migrate. The date range does not narrow it: the table has no known
        /// date column.
        /// </summary>
        public static async Task<int> CountDataForSyncingDynamic(string tableName, string startDate, string endDate)
        {
            using (IDbConnection conn = CreateConnection())
            {
                conn.Open();
                return await conn.ExecuteScalarAsync<int>($"SELECT COUNT(*) FROM [{tableName}]");
            }
        }

        public static async Task<int> GetLastMigratedPageNumber(string tableName)
        {
            var sql = "SELECT TOP 1 PageNumber FROM SIA_MigrationHistory WHERE TableName = @TableName ORDER BY Id DESC";
            using (IDbConnection conn = CreateConnection())
            {
                conn.Open();
                return await conn.ExecuteScalarAsync<int?>(sql, new { TableName = tableName }) ?? 0;
            }
        }

        private const string UpdateMigrationHistorySql = "UPDATE SIA_MigrationHistory SET LastSyncDate = @LastSyncDate, PageSize = @PageSize, PageNumber = @PageNumber WHERE TableName = @TableName";
        private const string InsertMigrationHistorySql = "INSERT INTO SIA_MigrationHistory(TableName, LastSyncDate, PageSize, PageNumber) VALUES(@TableName, @LastSyncDate, @PageSize, @PageNumber)";

        public static async Task UpsertMigrationHistory(string tableName, DateTime syncDateRange, int pageSize, int pageNumber)
        {
            var param = new { TableName = tableName, LastSyncDate = syncDateRange, PageSize = pageSize, PageNumber = pageNumber };
            using (IDbConnection conn = CreateConnection())
            {
                conn.Open();
                if (await conn.ExecuteAsync(UpdateMigrationHistorySql, param) == 0)
                    await conn.ExecuteAsync(InsertMigrationHistorySql, param);
            }
        }

        public static void LogSyncData(Guid syncId, string tableName, string siteId, DataSyncDirection direction, string syncDateRange, int count)
        {
            var sql = @"INSERT INTO SynchronizationLog(SyncID, SiteID, SyncDate, Direction, TableName, DataCount)
                        VALUES(@SyncID, @SiteID, @SyncDate, @Direction, @TableName, @DataCount)";
            try
            {
                Execute(sql, new
                {
                    SyncID = syncId,
                    SiteID = Convert.ToInt32(siteId),
                    SyncDate = Convert.ToDateTime(syncDateRange),
                    Direction = (int)direction,
                    TableName = tableName,
                    DataCount = count
                });
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
        }

        private static List<TableSchemaInfoConreteReturn> GetColumns(string tableName)
        {
            var sql = "SELECT COLUMN_NAME, DATA_TYPE, IS_NULLABLE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @TableName ORDER BY ORDINAL_POSITION";
            using (IDbConnection conn = CreateConnection())
            {
                conn.Open();
                return conn.Query<TableSchemaInfoConreteReturn>(sql, new { TableName = tableName }).ToList();
            }
        }

        /// <summary>
        /// Key columns of the table with their constraint type (PRIMARY KEY or FOREIGN KEY).
        /// </summary>
        private static List<(string Column, string Type)> GetKeyColumns(string tableName)
        {
            var sql = @"SELECT k.COLUMN_NAME, t.CONSTRAINT_TYPE
                        FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE k
                        INNER JOIN INFORMATION_SCHEMA.TABLE_CONSTRAINTS t ON t.CONSTRAINT_NAME = k.CONSTRAINT_NAME
                        WHERE k.TABLE_NAME = @TableName";
            using (IDbConnection conn = CreateConnection())
            {
                conn.Open();
                return conn.Query(sql, new { TableName = tableName }).Select(k => ((string)k.COLUMN_NAME, (string)k.CONSTRAINT_TYPE)).ToList();
            }
        }

        public static string GetPrimaryKeyColumnName(string tableName)
        {
            return GetKeyColumns(tableName).FirstOrDefault(k => k.Type == "PRIMARY KEY").Column;
        }

        /// <summary>
        /// The table's columns, with YES/NO for primary and foreign key, as sent in the upstream
        /// payloads.
        /// </summary>
        public static object GetSchemaInfoDynamicReturn(string tableName)
        {
            var keys = GetKeyColumns(tableName);
            var columns = GetColumns(tableName);
            foreach (var column in columns)
            {
                column.Is_Primary_Key = keys.Any(k => k.Column == column.COLUMN_NAME && k.Type == "PRIMARY KEY") ? "YES" : "NO";
                column.Is_FOREIGN_KEY = keys.Any(k => k.Column == column.COLUMN_NAME && k.Type == "FOREIGN KEY") ? "YES" : "NO";
            }
            return columns;
        }

        /// <summary>
        /// Deletions of the table recorded by its trigger up to syncDateRange, one row per deleted
        /// key, named after the table's key column.
        /// </summary>
        public static List<dynamic> GetDeletedDatas(string tableName, string syncDateRange, string database, string primaryKeyColumnName)
        {
            var sql = @"SELECT PrimaryID, PrimaryKeyID FROM SynchronizationRequest
                        WHERE TableName = @TableName AND Activity = 'DELETE' AND RequestedDate <= @SyncDate";
            var result = new List<dynamic>();
            using (IDbConnection conn = CreateConnection(ConnectionStringFor(database)))
            {
                conn.Open();
                foreach (var row in conn.Query(sql, new { TableName = tableName, SyncDate = Convert.ToDateTime(syncDateRange) }))
                {
                    IDictionary<string, object> deleted = new ExpandoObject();
                    deleted[primaryKeyColumnName ?? "PrimaryID"] = (row.PrimaryKeyID ?? 0) != 0 ? row.PrimaryKeyID : row.PrimaryID;
                    result.Add(deleted);
                }
            }
            return result;
        }

        public static List<T> GetEnterpriseLevel<T>(string database, int id, string enterpriseTable, string tableName = null)
        {
            var sql = $"SELECT * FROM [{enterpriseTable}] WHERE ID = @Id";
            if (tableName != null)
                sql += " AND TableName = @TableName";

            using (IDbConnection conn = CreateConnection(ConnectionStringFor(database)))
            {
                conn.Open();
                return conn.Query<T>(sql, new { Id = id, TableName = tableName }).ToList();
            }
        }

        /// <summary>
        /// The enterprise sites, as the servers a script can run on.
        /// </summary>
        public static List<MigrationModel> GetAllServer(bool forBackgroundProcessing)
        {
            var sql = "SELECT ID AS Id, SiteId, CAST(SiteId AS nvarchar(50)) AS SiteDescription FROM SIA_EnterpriseSites";
            try
            {
                using (IDbConnection conn = CreateConnection())
                {
                    conn.Open();
                    return conn.Query<MigrationModel>(sql).ToList();
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return new List<MigrationModel>();
        }

        /// <summary>
        /// The logged migration files (SIConnectCallLogs): each is run and then deleted.
        /// </summary>
        public static List<MigrationModel> GetDataMigration(bool forBackgroundProcessing)
        {
            try
            {
                using (IDbConnection conn = CreateConnection())
                {
                    conn.Open();
                    return conn.Query<MigrationModel>("SELECT * FROM SIConnectCallLogs").ToList();
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return new List<MigrationModel>();
        }

        public static List<MigrationModel> GetDataForDeletion(bool forBackgroundProcessing)
        {
            return GetDataMigration(forBackgroundProcessing);
        }

        /// <summary>
        /// Copies every row of the source table of the shared database into the destination
        /// table and returns how many were copied.
        /// </summary>
        public static async Task<int> SqlBulkCopyAsync(string sourceTable, string destinationTable, string destinationConnectionString)
        {
            var table = new DataTable();
            using (var conn = new SqlConnection(DatabaseConnectionString))
            using (var da = new SqlDataAdapter($"SELECT * FROM [{sourceTable}]", conn))
            {
                da.Fill(table);
            }
            using (var bulkCopy = new SqlBulkCopy(destinationConnectionString) { DestinationTableName = $"[{destinationTable}]" })
            {
                await bulkCopy.WriteToServerAsync(table);
            }
            return table.Rows.Count;
        }
        #endregion

        #region Sales upstream
        /// <summary>
        /// Runs the job's script with &lt;&lt;SyncType&gt;&gt; set to the operation (Update,
        /// Insert or Delete) and &lt;&lt;RequestedDate&gt;&gt; to syncDateRange; the rows are the
        /// payload. Errors reach the caller, which flags the job as failed.
        /// </summary>
        public static SalesDataPayload GetSalesData(DataSyncModel job, string syncDateRange, string operation, string tableName = null)
        {
            var script = FileHelper.Read(job.Path).Replace("<<SyncType>>", operation).Replace("<<RequestedDate>>", syncDateRange);
            var rows = GetDataForSyncingDynamic(script);

            var payload = new SalesDataPayload
            {
                SyncID = Guid.NewGuid(),
                TableName = tableName ?? job.Filename.Replace(".sql", ""),
                Operation = operation,
                Data = rows
            };
            if (operation == "Update")
                payload.UpdateCount = rows.Count;
            else if (operation == "Insert")
                payload.InsertCount = rows.Count;

            return payload;
        }

        /// <summary>
        /// Keeps the date of the last successful sales sync in SIA_MigrationHistory.
        /// </summary>
        public static void RecordLastSalesSyncExecution(DateTime executionDate, bool succeeded)
        {
            _logger?.Info($"Sales sync of {executionDate} succeeded: {succeeded}");
            if (!succeeded)
                return;

            var param = new { TableName = "LastSalesSyncExecution", LastSyncDate = executionDate, PageSize = 0, PageNumber = 0 };
            if (Execute(UpdateMigrationHistorySql, param) == 0)
                Execute(InsertMigrationHistorySql, param);
        }

        /// <summary>
        /// Runs one of the linked-server procedures for the site; a failure is logged and the next
        /// procedure still runs.
        /// </summary>
        public static void RunLinkServerStoredProcedure(string storedProcedure, string siteId)
        {
            try
            {
                using (IDbConnection conn = CreateConnection())
                {
                    conn.Open();
                    conn.Execute(storedProcedure, new { SiteId = siteId }, null, null, CommandType.StoredProcedure);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error($"{storedProcedure}: {ex.Message}");
            }
        }

        /// <summary>
        /// Runs the procedure with one parameter per property of the object and returns the first
        /// column of its first row, or null on failure.
        /// </summary>
        public static string ExecProcedure(string procedureName, JObject parameters)
        {
            var param = new DynamicParameters();
            foreach (var property in parameters.Properties())
            {
                param.Add("@" + property.Name, property.Value is JValue value ? value.Value : property.Value.ToString(Formatting.None));
            }
            try
            {
                using (IDbConnection conn = CreateConnection())
                {
                    conn.Open();
                    return conn.ExecuteScalar(procedureName, param, null, null, CommandType.StoredProcedure)?.ToString();
                }
            }
            catch (Exception ex)
            {
                _logger?.Error($"{procedureName}: {ex.Message}");
            }
            return null;
        }

        public static void ExecSql(string sql, ILog logger)
        {
            try
            {
                using (IDbConnection conn = CreateConnection())
                {
                    conn.Open();
                    conn.Execute(sql);
                }
            }
            catch (Exception ex)
            {
                logger?.Error(ex.Message);
            }
        }

        /// <summary>
        /// The named column (any case) of the first row, or null when there is no row.
        /// </summary>
        public static string GetResultFromDb(string sql, string columnName)
        {
            using (IDbConnection conn = CreateConnection())
            {
                conn.Open();
                var row = conn.Query(sql).FirstOrDefault() as IDictionary<string, object>;
                return row?.FirstOrDefault(c => string.Equals(c.Key, columnName, StringComparison.OrdinalIgnoreCase)).Value?.ToString();
            }
        }

        public static int GetSIAAgentId(ILog logger)
        {
            try
            {
                using (IDbConnection conn = CreateConnection())
                {
                    conn.Open();
                    return conn.ExecuteScalar<int>("SELECT TOP 1 Id FROM SIA_Master WHERE SoftDeleteStatus = 0");
                }
            }
            catch (Exception ex)
            {
                logger?.Error(ex.Message);
            }
            return 0;
        }
        #endregion
    }
}
