/*
 * Reads and updates meal plan schedules and the Monitor table through Dapper, in the SQL Server
 * database named by the SI360 connection string. Each method opens its own connection, runs one
 * statement and disposes the connection. GetMealPlan lists active plans with their schedule, and
 * the Update methods write LastRun, NextRun or the processing flag for one plan ID.
 * IsNeedToReGenerateCsv and UpdateMonitorAsNonDirty work as a pair: the first reports whether any
 * Monitor row is dirty, and the second clears the flag on every row. Some methods log an error and
 * rethrow it; others log it and return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Threading.Tasks;
using log4net;
using ZaltaLin.Service.Helper.Jobs.DownstreamDirectConnection.DTO;

namespace ZaltaLin.Service.Helper.ResetDynamic
{
    public class DataAccess
    {
        private string connectionString = "";

        private readonly ILog _logger = LogManager.GetLogger("ResetDynamic.DataAccess");

        public DataAccess()
        {
            // Reads the SI360 entry once per instance, so if that entry is absent, construction
            // fails with a null reference.
            connectionString = ConfigurationManager.ConnectionStrings["SI360"].ToString();
        }

        /// <summary>
        /// Returns every active plan. The left join keeps plans that have no schedule row, and
        /// their schedule fields come back null. Errors are logged and rethrown.
        /// </summary>
        public IList<MealPlanDto> GetMealPlan(bool forBackgroundProcessing = false)
        {

            IList<MealPlanDto> mealPlanList = null;

            var sql = @"SELECT 
                         MPI.MealPlanID
                        ,MPI.MealPlanName
                        ,MPI.MealPlanTypeID
                        ,MPI.MealCount
                        ,MPI.Dollar
                        ,MPI.ResetFrequency
                        ,MPI.ResetStartDate
                        ,MPS.NextRun
                        ,MPS.LastRun
                        ,MPS.EmailTo
                        FROM SIC_MealPlanInformation MPI
						LEFT JOIN SIC_MealPlanSchedule MPS ON MPS.MealPlanID = MPI.MealPlanID
                        WHERE MPI.IsActive=1";

            if (forBackgroundProcessing)
            {
                // A plan with no schedule row has a null OnProcessingState, so it also passes this
                // filter.
                sql += " AND (MPS.OnProcessingState IS NULL OR MPS.OnProcessingState = 0)";
            }
            try
            {
                using IDbConnection conn = new SqlConnection(connectionString);
                conn.Open();
                mealPlanList = conn.Query<MealPlanDto>(sql).ToList();
            }
            catch (Exception ex)
            {
               // log info  
                _logger?.Error(ex.Message);
                throw;
            }
            return mealPlanList;
        }

        /// <summary>
        /// Sets LastRun for one plan. The result is true only if a schedule row matched; a plan
        /// with no schedule row gives false. Errors are logged and also give false.
        /// </summary>
        public async Task<bool> UpdateLastRun(DateTime lastRun, int mealPlanId)
        {
            var sql = @"UPDATE SIC_MealPlanSchedule SET LastRun=@LastRun WHERE MealPlanID=@ID";
            try
            {
                using IDbConnection conn = new SqlConnection(connectionString);
                conn.Open();

                return await conn.ExecuteAsync(sql, new
                {
                    LastRun = lastRun,
                    ID = mealPlanId
                }) > 0;
            }
            catch (Exception ex)
            {
                //log here  
                _logger?.Error(ex.Message);
            }
            return false;
        }  

        /// <summary>
        /// Sets NextRun for one plan, with the same true, false and error rules as UpdateLastRun.
        /// </summary>
        public async Task<bool> UpdateNextRun(DateTime nextRun, int mealPlanId)
        {
            var sql = @"UPDATE SIC_MealPlanSchedule SET NextRun=@NextRun WHERE MealPlanID=@ID";
            try
            {
                using IDbConnection conn = new SqlConnection(connectionString);
                conn.Open();

                return await conn.ExecuteAsync(sql, new
                {
                    NextRun = nextRun,
                    ID = mealPlanId
                }) > 0;
            }
            catch (Exception ex)
            {
                //log here   
                _logger?.Error(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Sets the OnProcessingState flag that GetMealPlan(true) filters on. Unlike UpdateLastRun
        /// and UpdateNextRun, errors here are logged and then rethrown.
        /// </summary>
        public async Task<bool> UpdateProcessingStatus(int mealPlanId, bool status)
        {
            var sql = @"UPDATE SIC_MealPlanSchedule SET OnProcessingState=@Status WHERE MealPlanID=@ID";
            try
            {
                using IDbConnection conn = new SqlConnection(connectionString);
                conn.Open();

                return await conn.ExecuteAsync(sql, new
                {
                    Status = status,
                    ID = mealPlanId
                }) > 0;
            }
            catch (Exception ex)
            {
                //log here    
                _logger?.Error(ex.Message);
                throw;
            }
        }
         
        /// <summary>
        /// Clears IsDirty on every Monitor row. It returns true if any row was updated, and false
        /// when the table is empty or after a logged error.
        /// </summary>
        public bool UpdateMonitorAsNonDirty()
        {
            var sql = @"UPDATE Monitor SET IsDirty = 0";
            try
            {
                using IDbConnection conn = new SqlConnection(connectionString);
                conn.Open();
                return conn.Execute(sql) > 0;
            }
            catch (Exception ex)
            {
                //log here   
                _logger?.Error(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// True when at least one Monitor row has IsDirty = 1. A database error is logged and reads
        /// as false.
        /// </summary>
        public bool IsNeedToReGenerateCsv()
        {
            var sql = @"SELECT COUNT(*) FROM Monitor WHERE IsDirty=1";
            try
            {
                using IDbConnection conn = new SqlConnection(connectionString);
                conn.Open();
                return conn.ExecuteScalar<int>(sql) > 0;
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message);
            }
            return false;
        }
         

        /// <summary>
        /// Runs the given SQL text with no parameters. It returns true only when the driver reports
        /// affected rows, so a statement that affects none gives false. Errors are logged and
        /// rethrown.
        /// </summary>
        public async Task<bool> ExecuteQueryAsync(string query)
        {

            try
            {
                using IDbConnection conn = new SqlConnection(connectionString);
                conn.Open();
                var result = await conn.ExecuteAsync(query);
                return result > 0;
            }
            catch (Exception ex)
            {
                //log here       
                _logger?.Error(ex.Message);
                throw;
            }
        }

    }

      
}
