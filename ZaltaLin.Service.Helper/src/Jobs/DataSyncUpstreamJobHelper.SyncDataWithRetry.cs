using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

namespace ZaltaLin.Service.Helper.Jobs
{
    public partial class DataSyncUpstreamJobHelper
    {
        /// <summary>
        /// Waits before calling SyncDataGeneric2 only when a table is already recorded in
        /// lastTableName[0]. A repeat of that table reuses waitingTime[0], and a different table
        /// records its own pause.
        /// </summary>
        private async Task<bool> SyncDataWithRetry(dynamic payLoad, string tableName, string syncDateRange, ZaltaLin.Service.Helper.Model.DataSyncModel job, int countData)
        {
            // Integer division drops an odd record, so 5 records give (5 / 2) * 180 = 360 ms, and
            // 0 or 1 record gives no pause.
            int delayTime = ((countData / 2) * 180);

            // Delay time of data sync if any retry is coming
            if (lastTableName[0] == tableName)
            {
                await Task.Delay(waitingTime[0]);
                return await SyncDataGeneric2(payLoad, tableName, syncDateRange, job, countData);
            }
            else if (lastTableName[0] != null)
            {
                lastTableName[0] = tableName;
                waitingTime[0] = delayTime;
                await Task.Delay(delayTime);
                return await SyncDataGeneric2(payLoad, tableName, syncDateRange, job, countData);
            }
            else
            {
                // Nothing is recorded yet, so this first sync runs at once and only stores its
                // table and pause.
                lastTableName[0] = tableName;
                waitingTime[0] = delayTime;
                return await SyncDataGeneric2(payLoad, tableName, syncDateRange, job, countData);
            }
        }
    }
}
