/*
 * Holds endpoint strings, a path, site login details and a token, all as plain strings.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class OnlineorderModel
    {
        public string ApiCloludSync { get; set; }
        public string PCSPath { get; set; }
        public string ApiEcommerce { get; set; }
        public string SitePassword { get; set; }
        public string SiteName { get; set; }
        public string Token { get; set; }
    }
}
