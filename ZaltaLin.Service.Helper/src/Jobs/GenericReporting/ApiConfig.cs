/*
 * Groups a base URL, a token and an endpoint as plain strings.
 */
namespace ZaltaLin.Service.Helper.Jobs.GenericReporting
{
    public class ApiConfig
    {
        public string BaseUrl { get; set; }
        public string Token { get; set; }
        public string Endpoint { get; set; }
    }
}
