/*
 * Runs each .sql script found under a fixed folder once per site, using the SIA_Querys table to
 * record which script names already succeeded for which site. Subscribe hooks
 * QueueDataForProcessing to the pooling object's OnDataFetched event. Each fetch sets the shared
 * BaseDataProcessor.DataForProcessingCount to the number of fetched sites, then lowers it by one
 * as each site finishes, whether or not its scripts succeeded. SIA_QueryExists decides whether a
 * script runs, DbExecuteNonQueryAsync runs it, and SIA_Query records SUCCESS afterwards.
 */
namespace ZaltaLin.Service.Helper.Jobs.ExecuteQuery
{
    using Dapper;

    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using ZaltaLin.Service.Helper.Jobs.DownstreamDirectConnection.DTO;
    using ZaltaLin.Service.Helper.Jobs.LocalMigrationService;
    using ZaltaLin.Service.Helper.Model;
    using ZaltaLin.Service.Helper.Utilities;

    public class ExecuteDataScripts : DBFactoryBase
    {
        private static readonly ILog _logger = LogManager.GetLogger("ExecuteDataScripts");


        /// <summary>
        /// The counter is static, so handlers from every instance share it; this lock guards its
        /// decrement.
        /// </summary>
        private static object _locker = new object();

        public ExecuteDataScripts()
            : base()
        {
        }

        /// <summary>
        /// Call this method after you initialize this class.
        /// </summary>
        /// <param name="dataPooling">DataPooling object</param>
        public void Subscribe(MigrationDataPooling dataPooling)
        {
            dataPooling.OnDataFetched += QueueDataForProcessing;
        }

        /// <summary>
        ///  Assigns the count to static variable
        ///  Runs the SQL scripts that have not yet succeeded for each site
        /// </summary>
        private async void QueueDataForProcessing(object sender, IList<MigrationModel> e)
        {
            BaseDataProcessor.DataForProcessingCount = e?.Count() ?? 0;
            foreach (MigrationModel job in e)
            {
                try
                {
                    // The search is recursive, but history rows key on the bare file name. Scripts
                    // with the same name in different subfolders therefore share one row, and only
                    // the first to succeed for a site runs.
                    string[] files = Directory.GetFiles(@"c:\SIC_Scripts\SIC_Required_Auto\", "*.sql", SearchOption.AllDirectories);
                    // Read once per site; a missing or non-boolean setting throws, which is caught
                    // below and skips every script for that site.
                    var useNewDataFlow = bool.Parse(ConfigurationManager.AppSettings["UseNewDataFlow"]);
                    foreach (string file in files)
                    {
                        // Zero means no SUCCESS row exists for this site and file name, so the
                        // script still has to run.
                        var checkQueryHistory = await SIA_QueryExists(job.SiteId, Path.GetFileName(file));
                        var script = FileHelper.Read(file);
                        if (checkQueryHistory == 0)
                        {
                            if (useNewDataFlow)
                            {
                                // The site id is passed as the database name, so the script runs
                                // against that site's database. The else branch passes an empty
                                // name and leaves the choice to the base class's SqlDbConnection.
                                await DbExecuteNonQueryAsync<bool>(script, job.SiteId.ToString());
                            }
                            else
                            {
                                await DbExecuteNonQueryAsync<bool>(script, "");
                            }
                            
                            // Recorded only after the script returned without throwing. A failing
                            // script stops the remaining files for this site, and it runs again
                            // the next time this site is fetched.
                            await SIA_Query(job.SiteId, "SUCCESS", Path.GetFileName(file));
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger?.Error(ex);
                }

                // Runs for every site, failed or not, so the counter returns to zero once the
                // whole batch is handled.
                lock (_locker)
                {
                    BaseDataProcessor.DataForProcessingCount--;
                }
            }
        }


        public async Task<bool> SIA_Query(int ServerName, string statusMessages, string fileName)
        {
            // Single quotes are doubled because the values are placed inside SQL string literals;
            // ServerName is an int and needs no escaping.
            var safeStatus = statusMessages?.Replace("'", "''");
            var safeFileName = fileName?.Replace("'", "''");
            // Upsert: updates the row for this site and file, and inserts one only when no row
            // matched. DateProcess, local time in the sortable "s" format, is set only on insert.
            string query = $@"UPDATE SIA_Querys
                                        SET [Status] = '{safeStatus}' 
                                        WHERE ServerName = '{ServerName}'
                                        AND TableName = '{safeFileName}'
 
                                        IF @@ROWCOUNT = 0
                                            INSERT INTO SIA_Querys([DateProcess], [ServerName], [TableName], [Status])
	                                        VALUES('{DateTime.Now:s}','{ServerName}','{safeFileName}','{safeStatus}')
                                        ELSE 
	                                        PRINT 'Rows were updated...'";
            return await DbExecuteAsync<bool>(query);
        }

        public async Task<int> SIA_QueryExists(int ServerName, string fileName)
        {
            var safeFileName = fileName?.Replace("'", "''");
            string query = $@"SELECT COUNT(*) FROM SIA_Querys
                                        WHERE ServerName = '{ServerName}'
                                        AND TableName = '{safeFileName}'
                                        AND Status = 'SUCCESS'";
            // Counts SUCCESS rows; any value above zero makes the caller skip the script.
            return await DbQuerySingleAsync<int>(query);
        }

        public override async Task<int> DbExecuteNonQueryAsync<T>(string sql, string dbName = "")
        {
            using (var dbCon = SqlDbConnection(dbName))
            {
                dbCon.Open();

                // commandTimeout is in seconds, so a script may run up to five hours. The whole
                // file is sent as one batch, so it cannot contain GO separators, which only client
                // tools understand.
                return await dbCon.ExecuteAsync(sql, commandTimeout: 18000);
            }
        }
    }



   
}
