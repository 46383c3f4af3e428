using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Utilities
{
    /// <summary>
    /// Base of the helpers that run SQL on the main database or on another database of the same
    /// server. A dbName or storeId of "" keeps the database of the main connection string. Where a
    /// string is passed as the parameter object, it is taken as that database name.
    /// </summary>
    public class DBFactoryBase
    {
        public DBFactoryBase()
        {
        }

        /// <summary>
        /// The main connection (CommonDataAccessHelper.DatabaseConnectionString) with its database
        /// switched to dbName; not opened.
        /// </summary>
        protected IDbConnection SqlDbConnection(string dbName)
        {
            var builder = new SqlConnectionStringBuilder(CommonDataAccessHelper.DatabaseConnectionString);
            if (!string.IsNullOrEmpty(dbName))
            {
                builder.InitialCatalog = dbName;
            }
            return new SqlConnection(builder.ConnectionString);
        }

        /// <summary>
        /// Runs the statements; true (or 1) when they changed rows or returned no row count.
        /// </summary>
        public async Task<T> DbExecuteAsync<T>(string sql, string dbName = "")
        {
            using (var dbCon = SqlDbConnection(dbName))
            {
                dbCon.Open();
                var rows = await dbCon.ExecuteAsync(sql, commandTimeout: 18000);
                return (T)Convert.ChangeType(rows != 0, typeof(T));
            }
        }

        public virtual async Task<int> DbExecuteNonQueryAsync<T>(string sql, string dbName = "")
        {
            using (var dbCon = SqlDbConnection(dbName))
            {
                dbCon.Open();
                return await dbCon.ExecuteAsync(sql, commandTimeout: 18000);
            }
        }

        /// <summary>
        /// First row of the result mapped to T, or default(T) when there is none.
        /// </summary>
        public async Task<T> DbQuerySingleAsync<T>(string sql, object param = null, string storeId = "")
        {
            TakeDbName(ref param, ref storeId);
            using (var dbCon = SqlDbConnection(storeId))
            {
                dbCon.Open();
                return await dbCon.QueryFirstOrDefaultAsync<T>(sql, param);
            }
        }

        public async Task<IEnumerable<T>> DbQueryAsync<T>(string sql, object param = null, string storeId = "")
        {
            TakeDbName(ref param, ref storeId);
            using (var dbCon = SqlDbConnection(storeId))
            {
                dbCon.Open();
                return await dbCon.QueryAsync<T>(sql, param);
            }
        }

        /// <summary>
        /// True when the first column of the first row is a number above 0 (e.g. a COUNT that
        /// found rows); false for no row, NULL or 0.
        /// </summary>
        public async Task<bool> DbExecuteScalarAsync(string sql, object param = null, string storeId = "")
        {
            TakeDbName(ref param, ref storeId);
            using (var dbCon = SqlDbConnection(storeId))
            {
                dbCon.Open();
                var result = await dbCon.ExecuteScalarAsync(sql, param);
                return result != null && !(result is DBNull) && Convert.ToDecimal(result) > 0;
            }
        }

        /// <summary>
        /// Runs sql with the parameters already added to command.
        /// </summary>
        public async Task ExecuteDataAsync(string sql, SqlCommand command, string storeId = "")
        {
            using (var dbCon = (SqlConnection)SqlDbConnection(storeId))
            {
                await dbCon.OpenAsync();
                command.Connection = dbCon;
                command.CommandText = sql;
                command.CommandType = CommandType.Text;
                await command.ExecuteNonQueryAsync();
            }
        }

        private static void TakeDbName(ref object param, ref string storeId)
        {
            if (param is string dbName)
            {
                storeId = string.IsNullOrEmpty(storeId) ? dbName : storeId;
                param = null;
            }
        }
    }
}
