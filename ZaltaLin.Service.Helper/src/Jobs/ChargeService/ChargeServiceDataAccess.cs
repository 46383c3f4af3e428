/*
 * Data access for charge jobs kept in the SIA_ChargeJob table, through connections from
 * SQLiteDataAccess.CreateConnection and Dapper, plus one raw SQL Server query helper. Each method
 * opens its own connection, runs one statement and disposes it. The OnProcess column works as a
 * busy flag: GetJobsAsync with forBackgroundProcessing skips rows marked busy,
 * UpdateTaskAsCurrentlyProcessingAsync sets the mark and UpdateTaskAsDoneProcessingAsync clears
 * it. Except in DataSetQueryAsync, errors are caught and only their message is logged, so callers
 * receive a default result of null, 0 or false.
 */
using Dapper;
using log4net;
using ZaltaLin.Service.Helper.Jobs.ChargeService.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs.ChargeService
{
    public static class ChargeServiceDataAccess
    {
        /// <summary>
        /// One static logger shared by every method; the catch blocks log only ex.Message, so the
        /// stack trace is not recorded.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger("ChargeJobDataAccess");
        public static async Task<List<ChargeJobModel>> GetJobsAsync(bool forBackgroundProcessing = false)
        {
            // Stays null when the query throws, so a caller can tell a failed read (null) from an
            // empty table (empty list).
            List<ChargeJobModel> result = null;
            var strSql = "SELECT * FROM SIA_ChargeJob";

            // Background runs see only rows whose OnProcess is NULL or 0, that is, rows not
            // currently marked busy.
            if (forBackgroundProcessing)
                strSql = "SELECT * FROM SIA_ChargeJob WHERE (OnProcess IS NULL OR OnProcess = 0)";

            try
            {
                using (IDbConnection conn = SQLiteDataAccess.CreateConnection())
                {
                    conn.Open();
                    result = (await conn.QueryAsync<ChargeJobModel>(strSql, null, null, null, CommandType.Text)).ToList();
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return result;
        }
        public static async Task<int> UpdateJobAsync(ChargeJobModel model)
        {
            // Rewrites every editable column of the row matching Id; Id and OnProcess are left as
            // they are. Returns the affected row count, 0 when no row matches or the update fails.
            var strSql = @"UPDATE SIA_ChargeJob SET 
                                FileName=@FileName,
                                Path=@Path,
                                Format=@Format,
                                OutputPath=@OutputPath,
                                NextRunDate=@NextRunDate,
                                EmailTo=@EmailTo,
                                ForUploadToFtp=@ForUploadToFtp,
                                EmailAndUploadWhenEmpty = @EmailAndUploadWhenEmpty,
                                UploadToFtpFolder = @UploadToFtpFolder
                                    WHERE Id=@id";
            var result = 0;
            try
            {
                using (IDbConnection conn = SQLiteDataAccess.CreateConnection())
                {
                    conn.Open();

                    // Dapper binds the anonymous object's members by name; id = model.Id renames
                    // the key so it lines up with @id in the WHERE clause.
                    result = await conn.ExecuteAsync(strSql, new
                    {
                        model.Filename,
                        model.Path,
                        model.Format,
                        model.OutputPath,
                        model.NextRunDate,
                        model.EmailTo,
                        model.ForUploadToFtp,
                        model.EmailAndUploadWhenEmpty,
                        model.UploadToFtpFolder,
                        id = model.Id
                    }, null, null, CommandType.Text);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return result;
        }
        public static async Task<int> AddJobAsync(ChargeJobModel model)
        {
            // Neither Id nor OnProcess is written here, and the new row's Id is not returned; the
            // result is only the affected row count, 1 on success and 0 after a logged failure.
            var strSql = @"INSERT INTO SIA_ChargeJob( 
                                FileName,
                                Path,
                                Format,
                                OutputPath,
                                NextRunDate,
                                EmailTo,
                                ForUploadToFtp,
                                EmailAndUploadWhenEmpty,
                                UploadToFtpFolder
                                )VALUES(
                                @FileName,
                                @Path,
                                @Format,
                                @OutputPath,
                                @NextRunDate,
                                @EmailTo,
                                @ForUploadToFtp,
                                @EmailAndUploadWhenEmpty,
                                @UploadToFtpFolder)";
            var result = 0;
            try
            {
                using (IDbConnection conn = SQLiteDataAccess.CreateConnection())
                {
                    conn.Open();

                    result = await conn.ExecuteAsync(strSql, new
                    {
                        model.Filename,
                        model.Path,
                        model.Format,
                        model.OutputPath,
                        model.NextRunDate,
                        model.EmailTo,
                        model.ForUploadToFtp,
                        model.EmailAndUploadWhenEmpty,
                        model.UploadToFtpFolder
                    }, null, null, CommandType.Text);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return result;
        }
        /// <summary>
        /// True when the table holds at least one row; a failed count also gives false, exactly as
        /// an empty table does.
        /// </summary>
        public static async Task<bool> JobExistAsync()
        {
            var strSql = "SELECT COUNT(*) FROM SIA_ChargeJob";
            var result = 0;
            try
            {
                using (IDbConnection conn = SQLiteDataAccess.CreateConnection())
                {
                    conn.Open();
                    result = await conn.ExecuteScalarAsync<int>(strSql, new { }, null, null, CommandType.Text);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return result > 0;
        }
        /// <summary>
        /// Removes every job regardless of its OnProcess flag and returns the number of rows
        /// deleted, or 0 after a logged failure.
        /// </summary>
        public static async Task<int> DeleteAllJobsAsync()
        {
            var strSql = "DELETE FROM SIA_ChargeJob";
            var result = 0;
            try
            {
                using (IDbConnection conn = SQLiteDataAccess.CreateConnection())
                {
                    conn.Open();
                    result = await conn.ExecuteAsync(strSql, new { }, null, null, CommandType.Text);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Returns the number of rows removed, 0 when no row has that Id or the delete failed.
        /// </summary>
        public static async Task<int> DeleteJobAsync(int jobId)
        {
            var strSql = "DELETE FROM SIA_ChargeJob WHERE Id=@jobId";
            var result = 0;
            try
            {
                using (IDbConnection conn = SQLiteDataAccess.CreateConnection())
                {
                    conn.Open();
                    result = await conn.ExecuteAsync(strSql, new { jobId }, null, null, CommandType.Text);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Marks the job busy so GetJobsAsync(true) skips it; unless
        /// UpdateTaskAsDoneProcessingAsync is called afterwards, the job stays out of every later
        /// background run.
        /// </summary>
        public static async Task<int> UpdateTaskAsCurrentlyProcessingAsync(int jobId)
        {
            var strSql = "Update SIA_ChargeJob SET OnProcess = 1 WHERE Id=@jobId";
            var result = 0;
            try
            {
                using (IDbConnection conn = SQLiteDataAccess.CreateConnection())
                {
                    conn.Open();
                    result = await conn.ExecuteAsync(strSql, new { jobId }, null, null, CommandType.Text);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Sets the flag to 0, which GetJobsAsync(true) treats the same as NULL, so the job becomes
        /// eligible for background runs again.
        /// </summary>
        public static async Task<int> UpdateTaskAsDoneProcessingAsync(int jobId)
        {
            var strSql = "Update SIA_ChargeJob SET OnProcess = 0 WHERE Id=@jobId";
            var result = 0;
            try
            {
                using (IDbConnection conn = SQLiteDataAccess.CreateConnection())
                {
                    conn.Open();
                    result = await conn.ExecuteAsync(strSql, new { jobId }, null, null, CommandType.Text);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return result;
        }
        /// <summary>
        /// Runs caller-supplied SQL text against SQL Server, using sicConnectionDb when it is
        /// non-empty and CommonDataAccessHelper.DatabaseConnectionString otherwise, and returns
        /// each result set as a table of the DataSet. Unlike the other methods, exceptions are
        /// rethrown to the caller instead of being logged.
        /// </summary>
        public static async Task<DataSet> DataSetQueryAsync(string sqlcontent, string sicConnectionDb = null)
        {
            DataSet forreturn = new DataSet();
            try
            {
                using (SqlConnection conn = new SqlConnection(!string.IsNullOrEmpty(sicConnectionDb) ? sicConnectionDb : CommonDataAccessHelper.DatabaseConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(sqlcontent, conn))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;
                        // The connection is already open when Fill runs, so the adapter uses it as
                        // is and leaves it open until the using block disposes it.
                        await conn.OpenAsync();

                        using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                        {
                            // CommandTimeout is in seconds, so this value allows a query more than
                            // three years to finish.
                            da.SelectCommand.CommandTimeout = 100000000;
                            // Fill runs synchronously; only the connection opening is awaited.
                            da.Fill(forreturn);
                        }
                    }
                }
            }
            catch (System.Data.Common.DbException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return forreturn;
        }
        /// <summary>
        /// Changes only NextRunDate for one job, leaving the other columns and the OnProcess flag
        /// untouched; returns the affected row count, 0 when no row matches or after a logged
        /// failure.
        /// </summary>
        public static async Task<int> UpdateTaskNextRunDateAsync(int jobId, DateTime nextRunDate)
        {
            var strSql = "Update SIA_ChargeJob SET NextRunDate=@nextRunDate WHERE Id=@jobId";
            var result = 0;
            try
            {
                using (IDbConnection conn = SQLiteDataAccess.CreateConnection())
                {
                    conn.Open();
                    result = await conn.ExecuteAsync(strSql, new { nextRunDate, jobId }, null, null, CommandType.Text);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return result;
        }
        public static int ExecuteNonQuery(string sqlQuery)
        {
            var result = 0;
            try
            {
                using (IDbConnection conn = SQLiteDataAccess.CreateConnection())
                {
                    conn.Open();
                    result = conn.Execute(sqlQuery, new { }, null, null, CommandType.Text);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return result;
        }
    }
}
