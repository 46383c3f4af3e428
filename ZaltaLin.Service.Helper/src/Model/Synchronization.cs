/*
 * Holds the shapes used for table synchronisation. SynchronisationRequestModel derives from
 * EventArgs, so it can be passed as the data of an EventHandler<T> event. It names a table, a
 * primary key held as either a Guid or a nullable int, the activity, the site and an error count.
 * TableSchemaInfoConreteReturn describes one column, and UpstreamSynchronizationModel is a queued
 * request with its date and status.
 */
using System;

namespace ZaltaLin.Service.Helper.Model
{
    public class SynchronisationRequestModel : EventArgs
    {
        public int ID { get; set; }
        public string TableName { get; set; }
        public Guid PrimaryIDGuid { get; set; }
        /// <summary>
        /// PrimaryIDInt is nullable, so a row keyed only by Guid can leave it null.
        /// </summary>
        public int? PrimaryIDInt { get; set; }
        public bool IsSync { get; set; }
        public string Activity { get; set; }
        public int SIC_SiteID { get; set; }
        public DateTime Created { get; set; }
        /// <summary>
        /// ErrorCount is a plain int that starts at 0.
        /// </summary>
        public int ErrorCount { get; set; }
    }

    public class TableSchemaInfoConreteReturn
    {
        /// <summary>
        /// The upper-case names line up with column names in a schema query result. The key and
        /// nullability flags are strings, not bools.
        /// </summary>
        public string COLUMN_NAME { get; set; }
        public string DATA_TYPE { get; set; }
        public string Is_Primary_Key { get; set; }
        public string Is_FOREIGN_KEY { get; set; }
        public string IS_NULLABLE { get; set; }
    }

    public class UpstreamSynchronizationModel
    {
        public int ID { get; set; }
        public string TableName { get; set; }
        public Guid PrimaryID { get; set; }
        /// <summary>
        /// This follows the same split as the request model: a Guid key plus a nullable int key.
        /// </summary>
        public int? PrimaryKeyID { get; set; }
        public DateTime RequestedDate { get; set; }
        public bool RequestStatus { get; set; }
        public string Activity { get; set; }
    }
}
