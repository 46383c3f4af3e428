using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Dapper;
using ZaltaLin.Service.Helper.Dtos;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Repositories;
using ZaltaLin.Service.Helper.Utilities;

namespace ZaltaLin.Service.Helper.Jobs
{
    /// <summary>
    /// What ExecuteDataMigration, ProcessMigration, the entity migration (SyncDataMigration) and the
    /// hub transfer (SyncDataGenericbyFile) need besides the rest of the class.
    /// </summary>
    public partial class DataMigrationHelper
    {
        private IServiceProvider serviceProvider;
        private string _token;

        private Task UpdateSyncHistory(int jobId, Guid syncId, DateTime? lastSyncDate, int syncPageSize)
        {
            SubmitLog($"Job {jobId} sync {syncId} started. Last sync: {lastSyncDate}, page size: {syncPageSize}");
            return Task.CompletedTask;
        }

        private Task UpdateCompleteSyncHistory(int jobId, Guid syncId, string errorMessage, int recordCount)
        {
            SubmitLog($"Job {jobId} sync {syncId} completed with {recordCount} records. {errorMessage}");
            return Task.CompletedTask;
        }

        private Task UpdateDataSync(int jobId, Guid syncId, string jobCode)
        {
            SubmitLog($"Job {jobId} ({jobCode}) last synced by {syncId}");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Posts the payload to the "migration" endpoint; 1 on success, 0 otherwise.
        /// </summary>
        private async Task<int> ExecuteMigration(object payload)
        {
            using (var client = new HttpClient { BaseAddress = new Uri(_generalConfig.DataPortlApiAccount.Url) })
            {
                client.DefaultRequestHeaders.Add("X-Api-Key", _generalConfig.DataPortlApiAccount.Token.Trim());
                var response = await client.PostAsync("migration", new StringContent(ConvertToJsonString(payload), Encoding.UTF8, "application/json"));
                return response.IsSuccessStatusCode ? 1 : 0;
            }
        }

        /// <summary>
        /// Transfers the page through the data hub, as SyncDataGenericbyFile does; returns pageSize,
        /// or 0 when no hub is set (EpiDataHubUrl).
        /// </summary>
        private Task<int> SyncDataGeneric3(ExpandoObject payLoad, string tableName, DateTime syncDateRange, DataSyncModel job, int pageNumber, int pageSize)
        {
            if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["EpiDataHubUrl"]))
            {
                SubmitLog($"No data hub set: {tableName} page {pageNumber} not transferred.");
                return Task.FromResult(0);
            }
            using (var epiDataHubConnection = new EpiDataHubConnection(_logger))
            {
                epiDataHubConnection.Connect(_token);
                epiDataHubConnection.HubProxy.Invoke<DataTransferResultDto<dynamic>>("TransferTableData", payLoad).Wait();
                epiDataHubConnection.HubProxy.Invoke("RemoveHubConnection").Wait();
            }
            return Task.FromResult(pageSize);
        }

        /// <summary>
        /// Rows of the table named tableName, or of T's name when none is given.
        /// </summary>
        private async Task<IReadOnlyList<T>> ExecuteQueryAsync<T>(DataSyncModel job, DateTime syncDateRange, string primaryKey, IUnitOfWork unitOfWork, string tableName, bool flag)
        {
            using (IDbConnection conn = new SqlConnection(CommonDataAccessHelper.DatabaseConnectionString))
            {
                return (await conn.QueryAsync<T>($"SELECT * FROM [{TableOf<T>(tableName)}]")).ToList();
            }
        }

        /// <summary>
        /// The path for tables without a key: the rows go to the destination as they are, by the
        /// same insert as PlayInsertQuery.
        /// </summary>
        private async Task PlayInsertAndBulkCopyQuery<T>(IReadOnlyList<T> payLoad, Guid syncId, string primaryKey, string tableName, IUnitOfWork unitOfWork = null)
        {
            await PlayInsertQuery(payLoad, syncId, primaryKey, tableName, unitOfWork);
        }

        /// <summary>
        /// Inserts the rows into the migration destination, column by property.
        /// </summary>
        private async Task PlayInsertQuery<T>(IReadOnlyList<T> payLoad, Guid syncId, string primaryKey, string tableName, IUnitOfWork unitOfWork = null)
        {
            var columns = typeof(T).GetProperties().Select(p => p.Name).ToList();
            var settings = _dataMigrationSettings.DatabaseSettings;
            var sql = $"INSERT INTO [{TableOf<T>(tableName)}] ({string.Join(",", columns.Select(c => "[" + c + "]"))}) VALUES ({string.Join(",", columns.Select(c => "@" + c))})";
            using (IDbConnection conn = new SqlConnection($"Data Source={settings.Server};Initial Catalog={settings.Database};User ID={settings.Username};Password={settings.Password}"))
            {
                await conn.ExecuteAsync(sql, payLoad);
            }
            SubmitLog($"{payLoad.Count} rows inserted into {TableOf<T>(tableName)}. SyncID:{syncId}");
        }

        private static string TableOf<T>(string tableName)
        {
            return string.IsNullOrEmpty(tableName) ? typeof(T).Name : tableName;
        }
    }
}
