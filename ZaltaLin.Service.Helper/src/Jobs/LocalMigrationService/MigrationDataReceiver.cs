/*
 * Runs migration scripts handed over by MigrationDataPooling. Each item's file is read as SQL and
 * executed, and on success its SIConnectCallLogs row is marked MIGRATED through UpdateLogs. Items
 * whose TotalRecord is zero or less are marked MIGRATED whether or not the script ran. For a site
 * 99 item whose TableDestination is item, EcommMenulist then issues an HTTP GET. The shared
 * BaseDataProcessor counter is set to the batch size and decremented per item, and an exception on
 * one item is logged without stopping the batch.
 */
using Dapper;
using log4net;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs.LocalMigrationService
{
    public class MigrationDataReceiver : DBFactoryBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(nameof(MigrationDataReceiver));
        private static object _locker = new object();

        public MigrationDataReceiver()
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
        /// Once DataPooling has fetch data, it will raise the event to pass the data to MigrationDataReceiver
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
                    var result = false;
                    var script = FileHelper.Read(job.Filename);

                    // bool.Parse throws when UseNewDataFlow is missing or is not true or false,
                    // which lands in the catch and leaves the item unmarked. When the setting is
                    // true, the job's SiteId goes as the second argument, so SiteId 12 is passed
                    // as "12".
                    if (bool.Parse(ConfigurationManager.AppSettings["UseNewDataFlow"]))
                    {
                        result = await DbExecuteAsync<bool>(script, job.SiteId.ToString());
                    }
                    else
                    {
                        result = await DbExecuteAsync<bool>(script, "");
                    }

                    if (result)
                    {
                        await UpdateLogs(job.Id, "MIGRATED");
                        // if Ecomm, Get API Menulist
                        if (job.SiteId == 99 && job.TableDestination.Trim().ToLower() == "item")
                        {
                            await EcommMenulist();
                        }

                    }
                    // This check runs after the success branch, so an item with TotalRecord 0
                    // whose script succeeds gets the MIGRATED update twice.
                    if (job.TotalRecord <= 0) // Empty Migrated.
                    {
                        await UpdateLogs(job.Id, "MIGRATED");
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
                        BaseDataProcessor.DataForProcessingCount--;
                    }
                }
            }


        }

        /// <summary>
        /// Returns true only for a success status code; a non-success status or any exception is
        /// logged and yields false. Because the request path starts with a slash, it replaces any
        /// path in the EcommMenuUrl base address, keeping only that address's scheme, host and
        /// port.
        /// </summary>
        public async Task<bool> EcommMenulist()
        {

            bool result = false;
            try
            {

                using (HttpClient client = new HttpClient())
                {
                    client.BaseAddress = new Uri(ConfigurationManager.AppSettings["EcommMenuUrl"].ToString());

                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    // HTTP call
                    HttpResponseMessage response = await client.GetAsync("/api_j2store/menu.php");

                    if (response.IsSuccessStatusCode)
                    {
                        var result_data = await response.Content.ReadAsStringAsync();
                        result = true;
                    }
                    else
                    {
                        _logger.Error("Error on executing EcommMenulist");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error on executing EcommMenulist", ex);
            }

            return result;
        }


        /// <summary>
        /// Single quotes in the status are doubled before the status goes into the SQL literal, so
        /// it's becomes it''s. A null status leaves the literal empty.
        /// </summary>
        public async Task<bool> UpdateLogs(int Id, string statusMessages)
        {
            string query = $@"UPDATE SIConnectCallLogs
                                    SET [Message] = '{statusMessages?.Replace("'", "''")}' WHERE ID = {Id}";
            return await DbExecuteAsync<bool>(query, "");
        }

        /// <summary>
        /// Writes the status and the file name joined by " - " into SIA_Querys for the matching
        /// ServerName, so DONE and a.sql give DONE - a.sql. The int ServerName is compared as a
        /// quoted string.
        /// </summary>
        public async Task<bool> SIA_Query(int ServerName, string statusMessages, string fileName)
        {
            string query = $@"UPDATE SIA_Querys
                                    SET [Status] = '{statusMessages?.Replace("'", "''")} - {fileName?.Replace("'", "''")}' WHERE ServerName = '{ServerName}'";
            return await DbExecuteAsync<bool>(query, "");
        }
    }
}
