using System;

namespace ZaltaLin.Service.Helper.Model
{
    /// <summary>
    /// One sale read by the upstream sale query of the JPOS sync.
    /// </summary>
    public class SaleUpstreamSyncJobModel
    {
        public int Id { get; set; }
        public string Business_Reg_No { get; set; }
        public DateTime SalesDate { get; set; }
        public string Till_No { get; set; }
        public string Sales_Rep { get; set; }
        public string ActualReceiptType { get; set; }
    }
}
