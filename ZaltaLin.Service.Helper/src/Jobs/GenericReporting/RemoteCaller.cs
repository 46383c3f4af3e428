/*
 * Downloads the connected-living report as CSV bytes from the web API at the configured BaseUri.
 * GetConnectedLivingReportAsync first calls Authenticate for a bearer token, then requests the
 * report for the site named in the general configuration. Every failure it meets, whether an empty
 * token, a non-success status or an exception, is logged and ends in a null result rather than a
 * thrown exception.
 */
using System;
using System.Net.Http;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZaltaLin.Service.Helper.Configuration;
using DorroLor.Service.Helper.Configuration;
using System.Threading.Tasks;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Jobs.GenericReporting.Dto;
using System.Net.Http.Headers;
using log4net;
using ZaltaLin.Service.Helper.Jobs.GenericReporting.Model;

namespace ZaltaLin.Service.Helper.Jobs.GenericReporting
{
    public class RemoteCaller
    {
        private static ILog _logger = LogManager.GetLogger("RemoteCaller");
        private readonly IConfigurationSettings _configuration;
        private readonly GeneralCustomConfigurationModel _generalConfig;
        private readonly GenericReportCustomConfig _customConfig;

        public RemoteCaller(GeneralCustomConfigurationModel generalConfig, GenericReportCustomConfig customConfig)
        {
            _configuration = new ConfigurationSettings();
            _generalConfig = generalConfig;
            _customConfig = customConfig;
        }

        public async Task<RemoteCallerResponse> GetConnectedLivingReportAsync(ReportJob job)
        {
            // An empty or relative BaseUri makes new Uri throw, and the catch below turns that
            // into a null result.
            string baseUri = _customConfig.BaseUri; 
            RemoteCallerResponse returnResult = null;
            try
            {
                // An empty token means the access call did not succeed, so no report request is
                // made.
                var apiToken = await Authenticate();
                if (string.IsNullOrEmpty(apiToken))
                {
                    return returnResult;
                }
                
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(baseUri);                   
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Authorization =new AuthenticationHeaderValue("Bearer",apiToken);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    
                    // siteId comes from SiteInformation.SiteId and StoreNumber from
                    // SiteInformation.ID, the same ID used to obtain the token.
                    HttpResponseMessage response = await client.GetAsync("api/v1/SIEWEB/GetConnectedLivingCsv?siteId="+ _generalConfig.SiteInformation.SiteId + "&StoreNumber="+ _generalConfig.SiteInformation.ID+"&FileType=csv");

                    if (response.IsSuccessStatusCode)
                    {
                        var byteResult =  await response.Content.ReadAsByteArrayAsync();
                        // The extension is fixed to .csv to match FileType=csv in the request.
                        returnResult = new RemoteCallerResponse { FileExtension = ".csv", FileContent = byteResult };
                    }
                    else
                    {
                        _logger?.Error(response, new Exception("Failed to retrieve data."));
                    }
                }
                return returnResult;
            }
            catch (Exception ex)
            {
                _logger?.Error($"{ex.Message}");
                return returnResult;
            }

        }

        public async Task<string> Authenticate()
        {
            try
            {

                string authApi = _customConfig.BaseUri;
                using (var client = new HttpClient())
                {                    
                    client.BaseAddress = new Uri(authApi);   
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage response = await client.GetAsync("api/account/v1/access/"+_generalConfig.SiteInformation.ID);
                    
                    if (response.IsSuccessStatusCode)
                    {
                        var jsonResult = await response.Content.ReadAsStringAsync();

                        JObject parsedJson = JsonConvert.DeserializeObject<dynamic>(jsonResult);
                        // The token sits in the reply's "result" object; a reply without one
                        // throws here, which is logged and rethrown.
                        return JsonConvert.DeserializeObject<TokenResponse>(parsedJson["result"].ToString()).AccessToken;
                    }
                    else
                    {
                        _logger?.Error(response, new Exception("Failed to authenticate."));
                    }
                    // Reached only after a non-success status; an empty string tells the caller to
                    // stop.
                    return String.Empty;
                }
            }
            catch (Exception ex)
            {

                _logger?.Error($"{ex.Message}");
                // Rethrown here; GetConnectedLivingReportAsync catches it and returns null.
                throw;
            }
        }
    }
}
