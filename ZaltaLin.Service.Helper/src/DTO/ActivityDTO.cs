/*
 * Plain data holder for one activity row: a Guid key, store number, timestamp, integer action
 * code, terminal, table, check, employee and supervisor numbers, and loosely typed extras in
 * Data1, Data2, Data and SmallData.
 */
using System;

namespace ZaltaLin.Service.Helper.DTO
{
    public class ActivityDTO
    {
        public Guid ActivityID { get; set; }
        public int StoreID { get; set; }
        public DateTime ActivityDate { get; set; }
        public int Action { get; set; }
        public int TerminalNumber { get; set; }
        public int TableNumber { get; set; }
        public int CheckNumber { get; set; }
        public int EmpID { get; set; }
        public int SupervisorID { get; set; }
        public int Data1 { get; set; }
        public int Data2 { get; set; }
        public string Data { get; set; }
        public byte SmallData { get; set; }
    }
}
