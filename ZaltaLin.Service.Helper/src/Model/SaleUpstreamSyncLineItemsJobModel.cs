namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// Line item of a sale sent to the JPOS API.
    /// </summary>
    public class SaleUpstreamSyncLineItemsJobModel
    {
    }
}
