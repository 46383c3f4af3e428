/*
 * Runs one SQL statement against the shared connection string and reports only success or failure
 * as a bool.
 */
namespace ZaltaLin.Service.Helper.Utilities
{
    using Dapper;
    using log4net;
    using System;
    using System.Data;
    using System.Threading.Tasks;
    using System.Data.SqlClient;
    using System.Dynamic;

    public class DapperQueries
    {
        public async Task<bool> FlagSyncData(string sqlStatement)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(CommonDataAccessHelper.DatabaseConnectionString))
                {
                    conn.Open();
                    // Any rows the statement affects are ignored; only whether it runs without
                    // throwing matters.
                    await conn.ExecuteAsync(sqlStatement);
                    conn.Close();
                }
                return true;
            }
            catch (Exception)
            {
                // Every exception, whether from the connection or the statement, is swallowed here
                // with no logging, so callers learn nothing but false.
                return false;
            }
        }
    }
}
