/*
 * Pairs a record ID with a site ID.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class EnterpriseSitesLevel
    {
        public int ID { get; set; }
        public int SiteId { get; set; }
        
    }
}
