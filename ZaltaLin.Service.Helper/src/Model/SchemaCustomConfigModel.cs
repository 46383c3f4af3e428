/*
 * Holds the source path and file name for queries, plus the site and terminal database names.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class SchemaCustomConfigModel {
        public string QueriesSourcePath { get; set; }
        public string FileName { get; set; }
        public string SiteDbName { get; set; }
        public string TerminalDbName { get; set; }
    }
}
