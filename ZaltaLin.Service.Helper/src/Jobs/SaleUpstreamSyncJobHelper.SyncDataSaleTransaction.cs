/*
 * Paces sale-transaction syncs before passing each payload to SyncDataGeneric, waiting according
 * to the previous call's table and a delay derived from the row count, both held in shared
 * one-element arrays lastTableName and waitingTime.
 */
using System;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Remoting.Messaging;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZaltaLin.Service.Helper.Model;
using RestSharp;
using LINQtoCSV;
using Microsoft.Win32;

namespace ZaltaLin.Service.Helper.Jobs
{
    public partial class SaleUpstreamSyncJobHelper
    {
        public async Task<bool> SyncDataSaleTransaction(dynamic payLoad, string tableName, int countData, string syncDateRange, DataSyncModel job) {
            
                // Integer division in milliseconds: countData 5 gives (5/2)*180 = 360; 0 or 1
                // gives 0.
                int delay = (countData / 2) * 180;

                // For a repeated table it waits the delay stored by an earlier call, not this
                // call's own.
                if (lastTableName[0] == tableName) { 
                    await Task.Delay(waitingTime[0]) ;
                    return await SyncDataGeneric(payLoad, tableName, syncDateRange, job, countData);
                }

                // First call records state and syncs without waiting.
                if (lastTableName[0] == null)
                {
                    lastTableName[0] = tableName;
                waitingTime[0] = delay;
                    return await SyncDataGeneric(payLoad, tableName, syncDateRange, job, countData);
                }

                // On a table change it stores this call's delay and waits it.
                lastTableName[0] = tableName;
            waitingTime[0] = delay;
                await Task.Delay(delay);
                return await SyncDataGeneric(payLoad, tableName, syncDateRange, job, countData);
}
    }
}
