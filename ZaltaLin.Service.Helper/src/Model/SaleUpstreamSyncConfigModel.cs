/*
 * Holds a base URI, an API key and a queries file path. All three stay null after the empty
 * constructor.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class SaleUpstreamSyncConfigModel
    {
        public SaleUpstreamSyncConfigModel() { }

        public string BaseUri { get; set; }
        public string ApiKey { get; set; }
        public string QueriesFilePath { get; set; }
    }
}
