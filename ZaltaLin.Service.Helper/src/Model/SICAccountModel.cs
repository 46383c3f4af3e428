/*
 * SICAccountModel combines a SiteRequest, a UserLogin and the id of a site to copy from.
 * SiteRequest carries a store's identity, map location, FTP connection details, timezone, company
 * information and site type. SitesList pairs an id with a name.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class SICAccountModel
    {
        public SiteRequest SiteRequest { get; set; }
        public UserLogin UserLogin { get; set; }
        /// <summary>
        /// This is an int that defaults to 0 when not given.
        /// </summary>
        public int SiteIdToCopyFrom { get; set; }
    }

    public class SiteRequest
    {
        public int StoreNumber { get; set; }
        public string SiteName { get; set; }
        public string SiteDescription { get; set; }
        /// <summary>
        /// The coordinates are doubles and default to 0 when not set.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string MapURL { get; set; }
        public string Ftpurl { get; set; }
        /// <summary>
        /// The FTP port is an int and defaults to 0 if it is left unset.
        /// </summary>
        public int Ftpport { get; set; }
        public string Ftpusername { get; set; }
        public string Ftppassword { get; set; }
        public string Ftpddpath { get; set; }
        /// <summary>
        /// The timezone is kept as a plain string, with no validation on this type.
        /// </summary>
        public string Timezone { get; set; }
        public string CompanyName { get; set; }
        public string CompanyDescription { get; set; }
        public int SiteType { get; set; }
        public bool IsNewCompany { get; set; }
    }
    public class SitesList
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
