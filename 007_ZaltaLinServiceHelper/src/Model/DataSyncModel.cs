namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// Job model for data sync; it adds nothing to JobModelBase.
    /// </summary>
    public class DataSyncModel : JobModelBase
    {
        public DataSyncModel() : base()
        {
        }
    }
}
