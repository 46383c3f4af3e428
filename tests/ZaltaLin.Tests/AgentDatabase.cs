using System.Data.SqlClient;
using System.Reflection;
using CalbeTec;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;

namespace ZaltaLin.Tests
{
    /// <summary>Points the helpers at a database of the SQL Server stand-in and creates the SIA_* tables there
    /// with the General screen's own InitRequiredDbTables, as "Test DB" does.</summary>
    public static class AgentDatabase
    {
        public static string Prepare(SqlServerFixture sql, string database = "Agent")
        {
            var connectionString = sql.ConnectionString(database);
            CommonDataAccessHelper.DatabaseConnectionString = connectionString;
            CommonDataAccessHelper.fposDbName = database;
            CommonDataAccessHelper.InitDbConnectionForSI();
            var context = System.Threading.SynchronizationContext.Current; // a new control installs the WinForms context, whose unpumped queue would hold every later await
            using (var general = new General())
            {
                typeof(General).GetMethod("InitRequiredDbTables", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(general, null);
            }
            System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            return connectionString;
        }

        /// <summary>Stores the login of the SIC database (SiccSetting) as the SIC Connection screen does.</summary>
        public static void SicSetting(string connectionString)
        {
            var sic = new SqlConnectionStringBuilder(connectionString);
            CommonDataAccessHelper.AddConfig(CustomConfigurationType.SiccSetting, JsonEncryption.Encrypt(JsonConvert.SerializeObject(new DataMigrationSettings
            {
                DatabaseSettings = new DatabaseModel { Server = sic.DataSource, Database = sic.InitialCatalog, Username = sic.UserID, Password = sic.Password }
            })));
        }
    }
}
