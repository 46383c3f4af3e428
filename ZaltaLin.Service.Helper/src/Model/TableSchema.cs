namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// One column of the Schema array sent with a payload.
    /// </summary>
    public class TableSchema
    {
        public string COLUMN_NAME { get; set; }
        public string Is_Primary_Key { get; set; }
    }
}
