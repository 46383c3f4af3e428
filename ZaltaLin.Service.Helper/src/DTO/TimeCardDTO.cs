/*
 * Mutable time-card record in which only RoundedDate and ShadowTimeCardForID are nullable; unset
 * value-type fields keep their defaults.
 */
using System;

namespace ZaltaLin.Service.Helper.DTO
{
    public class TimeCardDTO
    {
        public Guid TimeCardID { get; set; }
        public int StoreID { get; set; }
        public short EmpID { get; set; }
        public DateTime CardDate { get; set; }
        public DateTime? RoundedDate { get; set; }
        public short PunchType { get; set; }
        /// <summary>
        /// A byte, so only 0 to 255 fit.
        /// </summary>
        public byte WorkCenter { get; set; }
        public int BreakIndex { get; set; }
        public Guid? ShadowTimeCardForID { get; set; }
    }
}
