namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// Payment of a sale sent to the JPOS API.
    /// </summary>
    public class SaleUpstreamSyncPaymentTypeJobModel
    {
    }
}
