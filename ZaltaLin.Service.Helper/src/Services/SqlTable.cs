namespace ZaltaLin.Service.Helper.Services
{
    /// <summary>
    /// Names of the local tables the worker-service sync reads.
    /// </summary>
    public static class SqlTable
    {
        public const string Favourites = "favourites";
        public const string Sites = "sites";
        public const string SitesDetail = "sites_detail";
        public const string SitesSerialNumbers = "sites_serial_numbers";
        public const string SitesSerialNumberMatches = "sites_serial_number_matches";
        public const string Script = "script";
    }
}
