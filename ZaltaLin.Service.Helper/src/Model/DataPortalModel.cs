/*
 * Holds two portal URLs, an access token and a store number for the data portal.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class DataPortalModel
    {
        public string Url { get; set; }
        public string Url2 { get; set; }
        public string Token { get; set; }
        public string StoreNumber { get; set; }
    }
}
