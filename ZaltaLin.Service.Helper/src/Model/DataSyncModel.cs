namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// Job model for data sync; it adds nothing to JobModelBase.
    /// </summary>
    public partial class DataSyncModel : JobModelBase
    {
        public DataSyncModel() : base()
        {
        }

        /// <summary>
        /// Query whose rows the data sync posts in batches of DatabaseInfo.CountData.
        /// </summary>
        public string SelectStatement { get; set; }
    }
}
