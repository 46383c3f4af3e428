/*
 * MigrationModel adds nothing to MigrationModelBase, so both carry the same six fields. These are
 * a file, its record total, the site and the destination table.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class MigrationModel : MigrationModelBase
    {}

    public class MigrationModelBase
    {
        public int Id { get; set; }
        public string Filename { get; set; }
        public int TotalRecord { get; set; }
        public int SiteId { get; set; }
        public string SiteDescription { get; set; }
        public string TableDestination { get; set; }
    }
}
