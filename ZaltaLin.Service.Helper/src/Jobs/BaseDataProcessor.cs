using Dapper;
using log4net;
using ZaltaLin.Service.Helper.Jobs.DownstreamDirectConnection;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs
{
    /// <summary>
    /// Applies one downstream synchronisation request: the row named by Entity (TableName, keyed by
    /// PrimaryIDInt or else PrimaryIDGuid) is read from the source database (where DataPooling reads
    /// the requests) and written to, or deleted from, the same table in DatabaseConnection. The key
    /// column is the table's primary key. Failures are logged and reported as false.
    /// </summary>
    public class BaseDataProcessor
    {
        /// <summary>
        /// Rows handed to the receivers and not yet processed (system monitoring).
        /// </summary>
        public static int DataForProcessingCount { get; set; }

        protected ILog Logger { get; }
        protected SynchronisationRequestModel Entity { get; }
        protected string DatabaseConnection { get; }
        protected string SourceConnection { get; }

        public BaseDataProcessor(SynchronisationRequestModel entity, GeneralCustomConfigurationModel generalConfig, DownstreamDataSyncConfigModel customConfig, string databaseConnection)
        {
            Logger = LogManager.GetLogger(GetType());
            Entity = entity;
            DatabaseConnection = databaseConnection;
            SourceConnection = DataPooling.SourceConnection(generalConfig);
        }

        private object PrimaryId => Entity.PrimaryIDInt.HasValue ? (object)Entity.PrimaryIDInt.Value : Entity.PrimaryIDGuid;

        /// <summary>
        /// Updates the row in DatabaseConnection from the source row, inserting it when no row was
        /// updated. False when the source has no such row.
        /// </summary>
        public virtual async Task<bool> UpsertDataAsync()
        {
            try
            {
                var keyColumn = CommonDataAccessHelper.GetPrimaryKeyColumnName(Entity.TableName);
                IDictionary<string, object> row;
                using (var source = new SqlConnection(SourceConnection))
                {
                    source.Open();
                    row = (IDictionary<string, object>)await source.QueryFirstOrDefaultAsync($"SELECT * FROM [{Entity.TableName}] WHERE [{keyColumn}] = @id", new { id = PrimaryId });
                }
                if (row == null)
                {
                    Logger?.Info($"{Entity.TableName} row {PrimaryId} not found in the source.");
                    return false;
                }

                var columns = row.Keys.ToList();
                var parameters = new DynamicParameters();
                parameters.Add("id", PrimaryId);
                for (int i = 0; i < columns.Count; i++)
                {
                    parameters.Add($"p{i}", row[columns[i]]);
                }
                var setList = string.Join(",", columns.Select((c, i) => new { c, i }).Where(x => !x.c.Equals(keyColumn, StringComparison.OrdinalIgnoreCase)).Select(x => $"[{x.c}]=@p{x.i}"));
                var update = $"UPDATE [{Entity.TableName}] SET {setList} WHERE [{keyColumn}] = @id";
                var insert = $"INSERT INTO [{Entity.TableName}]({string.Join(",", columns.Select(c => $"[{c}]"))}) VALUES({string.Join(",", columns.Select((c, i) => $"@p{i}"))})";

                using (var conn = new SqlConnection(DatabaseConnection))
                {
                    conn.Open();
                    var updated = setList.Length > 0 ? await conn.ExecuteAsync(update, parameters) : 0;
                    if (updated == 0)
                    {
                        await conn.ExecuteAsync(insert, parameters);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger?.Error($"Failed to upsert {Entity.TableName} row {PrimaryId}", ex);
            }
            return false;
        }

        public virtual async Task<bool> DeleteAsync()
        {
            try
            {
                var keyColumn = CommonDataAccessHelper.GetPrimaryKeyColumnName(Entity.TableName);
                using (var conn = new SqlConnection(DatabaseConnection))
                {
                    conn.Open();
                    await conn.ExecuteAsync($"DELETE FROM [{Entity.TableName}] WHERE [{keyColumn}] = @id", new { id = PrimaryId });
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger?.Error($"Failed to delete {Entity.TableName} row {PrimaryId}", ex);
            }
            return false;
        }
    }
}
