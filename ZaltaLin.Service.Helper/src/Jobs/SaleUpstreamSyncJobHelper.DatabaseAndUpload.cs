/*
 * Supporting members for the sale sync. DbExecuteAsync queries the main database and returns
 * either one value or a list of rows, depending on the type asked for. GetRetailSiteID turns the
 * configured site id into a number. UploadFile posts a file to the data portal. InsertSaleLogger
 * and UpdateProcessHisory only write log lines. GenerateRandomString and TryParseJson are
 * self-contained. The only shared state is the static Random, which every instance uses under a
 * lock.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Dapper;
using Newtonsoft.Json.Linq;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;

namespace ZaltaLin.Service.Helper.Jobs
{
    /// <summary>
    /// What the linked-server sale sync (RunJobSaleUpstreamHelper) and the JPOS sync need besides
    /// the rest of the class.
    /// </summary>
    public partial class SaleUpstreamSyncJobHelper
    {
        /// <summary>
        /// Random is not thread-safe, so every use goes through the lock in GenerateRandomString.
        /// </summary>
        private static readonly Random random = new Random();

        private void InsertSaleLogger(string tableName, string syncDateRange, int countInsert, int countUpdate, int countDelete)
        {
            _logger?.Info($"Table: {tableName} || Insert: {countInsert} ||| Update: {countUpdate} |||| Delete : {countDelete} => DateTime:: {syncDateRange}");
        }

        /// <summary>
        /// Runs sql on the main database: the single value for a scalar T, else the rows as List of T.
        /// </summary>
        private async Task<dynamic> DbExecuteAsync<T>(string sql)
        {
            using (IDbConnection conn = new SqlConnection(CommonDataAccessHelper.DatabaseConnectionString))
            {
                // DbExecuteAsync<int> of a COUNT query returns an int as dynamic. decimal and
                // DateTime are not primitive, so asking for them returns a List of that type
                // instead of a single value.
                if (typeof(T).IsPrimitive || typeof(T) == typeof(string))
                {
                    return await conn.ExecuteScalarAsync<T>(sql);
                }
                return (await conn.QueryAsync<T>(sql)).ToList();
            }
        }

        private Task<int> GetRetailSiteID()
        {
            // A null SiteInformation or SiteId gives 0; a value that cannot convert throws at the
            // call rather than inside the returned task.
            return Task.FromResult(Convert.ToInt32(GeneralConfig?.SiteInformation?.SiteId));
        }

        /// <summary>
        /// Posts the file to the portal's "upload" endpoint with its upload date.
        /// </summary>
        private void UploadFile(string fullPath, string uploadDate, GeneralCustomConfigurationModel generalConfig)
        {
            // "upload" resolves against BaseAddress: a base path ending in "/api/" gives
            // ".../api/upload", while one ending in "/api" without the slash gives ".../upload".
            using (var client = new HttpClient { BaseAddress = new Uri(generalConfig.DataPortlApiAccount.Url) })
            using (var content = new MultipartFormDataContent())
            {
                client.DefaultRequestHeaders.Add("X-Api-Key", generalConfig.DataPortlApiAccount.Token.Trim());
                // A null date is sent as an empty field rather than left out.
                content.Add(new StringContent(uploadDate ?? ""), "uploadDate");
                content.Add(new ByteArrayContent(File.ReadAllBytes(fullPath)), "file", Path.GetFileName(fullPath));
                // Blocks on .Result; a non-success status throws HttpRequestException to the
                // caller.
                client.PostAsync("upload", content).Result.EnsureSuccessStatusCode();
            }
        }

        /// <summary>
        /// Nothing is stored: the values are logged as given, the exception text at error level
        /// only when it is not null, and a completed task is returned.
        /// </summary>
        private Task UpdateProcessHisory(int syncId, int processId, string a, string b, string payload, string exceptionLog, GeneralCustomConfigurationModel generalConfig)
        {
            _logger?.Info($"Sync {syncId}, process {processId}: {a} {b} {payload}");
            if (exceptionLog != null)
            {
                _logger?.Error(exceptionLog);
            }
            return Task.CompletedTask;
        }

        private string GenerateRandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            lock (random)
            {
                // Each character is drawn from the 36 capital letters and digits; a length of 8
                // gives 8 such characters, and a length of 0 gives an empty string.
                return new string(Enumerable.Range(0, length).Select(_ => chars[random.Next(chars.Length)]).ToArray());
            }
        }

        private bool TryParseJson(string input, out JToken token)
        {
            try
            {
                // Any parse error, including null input, yields false with a null token instead of
                // throwing.
                token = JToken.Parse(input);
                return true;
            }
            catch (Exception)
            {
                token = null;
                return false;
            }
        }
    }
}
