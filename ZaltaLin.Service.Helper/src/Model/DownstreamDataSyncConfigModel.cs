/*
 * Base URI and API key for the downstream data sync.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class DownstreamDataSyncConfigModel
    {

        public string BaseUri { get; set; }
        public string ApiKey { get; set; }
        
    }
}
