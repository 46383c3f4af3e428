/*
 * Settable record of two GUIDs, an index and an integer amount.
 */
using System;

namespace ZaltaLin.Service.Helper.DTO
{
    public  class SaleMediaDTO
    {
        public Guid SaleMediaID { get; set; }
        public Guid SaleID { get; set; }
        public int MediaIndex { get; set; }
        public int Amount { get; set; }
    }
}
