/*
 * Runs one data-sync job. It opens a history entry under a fresh sync ID, then passes each target
 * table to ExecuteMigration and sums the counts it returns. Whether the method finishes, returns
 * early or throws, the finally block closes the history entry and then updates the job's sync
 * record.
 */
using Dapper;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZaltaLin.Service.Helper.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs
{
    public partial class DataMigrationHelper 
    {
        public async Task<int> ExecuteDataMigration(DataSyncModel job, DateTime syncDateRange)
        {
            // A null job or an Id of 0 returns 0 before the try, so no history is written and
            // finally never runs.
            if (job == null || job.Id == 0)
            {
                return 0;
            }

            // This one ID ties together the history entry, every table payload, the log lines and
            // both closing updates.
            Guid syncID = Guid.NewGuid();
            string errorMessage = "";
            int recordCount = 0;

            try
            {
                await UpdateSyncHistory(job.Id, syncID, job.LastSyncDate, job.SyncPageSize);
                List<string> filteredTables = new List<string>() { }; // Target tables

                if (!filteredTables.Any())
                {
                    SubmitLog($"No table to sync. SyncID:{syncID}");
                    return 0;
                }


                foreach(var tableName in filteredTables)
                {
                    

                    var payload = new
                    {
                        DataSyncID = job.Id,
                        JobCode = job.JobCode,
                        JobName = job.Name,
                        SyncID = syncID,
                        TableName = tableName,
                        ColumnNames = "*",
                        LastRecordSyncDate = syncDateRange.ToString(CommonConstants.SqlDateParamFormat)
                    };

                    SubmitLog($"{tableName} table executes data syncing. SyncID:{syncID}");
                    recordCount += await ExecuteMigration(payload);
                }
                                
            }
            catch(Exception ex)
            {
                // The exception is not rethrown: its message goes into the history, and the count
                // summed so far is still returned.
                errorMessage = ex.Message;
            }
            finally
            {
                await UpdateCompleteSyncHistory(job.Id, syncID, errorMessage, recordCount);
                await UpdateDataSync(job.Id, syncID, job.JobCode);
            }

            return recordCount;
        }

    }
}
