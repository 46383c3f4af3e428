namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// SQL Server connection parts, including the password.
    /// </summary>
    public class DatabaseModel
    {
        public string Server { get; set; }
        public string Database { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Rows per posted batch in the data sync; 0 or less posts all rows at once.
        /// </summary>
        public int CountData { get; set; }
    }
}
