/*
 * Data sync settings, holding the path of the file that holds its queries.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public partial class DataSyncCustomConfigModel
    {
        public DataSyncCustomConfigModel() : base()
        {
        }
        public string QueriesFilePath { get; set; }
    }
}
