/*
 * Wraps the database connection settings used for data migration.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class DataMigrationSettings
    {
        public DatabaseModel DatabaseSettings { get; set; }
    }
}
