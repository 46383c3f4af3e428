/*
 * Calls HTTP endpoints for SIC account setup, and reads the store ID from the database through
 * DBFactoryBase. CreateAccount posts the request as JSON to SetupSite and writes the payload to a
 * timestamped log file. GetToken fetches an access token by store number from the address in the
 * SIConnectUrl setting, and GetAsync is a general GET. Each call creates and disposes its own
 * HttpClient and returns the response body as a string on success. On failure GetToken and
 * GetAsync return null, while CreateAccount returns a bare new object.
 */
using Dapper;
using log4net;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.SicAccount
{
    public class SicAccountGeneration : DBFactoryBase
    {
        private ILog _logger;      

        private bool _manualRun;
        public GeneralCustomConfigurationModel _GeneralConfig { get; private set; }

        public SICAccountModel _sicAccountModel { get; private set; }

        #region "Constructor"
        /// <summary>
        /// Only stores the config and the optional logger; no client or connection is made until a
        /// method runs.
        /// </summary>
        public SicAccountGeneration(GeneralCustomConfigurationModel generalConfig, ILog logger = null)
        {
            _GeneralConfig = generalConfig;
            _logger = logger;            
        }

        /// <summary>
        /// Posts the JSON request to /api/v1/account/SetupSite relative to baseAddress and returns
        /// the body text on success. A non-success status or an exception leaves the bare object
        /// from the start. The payload is written to disk only after a response arrives, so a send
        /// that throws writes no log file.
        /// </summary>
        public async Task<object> CreateAccount(string baseAddress, SICAccountModel request)
        {
            object result = new object();
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.BaseAddress = new Uri(baseAddress);

                    // Add an Accept header for JSON format.
                    client.DefaultRequestHeaders.Accept.Clear();

                    // Newtonsoft default settings are used, so property names are sent exactly as
                    // declared on SICAccountModel.
                    string jsonPayload = JsonConvert.SerializeObject(request);

              

                    HttpResponseMessage response = await client.PostAsync(
                        $"/api/v1/account/SetupSite",
                        new StringContent(jsonPayload, Encoding.UTF8, "application/json"));

                    Createlogs(jsonPayload);

                    if (response.IsSuccessStatusCode)
                    {
                        result = await response.Content.ReadAsStringAsync();
                    }
                }
            }
            catch (Exception e)
            {
            }
            return result;
        }

        /// <summary>
        /// Sends a GET to /api/account/v1/access/ plus storeNumber, on the host from the
        /// SIConnectUrl setting, and asks for JSON. A missing setting, a bad URL, a network error
        /// or a non-success status all return null.
        /// </summary>
        public async Task<object> GetToken(string storeNumber)
        {
            object result = new object();
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.BaseAddress = new Uri(ConfigurationManager.AppSettings["SIConnectUrl"].ToString());

                    // Add an Accept header for JSON format.
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(
                        new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage response = await client.GetAsync(
                       $"/api/account/v1/access/" + storeNumber);
                    if (response.IsSuccessStatusCode)
                    {                        
                        result = await response.Content.ReadAsStringAsync();
                    }
                    else
                    {
                        result = null;
                    }

                }
            }
            catch (Exception e)
            {
                result = null;
            }
            return result;
        }


        /// <summary>
        /// Returns StoreID from the Store table. The query has no WHERE clause, so how zero or
        /// several rows are handled depends on DbQuerySingleAsync.
        /// </summary>
        public async Task<int> GetStoreNumber()
        {
            string query = @"SELECT StoreID
                                 FROM Store";
            await DbQuerySingleAsync<int>(query);
            //Execute Query
            return await DbQuerySingleAsync<int>(query);
        }


        public async Task<object> GetAsync(string baseAddress,string endpoint)
        {
         
            object result = new object();
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.BaseAddress = new Uri(baseAddress);

                    // Add an Accept header for JSON format.
                    client.DefaultRequestHeaders.Accept.Clear();

                    HttpResponseMessage response = await client.GetAsync(
                        $"{endpoint}");
                    if (response.IsSuccessStatusCode)
                    {
                        result = await response.Content.ReadAsStringAsync();
                    }
                    else
                    {
                        result = null;
                    }

                }
            }
            catch (Exception e)
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Writes payLoad to a new file in C:\Temp\SICAccount and creates the folder if needed. The
        /// file is named CreateSICAccount_ plus a local yyyyMMddhhmmssfff timestamp and .log.
        /// </summary>
        private static void Createlogs(string payLoad)
        {
            string path = @"C:\Temp\SICAccount";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            string fileName = $"CreateSICAccount_" + DateTime.Now.ToString("yyyyMMddhhmmssfff") + ".log";

            File.WriteAllText(path + "\\" + fileName, payLoad);
        }

        #endregion
    }
}
