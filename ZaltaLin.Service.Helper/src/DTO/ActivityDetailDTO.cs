/*
 * Plain data holder for one change detail, tied to an activity through ActivityID, naming a table
 * and property and holding its before and after values as strings.
 */
using System;

namespace ZaltaLin.Service.Helper.DTO
{
    public class ActivityDetailDTO
    {
        public Guid ActivityDetailID { get; set; }
        public Guid ActivityID { get; set; }
        public string TableName { get; set; }
        public string PropertyName { get; set; }
        public string OriginalValue { get; set; }
        public string ChangedValue { get; set; }
        public string OriginalIdentifier { get; set; }
    }
}
