/*
 * Mutable record of one site's identifiers, access levels, image and map links, connection and
 * token details, coordinates and FTP settings, with no logic, so each property is set
 * independently.
 */
using System;

namespace ZaltaLin.Service.Helper.DTO
{
    public class SitesDTO
    {
        public int ID { get; set; }
        public string SiteName { get; set; }
        public string SiteDescription { get; set; }
        public int GroupID { get; set; }
        public int SubGroupID { get; set; }
        public int RegionID { get; set; }
        public int SiteReadLevel { get; set; }
        public int SiteUpdateLevel { get; set; }
        public DateTime LiveDate { get; set; }
        public int DealerID { get; set; }
        public string FacilityLogoUrl { get; set; }
        public string SmallImageUrl { get; set; }
        public string LargeImageUrl { get; set; }
        public int StoreNumber { get; set; }
        public string SiteIP { get; set; }
        public string UrlRoot { get; set; }
        public int ConnectionType { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// Nullable, unlike LiveDate, so an absent expiry reads as null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? TokenExpiryDate { get; set; }
        /// <summary>
        /// Plain doubles with no range check; unset coordinates read as zero.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string MapURL { get; set; }
        public string Ftpurl { get; set; }
        public int Ftpport { get; set; }
        public string Ftpusername { get; set; }
        public string Ftppassword { get; set; }
        public string Ftpddpath { get; set; }
        public string Timezone { get; set; }
    }
}
