/*
 * Customer reset settings: the source path of its queries and a CSV file path.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class CustomerResetCustomConfigModel
    {
        public string QueriesSourcePath { get; set; }
        public string CsvFilePath { get; set; }
    }
}
