namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// Site identity from the general settings; every value is kept as entered (text).
    /// </summary>
    public class SiteInfoModel
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string SiteId { get; set; }
        public string SiteIdCSV { get; set; }
    }
}
