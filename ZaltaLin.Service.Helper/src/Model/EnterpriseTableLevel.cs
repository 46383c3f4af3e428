/*
 * Pairs a record ID with a table name.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class EnterpriseTableLevel
    {
        public int ID { get; set; }
        public string TableName { get; set; }
    }
}
