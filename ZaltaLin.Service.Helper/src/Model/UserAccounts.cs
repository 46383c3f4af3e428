/*
 * Stores a site's name, password, store number, access token and token expiry, with the expiry
 * held as a string.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class UserAccounts
    {
        public int ID { get; set; }
        public string SiteName { get; set; }
        public string SitePassword { get; set; }
        public int StoreNumber { get; set; }
        public string AccessToken { get; set; }
        public string TokenExpirationDate { get; set; }
    }
}
