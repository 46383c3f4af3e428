/*
 * Pairs a column name and type text with an untyped value.
 */
namespace ZaltaLin.Service.Helper.DTO
{
    public class SICDefault
    {
        public string ColumnName { get; set; }
        public string DataType { get; set; }
        public object Value { get; set; }
    }
}
