/*
 * Returns a new, unopened SQL Server connection for each call, built from
 * CommonDataAccessHelper.SI_DatabaseConnectionString; the caller must dispose it.
 */
using System.Data;
using System.Data.SqlClient;

namespace ZaltaLin.Service.Helper.Utilities
{
    public static class SQLiteDataAccess
    {
        public static IDbConnection CreateConnection()
        {
            return new SqlConnection($"{CommonDataAccessHelper.SI_DatabaseConnectionString}");
        }
    }
}
