/*
 * Extends the base processor for meal plan sync requests. Delete is passed straight through to the
 * base class. After a successful base upsert, the processor loads the meal plan's information row
 * and computes the next reset date from ResetStartDate and ResetFrequency. It then updates or
 * inserts the plan's MealPlanSchedule row and copies a general SQL template into a per-plan reset
 * script. Each private query helper opens its own connection, logs the message of any exception
 * and returns false or null instead of throwing.
 */
using Dapper;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Jobs.DownstreamDirectConnection;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.MealPlanSettings
{
    public class MealPlanDataProcessor : BaseDataProcessor
    {

        public MealPlanDataProcessor(SynchronisationRequestModel entity, GeneralCustomConfigurationModel generalConfig, DownstreamDataSyncConfigModel customConfig, string databaseConnection) : base(entity, generalConfig, customConfig, databaseConnection)
        {
        }

        /// <summary>
        /// Adds nothing to the base deletion. Deleting does not touch the MealPlanSchedule row or
        /// the generated script file.
        /// </summary>
        public async override Task<bool> DeleteAsync()
        {
            return await base.DeleteAsync();
        }

        public async override Task<bool> UpsertDataAsync()
        {
            Logger?.Info($"Upsert executed for MealPlanID {Entity.PrimaryIDInt}");
            var operationSucceded = await base.UpsertDataAsync();

            if (operationSucceded)
            {
                Logger?.Info($"Upsert succeeded for MealPlanID {Entity.PrimaryIDInt}");
                //check if to retrieve next run date then add to MealPlanSchedule
                var mealPlanInfo = await GetMealPlanById();
                // Without the plan information there is nothing to schedule from; the upsert
                // still counts.
                if (mealPlanInfo == null)
                {
                    return operationSucceded;
                }
                var hasSchedule = await HasMealPlanSchedule();
                // The stored integer is cast without a check. A value matching no listed
                // ResetFrequency member passes through the calculator, which returns
                // ResetStartDate unchanged.
                var frequency = (ResetFrequency)mealPlanInfo.ResetFrequency;
                var nextRunDateCalculator = new ResetNextRunDateCalculator(mealPlanInfo.ResetStartDate, frequency);
                // The date is computed from ResetStartDate, not from today. A Monthly plan
                // starting 31 Jan gets 28 or 29 Feb, because AddMonths clamps to the month's last
                // day.
                var nextRunDate = nextRunDateCalculator.ComputeNextRunDate();

                // HasMealPlanSchedule also returns false when its query throws, so a query error
                // leads to an insert attempt.
                if (hasSchedule)
                {
                    // The bool returned by UpdateSchedule and InsertSchedule is ignored. A failed
                    // schedule write is only logged and does not change the upsert result.
                    await UpdateSchedule(nextRunDate);
                }
                else
                {
                    await InsertSchedule(nextRunDate);
                }

                // Only IOException is caught here. Other exceptions, such as
                // UnauthorizedAccessException from File.Copy, propagate to the caller even though
                // the upsert already succeeded.
                try
                {
                    Logger?.Info($"Attempt to generate reset sql template for MealPlanID {Entity.PrimaryIDInt}");
                    var resetConfig = CommonDataAccessHelper.GetConfig<CustomerResetCustomConfigModel>(CustomConfigurationType.CustomerReset);
                    var sourceTemplateFile = $"{resetConfig.QueriesSourcePath}/general_template.sql";
                    // The file is named by MealPlanID from the loaded row, while the schedule rows
                    // are keyed by Entity.PrimaryIDInt.
                    var destinationFile = $"{resetConfig.QueriesSourcePath}/{mealPlanInfo.MealPlanID}.sql";
                    // overwrite is true, so every successful upsert replaces the plan's script
                    // with a fresh template copy.
                    File.Copy(sourceTemplateFile, destinationFile, true);
                    Logger?.Info($"Successful generating sql template for MealPlanID {Entity.PrimaryIDInt}");
                }
                catch (IOException ioEx)
                {
                    Logger?.Error($"Failed to generate sql template for meal plan ID {mealPlanInfo.MealPlanID}", ioEx);
                }
            }
            else
            {
                Logger?.Info($"Failed to upsert MealPlanID {Entity.PrimaryIDInt}");
            }
            
            return operationSucceded;
        }

        private async Task<bool> UpdateMonitorAsDirtyAsync()
        {
            var sql = $"UPDATE Monitor SET IsDirty = 1";
            try
            {
                using (var conn = new SqlConnection(DatabaseConnection))
                {
                    conn.Open();

                    var response = await conn.ExecuteAsync(sql);
                    return response > 0;
                }
            }
            catch (Exception ex)
            {
                Logger?.Error(ex.Message);
            }

            return false;
        }

        private async Task<bool> UpdateSchedule(DateTime nextRun)
        {
            // Returns true only when at least one existing row matched. If the row is missing,
            // nothing is inserted.
            var sqlQuery = @"UPDATE MealPlanSchedule SET NextRun=@NextRun WHERE MealPlanID=@ID";
            try
            {
                using (var conn = new SqlConnection(DatabaseConnection))
                {
                    conn.Open();

                    var response = await conn.ExecuteAsync(sqlQuery, new { ID = Entity.PrimaryIDInt, NextRun = nextRun });
                    return response > 0;
                }
            }
            catch (Exception ex)
            {
                Logger?.Error(ex.Message);
            }

            return false;
        }

        private async Task<bool> InsertSchedule(DateTime nextRun)
        {
            var sqlQuery = @"INSERT INTO MealPlanSchedule(MealPlanID,NextRun)VALUES(@MealPlanID,@NextRun)";
            try
            {
                using (var conn = new SqlConnection(DatabaseConnection))
                {
                    conn.Open();

                    var response = await conn.ExecuteAsync(sqlQuery, new { MealPlanID = Entity.PrimaryIDInt, NextRun = nextRun });
                    return response > 0;
                }
            }
            catch (Exception ex)
            {
                Logger?.Error(ex.Message);
            }

            return false;
        }

        private async Task<MealPlanInformationModel> GetMealPlanById()
        {
            // The entity's PrimaryIDInt is matched against SIC_ID. QueryFirstOrDefaultAsync yields
            // null when no row matches, which UpsertDataAsync treats as "nothing to schedule".
            var sql = @"SELECT * FROM SIC_MealPlanInformation WHERE SIC_ID=@ID";
            try
            {
                using (var conn = new SqlConnection(DatabaseConnection))
                {
                    conn.Open();

                    return await conn.QueryFirstOrDefaultAsync<MealPlanInformationModel>(sql, new { ID = Entity.PrimaryIDInt });
                }
            }
            catch (Exception ex)
            {
                Logger?.Error(ex.Message);
            }

            return null;
        }

        private async Task<bool> HasMealPlanSchedule()
        {
            // Any count above zero counts as scheduled, so duplicate rows for one plan are all
            // updated by UpdateSchedule.
            var sql = @"SELECT COUNT(*) FROM MealPlanSchedule WHERE MealPlanID=@ID";
            try
            {
                using (var conn = new SqlConnection(DatabaseConnection))
                {
                    conn.Open();

                    var response = await conn.ExecuteScalarAsync<int>(sql, new { ID = Entity.PrimaryIDInt });
                    return response > 0;
                }
            }
            catch (Exception ex)
            {
                Logger?.Error(ex.Message);
            }

            return false;
        }
    }
}
