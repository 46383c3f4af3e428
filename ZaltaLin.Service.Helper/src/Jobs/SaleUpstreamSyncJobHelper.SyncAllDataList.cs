/*
 * Paces calls to SyncDataGeneric2, keeping the last table name and its millisecond delay in
 * lastTableName[0] and waitingTime[0] across calls. The first call syncs at once, a repeat table
 * waits its stored delay, and a new table stores and waits a fresh one.
 */
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Office2013.Word;
using log4net.Filter;
using Newtonsoft.Json.Linq;
using RestSharp;
using ZaltaLin.Service.Helper.Model;
using System;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using static Dapper.SqlMapper;

namespace ZaltaLin.Service.Helper.Jobs
{
    public partial class SaleUpstreamSyncJobHelper
    {
        public async Task<bool> Sync_AllDataList(int countData, string tableName, dynamic payLoad, string syncDateRange, DataSyncModel job)
        {
            // Integer division comes first, so countData 5 gives 5 / 2 = 2, then 2 * 180 = 360 ms,
            // and countData 1 gives 0.
            var TimeFrame = countData / 2 * 180;
            if (lastTableName[0] == tableName)
            {
                // Uses the delay stored when this table was recorded, not this call's TimeFrame.
                await Task.Delay(waitingTime[0]);
                bool isSuccess = await SyncDataGeneric2(payLoad, tableName, syncDateRange, job, countData);

                return isSuccess;
            }
            else if (lastTableName[0] == null)
            {
                lastTableName[0] = tableName;
                waitingTime[0] = TimeFrame;
                bool isSuccess = await SyncDataGeneric2(payLoad, tableName, syncDateRange, job, countData);

                return isSuccess;

            }
            else
            {
                lastTableName[0] = tableName;
                waitingTime[0] = TimeFrame;
                await Task.Delay(TimeFrame);
                bool isSuccess = await SyncDataGeneric2(payLoad, tableName, syncDateRange, job, countData);

                return isSuccess;

            }
        }
    }
}
