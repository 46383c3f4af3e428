/*
 * Pairs an id with a description, and keeps the id as a string.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class SIC_SiteType
    {
        public string ID { get; set; }
        public string Description { get; set; }
    }
}
