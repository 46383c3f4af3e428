using Dapper;
using log4net;
using ZaltaLin.Service.Helper.Model.DailyReport;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs.DailyReportService
{
    /// <summary>
    /// Data access for the daily report schedule kept in the SIA_DailyReportJob table (the same
    /// pattern as ChargeServiceDataAccess), plus the report count query against SQL Server. Job
    /// methods log failures and return a default instead of throwing.
    /// </summary>
    public static class DailyReportJobDataAccess
    {
        private static readonly ILog _logger = LogManager.GetLogger("DailyReportJobDataAccess");

        /// <summary>
        /// Creates the schedule table; run where the other SIA_ job tables are created.
        /// </summary>
        public const string TableScript = @"CREATE TABLE [dbo].[SIA_DailyReportJob](
                                                [Id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
                                                [NextRunDate] [datetime] NULL,
                                                [OnProcess] [bit] NULL)";

        /// <summary>
        /// Returns null when the query fails. With forBackgroundProcessing set, jobs flagged
        /// OnProcess = 1 are left out.
        /// </summary>
        public static async Task<List<DailyReportJob>> GetJobsAsync(bool forBackgroundProcessing = false)
        {
            List<DailyReportJob> result = null;
            var strSql = "SELECT * FROM SIA_DailyReportJob";
            if (forBackgroundProcessing)
                strSql = "SELECT * FROM SIA_DailyReportJob WHERE (OnProcess IS NULL OR OnProcess = 0)";
            try
            {
                using (IDbConnection conn = SQLiteDataAccess.CreateConnection())
                {
                    conn.Open();
                    result = (await conn.QueryAsync<DailyReportJob>(strSql)).ToList();
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return result;
        }

        public static async Task<int> UpdateJobAsync(DailyReportJob model)
        {
            return await ExecuteAsync("UPDATE SIA_DailyReportJob SET NextRunDate=@NextRunDate, OnProcess=@OnProcess WHERE Id=@Id",
                new { model.NextRunDate, model.OnProcess, model.Id });
        }

        public static async Task<int> AddJobAsync(DailyReportJob model)
        {
            return await ExecuteAsync("INSERT INTO SIA_DailyReportJob(NextRunDate, OnProcess) VALUES(@NextRunDate, @OnProcess)",
                new { model.NextRunDate, model.OnProcess });
        }

        public static void UpdateTaskAsCurrentlyProcessing(int jobId)
        {
            Execute("UPDATE SIA_DailyReportJob SET OnProcess = 1 WHERE Id=@jobId", new { jobId });
        }

        public static void UpdateTaskAsDoneProcessing(int jobId)
        {
            Execute("UPDATE SIA_DailyReportJob SET OnProcess = 0 WHERE Id=@jobId", new { jobId });
        }

        public static void UpdateTaskNextRunDate(int jobId, DateTime nextRunDate)
        {
            Execute("UPDATE SIA_DailyReportJob SET NextRunDate=@nextRunDate WHERE Id=@jobId", new { nextRunDate, jobId });
        }

        /// <summary>
        /// Runs the count query on the main database and maps its first row; errors reach the
        /// caller.
        /// </summary>
        public static async Task<DailySyncingReportDTO> DataQueryAsync(string sql)
        {
            using (var conn = new SqlConnection(CommonDataAccessHelper.DatabaseConnectionString))
            {
                await conn.OpenAsync();
                return await conn.QueryFirstOrDefaultAsync<DailySyncingReportDTO>(sql, commandTimeout: 18000);
            }
        }

        private static int Execute(string strSql, object param)
        {
            try
            {
                using (IDbConnection conn = SQLiteDataAccess.CreateConnection())
                {
                    conn.Open();
                    return conn.Execute(strSql, param);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return 0;
        }

        private static async Task<int> ExecuteAsync(string strSql, object param)
        {
            try
            {
                using (IDbConnection conn = SQLiteDataAccess.CreateConnection())
                {
                    conn.Open();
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
