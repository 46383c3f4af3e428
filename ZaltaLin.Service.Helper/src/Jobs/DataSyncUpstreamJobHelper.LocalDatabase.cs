/*
 * Local SQLite helpers for the upstream sync. Each call opens its own connection, runs one Dapper
 * command and disposes of the connection. The logger pair sends informational messages through
 * SubmitLog and errors to log4net.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using ZaltaLin.Service.Helper.Utilities;

namespace ZaltaLin.Service.Helper.Jobs
{
    /// <summary>
    /// The log and local database helpers of the worker-service sync (TriggerUpstreamTask).
    /// </summary>
    public partial class DataSyncUpstreamJobHelper
    {
        /// <summary>
        /// A property, not a field: every read creates a new connection, which the caller's using
        /// block disposes.
        /// </summary>
        private IDbConnection DataSyncDapper => SQLiteDataAccess.CreateConnection();

        private Task<(Action<string> submitLog, Action<string> errorLog)> GetDataSyncLogger()
        {
            Action<string> errorLog = message => _logger?.Error(message);
            return Task.FromResult(((Action<string>)SubmitLog, errorLog));
        }

        private async Task<List<dynamic>> GetDataFromSqliteDb(string query)
        {
            using (var conn = DataSyncDapper)
            {
                return (await conn.QueryAsync(query)).ToList();
            }
        }

        /// <summary>
        /// False when the probe query returns no rows.
        /// </summary>
        private bool DataSyncIsExistTable(string query)
        {
            using (var conn = DataSyncDapper)
            {
                return conn.ExecuteScalar(query) != null;
            }
        }

        private void ExecuteNonQuery(string query)
        {
            using (var conn = DataSyncDapper)
            {
                conn.Execute(query);
            }
        }
    }
}
