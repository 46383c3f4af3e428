/*
 * Deletes migrated call-log rows and their files. Subscribe attaches QueueDataForProcessing to a
 * MigrationDataPooling event, and each batch raised there is walked one item at a time: first the
 * SIConnectCallLogs row is deleted by Id, then the file named in the item.
 * BaseDataProcessor.DataForProcessingCount is also written by MigrationDataReceiver; here it is
 * set to the batch size on arrival and decremented once per item. A failure on one item is logged
 * and the loop moves on.
 */
using Dapper;
using log4net;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace ZaltaLin.Service.Helper.Jobs.LocalMigrationService
{
    public class DeletionDatas : DBFactoryBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(nameof(DeletionDatas));
        /// <summary>
        /// Static, so a single lock is shared by every instance; it guards only the counter
        /// decrement in the finally block.
        /// </summary>
        private static object _locker = new object();

        public DeletionDatas()
        {

        }

        /// <summary>
        /// Subscribe to event raised by DataPooling
        /// </summary>
        /// <param name="dataPooling"></param>
        public void Subscribe(MigrationDataPooling dataPooling)
        {
            dataPooling.OnDataFetched += QueueDataForProcessing;
        }

        /// <summary>
        /// Once DataPooling has fetch data, it will raise the event to pass the data to DeletionDatas
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void QueueDataForProcessing(object sender, IList<MigrationModel> e)
        {
            // System Monitoring
            BaseDataProcessor.DataForProcessingCount = e?.Count() ?? 0;

            foreach (var job in e)
            {
                try
                {
                    string query = $@"DELETE FROM SIConnectCallLogs 
                                                WHERE Id = {job.Id}";

                    var result = await DbExecuteAsync<bool>(query, "");
                    // The file is deleted only when the row delete reports true, so a false or
                    // throwing delete leaves the file on disk.
                    if (result)
                    {
                        System.IO.File.Delete(job.Filename);
                    }
                }
                catch (Exception ex)
                {
                    _logger?.Error(ex);

                }
                finally
                {
                    // System Monitoring
                    lock (_locker)
                    {
                        // The finally block runs for failed items too, so the counter drops by one
                        // per item whether or not that item succeeded.
                        BaseDataProcessor.DataForProcessingCount--;
                    }
                }
            }


        }


    }
}
