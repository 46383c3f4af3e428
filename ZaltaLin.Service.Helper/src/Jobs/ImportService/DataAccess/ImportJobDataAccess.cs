/*
 * Stores import job definitions through SQLiteDataAccess connections and runs import SQL against
 * SQL Server. The job methods go through Execute or ExecuteAsync, which log only the exception
 * message and return 0 affected rows, so a failed statement and one that matched no row look the
 * same to the caller. GetJobsAsync is the one read; it returns null on failure. OnProcess is the
 * state shared between calls: UpdateTaskAsCurrentlyProcessing sets it to 1, and GetJobsAsync(true)
 * leaves that job out until one of the done methods sets it back to 0. DataSetQuery differs from
 * the rest: it opens its own SQL Server connection and lets errors reach the caller.
 */
using Dapper;
using log4net;
using ZaltaLin.Service.Helper.Jobs.ImportService.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs.ImportService.DataAccess
{
    /// <summary>
    /// Data access for scheduled import jobs kept in the SIA_ImportJob table (the same pattern as
    /// ChargeServiceDataAccess), plus the import query against SQL Server. Job methods log failures
    /// and return a default instead of throwing.
    /// </summary>
    public static class ImportJobDataAccess
    {
        /// <summary>
        /// Named by a literal string, so renaming the class leaves the logger name unchanged.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger("ImportJobDataAccess");

        /// <summary>
        /// Returns null when the query fails. With forBackgroundProcessing set, jobs flagged
        /// OnProcess = 1 are left out.
        /// </summary>
        public static async Task<List<ImportJob>> GetJobsAsync(bool forBackgroundProcessing = false)
        {
            // Stays null if opening or querying throws, so a caller can tell a failure (null) from
            // no jobs (empty list).
            List<ImportJob> result = null;
            var strSql = "SELECT * FROM SIA_ImportJob";
            // A row whose OnProcess was never set (NULL) counts as not running; AddJobAsync's
            // insert does not set that column.
            if (forBackgroundProcessing)
                strSql = "SELECT * FROM SIA_ImportJob WHERE (OnProcess IS NULL OR OnProcess = 0)";
            try
            {
                using (IDbConnection conn = SQLiteDataAccess.CreateConnection())
                {
                    conn.Open();
                    result = (await conn.QueryAsync<ImportJob>(strSql)).ToList();
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; the stack trace is dropped.
                _logger?.Error(ex.Message);
            }
            return result;
        }

        public static async Task<int> UpdateJobAsync(ImportJob model)
        {
            // Id only selects the row; OnProcess is left as it is, so updating a running job does
            // not release it.
            var strSql = @"UPDATE SIA_ImportJob SET FileName=@Filename, Path=@Path, NextRunDate=@NextRunDate,
                                DeleteAfterImport=@DeleteAfterImport, UseFilename=@UseFilename,
                                EnableBeforeAfterResult=@EnableBeforeAfterResult WHERE Id=@Id";
            // The anonymous object's property names match the @ placeholders; @Filename binds
            // model.Filename.
            return await ExecuteAsync(strSql, new { model.Filename, model.Path, model.NextRunDate, model.DeleteAfterImport, model.UseFilename, model.EnableBeforeAfterResult, model.Id });
        }

        /// <summary>
        /// Id is assigned by the database. Returns rows inserted, 0 on failure.
        /// </summary>
        public static async Task<int> AddJobAsync(ImportJob model)
        {
            var strSql = @"INSERT INTO SIA_ImportJob(FileName, Path, NextRunDate, DeleteAfterImport, UseFilename, EnableBeforeAfterResult)
                                VALUES(@Filename, @Path, @NextRunDate, @DeleteAfterImport, @UseFilename, @EnableBeforeAfterResult)";
            // No Id is passed; the new row's Id is not returned, only the inserted count.
            return await ExecuteAsync(strSql, new { model.Filename, model.Path, model.NextRunDate, model.DeleteAfterImport, model.UseFilename, model.EnableBeforeAfterResult });
        }

        public static async Task<int> DeleteAllJobsAsync()
        {
            // Null means the statement takes no parameters; the result is the number of jobs
            // removed.
            return await ExecuteAsync("DELETE FROM SIA_ImportJob", null);
        }

        public static async Task<int> DeleteJobAsync(int jobId)
        {
            // An Id with no row returns 0, the same as a failure.
            return await ExecuteAsync("DELETE FROM SIA_ImportJob WHERE Id=@jobId", new { jobId });
        }

        /// <summary>
        /// Marks the job as running so GetJobsAsync(true) skips it.
        /// </summary>
        public static void UpdateTaskAsCurrentlyProcessing(int jobId)
        {
            // Returns nothing, so a failed update is only visible in the log and the job stays
            // selectable by GetJobsAsync(true).
            Execute("UPDATE SIA_ImportJob SET OnProcess = 1 WHERE Id=@jobId", new { jobId });
        }

        public static void UpdateTaskAsDoneProcessing(int jobId)
        {
            Execute("UPDATE SIA_ImportJob SET OnProcess = 0 WHERE Id=@jobId", new { jobId });
        }

        public static async Task<int> UpdateTaskAsDoneProcessingAsync(int jobId)
        {
            // Same statement as UpdateTaskAsDoneProcessing, but returns the affected row count: 1
            // when the job exists, 0 when it is missing or the update failed.
            return await ExecuteAsync("UPDATE SIA_ImportJob SET OnProcess = 0 WHERE Id=@jobId", new { jobId });
        }

        public static void UpdateTaskNextRunDate(int jobId, DateTime nextRunDate)
        {
            // Changes only NextRunDate; the other columns and OnProcess keep their values.
            Execute("UPDATE SIA_ImportJob SET NextRunDate=@nextRunDate WHERE Id=@jobId", new { nextRunDate, jobId });
        }

        /// <summary>
        /// Runs the SQL text against SQL Server and returns every result set; errors reach the
        /// caller. An empty connectionString falls back to the shared connection string.
        /// </summary>
        public static DataSet DataSetQuery(string sqlcontent, string connectionString)
        {
            DataSet forreturn = new DataSet();
            // SQL Server, unlike the SQLite job store used by the other methods.
            using (SqlConnection conn = new SqlConnection(!string.IsNullOrEmpty(connectionString) ? connectionString : CommonDataAccessHelper.DatabaseConnectionString))
            using (SqlCommand cmd = new SqlCommand(sqlcontent, conn))
            using (SqlDataAdapter da = new SqlDataAdapter(cmd))
            {
                conn.Open();
                // CommandTimeout is in seconds and is read when Fill runs the command, so setting
                // it after Open still applies.
                da.SelectCommand.CommandTimeout = 100000000;
                // Fill adds one DataTable per result set; SQL text with two SELECT statements
                // gives Tables[0] and Tables[1].
                da.Fill(forreturn);
            }
            return forreturn;
        }

        private static int Execute(string strSql, object param)
        {
            try
            {
                using (IDbConnection conn = SQLiteDataAccess.CreateConnection())
                {
                    conn.Open();
                    // Returns the affected row count from inside the using block; the connection
                    // is disposed after the value is taken.
                    return conn.Execute(strSql, param);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            // Reached only after an exception.
            return 0;
        }

        private static async Task<int> ExecuteAsync(string strSql, object param)
        {
            try
            {
                using (IDbConnection conn = SQLiteDataAccess.CreateConnection())
                {
                    conn.Open();
                    // Awaited inside the using block so the connection stays open until the
                    // statement completes.
                    return await conn.ExecuteAsync(strSql, param);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return 0;
        }
    }
}
