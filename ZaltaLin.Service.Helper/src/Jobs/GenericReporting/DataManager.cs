/*
 * Reads and writes report job rows in SIA_Jobs and failure rows in SIA_FailedJobs through Dapper,
 * opening a new SqlConnection from CommonDataAccessHelper.DatabaseConnectionString for each call.
 * Job listing and the delete-all overload are scoped to the task name of JobType.GenericReporting,
 * so rows of other job types stay untouched. MarkJobAsOnProcessAsync sets the OnProcess flag and
 * MarkJobAsDoneProcessAsync clears it; GetJobAsync(false) uses that flag to hide jobs already
 * running. All statements pass values as parameters.
 */
using Dapper;
using log4net;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs.GenericReporting.Model;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs.GenericReporting
{
    public class DataManager
    {
        public async Task<int> InsertJobAsync(ReportJob job)
        {
            try
            {

                // SCOPE_IDENTITY returns the identity created by this INSERT in this scope, so the
                // method returns the new job's Id.
                var sql = @"INSERT INTO SIA_Jobs(TaskName,FileName,FilePath,OutputPath,NextRunDatetime,ApiEndpoint)
                        VALUES(@TaskName,@FileName,@FilePath,@OutputPath,@NextRunDatetime,@ApiEndpoint);
                        SELECT CAST(SCOPE_IDENTITY() AS INT)";
                using (SqlConnection db = new SqlConnection(CommonDataAccessHelper.DatabaseConnectionString))
                {
                    // FilePath is always stored as the literal "none"; ReportJob carries no file
                    // path of its own.
                    var result = await db.QueryAsync<int>(sql, new { TaskName = job.TaskName, FileName = job.FileName, FilePath = "none", OutputPath = job.OutputPath, NextRunDatetime = job.NextRunDatetime, ApiEndpoint = job.ApiEndpoint });
                    return result.FirstOrDefault();
                }
            }
            catch (SqlException ex)
            {
                throw;
            }
        }

        public async Task<int> UpdateJobAsync (ReportJob job)
        {
            try
            {

                // Overwrites every editable column of the row with the given Id and returns the
                // number of rows changed, which is 0 when the Id does not exist.
                var sql = @"UPDATE SIA_Jobs SET TaskName=@TaskName,FileName=@FileName,FilePath=@FilePath,OutputPath=@OutputPath
                        ,NextRunDatetime=@NextRunDatetime,ApiEndpoint=@ApiEndpoint
                        WHERE Id=@ID";
                using (SqlConnection db = new SqlConnection(CommonDataAccessHelper.DatabaseConnectionString))
                {
                    return await db.ExecuteAsync(sql, new { TaskName = job.TaskName, FileName = job.FileName, FilePath = "none", OutputPath = job.OutputPath, NextRunDatetime = job.NextRunDatetime, ApiEndpoint = job.ApiEndpoint,job.Id });
                }
            }
            catch (SqlException ex)
            {
                throw;
            }
        }

        public async Task<int> DeleteJobAsync(ReportJob job)
        {
            var sql = @"DELETE FROM SIA_Jobs
                        WHERE Id=@ID";
            using (SqlConnection db = new SqlConnection(CommonDataAccessHelper.DatabaseConnectionString))
            {
                return await db.ExecuteAsync(sql, new { job.Id });
            }
        }

        /// <summary>
        /// Removes every GenericReporting job at once, unlike the overload above, which removes one
        /// row by Id.
        /// </summary>
        public async Task<int> DeleteJobAsync()
        {
            var sql = @"DELETE FROM SIA_Jobs
                        WHERE TaskName=@TaskName";
            using (SqlConnection db = new SqlConnection(CommonDataAccessHelper.DatabaseConnectionString))
            {
                return await db.ExecuteAsync(sql, new { TaskName = CommonDataAccessHelper.TaskName(JobType.GenericReporting) });
            }
        }

        public async Task<int> MarkJobAsOnProcessAsync(int id)
        {
            // Returns rows affected, so 0 tells the caller that no job has this Id.
            var sql = @"UPDATE SIA_Jobs SET OnProcess=1
                        WHERE Id=@Id";
            using (SqlConnection db = new SqlConnection(CommonDataAccessHelper.DatabaseConnectionString))
            {
                return await db.ExecuteAsync(sql, new { Id = id });
            }
        }

        public async Task<int> MarkJobAsDoneProcessAsync(int id)
        {
            // Setting 0 rather than NULL still lets GetJobAsync(false) list the job again, since
            // that query accepts both.
            var sql = @"UPDATE SIA_Jobs SET OnProcess=0
                        WHERE Id=@Id";
            using (SqlConnection db = new SqlConnection(CommonDataAccessHelper.DatabaseConnectionString))
            {
                return await db.ExecuteAsync(sql, new { Id = id });
            }
        }

        public async Task<IList<ReportJob>> GetJobAsync(bool manualProcessing=true)
        {
            // With manualProcessing true, lists all GenericReporting jobs; with false, it also
            // drops jobs whose OnProcess is 1, treating NULL as idle. The OutPutPath column
            // reaches ReportJob.OutputPath because Dapper falls back to case-insensitive name
            // matching.
            var sql = manualProcessing ? @"SELECT Id,TaskName,FileName,OutPutPath,NextRunDatetime,ApiEndpoint FROM SIA_Jobs
                        WHERE TaskName=@TaskName" : @"SELECT Id,TaskName,FileName,OutPutPath,NextRunDatetime,ApiEndpoint FROM SIA_Jobs
                        WHERE TaskName=@TaskName AND (OnProcess IS NULL OR OnProcess=0)";
            using (SqlConnection db = new SqlConnection(CommonDataAccessHelper.DatabaseConnectionString))
            {
                var result = await db.QueryAsync<ReportJob>(sql, new { TaskName = CommonDataAccessHelper.TaskName(JobType.GenericReporting) });
                return result.ToList();
            }
        }

        public async Task<int> InsertFailedJobAsync(FailedJobModel job)
        {
            try
            {

                var sql = @"INSERT INTO SIA_FailedJobs(JobType,JobId,RunDate,Created,Exception)
                        VALUES(@JobType,@JobId,@RunDate,@Created,@Exception)";
                using (SqlConnection db = new SqlConnection(CommonDataAccessHelper.DatabaseConnectionString))
                {
                    // JobType is stored as its task-name text, and Created is the local server
                    // time of the insert, separate from the job's RunDate.
                    var result = await db.QueryAsync<int>(sql, new { JobType = CommonDataAccessHelper.TaskName(job.JobType), JobId = job.Id, RunDate = job.RunDate, Created = DateTime.Now, Exception = job.Exception });
                    return result.FirstOrDefault();
                }
            }
            catch (SqlException ex)
            {
                throw;
            }
        }

        public async Task<int> UpdateNextRunDateAsync(ReportJob job)
        {
            try
            {

                var sql = @"UPDATE SIA_Jobs SET NextRunDatetime=@NextRunDatetime
                        WHERE Id=@ID";
                using (SqlConnection db = new SqlConnection(CommonDataAccessHelper.DatabaseConnectionString))
                {
                    // Only NextRunDatetime changes, so callers may pass a ReportJob holding just
                    // Id and the new date.
                    return await db.ExecuteAsync(sql, new { job.NextRunDatetime,job.Id });
                }
            }
            catch (SqlException ex)
            {
                throw;
            }
        }
    }
}
